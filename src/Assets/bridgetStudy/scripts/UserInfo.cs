using System;

/// <summary>
/// 登录用户的资料
/// </summary>
public class UserInfo
{
	/// <summary>
	/// These are public fields, so loading them from JSON needs IncludeFields.
	/// </summary>
	public int 		UserId;
	public string 	PassWord;
	public string 	UserName;
	public string 	NickName;
	public int 		Level;
	public string 	Title;
	public int 		Grains;									//谷粒数
	public int 		Sex;									//1 男，2 女
	public DateTime Birthday;
	public string 	Company;								//学校
	public string 	Intro;
}
