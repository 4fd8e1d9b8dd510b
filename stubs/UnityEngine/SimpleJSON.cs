// 替身：SimpleJSON（NuGet 上没有），交给 System.Text.Json。
// 空文本得 null；没有的键读作 0；字符串写的数字也能读。
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			return string.IsNullOrEmpty(text) ? null : new JSONNode(JsonDocument.Parse(text).RootElement);
		}
	}

	/// <summary>
	/// Only key lookup, AsInt and AsFloat; SimpleJSON's JSONNode also has Value, integer indexing
	/// and Count.
	/// </summary>
	public class JSONNode
	{
		JsonElement element;

		public JSONNode(JsonElement element) { this.element = element; }

		public JSONNode this[string key]
		{
			get { return new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement v) ? v : default); }
		}

		public int 		AsInt 	{ get { return (int)Number(); } }
		public float 	AsFloat { get { return (float)Number(); } }

		double Number()
		{
			if (element.ValueKind == JsonValueKind.Number) return element.GetDouble();
			double.TryParse(element.ValueKind == JsonValueKind.String ? element.GetString() : null, NumberStyles.Float, CultureInfo.InvariantCulture, out double d);
			return d;
		}
	}
}
