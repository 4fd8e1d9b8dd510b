// 替身：学习服务器。POST /userdata.php 回答用户的今日和总计数据（用户在内存里，取自 DATAFILE）；
// 任何 GET（不管主机名，好当 HTTP 代理）给出 audio/ 下同路径的文件。
// dotnet run --project stubs/Server -- [PORT] [DATAFILE]
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public static class StudyServer
{
	static JsonObject users;

	//排名：人数的键、名次的键、按哪个数
	static readonly string[][] Ranks =
	{
		new[] { "total", "rank", "complete_word" },
		new[] { "study", "study_rank", "total_studytime" },
		new[] { "valid", "valid_rank", "total_validtime" },
		new[] { "attention", "attention_rank", "total_attention" },
		new[] { "total_el", "rank_el", "score_el" },
		new[] { "total_memory", "rank_memory", "score_memory" },
		new[] { "total_assistant", "rank_assistant", "score_assistant" },
	};

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? int.Parse(args[0]) : 8080, args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json"));
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>
	/// 在后台线程上开始应答
	/// </summary>
	public static void Start(int port, string dataFile)
	{
		users = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://*:" + port + "/");
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();
	}

	static void Answer(HttpListenerContext context)
	{
		byte[] body;
		if (context.Request.HttpMethod == "GET")
		{
			string file = Path.Combine(AppContext.BaseDirectory, "audio", context.Request.Url.AbsolutePath.TrimStart('/'));
			if (!File.Exists(file))
			{
				context.Response.StatusCode = 404;
				return;
			}
			body = File.ReadAllBytes(file);
		}
		else
		{
			body = Encoding.UTF8.GetBytes(UserData(JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd())).ToJsonString());
		}
		context.Response.OutputStream.Write(body);
	}

	static JsonObject UserData(JsonNode query)
	{
		JsonNode user = users[(string)query["id"] ?? ""];
		if (user == null || (string)user["pwd"] != (string)query["pwd"]) return new JsonObject { ["error"] = 1 };

		JsonObject answer = new JsonObject { ["error"] = 0 };
		switch ((string)query["act"])
		{
			case "today":
				Copy(user, answer, "continuous_logindays", "login_point");
				Copy(user["today"], answer, "valid_sec", "study_sec", "convert_word", "complete_word");
				break;
			case "save":
				user["total_studytime"] = (int)user["earlier"]["study_sec"] + (int)user["today"]["study_sec"];
				user["total_validtime"] = (int)user["earlier"]["valid_sec"] + (int)user["today"]["valid_sec"];
				break;
			case "total":
				Copy(user, answer, "word_num", "studying_word", "complete_word", "lesson_num", "studying_lesson", "complete_lesson",
					"total_studytime", "total_validtime", "total_attention", "score_el", "score_memory", "score_assistant");
				foreach (string[] rank in Ranks)
				{
					answer[rank[0]] = users.Count;
					answer[rank[1]] = 1 + users.Count(u => Number(u.Value[rank[2]]) > Number(user[rank[2]]));
				}
				break;
			default:
				return new JsonObject { ["error"] = 2 };
		}
		return answer;
	}

	//有的键才抄
	static void Copy(JsonNode from, JsonObject to, params string[] keys)
	{
		foreach (string key in keys)
			if (from[key] != null) to[key] = from[key].DeepClone();
	}

	static double Number(JsonNode node)
	{
		return node == null ? 0 : double.Parse(node.ToJsonString(), CultureInfo.InvariantCulture);
	}
}
