using UnityEngine;
using System.Collections;

public class CameraFollow : MonoBehaviour 
{
	public Canvas canvas;

	public Transform target;
	// Reference to the player's transform.
	private bool bossTarget;
	private bool baseTarget;
	public float smoothing = 5f;
	// The speed with which the camera will be following.

	Vector3 offset;
	// The initial offset from the target.

	void Start () 
	{
		// Calculate the initial offset.
		transform.position = target.position + new Vector3 (0, 9f, -4f);
		offset = transform.position - target.position;
	}


	void FixedUpdate () 
	{
		// Create a postion the camera is aiming for based on the offset from the target.
		Vector3 targetCamPos = target.position + offset;

		// Smoothly interpolate between the camera's current position and it's target position.
		if(!bossTarget && !baseTarget){
		// Normal following pauses while a boss or base pan runs so the two movements do not fight.
		transform.position = Vector3.Lerp (transform.position, targetCamPos, smoothing * Time.deltaTime);
		}
	}

	public void FollowBossTarget(Transform boss){
		bossTarget = true;
		canvas.enabled = false;
		// Freezes the game during the pan; BossFollow uses unscaled time so it still moves.
		Time.timeScale = 0;
		StartCoroutine (BossFollow (boss));
	}

	public void FollowBaseTarget(Transform baseTransform){
		Time.timeScale = 0;
		baseTarget = true;
		canvas.enabled = false;
		StartCoroutine (BossFollow (baseTransform));
	}

	IEnumerator BossFollow(Transform target){
				// Create a postion the camera is aiming for based on the offset from the target.
				Vector3 targetCamPos = target.position + offset;
		 
				// Smoothly interpolate between the camera's current position and it's target position.
				while(Vector3.Distance (transform.position, targetCamPos) > 0.01f){
						transform.position = Vector3.Lerp (transform.position, targetCamPos, smoothing * Time.unscaledDeltaTime);
						yield return null;
				}

				// Boss pan restores the UI and time; the base pan restores time but leaves the
				// canvas hidden and baseTarget set, so normal following does not resume.
				if(bossTarget){
				bossTarget = false;
				canvas.enabled = true;
				Time.timeScale = 1;
				}

		if(baseTarget) {
			Time.timeScale = 1;
		}
	}
}
