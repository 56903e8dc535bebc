// Stand-in for the Unity engine's player loop: scenes and prefabs registered by the host program,
// frames in fixed steps (Start, FixedUpdate with a plain 2D physics step, Update, animator events,
// coroutines, destruction), object copies for Instantiate and touches fed by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FixedStep = 0.02f;
		internal static readonly List<GameObject> Live = new List<GameObject>();
		internal static bool BuildingPrefab;
		static int deferAwake, frame;
		static double now;
		static bool inFrame;
		static string pendingScene;
		static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Touch> touches = new List<Touch>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>Logs an exception a script has thrown, as the engine does.</summary>
		internal static void Fail(Exception e) => Debug.LogError(e);
		internal static double Now => now;
		public static string ActiveScene { get; private set; }
		public static int ActiveSceneIndex => scenes.FindIndex(s => s.name == ActiveScene);
		public static IEnumerable<GameObject> Objects => Live.Where(g => !g.destroyed).ToArray();

		/// <summary>Registers a scene builder; the order of registration gives the build index.</summary>
		public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
		/// <summary>Registers a prefab under a Resources path; it is built on its first load.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build) => prefabBuilders[path] = build;

		internal static GameObject Prefab(string path)
		{
			if(prefabs.TryGetValue(path, out GameObject p)) return p;
			if(!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
			BuildingPrefab = true;
			try { p = build(); }
			finally { BuildingPrefab = false; }
			return prefabs[path] = p;
		}

		/// <summary>Forgets every object, scene, prefab and pending touch, and sets the clock to zero.</summary>
		public static void Reset()
		{
			foreach(GameObject g in Live.ToArray()) DestroyNow(g);
			Live.Clear(); doomed.Clear(); scenes.Clear(); prefabBuilders.Clear(); prefabs.Clear(); touches.Clear(); contacts.Clear();
			pendingScene = null; ActiveScene = null; frame = 0; now = 0; Time.timeScale = 1f; Time.deltaTime = 0f;
		}

		public static void LoadScene(string name)
		{
			if(inFrame) { pendingScene = name; return; }
			if(scenes.FindIndex(s => s.name == name) < 0) throw new ArgumentException("Scene '" + name + "' is not registered");
			foreach(GameObject g in Live.Where(g => g.transform.parent == null).ToArray()) DestroyNow(g);
			ActiveScene = name;
			deferAwake++;
			try { scenes.First(s => s.name == name).build(); }
			finally { deferAwake--; }
			foreach(GameObject g in Live.Where(g => g.transform.parent == null).ToArray()) AwakeTree(g);
		}

		/// <summary>A touch the engine reports in the next frame.</summary>
		public static void Touch(Vector2 screen, TouchPhase phase) => touches.Add(new Touch { position = screen, phase = phase });

		public static void Run(float seconds)
		{
			int n = (int)Math.Round(seconds / FixedStep);
			for(int i = 0; i < n; i++) Step();
		}

		public static void Step()
		{
			inFrame = true;
			frame++;
			float dt = FixedStep * Time.timeScale;
			Time.deltaTime = dt;
			now += dt;
			Input.current = touches.ToArray();
			touches.Clear();
			try
			{
				foreach(MonoBehaviour m in Behaviours())
				{
					if(m.started || !Runs(m)) continue;
					m.started = true;
					if(m.Call("Start") is IEnumerator e) m.StartCoroutine(e);
				}
				// FixedUpdate and the physics step run exactly once per frame here, using the
				// frame's scaled delta as their step. Unity instead runs them zero or more times
				// per frame on a fixed timer of their own. A time scale of zero skips both.
				if(dt > 0f)
				{
					Each("FixedUpdate");
					Physics(dt);
				}
				// Only Update is sent here and LateUpdate is never called, unlike Unity, which
				// calls LateUpdate after every Update each frame.
				Each("Update");
				foreach(Animator a in Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Animator>().ToArray())
					if(a.isActiveAndEnabled && !a.destroyed) a.Tick(now);
				foreach(MonoBehaviour m in Behaviours())
					foreach(Coroutine c in m.coroutines.ToArray())
						if(!c.done && frame >= c.resumeFrame && now >= c.resumeAt - 1e-4 && (c.waitFor == null || c.waitFor.done) && m.gameObject.activeInHierarchy && !m.destroyed)
						{
							c.waitFor = null;
							Advance(c);
						}
				foreach(var d in doomed.Where(d => d.at <= now + 1e-6).ToArray())
				{
					doomed.Remove(d);
					if(d.obj is GameObject g) DestroyNow(g);
					else if(d.obj is Component c) DestroyNow(c);
				}
			}
			finally
			{
				inFrame = false;
				Input.current = new Touch[0];
			}
			if(pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				LoadScene(s);
			}
		}

		static MonoBehaviour[] Behaviours() => Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
		static bool Runs(MonoBehaviour m) => !m.destroyed && m.awoken && m.enabled && m.gameObject.activeInHierarchy;

		static void Each(string message)
		{
			foreach(MonoBehaviour m in Behaviours())
				if(m.started && Runs(m)) m.Call(message);
		}

		internal static void Advance(Coroutine c)
		{
			while(true)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch(Exception e) { Fail(e); more = false; c.stack.Clear(); c.stack.Push(top); }
				if(!more)
				{
					c.stack.Pop();
					if(c.stack.Count == 0)
					{
						c.done = true;
						c.owner.coroutines.Remove(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				if(y is IEnumerator inner) { c.stack.Push(inner); continue; }
				c.resumeFrame = frame + 1;
				c.resumeAt = y is WaitForSeconds w ? now + w.seconds : 0.0;
				c.waitFor = y as Coroutine;
				return;
			}
		}

		// --- lifecycle -------------------------------------------------------------------------

		internal static void AddLive(GameObject g) { Live.Add(g); g.live = true; }

		internal static void Added(Component c)
		{
			if(c is MonoBehaviour m && c.gameObject.live && deferAwake == 0 && c.gameObject.activeInHierarchy) Wake(m);
		}

		static void Wake(MonoBehaviour m)
		{
			if(m.awoken || m.destroyed) return;
			m.awoken = true;
			m.Call("Awake");
			if(m.enabled && !m.destroyed) m.Call("OnEnable");
		}

		internal static void AwakeTree(GameObject g)
		{
			if(deferAwake > 0 || !g.activeInHierarchy || !g.live) return;
			foreach(MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) Wake(m);
			foreach(Transform c in g.transform.children.ToArray()) AwakeTree(c.gameObject);
		}

		internal static void Activated(GameObject g)
		{
			foreach(MonoBehaviour m in g.GetComponentsInChildren<MonoBehaviour>())
				if(m.awoken && m.enabled) m.Call("OnEnable");
			AwakeTree(g);
		}

		internal static void Deactivated(GameObject g)
		{
			foreach(MonoBehaviour m in g.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if(m.awoken && m.enabled) m.Call("OnDisable");
				m.StopAllCoroutines();
			}
		}

		internal static void QueueDestroy(Object o, float t)
		{
			if(o is GameObject || o is Component) doomed.Add((o, now + t));
		}

		static void DestroyNow(GameObject g)
		{
			if(g.destroyed) return;
			foreach(Transform c in g.transform.children.ToArray()) DestroyNow(c.gameObject);
			foreach(Component c in g.components.ToArray())
			{
				if(c is MonoBehaviour m && m.awoken) { m.StopAllCoroutines(); m.Call("OnDestroy"); }
				c.destroyed = true;
			}
			g.transform.parentTransform?.children.Remove(g.transform);
			g.destroyed = true;
			g.live = false;
			Live.Remove(g);
		}

		static void DestroyNow(Component c)
		{
			if(c.destroyed || c is Transform) return;
			if(c is MonoBehaviour m && m.awoken) { m.StopAllCoroutines(); m.Call("OnDestroy"); }
			c.gameObject.components.Remove(c);
			c.destroyed = true;
		}

		// --- plain 2D physics ------------------------------------------------------------------

		internal static Collider2D[] Colliders() =>
			Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled && !c.destroyed).ToArray();

		/// <summary>
		/// Bodies move only by velocity and gravity and pass through one another, with no collision
		/// response. Only OnTriggerEnter2D is sent, never OnTriggerStay2D, OnTriggerExit2D or the
		/// collision messages.
		/// </summary>
		static void Physics(float dt)
		{
			foreach(Rigidbody2D rb in Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>().ToArray())
				rb.Step(dt);
			Collider2D[] all = Colliders();
			var current = new HashSet<(Collider2D, Collider2D)>();
			var entered = new List<(Collider2D, Collider2D)>();
			for(int i = 0; i < all.Length; i++)
				for(int j = i + 1; j < all.Length; j++)
				{
					Collider2D a = all[i], b = all[j];
					// Any overlapping pair of enabled colliders fires here, with no Rigidbody2D or
					// trigger flag needed. In Unity, trigger messages need a trigger collider and
					// a Rigidbody2D on one side. Pairs under the same root never fire here.
					if(a.transform.root == b.transform.root || !a.Overlaps(b)) continue;
					current.Add((a, b));
					if(!contacts.Contains((a, b))) entered.Add((a, b));
				}
			contacts = current;
			foreach(var (a, b) in entered)
			{
				Trigger(a, b);
				Trigger(b, a);
			}
		}

		static void Trigger(Collider2D self, Collider2D other)
		{
			if(self.destroyed || other.destroyed || !self.gameObject.activeInHierarchy) return;
			foreach(MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
				if(!m.destroyed) m.Call("OnTriggerEnter2D", other);
		}
	}

	/// <summary>Copies objects for Instantiate: serialized fields, with references inside the copy remapped.</summary>
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if(source == null) return (Object)typeof(object).GetMethod("MemberwiseClone", Fields).Invoke(original, null);
			var map = new Dictionary<Object, Object>();
			GameObject copy = Tree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach(var pair in map.ToArray())
				if(pair.Key is Component) Copy(pair.Key, pair.Value, map);
			copy.transform.localPosition = source.transform.position;
			EngineHost.AwakeTree(copy);
			return map[original];
		}

		static GameObject Tree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag };
			if(src.transform is RectTransform) g.AddComponent<RectTransform>();
			if(!src.ActiveSelf) g.SetActive(false);
			map[src] = g;
			map[src.transform] = g.transform;
			if(parent != null) g.transform.SetParent(parent, false);
			foreach(Component c in src.components)
			{
				if(c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				if(c is Behaviour b) ((Behaviour)n).EnabledField = b.enabled;
				map[c] = n;
			}
			foreach(Transform child in src.transform.children) Tree(child.gameObject, g.transform, map);
			return g;
		}

		static void Copy(object src, object dst, Dictionary<Object, Object> map)
		{
			for(Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach(FieldInfo f in t.GetFields(Fields))
				{
					if((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral) continue;
					// Fields of the game's own types are copied only when public. A private field
					// marked SerializeField therefore keeps its default in the copy, unlike
					// Unity's Instantiate, which copies it.
					if(!engine && !f.IsPublic) continue;
					f.SetValue(dst, Map(f.GetValue(src), map));
				}
			}
		}

		static object Map(object v, Dictionary<Object, Object> map)
		{
			switch(v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for(int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map), i);
					return na;
				case IDictionary d:
					IDictionary nd = (IDictionary)Activator.CreateInstance(v.GetType());
					foreach(DictionaryEntry e in d) nd[e.Key] = Map(e.Value, map);
					return nd;
				case IList l when v.GetType().IsGenericType:
					IList nl = (IList)Activator.CreateInstance(v.GetType());
					foreach(object e in l) nl.Add(Map(e, map));
					return nl;
			}
			Type type = v.GetType();
			if(type.IsValueType || type.GetCustomAttribute<SerializableAttribute>() == null || typeof(Delegate).IsAssignableFrom(type)) return v;
			object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			Copy(v, n, map);
			return n;
		}
	}
}
