/*
 * Runs a three-tab user profile screen with Sign, Today and Total tabs. Start fills the static
 * profile text from Global.User, shows the Sign panel and starts LoadUserToday. LoadUserToday
 * first posts the user's statistics through Global.SaveUserTotalStatistic, then posts act "today"
 * to userdata.php and copies the reply into private counters that ShowUserToday renders. The Total
 * tab loads lazily: OnTotalClick starts LoadUserTotal only while TotalLoaded is 0, and that
 * coroutine sets it to 1 after ShowUserTotal. A shared waiting modal covers each load and is
 * closed on both its failure and success returns.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SimpleJSON;
using ZXing;
using ZXing.QrCode;

/// <summary>
/// 用户界面
/// </summary>
public class user : MonoBehaviour
{ 
	public Image 	iAvatar;

	public Text 	tTitle;
	public Text 	tName;
	public Text 	tNick;
	public Text 	tGrain;
	public Text 	tSex;
	public Text 	tBirthday;
	public Text 	tSchool;
	public Text 	tContact;
	public Text 	tIntro;
	public Text 	tTeacher;

	public Button 	bBack;
	public Button 	bChart1;
	public Button   bChart2;
	public Button 	bSign;
	public Button 	bToday;
	public Button 	bTotal;

	public GameObject pSign;
	public GameObject pToday;
	public GameObject pTotal;

	//para of sign
	public Image 	iStar1;
	public Image 	iStar2;
	public Image 	iStar3;
	public Image 	iStar4;
	public Image 	iStar5;

	//para of today
	public Text 	tTodayDays;
	public Text 	tLoginDaysTitle;
	public Text 	tTodayPoint;
	public Text 	tTodayEffi;
	public Text 	tTodayStudy;
	public Text 	tTodayStudyAve;
	public Text 	tTodayComplete;
	public Text 	tTodayCompleteAve;
	public Image 	iBarEffi;

	//para of total
	public UICircle cStudyWord;
    public UICircle cCompleteWord;
    public UICircle cStudyLesson;
    public UICircle cCompleteLesson;
    public Text 	tTotal1;
    public Text 	tTotal2;

	ModalWaitting modalWaitting;

	/// <summary>
	/// Starts at 0, matching the Sign panel that Start shows, so a first click on Sign does
	/// nothing.
	/// </summary>
	int 		tabIndex;								//当前是哪个TAB

	int login_days;										//连续登录天数
	int login_point;									//该次登录积点
	int today_valid_sec;								//今日有效学习时间
	int today_study_sec;								//今日总学习时间
	int today_convert_word;								//今日转换单词数量
	int today_complete_word;							//今日掌握单词数量
	int total_word_num;									//当前册/词库内单词数量
	int total_studying_word;							//当前册/词库内正在学习的单词数量
	int total_complete_word;							//当前册/词库内已经掌握的单词数量
	int total_lesson_num;								//当前册/词库内课程数量
	int total_studying_lesson;							//当前册/词库内正在学习的课程数量
    int total_complete_lesson;                          //当前册/词库内已经完成的课程数量
	int total_word_total;								//排名选手总数
    int total_word_rank;								//排名
    int total_study_sec;								//总学习时间
    int total_valid_sec;								//有效学习时间
    float total_attention;								//注意力指数
    int total_study_total;								//排名选手总数
    int total_study_rank;								//排名
    int total_valid_total;								//排名选手总数
    int total_valid_rank;								//排名
    int total_attention_total;							//排名选手总数
    int total_attention_rank;							//排名
    float total_el_score;		     					//回忆能力得分
    int total_el_total;		     						//排名选手总数
    int total_el_rank;		     						//排名
    float total_memory_score;							//记忆能力得分
    int total_memory_total;								//排名选手总数
    int total_memory_rank;								//排名
    float total_assistant_score;	   					//学习伙伴得分
    int total_assistant_total;	   						//排名选手总数
    int total_assistant_rank;	   						//排名

    /// <summary>
    /// Stays 0 if LoadUserTotal returns early on failure, so the next click on Total fetches again.
    /// </summary>
    int	TotalLoaded;

	private void Start()
	{
		modalWaitting = ModalWaitting.Instance();
		// This modal is closed by LoadUserToday, which Start launches at its end.
		modalWaitting.Show(string.Empty);

		bBack.onClick.AddListener(OnBackClick);
		bSign.onClick.AddListener(OnSignClick);
		bToday.onClick.AddListener(OnTodayClick);
		bTotal.onClick.AddListener(OnTotalClick);

		tTitle.text 	= Global.User.Level + " " +Global.User.Title;
		tName.text 		= Global.User.UserName;
		tNick.text 		= Global.User.NickName;
		tGrain.text 	= Global.User.Grains.ToString();

		// Sex code 1 maps to the male label and 2 to the female label; any other value leaves the
		// field empty.
		if (Global.User.Sex == 1)
		{
			tSex.text = "男";
		}else if (Global.User.Sex == 2)
		{
			tSex.text = "女";
		}else
		{
			tSex.text = string.Empty;
		}

		tBirthday.text 	= Global.User.Birthday.Date.ToString("yyyy/MM/dd");
		tSchool.text 	= Global.User.Company;
		tContact.text 	= string.Empty;
		tIntro.text 	= Global.User.Intro;
		tTeacher.text 	= string.Empty;

		// Start sets the Sign tab state directly, because OnSignClick returns early while tabIndex
		// is already 0.
		bSign.interactable = false;
		pSign.SetActive(true);
		pToday.SetActive(false);
		pTotal.SetActive(false);

		StartCoroutine("LoadUserToday");
	}

	private void OnSignClick()
	{
		// Clicking the tab that is already active changes nothing.
		if (tabIndex == 0) return;
		this.tabIndex = 0;

		bSign.interactable = false;
		bToday.interactable = true;
		bTotal.interactable = true;

		pSign.SetActive(true);
		pToday.SetActive(false);
		pTotal.SetActive(false);
	}

	private void OnTodayClick()
	{
		if (tabIndex == 1) return;
		this.tabIndex = 1;

		bSign.interactable = true;
		bToday.interactable = false;
		bTotal.interactable = true;

		pSign.SetActive(false);
		pToday.SetActive(true);
		pTotal.SetActive(false);
	}

	private void OnTotalClick()
	{
		if (tabIndex == 2) return;
		this.tabIndex = 2;

		bSign.interactable = true;
		bToday.interactable = true;
		bTotal.interactable = false;

		pSign.SetActive(false);
		pToday.SetActive(false);
		pTotal.SetActive(true);

		// Totals are fetched only once per screen; later visits reuse the values already shown.
		if (TotalLoaded == 0)
		{
			StartCoroutine("LoadUserTotal");
		}
	}
	
	private void ShowUserToday()
	{
		// A non-negative login_days is a consecutive streak that lights one star per day up to
		// five. For example, 3 lights stars 1 to 3, and 7 lights all five. A negative value swaps
		// the title to a broken-streak label and shows the absolute number, so -4 shows 4.
		if (login_days >= 0)
		{
			tTodayDays.text = login_days.ToString();
			if (login_days >= 1)
			{
				iStar1.overrideSprite = Resources.Load<Sprite>("user/iStarClick");
			}
			if (login_days >= 2)
			{
				iStar2.overrideSprite = Resources.Load<Sprite>("user/iStarClick");
			}
			if (login_days >= 3)
			{
				iStar3.overrideSprite = Resources.Load<Sprite>("user/iStarClick");
			}
			if (login_days >= 4)
			{
				iStar4.overrideSprite = Resources.Load<Sprite>("user/iStarClick");
			}
			if (login_days >= 5)
			{
				iStar5.overrideSprite = Resources.Load<Sprite>("user/iStarClick");
			}
		}else if(login_days < 0)
		{
			tLoginDaysTitle.text = "中断签到天数";
			tTodayDays.text = (-login_days).ToString();
		}
			
		tTodayPoint.text = login_point.ToString();
		tTodayStudy.text = today_convert_word.ToString();

		// The per-hour average divides by whole hours of valid time. For example, 200 words over
		// 7300 s gives 7300/3600 = 2 hours, which shows 100. Under 3600 s counts as zero hours and
		// shows "0" instead of dividing by zero.
		if (today_valid_sec/3600 == 0)
		{
			tTodayStudyAve.text = "0";
		}
		else
		{
			int ave = today_convert_word/(today_valid_sec/3600);
			tTodayStudyAve.text = ave.ToString();
		}

		tTodayComplete.text = today_complete_word.ToString();

		if (today_valid_sec/3600 == 0)
		{
			tTodayCompleteAve.text = "0";
		}
		else
		{
			int ave = today_complete_word/(today_valid_sec/3600);
			tTodayCompleteAve.text = ave.ToString();
		}

		int minV = today_valid_sec/60;
		int minS = today_study_sec/60;

		int effi = 0;
		if (today_study_sec != 0)
		{
			// Efficiency is valid time as a rounded percentage of total study time. For example,
			// 1800 s valid of 2400 s studied gives 75. When study time is zero, it stays 0.
			effi = Mathf.RoundToInt((float)today_valid_sec/today_study_sec*100);
		}

		tTodayEffi.text = "有效学习时间 " +minV.ToString()+ "分钟，总计学习时间 " +minS.ToString()+ "分钟，学习效率" +effi.ToString()+ "%";
		// Bar width scales the percentage onto 469 units at a fixed height of 23. For example, 75%
		// gives 351.75, which rounds to 352.
		iBarEffi.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.RoundToInt(effi*469f/100f),23);//469是充满的长度
	}

	private IEnumerator LoadUserToday()
	{
		//simple save user study log
		WWW www = Global.SaveUserTotalStatistic();
		if (!string.IsNullOrEmpty(www.error))
		{
			Global.Log(www.error);
		}
		yield return www;
		JSONNode SaveJson = JSON.Parse(www.text.Trim());
		// A reply that does not parse counts as error 1. The save result is only logged, and the
		// today request still goes ahead.
		int error = SaveJson == null ? 1 : SaveJson["error"].AsInt;		//保存失败或回答为空，只记下，照样取今日数据
		if (error != 0)
		{
			Global.Log("SaveUserTotalStatistic error - "+www.text.Trim());
		}
		 

		//user today
		JSONStr jsonStr = new JSONStr();
        jsonStr.Add("act",	"today");
        jsonStr.Add("id", 	Global.User.UserId.ToString());
        jsonStr.Add("pwd", 	Global.User.PassWord);

        string url = Global.Server + "userdata.php";
		Global.Log("Load Today UserData:"+ url);

		// Each early return below closes the modal and skips ShowUserToday, so the Today panel
		// keeps its scene values.
		www = AppData.POST(url, jsonStr);
		if (!string.IsNullOrEmpty(www.error))
		{
			modalWaitting.ClosePanel();
			yield break;
		}
		yield return www;

		Global.Log("Load Today UserData return : " + www.text.Trim());
		//load fail
		if (www.text.Trim() == string.Empty || www.text == null)
	    {
	        modalWaitting.ClosePanel();
	        yield break;
	    }

		JSONNode userDataJson = JSON.Parse(www.text.Trim());

        error = userDataJson["error"].AsInt;
		if (error != 0)
		{
	        modalWaitting.ClosePanel();
	        yield break;
		}

		// If a field read throws, the exception is logged and ShowUserToday still runs with
		// whatever counters were set before it.
		try
		{
			login_days 			= userDataJson["continuous_logindays"].AsInt;
	        login_point 		= userDataJson["login_point"].AsInt;
	        today_valid_sec 	= userDataJson["valid_sec"].AsInt;
	        today_study_sec 	= userDataJson["study_sec"].AsInt;
	        today_convert_word 	= userDataJson["convert_word"].AsInt;
	        today_complete_word = userDataJson["complete_word"].AsInt;
		}catch(Exception e)
        {
            Global.Error("Load Today UserData exception:" + e);
        }

		ShowUserToday();

        modalWaitting.ClosePanel();
	}

    private IEnumerator LoadUserTotal()
    {
        // The modal is shown again here, because this load starts from a tab click after Start's
        // modal has already been closed.
        modalWaitting.Show(string.Empty);

        JSONStr jsonStr = new JSONStr();
        jsonStr.Add("act", "total");
        jsonStr.Add("id", Global.User.UserId.ToString());
        jsonStr.Add("pwd", Global.User.PassWord);

        string url = Global.Server + "userdata.php";
        Global.Log("Load Total UserData:" + url);
        WWW www = AppData.POST(url, jsonStr);
        if (!string.IsNullOrEmpty(www.error))
        {
            modalWaitting.ClosePanel();
            yield break;
        }
        yield return www;
        
        Global.Log("Load Total UserData return : " + www.text.Trim());
        //load fail
        if (www.text.Trim() == string.Empty || www.text == null)
        {
            modalWaitting.ClosePanel();
            yield break;
        }
        
        JSONNode userDataJson = JSON.Parse(www.text.Trim());
        
        int error = userDataJson["error"].AsInt;
        if (error != 0)
        {
            modalWaitting.ClosePanel();
            yield break;
        }
        
        try
        {
            total_word_num 		= userDataJson["word_num"].AsInt;
            total_studying_word = userDataJson["studying_word"].AsInt;
            total_complete_word = userDataJson["complete_word"].AsInt;
            total_lesson_num 	= userDataJson["lesson_num"].AsInt;
            total_studying_lesson = userDataJson["studying_lesson"].AsInt;
            total_complete_lesson = userDataJson["complete_lesson"].AsInt;
            total_word_total 	= userDataJson["total"].AsInt;
            total_word_rank 	= userDataJson["rank"].AsInt;
            total_study_sec 	= userDataJson["total_studytime"].AsInt;
            total_study_total 	= userDataJson["study"].AsInt;
            total_study_rank 	= userDataJson["study_rank"].AsInt;
            total_valid_sec 	= userDataJson["total_validtime"].AsInt;
            total_valid_total 	= userDataJson["valid"].AsInt;
            total_valid_rank 	= userDataJson["valid_rank"].AsInt;
            total_attention 	= userDataJson["total_attention"].AsFloat;
            total_attention_total = userDataJson["attention"].AsInt;
            total_attention_rank = userDataJson["attention_rank"].AsInt;
            total_el_score 		= userDataJson["score_el"].AsFloat;
            total_el_total 		= userDataJson["total_el"].AsInt;
            total_el_rank 		= userDataJson["rank_el"].AsInt;
            total_memory_score 	= userDataJson["score_memory"].AsFloat;
            total_memory_total 	= userDataJson["total_memory"].AsInt;
            total_memory_rank 	= userDataJson["rank_memory"].AsInt;
            total_assistant_score = userDataJson["score_assistant"].AsFloat;
            total_assistant_total = userDataJson["total_assistant"].AsInt;
            total_assistant_rank = userDataJson["rank_assistant"].AsInt;
        }
        catch (Exception e)
        {
            Global.Error("Load Total UserData exception:" + e);
        }

        ShowUserTotal();

        modalWaitting.ClosePanel();

        // This is reached only on the success path; every early return above leaves TotalLoaded at
        // 0.
        TotalLoaded = 1;
    }

    private void ShowUserTotal()
    {
        // Each ring shows a count as a rounded percentage of its whole. For example, 120 studying
        // words of 400 gives 30.
        cStudyWord.SetPercent(Mathf.RoundToInt((float)total_studying_word/total_word_num*100));
        cCompleteWord.SetPercent(Mathf.RoundToInt((float)total_complete_word / total_word_num* 100));
        cStudyLesson.SetPercent(Mathf.RoundToInt((float)total_studying_lesson / total_lesson_num * 100));
        cCompleteLesson.SetPercent(Mathf.RoundToInt((float)total_complete_lesson / total_lesson_num* 100));

        // The text counts studying minus complete as in progress. For example, 120 studying with
        // 45 complete shows 75, while the ring above uses the raw studying count.
        int word_num_studying = total_studying_word - total_complete_word;
        tTotal1.text = "已经学完的单词： <color=#2dc0e8>" + total_complete_word.ToString() + "</color>" + 
            "\n\n正在学习的单词： <color=#2dc0e8>" + word_num_studying.ToString() + "</color>" +
            "\n\n已开通课本全部单词： <color=#2dc0e8>" + total_word_num.ToString() + "</color>";
        tTotal2.text = "已经学完的课程： <color=#2dc0e8>" + total_complete_lesson.ToString() + "</color>" +
            "\n\n正在学习的课程： <color=#2dc0e8>" + (total_studying_lesson - total_complete_lesson).ToString() + "</color>" +
            "\n\n已开通课本全部课程： <color=#2dc0e8>" + total_lesson_num.ToString() + "</color>";
    }

    private void OnBackClick()
	{
		// Loads the scene named "main" by name, replacing this screen.
		Application.LoadLevel("main");
	}
}
