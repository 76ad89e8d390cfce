/*
 * An axe thrown by an enemy: its first contact damages a player or an enemy it hits, and the axe
 * is destroyed either way.
 */
using UnityEngine;
using System.Collections;

public class FlyingAxe : MonoBehaviour {

	public float dmg;
	private CapsuleCollider body;

	// Use this for initialization
	void Start () {
		body = GetComponent<CapsuleCollider> ();
		StartCoroutine (OffTrigger ());
	}
	
	void OnCollisionEnter(Collision other){
	
		if(other.collider.CompareTag ("myPlayer")){
			other.collider.GetComponent<PlayerController>().TakeDmg(dmg);
		}
		else if(other.collider.CompareTag ("Enemy")){
			other.collider.GetComponent<EnemyAI>().TakeDmg(dmg);
		}

		Destroy (gameObject);
	}

	IEnumerator OffTrigger(){
		yield return new WaitForSeconds (0.1f);
		// Trigger colliders raise no OnCollisionEnter, so any overlap during the first 0.1 s after
		// spawning near the thrower is ignored.
		body.isTrigger = false;
	}

}
