/*
 * Runs a kick-the-ball round: Init places the ball spot, spawns the first target, a ball and a
 * random wind. Process is called from outside on each frame. While AngleGianing is set it swings
 * AngleArrow between 0 and 90 and shows it on AngleImg. Once the hold ends it runs the player to
 * the ball, and ActualKick launches the ball with a force split by that angle. FixedUpdate then
 * pushes the flying ball with the wind. ReloadNewTarget, called after a hit, and ReloadNewShoot,
 * called after a miss, reset the shared shot flags in tween callbacks and re-arm Initialized.
 * Release clears everything between sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; other code reaches this controller through it, and Process reads
    /// BallPosition through it.
    /// </summary>
    public static PlayerController Instance;
    public GameObject BallPrefab;
    public GameObject CurrentBall;
    public GameObject TargetPrefab;
    public GameObject CurrentTarget;
    public GameObject PrewTarget;
    public GameObject KickButton;
    public GameObject RedFlag;
    public GameObject BlueFlag;
    /// <summary>
    /// Must be the body of the current ball, since ActualKick and FixedUpdate push it directly.
    /// </summary>
    public Rigidbody2D CurrentBallRB;
    public ParticleSystem BallFire;
    public ParticleSystem Boom;
    public Transform TargetParrent;
    public Transform ArrowTransform;
    public Vector3 AngleVector;
    public Vector3 BallPosition;
    public Vector2 ForceVector;
    /// <summary>
    /// Unlike the lists below, this one is never filled or cleared here.
    /// </summary>
    public List<WallScrpt> Obsticles = new List<WallScrpt>();
    public List<GameObject> Targets = new List<GameObject>();
    public List<GameObject> Coins = new List<GameObject>();
    public List<GameObject> RealeseItems = new List<GameObject>();

    public float Time4Reload = 1f;
    public List<string> ClearHitTexts = new List<string>();

    public List<AudioClip> BallHit = new List<AudioClip>();
    public List<AudioClip> CanHit = new List<AudioClip>();
    public List<AudioClip> PopavSnd = new List<AudioClip>();
    public List<AudioClip> CoinsSound = new List<AudioClip>();

    public bool AngleGianing;
    public bool Hitted;
    public bool HittedBanka;
    public bool PassedRing;
    public bool HittedObstclGates;
    public bool HittedObstclRing;
    public bool Initialized;
    public bool Touched;
    public bool EnableKick;
    public bool Reloading;
    public bool RocketAngleGianing;
    public bool FireBall;

    public Image AngleImg;
    /// <summary>
    /// Kick angle in degrees, swung between 0 and 90 by Process and turned into a force split by
    /// GetForce.
    /// </summary>
    public float AngleArrow;
    public float GainSpeed;
    public float RocketGainSpeed;

    public float WindForce;
    /// <summary>
    /// Bounds WindForce to the range -5 to 5 and scales the wind gauges.
    /// </summary>
    private float MaxWindForce = 5;
    public float PlayerForce;
    
    /// <summary>
    /// Tweened from its current value to twice the screen width while the camera scrolls to a new
    /// target, then set back to 0.
    /// </summary>
    public float CamPosX;
    /// <summary>
    /// Half the ball sprite width, set in Init and used to place the player beside and below the
    /// ball.
    /// </summary>
    public float BallHalf;

    /// <summary>
    /// Counts toward the fire ball; at 10 or more ReloadNewTarget sets FireBall, and a miss sets it
    /// back to 0.
    /// </summary>
    public int ClearHit;
    public int BallsPerLevel;

    public int TargetCounter;
    public int TargetsPerBoss;
    public BuddyAnim BuddySkeleton;

    public Sprite BankaSmash;
    public AudioClip GainSound;
    public AudioClip Footsteps;
    public AudioSource BankaSource;
    public AudioSource GainSource;
    public Animator PlayerAnimator;
    public Transform PlayerTransform;
    private GatesScr CurrentTargetScr;
    public CanSprite[] CanSprites;
    /// <summary>
    /// Guards ActualKick so that a second call within its 0.1 second delay does nothing.
    /// </summary>
    private bool isHitting;

    public GameObject WindImgRight;
    public GameObject WindImgLeft;
    /// <summary>
    /// Direction of the angle swing, +1 rising and -1 falling.
    /// </summary>
    int Znak = 1;


    [Serializable]
    public struct CanSprite
    {
        public Sprite Can;
        public Sprite CanCrashed;
    }


    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        // The ball spot is 4 units right of and 1.7 units above the bottom left screen corner.
        BallPosition = new Vector3(GetScreen.left + 4f, GetScreen.bottom + 1.7f, 0f);
        // Puts the angle gauge at the ball's x and at its bottom edge (y minus half the sprite
        // height), each multiplied by 100 for the anchored position.
        AngleImg.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(
            BallPosition.x*100, (BallPosition.y - BallPrefab.GetComponent<SpriteRenderer>().bounds.size.y*0.5f)*100);
        // False puts the first target on screen at once, with no scroll-in and no collider change
        // on a previous target.
        SpawnATarget(false);
        SpawnABall();
        Boom.Stop();
        Initialized = true;
        PlayerTransform.position = new Vector3(GetScreen.left + 1.5f, GetScreen.bottom + 1.4f, 0f);
        BallHalf = BallPrefab.GetComponent<SpriteRenderer>().bounds.size.x*0.5f;
        SetWind();
    }

    public void SpawnABall()
    {
        // The old ball is detached from CurrentBall and hidden before Destroy, which only takes
        // effect at the end of the frame.
        if (CurrentBall != null)
        {
            var OldBall = CurrentBall;
            CurrentBall = null;
            OldBall.SetActive(false);
            Destroy(OldBall);
        }

        CurrentBall = Instantiate(BallPrefab);
        CurrentBall.transform.parent = TargetParrent;
   
        CurrentBall.GetComponent<BallController>().Initialize();
        // The fade callback reads CurrentBall when it fires, so it lights whatever ball is current
        // 0.5 seconds later, and only if FireBall is still set then.
        CurrentBall.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).OnComplete(() =>
        {
            if (FireBall)
            {
                CurrentBall.GetComponent<BallController>().LightFire();
                
            }
        });

    }

    public void RemoveBall()
    {
        // CurrentBall is not set to null here, so until the fade ends it still points to the
        // fading ball.
        CurrentBall.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(() =>
        {
            Destroy(CurrentBall);
        });
    }


    public void ActualKick()
    {
        
        if (!isHitting)
        {
            isHitting = true;
            // The ball stays kinematic until the kick, so gravity and the wind in FixedUpdate only
            // act after this line.
            CurrentBallRB.isKinematic = false;
            CurrentBallRB.AddForce(GetForce());
            // The integer overload of Random.Range excludes its upper bound, so the spin is
            // between -800 and -301.
            CurrentBallRB.angularVelocity = Random.Range(-800, -300);
            AngleImg.fillAmount = 0f;
            int k = Random.Range(0, BallHit.Count);
            AudioController.PlaySound(BallHit[k], Vector3.zero);
            // Hitted, which enables the wind push in FixedUpdate, is only set 0.1 seconds after
            // the kick force.
            DOVirtual.DelayedCall(0.1f, () =>
            {
                Hitted = true;
                isHitting = false;
            });
           
        }
        
    }

    private void SpawnATarget(bool needMove = true)
    {
        TargetCounter++;
        // x is between 1.5 and right-1, so the spawn x right-x lies between 1 and right-1.5; for
        // example right=8 and x=3 gives 5.
        float x = Random.Range(1.5f, GetScreen.right - 1f);
        PrewTarget = CurrentTarget;
        CurrentTarget = Instantiate(TargetPrefab);
        if(needMove)
        {
            // Placed two screen widths further on, which the camera scroll in ReloadNewTarget
            // brings into view. This path needs a previous target, and that target's board
            // collider is turned off.
            CurrentTarget.transform.position = new Vector3(3 * GetScreen.right - x, GetScreen.bottom + 1.5f, 0f);    
            PrewTarget.GetComponent<GatesScr>().BoardColl.enabled = false;
        }else
        {
            CurrentTarget.transform.position = new Vector3(GetScreen.right - x, GetScreen.bottom + 1.5f, 0f);
        }
        CurrentTarget.transform.parent = TargetParrent;
        CurrentTargetScr = CurrentTarget.GetComponent<GatesScr>();
        CurrentTarget.SetActive(true);
        Targets.Add(CurrentTarget);
        RealeseItems.Add(CurrentTarget);
        CurrentTargetScr.Init();
        CurrentTargetScr.ChangeSprite();
        // The first target gets its arrival settings at once; a moved target gets them when the
        // scroll ends in ReloadNewTarget.
        if (!needMove)
            CurrentTargetScr.SetOnArriveSettings();
    }

    public float GetCurrentTargetLocalX()
    {
        float target = 0;
        if (CurrentTarget != null)
        {
            target = this.CurrentTarget.transform.localPosition.x;
            return target;
        }
        return target;
    }

    public Vector3 GetCurrentTargetPos()
    {
        // With no target this returns (100,100,100), a point far from the play area.
        Vector3 res = Vector3.one * 100;
        if (CurrentTarget != null)
        {
            res = this.CurrentTarget.transform.position;
            return res;
        }
        return res;
    }
    
    /// <summary>
    /// Splits PlayerForce by the angle: for PlayerForce 10 and AngleArrow 45, multiply is 0.5 and
    /// the force is (5,5); at 90 it is (0,10). The angle can overshoot 0 to 90 by one frame step,
    /// since Process checks the bounds before it steps.
    /// </summary>
    private Vector2 GetForce()
    {
        float forceX = PlayerForce;
        float forceY = PlayerForce;
        float multiply = AngleArrow/90;
        forceY = forceY*multiply;
        forceX = forceX*(1-multiply);
        ForceVector = new Vector2(forceX, forceY);
        return ForceVector;
    }

    void SetWind()
    {
        // The wind gauge shows the wind's share of the maximum on one side: for WindForce -2.5,
        // multipy is -0.5, the left image fills to 0.5 and the right one empties.
        WindForce = Random.Range(-MaxWindForce, MaxWindForce);
        var multipy = WindForce/MaxWindForce;
        if (multipy < 0)
        {
            WindImgRight.GetComponent<Image>().DOFillAmount(0, 0.3f);
            WindImgLeft.GetComponent<Image>().DOFillAmount(Mathf.Abs(multipy), 0.5f);
        }
        else
        { 
            WindImgRight.GetComponent<Image>().DOFillAmount(Mathf.Abs(multipy), 0.5f);
            WindImgLeft.GetComponent<Image>().DOFillAmount(0, 0.3f);
        }

        // Positive wind shows the blue flag and negative wind the red one, crossfading when the
        // other flag is showing. A wind of exactly 0 leaves both flags as they are.
        if (WindForce > 0)
        {
            if (RedFlag.activeInHierarchy)
            {
                RedFlag.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).OnComplete(() =>
                {
                    BlueFlag.SetActive(true);
                    BlueFlag.GetComponent<SpriteRenderer>().DOFade(1, 0.3f).OnComplete(() =>
                    {
                        BlueFlag.GetComponent<Animator>().enabled = true;
                        RedFlag.GetComponent<Animator>().enabled = false;
                        RedFlag.SetActive(false);
                    });
                });
            }
            else
            {
                BlueFlag.SetActive(true);
                BlueFlag.GetComponent<SpriteRenderer>().DOFade(1, 0.3f).OnComplete(() =>
                {
                    BlueFlag.GetComponent<Animator>().enabled = true;
                });
            }
        }

        if (WindForce < 0)
        {
            if (BlueFlag.activeInHierarchy)
            {
                BlueFlag.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).OnComplete(() =>
                {
                    RedFlag.SetActive(true);
                    RedFlag.GetComponent<SpriteRenderer>().DOFade(1, 0.3f).OnComplete(() =>
                    {
                        RedFlag.GetComponent<Animator>().enabled = true;
                        BlueFlag.GetComponent<Animator>().enabled = false;
                        BlueFlag.SetActive(false);
                    });
                });
            }
            else
            {
                RedFlag.SetActive(true);
                RedFlag.GetComponent<SpriteRenderer>().DOFade(1, 0.3f).OnComplete(() =>
                {
                    RedFlag.GetComponent<Animator>().enabled = true;
                });
            }
        }

        BlueFlag.GetComponent<Animator>().speed = 0.5f;
        RedFlag.GetComponent<Animator>().speed = 0.5f;
        // Shows the wind rounded to two decimals, for example 3.4567 as 3.46.
        PlaygroundController.Instance.WindForceTxt.text = System.Math.Round(WindForce, 2).ToString();

    }

    public void ReloadNewTarget()
    {
        // With no balls left the round ends here, before any spawn or scroll.
        if (PlaygroundController.Instance.BallsInt <= 0)
        {
            PlaygroundController.Instance.ShowWinScreen(); 
            return;
        }
   
        if (ClearHit >= 10)
        {
            FireBall = true;
            int chance = Random.Range(0, 100);
            if (chance < 30)
            {
                int textIndex = Random.Range(0, ClearHitTexts.Count);    
                PlaygroundController.Instance.ShowBonusMessage(ClearHitTexts[textIndex], 0.7f);  
            }
        }

        // Spawned off screen to the right before the scroll below moves it into view.
        SpawnATarget();
        AudioController.PlayStream(PlaygroundController.Instance.PlaygroundSoundsSource, Footsteps);
        SetWind();
        PlayerAnimator.speed = 1f;
        PlayerAnimator.SetBool("Running", true);
        PlayerTransform.DOMove(new Vector3(GetScreen.left + 1.5f, GetScreen.bottom + 1.4f, 0f), Time4Reload);
        // Runs in the physics update and calls the parallax on each step so the background moves
        // with the camera.
        DOVirtual.Float(CamPosX, 2*GetScreen.right, Time4Reload, (PosX) =>
            {
                CamPosX = PosX;   
                CameraController.Instance.Paralax.MovePlans();
            }).SetUpdate(UpdateType.Fixed)
            .SetEase(Ease.InOutSine).OnComplete((() =>
            {
                PlayerAnimator.SetBool("Running", false);
                CamPosX = 0;
                PlayerAnimator.speed = 1f;
                AngleArrow = 0f;
                AngleImg.fillAmount = 0f;
                Hitted = false;
                HittedObstclGates = false;
                HittedObstclRing = false;
                Reloading = false;
                PassedRing = false;
                HittedBanka = false;
                PlaygroundController.Instance.ScoreMultiply = 1;
                Boom.Stop();
                SpawnABall();
                int random = Random.Range(0, 100);
                if (random < 30)
                {
                    PlaygroundController.Instance.ShowStatusMessage("Бей Мяч! ! ! ", 0.5f, false);
                }
                // Every TargetsPerBoss-th target moves, and TargetsPerBoss must not be zero. For
                // TargetsPerBoss 5 and ScoreInt 9, (9+1)%5 is 0, so the target moves with level
                // 10/5 = 2.
                if ((PlaygroundController.Instance.ScoreInt + 1) % TargetsPerBoss == 0)
                {
                    var level = (PlaygroundController.Instance.ScoreInt + 1)/TargetsPerBoss;
                    CurrentTargetScr.SetOnArriveMoovingSettings(level);
                }
                else
                {
                    CurrentTargetScr.SetOnArriveSettings();
                }
                // Set last, after the new ball exists, so Process can start the next kick.
                Initialized = true;
                int id = Random.Range(0, PlaygroundController.Instance.Whistle.Count);
                AudioController.PlayStream(PlaygroundController.Instance.PlaygroundSoundsSource, PlaygroundController.Instance.Whistle[id]);
            }));
    }

    /// <summary>
    /// MinusBall false retries without spending a ball.
    /// </summary>
    public void ReloadNewShoot(bool MinusBall = true)
    {
        if (MinusBall)
        {
            PlaygroundController.Instance.MinusBall();
        }
        
        if (PlaygroundController.Instance.BallsInt <= 0)
        {
            PlaygroundController.Instance.ShowWinScreen();
            return;
        }

        // A miss ends the streak, so the fire ball is lost and ClearHit starts again from zero.
        FireBall = false;
        ClearHit = 0;
        if (!CurrentTargetScr.MoovingTarget)
        {
            CurrentTargetScr.SetUpEasy();
        }else
        {
            CurrentTargetScr.SetUpEasyMooving();
        }
        PlayerAnimator.speed = 2.5f;
        PlayerAnimator.SetBool("WBack", true);

        // The walk back and the delayed reset below both last 0.7 seconds, so the new ball appears
        // as the player arrives; the camera does not scroll.
        PlayerTransform.DOMove(new Vector3(GetScreen.left + 1f, BallPosition.y-BallHalf, BallPosition.z), 0.7f).SetEase(Ease.InOutSine)
            .OnComplete((() =>
            {
                PlayerAnimator.SetBool("WBack", false);
                PlayerAnimator.speed = 1.0f;
            }));
        DOVirtual.DelayedCall(0.7f, () =>
        {
            CamPosX = 0;
            AngleArrow = 0f;
            Hitted = false;
            HittedObstclGates = false;
            HittedObstclRing = false;
            Reloading = false;
            PassedRing = false;
            PlaygroundController.Instance.ScoreMultiply = 1;
            HittedBanka = false;
            Boom.Stop();
            AngleImg.fillAmount = 0f;
            SpawnABall();
            SetWind();
            Initialized = true;
            PlaygroundController.Instance.ShowStatusMessage("Попробуй еще! ! !", 0.5f, false);   
            int id = Random.Range(0, PlaygroundController.Instance.Whistle.Count);
            AudioController.PlayStream(PlaygroundController.Instance.PlaygroundSoundsSource, PlaygroundController.Instance.Whistle[id]);
        });
    }

    public void MakeBoom(Vector3 position)
    {
        Boom.gameObject.transform.position = position;
        Boom.gameObject.SetActive(true);
        Boom.Play();   
    }

    /// <summary>
    /// Resets the same shot flags as the reloads, plus the streak, the target count and the kick
    /// guard, then destroys the ball and every tracked target and item. Null entries are skipped.
    /// </summary>
    public void Release()
    {
        CamPosX = 0;
        AngleArrow = 0f;
        Hitted = false;
        HittedObstclGates = false;
        HittedObstclRing = false;
        Reloading = false;
        PassedRing = false;
        FireBall = false;
        ClearHit = 0;
        TargetCounter = 0;
        isHitting = false;
        PlaygroundController.Instance.ScoreMultiply = 1;
        HittedBanka = false;
        Boom.Stop();
        BuddySkeleton.SetTimeScale(1f);
        AngleImg.fillAmount = 0f;
        RedFlag.GetComponent<Animator>().enabled = false;
        RedFlag.SetActive(false);
        BlueFlag.GetComponent<Animator>().enabled = false;
        BlueFlag.SetActive(false);


        if (CurrentBall != null)
        {
            Destroy(CurrentBall);
        }

        if (CurrentTarget != null)
        {
            Destroy(CurrentTarget);
        }

        if (Targets.Count > 0)
        {
            for (int i = 0; i < Targets.Count; i++)
            {
                if (Targets[i] != null)
                {
                    Destroy(Targets[i]);
                }
            }
            Targets.Clear();
        }

        if (RealeseItems.Count > 0)
        {
            for (int i = 0; i < RealeseItems.Count; i++)
            {
                if (RealeseItems[i] != null)
                {
                    Destroy(RealeseItems[i]);
                }
            }
            RealeseItems.Clear();
        }

    }

    void FixedUpdate()
    {
        // Applies the wind as a constant sideways force on each physics step while the kicked ball
        // flies.
        if(Hitted && CurrentBall != null)
            CurrentBallRB.AddForce(new Vector2(WindForce, 0));
    }
    public void Process()
    {
        if (AngleGianing)
        {
            if (!GainSource.isPlaying)
            {
                AudioController.PlayStream(GainSource, GainSound);
            }
            
		// With GainSpeed 90 at 60 frames a second, the angle moves 1.5 degrees a frame and turns
		// back once it passes 90 or drops below 0.
		if(AngleArrow > 90){
			Znak = -1;   	
		}
		if(AngleArrow < 0){
			Znak = 1;   		
			
		}
		AngleArrow += Time.deltaTime*GainSpeed*Znak;
		
		// The fill follows the angle, so 45 degrees shows a half-full gauge.
		float fillStatus =  (AngleArrow / 90f);
		AngleImg.fillAmount = fillStatus;

		}
        else if (Initialized && !Touched && EnableKick)
        {
			AudioController.StopStream(GainSource);
            Initialized = false;
            EnableKick = false;
            PlayerAnimator.speed = 1.5f;
            PlayerAnimator.SetTrigger("Hit");
            // Moves the player to one ball width left of the ball over 0.75 seconds; the kick only
            // happens when the move ends.
            PlayerTransform.DOMove(
                new Vector3(Instance.BallPosition.x - BallHalf*2, Instance.BallPosition.y - BallHalf, Instance.BallPosition.z),
                0.75f).SetEase(Ease.Linear)
                .OnComplete((() =>
                {
                    ActualKick();
                    PlayerAnimator.speed = 1f;
                }));
        }
    }
}
