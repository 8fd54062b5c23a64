using DG.Tweening;
using UnityEngine;

/// <summary>
/// The play screen's clouds: they drift to the right and come back in on the left, and take the
/// weather's tint, size and shadows.
/// </summary>
public class CloudsControler : MonoBehaviour
{
	public SpriteRenderer[] Clouds;
	public GameObject[] Shadows;
	public float Speed = 0.3f;

	Vector3[] StartPositions;

	void Awake()
	{
		StartPositions = new Vector3[Clouds.Length];
		for(int i = 0; i < Clouds.Length; ++i)
		{
			StartPositions[i] = Clouds[i].transform.localPosition;
		}
	}

	public void Init()
	{
		for(int i = 0; i < Clouds.Length; ++i)
		{
			Clouds[i].transform.localPosition = StartPositions[i];
		}
	}

	public void Process()
	{
		for(int i = 0; i < Clouds.Length; ++i)
		{
			Transform cloud = Clouds[i].transform;
			float half = Clouds[i].bounds.size.x * 0.5f;
			Vector3 pos = cloud.position;
			pos.x += Speed * Time.deltaTime;
			// Past the right edge a cloud comes back in from the left.
			if(pos.x - half > GetScreen.right)
			{
				pos.x = GetScreen.left - half;
			}
			cloud.position = pos;
		}
	}

	public void SetCloudsParams(Color color, Vector2 scale, bool shadows, float time)
	{
		for(int i = 0; i < Clouds.Length; ++i)
		{
			Clouds[i].DOColor(color, time);
			Clouds[i].transform.localScale = Vector3.one * Random.Range(scale.x, scale.y);
		}
		for(int i = 0; i < Shadows.Length; ++i)
		{
			Shadows[i].SetActive(shadows);
		}
	}
}
