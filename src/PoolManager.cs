/*
 * Keeps fixed-size object pools: each Pool instantiates maxCount inactive copies of its prefab
 * under a holder object, fetch activates the first unused copy at the given pose, and drawn
 * deactivates it again. PoolManager is the static entry point that creates the pools in Awake,
 * picks a pool by prefab and routes returns through each object's pool reference.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Pool {
	public string name ;
	public int id;
	public PoolObject poolObject;
	[HideInInspector]
	public List<PoolObject> cached=new List<PoolObject>();
	[HideInInspector]
	public List<PoolObject> used=new List<PoolObject>();
	public int maxCount;
	public int count;
	public void init (Transform _t) {
		GameObject go = new GameObject("pool_"+poolObject.gameObject.name+id.ToString());
		go.transform.SetParent(_t);
		for(int i=0;i<maxCount;i++){
			cached.Add(GameObject.Instantiate(poolObject.gameObject).GetComponent<PoolObject>());
			cached[i].transform.SetParent(go.transform);
			cached[i].gameObject.SetActive(false);
			// The back reference lets PoolManager.Drawn return an object without searching pools.
			cached[i].pool = this;
		}
		count=0;
	}
	public GameObject fetch(Vector3 _pos, Quaternion _rot){
		// count tracks copies in use, so a pool refuses further fetches until one is returned.
		if(count<maxCount){
			int index = cached.FindIndex(p => !p.used);
			if(index >=0){
				used.Add(cached[index]);
				cached[index].gameObject.SetActive(true);
				DestroyMe dm = cached[index].gameObject.GetComponent<DestroyMe>();
				if(dm!=null){
					dm.enabled=true;
				}
				cached[index].transform.position = _pos;
				cached[index].transform.rotation = _rot;
				cached[index].used=true;
				count++;
				return cached[index].gameObject;
			}
		}
		// Logs and returns null when every copy is out; callers check for null.
		Debug.LogWarning(name+" pool is out numbered ! \t count = "+ maxCount);
		return null;
	}
	public void drawn(PoolObject _po){
		// Returning an object that is not in use does nothing, so double returns cannot push count
		// below the real number in use.
		if(!_po.used)
			return;
		int index = cached.FindIndex(p => p==_po);
		if(index >=0 ){
			cached[index].used=false;
			cached[index].gameObject.SetActive(false);
			DestroyMe dm = cached[index].gameObject.GetComponent<DestroyMe>();
			if(dm!=null){
				dm.enabled=false;
			}
			used.Remove(cached[index]);
			count--;
		}
	}
}
public class PoolManager : MonoBehaviour {
	public static PoolManager inst;
	public List<Pool> pools=new List<Pool>();
	[ContextMenu ("get names")]
	void getNames(){
		for(int i=0;i<pools.Count;i++){
			pools[i].name = pools[i].poolObject.gameObject.name; 
		}
	}
	// Use this for initialization
	void Awake () {
		getInst();
		for(int i=0;i<pools.Count;i++){
			pools[i].id=i;
			pools[i].init(transform);
		}
	}
	static void getInst(){
		if(inst == null){
			inst = FindObjectOfType<PoolManager>();
		}
	}

	public static void AddToPool(PoolObject _po,int _maxCount){
		Pool pool = new Pool();
		pool.name = _po.gameObject.name;
		pool.poolObject = _po;
		pool.maxCount = _maxCount;
		// Uses inst without calling getInst, so the manager must already have been found, as its
		// own Awake does.
		pool.init(inst.transform);
		inst.pools.Add(pool);
	}
	public static GameObject Fetch(PoolObject _po,Vector3 _pos, Quaternion _rot){
		getInst();
		// Looks up the pool by prefab reference; with several pools for one prefab, the first
		// match is used.
		Pool pool = inst.pools.Find(p => p.poolObject == _po && !p.poolObject.used);
		if(pool !=null){
				
			GameObject go = pool.fetch(_pos, _rot);
	
			if(go !=null) {
				DestroyMe dm = go.GetComponent<DestroyMe>();
				if(dm !=null){
					dm.enabled=true;
				}
			}
			return go;
		}

		return null;
	}
	public static void Drawn(PoolObject _po){
		_po.pool.drawn(_po);
	}
	public static void DrawnAll(){
		getInst();
		for(int i=0;i<inst.pools.Count;i++){
			for(int j=0;j<inst.pools[i].maxCount;j++){
				// Relies on cached holding exactly maxCount entries, as init created them.
				Drawn(inst.pools[i].cached[j]);
			}
		}
	}
}
