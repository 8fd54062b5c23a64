using UnityEngine;

/// <summary>
/// The start of the game: asks for the weather, then switches the scene's layouts, one at a time.
/// </summary>
public class GameManager : MonoBehaviour
{
	public enum Scenes
	{
		Splash,
		Menu,
		Playground,
		Leaderboard
	}

	public static GameManager Instance;

	public Scenes gSceneName;
	public bool gPaused;

	/// <summary>
	/// The layouts' controllers in Scenes order; each sits on its layout's GameObject.
	/// </summary>
	public BaseController[] Layouts;

	BaseController current;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		WeatherController.Instance.UpdateWeather();

		for(int i = 0; i < Layouts.Length; ++i)
		{
			Layouts[i].gameObject.SetActive(false);
		}
		LayoutTransition(Scenes.Splash);
	}

	public void LayoutTransition(Scenes scene)
	{
		if(current != null)
		{
			current.Release();
			current.gameObject.SetActive(false);
		}

		current = Layouts[(int)scene];
		current.gameObject.SetActive(true);
		gSceneName = scene;
		current.Init();
	}

	void Update()
	{
		if(current != null)
		{
			current.Process();
		}
	}

	/// <summary>
	/// A time scale of 0 stops scaled time and physics; tweens that must go on use unscaled time.
	/// </summary>
	public void Pause(bool param)
	{
		gPaused = param;
		Time.timeScale = param ? 0 : 1;
	}
}
