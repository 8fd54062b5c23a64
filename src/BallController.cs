/*
 * Runs one thrown ball from setup until its shot ends, and reports the outcome to the
 * PlayerController singleton. Initialize parks the ball and hides its fire. The collision
 * callbacks set flags for a "Banka" or "Board" hit. While a hit is under way, Update ends the
 * round on a stall, an exit past the target or a Banka hit. EndRound sets the shared Reloading
 * flag, so the ball is removed once. RemoveBall fades the ball, then reloads either a shot or a
 * target, depending on HittedBanka and the board flag.
 */
using UnityEngine;
using DG.Tweening;

public class BallController : MonoBehaviour
{
    /// <summary>
    /// Seconds the ball has spent with both velocity components below 1; any faster frame or
    /// EndRound resets it.
    /// </summary>
    private float velocityTimer;
    private Transform CurrentTargetPos;
    private bool Collided;
    private bool ChangeLayer;
    /// <summary>
    /// Latched on the first "Board" contact; RemoveBall uses it to pick the explosion and which
    /// ClearHit update runs.
    /// </summary>
    private bool CollidedWithObstcl;
    public Rigidbody2D BallRB;
    public GameObject Fire;
    public ParticleSystem BallFire;
    public SpriteRenderer BallSR;
    /// <summary>
    /// Set by CoinScr, so one ball collects at most one coin.
    /// </summary>
    public bool PickedCoin;

    /// <summary>
    /// Registers this body as the player's current ball, then holds it kinematic and still at the
    /// player's ball position, with the fire child hidden and stopped.
    /// </summary>
    public void Initialize()
    {
        Fire = transform.FindChild("Fire").gameObject;
        BallFire = Fire.GetComponent<ParticleSystem>();
        BallRB = GetComponent<Rigidbody2D>();
        BallSR = GetComponent<SpriteRenderer>();
        PlayerController.Instance.CurrentBallRB = BallRB;
        CurrentTargetPos = PlayerController.Instance.CurrentTarget.transform;
        transform.position = PlayerController.Instance.BallPosition;
        BallRB.velocity = Vector3.zero;
        BallRB.angularVelocity = 0;
        BallRB.isKinematic = true;
        BallFire.GetComponent<Renderer>().sortingLayerName = "Player";
        BallFire.GetComponent<Renderer>().sortingOrder = 2;
        BallFire.Stop();
        Fire.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject != null)
        {
            // After a Banka hit, later contacts are ignored, so a board touched afterwards never
            // counts as an obstacle.
            if (!Collided)
            {
                if (coll.gameObject.tag.Equals("Banka"))
                {
                    Collided = true;
                }

                if (coll.gameObject.tag.Equals("Board"))
                {
                    // Only the first board contact counts; with FireBall on, it ends the round at
                    // once with a zero-length fade.
                    if (!CollidedWithObstcl)
                    {
                        CollidedWithObstcl = true;
                        if (PlayerController.Instance.FireBall)
                        {
                            InstantExplode();
                        }
                    }
                }
            }
        }
    }

    void InstantExplode()
    {
        EndRound(0);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        
    }
    public void LightFire()
    {
        BallFire.GetComponent<Renderer>().sortingLayerName = "Player";
        BallFire.GetComponent<Renderer>().sortingOrder = 0;
        Fire.SetActive(true);
        BallFire.Play();
    }
    void RemoveBall(float time2move = 0.5f)
    {
        BallFire.Stop();
        Fire.SetActive(false);
        PlayerController.Instance.CurrentBall = null;

        // The explosion fires halfway through the fade, for example at 0.25 s for the default 0.5
        // s, regardless of time scale.
        if (PlayerController.Instance.FireBall && CollidedWithObstcl)
        {
            DOVirtual.DelayedCall(time2move*0.5f, () => {
                PlayerController.Instance.MakeBoom(transform.position);
            }, true);      
        }
        // After the fade there are three outcomes: no Banka hit reloads the shot; a clean Banka
        // hit raises ClearHit; a hit after a board resets ClearHit and turns FireBall off. The
        // last two then load a new target.
        BallSR.DOFade(0, time2move).OnComplete(()=> {
            if (!PlayerController.Instance.HittedBanka)
            {
                PlayerController.Instance.ReloadNewShoot(true);
            }else
            {
                if (!CollidedWithObstcl)
                {
                    PlayerController.Instance.ClearHit++;
                }else
                {
                    PlayerController.Instance.FireBall = false;
                    PlayerController.Instance.ClearHit = 0;
                }
                PlayerController.Instance.ReloadNewTarget();
            }
            
            Destroy(gameObject);
        });
    }

    public void EndRound(float time=0.5f)
    {
        
        // Several Update checks can fire in one frame, and only the first gets here, so its fade
        // time wins.
        if (!PlayerController.Instance.Reloading)
        {
            PlayerController.Instance.Reloading = true;
            velocityTimer = 0;
            RemoveBall(time);
        }
    }
    void CheckLayer()
    {
        if (!ChangeLayer)
        {
            // Switches the ball to the default layer once, when its x passes the target's local x
            // by more than 0.5.
            if (gameObject.transform.position.x > (PlayerController.Instance.GetCurrentTargetLocalX()+0.5f))
            {
                ChangeLayer = true;
                gameObject.layer = 0;
            }
        }
    }
    
    bool CheckVelocityZero()
    {
        // The comparisons are signed, so a fast negative component also counts as slow; for
        // example, velocity (-5, -8) keeps accumulating.
        if (BallRB.velocity.y < 1)
        {
            if (BallRB.velocity.x < 1)
            {
                velocityTimer += Time.deltaTime;
            }
            else
                velocityTimer = 0;
        }
        else
            velocityTimer = 0;
    
        if (velocityTimer > 1)
        {
            print("EndRound =============== CheckVelocityZero = true");
            return true;
        }
        return false;
    }

    bool CheckOutPosition()
    {
        var ballPos = transform.position;
        Vector3 targPos = PlayerController.Instance.GetCurrentTargetPos();

        // There are two ways out. With the target at (10, 0), a ball at (11, 3) is above and past
        // it, and a ball at (12.5, 0) is more than 2 to its right.
        if (ballPos.x > targPos.x && ballPos.y > targPos.y + 2)
        {
            return true;
        }
        if (ballPos.x > (targPos.x + 2))
        {
            print("EndRound =============== CheckOutPosition = true");
            return true;
        }
        return false;
    }
    bool CheckOutWasHit()
    {
        if (Collided)
        {
            return true;
        }
        return false;
    }
    void Update()
    {
        // The checks run only while a hit is in flight, the game isn't paused and no reload has
        // started.
        if (!PlaygroundController.Instance.PausePressed && !PlayerController.Instance.Reloading && PlayerController.Instance.Hitted)
        {
            CheckLayer();
            // Order sets the fade time: a stall gives 0.1 s, an exit 0.2 s and a Banka hit 0.3 s.
            if (CheckVelocityZero())
            {
                EndRound(0.1f);
            }
            
            if (CheckOutPosition())
            {
                EndRound(0.2f);
            }
            if (CheckOutWasHit())
            {
                EndRound(0.3f);
            }
        }
    }
}
