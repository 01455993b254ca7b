// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Live objects only; the array has the asked element type, so `as Player[]` works.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.LiveObjects) {
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		/// <summary>
		/// Gives the bare name, unlike Unity, whose ToString adds the type in parentheses after the
		/// name.
		/// </summary>
		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		string objectName;

		/// <summary>
		/// Any string is taken as a tag here, unlike Unity, which throws when a tag that is not
		/// defined in the project's tag list is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true) { }
		public GameObject() : this("New Game Object") { }

		internal GameObject(string name, bool register)
		{
			objectName = name;
			components.Add(new Transform { gameObject = this });
			if (register) Engine.Register(this);
		}

		public override string name { get { return objectName; } set { objectName = value; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool wasLive = activeInHierarchy;
			active = value;
			Engine.LiveChanged(this, wasLive);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public T[] GetComponents<T>() where T : class { return components.FindAll(c => c is T).ConvertAll(c => c as T).ToArray(); }

		public T GetComponentInChildren<T>() where T : class
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// Self included, depth first; only live objects unless includeInactive.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : class
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) {
				if (c is T) found.Add(c as T);
			}
			foreach (Transform child in go.transform.children) {
				Collect(child.gameObject, includeInactive, found);
			}
		}

		/// <summary>
		/// Calls the method of that name, private or not, on every script of a live object; a method
		/// without parameters is called even when an argument is given.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) Engine.Call(c, methodName, value);
			}
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.LiveObjects) {
				if (go.tag == tag) found.Add(go);
			}
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && awoken) {
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		/// <summary>
		/// Runs to the first yield at once; refused on an object that is not live.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName), methodName);
		}
		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, value), methodName);
		}
		/// <summary>
		/// Stops only coroutines that were started by that name.
		/// </summary>
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, null, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		[SerializeField] internal Vector3 localPos;
		[SerializeField] internal Vector3 scale = Vector3.one;
		[SerializeField] internal Vector3 euler;

		public Transform parent {
			get { return parentTransform; }
			set {
				// The world position is kept.
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				// Only the position survives reparenting: local scale and angles are left as they
				// were, so world scale and rotation change with the new parent, unlike Unity,
				// which keeps world position, rotation and scale.
				position = world;
			}
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		/// <summary>
		/// Multiplies scales axis by axis and ignores rotation, unlike Unity, whose lossyScale
		/// takes parent rotation into account.
		/// </summary>
		public Vector3 lossyScale { get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); } }

		public Vector3 position {
			// Parent rotation is ignored and the local offset is only scaled. For example, a
			// parent at (10,0,0) with scale 2 and a local (1,1,0) give (12,2,0) whatever the
			// parent's angles, whereas Unity also rotates the offset.
			get { return parentTransform == null ? localPos : parentTransform.position + Vector3.Scale(localPos, parentTransform.lossyScale); }
			set {
				if (parentTransform == null) {
					localPos = value;
					return;
				}
				Vector3 offset = value - parentTransform.position;
				Vector3 s = parentTransform.lossyScale;
				// A zero parent scale (an anchor shrunk away) keeps the offset unscaled.
				localPos = new Vector3(s.x != 0 ? offset.x / s.x : offset.x, s.y != 0 ? offset.y / s.y : offset.y, s.z != 0 ? offset.z / s.z : offset.z);
			}
		}

		public Vector3 localEulerAngles { get { return euler; } set { euler = value; } }
		public Vector3 eulerAngles {
			// Angles are added axis by axis, unlike Unity, which composes the rotations. The two
			// agree only when parent and child turn about one shared axis. The sum is also not
			// wrapped into 0–360 as Unity's eulerAngles are: 200 plus 200 gives 400 here.
			get { return parentTransform == null ? euler : parentTransform.eulerAngles + euler; }
			set { euler = parentTransform == null ? value : value - parentTransform.eulerAngles; }
		}
		public Quaternion localRotation { get { return Quaternion.Euler(euler.x, euler.y, euler.z); } set { euler = value.eulerAngles; } }
		public Quaternion rotation {
			get { Vector3 e = eulerAngles; return Quaternion.Euler(e.x, e.y, e.z); }
			set { eulerAngles = value.eulerAngles; }
		}

		/// <summary>
		/// Moves along world axes, unlike Unity, whose Translate without a Space argument moves
		/// along the object's own rotated axes.
		/// </summary>
		public void Translate(float x, float y, float z) { position = position + new Vector3(x, y, z); }
		public void Translate(Vector3 translation) { position = position + translation; }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform FindChild(string childName)
		{
			foreach (Transform child in children) {
				if (child.name == childName) return child;
			}
			return null;
		}
	}
}
