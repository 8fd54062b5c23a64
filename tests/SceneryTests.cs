/*
 * Checks the scenery around a round: parallax offsets after a target change, cloud drift in the
 * menu and in the round, how knocked cans are removed, rocket bursts, the spinning menu ball and
 * CameraFollow. Several tests build bare GameObjects and send contacts through EngineHost.Contact,
 * so the scripts react without a real physics collision.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The parallax background and the small behaviours of clouds, cans, rockets, the menu ball and
/// CameraFollow.
/// </summary>
public class SceneryTests : Play
{
	[Fact]
	public void ThePlansScrollByTheirFactorsWhileTheNextTargetComesInAndTilesWrapAround()
	{
		StartRound();
		ParalaxBackground paralax = CameraController.Instance.Paralax;
		Score();
		// One target change moves TargetParrent left by twice the screen's right edge. Plans 0 and
		// 1 move 0.3 and 0.6 of that distance.
		float run = 2 * GetScreen.right;
		Assert.Equal(-run, Player.TargetParrent.position.x, 0.01);
		Assert.Equal(-0.3f * run, paralax.Paralaxers[0].BackgroundGroup.position.x, 0.01);
		Assert.Equal(-0.6f * run, paralax.Paralaxers[1].BackgroundGroup.position.x, 0.01);

		// The near plan's first tile has left on the left and come back on the right.
		Transform[] tiles = paralax.Paralaxers[1].BacksT;
		// Before the wrap, the first tile is left of the third. After the next score it has moved
		// past it to the right.
		Assert.True(tiles[0].position.x < tiles[2].position.x);
		Score();
		Assert.True(tiles[0].position.x > tiles[2].position.x);
	}

	[Fact]
	public void CloudsDriftMoreInTheMenuAndStopWhilePaused()
	{
		Wait(2.2f);
		// The menu cloud's divForse is drawn in 400–499 and the round cloud's in 1000–1299.
		Assert.InRange(MenuController.Instance.transform.FindChild("MenuCloud0").GetComponent<CloudLevitateScr>().divForse, 400, 499);
		Click("play");
		Wait(0.5f);
		Transform cloud = WeatherController.Instance.CloudsCtr.Clouds[0].transform;
		Assert.InRange(cloud.GetComponent<CloudLevitateScr>().divForse, 1000, 1299);
		Vector3 before = cloud.position;
		Wait(0.5f);
		Assert.NotEqual(before, cloud.position);

		Click("pause");
		before = cloud.position;
		Wait(1);
		// While paused the cloud does not move at all.
		Assert.Equal(before, cloud.position);
	}

	[Fact]
	public void AKnockedCanFadesOnTheGroundAndACanReachingTheWallGoesOnlyWhileTheBallWaits()
	{
		StartRound();
		Collider2D ground = Round.transform.FindChild("Ground").GetComponent<Collider2D>();
		Collider2D wall = Round.transform.FindChild("Wall").GetComponent<Collider2D>();
		BankaScr[] cans = Target.Cans;
		Kick();
		Scene.Hit("can");
		Scene.Hit("can");
		EngineHost.Contact(cans[0].GetComponent<Collider2D>(), ground);
		EngineHost.Contact(cans[1].GetComponent<Collider2D>(), wall);
		Wait(0.6f);
		// Unity's overloaded == makes a destroyed component compare equal to null.
		Assert.True(cans[0] == null);
		// Touching the wall during the shot leaves the can in place. The same contact once the
		// next ball waits removes it within 0.05 s.
		Assert.True(cans[1] != null);

		WaitUntil(() => Player.Initialized);
		EngineHost.Contact(cans[1].GetComponent<Collider2D>(), wall);
		Wait(0.05f);
		Assert.True(cans[1] == null);
	}

	static Rocket Launch(Vector2 velocity)
	{
		GameObject rocket = new GameObject("Rocket");
		rocket.tag = "Rocket";
		rocket.AddComponent<Rigidbody2D>().velocity = velocity;
		rocket.AddComponent<BoxCollider2D>();
		return rocket.AddComponent<Rocket>();
	}

	[Fact]
	public void ARocketBurstsOnAWallOrWhenItSlowsAndGivesBackTheKickButton()
	{
		StartRound();
		Player.KickButton.SetActive(false);
		// Flying left and down at full speed is not slowing.
		Rocket rocket = Launch(new Vector2(-8, -8));
		Wait(0.1f);
		Assert.False(Player.Boom.isPlaying);
		GameObject wall = new GameObject("SolidWall");
		wall.tag = "Wall";
		EngineHost.Contact(rocket.GetComponent<Collider2D>(), wall.AddComponent<BoxCollider2D>());
		Assert.True(Player.Boom.isPlaying);
		Wait(0.6f);
		Assert.True(rocket == null && Player.KickButton.activeSelf);

		Player.KickButton.SetActive(false);
		// A zero velocity counts as slowing, so this rocket bursts without touching a wall.
		rocket = Launch(new Vector2(0, 0));
		Wait(0.6f);
		Assert.True(rocket == null && Player.KickButton.activeSelf);
	}

	[Fact]
	public void TheMenuBallTurnsAtItsOwnSpeedAndAClickStopsItThenTurnsItBack()
	{
		Wait(2.2f);
		Transform ball = MenuController.Instance.transform.FindChild("MenuBall");
		float y = ball.rotation.eulerAngles.y;
		Wait(1);
		float turned = ball.rotation.eulerAngles.y - y;
		Assert.InRange(turned, 40, 59.9f);

		// The ball stands one unit above the centre: 72 pixels on a 720-pixel screen.
		Press(640, 432);
		Release();
		y = ball.rotation.eulerAngles.y;
		Wait(0.5f);
		// The first click freezes the ball's rotation. The second turns it back the other way, so
		// one second takes about the earlier turned angle off.
		Assert.Equal(y, ball.rotation.eulerAngles.y);
		Press(640, 432);
		Release();
		Wait(1);
		Assert.Equal(y - turned, ball.rotation.eulerAngles.y, 0.01);
	}

	[Fact]
	public void CameraFollowFollowsItsTargetOnlyVertically()
	{
		GameObject target = new GameObject("FollowTarget");
		target.transform.position = new Vector3(5, 4);
		GameObject follower = new GameObject("Follower");
		follower.transform.position = new Vector3(1, 0, -10);
		CameraFollow follow = follower.AddComponent<CameraFollow>();
		follow.FollowTargetOBJ = target;
		follow.FollowSpeed = 5;
		// Only y moves to the target's 4. x stays at 1 and z stays at -10.
		Wait(2);
		Near(new Vector3(1, 4), follower.transform.position);
		Assert.Equal(-10, follower.transform.position.z);
	}
}
