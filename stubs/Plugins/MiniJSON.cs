// Replacement for Prime31's MiniJSON (MiniJSON, MiniJsonExtensions): hands the work on to System.Text.Json.
// Objects decode to Hashtable, arrays to ArrayList, numbers to double; text that isn't JSON gives null.
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJSON
{
	public static object jsonDecode(string json)
	{
		if (json == null) return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) return FromElement(doc.RootElement);
		}
		catch (JsonException) { return null; }
	}

	static object FromElement(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = FromElement(p.Value);
				return h;
			case JsonValueKind.Array:
				ArrayList a = new ArrayList();
				foreach (JsonElement i in e.EnumerateArray()) a.Add(FromElement(i));
				return a;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public static string jsonEncode(object json)
	{
		MemoryStream s = new MemoryStream();
		using (Utf8JsonWriter w = new Utf8JsonWriter(s, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) Write(w, json);
		return Encoding.UTF8.GetString(s.ToArray());
	}

	static void Write(Utf8JsonWriter w, object v)
	{
		if (v == null) w.WriteNullValue();
		else if (v is string) w.WriteStringValue((string)v);
		else if (v is bool) w.WriteBooleanValue((bool)v);
		else if (v is IDictionary)
		{
			w.WriteStartObject();
			foreach (DictionaryEntry d in (IDictionary)v) { w.WritePropertyName(d.Key.ToString()); Write(w, d.Value); }
			w.WriteEndObject();
		}
		else if (v is IEnumerable)
		{
			w.WriteStartArray();
			foreach (object i in (IEnumerable)v) Write(w, i);
			w.WriteEndArray();
		}
		else if (v is float) w.WriteNumberValue((float)v);
		else if (v is double || v is decimal) w.WriteNumberValue(System.Convert.ToDouble(v));
		else if (v is System.IConvertible && !(v is char) && !(v is System.Enum)) w.WriteNumberValue(System.Convert.ToInt64(v));
		else w.WriteStringValue(v.ToString());
	}
}

public static class MiniJsonExtensions
{
	public static string toJson(this Hashtable obj) { return MiniJSON.jsonEncode(obj); }
}
