using UnityEngine;

public class AxeRotation : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Spins 720 degrees per second about local Z, frame-rate independent via deltaTime.
		transform.Rotate (new Vector3 (0f, 0f, -720*Time.deltaTime));
	}
}
