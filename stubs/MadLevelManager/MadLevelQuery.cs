// Stand-in for Mad Level Manager's level query (MadLevelManager.MadLevelQuery): it selects levels of
// the configuration by type and counts them, or counts the chosen booleans saved true on them.
using System.Collections.Generic;
using System.Linq;

namespace MadLevelManager
{
    public class MadLevelQuery
    {
        MadLevel.Type? type;
        string[] properties = new string[0];

        IEnumerable<MadLevel.Level> Levels => MadLevel.levels.Where(l => type == null || l.type == type);

        public MadLevelQuery OfLevelType(MadLevel.Type levelType)
        {
            type = levelType;
            return this;
        }

        public MadLevelQuery SelectProperty(params string[] propertyNames)
        {
            properties = propertyNames;
            return this;
        }

        public int CountLevels() => Levels.Count();

        public int CountEnabled() => Levels.Sum(l => properties.Count(p => MadLevelProfile.GetLevelBoolean(l.name, p, false)));
    }
}
