// Stand-in for the JSONObject library: a read-only view of parsed JSON over System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	readonly JsonElement e;

	JSONObject(JsonElement element) { e = element; }

	// Text that is not JSON gives an empty object (every field null), as the library does.
	public JSONObject(string text)
	{
		try { using (JsonDocument d = JsonDocument.Parse(text)) e = d.RootElement.Clone(); }
		catch (JsonException) { }
	}

	public JSONObject this[string key]
	{
		get { return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out JsonElement v) ? new JSONObject(v) : null; }
	}

	public JSONObject this[int index]
	{
		get { return index >= 0 && index < Count ? new JSONObject(e[index]) : null; }
	}

	public JSONObject GetField(string key) { return this[key]; }

	public string str { get { return e.ValueKind == JsonValueKind.String ? e.GetString() : null; } }

	public float n { get { return e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : 0; } }

	public List<JSONObject> list
	{
		get
		{
			if (e.ValueKind != JsonValueKind.Array) return null;
			var l = new List<JSONObject>();
			foreach (JsonElement v in e.EnumerateArray()) l.Add(new JSONObject(v));
			return l;
		}
	}

	public int Count
	{
		get { return e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : -1; }
	}
}
