// Stand-in for the Unity engine: input, the camera, the screen, immediate-mode labels and the console.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		Space
	}

	public static class Input {
		static bool click;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }

		/// <summary>
		/// Stand-in only: a click at that screen point during the next frame.
		/// </summary>
		public static void Click(Vector3 screenPos) {
			mousePosition = screenPos;
			click = true;
		}
		/// <summary>
		/// Stand-in only: holds or releases a key.
		/// </summary>
		public static void SetKey(KeyCode key, bool down) {
			if (down) {
				keys.Add(key);
			}
			else {
				keys.Remove(key);
			}
		}
		public static bool GetMouseButtonDown(int button) => button == 0 && click;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		internal static void endFrame() => click = false;
	}

	public static class Screen {
		public static int width = 800, height = 600;
	}

	/// <summary>
	/// Orthographic, looking straight down.
	/// </summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public static Camera main {
			get {
				foreach (GameObject go in Engine.objects) {
					if (go.activeInHierarchy && go.CompareTag("MainCamera") && go.GetComponent<Camera>() is Camera camera) {
						return camera;
					}
				}
				return null;
			}
		}
		public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position + new Vector3(p.x - Screen.width / 2f, 0, p.y - Screen.height / 2f) * (2 * orthographicSize / Screen.height), Vector3.down);
	}

	public class GUIStyle {
	}

	public static class GUI {
		/// <summary>
		/// Stand-in only: the texts of the last OnGUI pass.
		/// </summary>
		public static List<string> drawn = new List<string>();
		public static void Label(Rect position, string text, GUIStyle style) => drawn.Add(text);
	}

	public static class Debug {
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) {
		}
	}

	/// <summary>
	/// Editor drawing: draws nothing here.
	/// </summary>
	public static class Gizmos {
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) {
		}
		public static void DrawWireSphere(Vector3 center, float radius) {
		}
		public static void DrawWireCube(Vector3 center, Vector3 size) {
		}
	}
}
