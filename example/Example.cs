// 引擎的那一份：摆好场景，依次调 Awake、Start，打印屏幕，按标准输入里的按钮名点击。
// dotnet run --project example -- SCENE [SERVER] [USERFILE]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
	/// <summary>
	/// Set by each Build; Print reads its panel, so Build must come first.
	/// </summary>
	public static ModalWaitting Modal;			//场景里的等待面板

	/// <summary>
	/// DeclaredOnly keeps out inherited fields such as gameObject and name, so Make builds nothing
	/// for them and Print skips them.
	/// </summary>
	const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;	//脚本自己的公有字段

	public static void Main(string[] args)
	{
		// Server and user must be in place before Build, since the scene's Awake and Start run
		// inside it.
		Connect(args.Length > 1 ? args[1] : Global.Server);
		string userFile = args.Length > 2 ? args[2] : Path.Combine(AppContext.BaseDirectory, "user.json");
		// UserInfo has only public fields, so without IncludeFields every member would stay at its
		// default.
		Global.User = JsonSerializer.Deserialize<UserInfo>(File.ReadAllText(userFile), new JsonSerializerOptions { IncludeFields = true });

		MonoBehaviour script = Build(args[0]);
		Print(script);
		string name;
		while ((name = Console.ReadLine()) != null)
		{
			string level = Click(script, name);
			Console.WriteLine("-- " + name + " clicked" + (level == null ? "" : ", level " + level));
			Print(script);
		}
	}

	/// <summary>
	/// 学习服务器，也当 HTTP 代理
	/// </summary>
	public static void Connect(string server)
	{
		Global.Server = server;
		HttpClient.DefaultProxy = new WebProxy(server, true);		//本机地址直连
	}

	/// <summary>
	/// 摆好 SCENE 脚本和等待面板，公有字段都给新对象，然后 Awake、Start
	/// </summary>
	public static MonoBehaviour Build(string scene)
	{
		List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		// The panel is made first, so its Awake, which fills ModalWaitting.Instance(), runs before
		// the scene's.
		Modal = (ModalWaitting)Make(typeof(ModalWaitting), "ModalWaitting", behaviours);
		// An unknown SCENE name makes GetType return null, and AddComponent then fails.
		MonoBehaviour script = (MonoBehaviour)Make(typeof(ModalWaitting).Assembly.GetType(scene), scene, behaviours);
		// Every Awake runs before any Start, each in creation order: a script, then the scripts
		// made for its fields.
		foreach (string step in new[] { "Awake", "Start" })
			foreach (MonoBehaviour b in behaviours)
				b.GetType().GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(b, null);
		return script;
	}

	/// <summary>
	/// Each field gets a new object named after it: a bare GameObject, or a new GameObject holding
	/// the field's component type; a script field recurses, so a UICircle field also gets its own
	/// iCircle and tPercent.
	/// </summary>
	static object Make(Type type, string name, List<MonoBehaviour> behaviours)
	{
		GameObject gameObject = new GameObject(name);
		if (type == typeof(GameObject)) return gameObject;
		// Plain components such as Text or Button get no field filling, so Text.text stays null
		// until a script sets it.
		Component component = gameObject.AddComponent(type);
		if (component is MonoBehaviour behaviour)
		{
			behaviours.Add(behaviour);
			foreach (FieldInfo field in type.GetFields(Declared))
				field.SetValue(component, Make(field.FieldType, field.Name, behaviours));
		}
		return component;
	}

	/// <summary>
	/// 点击按钮，返回要求加载的关卡，没有就是 null
	/// </summary>
	public static string Click(MonoBehaviour script, string button)
	{
		// Cleared first so a click that loads no level returns null, not the previous click's
		// level.
		Application.loadedLevelName = null;
		((Button)script.GetType().GetField(button).GetValue(script)).onClick.Invoke();
		return Application.loadedLevelName;
	}

	static void Print(MonoBehaviour script)
	{
		foreach (FieldInfo field in script.GetType().GetFields(Declared))
			Console.WriteLine(field.Name + ": " + Show(field.GetValue(script)));
		Console.WriteLine("ModalWaitting: active " + Modal.panel.activeSelf);
	}

	static string Show(object o)
	{
		switch (o)
		{
			case Text text: 		return text.text?.Replace("\n", "\\n");
			case Button button: 	return "interactable " + button.interactable;
			case GameObject g: 		return "active " + g.activeSelf;
			case UICircle circle: 	return circle.tPercent.text;
			case Image image:
				// A width of 0 counts as unset and is left out; 375 prints ", width 375".
				float width = image.GetComponent<RectTransform>().sizeDelta.x;
				return (image.overrideSprite?.name ?? "-") + (width == 0 ? "" : ", width " + width);
			case AudioSource audio:
				return (audio.clip == null ? "-" : audio.clip.name + " " + audio.clip.bytes.Length + " bytes") + ", playing " + audio.isPlaying;
		}
		return "";
	}
}
