// Stand-in for the Unity engine: sound, particles, animation, meshes, UI and the attributes the
// scripts use. Nothing is rendered or heard; each part keeps the state that the scripts read back.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// There are no clips: a sound plays for one second of game time.
	/// </summary>
	public class AudioSource : Behaviour {
		float until;
		public bool isPlaying => Time.time < until;
		public void Play() => until = Time.time + 1;
		public void Stop() => until = 0;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> values = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => values[name] = value;
		public bool GetBool(string name) => values.TryGetValue(name, out bool value) && value;
		public void SetTrigger(string name) => values[name] = true;
	}

	public class AnimationCurve {
	}

	public class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		/// <summary>
		/// A copy each way.
		/// </summary>
		public Vector3[] vertices {
			get => (Vector3[])verts.Clone();
			set => verts = (Vector3[])value.Clone();
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class LineRenderer : Component {
	}

	public class Sprite : Object {
	}

	public enum TextAnchor {
		MiddleLeft
	}

	public class HideInInspector : Attribute {
	}

	public class ContextMenu : Attribute {
		public ContextMenu(string itemName) {
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public TextAnchor alignment;
	}

	public class Image : Behaviour {
		float fill = 1;
		public float fillAmount {
			get => fill;
			set => fill = Mathf.Clamp(value, 0, 1);
		}
	}

	public class Slider : Behaviour {
		public float value;
	}
}

namespace UnityEngine.Events {
	public class UnityEvent {
		List<Action> calls = new List<Action>();
		public void AddListener(Action call) => calls.Add(call);
		public void Invoke() => calls.ForEach(call => call());
	}
}

namespace UnityEngine.Audio {
	public class AudioMixerGroup : Object {
	}

	public class AudioMixer : Object {
		Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) {
			values[name] = value;
			return true;
		}
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}
}
