using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public delegate void Callback();

/// <summary>
/// One row of the leaderboard; `me` marks the player's own.
/// </summary>
public class UserScore
{
	public int rank;
	public string name;
	public int score;
	public bool me;
}

/// <summary>
/// The leaderboard client. The server answers `list?name=` with the top ten and the ranks around
/// the player, and keeps the best score sent to `post?name=&score=`.
/// </summary>
public static class HighScore
{
	/// <summary>
	/// The server's address, from the LEADERBOARD_URL setting.
	/// </summary>
	public static string address = Environment.GetEnvironmentVariable("LEADERBOARD_URL") ?? "http://127.0.0.1:5080/";

	public static List<UserScore> leaderboard = new List<UserScore>();

	public static IEnumerator GetLeaderboard(Callback callback)
	{
		string player = PlaygroundController.Instance.PlayerName;
		WWW www = new WWW(address + "list?name=" + Uri.EscapeDataString(player));
		yield return www;

		leaderboard.Clear();
		if(string.IsNullOrEmpty(www.error))
		{
			JSONNode list = JSON.Parse(www.text);
			for(int i = 0; i < list.Count; ++i)
			{
				UserScore user_score = new UserScore();
				user_score.rank = list[i]["rank"].AsInt;
				user_score.name = list[i]["name"];
				user_score.score = list[i]["score"].AsInt;
				user_score.me = user_score.name == player;
				leaderboard.Add(user_score);
			}
		}
		else
		{
			MonoBehaviour.print("Leaderboard failure: " + www.error);
		}
		callback();
	}

	public static IEnumerator PostScore(string name, int score, bool reload)
	{
		WWW www = new WWW(address + "post?name=" + Uri.EscapeDataString(name) + "&score=" + score);
		yield return www;

		if(string.IsNullOrEmpty(www.error))
		{
			LeaderboardController.Instance.MessageScorePosted();
			if(reload)
			{
				LeaderboardController.Instance.LoadLeaderboard();
			}
		}
		else
		{
			LeaderboardController.Instance.MessageScorePostedError();
		}
	}
}
