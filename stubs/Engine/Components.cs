// Stand-in for the Unity engine's built-in components (renderers, text, animator, particles,
// audio, 2D colliders and rigidbodies, UI), written from the game's callers. Nothing is drawn or
// heard: each keeps the state the game reads back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		/// <summary>The size of what is drawn, in world units, centred on the object.</summary>
		public Vector2 size = new Vector2(1f, 1f);
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 1f));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Canvas : Behaviour { }

	public class ParticleSystem : Component
	{
		public float startLifetime = 1f;
		bool playing;
		public bool isPlaying => playing;
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }
		public new Renderer renderer => GetComponent<Renderer>() ?? gameObject.AddComponent<Renderer>();
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		bool playing;
		double started;
		/// <summary>Playing from Play until Stop, or until a clip with a length has run out.</summary>
		public bool isPlaying => playing && (loop || clip == null || clip.length <= 0f || EngineHost.Now - started < clip.length);
		public void Play() { playing = true; started = EngineHost.Now; }
		public void Stop() { playing = false; }
	}

	/// <summary>
	/// Keeps parameters by id. The host attaches events that stand for the animations' own events:
	/// a method called on the animator's object some time after a trigger, after a bool turns true
	/// (again every delay while it stays true, for a looping animation), or after the animator first
	/// runs (a parameter of null).
	/// </summary>
	public class Animator : Behaviour
	{
		class AnimEvent { public int? id; public float delay; public string method; public bool repeat; }
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		List<AnimEvent> events = new List<AnimEvent>();
		[NonSerialized] List<(double at, AnimEvent e)> due;
		[NonSerialized] bool running;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach(char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		/// <summary>Host: call the method on this object some time after the parameter fires.</summary>
		public void AddEvent(string parameter, float delay, string method, bool repeat = false) =>
			events.Add(new AnimEvent { id = parameter == null ? (int?)null : StringToHash(parameter), delay = delay, method = method, repeat = repeat });

		void Fire(int? id) { foreach(AnimEvent e in events.Where(e => e.id == id)) Due().Add((EngineHost.Now + e.delay, e)); }
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
		public void SetTrigger(int id) => Fire(id);
		public void SetBool(int id, bool value)
		{
			bool was = GetBool(id);
			bools[id] = value;
			if(value && !was) Fire(id);
			if(!value) Due().RemoveAll(d => d.e.id == id);
		}
		public bool GetBool(int id) => bools.TryGetValue(id, out bool b) && b;
		public void SetFloat(int id, float value) { floats[id] = value; }
		List<(double at, AnimEvent e)> Due() => due ?? (due = new List<(double, AnimEvent)>());

		internal void Tick(double now)
		{
			if(!running) { running = true; Fire(null); }
			foreach(var d in Due().Where(d => d.at <= now + 1e-6).ToArray())
			{
				if(!Due().Remove(d)) continue;
				if(d.e.repeat && d.e.id.HasValue && GetBool(d.e.id.Value)) Due().Add((now + d.e.delay, d.e));
				gameObject.SendMessage(d.e.method);
				if(destroyed || !isActiveAndEnabled) return;
			}
		}
	}

	// --- plain 2D physics ----------------------------------------------------------------------

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		internal virtual Bounds Box => new Bounds(transform.position + (Vector3)offset, Vector3.zero);
		internal bool Overlaps(Collider2D o)
		{
			Bounds a = Box, b = o.Box;
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
		}
		internal bool Near(Vector2 p, float r)
		{
			Bounds b = Box;
			float dx = Math.Max(Math.Max(b.min.x - p.x, 0f), p.x - b.max.x);
			float dy = Math.Max(Math.Max(b.min.y - p.y, 0f), p.y - b.max.y);
			return dx * dx + dy * dy <= r * r;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		internal override Bounds Box => new Bounds(transform.position + (Vector3)offset, new Vector3(size.x, size.y, 0f));
	}

	public class Collision2D { }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float mass = 1f;
		public float gravityScale = 1f;
		/// <summary>A force changes the velocity over one physics step; a kinematic body ignores forces and gravity.</summary>
		public void AddForce(Vector2 force) { if(!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }
		internal void Step(float dt)
		{
			if(!isKinematic) velocity += new Vector2(0f, -9.81f * gravityScale * dt);
			if(velocity != Vector2.zero) transform.position = transform.position + (Vector3)(velocity * dt);
		}
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
			EngineHost.Colliders().Where(c => c.Near(point, radius)).ToArray();
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	public class ScrollRect : Behaviour
	{
		public float horizontalNormalizedPosition, verticalNormalizedPosition;
	}

	public class HorizontalLayoutGroup : Behaviour { }
}
