using UnityEngine;

/// <summary>
/// used marks a copy as out, and pool points back to the owner that created it.
/// </summary>
public class PoolObject : MonoBehaviour {
	[HideInInspector]
	public bool used;
	[HideInInspector]
	public Pool pool;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
