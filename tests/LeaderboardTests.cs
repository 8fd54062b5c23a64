/*
 * Checks the leaderboard screen against local servers started for each test. Open seeds fourteen
 * scores through the post endpoint, stores the player and best score in PlayerPrefs, passes the
 * splash and opens the board. The tests then drive its buttons and read its rows back through
 * Rows. Posting is checked on screen, in PlayerPrefs and by querying the server's list endpoint
 * directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The leaderboard against the stand-in server, and posting a best score.
/// </summary>
public class LeaderboardTests : Play
{
	static LeaderboardController Board
	{
		get { return LeaderboardController.Instance; }
	}

	/// <summary>
	/// Fourteen players on the server, p14 first with 1400, and the player when posted; the menu
	/// then the leaderboard.
	/// </summary>
	void Open(string player, int best, bool posted = false)
	{
		// The board requests HighScore.address, so it must point at the fresh server before any
		// request. The seeded players score 100 to 1400, which puts p14 first.
		HighScore.address = StartServers();
		for(int i = 1; i <= 14; i++)
		{
			Get(HighScore.address + "post?name=p" + i + "&score=" + 100 * i);
		}
		if(posted)
		{
			Get(HighScore.address + "post?name=" + player + "&score=" + best);
		}
		PlayerPrefs.SetString("Player", player);
		PlayerPrefs.SetInt("BestScore", best);
		// 2.1 s takes the game past the two-second splash to the menu, where the scores button can
		// be clicked.
		Wait(2.1f);
		Click("scores");
		Wait(0.1f);
	}

	static LeaderboardUserScore[] Rows()
	{
		return Object.FindObjectsOfType<LeaderboardUserScore>();
	}

	[Fact]
	public void TheListShowsTheTopTenAndThePlayersRanksWithDelimitersAndItsOwnRowHighlighted()
	{
		Open("Ann", 50, true);
		Assert.True(Board.IsPlayerScoreEnabled);
		Assert.Equal("50", Board.player_score_text.text);
		Assert.Equal("Ann", Board.player_name_field.text);

		Click("list");
		Wait(0.4f);
		Assert.True(Board.window_group.position.y > 0.75f);
		// Ignored while the window moves.
		Click("mine");
		Wait(1.5f);
		Assert.Equal(0.75f, Board.window_group.position.y, 0.001);
		Assert.True(Board.IsLeaderboardEnabled);
		// The player's 50 is below all fourteen seeded scores (lowest 100), so it ranks 15th. The
		// rows show the top ten, then ranks 13 to 15 around the player.
		Assert.Equal(new[] { "1.", "2.", "3.", "4.", "5.", "6.", "7.", "8.", "9.", "10.", "13.", "14.", "15." }, Rows().Select(row => row.rank_text.text));
		Assert.Equal(2, Object.FindObjectsOfType<RectTransform>().Count(t => t.gameObject.name == "Delimiter"));
		Assert.Equal(new[] { "Ann" }, Rows().Where(row => row.background_me.enabled).Select(row => row.name_text.text));
	}

	[Fact]
	public void PostingSendsTheBestScoreUnderTheTypedNameAndReloadsTheList()
	{
		Open("Player", 30);
		// The spaces around the name are expected to be trimmed, as the checks on PlayerPrefs and
		// on the server's list show.
		Board.player_name_field.text = "  Carol ";
		Click("post");
		Wait(0.6f);
		Assert.Equal("Your best score posted to leaderboard.", Board.message_text.text);
		Assert.True(Board.message_text.color.a > 0);
		Assert.Equal("Carol", PlayerPrefs.GetString("Player"));
		Assert.Contains("\"name\":\"Carol\",\"score\":30", Get(HighScore.address + "list?name=Carol"));

		Click("list");
		Wait(1.8f);
		Assert.Contains(Rows(), row => row.name_text.text == "Carol" && row.background_me.enabled);
	}

	[Fact]
	public void ShortNamesAndZeroScoresPostNothing()
	{
		// A best score of 0 under a valid three-letter name tests the zero-score rule apart from
		// the name rule. " Al " has two letters once trimmed.
		Open("Bob", 0);
		Board.player_name_field.text = " Al ";
		Click("post");
		Wait(0.1f);
		Assert.Equal("Name must have at least 3 chars.", Board.message_text.text);

		Board.player_name_field.text = "Bob";
		Click("post");
		Wait(0.1f);
		Assert.Equal("You have to get more than 0 points to post it to leaderboard.", Board.message_text.text);
		Assert.DoesNotContain("Bob", Get(HighScore.address + "list?name=Bob"));
		Assert.DoesNotContain("Al", Get(HighScore.address + "list?name=Al"));
	}

	[Fact]
	public void WithTheServerDownPostingShowsTheConnectionMessage()
	{
		// Nothing listens on this port, so the post fails and no server needs to be started.
		HighScore.address = "http://127.0.0.1:1/";
		PlayerPrefs.SetInt("BestScore", 5);
		Wait(2.1f);
		Click("scores");
		Click("post");
		Wait(0.1f);
		Assert.Equal("Cant access to server.\n Check your internet connection or try later.", Board.message_text.text);
	}
}
