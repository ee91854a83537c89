// Stand-in for the JSONObject library (global JSONObject): a read-only view of parsed JSON with the
// members the game reads. Newtonsoft.Json does the parsing.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    readonly JToken token;
    List<JSONObject> items;

    public JSONObject(string text) : this(JToken.Parse(text)) { }
    public JSONObject(string text, int maxDepth, bool storeExcessLevels, bool strict) : this(JToken.Parse(text)) { }
    JSONObject(JToken token) { this.token = token; }

    /// <summary>The elements of an array, or the values of an object, in order.</summary>
    public List<JSONObject> list => items ??= token is JContainer c
        ? (token is JObject o ? o.Properties().Select(p => p.Value) : c.Children()).Select(t => new JSONObject(t)).ToList()
        : new List<JSONObject>();

    public int Count => list.Count;
    public JSONObject this[int index] => list[index];
    public JSONObject this[string key] => token is JObject o && o.TryGetValue(key, out var v) ? new JSONObject(v) : null;

    public string str => token.Type == JTokenType.String ? (string)token : null;
    public float f => token.Type == JTokenType.Integer || token.Type == JTokenType.Float ? (float)token : 0f;
    public bool b => token.Type == JTokenType.Boolean && (bool)token;

    public override string ToString() => token.ToString(Newtonsoft.Json.Formatting.None);
}
