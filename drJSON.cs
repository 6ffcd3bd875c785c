using System.Collections;
using System.Text.Json;

/// <summary>
/// JSON to and from the values the SDK works with: Hashtable, ArrayList, string, number, bool and null.
/// </summary>
public class drJSON
{
	private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// Encodes any serializable object; a Hashtable becomes an object and an ArrayList an array.
	/// </summary>
	public static string JsonEncode(object json)
	{
		return JsonSerializer.Serialize(json, options);
	}

	/// <summary>
	/// Decodes to Hashtable, ArrayList, string, long, double, bool or null; throws on malformed JSON.
	/// </summary>
	public static object JsonDecode(string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json))
		{
			return ToValue(document.RootElement);
		}
	}

	private static object ToValue(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable hashtable = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					hashtable[property.Name] = ToValue(property.Value);
				}
				return hashtable;
			case JsonValueKind.Array:
				ArrayList arrayList = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					arrayList.Add(ToValue(item));
				}
				return arrayList;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long integer;
				if (element.TryGetInt64(out integer))
					return integer;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
