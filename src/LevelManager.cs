/*
 * Holds the levels and runs them in order: at start every level's objects are switched off, then
 * the level at levelIndex places the player and target at its spawn points and switches its
 * objects on. nextLevel switches the current level off and advances only when a later level
 * exists.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Level {
	public string name;
	public bool isTutorial;
	public GameObject[] acts, deacts;
	public Transform spawnT, targetT;
	public bool isOn;
	public void toggleLevel (bool _toggle) {
		for(int i=0;i<acts.Length;i++){
			acts[i].SetActive(_toggle);
		}
		for(int i=0;i<deacts.Length;i++){
			// deacts are switched off in both directions, so turning a level off never re-enables
			// them.
			deacts[i].SetActive(false);
		}
	}
	public void startLevel(Transform player, Transform target){
		player.position =spawnT.position;
		target.position = targetT.position;
		toggleLevel(true);
	}
}
public class LevelManager : MonoBehaviour {
	public Transform playerT, targetT;
	public PlayerController player;
	public List<Level> levels = new List<Level>();
	/// <summary>
	/// Static, so its value is shared by every instance and outlives this object.
	/// </summary>
	public static int levelIndex;
	// Use this for initialization
	void Start () {
		for(int i=0;i<levels.Count;i++){
			levels[i].toggleLevel(false);
		}
		startLevel();
	}
	
	public void startLevel () {
		player.tutorial = levels[levelIndex].isTutorial;
		player.enabled=true;
		player.reset();
		levels[levelIndex].startLevel(playerT, targetT);
	}
	public void nextLevel () {
		print("next level");
		if(levelIndex +1 < levels.Count){
			player.reached = false;
			levels[levelIndex].toggleLevel(false);
			levelIndex++;
			startLevel();
		}
	}
	public void closeTutorial (GameObject go) {
		go.SetActive(false);
		player.tutorialOff();
	}
	// Update is called once per frame
	void Update () {
	}
}
