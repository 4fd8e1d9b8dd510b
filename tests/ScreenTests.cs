/*
 * A static constructor starts one in-process study server on a free loopback port with data.json
 * from the output directory, and points Global.Server and the proxy at it for every test. Open
 * sets Global.User before Build, since Build runs the scene's Awake and Start; tests then read the
 * built script's fields and press buttons through Example.Click.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// 每个任务一个测试：场景由 example 摆好，服务器是进程内的 stubs/Server
/// </summary>
public class ScreenTests
{
	static ScreenTests()
	{
		// Port 0 lets the system pick a free port; the listener is stopped at once so StudyServer
		// can bind it.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		StudyServer.Start(port, Path.Combine(AppContext.BaseDirectory, "data.json"));
		Example.Connect("http://127.0.0.1:" + port + "/");
	}

	static user Open(int id, string pwd, int sex = 1)
	{
		// Birthday is fixed so the screen's date can be checked as 2011/11/03.
		Global.User = new UserInfo { UserId = id, PassWord = pwd, Sex = sex, Birthday = new DateTime(2011, 11, 3, 15, 0, 0) };
		return (user)Example.Build("user");
	}

	[Fact]
	public void OpeningShowsProfileAndSavesTotal()
	{
		Assert.Equal("女", Open(9, "bridget9", 2).tSex.text);
		Assert.Equal("", Open(9, "bridget9", 0).tSex.text);
		user u = Open(9, "bridget9", 1);
		Assert.Equal("男", u.tSex.text);
		Assert.Equal("2011/11/03", u.tBirthday.text);
		Assert.False(u.bSign.interactable);
		Assert.True(u.pSign.activeSelf && !u.pToday.activeSelf && !u.pTotal.activeSelf);
		Assert.False(Example.Modal.panel.activeSelf);

		JSONStr query = new JSONStr();
		query.Add("act", "total");
		query.Add("id", "9");
		query.Add("pwd", "bridget9");
		// Opening posted act save, so reading the totals back checks the sum the server stored,
		// earlier plus today study_sec of user 9.
		Assert.Equal(100000 + 12000, JSON.Parse(AppData.POST(Global.Server + "userdata.php", query).text)["total_studytime"].AsInt);
	}

	[Fact]
	public void TodayFigures()
	{
		user u = Open(7, "bridget7");
		Assert.Equal("3", u.tTodayDays.text);
		Assert.Equal("iStarClick", u.iStar3.overrideSprite.name);
		Assert.Null(u.iStar4.overrideSprite);
		Assert.Equal("12", u.tTodayPoint.text);
		Assert.Equal("15", u.tTodayStudyAve.text);
		Assert.Equal("6", u.tTodayCompleteAve.text);
		// 120 valid out of 150 study minutes gives 120/150 = 80%.
		Assert.Equal("有效学习时间 120分钟，总计学习时间 150分钟，学习效率80%", u.tTodayEffi.text);
		Assert.Equal(375, u.iBarEffi.GetComponent<RectTransform>().sizeDelta.x);

		u = Open(8, "bridget8");
		Assert.Equal("中断签到天数", u.tLoginDaysTitle.text);
		Assert.Equal("4", u.tTodayDays.text);
		Assert.Null(u.iStar1.overrideSprite);
	}

	[Fact]
	public void TabsAndTotal()
	{
		user u = Open(7, "bridget7");
		Example.Click(u, "bToday");
		// The chosen tab's button turns non-interactable and only its panel shows.
		Assert.True(u.bSign.interactable && !u.bToday.interactable && u.bTotal.interactable);
		Assert.True(!u.pSign.activeSelf && u.pToday.activeSelf && !u.pTotal.activeSelf);

		Example.Click(u, "bTotal");
		Assert.True(!u.bTotal.interactable && u.pTotal.activeSelf && !u.pToday.activeSelf);
		Assert.Equal("30% 20% 50% 30%", string.Join(" ", u.cStudyWord.tPercent.text, u.cCompleteWord.tPercent.text, u.cStudyLesson.tPercent.text, u.cCompleteLesson.tPercent.text));
		Assert.Contains("正在学习的单词： <color=#2dc0e8>40</color>", u.tTotal1.text);
		Assert.Contains("正在学习的课程： <color=#2dc0e8>4</color>", u.tTotal2.text);

		Example.Click(u, "bSign");
		Assert.True(!u.bSign.interactable && u.pSign.activeSelf && !u.pTotal.activeSelf);
		// Blanking tTotal1 and revisiting the tab checks that the totals are not written again.
		u.tTotal1.text = "";
		Example.Click(u, "bTotal");
		Assert.Equal("", u.tTotal1.text);
	}

	[Fact]
	public void BackAsksForMain()
	{
		Assert.Equal("main", Example.Click(Open(7, "bridget7"), "bBack"));
	}

	[Fact]
	public void WrongPasswordLeavesFiguresBlank()
	{
		// A wrong password leaves every figure at the null from Make, and the waiting panel still
		// ends closed.
		user u = Open(7, "wrong");
		Assert.Null(u.tTodayDays.text);
		Assert.Null(u.tTodayEffi.text);
		Example.Click(u, "bTotal");
		Assert.Null(u.cStudyWord.tPercent.text);
		Assert.Null(u.tTotal1.text);
		Assert.False(Example.Modal.panel.activeSelf);

		string server = Global.Server;
		Global.Server = "http://127.0.0.1:1/";		//服务器连不上
		Open(7, "bridget7");
		// Restored at once, as Global.Server is shared by all tests.
		Global.Server = server;
		Assert.False(Example.Modal.panel.activeSelf);
	}

	[Fact]
	public void TestButtonPlaysDownloadedClip()
	{
		test t = (test)Example.Build("test");
		Example.Click(t, "bTest");
		// The clip must hold the exact bytes the server's GET handler serves from its audio
		// folder.
		Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "audio/test/1_800.ogg")), t.aWord.clip.bytes);
		Assert.True(t.aWord.isPlaying);
	}
}
