// Stand-in for Unity's built-in components: camera, renderers, audio, animator (events declared in prefab files), particles, colliders, 2D physics.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 3.84f;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.GetComponent<Camera>() != null && g.GetComponent<Camera>().enabled);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get
			{
				Vector3 size = sprite == null ? Vector3.zero : sprite.bounds.size;
				return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
			}
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;
		public bool mute;
		bool _playing;
		float _startedAt;

		public bool isPlaying { get { return _playing && (loop || clip == null || Time.time - _startedAt < clip.length); } }

		public void Play()
		{
			_playing = true;
			_startedAt = Time.time;
		}

		public void PlayOneShot(AudioClip shot) { }
		public void Stop() { _playing = false; }
		public void Pause() { _playing = false; }
		public void UnPause() { _playing = true; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public struct AnimatorStateInfo
	{
		internal string State;

		public bool IsName(string name) { return State == name; }
	}

	public class Animator : Behaviour
	{
		// An animation event declared in the prefab: after the trigger (or bool "name=true"), the animation sends message (with arg) to its object.
		[Serializable]
		public class Event
		{
			public string trigger;
			public float after;
			public string message;
			public string arg;
			public string state;
		}

		public List<Event> events = new List<Event>();
		public float speed = 1;
		readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
		AnimatorStateInfo _state;

		public void SetTrigger(string name) { Fire(name); }

		public void SetBool(string name, bool value)
		{
			_parameters[name] = value;
			Fire(name + "=" + (value ? "true" : "false"));
		}

		public bool GetBool(string name) { object v; return _parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetFloat(string name, float value) { _parameters[name] = value; }
		public void Play(string state) { Fire(state); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return _state; }

		void Fire(string trigger)
		{
			foreach (Event e in events.Where(e => e.trigger == trigger))
			{
				Event ev = e;
				if (ev.state != null)
					_state = new AnimatorStateInfo { State = ev.state };
				if (ev.message != null)
					Timers.Add(this, ev.after / Math.Max(speed, 0.0001f), () =>
					{
						if (enabled && gameObject.activeInHierarchy)
							gameObject.SendMessage(ev.message, ev.arg, SendMessageOptions.DontRequireReceiver);
					});
			}
		}
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1;
		public float startLifetime = 1;
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public bool loop = true;
		public float duration = 1;
		bool _playing;

		public bool isPlaying { get { return _playing; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			_playing = true;
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>().Where(p => p != this))
					p._playing = true;
		}

		public void Stop() { _playing = false; }
		public void Pause() { _playing = false; }
		public void Clear() { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Vector2 size = Vector2.one;
		public Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.Scale(size, transform.lossyScale)); } }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		public bool isKinematic;

		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) { velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : 0.02f); }
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
		public Collider2D collider;
		public Collider2D otherCollider;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Collider2D otherCollider;
		public ContactPoint2D[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	// 2D physics only as far as the game needs: bodies move by velocity, and colliders that start to overlap raise OnCollisionEnter2D/OnTriggerEnter2D.
	public static class Physics2D
	{
		static readonly HashSet<string> _touching = new HashSet<string>();

		internal static void Clear() { _touching.Clear(); }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
		{
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
				if (c.bounds.Contains(new Vector3(origin.x, origin.y, c.transform.position.z)))
					return new RaycastHit2D { collider = c, point = origin };
			return new RaycastHit2D();
		}

		internal static void Step()
		{
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
				if (!body.isKinematic)
					body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
			Collider2D[] all = Object.FindObjectsOfType<Collider2D>();
			HashSet<string> seen = new HashSet<string>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider2D a = all[i], b = all[j];
					string key = a.GetInstanceID() + ":" + b.GetInstanceID();
					seen.Add(key);
					bool overlap = Overlap(a.bounds, b.bounds) && (a.attachedRigidbody != null || b.attachedRigidbody != null);
					if (!overlap)
					{
						_touching.Remove(key);
						continue;
					}
					if (!_touching.Add(key))
						continue;
					Vector3 mid = (a.bounds.center + b.bounds.center) * 0.5f;
					if (a.isTrigger || b.isTrigger)
					{
						a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
						continue;
					}
					a.gameObject.SendMessage("OnCollisionEnter2D", Contact(b, a, mid), SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnCollisionEnter2D", Contact(a, b, mid), SendMessageOptions.DontRequireReceiver);
				}
			// A disabled, inactive or destroyed collider touches nothing: its next overlap is a new contact.
			_touching.IntersectWith(seen);
		}

		static Collision2D Contact(Collider2D other, Collider2D self, Vector3 point)
		{
			Vector2 normal = ((Vector2)(self.bounds.center - other.bounds.center));
			float m = normal.magnitude;
			return new Collision2D { collider = other, otherCollider = self, contacts = new[] { new ContactPoint2D { point = point, normal = m > 0 ? normal / m : Vector2.zero, collider = other, otherCollider = self } } };
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
		}
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
