/*
 * A parallax plan whose tiles show one sprite chosen at random. The choice is re-rolled when the
 * camera x enters a new interval, and each tile gets the current sprite as it wraps to the end.
 */
using UnityEngine;

public class ParalaxPlan : ParalaxPlanBase
{
 	public Sprite[] Sprites;
 	public SpriteRenderer[] BacksSR;

 	/// <summary>
 	/// Sprite choice changes each time the camera x passes a multiple of this interval.
 	/// </summary>
 	public float backChangeInteval = 30.0f;

 	protected int ActiveSprite;
 	int ChangeStep;

 	public override void ExtraElementInit(int i){
 		BacksSR[i].sprite = Sprites[ActiveSprite];
 	}

 	public override void ExtraInit(){
		ActiveSprite = 0;
		ChangeStep = 0;

 		GetBackShift();
 	}


 	public override void ExtraProcess(Vector2 cam_pos){
 		SpriteChange(cam_pos.x);
 	}

 	public override void OnBackChange(){
		BacksSR[ActiveBackground].sprite = Sprites[ActiveSprite];

 	}

 	public void SpriteChange(float cam_pos){
 		// With an interval of 30 and x at 65, step is 2, and the sprite is re-rolled only when
 		// step changes and x is positive.
 		int step = (int)(cam_pos/backChangeInteval);
 		if(step != ChangeStep && cam_pos > 0f){
 			ChangeStep = step;

 			// The new sprite reaches tiles only as they wrap, so tiles already visible keep their
 			// old sprite.
 			ActiveSprite = Random.Range(0, Sprites.Length);
 		}
 	}

	public virtual void GetBackShift(){
		if(BacksSR.Length > 0){
			// Init calls this through ExtraInit before laying out the tiles, so the spacing is
			// tile width plus Overlap; an Overlap of -0.1 overlaps tiles by 0.1.
			BackShift = BacksSR[0].bounds.size.x + Overlap;
		}
	}

 
}
