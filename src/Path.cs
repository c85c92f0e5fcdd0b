/*
 * Describes a route through PathNode positions and steps an index along it by type: Loop wraps
 * past the end to the loop node, Bounce reverses direction, and None stops at the last node. dir,
 * lastDir and lastIndex live on the Path, so callers sharing one Path share that state.
 */
using UnityEngine;

[System.Serializable]
public class Path {
	public enum PathType{None, Loop, Bounce}
	public PathType type;
	public Transform loopNode;
	public float size;
	public PathNode[] nodes;
	[HideInInspector]
	public int lastIndex;
	int loopNodeIndex;
	[HideInInspector]
	public int dir=1;
	[HideInInspector]
	public int lastDir=1;
	
	public void setNodes (Transform _t) {
		nodes = new PathNode[_t.childCount];
		for(int i=0;i<_t.childCount;i++){
			nodes[i] = _t.GetChild(i).GetComponent<PathNode>();
			if(loopNode != null){
				// Matches the loop node by position, using the pos each node cached in its Awake.
				if(nodes[i].pos == loopNode.position ){
					loopNodeIndex = i;
				}
			}
		}
	}
	public Vector3 getCurrentNode (int _index) {
		if(_index >= nodes.Length){
			return Vector3.zero;
		}
		return nodes[_index].pos;
	}
	public bool isLastNode (int _index) {
		return _index >= nodes.Length-1;
	}
	public bool isLoopNodeOnReturn (int _index) {
		return loopNode != null && nodes[_index].pos == loopNode.position && dir<0;
	}
	public bool isLoopNode (int _index) {
		try {
			return loopNode != null && nodes[_index].pos == loopNode.position;
		}
		catch (System.Exception e){
			Debug.LogError("isloopnode error "+loopNode+":"+nodes.Length+":"+_index+"\n"+e.Message);
		}
		return false;
	}
	/// <summary>
	/// Bounce flips at the last node, and at loopNode when coming back, so the return leg turns
	/// there instead of at index 0. Without a loopNode it turns at index 0.
	/// </summary>
	int getDir(int _index){
		lastDir = dir;
		if(type == PathType.Bounce){
			if(isLastNode(_index) || isLoopNodeOnReturn(_index) || (_index == 0 && dir < 0)){
				dir = -dir;
			}
		}
		return dir;
	}
	public Vector3 getNextNode (ref int _index) {
		lastIndex = _index;
		_index += getDir(_index);
		if(type == PathType.Loop){
			// With 4 nodes, stepping on from index 3 gives 4, which wraps to the loop node's
			// index, or to 0 when none was matched.
			if(_index >= nodes.Length){
				_index = loopNodeIndex;
			}
		}
		else if (type == PathType.Bounce){
			_index = (int) Mathf.PingPong(_index, nodes.Length);
		}
		else{
			// None clamps, so after the last node it keeps returning the last node.
			_index = Mathf.Clamp(_index,0,nodes.Length-1);
		}
		return nodes[_index].pos;
	}
}
