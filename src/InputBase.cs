using UnityEngine;

/// <summary>
/// The touch receiver: hands Unity's mouse messages on as touches at a world point. By default it
/// is the play area's kick control: a press while the ball waits at the kick spot starts the angle
/// meter, and the release lets PlayerController.Process kick.
/// </summary>
public class InputBase : MonoBehaviour
{
	void OnMouseDown()
	{
		OnTouchDown(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}

	void OnMouseUp()
	{
		OnTouchUp(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}

	public virtual bool OnTouchDown(Vector2 point)
	{
		PlayerController player = PlayerController.Instance;
		if(!player.Initialized || player.Touched)
		{
			return false;
		}
		player.Touched = true;
		player.AngleGianing = true;
		return true;
	}

	public virtual bool OnTouchUp(Vector2 point)
	{
		PlayerController player = PlayerController.Instance;
		if(!player.Touched)
		{
			return false;
		}
		player.AngleGianing = false;
		player.Touched = false;
		player.EnableKick = true;
		return true;
	}
}
