/*
 * Holds the server address and the logged-in user that scripts share, and asks the server to save
 * the user's totals by posting act save with the user's id and password.
 */
using UnityEngine;

/// <summary>
/// 全局设置和当前用户
/// </summary>
public static class Global
{
	public static string 	Server = "http://127.0.0.1:8080/";		//学习服务器地址，以 / 结尾
	public static UserInfo 	User;									//当前登录用户

	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void Error(string message)
	{
		Debug.LogError(message);
	}

	/// <summary>
	/// 让服务器计算并保存用户的总计学习数据
	/// </summary>
	public static WWW SaveUserTotalStatistic()
	{
		JSONStr jsonStr = new JSONStr();
		jsonStr.Add("act",	"save");
		jsonStr.Add("id", 	User.UserId.ToString());
		jsonStr.Add("pwd", 	User.PassWord);

		return AppData.POST(Server + "userdata.php", jsonStr);
	}
}
