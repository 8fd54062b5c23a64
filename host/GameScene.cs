// The start: builds in code the one scene that Unity would load (its objects, components, prefabs and
// serialized values, with blank placeholder sprites and clips), and names what the scene's UI and
// physics would deliver: the buttons and the ball's contacts with the current target.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Spine;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Scene objects are built through EngineHost, and a name-to-handler table is kept for the buttons.
/// Hit, Layout, Show and VisibleTexts read the live scene, so they only make sense after Load has
/// run.
/// </summary>
public class GameScene
{
	/// <summary>
	/// The scene's UI buttons, each wired to the public handler that it calls.
	/// </summary>
	public readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>();

	/// <summary>
	/// The instance is created first so that Build, handed to EngineHost.Load as a delegate bound
	/// to it, fills the Buttons table of the very object returned here. Reset is called before
	/// Load.
	/// </summary>
	public static GameScene Load()
	{
		GameScene scene = new GameScene();
		EngineHost.Reset();
		EngineHost.Load(scene.Build);
		return scene;
	}

	/// <summary>
	/// Every placeholder sprite shares the name "blank". Sizes follow the 100-to-a-world-unit
	/// scale, as the colliders built beside them show: a 64 by 64 ball sprite gets a circle of
	/// radius 0.32.
	/// </summary>
	static Sprite Blank(float width, float height)
	{
		return new Sprite("blank", width, height);
	}

	static AudioClip Clip(string name, float seconds)
	{
		// The sample count is seconds times 44100, truncated, on one channel. Clip("Kick1", 0.3f)
		// holds 13230 samples and Clip("MainTheme", 60) holds 2646000.
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
	}

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject obj = new GameObject(name);
		// With worldPositionStays false the object keeps its local values, and the position set
		// next is in the parent's space. A null parent puts the object at the root, where local
		// and world coincide.
		obj.transform.SetParent(parent, false);
		obj.transform.localPosition = new Vector3(x, y, z);
		return obj;
	}

	static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
	{
		// Returns the component, not the GameObject, so callers reach the object through
		// .gameObject or .transform.
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	static SpriteRenderer Sprite(string name, Transform parent, float width, float height, float x = 0, float y = 0, float alpha = 1)
	{
		SpriteRenderer renderer = Add<SpriteRenderer>(name, parent, x, y);
		renderer.sprite = Blank(width, height);
		// An alpha of 0 gives a sprite that exists and can carry colliders but is not seen, as
		// with the flags, the fades and the ball.
		renderer.color = new Color(1, 1, 1, alpha);
		return renderer;
	}

	static ParticleSystem Particles(string name, Transform parent)
	{
		ParticleSystem particles = Add<ParticleSystem>(name, parent);
		particles.gameObject.AddComponent<Renderer>();
		return particles;
	}

	/// <summary>
	/// A canvas: its UI is laid out in canvas units, 100 to a world unit, as the game assumes.
	/// </summary>
	static RectTransform Canvas(string name, Transform parent)
	{
		RectTransform canvas = Ui<RectTransform>(name, parent);
		// A child at local x 200 on this canvas sits 2 world units right of the canvas origin.
		canvas.localScale = Vector3.one * 0.01f;
		return canvas;
	}

	static T Ui<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
	{
		GameObject obj = new GameObject(name, typeof(RectTransform));
		obj.transform.SetParent(parent, false);
		obj.transform.localPosition = new Vector3(x, y);
		// The RectTransform is asked for at construction, so Ui<RectTransform> finds it with
		// GetComponent and adds nothing. For any other type GetComponent finds nothing and the ??
		// branch adds the component.
		return obj.GetComponent<T>() ?? obj.AddComponent<T>();
	}

	static Text Label(string name, Transform parent, string text = "", float alpha = 1, bool outline = false)
	{
		Text label = Ui<Text>(name, parent);
		label.text = text;
		label.color = new Color(1, 1, 1, alpha);
		// Only the Message and ScoreAdder labels ask for an outline.
		if(outline)
		{
			label.gameObject.AddComponent<Outline>();
		}
		return label;
	}

	static BoxCollider2D Box(GameObject obj, float width, float height, bool trigger = false)
	{
		BoxCollider2D box = obj.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		// Triggers are used only for the wall, the ring's hole and the coin. Every other collider
		// here is solid.
		box.isTrigger = trigger;
		return box;
	}

	static CircleCollider2D Circle(GameObject obj, float radius, bool trigger = false)
	{
		CircleCollider2D circle = obj.AddComponent<CircleCollider2D>();
		circle.radius = radius;
		circle.isTrigger = trigger;
		return circle;
	}

	/// <summary>
	/// A full-screen layer that takes every touch before what lies below (smaller z is nearer).
	/// </summary>
	static SpriteRenderer Fade(string name, Transform parent, float z)
	{
		// 1778 by 1000 pixels matches the 17.78 by 10 box below: the full 10-unit view height from
		// orthographicSize 5, at a 16:9 width.
		SpriteRenderer fade = Sprite(name, parent, 1778, 1000, alpha: 0);
		// z is set apart because Sprite takes only x and y. A smaller z puts the layer nearer the
		// camera at -10.
		fade.transform.localPosition = new Vector3(0, 0, z);
		fade.gameObject.AddComponent<FadeScr>();
		Box(fade.gameObject, 17.78f, 10);
		// It starts inactive, so it takes no touch until something turns it on.
		fade.gameObject.SetActive(false);
		return fade;
	}

	void Build()
	{
		// First, so that its Start hides the layouts before any script in them starts.
		GameManager manager = Add<GameManager>("GameManager", null);
		// The camera sits at z -10, behind everything else, which lies at z 10 or less.
		// orthographicSize 5 is half the view height that GetScreen reads.
		GameObject camera = Obj("Main Camera", null, 0, 0, -10);
		camera.tag = "MainCamera";
		Camera cam = camera.AddComponent<Camera>();
		cam.orthographicSize = 5;
		CameraController cameraController = camera.AddComponent<CameraController>();

		Add<LocationManager>("LocationManager", null);
		Add<ManagerGoogle>("ManagerGoogle", null);
		Add<GoogleAnalytics>("GoogleAnalytics", null);

		SplashController splash = Add<SplashController>("Splash", null);
		Label("Title", splash.transform, "Splash");

		// The playground must be built before the weather, because BuildWeather finds the "Clouds"
		// object under the playground by name.
		MenuController menu = BuildMenu();
		PlaygroundController play = BuildPlayground(cam, cameraController);
		LeaderboardController board = BuildLeaderboard();
		BuildWeather(cam, play);

		// The order must match GameManager.Scenes (Splash, Menu, Playground, Leaderboard), since
		// LayoutTransition indexes this array with (int)scene. Each controller also sits on its
		// layout's root object, which LayoutTransition turns on and off.
		manager.Layouts = new BaseController[] { splash, menu, play, board };

		// Each handler closes over the controllers built above. The keys are the names that
		// Program's click command looks up.
		Buttons["play"] = () => manager.LayoutTransition(GameManager.Scenes.Playground);
		Buttons["scores"] = () => manager.LayoutTransition(GameManager.Scenes.Leaderboard);
		Buttons["exit"] = menu.ShowExitScreen;
		// Yes and No are colliders, so a press reaches them only while they are on.
		Buttons["no"] = () =>
		{
			if(menu.NoBtn.enabled)
			{
				menu.HideExitScreen();
			}
		};
		Buttons["pause"] = () => play.ShowPause(true);
		Buttons["resume"] = () => play.ShowPause(false);
		Buttons["again"] = () =>
		{
			// The win screen is hidden first. The transition back into Playground then runs
			// Release and Init on the same controller, so the game starts over.
			play.HideWinScreen();
			manager.LayoutTransition(GameManager.Scenes.Playground);
		};
		Buttons["post"] = board.PostScore;
		// Both bookmark buttons go through MovingWindowGroup and pass the page switch to it as a
		// delegate.
		Buttons["list"] = () => board.MovingWindowGroup(board.SwitchToLeaderboard);
		Buttons["mine"] = () => board.MovingWindowGroup(board.SwitchToPlayerScore);
		Buttons["menu"] = () => manager.LayoutTransition(GameManager.Scenes.Menu);
	}

	static MenuController BuildMenu()
	{
		// Each layout root has no parent, so turning it off hides everything built under it.
		MenuController menu = Add<MenuController>("Menu", null);
		Transform t = menu.transform;
		menu.MenuSource = Add<AudioSource>("MenuSource", t);
		menu.Zastavka = Clip("Zastavka", 3);
		menu.MainTheme = Clip("MainTheme", 60);

		GameObject ball = Sprite("MenuBall", t, 128, 128, 0, 1).gameObject;
		menu.BallAnim = ball.AddComponent<Animator>();
		Animation animation = ball.AddComponent<Animation>();
		animation.AddClip(new AnimationClip(), "idle1");
		ball.AddComponent<AutoRotateObject>();
		Circle(ball, 0.64f);

		for(int i = 0; i < 2; ++i)
		{
			// Two clouds are placed at x -5 and 3, both at y 3.5.
			Sprite("MenuCloud" + i, t, 300, 150, -5 + 8 * i, 3.5f).gameObject.AddComponent<CloudLevitateScr>();
		}

		// At y 10 the exit screen is a full view height above the centre, out of sight. At z -3 it
		// sits in front of the menu.
		menu.ExitScreen = Obj("ExitScreen", t, 0, 10, -3).transform;
		Label("ExitQuestion", menu.ExitScreen, "Выйти из игры?");
		// Yes at x -2 and No at x 2, both circles of radius 0.8, are the colliders that the "no"
		// handler checks.
		menu.YesBtn = Circle(Obj("Yes", menu.ExitScreen, -2, -1), 0.8f);
		menu.NoBtn = Circle(Obj("No", menu.ExitScreen, 2, -1), 0.8f);
		return menu;
	}

	static PlaygroundController BuildPlayground(Camera cam, CameraController cameraController)
	{
		PlaygroundController play = Add<PlaygroundController>("Playground", null);
		Transform t = play.transform;

		ParalaxBackground paralax = Add<ParalaxBackground>("Background", t);
		paralax.Cam = cam;
		paralax.ActionCamT = cam.transform;
		// Two scrolling plans are built: FarPlan at factor 0.3 with 3 sprites, and NearPlan at 0.6
		// with 2.
		paralax.Paralaxers = new ParalaxPlanBase[] { Plan("FarPlan", paralax.transform, 0.3f, 3), Plan("NearPlan", paralax.transform, 0.6f, 2) };
		ParalaxPlanBase fieldPlan = Add<ParalaxPlanBase>("FieldPlan", paralax.transform);
		// The field plan has factor 1 and an empty BacksT array, not null. It only holds the group
		// under which targets are placed.
		fieldPlan.secondPlanParalax = 1;
		fieldPlan.Overlap = 0;
		fieldPlan.BackgroundGroup = Obj("Field", fieldPlan.transform).transform;
		fieldPlan.BacksT = new Transform[0];
		paralax.StaticPlans = new ParalaxPlanBase[] { fieldPlan };
		cameraController.Cam = cam;
		cameraController.Paralax = paralax;

		GameObject ground = Obj("Ground", t, 0, -5.5f);
		ground.tag = "Ground";
		// The ground at y -5.5 with height 1 spans y -6 to -5. Its top edge lies at the bottom of
		// the 10-unit view, and it is 60 units wide.
		Box(ground, 60, 1);
		// Beyond the right edge: a can that flies there while the ball waits is removed.
		GameObject wall = Obj("Wall", t, 10.5f);
		wall.tag = "Wall";
		// The 1-wide trigger at x 10.5 covers x 10 to 11, past 8.89, half of the 17.78 width used
		// for the fades and the play area.
		Box(wall, 1, 20, true);
		wall.AddComponent<WallScrpt>();

		// The play area's box is as large as the view, so a press anywhere on the screen lands on
		// it. When a fade layer is active it sits nearer and takes the press instead.
		Add<TuochControll>("PlayArea", t).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(17.78f, 10);

		CloudsControler clouds = Add<CloudsControler>("Clouds", t);
		clouds.Clouds = new SpriteRenderer[3];
		clouds.Shadows = new GameObject[3];
		for(int i = 0; i < 3; ++i)
		{
			// The clouds go at x -6, 0 and 6 and y 3, 3.4 and 3.8, stepping up to the right.
			clouds.Clouds[i] = Sprite("Cloud" + i, clouds.transform, 300, 150, -6 + 6 * i, 3 + i * 0.4f);
			clouds.Clouds[i].gameObject.AddComponent<CloudLevitateScr>();
			// Each shadow is a child of its cloud, 4 units below it at alpha 0.3, so it moves and
			// scales with the cloud. CloudsControler turns the shadows on and off as a group.
			clouds.Shadows[i] = Sprite("CloudShadow" + i, clouds.Clouds[i].transform, 300, 40, 0, -4, 0.3f).gameObject;
		}

		// Targets are parented to the field plan's group, so it must exist before the player is
		// built.
		BuildPlayer(t, fieldPlan.BackgroundGroup, play);

		play.PlaygroundSoundsSource = Add<AudioSource>("PlaygroundSounds", t);
		play.PlaygroundMusicSource = Add<AudioSource>("PlaygroundMusic", t);
		play.MusicFon = Clip("MusicFon", 90);
		play.CoinShower = Clip("CoinShower", 1.5f);
		play.WinSound = new List<AudioClip> { Clip("Win1", 3), Clip("Win2", 3) };
		play.Whistle = new List<AudioClip> { Clip("Whistle1", 0.5f), Clip("Whistle2", 0.5f) };
		play.ScoreColors = new List<Color> { Color.white };
		play.GolgBallColor = new Color(1, 0.84f, 0);
		play.Coins4Ball = 5;
		play.CoinsRain = Particles("CoinsRain", t);
		// The coin rain starts inactive, while the ball rain does not.
		play.CoinsRain.gameObject.SetActive(false);
		play.BallsRain = Particles("BallsRain", t);

		// The HUD canvas is a child of the playground, so it is hidden together with that layout.
		Transform ui = Canvas("UI", t);
		play.WindGroup = Ui<RectTransform>("WindGroup", ui);
		play.WindForceTxt = Label("WindForce", play.WindGroup);
		play.BallsTxt = Label("Balls", ui);
		play.BallImg = Ui<Image>("BallImage", ui);
		play.ScoreTxt = Label("Score", ui);
		play.BestScoreTxt = Label("BestScore", ui);
		// These four labels start at alpha 0, so VisibleTexts leaves them out until their colour
		// is raised.
		play.MessageTxt = Label("Message", ui, alpha: 0, outline: true);
		play.FeaverTxt = Label("Bonus", ui, alpha: 0);
		play.GoalTxt = Label("Goal", ui, alpha: 0);
		play.ScoreAdderTxt = Label("ScoreAdder", ui, alpha: 0, outline: true);
		play.HugeScore = Obj("HugeScore", ui);
		play.ScoreHugeTxt = Label("HugeScore", play.HugeScore.transform);
		play.BallShoot = Obj("BallShoot", ui);
		// The coin counter and the pause panel slide in from beyond the screen's edges.
		play.CoinsBuffer = Obj("CoinsBuffer", Obj("CoinsAnchor", t, 8).transform, 2.1f);
		// The coins anchor at x 8 plus the buffer's 2.1 puts the counter at x 10.1, beyond the
		// right edge at 8.89.
		play.CoinsTxt = Label("Coins", play.CoinsBuffer.transform);

		play.PauseFade = Fade("PauseFade", t, -1).gameObject;
		// The pause panel waits at x -13, past the left edge. At z -1.5 it lies in front of the
		// pause fade at -1 and behind the win fade at -2.
		play.PauseBuffer = Obj("PauseBuffer", Obj("PauseAnchor", t, -13, 0, -1.5f).transform);
		Label("PauseTitle", play.PauseBuffer.transform, "Пауза");
		play.FadeWinScreen = Fade("WinFade", t, -2);
		// The win screen waits at y 12, above the view, and at z -2.5 it lies in front of its own
		// fade.
		play.WinScreen = Obj("WinScreen", t, 0, 12, -2.5f);
		Label("WinTitle", play.WinScreen.transform, "Игра окончена");
		play.WinScoreTxt = Label("WinScore", play.WinScreen.transform);
		return play;
	}

	/// <summary>
	/// Each plan gets three tile renderers to move and a separate array of `sprites` images to put
	/// on them. Tiles are 2048 by 1024, that is 20.48 by 10.24 world units.
	/// </summary>
	static ParalaxPlan Plan(string name, Transform parent, float factor, int sprites)
	{
		ParalaxPlan plan = Add<ParalaxPlan>(name, parent);
		plan.secondPlanParalax = factor;
		plan.y_max_shift = 0.5f;
		plan.BackgroundGroup = Obj(name + "Tiles", plan.transform).transform;
		plan.BacksSR = new SpriteRenderer[3];
		plan.BacksT = new Transform[3];
		for(int i = 0; i < 3; ++i)
		{
			plan.BacksSR[i] = Sprite("Tile" + i, plan.BackgroundGroup, 2048, 1024);
			plan.BacksT[i] = plan.BacksSR[i].transform;
		}
		plan.Sprites = new UnityEngine.Sprite[sprites];
		for(int i = 0; i < sprites; ++i)
		{
			plan.Sprites[i] = new UnityEngine.Sprite(name + "Sprite" + i, 2048, 1024);
		}
		return plan;
	}

	static void BuildPlayer(Transform t, Transform field, PlaygroundController play)
	{
		PlayerController player = Add<PlayerController>("Player", t);
		Transform p = player.transform;
		player.TargetParrent = field;
		player.GainSpeed = 90;
		player.RocketGainSpeed = 60;
		player.PlayerForce = 600;
		player.BallsPerLevel = 5;
		player.TargetsPerBoss = 5;
		player.Time4Reload = 1;
		player.ClearHitTexts = new List<string> { "Огонь!", "Супер!" };
		player.BallHit = new List<AudioClip> { Clip("Kick1", 0.3f), Clip("Kick2", 0.3f) };
		player.CanHit = new List<AudioClip> { Clip("Can1", 0.4f), Clip("Can2", 0.4f), Clip("Can3", 0.4f) };
		player.PopavSnd = new List<AudioClip> { Clip("Popav1", 0.8f), Clip("Popav2", 0.8f) };
		player.CoinsSound = new List<AudioClip> { Clip("Coin1", 0.3f) };
		player.GainSound = Clip("Gain", 1);
		player.Footsteps = Clip("Footsteps", 1);
		player.BankaSource = Add<AudioSource>("BankaSource", p);
		player.GainSource = Add<AudioSource>("GainSource", p);
		player.BankaSmash = Blank(64, 64);
		// There are three can skins, each with an upright 48 by 64 and a crashed 64 by 48 sprite.
		// GatesScr.ChangeSprite picks one skin at random and puts its upright sprite on every can
		// of a target.
		player.CanSprites = new PlayerController.CanSprite[3];
		for(int i = 0; i < 3; ++i)
		{
			player.CanSprites[i] = new PlayerController.CanSprite { Can = Blank(48, 64), CanCrashed = Blank(64, 48) };
		}

		GameObject kicker = Sprite("Kicker", p, 128, 256).gameObject;
		player.PlayerTransform = kicker.transform;
		player.PlayerAnimator = kicker.AddComponent<Animator>();
		player.BuddySkeleton = kicker.AddComponent<BuddyAnim>();
		// Animator, BuddyAnim and SkeletonAnimation all sit on the kicker's one object, beside its
		// sprite.
		kicker.AddComponent<SkeletonAnimation>();

		player.KickButton = Obj("KickButton", p);
		player.ArrowTransform = Obj("Arrow", p).transform;
		player.Boom = Particles("Boom", p);
		player.RedFlag = Flag("RedFlag", p);
		player.BlueFlag = Flag("BlueFlag", p);

		Transform ui = Canvas("KickUI", p);
		player.AngleImg = Ui<Image>("AngleMeter", ui);
		// The angle meter starts empty.
		player.AngleImg.fillAmount = 0;
		player.WindImgRight = Ui<Image>("WindRight", ui).gameObject;
		player.WindImgLeft = Ui<Image>("WindLeft", ui).gameObject;

		// Ball and Target are made through EngineHost.Asset and kept as the player's prefabs, not
		// as live scene objects.
		player.BallPrefab = Ball();
		player.TargetPrefab = Target();
	}

	static GameObject Flag(string name, Transform parent)
	{
		// The flags sit at x 7, y -1, unseen at alpha 0, with their Animator disabled and the
		// object inactive.
		GameObject flag = Sprite(name, parent, 64, 128, 7, -1, 0).gameObject;
		flag.AddComponent<Animator>().enabled = false;
		flag.SetActive(false);
		return flag;
	}

	static GameObject Ball()
	{
		GameObject ball = EngineHost.Asset(new GameObject("Ball"));
		ball.tag = "Ball";
		// The ball is on layer 8 and the cans on layer 9, so the two can be told apart by layer.
		// The ball's sprite starts at alpha 0, and its Fire effect starts off.
		ball.layer = 8;
		ball.AddComponent<SpriteRenderer>().sprite = Blank(64, 64);
		ball.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		ball.AddComponent<Rigidbody2D>();
		Circle(ball, 0.32f);
		ball.AddComponent<BallController>();
		Particles("Fire", ball.transform).gameObject.SetActive(false);
		return ball;
	}

	static GameObject Target()
	{
		GameObject target = EngineHost.Asset(new GameObject("Target"));
		GatesScr gates = target.AddComponent<GatesScr>();
		Transform t = target.transform;

		GameObject board = Sprite("Board", t, 40, 300, 0.8f, 1).gameObject;
		board.tag = "Board";
		// The 40 by 300 board sprite gets a matching 0.4 by 3 box at x 0.8. This box is the
		// collider that Hit uses for "board".
		gates.BoardColl = Box(board, 0.4f, 3);

		gates.Cans = new BankaScr[3];
		for(int i = 0; i < 3; ++i)
		{
			// The cans stand at x -0.3, 0 and 0.3, y 0.3. Their bodies are kinematic, so gravity
			// does not pull them while that flag stays set.
			GameObject can = Sprite("Can" + i, t, 48, 64, -0.3f + 0.3f * i, 0.3f).gameObject;
			can.tag = "Banka";
			can.layer = 9;
			can.AddComponent<Rigidbody2D>().isKinematic = true;
			Box(can, 0.48f, 0.64f);
			gates.Cans[i] = can.AddComponent<BankaScr>();
		}

		GameObject ring = Sprite("Ring", t, 128, 128, -2, 2).gameObject;
		gates.Ring = ring.AddComponent<BonusRingScrpt>();
		// The ring carries one circle trigger, its hole, and one solid box. Hit tells "ring" from
		// "rim" by collider type, so the ring must keep exactly one of each.
		Circle(ring, 0.5f, true);
		// The ring's solid rim, apart from the hole that the ball flies through.
		Box(ring, 1.28f, 0.1f);

		GameObject coin = Sprite("Coin", t, 48, 48, -1, 3).gameObject;
		coin.AddComponent<Animator>();
		// The coin is a trigger of radius 0.24, matching its 48-pixel sprite.
		Circle(coin, 0.24f, true);
		gates.Coin = coin.AddComponent<CoinScr>();
		return target;
	}

	static LeaderboardController BuildLeaderboard()
	{
		LeaderboardController board = Add<LeaderboardController>("Leaderboard", null);
		Transform t = board.transform;
		board.frames = new Transform[] { Sprite("Frame0", t, 512, 256).transform, Sprite("Frame1", t, 512, 256).transform };
		board.source = Add<AudioSource>("LeaderboardSource", t);
		board.music = Clip("LeaderboardMusic", 60);
		board.moving_up_sound = Clip("MovingUp", 0.5f);
		board.loading_animation = Obj("Loading", t);

		board.window_group = Ui<RectTransform>("WindowGroup", t);
		// The leaderboard page is a scaled canvas inside window_group, whereas the player score
		// page is a plain RectTransform with no scaling.
		board.leaderboard_page = Canvas("LeaderboardPage", board.window_group).gameObject;
		board.user_score_parent = Ui<RectTransform>("Rows", board.leaderboard_page.transform);
		board.player_score_page = Ui<RectTransform>("PlayerScorePage", board.window_group).gameObject;
		Transform page = board.player_score_page.transform;
		board.player_score_text = Label("PlayerScore", page);
		board.player_name_field = Ui<InputField>("NameField", page);
		board.message_text = Label("LeaderboardMessage", t, alpha: 0);
		board.leaderboard_bookmark = Obj("LeaderboardBookmark", t);
		board.player_score_bookmark = Obj("PlayerScoreBookmark", t);

		GameObject row = EngineHost.Asset(new GameObject("UserScore", typeof(RectTransform)));
		LeaderboardUserScore score = row.AddComponent<LeaderboardUserScore>();
		// Show reads these four children of each row: the three labels and the highlight image.
		score.background_me = Ui<Image>("Highlight", row.transform);
		score.rank_text = Label("Rank", row.transform);
		score.name_text = Label("Name", row.transform);
		score.score_text = Label("Points", row.transform);
		board.user_score_prefab = row;
		board.delimiter_prefab = EngineHost.Asset(new GameObject("Delimiter", typeof(RectTransform)));
		Label("Dots", board.delimiter_prefab.transform, "...");
		return board;
	}

	static void BuildWeather(Camera cam, PlaygroundController play)
	{
		WeatherController weather = Add<WeatherController>("Weather", null);
		Transform t = weather.transform;
		weather.Cam = cam;
		// Finds the clouds by the object name given in BuildPlayground, so renaming either breaks
		// this lookup.
		weather.CloudsCtr = play.transform.FindChild("Clouds").GetComponent<CloudsControler>();
		weather.Sky = Sprite("Sky", t, 1778, 1000);
		// At z 10 the sky is behind every other object.
		weather.Sky.transform.localPosition = new Vector3(0, 0, 10);
		weather.Sun_obj = Sprite("Sun", t, 128, 128).transform;
		weather.Moon_obj = Sprite("Moon", t, 96, 96).transform;
		weather.Stars_particle = Particles("Stars", t);
		weather.max_height = 4;
		weather.x_padding = 1;
		weather.GeneralLight = Add<Light>("GeneralLight", t);
		weather.ForegroundLight = Add<Light>("ForegroundLight", t);
		weather.Timelapse_speed = 0.05f;
		weather.WeatherChangePeriod = 3;
		weather.Transition_time = 0.5f;

		ThunderController thunder = Add<ThunderController>("Thunder", t);
		Animator flashes = thunder.gameObject.AddComponent<Animator>();
		flashes.enabled = false;
		// The thunder Animator starts disabled and keeps an event named SpawnThunder at 3.
		flashes.AddEvent("SpawnThunder", 3);
		thunder.Thunderbolts = new ParticleSystem[] { Particles("Bolt0", thunder.transform), Particles("Bolt1", thunder.transform) };
		weather.ThunderCtr = thunder;

		ParticlesHolder particles = weather.gameObject.AddComponent<ParticlesHolder>();
		particles.LightRainParticle = new ParticleSystem[] { Particles("LightRain", t) };
		// Heavy rain uses two particle systems, while each other weather uses one.
		particles.HeavyRainParticle = new ParticleSystem[] { Particles("HeavyRain", t), Particles("HeavyRainSplashes", t) };
		particles.FogParticle = new ParticleSystem[] { Particles("Fog", t) };
		particles.SnowParticle = new ParticleSystem[] { Particles("Snow", t) };
		weather.Particles = particles;
	}

	/// <summary>
	/// The ball meets a part of the current target: can, board, ring (through its hole), rim (the
	/// ring's solid part) or coin. False when there is no ball or no such part.
	/// </summary>
	public bool Hit(string part)
	{
		PlayerController player = PlayerController.Instance;
		// Without a ball in play or a current target there is nothing to touch.
		if(player.CurrentBall == null || player.CurrentTarget == null)
		{
			return false;
		}
		GatesScr gates = player.CurrentTarget.GetComponent<GatesScr>();
		Collider2D other = null;
		switch(part)
		{
			case "can":
				// Takes the first can still parented to the target. A can moved under another
				// parent is skipped, and when none remains the call returns false.
				BankaScr can = gates.Cans.FirstOrDefault(c => c != null && c.transform.parent == gates.transform);
				other = can == null ? null : can.GetComponent<Collider2D>();
				break;
			case "board":
				other = gates.BoardColl;
				break;
			case "ring":
				other = gates.Ring.GetComponent<CircleCollider2D>();
				break;
			case "rim":
				other = gates.Ring.GetComponent<BoxCollider2D>();
				break;
			case "coin":
				other = gates.Coin.GetComponent<Collider2D>();
				break;
		}
		// An unknown part name leaves other null. A part that is inactive, such as the ring after
		// SetUpEasy or the coin after Init, also yields false.
		if(other == null || !other.gameObject.activeInHierarchy)
		{
			return false;
		}
		Collider2D ball = player.CurrentBall.GetComponent<Collider2D>();
		// The touch is delivered and then ended, in this order, as one contact between the ball's
		// collider and the part.
		EngineHost.Contact(ball, other);
		EngineHost.Separate(ball, other);
		return true;
	}

	public string Layout
	{
		// The layout name is the enum member's name, for example "Playground".
		get { return GameManager.Instance.gSceneName.ToString(); }
	}

	/// <summary>
	/// The current layout, the weather on the play screen, and every Text that can be seen; a
	/// leaderboard row shows on one line, marked when it is the player's own.
	/// </summary>
	public string Show()
	{
		// The first line has the form "Layout: Leaderboard". A weather line follows only on the
		// play screen.
		StringBuilder show = new StringBuilder("Layout: " + Layout + "\n");
		if(Layout == "Playground")
		{
			show.Append("Weather: " + WeatherController.Instance.Weather + "\n");
		}
		foreach(Text text in VisibleTexts())
		{
			// A label whose parent carries LeaderboardUserScore belongs to a row. Only its rank
			// label writes the whole row as "Row: rank name score", and the name and score labels
			// add nothing of their own.
			LeaderboardUserScore row = text.transform.parent == null ? null : text.transform.parent.GetComponent<LeaderboardUserScore>();
			if(row == null)
			{
				show.Append(text.gameObject.name + ": " + text.text + "\n");
			}
			else if(text == row.rank_text)
			{
				show.Append("Row: " + row.rank_text.text + " " + row.name_text.text + " " + row.score_text.text + (row.background_me.enabled ? "   <- you" : "") + "\n");
			}
		}
		return show.ToString();
	}

	public static IEnumerable<Text> VisibleTexts()
	{
		// A label counts as visible when it is enabled, not fully transparent, not empty, and
		// within half the view width and orthographicSize of the camera. GetScreen.top minus eye.y
		// equals orthographicSize, so with the camera at y 0 and size 5 that is y -5 to 5.
		Vector3 eye = Camera.main.transform.position;
		return Object.FindObjectsOfType<Text>().Where(text => text.enabled && text.color.a > 0 && text.text != ""
			&& Mathf.Abs(text.transform.position.x - eye.x) <= GetScreen.width / 2 && Mathf.Abs(text.transform.position.y - eye.y) <= GetScreen.top - eye.y);
	}
}
