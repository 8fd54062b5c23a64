/*
 * Loads the best score and player name from PlayerPrefs into PlaygroundController and plays the
 * intro clip once. Process then switches to the looping main theme after the intro stops. The exit
 * screen slides to y 0 or to twice the screen top. ScreenMooving and the disabled button colliders
 * block input during a slide, and Release snaps the screen off view.
 */
using UnityEngine;
using DG.Tweening;


public class MenuController : BaseController
{
	public static MenuController Instance;

	public Animator BallAnim;

	public AudioSource MenuSource;
	public AudioClip Zastavka;
	public AudioClip MainTheme;

	public bool SoundTrigger;

	public Transform ExitScreen;

	public CircleCollider2D YesBtn, NoBtn;


	bool ScreenMooving;



	void Awake(){
		Instance = this; 
	}


	public override void Init(){
		PlaygroundController.Instance.BestScoreInt = PlayerPrefs.GetInt("BestScore", 0);
		PlaygroundController.Instance.PlayerName = PlayerPrefs.GetString("Player", "Player");

		AudioController.PlayMusic(MenuSource, Zastavka, false);

		SoundTrigger = true;
	}

	public void ShowExitScreen(){
		// Requests made while a slide is running are ignored.
		if(!ScreenMooving){
			ScreenMooving = true;

			YesBtn.enabled = false;
			NoBtn.enabled = false;

			ExitScreen.DOMoveY(0.0f, 1.0f).OnComplete(
				() => {
					ScreenMooving = false;
					YesBtn.enabled = true;
					NoBtn.enabled = true;
			});
		}
	}


	public void HideExitScreen(){
		if(!ScreenMooving){
			ScreenMooving = true;
			
			YesBtn.enabled = false;
			NoBtn.enabled = false;
			
			ExitScreen.DOMoveY(GetScreen.top * 2.0f, 1.0f).OnComplete(
				() => {
					ScreenMooving = false;
					YesBtn.enabled = true;
					NoBtn.enabled = true;
			});
		}
	}


	public override void Release(){
		ExitScreen.position = Vector3.up * GetScreen.top * 2.0f;
	}

	public override void Process(){
		// SoundTrigger, set in Init, makes the switch to the main theme happen only once.
		if(SoundTrigger == true){
			if(!MenuSource.isPlaying){
				SoundTrigger = false;
				AudioController.PlayMusic(MenuSource, MainTheme, true);
			}
		}
	}

}
