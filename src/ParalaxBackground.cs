/*
 * Drives the parallax plans. Init gives each plan the camera position and half the camera width,
 * recentres this object on the camera, and makes a first move. Each Process call takes the camera
 * x change since the previous call from PlayerController.CamPosX and passes it to every plan,
 * together with the last paralaxer's factor as the maximum.
 */
using UnityEngine;

public class ParalaxBackground : MonoBehaviour
{
	public Camera Cam;

	public Transform ActionCamT;

 	public ParalaxPlanBase[] StaticPlans;
	public ParalaxPlanBase[] Paralaxers;

	float LastCamPos;

 	float max_y, min_y;

 	float gen_dist;

	Vector2 Shift;

    Vector3 tmpV3;

    public void Init(){

 		// Because orthographicSize is half the view height, this works out to orthographicSize *
 		// aspect.
 		float cam_half_width = (Cam.orthographicSize * 2 * Cam.aspect) * 0.5f;


 		for(int i = 0; i < Paralaxers.Length; ++i){
 			Paralaxers[i].Init(ActionCamT.position, cam_half_width);
 		}

 		for(int i = 0; i < StaticPlans.Length; ++i){
 			StaticPlans[i].Init(ActionCamT.position, cam_half_width);
 		}


 		ResetPlans();

 		gen_dist = max_y - min_y;

        MovePlans(); 			

    }

    public void Process(){

    	MovePlans();
    }


    public void ResetPlans(){
    	// The baseline comes from ActionCamT, whereas MovePlans reads CamPosX.
    	LastCamPos = ActionCamT.position.x;


    	tmpV3 = transform.position;
    	tmpV3.x = ActionCamT.position.x;
    	tmpV3.y = ActionCamT.position.y;
    	transform.position = tmpV3;


    }


    public void MovePlans(){

    	// Shift.y is never set here, so it stays 0.
    	Shift.x = PlayerController.Instance.CamPosX - LastCamPos;

    	LastCamPos = PlayerController.Instance.CamPosX;


    	
 		for(int i = 0; i < Paralaxers.Length; ++i){
 			// Paralaxers must be non-empty, since its last element supplies the maximum factor for
 			// every plan.
 			Paralaxers[i].MoveBackground(Shift, ActionCamT.position, Paralaxers[Paralaxers.Length-1].secondPlanParalax);
 		}

 		for(int i = 0; i < StaticPlans.Length; ++i){
 			StaticPlans[i].MoveBackground(Shift, ActionCamT.position, Paralaxers[Paralaxers.Length-1].secondPlanParalax);
 		}
    }


    public void Release(){
    	if(Paralaxers != null){
    		for(int i = 0; i < Paralaxers.Length; ++i){
	 			Paralaxers[i].Release();
	 		}
    	}
    	for(int i = 0; i < StaticPlans.Length; ++i){
 			StaticPlans[i].Release();
 		}
    }


}
