using UnityEngine;
using DG.Tweening;

/// <summary>
/// Projectile that bursts on hitting a wall or on slowing down, then hands control back to the
/// player.
/// </summary>
public class Rocket : MonoBehaviour {
	bool Colided, Destroing;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.gameObject.tag == "Wall" && Colided == false)
		{
			Colided = true;
			Destroy();
		}
	}
	
	public  void Destroy()
	{
		print ("DestroyRocket");
		// Destroing makes the burst run once, whether from the collision or from Update.
		if(Destroing == false)
		{
			transform.DOScale (Vector3.zero, 0.2f).SetEase(Ease.InOutBounce);
			PlayerController.Instance.Boom.transform.position = transform.position;
			PlayerController.Instance.Boom.gameObject.SetActive(true);
			PlayerController.Instance.Boom.Play();
			Destroing = true;
			DOVirtual.DelayedCall(0.5f, ()=> 
			{
				PlayerController.Instance.KickButton.SetActive(true);
				CameraController.Instance.GetCamBackToPlayer ();
				Destroy (gameObject);
			});
		}
		
	}
	
	//Destroy rocket if it stop
	void Update()
	{
		// Slow means under 1 on both axes, whichever way it flies. This check runs every frame
		// until the delayed removal.
		if(Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) < 1)
		{
			if(Mathf.Abs(GetComponent<Rigidbody2D>().velocity.y) < 1)
			{
				Destroy();
			}
		}
	}
}
