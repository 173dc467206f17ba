using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Talks to the school competition server: the competition times at start, school lookups and
/// score submissions. Persistent, so its requests survive scene changes.
/// </summary>
public class ServerCommunication : MonoBehaviour
{
	/// <summary>
	/// Base address of the competition server; the player sets it from COMPETITION_SERVER_URL.
	/// </summary>
	public static string serverUrl = "http://localhost:8085/";

	protected static ServerCommunication _instance;

	public static ServerCommunication instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(ServerCommunication)) as ServerCommunication;
				if (_instance == null) {
					GameObject go = new GameObject("ServerCommunication");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<ServerCommunication>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Set once the server answered the competition check; from then on Update keeps the
	/// competition state and time string on SaveController current.
	/// </summary>
	bool competitionTimesKnown = false;
	DateTime serverTime;
	DateTime startTime;
	DateTime endTime;
	/// <summary>
	/// The local clock when serverTime arrived, so the server's time can be carried forward.
	/// </summary>
	DateTime receivedTime;

	void Update () {
		if (competitionTimesKnown)
			UpdateCompetitionState();
	}

	/// <summary>
	/// Asks the server for the competition times. competitionCheckComplete becomes true either way,
	/// since EraSelectGUI waits for it; without an answer the competition is not active.
	/// </summary>
	public void CheckCompetition () {
		StartCoroutine(DoCheckCompetition());
	}

	IEnumerator DoCheckCompetition () {
		WWW www = new WWW(Url("competition"));
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			try {
				CompetitionTimesObject times = JsonFx.Json.JsonReader.Deserialize<CompetitionTimesObject>(www.text);
				serverTime = Utilities.ConvertToDateTime(times.serverTime);
				startTime = Utilities.ConvertToDateTime(times.startTime);
				endTime = Utilities.ConvertToDateTime(times.endTime);
				receivedTime = DateTime.UtcNow;
				SaveController.instance.generalHighscoreUrl = times.highscoreUrl;
				competitionTimesKnown = true;
				UpdateCompetitionState();
			} catch (Exception e) {
				Debug.LogError("Competition times not readable: " + e.Message);
				SaveController.instance.competitionActive = false;
			}
		} else {
			Debug.Log("Competition check failed: " + www.error);
			SaveController.instance.competitionActive = false;
		}
		SaveController.instance.competitionCheckComplete = true;
	}

	/// <summary>
	/// Before the start the time string counts down to the start, while running to the end; once
	/// over the competition is no longer active.
	/// </summary>
	void UpdateCompetitionState () {
		DateTime now = serverTime + (DateTime.UtcNow - receivedTime);
		SchoolCompetitionState state;
		TimeSpan timeLeft;
		if (now < startTime) {
			state = SchoolCompetitionState.NotStarted;
			timeLeft = startTime - now;
		} else if (now < endTime) {
			state = SchoolCompetitionState.Running;
			timeLeft = endTime - now;
		} else {
			state = SchoolCompetitionState.Over;
			timeLeft = TimeSpan.Zero;
		}
		SaveController.instance.competitionState = state;
		SaveController.instance.competitionActive = state != SchoolCompetitionState.Over;
		SaveController.instance.competitionTimeString = Utilities.ConvertToString(timeLeft);
	}

	/// <summary>
	/// onDone gets the SchoolInfoObject JSON; an unknown id gives onError a text holding "404".
	/// </summary>
	public void VerifySchoolId (string id, Action<string> onDone, Action<string> onError) {
		WWW www = new WWW(Url("school/" + Uri.EscapeDataString(id)));
		StartCoroutine(WaitForRequest(www, onDone, onError));
	}

	/// <summary>
	/// Sends the score for the stored school, hashed so the server can check it; onDone gets the
	/// SubmitScoreResponseObject JSON.
	/// </summary>
	public void SubmitScore (int score, Action<string> onDone, Action<string> onError) {
		string schoolCode = SaveController.instance.schoolId;
		SubmitScoreObject submission = new SubmitScoreObject(score, schoolCode, Utilities.Md5Sum(score, schoolCode));
		byte[] body = Encoding.UTF8.GetBytes(JsonFx.Json.JsonWriter.Serialize(submission));
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		WWW www = new WWW(Url("score"), body, headers);
		StartCoroutine(WaitForRequest(www, onDone, onError));
	}

	IEnumerator WaitForRequest (WWW www, Action<string> onDone, Action<string> onError) {
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			onDone(www.text);
		} else {
			onError(www.error);
		}
	}

	static string Url (string path) {
		return serverUrl.TrimEnd('/') + "/" + path;
	}
}
