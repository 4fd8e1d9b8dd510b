using System.Text;
using UnityEngine;

/// <summary>
/// 和服务器交换数据
/// </summary>
public static class AppData
{
	/// <summary>
	/// 以 UTF-8 POST JSON 文本
	/// </summary>
	public static WWW POST(string url, JSONStr json)
	{
		// Giving post data makes WWW send a POST instead of a GET.
		return new WWW(url, Encoding.UTF8.GetBytes(json.ToString()));
	}
}
