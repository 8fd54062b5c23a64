using UnityEngine;

/// <summary>
/// The edges and width of the main camera's view, in world units.
/// </summary>
public static class GetScreen
{
	static Camera Cam
	{
		get { return Camera.main; }
	}

	public static float left
	{
		get { return Cam.transform.position.x - Cam.orthographicSize * Cam.aspect; }
	}

	public static float right
	{
		get { return Cam.transform.position.x + Cam.orthographicSize * Cam.aspect; }
	}

	public static float top
	{
		get { return Cam.transform.position.y + Cam.orthographicSize; }
	}

	public static float bottom
	{
		get { return Cam.transform.position.y - Cam.orthographicSize; }
	}

	public static float width
	{
		get { return Cam.orthographicSize * Cam.aspect * 2; }
	}
}
