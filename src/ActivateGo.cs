using UnityEngine;

/// <summary>
/// Turns the assigned object on as soon as this component wakes, before any Start runs.
/// </summary>
public class ActivateGo : MonoBehaviour {
	public GameObject go;

	// Use this for initialization
	void Awake () {
		go.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
