// Stand-in for the game's school-competition server: competition times, schools by code, score submission.
//
// Plain JSON over HTTP on 127.0.0.1 (port: first argument, else env COMPETITION_SERVER_PORT, else 8085;
// data file: second argument, else env COMPETITION_SERVER_DATA, else schools.json beside the program):
//   GET  /competition    -> CompetitionTimesObject {serverTime, startTime, endTime, highscoreUrl}
//                           (times in UTC, "yyyy-MM-ddTHH:mm:ss", start and end relative to the server's start)
//   GET  /school/<code>  -> SchoolInfoObject {name, code, highscoreUrl}; 404 for an unknown code
//   POST /score          <- SubmitScoreObject {score, schoolCode, scoreHash}, scoreHash = MD5 hex of
//                           score + schoolCode + salt; 400 on a bad body or hash, 404 for an unknown school
//                        -> SubmitScoreResponseObject {highscoreUrl} of the school
//   GET  /scores         -> the scores submitted since start, [{schoolCode, score}]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

class School
{
	public string name;
	public string code;
	public string highscoreUrl;
}

static class Program
{
	// The game's Utilities.Md5Sum salt.
	const string salt = "SALT_PLACEHOLDER";
	const string timeFormat = "yyyy-MM-ddTHH:mm:ss";

	static DateTime startTime;
	static DateTime endTime;
	static string generalHighscoreUrl;
	static Dictionary<string, School> schools = new Dictionary<string, School>(StringComparer.OrdinalIgnoreCase);
	static List<JsonObject> scores = new List<JsonObject>();

	static int Main(string[] args)
	{
		string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("COMPETITION_SERVER_PORT");
		int port = string.IsNullOrEmpty(portText) ? 8085 : int.Parse(portText);
		string dataPath = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("COMPETITION_SERVER_DATA");
		if (string.IsNullOrEmpty(dataPath))
			dataPath = Path.Combine(AppContext.BaseDirectory, "schools.json");
		LoadData(dataPath);

		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		Console.WriteLine("Competition server listening on http://127.0.0.1:" + port + "/");
		while (true) {
			HttpListenerContext context = listener.GetContext();
			int status;
			string body;
			try {
				status = Handle(context.Request, out body);
			} catch (Exception e) {
				status = 500;
				body = Error(e.Message);
			}
			Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> " + status);
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static void LoadData(string path)
	{
		JsonNode data = JsonNode.Parse(File.ReadAllText(path));
		JsonNode competition = data["competition"];
		DateTime now = DateTime.UtcNow;
		startTime = now.AddDays((double)competition["startDays"]);
		endTime = now.AddDays((double)competition["endDays"]);
		generalHighscoreUrl = (string)competition["highscoreUrl"];
		foreach (JsonNode s in data["schools"].AsArray()) {
			var school = new School { name = (string)s["name"], code = (string)s["code"], highscoreUrl = (string)s["highscoreUrl"] };
			schools[school.code] = school;
		}
	}

	static int Handle(HttpListenerRequest request, out string body)
	{
		string path = request.Url.AbsolutePath.TrimEnd('/');
		string method = request.HttpMethod;

		if (method == "GET" && path == "/competition") {
			body = new JsonObject {
				["serverTime"] = DateTime.UtcNow.ToString(timeFormat),
				["startTime"] = startTime.ToString(timeFormat),
				["endTime"] = endTime.ToString(timeFormat),
				["highscoreUrl"] = generalHighscoreUrl
			}.ToJsonString();
			return 200;
		}
		if (method == "GET" && path.StartsWith("/school/")) {
			School school;
			if (!schools.TryGetValue(Uri.UnescapeDataString(path.Substring("/school/".Length)), out school)) {
				body = Error("unknown school");
				return 404;
			}
			body = new JsonObject { ["name"] = school.name, ["code"] = school.code, ["highscoreUrl"] = school.highscoreUrl }.ToJsonString();
			return 200;
		}
		if (method == "POST" && path == "/score") {
			int score;
			string schoolCode;
			string scoreHash;
			try {
				JsonNode submission = JsonNode.Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
				score = (int)submission["score"];
				schoolCode = (string)submission["schoolCode"];
				scoreHash = (string)submission["scoreHash"];
			} catch (Exception) {
				body = Error("bad submission");
				return 400;
			}
			School school;
			if (schoolCode == null || !schools.TryGetValue(schoolCode, out school)) {
				body = Error("unknown school");
				return 404;
			}
			if (scoreHash == null || !string.Equals(scoreHash, Md5Hex(score + schoolCode + salt), StringComparison.OrdinalIgnoreCase)) {
				body = Error("bad score hash");
				return 400;
			}
			scores.Add(new JsonObject { ["schoolCode"] = school.code, ["score"] = score });
			body = new JsonObject { ["highscoreUrl"] = school.highscoreUrl }.ToJsonString();
			return 200;
		}
		if (method == "GET" && path == "/scores") {
			var list = new JsonArray();
			foreach (JsonObject s in scores)
				list.Add(s.DeepClone());
			body = list.ToJsonString();
			return 200;
		}
		body = Error("not found");
		return 404;
	}

	static string Md5Hex(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
		var hex = new StringBuilder();
		foreach (byte b in hash)
			hex.Append(b.ToString("x2"));
		return hex.ToString();
	}

	static string Error(string message)
	{
		return new JsonObject { ["error"] = message }.ToJsonString();
	}
}
