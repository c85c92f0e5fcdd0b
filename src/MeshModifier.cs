/*
 * Animates a ripple in this object's mesh around centerT: each physics step, vertices within
 * radius of the centre on the XZ plane get a height from a sine wave moving outward as time grows,
 * and all others are flattened. Holding Space restarts the wave.
 */
using UnityEngine;
using System.Collections.Generic;


public class MeshModifier : MonoBehaviour {
	public AnimationCurve curve;
	Mesh mesh;
	public float time;
	public Transform centerT;
	public float power=4;
	public float speed =4;
	public float radius=2;
	List<int> waveVerts=new List<int>();
	public bool makeWave =true;
	
	// Use this for initialization
	void Start () {
		
		mesh = GetComponent<MeshFilter>().mesh;
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKey(KeyCode.Space)){
			makeWave= true;
			time = 0;
			waveVerts.Clear();
		}
	}
	
	void FixedUpdate () {
		if(makeWave){
			time += Time.fixedDeltaTime*speed;
			Vector3[] verts = mesh.vertices;
			// The vertices are local, so the centre is taken into the mesh's space.
			Vector3 center = transform.InverseTransformPoint(centerT.position);
			for(int i=0;i<verts.Length;i++){
				float dist = getDist(verts[i], center);
				if(dist < radius){
					if(!waveVerts.Contains(i))
						waveVerts.Add(i);
					float y = Mathf.Sin(-time+dist);
					// The envelope (d/r*power)*(1-d/r) is zero at the centre and the edge; for
					// example power 4 at d/r 0.5 gives 2*0.5, an amplitude of 1.
					verts[i].y = y*(dist/radius*power)*(1-(dist/radius))  ;
				}
				else{
					verts[i].y=0;
				}
			}
			mesh.vertices = verts;
		}
	}
	float getDist (Vector3 v1, Vector3 v2) {
		return Vector2.Distance(new Vector2(v1.x, v1.z), new Vector2(v2.x, v2.z));
	}
	void OnDrawGizmos () {
		Gizmos.DrawWireSphere(centerT.position, time);
		Gizmos.DrawWireSphere(centerT.position, radius);
	}
}
