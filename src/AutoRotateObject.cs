using UnityEngine;

public class AutoRotateObject : MonoBehaviour
{
	private bool	rotating = false;
	
	public int dir = 1;
	private float speed = 50f;
	
	// Use this for initialization
	void Start()
	{
		// Needs an Animation component with an "idle1" clip.
		GetComponent<Animation>().GetClip("idle1").wrapMode = WrapMode.Loop;
        // Start an animation.
        GetComponent<Animation>().Play("idle1");
		// Speed gets a random offset in the range 40 to 60.
		speed += (Random.Range(-10f, 10f));
		
		rotating = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (rotating)
		{
			transform.Rotate(Vector3.up * speed * Time.deltaTime * dir);
		}
	}
	
	
	void OnMouseDown()
	{
		// Clicking stops the spin, and the next click starts it again in the opposite direction.
		rotating = !rotating;
		
		if (rotating)
		{
			dir = dir < 0 ? 1 : -1;
		}
	}
}
