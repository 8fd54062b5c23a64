/*
 * Builds and runs the leaderboard screen. Init sizes the frames to the screen, places the window
 * group, fills the player score page from PlaygroundController, and starts an async fetch whose
 * callback lays out the rows. CreateLeaderboard stacks row and delimiter instances under
 * user_score_parent and records each one in user_score_items, so ReleaseLeaderboardList can
 * destroy them later. Status messages fade in and out through DOTween, with message_animating
 * guarding restarts. MovingWindowGroup slides the window off screen, runs a callback, and bounces
 * the window back, while window_group_animating blocks overlapping slides.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;


public class LeaderboardController : BaseController
{
	/// <summary>
	/// On-screen world y of the window group; MovingWindowGroup also uses it as the duration in
	/// seconds of the slide out.
	/// </summary>
	private const float window_group_screen_position = 0.75f;
	private const float window_group_out_screen_position = 10.5f;

	public static LeaderboardController Instance;

	public Transform[] frames;


	[Header("Leaderboard Items")]
 	public GameObject user_score_prefab;
 	public GameObject delimiter_prefab;
 	public RectTransform user_score_parent;
 	public GameObject loading_animation;
 	public RectTransform window_group;

 	[Header("Player Best Score Items")]
 	public InputField player_name_field;
 	public Text player_score_text;
 	public Text message_text;

	[Header("Scene Items")]
	public GameObject leaderboard_page;
 	public GameObject player_score_page;
 	public GameObject leaderboard_bookmark;
 	public GameObject player_score_bookmark;

 	[Header("Audio")]
	public AudioSource source;	
 	public AudioClip music;	
 	public AudioClip moving_up_sound;

 	bool message_animating;

	List<GameObject> user_score_items;

	bool window_group_animating;


	public bool IsLeaderboardEnabled {
		get{
			return leaderboard_page.activeSelf;
		}
	}

	public bool IsPlayerScoreEnabled {
		get{
			return player_score_page.activeSelf;
		}
	}

	void Awake(){
		Instance = this; 
	}

	public override void Init(){
		for(int i =0; i < frames.Length; ++i) {
			Transform t = frames[i];
			// Pixel width times 0.01 treats 100 pixels as one world unit.
			float sprite_width = t.GetComponent<SpriteRenderer>().sprite.rect.width * 0.01f;
			
			// Stretches each frame to the screen width less 2.5 units; for example, a screen 10.5
			// wide and a sprite 4 units wide give a scale of 2.
			float new_scale = (GetScreen.width - 2.5f) / sprite_width;

			t.localScale = new Vector3(new_scale, 1.0f, 1.0f);
		}

		window_group_animating = false;
		window_group.position = new Vector2(0.0f, window_group_screen_position);

		// The list must exist before LoadLeaderboard calls ReleaseLeaderboardList, which iterates
		// it.
		user_score_items = new List<GameObject>();

		StopMessageAnimating();
		player_score_text.text = PlaygroundController.Instance.BestScoreInt.ToString();
		player_name_field.text = PlaygroundController.Instance.PlayerName;
		SwitchToPlayerScore();
		
		
		LoadLeaderboard();

		AudioController.PlayMusic(source, music, true); 
	}


	public override void Release(){
		ReleaseLeaderboardList();

		// Killing a running slide keeps its completion callbacks from firing after release.
		if(window_group_animating){
			window_group.DOKill();
		}
	}


	void ReleaseLeaderboardList(){
		for(int i = 0; i < user_score_items.Count; i++){
			Destroy(user_score_items[i]);
		}

		user_score_items.Clear();
	}

	public void CreateLeaderboard(){
		float	cell = 54.0f;
		float	cell_width = 14.0f;

		// Height is one cell per entry, plus one for the trailing delimiter, plus one per rank gap
		// counted below; ranks 1, 2, 3, 10 give (4+1)*54 + 54 = 324.
		float y_size = (HighScore.leaderboard.Count + 1)*cell;
		print("Height LeaderBoard  = " + y_size);

		for(int i = 0; i < HighScore.leaderboard.Count; ++i){
			if(i > 0){
				if( HighScore.leaderboard[i].rank - HighScore.leaderboard[i-1].rank > 1){
					y_size += cell;
				}
			}
		}


		user_score_parent.sizeDelta = new Vector2(cell_width, y_size);
		// Moves the content down by half its height, then up by 200.
		user_score_parent.localPosition = new Vector2(0.0f, -y_size * 0.5f + 200.0f);

		// Starts at the centre of the top cell; with a height of 324 that is 162 - 27 = 135.
		float y = y_size*0.5f - cell*0.5f;

		for(int i = 0; i < HighScore.leaderboard.Count ; ++i){

			if(i > 0){
				// A rank jump places a delimiter in its own cell before the row, matching the
				// extra height added above.
				if(HighScore.leaderboard[i].rank - HighScore.leaderboard[i-1].rank > 1){
					GameObject delimiter = Instantiate(delimiter_prefab);
					RectTransform tdelim = delimiter.GetComponent<RectTransform>();
					tdelim.SetParent(user_score_parent, false);
					tdelim.localPosition = new Vector3(0.0f, y ,0.0f);
	
	
					y -= cell;
					
					user_score_items.Add(delimiter);
				}
			}

			GameObject user_score = Instantiate(user_score_prefab);
			LeaderboardUserScore lb = user_score.GetComponent<LeaderboardUserScore>();
			
			lb.Init(HighScore.leaderboard[i]);
			
			RectTransform t = user_score.GetComponent<RectTransform>();

			t.SetParent(user_score_parent, false);
			t.localPosition = new Vector3(0.0f, y ,0.0f);
			
			y -= cell;
			user_score_items.Add(user_score);
			
			print("Position y = "+ y);
		}

		// The trailing delimiter is always added, so an empty leaderboard still gets height 54 and
		// one delimiter.
		GameObject delimiter2 = Instantiate(delimiter_prefab);
		RectTransform tdelim2 = delimiter2.GetComponent<RectTransform>();
		tdelim2.SetParent(user_score_parent, false);
		tdelim2.localPosition = new Vector3(0.0f, y ,0.0f);
		
		
		y -= cell;
		user_score_items.Add(delimiter2);

		print("dtransform "+ tdelim2.localPosition);

		print("ScoreTable Count " + HighScore.leaderboard.Count);
	}

	public void StopMessageAnimating(){
		// Killing the fades stops their callbacks from clearing the flag later, and zero alpha
		// hides the text at once.
		message_text.DOKill(false);

		Color c = message_text.color;
		c.a = 0.0f;
		message_text.color = c;

		message_animating = false;

	}

	public void ShowMessage(){
		float TRANSITION_TIME = 0.5f;

		message_animating = true;

		// Fades in over 0.5 s, holds for 2 s through the delay, and fades out over 0.5 s; the flag
		// clears only after the fade out.
		message_text.DOFade(1.0f, TRANSITION_TIME).SetEase(Ease.InQuad).OnComplete(
			() => {
		message_text.DOFade(0.0f, TRANSITION_TIME).SetDelay(2.0f).SetEase(Ease.OutQuad).OnComplete(
			() => {
				message_animating = false;
		});
		});
	}

	public void SetupMessage(string message){
		// Restarts from transparent so new text is never caught mid-fade.
		if(message_animating){
			StopMessageAnimating(); 
		}

		message_text.text = message;

		ShowMessage();
	}

	public void MessageNotEnoughChars(){
		SetupMessage("Name must have at least 3 chars.");
	}

	public void MessageScorePosted(){
		SetupMessage("Your best score posted to leaderboard.");
	}

	public void MessageScorePostedError(){
		SetupMessage("Cant access to server.\n Check your internet connection or try later.");
	}

	public void MessageZeroPoints(){
		SetupMessage("You have to get more than 0 points to post it to leaderboard.");
	}

	public void SwitchToLeaderboard(){
		leaderboard_page.SetActive(true);
		player_score_page.SetActive(false);
	}

	public void SwitchToPlayerScore(){
		leaderboard_page.SetActive(false);
		player_score_page.SetActive(true);
	}

	public void MovingWindowGroup(TweenCallback callback ){
		// Calls made during a slide are dropped, and their callbacks never run.
		if(window_group_animating){
			return;
		}

		window_group_animating = true;

		AudioController.PlaySound(moving_up_sound);

		window_group.DOMoveY(window_group_out_screen_position, window_group_screen_position).SetEase(Ease.OutQuad).OnComplete(
			() => {
				// The callback runs while the window is off screen, so content changes happen out
				// of view.
				callback();

				AudioController.PlaySound(moving_up_sound);

				window_group.DOMoveY(window_group_screen_position, 1.0f).SetEase(Ease.OutBounce).OnComplete(
					() => {
						window_group_animating = false;
					});

			});

		
	}

	public void PostScoreWithoutName(){

	}

	public void PostScore(){
		string name = player_name_field.text.Trim();

		// Checks the trimmed length, so "ab " fails.
		if(name.Length < 3){
			MessageNotEnoughChars();
			return;
		}

		if(PlaygroundController.Instance.BestScoreInt > 0){

			StartCoroutine(HighScore.PostScore(name, PlaygroundController.Instance.BestScoreInt, true));

			// The name is stored and saved right after the post coroutine starts, before its
			// result is known.
			PlaygroundController.Instance.PlayerName = name;
			PlayerPrefs.SetString("Player", name);
		}else{
			MessageZeroPoints();
		}

	}

	public void LoadLeaderboard(){
		// Old rows are destroyed before the fetch, and CreateLeaderboard runs in the callback
		// against HighScore.leaderboard.
		ReleaseLeaderboardList();

		StartCoroutine(HighScore.GetLeaderboard(new Callback(
			() => {
				CreateLeaderboard();
		}
		)));
	}

}
