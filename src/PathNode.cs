/*
 * Caches its world position on Awake as pos for paths to read.
 */
using UnityEngine;

public class PathNode : MonoBehaviour {
	public float stay;
	public bool stayOnLoop;
	[HideInInspector]
	public Vector3 pos;
	[HideInInspector]
	public bool canStay;
	
	 void Awake () {
	 	pos = transform.position;
	}
}
