/*
 * Base for a scrolling plan of tiles. Init places the group at the camera plus Offset, lays tiles
 * out BackShift apart, and exposes hooks for subclasses. MoveBackground scrolls the group left on
 * forward camera moves, sets its y from the camera, and wraps the leftmost tile to the end, with
 * ActiveBackground cycling through tile indices.
 */
using UnityEngine;

public class ParalaxPlanBase : MonoBehaviour
{
	public float y_max_shift;

 	public float secondPlanParalax = 2.0f;

 	public float Overlap = -0.1f;


 	public float BackShift;
 
 	protected int ActiveBackground;

 	float LeftBound;
 	float ScreenHalfWidth;


 	public Vector2 Offset;

 	public Transform BackgroundGroup;
 	public Transform[] BacksT;

    Vector3 tmpV3;

    public void Init(Vector2 CamPos, float screen_h_width){
 		ScreenHalfWidth = screen_h_width;

 		ActiveBackground = 0;


 		ExtraInit();

 		
 		BackgroundGroup.position = new Vector3(CamPos.x + Offset.x, CamPos.y + Offset.y, BackgroundGroup.position.z);

		for(int i = 0; i < BacksT.Length; ++i){
			BacksT[i].localPosition = Vector2.right * (i*BackShift);
			ExtraElementInit(i);
		}
    }

    public virtual void ExtraInit(){
    }

    public virtual void ExtraElementInit(int i){
	}

    public void MoveBackground(Vector2 shift, Vector2 CamPos, float max_paralax){
    	tmpV3 = BackgroundGroup.position;

    	// Only forward camera moves scroll the plan; backward moves leave x unchanged.
    	if(shift.x > 0.0f){
			tmpV3.x -= shift.x * secondPlanParalax;
		}
    	
    	// Vertical offset shrinks as the factor nears the maximum; a factor of 1, a maximum of 2,
    	// shift.y 0 and y_max_shift 3 give 1.5.
    	tmpV3.y = CamPos.y  + Offset.y + (1.0f - secondPlanParalax/max_paralax) * (1.0f - shift.y) * y_max_shift;
    	
    	BackgroundGroup.position = tmpV3;


    	RepositionBackground(CamPos.x);

    	ExtraProcess(CamPos);
    }


    public virtual void ExtraProcess(Vector2 cam_pos){
    }


    void RepositionBackground(float cam_pos){

    	if(BacksT.Length > 0){
    		// With the camera at 20, a half width of 5 and BackShift 10, the bound is 10.
    		LeftBound = cam_pos - ScreenHalfWidth -  BackShift * 0.5f;

			if(BacksT[ActiveBackground].position.x < LeftBound){
				tmpV3 = BacksT[ActiveBackground].localPosition;
				// Moves the tile by the whole strip length, so 3 tiles 10 apart move it 30 to the
				// end.
				tmpV3.x +=  BackShift * BacksT.Length;
							
				BacksT[ActiveBackground].localPosition = tmpV3;
				// Runs before ActiveBackground advances, so the hook sees the wrapped tile's
				// index.
				OnBackChange();
				ActiveBackground = (ActiveBackground + 1)%BacksT.Length; 

			}
		}

    }


    public virtual void OnBackChange(){
	}


 	public virtual void Release(){
	}
}
