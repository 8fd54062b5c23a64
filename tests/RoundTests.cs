/*
 * Drives whole rounds through the shared helpers: StartRound leaves the splash and presses play,
 * Kick holds and releases the meter, and Score and Miss wait for the next ball. Scene.Hit forces a
 * collision with a named part. Each test then reads PlayerController and PlaygroundController,
 * with their texts, audio sources and transforms. The random generator is seeded with 7, so drawn
 * outcomes such as the goal banner repeat on every run.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A round from its start through kicks, hits, misses, coins, rings, fire and pause to its end.
/// </summary>
public class RoundTests : Play
{
	[Fact]
	public void APlayStartsARoundWithFullBallsAFreshScoreAndATargetOnScreen()
	{
		PlayerPrefs.SetInt("BestScore", 4);
		StartRound();
		Assert.Equal("Playground", Scene.Layout);
		Assert.Equal(Player.BallsPerLevel.ToString(), Round.BallsTxt.text);
		Assert.Equal("0", Round.ScoreTxt.text);
		Assert.Equal("0", Round.CoinsTxt.text);
		Assert.Equal("4", Round.BestScoreTxt.text);
		// Wind lies within ±5 and is shown rounded to two decimals. The flag and the arrow are
		// checked after a further 0.6 s.
		Assert.InRange(Player.WindForce, -5f, 5f);
		Assert.Equal(System.Math.Round(Player.WindForce, 2).ToString(), Round.WindForceTxt.text);
		Wait(0.6f);
		Assert.True((Player.WindForce > 0 ? Player.BlueFlag : Player.RedFlag).activeSelf);
		Image arrow = (Player.WindForce > 0 ? Player.WindImgRight : Player.WindImgLeft).GetComponent<Image>();
		// The arrow fills by the wind's strength over 5. For example, a wind of -2.5 fills the
		// left arrow to 0.5.
		Assert.Equal(Mathf.Abs(Player.WindForce) / 5, arrow.fillAmount, 0.001);
		Near(Player.BallPosition, Player.CurrentBall.transform.position);
		Assert.InRange(Player.CurrentTarget.transform.position.x, GetScreen.left, GetScreen.right);
		Assert.True(Target.Ring.gameObject.activeSelf && Target.Coin.gameObject.activeSelf);
		Assert.Equal(WeatherConditionsData.GetSkyColor(), WeatherController.Instance.Sky.color);
		Assert.Same(Round.MusicFon, Round.PlaygroundMusicSource.clip);
		Assert.True(Round.PlaygroundMusicSource.isPlaying && Round.PlaygroundMusicSource.loop);
	}

	[Fact]
	public void HoldingSwingsTheMeterAndLettingGoKicksWithTheForceSplitByTheAngle()
	{
		StartRound();
		Press();
		Wait(0.5f);
		// Half a second of holding brings the meter to about 45 degrees, which is a swing of about
		// 90 degrees per second.
		Assert.Equal(45, Player.AngleArrow, 0.5);
		Assert.Equal(Player.AngleArrow / 90, Player.AngleImg.fillAmount, 0.001);
		// Past 90 degrees the meter swings back down.
		Wait(1);
		// 1.5 s in total is 135 degrees of travel: up to 90, then 45 back down, which lands near
		// 45 again.
		Assert.InRange(Player.AngleArrow, 40, 50);
		Release();
		// The angle is read at release. ForceVector is compared only after the ball stops being
		// kinematic.
		float angle = Player.AngleArrow;
		Assert.True(Player.CurrentBallRB.isKinematic);
		WaitUntil(() => !Player.CurrentBallRB.isKinematic);
		// The force splits linearly by angle. At 45 degrees each component is half of PlayerForce.
		Assert.Equal(new Vector2(Player.PlayerForce * (1 - angle / 90), Player.PlayerForce * angle / 90), Player.ForceVector);
		Assert.True(Player.PlayerTransform.position.x < Player.BallPosition.x);

		// The wind pushes the ball on every fixed step, ten of them in 0.2 s.
		WaitUntil(() => Player.Hitted);
		// vx is sampled once the ball is in flight, so the kick's own impulse is not part of the
		// change.
		float vx = Player.CurrentBallRB.velocity.x;
		Wait(0.2f);
		Assert.Equal(vx + Player.WindForce * 0.2f, Player.CurrentBallRB.velocity.x, 0.01);
	}

	[Fact]
	public void HittingACanScoresSavesTheRecordAndBringsTheNextTarget()
	{
		StartRound();
		GameObject first = Player.CurrentTarget;
		BankaScr can = Target.Cans[0];
		Kick();
		Assert.True(Scene.Hit("can"));
		Assert.Equal(1, Round.ScoreInt);
		Assert.Equal("+ 1", Round.ScoreAdderTxt.text);
		Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
		// A fresh prefs file has no saved best score, so the first hit already sets a record and
		// its text is shown.
		Assert.Equal("НОВЫЙ РЕКОРД!!!", Round.FeaverTxt.text);
		// With this seed the goal banner comes, at the target.
		Assert.Equal(" Гол ! ! !", Round.GoalTxt.text);
		// The banner's anchored x is expected at 100 times the target's world x.
		Assert.Equal(Round.TargetPos.x * 100, Round.GoalTxt.GetComponent<RectTransform>().anchoredPosition.x, 0.01);
		// The hit can is moved under TargetParrent and made dynamic, so physics now moves it.
		Assert.Same(Player.TargetParrent, can.transform.parent);
		Assert.False(can.GetComponent<Rigidbody2D>().isKinematic);

		Wait(0.5f);
		// Running is on while the next target comes in, and off again once the player is
		// initialized.
		Assert.True(Player.PlayerAnimator.GetBool("Running"));
		WaitUntil(() => Player.Initialized);
		Assert.False(Player.PlayerAnimator.GetBool("Running"));
		Assert.NotSame(first, Player.CurrentTarget);
		Assert.InRange(Player.CurrentTarget.transform.position.x, GetScreen.left, GetScreen.right);
		// ClearHit counts the clean hits in a row. One scored shot makes it 1.
		Assert.Equal(1, Player.ClearHit);
		Near(Player.BallPosition, Player.CurrentBall.transform.position);

		// The new record is told once.
		Wait(3);
		Score();
		Assert.Equal(2, PlayerPrefs.GetInt("BestScore"));
		Assert.Equal(0, Round.FeaverTxt.color.a);
	}

	[Fact]
	public void EveryCanHitPlaysOneOfTheHitSounds()
	{
		StartRound();
		for(int shot = 0; shot < 2; shot++)
		{
			Kick();
			for(int can = 0; can < 3; can++)
			{
				Assert.True(Scene.Hit("can"));
				// Each of the three can hits in both shots leaves BankaSource on some clip from
				// PopavSnd.
				Assert.Contains(Player.BankaSource.clip, Player.PopavSnd);
			}
			WaitUntil(() => Player.Initialized);
		}
	}

	[Fact]
	public void EveryFifthTargetIsABossThatMovesAndKeepsMovingOnTheRetry()
	{
		StartRound();
		// Targets one to four are still. The fifth, reached after four scores, moves.
		for(int i = 0; i < 4; i++)
		{
			Assert.False(Target.MoovingTarget);
			Score();
		}
		Assert.True(Target.MoovingTarget);
		float y = Target.transform.position.y;
		Wait(0.3f);
		Assert.NotEqual(y, Target.transform.position.y);

		// A miss brings the same boss target back, and it must still move.
		Miss();
		Assert.True(Target.MoovingTarget);
		y = Target.transform.position.y;
		Wait(0.3f);
		Assert.NotEqual(y, Target.transform.position.y);
	}

	[Fact]
	public void AMissCostsABallAndRetriesTheSameTargetInItsEasierSetup()
	{
		StartRound();
		Score();
		GameObject target = Player.CurrentTarget;
		GameObject ball = Player.CurrentBall;
		Miss();
		Assert.Equal(Player.BallsPerLevel - 1, Round.BallsInt);
		Assert.Equal((Player.BallsPerLevel - 1).ToString(), Round.BallsTxt.text);
		Assert.Same(target, Player.CurrentTarget);
		Assert.False(Target.Ring.gameObject.activeSelf);
		Assert.NotSame(ball, Player.CurrentBall);
		Near(Player.BallPosition, Player.CurrentBall.transform.position);
		// The player stands one unit right of the screen's left edge, BallHalf below the ball's
		// rest height.
		Near(new Vector3(GetScreen.left + 1, Player.BallPosition.y - Player.BallHalf), Player.PlayerTransform.position);
		Assert.Equal("Попробуй еще! ! !", Round.MessageTxt.text);
		// A miss also breaks the clean-hit streak.
		Assert.Equal(0, Player.ClearHit);
	}

	[Fact]
	public void WithNoBallsLeftTheWinScreenSlidesInAndAgainStartsAFreshRound()
	{
		StartRound();
		Score();
		// One score, then BallsPerLevel misses, uses up every ball and ends the round.
		for(int i = 0; i < Player.BallsPerLevel; i++)
		{
			Miss();
		}
		Wait(1.1f);
		// WinScreen starts at y = 12 and slides down to 0 within 1.1 s.
		Assert.Equal(0, Round.WinScreen.transform.localPosition.y, 0.001);
		Assert.Equal("1", Round.WinScoreTxt.text);
		Assert.Contains("Ad stand-in: full-screen banner", Log.ToString());
		Assert.Contains(Round.PlaygroundSoundsSource.clip, Round.WinSound);
		Assert.True(Round.PlaygroundSoundsSource.isPlaying);
		Assert.False(Round.PlaygroundMusicSource.isPlaying);
		// The fade over the play area takes the press.
		Press();
		Release();
		// EnableKick stays false, so the press did not arm a kick.
		Assert.False(Player.EnableKick);

		Click("again");
		Wait(0.1f);
		Assert.Equal(Player.BallsPerLevel, Round.BallsInt);
		Assert.Equal(0, Round.ScoreInt);
		Assert.False(Round.FadeWinScreen.gameObject.activeSelf);
		// Again puts the win screen back at its starting height of 12.
		Assert.Equal(12, Round.WinScreen.transform.position.y);
		Assert.True(Round.PlaygroundMusicSource.isPlaying);
	}

	[Fact]
	public void CoinsSlideTheCounterInAndEveryFiveBuyABall()
	{
		StartRound();
		// Past the hide that the counter's timer gives 2 s into the first round.
		Wait(1);
		Score("coin");
		Assert.Equal("1", Round.CoinsTxt.text);
		// Taking a coin slides the counter in to x = 0. After 2.5 s it is back out at 2.1.
		Assert.Equal(0, Round.CoinsBuffer.transform.localPosition.x, 0.001);
		Wait(2.5f);
		Assert.Equal(2.1f, Round.CoinsBuffer.transform.localPosition.x, 0.001);

		// Coins4Ball - 1 more coins reach Coins4Ball, which buys one ball and starts the coin
		// rain.
		for(int i = 1; i < Round.Coins4Ball; i++)
		{
			Score("coin");
		}
		Assert.Equal(Player.BallsPerLevel + 1, Round.BallsInt);
		Assert.True(Round.CoinsRain.isPlaying);
		// A coin picked while the counter counts down is kept.
		Kick(0.05f);
		Assert.True(Round.CoinsRain.isPlaying);
		Assert.True(Scene.Hit("coin"));
		Wait(1.5f);
		// Buying the ball reset the counter, so the coin taken during the countdown leaves it at
		// 1.
		Assert.Equal(1, Round.CoinsInt);
		Assert.Equal("1", Round.CoinsTxt.text);
		Assert.False(Round.CoinsRain.isPlaying);
	}

	[Fact]
	public void AGreenRingGivesABallAGoldRingTriplesAndLeavingARingLightsTheFire()
	{
		StartRound();
		// Setting the ring type by hand keeps the test independent of the random draw.
		Target.Ring.type = BonusRingScrpt.Type.Green;
		Kick();
		Assert.True(Scene.Hit("ring"));
		Assert.Equal(Player.BallsPerLevel + 1, Round.BallsInt);
		Assert.Equal("  + 1 Мяч ", Round.MessageTxt.text);
		BallController ball = Player.CurrentBall.GetComponent<BallController>();
		Assert.True(ball.Fire.activeSelf && ball.BallFire.isPlaying);
		Assert.True(Scene.Hit("rim"));
		Assert.True(Player.HittedObstclRing);
		Assert.True(Scene.Hit("can"));
		WaitUntil(() => Player.Initialized);

		Target.Ring.type = BonusRingScrpt.Type.Gold;
		Kick();
		Assert.True(Scene.Hit("ring"));
		Assert.Equal(" X3 ", Round.MessageTxt.text);
		Assert.True(Scene.Hit("can"));
		// 1 point from the first shot plus 3 for the gold ring gives 4.
		Assert.Equal(4, Round.ScoreInt);
		Assert.Equal("+ 3", Round.ScoreAdderTxt.text);
		WaitUntil(() => Player.Initialized);
		// After the two ring shots ClearHit is 2, so the rim hit in the first shot did not break
		// the streak.
		Assert.Equal(2, Player.ClearHit);

		// A board hit ends the streak.
		Score("board");
		Assert.Equal(0, Player.ClearHit);

		// A ball that leaves the ring after its shot has ended lights nothing.
		Kick();
		Collider2D ring = Target.Ring.GetComponent<CircleCollider2D>();
		GameObject stopped = Player.CurrentBall;
		// Contact and Separate enter and leave the ring without a real collision. The ball is kept
		// so that it can leave after the next one has spawned.
		EngineHost.Contact(stopped.GetComponent<Collider2D>(), ring);
		Assert.True(Scene.Hit("can"));
		WaitUntil(() => Player.CurrentBall != stopped);
		EngineHost.Separate(stopped.GetComponent<Collider2D>(), ring);
		Assert.False(stopped.GetComponent<BallController>().Fire.activeSelf);
	}

	[Fact]
	public void TenCleanHitsMakeAFireBallThatExplodesOnTheBoard()
	{
		StartRound();
		// Four coins on the way: the fire ball's three then buy one ball, not two.
		for(int i = 0; i < 10; i++)
		{
			Assert.False(Player.FireBall);
			Score(i < 4 ? new[] { "coin" } : new string[0]);
		}
		Assert.True(Player.FireBall);
		Wait(0.6f);
		Assert.True(Player.CurrentBall.GetComponent<BallController>().Fire.activeSelf);

		Kick();
		Assert.True(Scene.Hit("coin"));
		// With five coins per ball, 4 coins plus the fire ball's 3 make 7. That buys one ball and
		// leaves 2.
		Assert.Equal(2, Round.CoinsInt);
		Assert.Equal(Player.BallsPerLevel + 1, Round.BallsInt);
		Assert.True(Scene.Hit("board"));
		Wait(0.1f);
		Assert.True(Player.Boom.isPlaying);
		// The explosion on the board takes a ball back, leaving BallsPerLevel.
		Assert.Equal(Player.BallsPerLevel, Round.BallsInt);
		WaitUntil(() => Player.Initialized);
		Assert.False(Player.FireBall);
		// After the explosion the fire ball and the streak are both cleared.
		Assert.Equal(0, Player.ClearHit);
	}

	[Fact]
	public void PauseStopsTheGameUntilThePanelHasSlidBack()
	{
		StartRound();
		Click("pause");
		// The game stops at once on the click, before the panel moves.
		Assert.Equal(0, Time.timeScale);
		Wait(0.3f);
		// The panel still reaches x = 5.3 and the fade still reaches alpha 0.5 while timeScale is
		// 0.
		Assert.Equal(5.3f, Round.PauseBuffer.transform.localPosition.x, 0.001);
		Assert.Equal(0.5f, Round.PauseFade.GetComponent<SpriteRenderer>().color.a, 0.001);
		Press();
		Wait(0.5f);
		Release();
		// A press while paused neither raises the angle nor arms a kick.
		Assert.False(Player.AngleGianing || Player.EnableKick);

		Click("resume");
		// This pause click comes while the panel is sliding back. PausePressed is still true at
		// 0.1 s and false by 0.3 s. The game then runs on at timeScale 1 instead of pausing again.
		Click("pause");
		Wait(0.1f);
		Assert.True(Round.PausePressed);
		Wait(0.2f);
		Assert.False(Round.PausePressed);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Round.PauseFade.activeSelf);
		Press();
		Wait(0.1f);
		Assert.True(Player.AngleGianing);
	}
}
