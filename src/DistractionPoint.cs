/*
 * While a Player-tagged collider is within radius, each frame it plays the sound if idle, shows
 * the wave effect and pulls the controller's rigidbody toward this point.
 */
using UnityEngine;

public class DistractionPoint : MonoBehaviour {
	public GameObject waveFx;
	public AudioSource sfx;
	public LayerMask mask;
	public float magnetitude=1, radius=2;

	void Update () {
		Collider[] cols = Physics.OverlapSphere(transform.position, radius, mask);
		for(int i=0;i<cols.Length;i++){
			if(cols[i].CompareTag("Player")){
				if(sfx!=null ) {
					if(!sfx.isPlaying)
					{
						sfx.Stop();
						sfx.Play();
					}
				}
				waveFx.SetActive(true);
				Debug.DrawRay(transform.position, cols[i].transform.position-transform.position, Color.cyan, 0.5f);
				// Runs every frame the player stays in range, so the pull is applied repeatedly.
				DistractionController.AddDistraction(this);
			}
		}
	}
	void OnDrawGizmos () {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
