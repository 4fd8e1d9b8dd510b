// 替身：Unity 引擎（UnityEngine、UI、Events、SceneManagement）。只有脚本调用的成员，
// 不渲染，没有帧循环；协程一启动就跑完，WWW 当场取回。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		public bool 	activeSelf = true;
		List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			// Unity gives a new GameObject a Transform; this stub adds a RectTransform instead.
			AddComponent(typeof(RectTransform));
		}

		/// <summary>
		/// Only the flag changes; Unity also calls OnEnable or OnDisable on its scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public Component AddComponent(Type type)
		{
			// Awake is not called here, unlike Unity, which runs it when the component is added.
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)components.Find(c => c is T);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component
	{
		/// <summary>
		/// 找到同名的 IEnumerator 方法，当场跑完
		/// </summary>
		public void StartCoroutine(string methodName)
		{
			IEnumerator e = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
			try { while (e.MoveNext()) { } }
			catch (Exception ex) { Debug.LogError(ex.ToString()); }	//像 Unity：协程出错就记下并停止
		}
	}

	public class RectTransform : Component
	{
		public Vector2 sizeDelta;
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public class Texture2D : Object { }
	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public byte[] bytes;			//下载到的声音数据
	}

	public class AudioSource : Component
	{
		public AudioClip 	clip;
		public bool 		isPlaying;

		//代替声卡：有声音就算在播放
		public void Play() { isPlaying = clip != null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("ERROR " + message); }
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Resources
	{
		/// <summary>
		/// 输出目录 Assets/Resources/路径.任意扩展名，没有就是 null
		/// </summary>
		public static T Load<T>(string path) where T : Object, new()
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir) || Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Length == 0) return null;
			// Returns an empty object carrying the file name, not the loaded asset Unity would
			// give.
			return new T { name = Path.GetFileName(path) };
		}
	}

	public static class Application
	{
		public static string loadedLevelName;		//最后要求加载的关卡

		/// <summary>
		/// Only records the name; Unity would go on to load the scene.
		/// </summary>
		public static void LoadLevel(string name) { loadedLevelName = name; }
	}

	public class WWW
	{
		static HttpClient client = new HttpClient();

		public string 	text = string.Empty;
		public byte[] 	bytes;
		public string 	error;
		string 			url;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			this.url = url;
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				HttpResponseMessage response = client.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				text = System.Text.Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public AudioClip GetAudioClip() { return new AudioClip { name = url, bytes = bytes }; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		UnityAction actions;

		public void AddListener(UnityAction call) { actions += call; }
		public void Invoke() { actions?.Invoke(); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Sprite 	overrideSprite;
		public float 	fillAmount;
	}

	public class Button : Component
	{
		public bool 		interactable = true;
		public UnityEvent 	onClick = new UnityEvent();
	}
}
