/*
 * Spawns cars from a randomly chosen pool prefab at this transform and hands each the shared path,
 * rescheduling itself after a random delay between frequency.x and frequency.y seconds.
 */
using UnityEngine;

public class CarMaker : MonoBehaviour {
	public PoolObject[] cars;
	public Transform dest;
	public PathMaker path;
	public Vector2 frequency = Vector2.up;
	public int maxCount;
	int count;
	// Use this for initialization
	void Start () {
		Invoke("makeCar", Random.Range(frequency.x, frequency.y));
	}
	
	public void makeCar () {
		// A maxCount of zero or less means no limit; once the limit is hit, nothing is
		// rescheduled, so spawning stops.
		if(maxCount>0 && count>=maxCount){
			return;
		}
		count++;
		
		GameObject co = PoolManager.Fetch(cars[Random.Range(0, cars.Length)], transform.position, Quaternion.identity);
		if(co !=null) {
			Vector3 spawn = transform.position;
			spawn.z += Random.Range(-transform.localScale.z/2, transform.localScale.z/2);
			
			co.GetComponent<CarController>().setPath(path);
		}
		Invoke("makeCar", Random.Range(frequency.x, frequency.y));
	}
	void OnDrawGizmos () {
		Gizmos.DrawWireCube(transform.position, transform.localScale);
	}
}
