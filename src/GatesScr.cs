using UnityEngine;

/// <summary>
/// The target: a goal with a board, cans standing on it, a bonus ring and a coin. A boss target
/// moves up and down.
/// </summary>
public class GatesScr : MonoBehaviour
{
	public Collider2D BoardColl;
	public BankaScr[] Cans;
	public BonusRingScrpt Ring;
	public CoinScr Coin;

	public bool MoovingTarget;
	/// <summary>
	/// How far the boss moves above and below its place, and its speed at level 1.
	/// </summary>
	public float MoveHeight = 1f;
	public float MoveSpeed = 1.5f;

	float speed;
	float phase;
	Vector3 basePosition;

	public void Init()
	{
		MoovingTarget = false;
		Ring.gameObject.SetActive(false);
		Coin.gameObject.SetActive(false);
	}

	public void ChangeSprite()
	{
		PlayerController.CanSprite sprites = PlayerController.Instance.CanSprites[Random.Range(0, PlayerController.Instance.CanSprites.Length)];
		for(int i = 0; i < Cans.Length; ++i)
		{
			Cans[i].GetComponent<SpriteRenderer>().sprite = sprites.Can;
		}
	}

	public void SetOnArriveSettings()
	{
		Ring.type = (BonusRingScrpt.Type)Random.Range(0, 4);
		Ring.gameObject.SetActive(true);
		Coin.gameObject.SetActive(true);
		PlaygroundController.Instance.TargetPos = transform.position;
	}

	public void SetOnArriveMoovingSettings(int level)
	{
		SetOnArriveSettings();
		MoovingTarget = true;
		speed = MoveSpeed * level;
		phase = 0;
		basePosition = transform.localPosition;
	}

	/// <summary>
	/// The retry after a miss: the ring is taken out of the ball's way.
	/// </summary>
	public void SetUpEasy()
	{
		Ring.gameObject.SetActive(false);
	}

	public void SetUpEasyMooving()
	{
		SetUpEasy();
		speed *= 0.5f;
	}

	void Update()
	{
		if(MoovingTarget)
		{
			phase += Time.deltaTime * speed;
			transform.localPosition = basePosition + Vector3.up * Mathf.Sin(phase) * MoveHeight;
		}
	}
}
