/*
 * Wraps a Spine SkeletonAnimation and kick sound for a character. GetTimeScale reads the
 * animator's time scale, and HandleEvent switches on each Spine event's name.
 */
using UnityEngine;
using Spine;
using DG.Tweening;

public class BuddyAnim : MonoBehaviour
{
	SkeletonAnimation BuddyAnimator;
	float BallHalf;
	public AudioClip KickSound;
	
	public void Init()
	{
	}
	
	public void Run() 
	{
	}
	public float GetTimeScale()
	{
		return BuddyAnimator.timeScale;
	}
	
	public void SetTimeScale(float param)
	{
	}
	
	public void SetIdelAnim(bool imediatly=true)
	{
	}

	public void BackToPosition (float t) 
	{
	}
	public void BackToSecondHit()
	{
	}
	
	void HandleEvent (Spine.AnimationState state, int trackIndex, Spine.Event evnt) {
		switch (evnt.Data.Name) {
		case "Kick":
			break;
		}
	}
}
