// Stand-in for Unity's player loop: object life, frames on a simulated clock, coroutines, Invoke, messages, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		internal static readonly List<GameObject> Scene = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<Invocation> _invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> _toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static int Frame { get; private set; }

		// Raised by Reset, so stand-ins can clear their static state.
		public static event Action OnReset;

		public static IEnumerable<GameObject> Objects { get { return Scene.ToList(); } }

		// Runs one frame of dt real seconds (scaled by Time.timeScale).
		public static void Step(float dt = 1f / 60f)
		{
			Frame++;
			Time.Advance(dt);
			RunPendingStarts();
			foreach (MonoBehaviour b in Live())
				CallMessage(b, "FixedUpdate", null, false);
			Physics2D.Step();
			ResumeCoroutines(y => y is WaitForFixedUpdate);
			foreach (MonoBehaviour b in Live())
				CallMessage(b, "Update", null, false);
			RunInvokes();
			Timers.Run();
			ResumeCoroutines(y => !(y is WaitForFixedUpdate));
			foreach (MonoBehaviour b in Live())
				CallMessage(b, "LateUpdate", null, false);
			foreach (KeyValuePair<Object, float> d in _toDestroy.ToList())
			{
				if (d.Value <= Time.time)
				{
					_toDestroy.Remove(d);
					DestroyNow(d.Key);
				}
			}
			Input.EndFrame();
		}

		// Runs frames of 1/60 s for the given simulated seconds.
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += 1f / 60f)
				Step();
		}

		// Runs frames until the condition holds or the simulated seconds pass; returns the condition.
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 60)
		{
			for (float t = 0; t <= maxSeconds && !condition(); t += 1f / 60f)
				Step();
			return condition();
		}

		// Destroys every object and clears the loop, the clock and the stand-ins' state (PlayerPrefs stay on disk).
		public static void Reset()
		{
			foreach (GameObject go in Scene.Where(g => g._transform._parent == null).ToList())
				DestroyNow(go);
			Scene.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_toDestroy.Clear();
			Timers.Clear();
			Physics2D.Clear();
			Time.Reset();
			Input.EndFrame();
			Resources.ClearCache();
			PlayerPrefs.Reload();
			if (OnReset != null)
				OnReset();
		}

		public static string PathOf(GameObject go)
		{
			Transform p = go._transform._parent;
			return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
		}

		internal static void Register(GameObject go)
		{
			if (!Scene.Contains(go))
				Scene.Add(go);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return _behaviours.Where(b => !b._destroyed && b._started && b._enabled && b.gameObject.activeInHierarchy).ToList();
		}

		static void RunPendingStarts()
		{
			List<MonoBehaviour> pending;
			while ((pending = _behaviours.Where(b => b._startPending).ToList()).Count > 0)
			{
				foreach (MonoBehaviour b in pending)
				{
					if (!b._startPending || b._destroyed || !b._enabled || !b.gameObject.activeInHierarchy)
						continue;
					b._startPending = false;
					b._started = true;
					CallMessage(b, "Start", null, false);
				}
				if (pending.All(b => b._startPending))
					break;
			}
		}

		// ---- life of components ----

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = go;
			go._components.Add(c);
			if (!go._isTemplate && go.activeInHierarchy)
				Wake(c);
			return c;
		}

		static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b._destroyed)
				return;
			if (!_behaviours.Contains(b))
				_behaviours.Add(b);
			if (!b._awoken)
			{
				b._awoken = true;
				CallMessage(b, "Awake", null, false);
			}
			if (b._enabled && !b._enableCalled && !b._destroyed && b.gameObject.activeInHierarchy)
			{
				b._enableCalled = true;
				CallMessage(b, "OnEnable", null, false);
				if (!b._started)
					b._startPending = true;
			}
		}

		static void Sleep(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b._enableCalled)
			{
				b._enableCalled = false;
				CallMessage(b, "OnDisable", null, false);
			}
		}

		internal static void SetEnabled(Behaviour c, bool value)
		{
			if (c._enabled == value)
				return;
			c._enabled = value;
			if (c.gameObject == null || c.gameObject._isTemplate || !c.gameObject.activeInHierarchy)
				return;
			if (value)
				Wake(c);
			else
				Sleep(c);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			bool was = go.activeInHierarchy;
			go._activeSelf = value;
			HierarchyActiveChanged(go, was);
		}

		internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
		{
			if (go._isTemplate || wasActive == go.activeInHierarchy)
				return;
			foreach (GameObject g in Tree(go).Where(g => g._activeSelf || g == go).ToList())
			{
				if (!wasActive && !TreeActive(g))
					continue;
				foreach (Component c in g._components.ToList())
				{
					if (wasActive)
					{
						Sleep(c);
						StopCoroutines(c as MonoBehaviour, x => true);
					}
					else
						Wake(c);
				}
			}
		}

		static bool TreeActive(GameObject g) { return g.activeInHierarchy; }

		internal static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go._transform._children.ToList())
				foreach (GameObject g in Tree(child.gameObject))
					yield return g;
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if (!Object.IsNull(obj))
				_toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (comp is Transform)
				go = comp.gameObject;
			if (go != null)
			{
				List<GameObject> tree = Tree(go).ToList();
				if (go._transform._parent != null)
					go._transform._parent._children.Remove(go._transform);
				go._transform._parent = null;
				foreach (GameObject g in tree)
					foreach (Component c in g._components.ToList())
						DestroyComponent(c);
				foreach (GameObject g in tree)
				{
					g._destroyed = true;
					Scene.Remove(g);
				}
			}
			else if (comp != null)
			{
				DestroyComponent(comp);
				comp.gameObject._components.Remove(comp);
			}
			else
				obj._destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b._destroyed)
			{
				Sleep(b);
				StopCoroutines(b, x => true);
				_invokes.RemoveAll(i => i.Owner == b);
				if (b._awoken)
					CallMessage(b, "OnDestroy", null, false);
				_behaviours.Remove(b);
			}
			c._destroyed = true;
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string key = type.FullName + ":" + name + ":" + withArg;
			MethodInfo found;
			if (_methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(All).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0))
					?? (withArg ? null : t.GetMethods(All).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 1 && m.GetParameters()[0].IsOptional));
			if (found == null && withArg)
				found = FindMethod(type, name, false);
			_methods[key] = found;
			return found;
		}

		// Calls a Unity message by name; a method returning IEnumerator runs as a coroutine unless asked for the routine.
		internal static object CallMessage(MonoBehaviour b, string name, object arg, bool returnRoutine)
		{
			MethodInfo m = FindMethod(b.GetType(), name, arg != null);
			if (m == null)
			{
				if (returnRoutine)
					Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			object result = null;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				result = m.Invoke(b, ps.Length == 0 ? null : new object[] { arg ?? (ps[0].IsOptional ? ps[0].DefaultValue : null) });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			if (!returnRoutine && result is IEnumerator)
				StartCoroutine(b, (IEnumerator)result, name);
			return result;
		}

		internal static void SendMessage(GameObject go, string name, object arg, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour b in go._components.OfType<MonoBehaviour>().ToList())
			{
				if (b._destroyed || FindMethod(b.GetType(), name, arg != null) == null)
					continue;
				received = true;
				CallMessage(b, name, arg, false);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- invoke ----

		class Invocation
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Due;
		}

		internal static void AddInvoke(MonoBehaviour b, string method, float time)
		{
			_invokes.Add(new Invocation { Owner = b, Method = method, Due = Time.time + time });
		}

		static void RunInvokes()
		{
			foreach (Invocation i in _invokes.Where(i => i.Due <= Time.time).ToList())
			{
				if (!_invokes.Contains(i))
					continue;
				_invokes.Remove(i);
				if (!i.Owner._destroyed)
					CallMessage(i.Owner, i.Method, null, false);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			_coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			if (owner == null)
				return;
			foreach (Coroutine c in _coroutines.Where(c => c.Owner == owner && which(c)).ToList())
			{
				c.Done = true;
				_coroutines.Remove(c);
			}
		}

		static void ResumeCoroutines(Func<object, bool> phase)
		{
			foreach (Coroutine c in _coroutines.ToList())
			{
				if (c.Done || c.Owner._destroyed || !phase(c.Waiting) || !Ready(c))
					continue;
				Advance(c);
			}
			_coroutines.RemoveAll(c => c.Done);
		}

		static bool Ready(Coroutine c)
		{
			object y = c.Waiting;
			if (Frame <= c.YieldFrame)
				return false;
			if (y is WaitForSeconds)
				return Time.time >= c.WaitUntil;
			if (y is Coroutine)
				return ((Coroutine)y).Done;
			if (y is AsyncOperation)
				return ((AsyncOperation)y).isDone;
			if (y is WWW)
				return ((WWW)y).isDone;
			return true;
		}

		static void Advance(Coroutine c)
		{
			while (!c.Done)
			{
				if (c.Stack.Count == 0)
				{
					c.Done = true;
					return;
				}
				IEnumerator top = c.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.Done = true;
					return;
				}
				if (c.Done)
					return;
				if (!moved)
				{
					c.Stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.Stack.Push((IEnumerator)y);
					continue;
				}
				c.Waiting = y;
				c.YieldFrame = Frame;
				if (y is WaitForSeconds)
					c.WaitUntil = Time.time + ((WaitForSeconds)y).Seconds;
				return;
			}
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				Object asset = original.CopyAsset();
				asset._name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, map);
			copy._name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component)
					Serializer.CopyFields(pair.Key, pair.Value, map);
			if (parent != null)
				copy._transform.SetParent(parent, worldStays);
			if (position.HasValue)
				copy._transform.position = position.Value;
			if (rotation.HasValue)
				copy._transform.rotation = rotation.Value;
			Awaken(copy);
			return map[original];
		}

		// Makes a built tree live: registers it and runs Awake/OnEnable on its active components.
		internal static void Awaken(GameObject root)
		{
			foreach (GameObject g in Tree(root).ToList())
			{
				g._isTemplate = false;
				Register(g);
			}
			foreach (GameObject g in Tree(root).ToList())
				if (g.activeInHierarchy && !g._destroyed)
					foreach (Component c in g._components.ToList())
						Wake(c);
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy._activeSelf = source._activeSelf;
			map[source] = copy;
			map[source._transform] = copy._transform;
			copy._transform.localPosition = source._transform.localPosition;
			copy._transform.localRotation = source._transform.localRotation;
			copy._transform.localScale = source._transform.localScale;
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n._gameObject = copy;
				if (c is Behaviour)
					((Behaviour)n)._enabled = ((Behaviour)c)._enabled;
				copy._components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source._transform._children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc._transform._parent = copy._transform;
				copy._transform._children.Add(cc._transform);
			}
			return copy;
		}
	}
}
