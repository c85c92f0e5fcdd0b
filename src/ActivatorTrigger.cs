/*
 * Enables the assigned object whenever any collider enters this trigger.
 */
using UnityEngine;

public class ActivatorTrigger : MonoBehaviour {
	public GameObject go;

	void OnTriggerEnter (Collider col){
		go.SetActive(true);
	}
}
