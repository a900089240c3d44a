// Stand-in for Unity's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		internal bool _destroyed;
		internal string _name;
		readonly int _id = ++_nextId;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int GetInstanceID() { return _id; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return _id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal Object CopyAsset() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, null, false, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Instantiate(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Engine.Instantiate(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Instantiate(original, null, false, position, rotation); }
		public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj, 0); }
		public static void DestroyObject(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
		/// <summary>
		/// Does nothing here; Unity keeps the target alive when a new scene is loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.Scene)
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go._components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
						found.Add(c);
			}
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				typed.SetValue(found[i], i);
			return (Object[])typed;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _isTemplate;
		/// <summary>
		/// Any string is accepted here; Unity throws when a tag is set that the project does not
		/// define.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false)
		{
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool template)
		{
			_name = name;
			_isTemplate = template;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value) { Engine.SetActive(this, value); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c) && !c._destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			return _components.FirstOrDefault(c => c.GetType().Name == type && !c._destroyed);
		}

		public Component[] GetComponents(Type type) { return Typed(_components.Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToList(), type); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return Typed(found, type);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				Component c = t.gameObject.GetComponent(type);
				if (c != null && t.gameObject.activeInHierarchy)
					return c;
			}
			return null;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.SendMessage(this, methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			foreach (GameObject go in Engine.Scene)
				if (go.activeInHierarchy && (name.Contains("/") ? Engine.PathOf(go) == path || Engine.PathOf(go).EndsWith("/" + path) : go.name == name))
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Scene.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go._activeSelf)
				return;
			foreach (Component c in go._components)
				if (type.IsInstanceOfType(c) && !c._destroyed)
					found.Add(c);
			foreach (Transform child in go._transform._children)
				Collect(child.gameObject, type, includeInactive, found);
		}

		static Component[] Typed(List<Component> list, Type type)
		{
			Array typed = Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), list.Count);
			for (int i = 0; i < list.Count; i++)
				typed.SetValue(list[i], i);
			return (Component[])typed;
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject == null ? null : _gameObject._transform; } }

		public string tag
		{
			get { return _gameObject.tag; }
			set { _gameObject.tag = value; }
		}

		public override string name
		{
			get { return _gameObject == null ? _name : _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return _gameObject.GetComponentInChildren(type, includeInactive); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return _gameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return _gameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { _gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, null, options); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (_parent != null)
				_parent._children.Remove(this);
			_parent = p;
			if (p != null)
				p._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			Engine.HierarchyActiveChanged(gameObject, wasActive);
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? local : _parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		/// <summary>
		/// The vector is added to localPosition as it stands. Unity's Translate moves along the
		/// object's own axes in world space, so the two differ once the object or a parent is
		/// rotated, or a parent is scaled.
		/// </summary>
		public void Translate(Vector3 v) { localPosition += v; }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t._children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { Engine.SetEnabled(this, value); }
		}

		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _enableCalled;
		internal bool _started;
		internal bool _startPending;
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = (IEnumerator)Engine.CallMessage(this, methodName, value, true);
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.Root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.MethodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
	}
}
