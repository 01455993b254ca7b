// Stand-in for the Unity engine's player loop: scenes, frames, messages, invokes, coroutines, triggers and host input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The host's side of the engine: example/ and the tests register scenes built in code, load them,
	/// step frames and feed input through it.
	/// </summary>
	public static class Engine
	{
		class Invocation { public MonoBehaviour target; public string method; public float time; public float repeat; }
		class Routine { public MonoBehaviour owner; public IEnumerator body; public string name; public int notBefore; public float resumeTime; public Coroutine waitFor; public Coroutine handle; }

		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<string> sceneOrder = new List<string>();
		static List<GameObject> objects = new List<GameObject>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<Routine> routines = new List<Routine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static bool building;
		static string pendingScene;
		static int pendingFrame;
		static AsyncOperation pendingOperation;

		internal static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		static List<Event> nextEvents = new List<Event>();
		internal static string pendingGuiTap;
		internal static List<string> guiDrawing = new List<string>();

		/// <summary>Where every stand-in prints; tests may capture it.</summary>
		public static Action<string> Output = Console.WriteLine;
		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static string CurrentScene { get; private set; }
		/// <summary>Exceptions thrown by scripts: logged, and the frame goes on, as in the engine.</summary>
		public static List<Exception> Errors = new List<Exception>();
		/// <summary>What OnGUI drew in the last frame, a line a Label, "[text]" a Button.</summary>
		public static List<string> GuiLines = new List<string>();

		public static void Print(string text) { Output(text); }

		/// <summary>
		/// A fresh world for a test: no objects, no scenes, time at zero, prefs in memory and empty.
		/// </summary>
		public static void Reset()
		{
			DropScene();
			scenes.Clear();
			sceneOrder.Clear();
			keysHeld.Clear(); keysDown.Clear(); keysUp.Clear(); nextDown.Clear(); nextUp.Clear(); nextEvents.Clear();
			pendingGuiTap = null;
			pendingScene = null;
			GuiLines.Clear();
			Errors.Clear();
			FrameCount = 0;
			Time.time = 0;
			QuitRequested = false;
			CurrentScene = null;
			PlayerPrefs.Open(null);
			Random.seed = 0;
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
			if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
		}

		public static IEnumerable<GameObject> LiveObjects { get { return objects.Where(go => go.activeInHierarchy).ToList(); } }

		/// <summary>The first live object of that name, or null.</summary>
		public static GameObject Find(string name) { return objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy); }

		/// <summary>
		/// Drops the old scene, builds the new one (no Awake while building), then wakes every live object.
		/// </summary>
		public static void LoadScene(string name)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene registered as " + name);
			DropScene();
			CurrentScene = name;
			building = true;
			try {
				scenes[name]();
			} finally {
				building = false;
			}
			foreach (GameObject go in objects.ToList()) {
				if (go.activeInHierarchy) Wake(go);
			}
		}

		static void DropScene()
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			invokes.Clear();
			routines.Clear();
			touching.Clear();
		}

		internal static AsyncOperation LoadLevelAsync(string name)
		{
			pendingScene = name;
			// A load takes a second of frames, so the loading screen can animate.
			pendingFrame = FrameCount + 60;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		// Input from the host, seen by the next frame.
		public static void PressKey(KeyCode key) { nextDown.Add(key); }
		public static void ReleaseKey(KeyCode key) { nextUp.Add(key); }
		public static void MouseDown(float x, float y) { nextEvents.Add(new Event { type = EventType.mouseDown, mousePosition = new Vector2(x, y) }); }
		public static void MouseUp(float x, float y) { nextEvents.Add(new Event { type = EventType.mouseUp, mousePosition = new Vector2(x, y) }); }
		/// <summary>Clicks the GUILayout button showing that text in the next OnGUI pass.</summary>
		public static void TapGui(string text) { pendingGuiTap = text; }

		public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

		/// <summary>
		/// Time here moves only by stepped frames, counted at 60 to the second, so Wait(0.5f) runs
		/// Step(30) at once instead of waiting on a real clock; a Wait shorter than half a frame,
		/// such as 0.005 seconds, rounds to zero frames.
		/// </summary>
		public static void Wait(float seconds) { Step((int)Math.Round(seconds * 60)); }

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) StepFrame();
		}

		static void StepFrame()
		{
			FrameCount++;
			Time.time += Time.deltaTime;
			keysDown = nextDown; keysUp = nextUp;
			nextDown = new HashSet<KeyCode>(); nextUp = new HashSet<KeyCode>();
			foreach (KeyCode k in keysDown) keysHeld.Add(k);
			foreach (KeyCode k in keysUp) keysHeld.Remove(k);
			List<Event> events = nextEvents;
			nextEvents = new List<Event>();

			if (pendingScene != null && FrameCount >= pendingFrame) {
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
				pendingOperation.isDone = true;
				// The level number passed is the scene's place in the order of registration,
				// standing in for the build index Unity gives OnLevelWasLoaded.
				Broadcast("OnLevelWasLoaded", sceneOrder.IndexOf(name));
			}

			// Start once before the first Update, also for objects that Start itself brings to life;
			// children start before their parents.
			for (int pass = 0; pass < 10; pass++) {
				List<MonoBehaviour> starting = new List<MonoBehaviour>();
				foreach (GameObject root in objects.Where(go => go.transform.parent == null).ToList()) ChildrenFirst(root, starting);
				if (starting.Count == 0) break;
				foreach (MonoBehaviour b in starting) {
					if (b.started || !b.enabled || !b.gameObject.activeInHierarchy) continue;
					b.started = true;
					Call(b, "Start");
				}
			}

			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
			}

			RunInvokes();
			RunCoroutines();
			RunTriggers();

			guiDrawing = new List<string>();
			events.Add(new Event { type = EventType.Repaint });
			foreach (Event e in events) {
				Event.current = e;
				foreach (MonoBehaviour b in Behaviours()) {
					if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnGUI");
				}
			}
			Event.current = null;
			pendingGuiTap = null;
			GuiLines = guiDrawing;
		}

		static void ChildrenFirst(GameObject go, List<MonoBehaviour> starting)
		{
			if (!go.activeInHierarchy) return;
			foreach (Transform child in go.transform.children) ChildrenFirst(child.gameObject, starting);
			foreach (Component c in go.components) {
				if (c is MonoBehaviour && c.awoken && !c.started && ((MonoBehaviour)c).enabled) starting.Add((MonoBehaviour)c);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		static void Broadcast(string message, object value)
		{
			foreach (MonoBehaviour b in Behaviours()) Call(b, message, value);
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			if (!building && c.gameObject.activeInHierarchy && !c.gameObject.destroyed) WakeComponent(c);
		}

		/// <summary>
		/// Awake (first time only) then OnEnable for every component of the object and its live children.
		/// </summary>
		static void Wake(GameObject go)
		{
			if (building || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) {
				if (go.activeInHierarchy) WakeComponent(c);
			}
			foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
		}

		static void WakeComponent(Component c)
		{
			if (!c.awoken) {
				c.awoken = true;
				Call(c, "Awake");
			}
			if (c is Behaviour && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void LiveChanged(GameObject go, bool wasLive)
		{
			bool live = go.activeInHierarchy;
			if (live == wasLive || building) return;
			if (live) {
				Wake(go);
			} else {
				Sleep(go);
			}
		}

		static void Sleep(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) {
				if (c is Behaviour && c.awoken && ((Behaviour)c).enabled) Call(c, "OnDisable");
				if (c is MonoBehaviour) routines.RemoveAll(r => r.owner == c);
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) Sleep(child.gameObject);
			}
		}

		/// <summary>
		/// Calls a method by name, private or not, looking through base classes; a one-parameter method is
		/// preferred when the argument fits it, else a method without parameters.
		/// </summary>
		internal static object Call(Component c, string name, object value = null)
		{
			MethodInfo[] found = Methods(c.GetType(), name);
			if (found.Length == 0) return null;
			MethodInfo chosen = null;
			foreach (MethodInfo m in found) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) { chosen = m; break; }
			}
			if (chosen == null) chosen = found.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (chosen == null) chosen = found.FirstOrDefault(m => m.GetParameters().Length == 1 && value == null && !m.GetParameters()[0].ParameterType.IsValueType);
			if (chosen == null) return null;
			try {
				return chosen.Invoke(c, chosen.GetParameters().Length == 1 ? new object[] { value } : null);
			} catch (TargetInvocationException e) {
				Exception inner = e.InnerException ?? e;
				Errors.Add(inner);
				Print("Exception in " + c.GetType().Name + "." + name + ": " + inner);
				return null;
			}
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (methods.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// An override is already reached through the most derived declaration.
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Any(k => k.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
				}
			}
			found = list.ToArray();
			methods[(type, name)] = found;
			return found;
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Any(i => i.target == target && i.method == method);
		}

		/// <summary>
		/// An Invoke fires even when its object was deactivated meanwhile.
		/// </summary>
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray()) {
				if (!invokes.Contains(i) || Time.time + 1e-4f < i.time || i.target.destroyed) continue;
				if (i.repeat > 0) {
					i.time += i.repeat;
				} else {
					invokes.Remove(i);
				}
				Call(i.target, i.method);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			if (body == null || !owner.gameObject.activeInHierarchy) return null;
			Routine r = new Routine { owner = owner, body = body, name = name, handle = new Coroutine() };
			routines.Add(r);
			Advance(r);
			return r.handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator body = null)
		{
			foreach (Routine r in routines.Where(r => r.owner == owner && (name == null || r.name == name) && (body == null || r.body == body)).ToList()) {
				routines.Remove(r);
				r.handle.done = true;
			}
		}

		static void RunCoroutines()
		{
			foreach (Routine r in routines.ToArray()) {
				if (!routines.Contains(r) || r.notBefore > FrameCount || Time.time + 1e-4f < r.resumeTime) continue;
				if (r.waitFor != null && !r.waitFor.done) continue;
				Advance(r);
			}
		}

		static void Advance(Routine r)
		{
			bool more;
			try {
				more = r.body.MoveNext();
			} catch (Exception e) {
				Errors.Add(e);
				Print("Exception in coroutine of " + r.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more) {
				routines.Remove(r);
				r.handle.done = true;
				return;
			}
			object current = r.body.Current;
			r.waitFor = current as Coroutine;
			r.resumeTime = current is WaitForSeconds ? Time.time + ((WaitForSeconds)current).seconds : 0;
			// Resumes in the next frame's coroutine step.
			r.notBefore = FrameCount + 1;
		}

		/// <summary>
		/// Every pair of live colliders whose boxes overlap in x and y; a pair that parts gets
		/// OnTriggerExit, a pair whose object is gone is dropped silently.
		/// </summary>
		static void RunTriggers()
		{
			List<Collider> live = new List<Collider>();
			foreach (GameObject go in objects) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					if (c is Collider && ((Collider)c).enabled) live.Add((Collider)c);
				}
			}
			// Unlike Unity, trigger messages need no Rigidbody and no isTrigger flag: any two
			// enabled, live colliders whose boxes overlap get OnTriggerEnter, and the z axis is
			// ignored entirely.
			List<(Collider c, Bounds b)> boxes = live.Select(c => (c, c.bounds)).OrderBy(p => p.Item2.min.x).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++) {
				// The boxes are sorted by left edge, so the inner loop stops at the first box
				// starting at or past this box's right edge; edges that only touch, such as max.x
				// 2 against min.x 2, do not count as overlap.
				for (int j = i + 1; j < boxes.Count && boxes[j].b.min.x < boxes[i].b.max.x; j++) {
					Bounds a = boxes[i].b, b = boxes[j].b;
					if (a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y) {
						now.Add(Key(boxes[i].c, boxes[j].c));
					}
				}
			}
			foreach ((Collider, Collider) pair in touching) {
				if (!now.Contains(pair) && Live(pair.Item1) && Live(pair.Item2)) {
					pair.Item1.gameObject.SendMessage("OnTriggerExit", pair.Item2);
					pair.Item2.gameObject.SendMessage("OnTriggerExit", pair.Item1);
				}
			}
			foreach ((Collider, Collider) pair in now) {
				if (!touching.Contains(pair) && Live(pair.Item1) && Live(pair.Item2)) {
					pair.Item1.gameObject.SendMessage("OnTriggerEnter", pair.Item2);
					pair.Item2.gameObject.SendMessage("OnTriggerEnter", pair.Item1);
				}
			}
			touching = now;
		}

		static bool Live(Collider c) { return c.gameObject.activeInHierarchy && c.enabled; }

		static (Collider, Collider) Key(Collider a, Collider b)
		{
			return a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
		}

		/// <summary>
		/// Not a cast ray: the test is only whether the origin point lies inside some enabled
		/// collider's x-y box, with no direction or length, where Unity's Physics.Raycast follows a
		/// ray.
		/// </summary>
		internal static bool Raycast(Vector3 origin)
		{
			foreach (GameObject go in objects) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					Collider col = c as Collider;
					if (col == null || !col.enabled) continue;
					Bounds b = col.bounds;
					if (origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies the object, its children and their components; fields that pointed inside the copied
		/// tree point to the copies. Public and [SerializeField] fields are copied, the rest start anew.
		/// </summary>
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList()) {
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy) Wake(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, false) { tag = source.tag, active = source.active };
			objects.Add(copy);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1)) {
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null) return map.ContainsKey(o) ? map[o] : o;
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// Other values, including instances of plain serializable classes, are handed over as
			// the same reference, so the copy shares them with the original; Unity would give the
			// clone its own copies.
			return value;
		}

		internal static void Destroy(Object obj)
		{
			// Removal happens at once, mid-frame, while Unity's Destroy waits until the end of the
			// current frame, so the object is already gone for code later in the same Update.
			if (obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				if (go.activeInHierarchy) Sleep(go);
				foreach (GameObject g in go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject)) {
					g.destroyed = true;
					objects.Remove(g);
					invokes.RemoveAll(i => i.target.gameObject == g);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			} else {
				Component c = (Component)obj;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour) {
					routines.RemoveAll(r => r.owner == c);
					invokes.RemoveAll(i => i.target == c);
				}
			}
		}
	}
}
