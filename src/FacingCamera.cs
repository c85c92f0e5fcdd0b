using UnityEngine;

public class FacingCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Points this object's forward axis at the main camera every frame.
		transform.LookAt(Camera.main.transform);
	}
}
