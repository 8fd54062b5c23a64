/*
 * Splash screen: Init starts a coroutine that waits 2 seconds, then asks GameManager to open the
 * menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SplashController : BaseController {
	public static BaseController	Instance;

	private void Awake() 
	{
		Instance = this;
	}

	IEnumerator NextScene()
	{
		yield return new WaitForSeconds(2);
		GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);		
	}
	
	public override void Init () 
	{
		StartCoroutine(NextScene());
	}
}
