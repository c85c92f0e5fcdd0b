/*
 * Builds the "Game" scene entirely in code, registers it with SceneManager and loads it, then
 * plays the command-line arguments as input and time, printing one state line after each command.
 * The static fields player, levels, ui, tutorial and canvas are filled by build while LoadScene
 * runs, and press and state read them afterwards, so register and LoadScene must come before any
 * command. Random draws start from seed 1 before the scene is built. A bad command, a missing
 * operand or an unparsable number prints a usage line to stderr and returns 1; otherwise Main
 * returns 0.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene "Game" in code, as the editor would hold it, loads it on the
/// stand-in engine and plays the arguments, printing a state line after each.
/// </summary>
public static class Program {
	/// <summary>
	/// Layer numbers become masks as 1 &lt;&lt; layer: the player mask is 1 &lt;&lt; 9 = 512 and
	/// the ground mask is 1 &lt;&lt; 8 = 256.
	/// </summary>
	const int groundLayer = 8, playerLayer = 9;
	/// <summary>
	/// Set by build while the scene loads and read by press and state; they are null before
	/// LoadScene.
	/// </summary>
	public static PlayerController player;
	public static LevelManager levels;
	public static UIManager ui;
	public static TextAnim tutorial;
	/// <summary>
	/// Parent of every UI panel; state lists its active children in the order the panels were
	/// created.
	/// </summary>
	static Transform canvas;

	public static int Main (string[] args) {
		register();
		UnityEngine.Random.InitState(1);
		SceneManager.LoadScene("Game");
		// With no arguments the run is "wait 5": 250 frames of 0.02 s, which prints five state
		// lines.
		if(args.Length == 0){
			args = new string[]{"wait", "5"};
		}
		try {
			// Each operand is read with args[++i], so a command missing its operand throws
			// IndexOutOfRangeException, which the filter below turns into the usage message; the
			// loop also stops as soon as Application.Quit has set Engine.quit.
			for(int i=0;i<args.Length && !Engine.quit;i++){
				if(args[i] == "wait"){
					wait(number(args[++i]));
				}
				else if(args[i] == "tap"){
					// The click holds for exactly one frame: Step runs that frame and clears the
					// click at its end.
					Input.Click(new Vector3(number(args[++i]), number(args[++i]), 0));
					Engine.Step();
				}
				else if(args[i] == "space"){
					// Space is held for one frame and then released, so it reads as a single
					// press.
					Input.SetKey(KeyCode.Space, true);
					Engine.Step();
					Input.SetKey(KeyCode.Space, false);
				}
				else if(args[i] == "press"){
					press(args[++i]);
				}
				else {
					throw new System.ArgumentException("unknown " + args[i]);
				}
				// Once quit is set, "quit" is printed instead of the state and the loop ends.
				System.Console.WriteLine(Engine.quit ? "quit" : state());
			}
		}
		catch(System.Exception e) when (e is System.ArgumentException || e is System.IndexOutOfRangeException || e is System.FormatException){
			System.Console.Error.WriteLine(e.Message + "\nusage: [wait S | tap X Y | space | press next|again|restart|pause|main|back|mute|unmute|skip|coin|quit] ...");
			return 1;
		}
		return 0;
	}
	static float number (string text) {
		// Invariant culture makes "0.5" parse the same whatever the machine's locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// Prints a state line after each whole second, so that longer waits show what moves.
	/// </summary>
	static void wait (float seconds) {
		// Runs in one-second slices and prints after each slice except the last, which Main
		// prints. For example, wait 2.5 runs 1 s (print), 1 s (print) and 0.5 s, and Main adds the
		// third line.
		for(float left = seconds; left > 0; left -= 1){
			Engine.Run(System.Math.Min(1, left));
			if(left > 1){
				System.Console.WriteLine(state());
			}
		}
	}
	/// <summary>
	/// The buttons, each calling what its onClick would call in the scene.
	/// </summary>
	static void press (string button) {
		switch(button){
			// The end panel is hidden before the next level is started.
			case "next": ui.deactivateUI(player.endUI); levels.nextLevel(); break;
			case "again": ui.playAgain(); break;
			case "restart": ui.resetGame(); break;
			case "pause": ui.changeUIStat("pause"); break;
			case "main": ui.changeUIStat("main"); break;
			case "back": ui.popLastUI(); break;
			case "mute": ui.muteAudioes(); break;
			case "unmute": ui.unmuteAudioes(); break;
			case "skip": tutorial.skip(); break;
			case "coin": ui.popCointUI(); break;
			case "quit": ui.exitApp(); break;
			// An unknown button name ends the run through the usage path with exit code 1.
			default: throw new System.ArgumentException("unknown button " + button);
		}
	}
	static string state () {
		// Lists only panels whose own activeSelf is set, and shows the tutorial panel with the
		// text it currently displays.
		var panels = Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(t => t.gameObject.activeSelf)
			.Select(t => t == tutorial.transform ? "tutorial \"" + tutorial.GetComponent<Text>().text + "\"" : t.gameObject.name);
		// Finds the pool by the name it got from its prefab, and prints only the cars currently
		// taken from it, as (x,z) to one decimal.
		var cars = PoolManager.inst.pools.Find(p => p.name == "car").used.Select(c => string.Format(CultureInfo.InvariantCulture, "({0:0.0},{1:0.0})", c.transform.position.x, c.transform.position.z));
		// Level is printed 1-based, and timer is the fill amount of the timeout image, which is
		// clamped to 0..1.
		return string.Format(CultureInfo.InvariantCulture, "t={0:0.00} level={1} player={2} timer={3:0.000} reached={4} failed={5} cars=[{6}] panels=[{7}] fps=\"{8}\"",
			Time.time, LevelManager.levelIndex + 1, player.transform.position, player.timeoutImage.fillAmount, player.reached, player.failed,
			string.Join(" ", cars), string.Join(", ", panels), string.Join(" ", GUI.drawn));
	}

	public static void register () {
		SceneManager.Register("Game", build);
	}
	/// <summary>
	/// The position is in world space and is set before parenting. SetActive runs last, so an
	/// inactive object is never woken in between.
	/// </summary>
	static GameObject make (string name, Vector3 pos, Transform parent = null, bool active = true) {
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		go.transform.SetParent(parent);
		go.SetActive(active);
		return go;
	}
	static GameObject panel (string name) {
		return make(name, Vector3.zero, canvas, false);
	}
	/// <summary>
	/// An inactive object that a pool copies, returned to its pool after timeout seconds if
	/// timeout is above zero.
	/// </summary>
	static PoolObject prefab (string name, float timeout) {
		// Created inactive and unparented, so the template's own scripts never receive Awake or
		// OnEnable.
		GameObject go = make(name, Vector3.zero, null, false);
		if(timeout > 0){
			DestroyMe dm = go.AddComponent<DestroyMe>();
			dm.autoDestroy = true;
			dm.timeout = timeout;
		}
		return go.AddComponent<PoolObject>();
	}
	static void distraction (GameObject go, float magnetitude) {
		DistractionPoint dp = go.AddComponent<DistractionPoint>();
		dp.mask = 1 << playerLayer;
		dp.magnetitude = magnetitude;
		dp.radius = 3;
		dp.waveFx = make(go.name + "Wave", go.transform.position, go.transform, false);
		dp.sfx = go.AddComponent<AudioSource>();
	}
	static TextContent content (string text) {
		return new TextContent{ text = text, delay = 0.5f, action = new UnityEvent() };
	}

	static void build () {
		Vector3 spawn = new Vector3(0, 0, -8);
		GameObject ground = make("ground", new Vector3(0, -0.5f, 0));
		ground.layer = groundLayer;
		ground.AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
		GameObject rig = make("cameraRig", spawn);
		GameObject cam = make("mainCamera", spawn + Vector3.up * 20, rig.transform);
		cam.tag = "MainCamera";
		// Screen points map onto the rig's plane at 2 * 10 / 600 units per pixel. For example, tap
		// 430 300 aims 1 unit in +x from the camera, and tap 400 300 aims straight below it.
		cam.AddComponent<Camera>().orthographicSize = 10;
		GameObject target = make("target", new Vector3(0, 0, 8));
		target.AddComponent<FacingCamera>();

		// The tap marker returns to its pool after 1 s and the attractor after 3 s. The car gets
		// timeout 0, so it has no DestroyMe.
		PoolObject marker = prefab("tapMarker", 1);
		make("tapFx", Vector3.zero, marker.transform).AddComponent<ParticleSystem>();
		PoolObject attractor = prefab("attractor", 3);
		distraction(attractor.gameObject, 5);
		PoolObject car = prefab("car", 0);
		car.gameObject.tag = "car";
		car.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);
		CarController driver = car.gameObject.AddComponent<CarController>();
		driver.speed = 0.15f;
		driver.mask = 1 << playerLayer;
		driver.distraction = make("horn", Vector3.zero, car.transform, false);
		// The horn is an inactive child of the car with pull 1, against the attractor's 5.
		distraction(driver.distraction, 1);
		PoolManager pools = make("pools", Vector3.zero).AddComponent<PoolManager>();
		foreach(PoolObject po in new[]{marker, attractor, car}){
			// Each pool is named after its prefab, which is how state finds "car"; each pool has a
			// maxCount of 3.
			pools.pools.Add(new Pool{ name = po.gameObject.name, poolObject = po, maxCount = 3 });
		}

		PathMaker road = make("road", Vector3.zero).AddComponent<PathMaker>();
		road.path = new Path{ size = 0.5f };
		// Places three nodes at x = -9, 0 and 9, so GetChild(2) below is the node at x = 9.
		for(int x=-9;x<=9;x+=9){
			make("node", new Vector3(x, 0, 0), road.transform).AddComponent<PathNode>();
		}
		CarMaker maker = make("carMaker", new Vector3(-9, 0, 0)).AddComponent<CarMaker>();
		maker.cars = new[]{car};
		maker.path = road;
		maker.dest = road.transform.GetChild(2);
		maker.frequency = new Vector2(2, 4);

		// Layer 9 matches the 1 << playerLayer masks given to the distractions and to the car.
		GameObject body = make("player", spawn);
		body.tag = "Player";
		body.layer = playerLayer;
		body.AddComponent<SphereCollider>();
		Rigidbody rb = body.AddComponent<Rigidbody>();
		rb.drag = 2;
		body.AddComponent<DistractionController>().rb = rb;
		player = body.AddComponent<PlayerController>();
		player.targetT = target.transform;
		player.cameraT = rig.transform;
		player.mask = 1 << groundLayer;
		player.touchFx = marker;
		player.playerDist = attractor;
		player.crashSfx = body.AddComponent<AudioSource>();
		player.reachSfx = body.AddComponent<AudioSource>();
		// These children start inactive and follow the player's moves, because a child follows its
		// parent's position.
		player.stressGo = make("stress", spawn, body.transform, false);
		player.failFx = make("failFx", spawn, body.transform, false);
		player.reachFx = make("reachFx", spawn, body.transform, false);

		// Panels are made in this order under canvas, which fixes their order in the state line.
		canvas = make("canvas", Vector3.zero).transform;
		ui = canvas.gameObject.AddComponent<UIManager>();
		ui.mainUI = panel("main");
		ui.gameUI = panel("game");
		ui.dynamitUI = panel("dynamit");
		ui.pauseUI = panel("pause");
		ui.exitUI = panel("exit");
		ui.gameOverUI = panel("gameOver");
		ui.reviveUI = panel("revive");
		ui.tutorialUI = panel("tutorial");
		ui.popupUI = panel("popup");
		player.endUI = panel("end");
		// The fail panel is the same object as the game-over panel, so either name switches the
		// same panel.
		player.failUI = ui.gameOverUI;
		player.failUI2 = panel("timeUp");
		player.timeoutImage = make("timer", Vector3.zero, ui.gameUI.transform).AddComponent<Image>();
		// Built with typeof(RectTransform) instead of make, so that the transform can be cast to
		// RectTransform.
		ui.coinT = (RectTransform)new GameObject("coin", typeof(RectTransform)).transform;
		ui.coinT.SetParent(ui.gameUI.transform);
		ui.popupText = make("popupText", Vector3.zero, ui.popupUI.transform).AddComponent<Text>();
		ui.sfxUI = make("sfxSlider", Vector3.zero, ui.pauseUI.transform).AddComponent<Slider>();
		ui.musicUI = make("musicSlider", Vector3.zero, ui.pauseUI.transform).AddComponent<Slider>();
		ui.sfxMixer = new AudioMixer();
		// Both mixer volumes start at 0.
		ui.sfxMixer.SetFloat("sfxVolume", 0);
		ui.sfxMixer.SetFloat("musicVolume", 0);

		GameObject tutorialUI = ui.tutorialUI;
		tutorialUI.AddComponent<Text>();
		tutorial = tutorialUI.AddComponent<TextAnim>();
		tutorial.contents = new[]{ content("Tap the ground to call him."), content("Lead him to the flag in time.") };
		levels = make("levels", Vector3.zero).AddComponent<LevelManager>();
		tutorial.contents[0].action.AddListener(tutorial.nextText);
		tutorial.contents[1].action.AddListener(() => levels.closeTutorial(tutorialUI));
		levels.playerT = body.transform;
		levels.targetT = target.transform;
		levels.player = player;
		// Levels run in list order: the tutorial level activates the tutorial panel, and the
		// crossing level hides it and moves the spawn to (-6,0,-8) and the target to (6,0,8).
		levels.levels.Add(new Level{ name = "tutorial", isTutorial = true, acts = new[]{tutorialUI}, deacts = new GameObject[0],
			spawnT = make("spawn1", spawn).transform, targetT = make("target1", new Vector3(0, 0, 8)).transform });
		levels.levels.Add(new Level{ name = "crossing", acts = new GameObject[0], deacts = new[]{tutorialUI},
			spawnT = make("spawn2", new Vector3(-6, 0, -8)).transform, targetT = make("target2", new Vector3(6, 0, 8)).transform });

		GameObject water = make("water", Vector3.zero);
		Mesh mesh = new Mesh();
		// A 13 × 13 grid with 0.5 spacing: i % 13 is the column and i / 13 the row. For example, i
		// = 0 gives (-3,0,-3), i = 14 gives (-2.5,0,-2.5) and i = 168 gives (3,0,3).
		mesh.vertices = Enumerable.Range(0, 169).Select(i => new Vector3(i % 13 / 2f - 3, 0, i / 13 / 2f - 3)).ToArray();
		water.AddComponent<MeshFilter>().mesh = mesh;
		water.AddComponent<MeshModifier>().centerT = water.transform;
		// A thin trigger 40 units wide across z = -3, between the spawn at z = -8 and the target
		// at z = 8; it switches the player's stress object.
		GameObject street = make("streetTrigger", new Vector3(0, 0, -3));
		BoxCollider zone = street.AddComponent<BoxCollider>();
		zone.size = new Vector3(40, 1, 1);
		zone.isTrigger = true;
		street.AddComponent<ActivatorTrigger>().go = player.stressGo;
		// The game panel is the only panel switched on at startup.
		make("startup", Vector3.zero).AddComponent<ActivateGo>().go = ui.gameUI;
		make("fps", Vector3.zero).AddComponent<FPSDisplay>();
	}
}
