/*
 * Answers every touch-down with true, whatever the point.
 */
using UnityEngine;

public class FadeScr : InputBase
{
    public override bool OnTouchDown(Vector2 point)
    {
        return true;
    }
}
