/*
 * Runs one attempt at a level: a timer drains a fill image over timeout seconds, coming within one
 * unit of the target wins, and hitting a car-tagged collider fails. While none of failed, reached
 * or tutorial is set, a tap on the mask layers spawns a touch marker and a pooled player
 * distraction at the hit point. The camera follows the player except after a failure.
 */
using UnityEngine;
using System.Collections.Generic;

public class Distraction {
	public DistractionPoint dist;
	public Vector3 pos;
}

public class PlayerController : MonoBehaviour {
	public Transform targetT, cameraT;
	public Transform pointsT;
	public LayerMask mask, envMask;
	public PoolObject touchFx, playerDist;
	public bool failed, reached, tutorial;
	public float timeout=30;
	public LineRenderer lr;
	public float cameraSpeed = 3;
	public AudioSource crashSfx, reachSfx;
	public UnityEngine.UI.Image timeoutImage;
	public GameObject stressGo, endUI, failUI, failUI2,failFx, reachFx;
	List<PointController> points = new List<PointController>();
	
	// Use this for initialization
	void Start () {
		timeoutImage.fillAmount=1;
	}
	void checkPoints () {
	}
	// Update is called once per frame
	void Update () {
		handleCamera();
		handleInputs();
	}
	void FixedUpdate () {
		if(failed || reached || tutorial){
			return;
		}
		// Drains by the step's share of timeout; for example timeout 30 at 0.02 second steps
		// empties in 1500 steps.
		timeoutImage.fillAmount-=Time.fixedDeltaTime/timeout;
		if(timeoutImage.fillAmount<=0){
			failed=true;
			failFx.SetActive(true);
			// Setting failed makes later steps return early, so this block runs once.
			Invoke("gameFail2", 2);
		}
		if(Vector3.Distance(transform.position, targetT.position)<1){
			reached=true;
			reachFx.SetActive(true);
			stressGo.SetActive(false);
			reachSfx.Play();
			Invoke("endGame", 2);
		}
	}
	/// <summary>
	/// Clears the outcome flags and refills the timer, so each level has the full timeout.
	/// </summary>
	public void reset () {
		reached=false;
		failed=false;
		timeoutImage.fillAmount=1;
	}
	void endGame () {
		print("end game");
		endUI.SetActive(true);
	}
	Vector3 getDirFrom (Vector3 _pos) {
		return _pos-transform.position ;
	}
	public void tutorialOff () {
		tutorial=false;
	}
	void handleInputs () {
		if(failed || reached || tutorial){
			return;
		}
		if (Input.GetMouseButtonDown (0)) {
			Vector3 tap = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay (tap);
			Debug.DrawRay(ray.origin, ray.direction, Color.red, 2);
			RaycastHit hitinfo = new RaycastHit ();
			if (Physics.Raycast (ray, out hitinfo,100,mask)) {
				if(hitinfo.collider!=null){
					GameObject marker = PoolManager.Fetch(touchFx, hitinfo.point+new Vector3(0,0.2f,0), Quaternion.identity);
					// The distraction is fetched only when a marker was available from its pool.
					if(marker != null){
						marker.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
						PoolManager.Fetch(playerDist, hitinfo.point, Quaternion.identity);
					}
				}
			}
		}
	}
	void handleCamera () {
		if(failed){
			return;
		}
		// The lerp factor is fixedDeltaTime*cameraSpeed per frame; for example 0.02*3 closes 6
		// percent of the gap each frame.
		cameraT.position = Vector3.Lerp(cameraT.position, transform.position, Time.fixedDeltaTime*cameraSpeed);
	}
	void OnDrawGizmos () {
	}
	void gameFail () {
		failUI.SetActive(true);
	}
	void gameFail2 () {
		failUI2.SetActive(true);
	}
	void OnCollisionEnter (Collision col) {
		if(col.gameObject.CompareTag("car")){

			crashSfx.Play();
			failed =true;
			failFx.SetActive(true);
			// A crash shows failUI after two seconds; running out of time shows failUI2 instead.
			Invoke("gameFail", 2);
		}
	}
}
