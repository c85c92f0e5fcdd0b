// Stand-in for the Unity engine: the world, the frame loop, game time and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// The host's side, for the example and the tests: steps frames of 0.02 s game time.
	/// </summary>
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour target, string name, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static bool building, inFrame;
		static int frame;
		public static bool quit;

		/// <summary>
		/// One frame: Start, FixedUpdate, physics, Update, due invokes, OnGUI, then the input of the
		/// frame is cleared and a requested scene loads.
		/// </summary>
		public static void Step() {
			inFrame = true;
			Time.time = ++frame * Time.fixedDeltaTime;
			foreach (Component c in components()) {
				if (c.live && !c.started) {
					c.started = true;
					c.send("Start");
				}
			}
			each("FixedUpdate");
			Physics.step();
			each("Update");
			foreach (var i in invokes.ToArray()) {
				if (i.due <= Time.time + 0.001f && invokes.Remove(i) && !i.target.destroyed) {
					i.target.send(i.name);
				}
			}
			GUI.drawn.Clear();
			each("OnGUI");
			Input.endFrame();
			inFrame = false;
			SceneManagement.SceneManager.loadPending();
		}
		public static void Run(float seconds) {
			for (int n = (int)Math.Round(seconds / Time.fixedDeltaTime); n > 0; n--) {
				Step();
			}
		}

		/// <summary>
		/// Destroys every object and clears time, pending invokes and input.
		/// </summary>
		public static void Reset() {
			clear();
			frame = 0;
			Time.time = 0;
			quit = building = false;
			Input.endFrame();
			Input.keys.Clear();
			GUI.drawn.Clear();
		}
		internal static void clear() {
			foreach (GameObject go in objects) {
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			invokes.Clear();
			Physics.contacts.Clear();
		}
		internal static Component[] components() => objects.ToArray().SelectMany(go => go.components.ToArray()).ToArray();
		static void each(string message) {
			foreach (Component c in components()) {
				if (c.live) {
					c.send(message);
				}
			}
		}
		internal static void sync(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				c.sync();
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				sync(child.gameObject);
			}
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime => fixedDeltaTime;
		public static float fixedDeltaTime => 0.02f;
	}

	public static class Application {
		public static void Quit() => Engine.quit = true;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string active, pending;

		/// <summary>
		/// Stand-in only: names the code that builds a scene.
		/// </summary>
		public static void Register(string name, Action build) => scenes[name] = build;
		public static Scene GetActiveScene() => new Scene { name = active };

		/// <summary>
		/// Loads at the end of the running frame, or at once between frames.
		/// </summary>
		public static void LoadScene(string name) {
			pending = name;
			if (!Engine.inFrame) {
				loadPending();
			}
		}

		/// <summary>
		/// Builds the scene with Awake held back, then wakes each component on an active object in
		/// creation order.
		/// </summary>
		internal static void loadPending() {
			if (pending == null) {
				return;
			}
			active = pending;
			pending = null;
			Engine.clear();
			Engine.building = true;
			scenes[active]();
			Engine.building = false;
			foreach (Component c in Engine.components()) {
				c.sync();
			}
		}
	}
}
