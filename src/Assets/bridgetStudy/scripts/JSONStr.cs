/*
 * Builds a flat JSON object string in insertion order, escaping backslashes and quotes; duplicate
 * keys are kept, not replaced.
 */
using System.Collections.Generic;

/// <summary>
/// 拼 JSON 对象文本，键值都是字符串
/// </summary>
public class JSONStr
{
	List<string> pairs = new List<string>();

	public void Add(string key, string value)
	{
		pairs.Add(Quote(key) + ":" + Quote(value));
	}

	public override string ToString()
	{
		return "{" + string.Join(",", pairs) + "}";
	}

	static string Quote(string s)
	{
		return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
	}
}
