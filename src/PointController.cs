/*
 * Shows this point as a 0.3-unit blue wire sphere in the editor.
 */
using UnityEngine;

public class PointController : MonoBehaviour {
	public Transform[] naiboughrs;
	// Use this for initialization
	void Start () {
	
	}
	void OnDrawGizmos () {
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, 0.3f);
	}
}
