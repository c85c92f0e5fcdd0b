/*
 * Drives a pooled car along a PathMaker's nodes, moving toward one destination at a time and
 * returning itself to its pool after the last node. setPath resets the shared Path's direction and
 * indices before the first moveNext, so a car reusing a path starts from index 0. Each physics
 * step it also enables the distraction object while a Player-tagged collider is within 2.5 units.
 */
using UnityEngine;

public class CarController : MonoBehaviour {
	public ParticleSystem waveFx;
	public LayerMask mask;
	public GameObject distraction;
	public float speed=1f;
	Vector3 dest;
	Path path;
	Vector3 velocity;
	PoolObject po;
	int pathNodeIndex;
	bool reachlast;

	// Use this for initialization
	void Start () {
		po =GetComponent<PoolObject>();
	}

	public void setPath(PathMaker _pathMaker){
		path = _pathMaker.path;
		path.dir=1;
		pathNodeIndex = 0;
		path.lastIndex=0;
		path.lastDir=1;
		moveNext();
	}

	/// <summary>
	/// Keeps the car's own height so travel stays flat; velocity is a unit direction, scaled later
	/// by speed.
	/// </summary>
	public void setDest (Vector3 _spawn, Vector3 _dest) {
		_dest.y = transform.position.y;
		dest = _dest;
		transform.position = _spawn;
		velocity = (_dest - _spawn).normalized;
		velocity.y = 0;
	}
	void moveNext(){
		Vector3 next = path.getNextNode(ref pathNodeIndex);
		setDest(transform.position, next);
	}
	bool reachDest () {
		if(Vector3.Distance(transform.position, dest) < 0.01){
			return true;
		}
		return false;
	}

	bool nearDest () {
		if(Vector3.Distance(transform.position, dest) < 0.1f){
			return true;
		}
		return false;
	}

	void setDestPos (Vector3 _pos) {
		setDest(transform.position, _pos);
	}

	void FixedUpdate () {
		handleMovement();
		Collider[] cols = Physics.OverlapSphere(transform.position, 2.5f, mask);
		for(int i=0;i<cols.Length;i++){
			if(cols[i].CompareTag("Player")){
				distraction.SetActive(true);
				Debug.DrawRay(transform.position, cols[i].transform.position-transform.position, Color.cyan, 0.5f);
			}
		}
	}
	void horn(){

	}
	void handleMovement () {
		// Within 0.1 units counts as arrival: at the last node the car goes back to its pool,
		// otherwise the next node becomes the destination.
		if(nearDest()){
			if(path.isLastNode(pathNodeIndex)){
				reachlast = true;
				PoolManager.Drawn(po);				
			}
			else{
				Vector3 next = path.getNextNode(ref pathNodeIndex);
				setDestPos(next);
			}
		}
		// Moves speed units per FixedUpdate, not scaled by time, and stops on the node rather than
		// passing it.
		transform.position += velocity * Mathf.Min(speed, Vector3.Distance(transform.position, dest));
		transform.LookAt(dest);
	}
	void OnDrawGizmos () {
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, dest);
		
	}
}
