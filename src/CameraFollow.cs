/*
 * Eases this object's height toward the target on each physics step, keeping its own x and z.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public GameObject FollowTargetOBJ;

    public float FollowSpeed;
    
    void Start ()
    {
    }
    void Update ()
    {
    }
    void FixedUpdate()
    {
        var newPos = Vector3.Lerp(transform.position, FollowTargetOBJ.transform.position, FollowSpeed * Time.deltaTime);
        transform.position = new Vector3(transform.position.x, newPos.y, transform.position.z);
    }
}
