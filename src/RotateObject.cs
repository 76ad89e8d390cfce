using UnityEngine;

public class RotateObject : MonoBehaviour {

	Transform thisTransform;


	// Use this for initialization
	void Start () {
		thisTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButton(0)){
		// Only while the left mouse button is held; horizontal mouse motion spins the object about
		// world up, 15 degrees per axis unit, reversed.
		thisTransform.Rotate(Vector3.up * -15 * Input.GetAxis("Mouse X"));
		}
	}
}
