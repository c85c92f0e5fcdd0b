/*
 * Ends a pooled object's life timeout seconds after it is enabled, either by deactivating it or by
 * returning it to its pool.
 */
using UnityEngine;

public class DestroyMe : MonoBehaviour {
	public bool autoDestroy, autoDisable;
	public float timeout=0.5f;

	void OnEnable () {
		// Cancels a pending timer so re-enabling restarts it.
		if (IsInvoking("destroy")){
			CancelInvoke("destroy");
		}
		if(autoDestroy){
			if(timeout>0){
				Invoke("destroy", timeout);
			}
			else {
				destroy();
			}
		}
	}
	
	public void countDown (float _time) {
		timeout = _time;
		Invoke("destroy", timeout);
	}
	
	public void destroy () {
		if(autoDisable){
			gameObject.SetActive(false);
		}
		else{
			PoolManager.Drawn(GetComponent<PoolObject>());
		}
	}
}
