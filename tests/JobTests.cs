/*
 * Runs each game feature end to end on the headless engine. game() clears the engine, seeds
 * Random, sets the first level and loads the "Game" scene, and play() adds one step and closes the
 * tutorial. Tests then move time on with Engine.Step or Engine.Run, give input through Input.Click
 * and Input.SetKey, and check state through the references Program holds to the player, the UI and
 * the level manager. Engine, LevelManager.levelIndex and PoolManager.inst are static and reset by
 * game(), so the assembly attribute runs the tests one at a time and no two of them share that
 * state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the example's scene "Game" as the game joins its parts.
/// </summary>
public class JobTests {
	/// <summary>
	/// Loads the scene from a clean world at the first level.
	/// </summary>
	internal static void game () {
		// Reset comes first so that no object from an earlier test is left. The fixed seed makes
		// any random draws repeat from run to run.
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		// The level index is static, so it is set here rather than kept from whatever the previous
		// test reached.
		LevelManager.levelIndex = 0;
		Program.register();
		SceneManager.LoadScene("Game");
	}
	/// <summary>
	/// Starts the level and closes its tutorial, so the timer runs and taps count.
	/// </summary>
	internal static void play () {
		game();
		// One step lets the level start and place the player before the tutorial is closed.
		Engine.Step();
		Program.levels.closeTutorial(Program.ui.tutorialUI);
	}
	internal static Pool pool (string name) {
		// List.Find gives null when no pool has that name.
		return PoolManager.inst.pools.Find(p => p.name == name);
	}
	/// <summary>
	/// A click 90 pixels above the screen's centre: 3 units ahead of the camera.
	/// </summary>
	internal static void tapAhead () {
		// With the player at z -8, this tap lands at z -5, as the tap test checks.
		Input.Click(new Vector3(400, 390, 0));
		// The click is only handled once a step runs.
		Engine.Step();
	}

	[Fact]
	public void levelStartPlacesPlayerAndTargetAndShowsTheTutorial () {
		game();
		Engine.Step();
		// Level 0 spawns the player 16 units short of the target, on the z axis.
		Assert.Equal(new Vector3(0, 0, -8), Program.player.transform.position);
		Assert.Equal(new Vector3(0, 0, 8), Program.player.targetT.position);
		Assert.True(Program.player.tutorial);
		Assert.True(Program.ui.tutorialUI.activeSelf);
	}

	[Fact]
	public void nextLevelStartsAtItsSpawnWithAFullTimer () {
		play();
		Engine.Run(3);
		// After three seconds the timer image has drained below 0.95.
		Assert.True(Program.player.timeoutImage.fillAmount < 0.95f);
		// The move to level 1 takes effect at once, with no step in between. It places the player
		// and target at new x offsets, refills the timer and leaves the tutorial off.
		Program.levels.nextLevel();
		Assert.Equal(new Vector3(-6, 0, -8), Program.player.transform.position);
		Assert.Equal(new Vector3(6, 0, 8), Program.player.targetT.position);
		Assert.Equal(1, Program.player.timeoutImage.fillAmount);
		Assert.False(Program.player.tutorial);
	}

	[Fact]
	public void tutorialTypesItsTextsThenCloses () {
		game();
		Text text = Program.ui.tutorialUI.GetComponent<Text>();
		Engine.Run(1);
		// One second types the 16 characters "Tap the ground t", so the text appears at about 16
		// characters a second.
		Assert.Equal("Tap the ground t", text.text);
		Engine.Run(2);
		Assert.StartsWith("Lead him", text.text);
		Engine.Run(2);
		// Five seconds from load both texts have been shown and the tutorial has closed itself.
		Assert.False(Program.ui.tutorialUI.activeSelf);
		Assert.False(Program.player.tutorial);
	}

	[Fact]
	public void tapDropsTheMarkerAndTheAttractorAtTheHitPoint () {
		play();
		tapAhead();
		GameObject marker = pool("tapMarker").used.Single().gameObject;
		// The marker sits 0.2 above the hit point, while the attractor sits on the hit point
		// itself.
		Assert.Equal(new Vector3(0, 0.2f, -5), marker.transform.position);
		Assert.True(marker.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(new Vector3(0, 0, -5), pool("attractor").used.Single().transform.position);
	}

	[Fact]
	public void attractorPullsThePlayerOnlyWithinItsRadius () {
		play();
		// A tap 150 pixels right of the centre drops an attractor too far from the player to pull
		// him, so he stays at his spawn.
		Input.Click(new Vector3(550, 300, 0));
		Engine.Run(0.5f);
		Assert.Equal(new Vector3(0, 0, -8), Program.player.transform.position);
		tapAhead();
		Engine.Run(1);
		// A tap 3 units ahead is within the attractor's radius, and in one second he moves more
		// than a unit toward it.
		Assert.True(Program.player.transform.position.z > -7);
		Assert.True(pool("attractor").used.Last().GetComponent<DistractionPoint>().waveFx.activeSelf);
	}

	[Fact]
	public void reachingTheTargetShowsTheEndPanelTwoSecondsLater () {
		play();
		// Half a unit short of the target at z 8 is close enough to count as reached on the next
		// step.
		Program.player.transform.position = new Vector3(0, 0, 7.5f);
		Engine.Step();
		Assert.True(Program.player.reached);
		Assert.False(Program.player.stressGo.activeSelf);
		// 1.9 seconds and then 0.2 more bracket the two-second delay before the end panel.
		Engine.Run(1.9f);
		Assert.False(Program.player.endUI.activeSelf);
		Engine.Run(0.2f);
		Assert.True(Program.player.endUI.activeSelf);
	}

	[Fact]
	public void timerRunningOutFails () {
		play();
		// 29.9 seconds and then 0.2 more bracket a 30-second timer.
		Engine.Run(29.9f);
		Assert.False(Program.player.failed);
		Engine.Run(0.2f);
		Assert.True(Program.player.failed);
		Engine.Run(2);
		Assert.True(Program.player.failUI2.activeSelf);
	}

	[Fact]
	public void carReachingThePlayerFailsAndShowsFailUiTwoSecondsLater () {
		play();
		PlayerController player = Program.player;
		// The origin lies on the road at z 0 where the cars drive. The 500-step cap makes the test
		// fail, rather than hang, if no car ever comes.
		player.transform.position = Vector3.zero;
		for(int i=0;i<500 && !player.failed;i++){
			Engine.Step();
		}
		Assert.True(player.failed);
		Assert.True(player.failFx.activeSelf);
		Assert.True(player.crashSfx.isPlaying);
		Engine.Run(1.9f);
		Assert.False(player.failUI.activeSelf);
		Engine.Run(0.2f);
		Assert.True(player.failUI.activeSelf);
	}

	[Fact]
	public void cameraRigFollowsThePlayer () {
		play();
		Program.player.transform.position = new Vector3(5, 0, -8);
		Engine.Run(2);
		// Two seconds lets the rig catch up to within 0.1 of the moved player. The main camera
		// then sits 20 units straight above the rig.
		Assert.True(Vector3.Distance(Program.player.cameraT.position, Program.player.transform.position) < 0.1f);
		Assert.Equal(Program.player.cameraT.position + Vector3.up * 20, Camera.main.transform.position);
	}

	[Fact]
	public void carsDriveTheRoadAndHonkNearThePlayer () {
		game();
		// By 4.1 seconds the first car has been fetched from the pool.
		Engine.Run(4.1f);
		Transform car = pool("car").used[0].transform;
		float x = car.position.x;
		Engine.Run(0.5f);
		// Cars drive toward +x along the road and stay at z 0.
		Assert.True(car.position.x > x);
		Assert.Equal(0, car.position.z);
		GameObject horn = car.GetComponent<CarController>().distraction;
		Assert.False(horn.activeSelf);
		// Placing the player 1 unit along and 2 units off the car brings him within horn range on
		// the next step.
		Program.player.transform.position = car.position + new Vector3(1, 0, -2);
		Engine.Step();
		Assert.True(horn.activeSelf);
	}

	[Fact]
	public void pathNoneClampsLoopGoesOnAtLoopNodeBounceTurns () {
		Engine.Reset();
		// This test needs no scene: it builds four path nodes at x 0, 1, 2 and 3.
		Transform nodes = new GameObject("path").transform;
		for(int i=0;i<4;i++){
			GameObject node = new GameObject("node");
			node.transform.position = new Vector3(i, 0, 0);
			node.transform.SetParent(nodes);
			node.AddComponent<PathNode>();
		}
		// None stops on the last index, 3. Loop goes from 3 back to the loop node, index 1. Bounce
		// turns at 3 and walks back 2, 1 before going on to 2.
		Assert.Equal(new[]{1, 2, 3, 3}, walk(Path.PathType.None, nodes, 4));
		Assert.Equal(new[]{1, 2, 3, 1}, walk(Path.PathType.Loop, nodes, 4));
		Assert.Equal(new[]{1, 2, 3, 2, 1, 2}, walk(Path.PathType.Bounce, nodes, 6));
	}
	static int[] walk (Path.PathType type, Transform nodes, int steps) {
		Path path = new Path{ type = type, loopNode = nodes.GetChild(1) };
		path.setNodes(nodes);
		int index = 0;
		// getNextNode advances the index through ref, and the sequence collects the index after
		// each call.
		return Enumerable.Range(0, steps).Select(i => { path.getNextNode(ref index); return index; }).ToArray();
	}

	[Fact]
	public void poolHandsOutActiveCopiesUpToMaxCount () {
		Engine.Reset();
		PoolObject prefab = null;
		// The builder runs on LoadScene and stores the prefab in the captured local for the
		// fetches below.
		SceneManager.Register("pool", () => {
			GameObject box = new GameObject("box");
			box.SetActive(false);
			prefab = box.AddComponent<PoolObject>();
			new GameObject("pools").AddComponent<PoolManager>().pools.Add(new Pool{ poolObject = prefab, maxCount = 2 });
		});
		SceneManager.LoadScene("pool");
		GameObject a = PoolManager.Fetch(prefab, new Vector3(1, 0, 0), Quaternion.identity);
		GameObject b = PoolManager.Fetch(prefab, new Vector3(2, 0, 0), Quaternion.identity);
		Assert.True(a.activeInHierarchy && b.activeInHierarchy && a != b && a != prefab.gameObject);
		Assert.Equal(new Vector3(2, 0, 0), b.transform.position);
		// A third fetch beyond maxCount 2 gives null instead of a new copy.
		Assert.Null(PoolManager.Fetch(prefab, Vector3.zero, Quaternion.identity));
		// Returning a copy deactivates it, and the next fetch hands that same copy out again.
		PoolManager.Drawn(a.GetComponent<PoolObject>());
		Assert.False(a.activeSelf);
		Assert.Same(a, PoolManager.Fetch(prefab, Vector3.zero, Quaternion.identity));
	}

	[Fact]
	public void pooledCopyUsedAgainTimesOutAfterItsWholeTimeout () {
		game();
		GameObject marker = PoolManager.Fetch(Program.player.touchFx, Vector3.zero, Quaternion.identity);
		// The copy is used for 0.5 seconds, returned, and then fetched again.
		Engine.Run(0.5f);
		PoolManager.Drawn(marker.GetComponent<PoolObject>());
		Assert.Same(marker, PoolManager.Fetch(Program.player.touchFx, Vector3.zero, Quaternion.identity));
		// Still active 0.9 seconds after the second fetch and gone by 1.1 seconds, so the timeout
		// starts over and does not carry the 0.5 seconds already used.
		Engine.Run(0.9f);
		Assert.True(marker.activeSelf);
		Engine.Run(0.2f);
		Assert.False(marker.activeSelf);
	}

	[Fact]
	public void countDownReturnsTheObjectOnlyAfterItsTime () {
		game();
		GameObject attractor = PoolManager.Fetch(Program.player.playerDist, Vector3.zero, Quaternion.identity);
		// Active at 0.4 seconds and returned by 0.6 seconds, so countDown(0.5) returns the object
		// only once its time is up.
		attractor.GetComponent<DestroyMe>().countDown(0.5f);
		Assert.True(attractor.activeSelf);
		Engine.Run(0.4f);
		Assert.True(attractor.activeSelf);
		Engine.Run(0.2f);
		Assert.False(attractor.activeSelf);
	}

	[Fact]
	public void popupGoesOnThePanelStackAndBackClosesIt () {
		game();
		UIManager ui = Program.ui;
		ui.changeUIStat("pause");
		// The popup goes on top of the pause panel, and popLastUI closes only the popup.
		ui.showPopup("Paused");
		Assert.True(ui.popupUI.activeSelf);
		Assert.Equal("Paused", ui.popupText.text);
		ui.popLastUI();
		Assert.False(ui.popupUI.activeSelf);
		Assert.True(ui.pauseUI.activeSelf);
	}

	[Fact]
	public void muteSilencesAndUnmuteRestoresTheSliderLevels () {
		game();
		UIManager ui = Program.ui;
		// The sliders are set to -10 and -20 and passed to the setters. Mute puts both mixer
		// values at -80, and unmute restores the slider levels.
		ui.sfxUI.value = -10;
		ui.setSfxVolume(ui.sfxUI);
		ui.musicUI.value = -20;
		ui.setMusicVolume(ui.musicUI);
		ui.muteAudioes();
		Assert.Equal((-80f, -80f), volumes(ui));
		ui.unmuteAudioes();
		Assert.Equal((-10f, -20f), volumes(ui));
	}
	static (float, float) volumes (UIManager ui) {
		// Both parameters are read from sfxMixer.
		ui.sfxMixer.GetFloat("sfxVolume", out float sfx);
		ui.sfxMixer.GetFloat("musicVolume", out float music);
		return (sfx, music);
	}

	[Fact]
	public void restartKeepsTheLevelPlayAgainGoesBackToTheFirstAndQuitEnds () {
		game();
		Engine.Step();
		Program.levels.nextLevel();
		PlayerController before = Program.player;
		// A reset rebuilds the scene, replacing the player but staying on level 1.
		Program.ui.resetGame();
		Engine.Step();
		// As in Unity, a destroyed object compares equal to null with ==, though the reference
		// itself is not null, so Assert.Null would not do here.
		Assert.True(before == null);
		Assert.Equal(new Vector3(-6, 0, -8), Program.player.transform.position);
		// playAgain returns to level 0, with the player at its spawn and the tutorial on again.
		Program.ui.playAgain();
		Engine.Step();
		Assert.Equal(new Vector3(0, 0, -8), Program.player.transform.position);
		Assert.True(Program.player.tutorial);
		Program.ui.exitApp();
		Assert.True(Engine.quit);
	}

	[Fact]
	public void coinPopsUpAndSettlesBack () {
		game();
		Program.ui.popCointUI();
		Engine.Run(0.1f);
		// 0.1 seconds in, the coin has grown past 1.5 times its size, and 1.1 seconds in it is
		// back at scale one.
		Assert.True(Program.ui.coinT.localScale.x > 1.5f);
		Engine.Run(1);
		Assert.Equal(Vector3.one, Program.ui.coinT.localScale);
	}

	[Fact]
	public void shakeAnimationIsSwitchedOn () {
		game();
		Animator anim = new GameObject("coinAnim").AddComponent<Animator>();
		Program.ui.playShakeAnim(anim);
		Assert.True(anim.GetBool("shake"));
	}

	[Fact]
	public void waterWavesNearItsCentreAndSpaceRestartsTheWave () {
		game();
		MeshModifier water = UnityEngine.Object.FindObjectOfType<MeshModifier>();
		// After half a second some vertices have moved off y 0 while vertex 0 stays flat. One step
		// with Space held sets the wave's time back to 0.
		water.transform.position = new Vector3(20, 0, 0);
		Engine.Run(0.5f);
		Vector3[] verts = water.GetComponent<MeshFilter>().mesh.vertices;
		Assert.Contains(verts, v => v.y != 0);
		Assert.Equal(0, verts[0].y);
		Input.SetKey(KeyCode.Space, true);
		Engine.Step();
		Input.SetKey(KeyCode.Space, false);
		Assert.Equal(0, water.time);
	}

	[Fact]
	public void targetFacesTheCamera () {
		game();
		Engine.Step();
		Transform target = Program.player.targetT;
		Vector3 toCamera = (Camera.main.transform.position - target.position).normalized;
		// The target's forward must match the direction to the camera to within 0.001.
		Assert.True(Vector3.Distance(toCamera, target.forward) < 0.001f);
	}

	[Fact]
	public void startupShowsTheGameUiAndTheStreetTriggerStressesThePlayer () {
		game();
		Assert.True(Program.ui.gameUI.activeSelf);
		Engine.Step();
		// The street trigger is off at the spawn at z -8 and on at z -3.
		Assert.False(Program.player.stressGo.activeSelf);
		Program.player.transform.position = new Vector3(0, 0, -3);
		Engine.Step();
		Assert.True(Program.player.stressGo.activeSelf);
	}

	[Fact]
	public void fpsDisplayShowsFrameTimeAndRate () {
		game();
		Engine.Run(2);
		// A 20 ms frame gives 1000 / 20 = 50 fps, and GUI.drawn must hold exactly this one string.
		Assert.Equal("20.0 ms (50 fps)", Assert.Single(GUI.drawn));
	}
}
