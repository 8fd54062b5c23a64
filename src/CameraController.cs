/*
 * Provides the scene camera as a singleton and steps the parallax background on every physics
 * tick. Awake publishes Instance. Init caches the camera, computes the left edge and initializes
 * the parallax, then sets Initialized and EnableZoom 0.2 s later, regardless of time scale.
 * Release clears Initialized.
 */
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour {

    public static CameraController Instance;
    public float MoveSpeed;
    public float ZoomSpeed;
    public float FollowSpeed;
    public float CamMaxSize;
    public float CamMinSize;
    public float LeftCamEdge;
    public float RightCamEdge;
    float CamSize;
    float SizX;
    float Diff;
    float Vidstup;
    float VidstupY;
    float PrewDiff;
    float VidstupMax;
    float VidstupMaxY;
    public Camera Cam;
    Vector3 CamPos;
    GameObject FollowTargetOBJ;
    public bool ZoomIn;
    public bool ZoomOut;
    public bool EnableZoom;
    public bool CameraFollow;
    public bool Initialized;
    public ParalaxBackground Paralax;

    void Awake () {
        Instance = this;
    }

    public void Init()
    {
        Cam = gameObject.GetComponent<Camera>();
        Vidstup = VidstupMax;
        CamSize = Cam.orthographicSize;
        CameraFollow = false;
        SizX = 3600f;
        Diff = 0;
        // The view's half width in world units is orthographicSize times aspect, scaled by 100 and
        // negated. For example, size 5 and aspect 1.6 give -800.
        LeftCamEdge = -(Cam.orthographicSize * Cam.aspect) * 100;
        DOVirtual.DelayedCall(0.2f, () => {
            Initialized = true;
            EnableZoom = true;
        }, true);
        Paralax.Init();
    }

    public void SetFollowTarget(GameObject obj)
    {
        FollowTargetOBJ = obj;
    }

    public void GetCamBackToPlayer()
    {
        print("GetCamBackToPlayer");
        EnableZoom = false;
    }

    Vector3 GetPosition()
    {
        // Centre of the view in the same x100 units: left edge plus half width, bottom plus half
        // height. For example, left -8 with size 5 and aspect 1.6 gives x = -800 + 800 = 0.
        float posX = GetScreen.left* 100+ Cam.orthographicSize * Cam.aspect * 100;
        float posY = GetScreen.bottom * 100 + Cam.orthographicSize * 100;
        
        CamPos = new Vector3(posX, posY,0f);
        return CamPos;
    }
    void FixedUpdate()
    {
        Paralax.Process();
    }

    public void Release()
    {
        Initialized = false;
    }

    void Update () {
    }
}
