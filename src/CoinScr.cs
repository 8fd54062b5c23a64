/*
 * Awards coins when a ball that hasn't picked one yet enters the trigger. The coin then plays its
 * hit animation, flies up and fades before being destroyed. Pause and UnPause freeze and restart
 * its Animator.
 */
using UnityEngine;
using DG.Tweening;

public class CoinScr : MonoBehaviour
{
    bool Colided;
    public Animator CoinAnim;
    float animspeed =1;
    void OnTriggerEnter2D(Collider2D coll)
    {
        // All three must hold: a "Ball" tag, this coin not yet taken, and a ball without a coin.
        // Each ball therefore collects one coin.
        if (coll.gameObject.tag.Equals("Ball") && !Colided && !coll.gameObject.GetComponent<BallController>().PickedCoin)
        {
            coll.gameObject.GetComponent<BallController>().PickedCoin = true;
            // With FireBall on, a pickup adds 2 plus the base 1, which is 3 coins.
            if (PlayerController.Instance.FireBall)
            {
                PlaygroundController.Instance.AddCoin(2);
            }
            PlaygroundController.Instance.AddCoin(1);
            Colided = true;
            var time = Random.Range(0.2f, 0.4f);
            CoinAnim.SetTrigger("Hit");
            transform.parent = PlayerController.Instance.TargetParrent;
            PlayerController.Instance.RealeseItems.Add(gameObject);

            var rnd = Random.Range(0, PlayerController.Instance.CoinsSound.Count);
            AudioController.PlaySound(PlayerController.Instance.CoinsSound[rnd], Vector3.zero);

            transform.DOScale(Vector3.one, time).SetEase(Ease.InQuint);
            // Rises to GetScreen.top minus 2 over a random 0.2 to 0.4 s, then fades for 0.2 s and
            // is destroyed.
            transform.DOMoveY(GetScreen.top-2, time).SetEase(Ease.InQuint).OnComplete(() => {
                gameObject.GetComponent<SpriteRenderer>().DOFade(0, 0.2f).OnComplete(()=> {
                    Destroy(gameObject);
                });
                
            });
        }        
    }

    void Start()
    {
        CoinAnim = gameObject.GetComponent<Animator>();
    }

    public void Pause()
    {
        animspeed = CoinAnim.speed;
        CoinAnim.speed = 0;
    }
    public void UnPause()
    {
        animspeed = 1;
        CoinAnim.speed = animspeed;
    }
}
