using UnityEngine;
using Xunit;

/// <summary>
/// The splash, the menu, the exit prompt, leaving a round, and the best score that lasts between
/// runs.
/// </summary>
public class FlowTests : Play
{
	[Fact]
	public void TheGameOpensOnTheSplashAndShowsTheMenuTwoSecondsLater()
	{
		Wait(1.9f);
		Assert.Equal("Splash", Scene.Layout);
		Assert.False(MenuController.Instance.gameObject.activeSelf);
		Wait(0.2f);
		Assert.Equal("Menu", Scene.Layout);
		Assert.False(SplashController.Instance.gameObject.activeSelf);
	}

	[Fact]
	public void TheMenuReadsTheSavedPlayerAndPlaysTheIntroOnceThenLoopsTheTheme()
	{
		PlayerPrefs.SetInt("BestScore", 7);
		PlayerPrefs.SetString("Player", "Ann");
		Wait(2.1f);
		MenuController menu = MenuController.Instance;
		Assert.Equal(7, Round.BestScoreInt);
		Assert.Equal("Ann", Round.PlayerName);
		Assert.Same(menu.Zastavka, menu.MenuSource.clip);
		Assert.False(menu.MenuSource.loop);
		Wait(3);
		Assert.Same(menu.MainTheme, menu.MenuSource.clip);
		Assert.True(menu.MenuSource.loop && menu.MenuSource.isPlaying);
	}

	[Fact]
	public void TheExitPromptSlidesDownAndBackWithItsButtonsOffWhileItMoves()
	{
		Wait(2.1f);
		MenuController menu = MenuController.Instance;
		Click("exit");
		Wait(0.5f);
		Assert.False(menu.YesBtn.enabled || menu.NoBtn.enabled);
		Click("no");
		Wait(0.6f);
		Assert.Equal(0, menu.ExitScreen.position.y, 3);
		Assert.True(menu.YesBtn.enabled && menu.NoBtn.enabled);

		Click("no");
		Click("exit");
		Wait(1.1f);
		Assert.Equal(GetScreen.top * 2, menu.ExitScreen.position.y, 3);
	}

	[Fact]
	public void LeavingARoundReleasesEveryPieceAndResetsTheScreens()
	{
		StartRound();
		Score("coin");
		Kick();
		Assert.True(Scene.Hit("can"));
		Round.ShowStatusMessage("test", 2, false);
		// Left from the pause panel: the menu is not paused.
		Click("pause");
		Wait(0.3f);
		Click("menu");
		Wait(1);
		Assert.Equal("Menu", Scene.Layout);
		Assert.False(GameManager.Instance.gPaused);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, Round.MessageTxt.color.a);
		Assert.Equal(0, Round.ScoreInt);

		// Only the new round's ball, target, cans and coin stand in the field.
		Click("play");
		Wait(0.1f);
		Assert.Single(Object.FindObjectsOfType<BallController>());
		Assert.Single(Object.FindObjectsOfType<GatesScr>());
		Assert.Equal(3, Object.FindObjectsOfType<BankaScr>().Length);
		Assert.Single(Object.FindObjectsOfType<CoinScr>());
		Assert.Equal("0", Round.ScoreTxt.text);

		// The score pop-up that the release cut short does not block the next one.
		Kick();
		Assert.True(Scene.Hit("can"));
		Wait(0.1f);
		Assert.True(Round.ScoreAdderTxt.color.a > 0.5f);
	}

	[Fact]
	public void ABestScoreSetInOneRunIsThereInTheNext()
	{
		StartRound();
		Score();
		Assert.Equal(1, Round.BestScoreInt);

		// The next run: the scene loads again and reads PlayerPrefs from their file.
		PlayerPrefs.FilePath = Prefs;
		Scene = GameScene.Load();
		StartRound();
		Assert.Equal("1", Round.BestScoreTxt.text);
		Assert.Contains(GameScene.VisibleTexts(), text => text.gameObject.name == "BestScore" && text.text == "1");
	}
}
