using UnityEngine;

public class CloudController : MonoBehaviour {

	ParticleSystem particle;
	public bool blood;

	// Use this for initialization
	void Start () {
		particle = GetComponentInChildren<ParticleSystem> ();
	}
	
	// Update is called once per frame
	void Update () {
	
		// Once the child particles stop, blood effects are hidden for reuse and others are
		// destroyed.
		if (particle.isStopped) {
			if(!blood)
				Destroy(gameObject);
			else gameObject.SetActive(false);
		}
	}
}
