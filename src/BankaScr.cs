/*
 * Handles a target object hit by the ball. The first "Ball" contact knocks it loose under physics,
 * swaps in the smashed sprite, scores one point, may show a goal message and plays hit sounds. Any
 * "Ground" contact fades and destroys it. Entering a "Wall" trigger destroys it at once.
 */
using UnityEngine;
using DG.Tweening;

public class BankaScr : MonoBehaviour {
	/// <summary>
	/// Latches the first ball hit, so force, score and sounds happen once per object.
	/// </summary>
	bool Colided;
    bool Faded;
    /// <summary>
    /// Reparents under TargetParrent and makes the body dynamic. It then pushes right and up with
    /// (15, 5) and spins it clockwise at 300 degrees per second.
    /// </summary>
    void AddForce()
    {
        transform.parent = PlayerController.Instance.TargetParrent;
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().AddForce(new Vector2(15, 5));
        GetComponent<Rigidbody2D>().angularVelocity = -300f;
    }
    void OnCollisionEnter2D(Collision2D coll)
	{
		if (!Colided)
		{
            if (coll.gameObject.tag.Equals("Ball"))
            {
                Colided = true;
                AddForce();
                gameObject.GetComponent<SpriteRenderer>().sprite = PlayerController.Instance.BankaSmash;
                transform.parent = PlayerController.Instance.TargetParrent;
                PlayerController.Instance.RealeseItems.Add(gameObject);

                PlayerController.Instance.HittedBanka = true;
                DOVirtual.DelayedCall(0.1f, () => {
                    gameObject.layer = 0;
                },true);

                PlaygroundController.Instance.ScoreUp(1);

                // The integer range yields 0 to 99, so values 0 to 29 give a 30 percent chance.
                var rnd = Random.Range(0, 100);
                if (rnd < 30)
                    PlaygroundController.Instance.ShowGoal(" Гол ! ! !");

                // The integer Random.Range excludes its maximum, so the index always falls inside
                // the list.
                var rnd1 = Random.Range(0, PlayerController.Instance.PopavSnd.Count);
                AudioController.PlayStream(PlayerController.Instance.BankaSource, PlayerController.Instance.PopavSnd[rnd1], false);

                if (!PlayerController.Instance.BankaSource.isPlaying)
                {
                    var rnd2 = Random.Range(0, PlayerController.Instance.CanHit.Count);
                    AudioController.PlayStream(PlayerController.Instance.BankaSource, PlayerController.Instance.CanHit[rnd2], false);
                }
            }
		}
		
		// This sits outside the Colided latch, so every ground contact runs it.
		if (coll.gameObject.tag == "Ground") {
            if (!PlayerController.Instance.BankaSource.isPlaying)
            {
                var rnd2 = Random.Range(0, PlayerController.Instance.CanHit.Count);
                AudioController.PlayStream(PlayerController.Instance.BankaSource, PlayerController.Instance.CanHit[rnd2], false);
            }
            if (!Faded)
            {
                gameObject.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(()=> {
                    Destroy(gameObject);
                });
            }
        }
	}

    void OnTriggerEnter2D(Collider2D coll)
    {
        // A wall removes the object only once the player is initialized and no reload is in
        // progress.
        if (coll.gameObject.tag.Equals("Wall") && PlayerController.Instance.Initialized && !PlayerController.Instance.Reloading)
        {
            Destroy(gameObject);
        }
    }
}
