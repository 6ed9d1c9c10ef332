// Replacement for the JSON class (procurios-style JSON.cs) that Globalizer decodes its locale with: hands on to the
// MiniJSON replacement (System.Text.Json): objects to Hashtable, arrays to ArrayList, numbers to double, null for non-JSON.
public static class JSON
{
	public static object JsonDecode(string json) { return MiniJSON.jsonDecode(json); }
}
