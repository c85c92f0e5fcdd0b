/*
 * Builds its Path from this object's children on Awake and, in the editor, draws it: green
 * segments, a closing line to the loop node for Loop paths, and spheres of path.size, blue at the
 * loop node and red at the last node.
 */
using UnityEngine;

public class PathMaker : MonoBehaviour {
	public Path path;

	void Awake () {
		path.setNodes(transform);
	}
	void OnDrawGizmos(){
		// Rebuilds when the child count grows or a node has gone missing.
		if(path.nodes.Length < transform.childCount){
			path.setNodes(transform);
		}
		for(int i=0;i<path.nodes.Length;i++){
			int next = (int)Mathf.Repeat(i+1, path.nodes.Length);
			if(path.nodes[i]==null || path.nodes[next]==null){
				path.setNodes(transform);
			}
			Gizmos.color = Color.green;
			Vector3 current = path.nodes[i].pos;
			Vector3 nextPos = path.nodes[next].pos;
			
			if(i == path.nodes.Length-1){
				if(path.type == Path.PathType.Loop){
					Gizmos.DrawLine(current, path.loopNode.position);
				}
			}
			else{
				Gizmos.DrawLine(current, nextPos);
			}
			if( path.loopNode != null){
				if(path.nodes[i].pos == path.loopNode.position){
					Gizmos.color= Color.blue ;
				}
			}
			if(path.isLastNode(i)){
					Gizmos.color= Color.red ;
				}
			Gizmos.DrawWireSphere(current, path.size);
		}
	}
}
