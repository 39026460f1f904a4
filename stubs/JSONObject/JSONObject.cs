// Stand-in for the JSONObject library: a parsed JSON value with list, n (number) and str (string),
// read with System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public List<JSONObject> list = new List<JSONObject>();
	public float n;
	public string str;

	/// <summary>
	/// The depth and the two flags of the library's constructor change nothing here.
	/// </summary>
	public JSONObject(string text, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
		: this(JsonDocument.Parse(text).RootElement)
	{
	}

	private JSONObject(JsonElement element)
	{
		if (element.ValueKind == JsonValueKind.Array) {
			foreach (JsonElement item in element.EnumerateArray()) {
				list.Add(new JSONObject(item));
			}
		} else if (element.ValueKind == JsonValueKind.Number) {
			n = element.GetSingle();
		} else if (element.ValueKind == JsonValueKind.String) {
			str = element.GetString();
		}
	}

	public JSONObject this[int index] {
		get { return list[index]; }
	}
}
