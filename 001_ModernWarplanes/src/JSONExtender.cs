using System.Collections;
using Newtonsoft.Json;

public static class JSONExtender
{
    /// <summary>
    /// The table as a JSON object; indented when pretty.
    /// </summary>
    public static string ToJSON(this Hashtable table, bool pretty)
    {
        return JsonConvert.SerializeObject(table, pretty ? Formatting.Indented : Formatting.None);
    }
}
