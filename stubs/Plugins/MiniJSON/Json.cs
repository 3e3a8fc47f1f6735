// Stand-in for the MiniJSON script: reads JSON text into plain dictionaries and lists, handing the parsing to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace MiniJSON
{
	/// <summary>
	/// Deserialize gives an object built of Dictionary&lt;string, object&gt; (objects; a repeated
	/// key keeps its last value), List&lt;object&gt; (arrays), string, long (numbers written
	/// without a fraction or exponent that fit), double (other numbers), bool and null. Text that is
	/// null or not JSON gives null. Trailing commas are accepted.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			JsonDocumentOptions options = new JsonDocumentOptions();
			options.AllowTrailingCommas = true;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json, options))
				{
					return Convert(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object Convert(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> table = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						table[property.Name] = Convert(property.Value);
					}
					return table;
				case JsonValueKind.Array:
					List<object> array = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						array.Add(Convert(item));
					}
					return array;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					string raw = element.GetRawText();
					long whole;
					if (raw.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out whole))
					{
						return whole;
					}
					double number;
					if (element.TryGetDouble(out number))
					{
						return number;
					}
					return double.Parse(raw, CultureInfo.InvariantCulture);
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
