/*
 * Mission targets read from one JSON entry: intel count, target time and unlock time. They are
 * exposed read-only through the mission interface.
 */
using UnityEngine;

public class LevelMissionData : IMission
{
    private readonly int intels;
    private readonly float timeTarget;
    private readonly float timeUnlock;

    public LevelMissionData(JSONObject json)
    {
        // The float from JSON is truncated, so 4.9 gives 4.
        intels = (int)json["targetIntel"].f;
        timeTarget = json["targetTime"].f;
        timeUnlock = json["unlockTime"].f;
    }

    public float unlockTime { get { return timeUnlock; } }
    public int targetIntels { get { return intels; } }
    public float targetTime { get { return timeTarget; } }
}
