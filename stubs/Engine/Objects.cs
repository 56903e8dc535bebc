// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform), written from the game's callers. EngineHost runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null and converts to false, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if(an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object u ? this == u : (o == null && destroyed);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name;

		public static void Destroy(Object o) { if(!(o is null)) EngineHost.QueueDestroy(o, 0f); }
		public static Object Instantiate(Object original) => Cloner.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object =>
			EngineHost.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool live;
		bool activeSelf = true;
		public Transform transform { get; internal set; }
		string tagName = "Untagged";
		/// <summary>The engine refuses a null tag.</summary>
		public string tag { get { return tagName; } set { tagName = value ?? throw new ArgumentNullException(nameof(tag)); } }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			if(!EngineHost.BuildingPrefab) EngineHost.AddLive(this);
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool ActiveSelf => activeSelf;

		public void SetActive(bool value)
		{
			if(activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if(!was && activeInHierarchy) EngineHost.Activated(this);
			else if(was && !activeInHierarchy) EngineHost.Deactivated(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			if(c is Transform t)
			{
				// A RectTransform takes the place of the plain Transform.
				t.CopyFrom(transform);
				components[components.IndexOf(transform)] = t;
				t.gameObject = this;
				transform = t;
				return t;
			}
			Attach(c);
			EngineHost.Added(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> list, bool includeInactive)
		{
			if(!includeInactive && !g.activeInHierarchy) return;
			list.AddRange(g.components.OfType<T>());
			foreach(Transform c in g.transform.children) Collect(c.gameObject, list, includeInactive);
		}

		/// <summary>
		/// Any string is compared without complaint, unlike Unity, which logs an error when the tag
		/// is not defined.
		/// </summary>
		public bool CompareTag(string t) => tag == t;

		/// <summary>Calls the named method on every script of this object, as an animation event does.</summary>
		public void SendMessage(string method)
		{
			// A method that no script has is skipped silently, unlike Unity, whose SendMessage by
			// default logs an error when nothing receives it.
			foreach(MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) m.Call(method);
		}

		/// <summary>
		/// Only the object's own name is matched, so a path containing '/' finds nothing, unlike
		/// Unity's GameObject.Find, which accepts hierarchy paths.
		/// </summary>
		public static GameObject Find(string name) =>
			EngineHost.Live.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws for a tag
		/// missing from its tag list.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) =>
			EngineHost.Live.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			EngineHost.Live.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform => owner.transform;
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public Renderer renderer => owner.GetComponent<Renderer>();
		public Collider2D collider2D => owner.GetComponent<Collider2D>();
		public Rigidbody2D rigidbody2D => owner.GetComponent<Rigidbody2D>();
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
		public bool CompareTag(string t) => owner.tag == t;
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if(isEnabled == value) return;
				isEnabled = value;
				if(this is MonoBehaviour m && m.awoken && gameObject.activeInHierarchy) m.Call(value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
		internal bool EnabledField { get { return isEnabled; } set { isEnabled = value; } }
	}

	public class Coroutine
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal bool done;
		internal double resumeAt;
		internal int resumeFrame;
		internal Coroutine waitFor;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this };
			c.stack.Push(routine);
			coroutines.Add(c);
			EngineHost.Advance(c);
			return c;
		}
		public void StopAllCoroutines() { foreach(Coroutine c in coroutines) c.done = true; coroutines.Clear(); }

		static readonly Dictionary<(Type, string), System.Reflection.MethodInfo> methods = new Dictionary<(Type, string), System.Reflection.MethodInfo>();

		/// <summary>Finds a message method (Awake, Update, ...) by name, the most derived first.</summary>
		internal static System.Reflection.MethodInfo Find(Type type, string name, Type arg = null)
		{
			if(methods.TryGetValue((type, name), out var found)) return found;
			const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
			for(Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && (arg == null
					? m.GetParameters().Length == 0
					: m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == arg));
				if(found != null) break;
			}
			return methods[(type, name)] = found;
		}

		internal object Call(string name)
		{
			var m = Find(GetType(), name);
			return m == null ? null : Invoke(m, null);
		}

		internal void Call(string name, object arg)
		{
			var m = Find(GetType(), name, typeof(Collider2D));
			if(m != null) Invoke(m, new[] { arg });
		}

		// As in the engine, an exception in a script is logged and the frame goes on.
		object Invoke(System.Reflection.MethodInfo m, object[] args)
		{
			try { return m.Invoke(this, args); }
			catch(System.Reflection.TargetInvocationException e) { EngineHost.Fail(e.InnerException); return null; }
		}
	}

	public class Transform : Component
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		internal void CopyFrom(Transform t)
		{
			localPosition = t.localPosition; localScale = t.localScale; localRotation = t.localRotation;
			parentTransform = t.parentTransform;
			if(parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(t)] = this;
			children.AddRange(t.children);
			foreach(Transform c in children) c.parentTransform = this;
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root => parentTransform == null ? this : parentTransform.root;

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if(worldPositionStays) { position = world; rotation = rot; }
			if(!wasActive && gameObject.activeInHierarchy) EngineHost.Activated(gameObject);
			else if(wasActive && !gameObject.activeInHierarchy) EngineHost.Deactivated(gameObject);
		}

		// World values: the parent's position plus the local offset (no parent rotation or scale).
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = Quaternion.Euler(0, 0, value.eulerAngles.z - (parentTransform == null ? 0 : parentTransform.rotation.eulerAngles.z)); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => Vector3.forward;

		/// <summary>
		/// Only the z part of the angle is applied and x and y are dropped, unlike Unity, which
		/// rotates about all three axes.
		/// </summary>
		public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(0, 0, euler.z);

		/// <summary>Finds a descendant by a '/'-separated path of names, inactive ones included.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach(string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == part);
				if(t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);
	}

	public class RectTransform : Transform
	{
	}
}
