/*
 * Pushes one rigidbody toward distraction points and turns it to face its velocity.
 */
using UnityEngine;
using System.Collections.Generic;

public class DistractionController : MonoBehaviour {
	public Rigidbody rb;
	static DistractionController inst;
	List<DistractionPoint> dists=new List<DistractionPoint>();
	// Use this for initialization
	void Start () {
		getInst();
	}

	static void getInst () {
		if(inst==null){
			inst=FindObjectOfType<DistractionController>();
		}
	}
	
	public static void AddDistraction (DistractionPoint _dist) {
		getInst();
		// Force is the unit direction to the point times its magnitude, so distance does not
		// weaken it.
		inst.rb.AddForce((_dist.transform.position-inst.transform.position).normalized*_dist.magnetitude);
	}
	void FixedUpdate () {
		transform.LookAt(transform.position+rb.velocity);
	}
}
