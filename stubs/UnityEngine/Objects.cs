// Stand-in for the Unity engine: objects, components, their hierarchy and the messages sent to scripts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// A destroyed object compares equal to null, as the scripts' "inst == null" expects.
		/// </summary>
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		public static T FindObjectOfType<T>() where T : Object {
			foreach (GameObject go in Engine.objects) {
				if (go.activeInHierarchy && go.GetComponent<T>() is T found) {
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Copies the whole hierarchy; fields that point into the original point at the copy.
		/// </summary>
		public static GameObject Instantiate(GameObject original) {
			var map = new Dictionary<Object, Object>();
			bool building = Engine.building;
			Engine.building = true;
			GameObject copy = original.copy(map);
			foreach (Object o in map.Values) {
				foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.GetValue(o) is Object target && map.TryGetValue(target, out Object to)) {
						f.SetValue(o, to);
					}
				}
			}
			Engine.building = building;
			Engine.sync(copy);
			return copy;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		/// <summary>
		/// Any string can be set as a tag here, whereas Unity throws when the tag is not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;

		/// <summary>
		/// A typeof(RectTransform) among the types makes the transform a RectTransform.
		/// </summary>
		public GameObject(string name, params Type[] types) {
			this.name = name;
			Engine.objects.Add(this);
			// Every type in the list other than RectTransform is ignored, whereas Unity adds a
			// component of each listed type.
			attach(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
		}
		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			activeSelf = value;
			Engine.sync(this);
		}
		public bool CompareTag(string tag) => this.tag == tag;
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			attach(component);
			component.sync();
			return component;
		}
		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T found) {
					return found;
				}
			}
			return default;
		}
		void attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}
		internal GameObject copy(Dictionary<Object, Object> map) {
			// The copy keeps the original's name, whereas Unity's Instantiate appends "(Clone)" to
			// it.
			GameObject go = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
			go.components.Clear();
			map[this] = go;
			foreach (Component c in components) {
				Component n = c.copy();
				go.attach(n);
				map[c] = n;
			}
			foreach (Transform child in transform.children) {
				child.gameObject.copy(map).transform.SetParent(go.transform);
			}
			return go;
		}
		internal void message(string name, object arg) {
			foreach (Component c in components.ToArray()) {
				c.send(name, arg);
			}
		}
	}

	public class Component : Object {
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool on = true, awoken, started, live;

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public bool CompareTag(string tag) => gameObject.CompareTag(tag);

		internal virtual Component copy() {
			// Every field is copied as it stands, private ones included, and lists and arrays stay
			// shared with the original; Unity's Instantiate copies serialized fields and gives the
			// copy its own collections.
			Component c = (Component)MemberwiseClone();
			c.awoken = c.started = c.live = false;
			return c;
		}

		/// <summary>
		/// Sends Awake once the object is active, then OnEnable or OnDisable when the component
		/// turns live or stops being live. Held back while a scene is built.
		/// </summary>
		internal void sync() {
			if (Engine.building || destroyed) {
				return;
			}
			bool active = gameObject.activeInHierarchy;
			if (active && !awoken) {
				awoken = true;
				send("Awake");
			}
			if (live != (active && on)) {
				live = active && on;
				send(live ? "OnEnable" : "OnDisable");
			}
		}

		/// <summary>
		/// Calls the script's method of that name, private or public, if it has one.
		/// </summary>
		internal void send(string name, object arg = null) {
			if (!methods.TryGetValue((GetType(), name), out MethodInfo m)) {
				m = methods[(GetType(), name)] = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
		}
	}

	public class Behaviour : Component {
		public bool enabled {
			get => on;
			set {
				on = value;
				sync();
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
		public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => ReferenceEquals(i.target, this) && i.name == methodName);
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this));
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.name == methodName);
		public static void print(object message) => Console.WriteLine(message);
	}

	/// <summary>
	/// Positions are world positions. A child follows its parent's moves; rotation and scale are
	/// not inherited.
	/// </summary>
	public class Transform : Component {
		Vector3 pos;
		internal List<Transform> children = new List<Transform>();
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get; private set; }
		public Vector3 position {
			get => pos;
			set {
				Vector3 move = value - pos;
				pos = value;
				foreach (Transform child in children) {
					child.position += move;
				}
			}
		}
		public Vector3 forward => rotation * Vector3.forward;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform p) {
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			Engine.sync(gameObject);
		}
		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 local = new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w) * (point - pos);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}
		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - pos);

		internal override Component copy() {
			Transform t = (Transform)base.copy();
			t.parent = null;
			t.children = new List<Transform>();
			return t;
		}
	}

	/// <summary>
	/// Adds nothing to Transform, whereas Unity's RectTransform has anchors, pivot and size.
	/// </summary>
	public class RectTransform : Transform {
	}
}
