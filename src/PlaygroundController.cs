/*
 * Runs the playground screen's HUD and game flow as a BaseController. Init resets the counters,
 * reads the stored best score, initializes the camera, player and weather controllers and starts
 * looping music. Process then ticks the player and weather each frame unless paused. Scores, lost
 * balls and coins come in through ScoreUp, MinusBall and AddCoin, which update the counters and
 * drive DOTween animations on the text fields. AddCoin, AnimateBonusBall and Process share
 * coinsTimer, CoinBufferHide and SpentCoinsShown: together they slide the coin panel in, count a
 * bonus ball's cost off the counter, and slide the panel out after about 2 s of idle. Release
 * undoes the visual state, clears the busy flags and kills all tweens before the next Init.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlaygroundController : BaseController
{
	public List<AudioClip>		WinSound 					= new List<AudioClip>();
	public List<AudioClip>		Whistle 					= new List<AudioClip>();
	public List<Color>			ScoreColors 				= new List<Color>();
			
	/// <summary>
	/// Set in Awake to the last PlaygroundController awakened; MinusBall and PlusBallEffect read
	/// the ball count through it.
	/// </summary>
	public static PlaygroundController	Instance;
	
	[Header("UI STUFF")]
	public Text		BallsTxt, ScoreTxt, ScoreHugeTxt, CoinsTxt, WinScoreTxt, BestScoreTxt, MessageTxt, FeaverTxt, GoalTxt, ScoreAdderTxt, WindForceTxt;
	public int		BallsInt;
	/// <summary>
	/// ScoreMultiply scales every ScoreUp amount and is reset to 1 by Init; BestScoreInt mirrors
	/// the "BestScore" PlayerPrefs key.
	/// </summary>
	public int		ScoreInt, CoinsInt, BestScoreInt, ScoreMultiply;
	
	public SpriteRenderer FadeWinScreen;
	public string	PlayerName;

	public GameObject WinScreen, PauseBuffer, CoinsBuffer, PauseFade;
	public GameObject BallShoot, HugeScore;
	
	public bool	PausePressed;
	
	[Header("UI EFFECTS")]
	public Image BallImg;

	public ParticleSystem	CoinsRain;
	public ParticleSystem	BallsRain;
	
	public List<Tween>		Tweens;
	
	[Header("PLAYGROUND AUDIO")]
	public AudioSource	PlaygroundSoundsSource;
	public AudioSource	PlaygroundMusicSource;

	public AudioClip	MusicFon;
	public AudioClip	CoinShower;
	
	[Header("PLAYGROUND STUFF")]
	public Color		GolgBallColor;

	public RectTransform WindGroup;
	/// <summary>
	/// ShowGoal clamps this position's x against the right screen edge and multiplies it by 100 to
	/// place the goal text.
	/// </summary>
	public Vector3 TargetPos;

	/// <summary>
	/// Set on the first score above the best; nothing shown clears it, so the record message
	/// appears at most once for this instance.
	/// </summary>
	private bool Record;
	/// <summary>
	/// Seconds since the coin panel last finished sliding in or counting down; Process starts
	/// hiding the panel once this passes 2.
	/// </summary>
	private float coinsTimer;
	/// <summary>
	/// True once the panel has been sent out, or after Release, so Process starts the hide tween
	/// only once.
	/// </summary>
	private bool CoinBufferHide = false;
	/// <summary>
	/// Coins needed for one extra ball; AddCoin converts at most one ball per call.
	/// </summary>
	public int Coins4Ball;
	/// <summary>
	/// Coins already spent on bonus balls that the counter still shows until AnimateBonusBall
	/// counts them down.
	/// </summary>
	private int SpentCoinsShown;
	/// <summary>
	/// Busy flags that make ShowBonusMessage, ScoreAdder and ShowPause ignore calls while their
	/// animation runs; tween callbacks clear them.
	/// </summary>
	bool ShowingMessage, AdderonScreen, PauseInProgress;
	
	
	private void Awake()
	{
		Instance = this;
	}
	public override void Init () 
	{
		ScoreInt = 0;
		ScoreMultiply = 1;
		CoinsInt = 0;
		SpentCoinsShown = 0;
		BallsInt = 0;
		Tweens = new List<Tween>();
		HugeScore.SetActive(false);		
		
		// BallsInt is zeroed above and then overwritten here with the player's per-level count.
		BallsInt = PlayerController.Instance.BallsPerLevel;
		BallsTxt.text = BallsInt.ToString();
		ScoreTxt.text = ScoreInt.ToString();
		CoinsTxt.text = CoinsInt.ToString();
		WindForceTxt.text = PlayerController.Instance.WindForce.ToString();
		
		
		// The best score persists across sessions and is 0 when the key has never been written.
		BestScoreInt = PlayerPrefs.GetInt("BestScore", 0);
		BestScoreTxt.text = BestScoreInt.ToString();
		
		CameraController.Instance.Init();
		PlayerController.Instance.Init();
		WeatherController.Instance.Init();
		ManagerGoogle.Instance.ShowSmallBanner();
		
		AudioController.PlayMusic(PlaygroundMusicSource, MusicFon, true);
	}
	
	public void ScoreUp(int score)
	{	
		// The multiplied amount is added once, and ScoreAdder shows the same product, e.g. score 5
		// with ScoreMultiply 2 adds 10 and shows "+ 10".
		ScoreInt = ScoreInt + (score * ScoreMultiply);
		ScoreAdder((score * ScoreMultiply).ToString());
		ScoreTxt.text = ScoreInt.ToString();
		
		ScoreHugeTxt.text = ScoreInt.ToString();
		
		// The big score is punched only when active; its scale is reset first so repeated punches
		// start from 1 rather than stacking.
		if(HugeScore.activeInHierarchy)
		{
			HugeScore.transform.localScale = Vector3.one;
			float rndPunch = Random.Range(0.8f, 1.2f);
			HugeScore.transform.DOPunchScale(Vector3.one*rndPunch, 0.5f, 1, 0.5f);
		}

		// The new best is written to PlayerPrefs on every score that beats it, not only at the end
		// of a run.
		if(ScoreInt > BestScoreInt)
		{
			BestScoreInt = ScoreInt;
			BestScoreTxt.text = BestScoreInt.ToString();
			
			if(Record == false)
			{
				Record = true;
				ShowBonusMessage("НОВЫЙ РЕКОРД!!!", 2, true);
			}
			PlayerPrefs.SetInt("BestScore", BestScoreInt);
		}
	}
	
	public void MinusBall()
	{
		BallsInt--;
		BallsTxt.text = Instance.BallsInt.ToString();
	}

	/// <summary>
	/// Final step of a bonus ball: refreshes the ball count, punches its label, restores the icon's
	/// color and its 0.6 scale (AnimateBonusBall grew it to 1), and stops the ball particles.
	/// </summary>
	public void PlusBallEffect()
	{
		float t = 1;
		BallsTxt.text = Instance.BallsInt.ToString();
		BallsTxt.gameObject.GetComponent<RectTransform>().DOPunchRotation(new Vector3(0,0,Random.Range(-90,90)), t, 10, 1);
		BallImg.DOColor (Color.white, t);
		BallImg.gameObject.GetComponent<RectTransform>().DOScale (Vector3.one * 0.6f, t).SetEase(Ease.InOutBounce);
		BallsRain.Stop();
	}
	
	
	
	public void AddCoin(int num = 1)
	{
		// Each call kills the running slide, so a rapid series of coins restarts the slide from
		// wherever the panel stopped.
		CoinsBuffer.transform.DOKill();
		CoinsInt = CoinsInt + num;
		
		// The ball is granted and its coins are spent at once; AnimateBonusBall only counts
		// them down on the counter.
		if(CoinsInt >= Coins4Ball)
		{
			// At most one ball per call: with Coins4Ball 10, holding 9 and adding 3 gives 12, then
			// a ball with 2 left; adding 25 to 0 still grants one ball and leaves 15.
			BallsInt ++;
			CoinsInt = CoinsInt - Coins4Ball;
			SpentCoinsShown = SpentCoinsShown + Coins4Ball;
		}
			// Slides the panel to x 0 over 0.6 s; the counter text changes only when the slide
			// ends, so it can lag the real count.
			CoinsBuffer.transform.DOLocalMoveX (0, 0.6f).SetEase(Ease.OutCirc).OnComplete(()=> 
			{
				// Shows held plus already-spent coins so the full total appears before the
				// countdown, e.g. 2 + 10 = 12.
				CoinsTxt.text = (CoinsInt + SpentCoinsShown).ToString();

				// Also counts down a ball granted by a coin whose slide a later coin cut short.
				if(SpentCoinsShown > 0)
				{
					
					AnimateBonusBall();
				}
				else
				{
					// Restarting the idle timer keeps the panel visible for another 2 s before
					// Process hides it.
					coinsTimer = 0;
					CoinBufferHide = false;
				}
			});
	}

	/// <summary>
	/// Plays the coin shower and ball particles, grows the ball icon to full size, ticks the spent
	/// coins off the counter, then hands over to PlusBallEffect.
	/// </summary>
	void AnimateBonusBall()
	{	
		float t = 2;
		AudioController.PlaySound(CoinShower, Vector3.zero);
		CoinsRain.gameObject.SetActive(true);
		CoinsRain.GetComponent<Renderer>().sortingOrder = 3;
		CoinsRain.GetComponent<Renderer>().sortingLayerName = "Default";
		CoinsRain.Play();
		BallsRain.Play();
		BallImg.gameObject.GetComponent<RectTransform>().DOScale (Vector3.one, t).SetEase(Ease.InOutBounce);
		
		// Counts the spent coins off the counter over 2 s, e.g. 12 shown with Coins4Ball 10 ticks
		// from 12 to 2; coins added meanwhile stay in CoinsInt.
		int spent = SpentCoinsShown;
		// Cleared before the tween starts, so a coin arriving mid-countdown finds nothing spent
		// and does not count the same coins twice.
		SpentCoinsShown = 0;
		DOVirtual.Float(spent, 0, t, X => 
		{
			CoinsTxt.text = (CoinsInt + (int)X).ToString();
		}).SetUpdate(UpdateType.Fixed).OnComplete(()=>
			{
				
				// Restarts the 2 s idle wait only after the countdown ends, so the panel stays
				// visible while the count runs.
				coinsTimer = 0;
				CoinBufferHide = false;
				CoinsRain.Stop();
				CoinsRain.gameObject.SetActive(false);
				PlusBallEffect();
			});
	}
	
	
	
	
	
	//MESSAGE
	public void ShowBonusMessage(string mess, float time = 2, bool PunchScale = true)
	{
		// A message that arrives while another is showing is dropped, not queued.
		if(ShowingMessage == false)
		{
			ShowingMessage = true;
			FeaverTxt.DOFade (1, 0.3f);
			FeaverTxt.text = mess;
			RectTransform MessageObj = FeaverTxt.GetComponent<RectTransform>();
			MessageObj.localScale = Vector3.one;
			MessageObj.rotation = Quaternion.Euler(Vector3.zero);
			
			float RnrRotate = Random.Range(-25, 25);
				if(PunchScale)
				{
					MessageObj.DOPunchRotation(new Vector3 (MessageObj.transform.rotation.eulerAngles.x, MessageObj.transform.rotation.eulerAngles.y, RnrRotate), 1, 3, 0.5f);
					// time sets the punch length, and the flag clears only when the punch ends;
					// the text then fades out over 0.3 s.
					MessageObj.DOPunchScale(Vector3.one * 1.5f, time, 2, 0).OnComplete(()=>
					{
						ShowingMessage = false;
						FeaverTxt.DOFade (0, 0.3f);
					
					});
				}
				else
				{
					// Without the punch, the text holds at full alpha for time seconds before
					// fading.
					FeaverTxt.DOFade (1, time).OnComplete(()=>
					{
						ShowingMessage = false;
						FeaverTxt.DOFade (0, 0.3f);
					
					});
				}
		}
	}
	
	
	/// <summary>
	/// Unlike ShowBonusMessage, this has no busy flag, so a new message replaces the text at once
	/// while the earlier tweens keep running.
	/// </summary>
	public void ShowStatusMessage(string mess, float time = 2, bool PunchScale = true)
	{
		MessageTxt.DOFade (1, 0.3f);
		MessageTxt.GetComponent<Outline>().DOFade (1, 0.3f);
		MessageTxt.text = mess;
		RectTransform MessageObj = MessageTxt.GetComponent<RectTransform>();
		MessageObj.localScale = Vector3.one;
		MessageObj.rotation = Quaternion.Euler(Vector3.zero);
		
		float RnrRotate = Random.Range(-15, 15);
		if(PunchScale)
		{
			MessageObj.DOPunchRotation(new Vector3 (MessageObj.transform.rotation.eulerAngles.x, MessageObj.transform.rotation.eulerAngles.y, RnrRotate), 1, 2, 0.5f);
			MessageObj.DOPunchScale(Vector3.one * 1.5f, time, 2, 0).OnComplete(()=>
			{
				MessageTxt.DOFade (0, 0.3f);
				MessageObj.GetComponent<Outline>().DOFade (0, 0.3f);
			});
		}
		else
		{
			MessageTxt.DOFade (1, time).OnComplete(()=>
			{
				MessageTxt.DOFade (0, 0.3f);
				
			});
		}
	}
	
	
	/// <summary>
	/// Shows "+ amount" beside the score. The text jumps to 2x scale, 250 units right of the score
	/// label, then fades and shrinks to 0.5 over 0.9 s. It then slides back onto the label over 1.2
	/// s, and calls made before it returns are dropped.
	/// </summary>
	public void ScoreAdder(string mess)
	{
		if(AdderonScreen == false)
		{
				float time = 0.9f;
				AdderonScreen = true;
			
				// Zero-duration tweens set full alpha immediately.
				ScoreAdderTxt.DOFade (1, 0);
				ScoreAdderTxt.gameObject.GetComponent<Outline>().DOFade (1, 0);
				ScoreAdderTxt.text = "+ " + mess;
			
				RectTransform MessageObj = ScoreAdderTxt.gameObject.GetComponent<RectTransform>();
				RectTransform ScoreIntObj = ScoreTxt.gameObject.GetComponent<RectTransform>();
			
				MessageObj.localScale = Vector3.one;
				MessageObj.rotation = Quaternion.Euler(Vector3.zero);
			
				
				Vector3 PrewPos = ScoreTxt.gameObject.GetComponent<RectTransform>().anchoredPosition;
				float dx = 250;
			
				MessageObj.DOScale(Vector3.one*2, 0).OnComplete(()=> 
				{
					
					MessageObj.DOAnchorPos(new Vector2(PrewPos.x + dx, PrewPos.y), 0, false).OnComplete(()=> 
					{
						ScoreIntObj.DOPunchScale(Vector3.one*1.5f, time * 0.5f, 4, 0.5f);
						
						ScoreAdderTxt.gameObject.GetComponent<Outline>().DOFade (0, time);
						ScoreAdderTxt.DOFade (0, time).OnComplete(()=> 
						{
							
							MessageObj.DOAnchorPos(new Vector2(PrewPos.x, PrewPos.y), time + 0.3f, false).OnComplete(()=> 
							{
								AdderonScreen = false;
							});
						});
					});
					MessageObj.DOScale(Vector3.one*0.5f, time);
				});
			
				float RnrRotate = Random.Range(-20, 20);
				MessageObj.DOPunchRotation(Vector3.forward * RnrRotate, time, 10, 1f);
	}
	}

	/// <summary>
	/// Pops the goal text at TargetPos: it scales from 0 to 1, punches, then fades and shrinks back
	/// to 0.
	/// </summary>
	public void ShowGoal(string mess)
	{
		
		GoalTxt.DOFade (1, 0.3f);
		GoalTxt.text = mess;
		RectTransform MessageObj = GoalTxt.GetComponent<RectTransform>();
		MessageObj.localScale = new Vector3 (0,0,0);
		MessageObj.rotation = Quaternion.Euler(new Vector3 (0,0,0));
		//put to the Target
		if(TargetPos.x + 2 > GetScreen.right)
		{
			// Changes the stored TargetPos itself, keeping the text on screen when the target is
			// within 2 units of the right edge.
			TargetPos.x = GetScreen.right - 1.5f;
		}

		// The stored TargetPos is scaled by 100 into the anchored position, e.g. (3.2, 1, 0)
		// becomes (320, 100).
		MessageObj.anchoredPosition = TargetPos * 100;


		float RnrRotate = Random.Range(-25, 25);
		MessageObj.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutSine)
									.OnComplete(()=> 
									{
										MessageObj.DOPunchRotation(new Vector3 (MessageObj.transform.rotation.eulerAngles.x, MessageObj.transform.rotation.eulerAngles.y, RnrRotate), 0.5f, 1, 0);
										MessageObj.DOPunchScale(Vector3.one * 1.3f, 0.7f, 1, 0).OnComplete(()=>
										{
											GoalTxt.DOFade (0, 0.3f);
											MessageObj.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutSine);
					
										});
									});
		
	}
	
	
	
	//WIN SCREEN================
	public void ShowWinScreen()
	{
		// Fades a half-transparent backdrop in and drops the win panel to local y 0 with a bounce.
		// When the panel lands, a fullscreen banner is requested, and the music is swapped for a
		// random win clip.
		FadeWinScreen.gameObject.SetActive(true);
		print ("WINNER!!!!!!!!!! Score = " + ScoreInt);
		WinScoreTxt.text = ScoreInt.ToString();
		FadeWinScreen.DOFade(0.5f, 1);
		WinScreen.transform.DOLocalMoveY 	(0, 1).SetEase(Ease.OutBounce).OnComplete(()=>
			{
				ManagerGoogle.Instance.ShowFullscreenBanner();
			});
		// WinSound must not be empty; the int overload of Random.Range excludes its upper bound,
		// so the index stays within the list.
		int rndActSize = Random.Range(0, WinSound.Count);
		AudioController.StopMusic(PlaygroundMusicSource);
		AudioController.PlayStream(PlaygroundSoundsSource, WinSound[rndActSize]);
	}
	
	public void HideWinScreen()
	{
		print ("Hiding WinScreen = " + ScoreInt);
		WinScoreTxt.text = ScoreInt.ToString();
		
		FadeWinScreen.DOFade(0, 1).OnComplete(()=>
			{
				FadeWinScreen.gameObject.SetActive(false);
			});
			// The panel rises back to local y 12 while the backdrop fades and then deactivates.
			WinScreen.transform.DOLocalMoveY 	(12, 1).SetEase(Ease.InBounce);
		
		
		AudioController.PlayMusic(PlaygroundMusicSource, MusicFon, true);
		AudioController.StopStream(PlaygroundSoundsSource);
	}
	
	
	/// <summary>
	/// param true pauses and false resumes; calls that match the current state, or arrive during a
	/// 0.2 s transition, are ignored.
	/// </summary>
	public void ShowPause(bool param)
	{
		if(PauseInProgress == false)
		{
			if(param == true)
			{
				if(PausePressed != param)
				{
					GameManager.Instance.Pause(true); //Game Process holder
					PauseInProgress = true;
					PausePressed = param;
					PauseFade.SetActive(true);
					// SetUpdate(true) makes these tweens ignore Time.timeScale.
					PauseFade.GetComponent<SpriteRenderer>().DOFade (0.5f, 0.2f).SetUpdate(true);
					PauseBuffer.transform.DOLocalMoveX (5.3f, 0.2f).SetUpdate(true).OnComplete(()=>
					{
						PauseInProgress = false;
					});
				}
			}
			else
			{

				if(PausePressed != param)
				{
					PauseFade.GetComponent<SpriteRenderer>().DOFade (0, 0.2f).SetUpdate(true).OnComplete(()=>
					{
						PauseFade.SetActive(false);
					});
					// PausePressed and the game pause clear only after the panel has slid back, so
					// Process keeps skipping the player until then.
					PauseBuffer.transform.DOLocalMoveX (0, 0.2f).SetUpdate(true).OnComplete(()=>
					{
						PausePressed = false;
						GameManager.Instance.Pause(false);
						PauseInProgress = false;
					});
				}
			}
		}
		
	}
	
	
	
	//MANAGE METHODS

	
	
	public override void Release()
	{
		// Puts the HUD back to its idle look and hands release to the player and camera
		// controllers; Init must run again before play.
		Instance.ScoreInt = 0;
		PlayerController.Instance.Release();
		CameraController.Instance.Release();

		CoinsRain.Stop();
		BallsRain.Stop();

		PauseBuffer.transform.localPosition = Vector3.zero;

		Color tempFade = PauseFade.GetComponent<SpriteRenderer>().color;
		tempFade.a = 0;
		PauseFade.GetComponent<SpriteRenderer>().color = tempFade;
		PauseFade.SetActive(false);
		WinScreen.transform.position = Vector3.up * 12;
		tempFade = FadeWinScreen.GetComponent<SpriteRenderer>().color;
		tempFade.a = 0;
		FadeWinScreen.GetComponent<SpriteRenderer>().color = tempFade;
		FadeWinScreen.gameObject.SetActive(false);
		
		PausePressed = false;
		GameManager.Instance.Pause(false);
		PauseInProgress = false;
		// KillAll below drops the callbacks that would clear these.
		ShowingMessage = false;
		AdderonScreen = false;
		
		
		tempFade = MessageTxt.color;
		tempFade.a = 0;
		MessageTxt.color = tempFade;
		
		tempFade = GoalTxt.color;
		tempFade.a = 0;
		GoalTxt.color = tempFade;

		tempFade = ScoreAdderTxt.color;
		tempFade.a = 0;
		ScoreAdderTxt.color = tempFade;

		MessageTxt.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
		GoalTxt.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
		ScoreAdderTxt.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;

		//Bunus ball
		coinsTimer = 0;
		// Marked hidden so Process does not start a hide tween after the reset.
		CoinBufferHide = true;
		BallsTxt.gameObject.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		BallImg.gameObject.GetComponent<RectTransform>().localScale = Vector3.one * 0.6f;
		BallsRain.Stop();

		// Kills every active DOTween tween, not only this controller's; the ball color is set
		// afterward so the kill cannot cancel it.
		DOTween.KillAll();
		BallImg.DOColor (Color.white, 0);
	}
	
	public override void Process () 
	{
		// The timer keeps running while paused, so after a resume the panel hides at once if 2 s
		// have passed.
		coinsTimer = coinsTimer + Time.deltaTime;
		if(!PausePressed)
		{
			PlayerController.Instance.Process();
			WeatherController.Instance.Process();

			if(coinsTimer > 2)
			{
				if(CoinBufferHide == false)
				{
					CoinBufferHide = true;
					CoinsBuffer.transform.DOLocalMoveX (2.1f, 1).SetEase(Ease.InCirc);
				}
			}
		}
	}
}
