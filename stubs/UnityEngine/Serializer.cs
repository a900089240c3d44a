// Stand-in for Unity's serialisation: the fields Instantiate copies and prefab files set (plain JSON).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine.StandIn
{
	internal static class Serializer
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();

		// The fields Unity keeps: public or [SerializeField], not static, readonly or [NonSerialized]; engine components keep all of theirs.
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			bool engine = type.Assembly == typeof(Object).Assembly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						yield return f;
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				object v = CopyValue(f.GetValue(source), map, 0);
				if (v != Skip)
					f.SetValue(target, v);
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field of a [Serializable] class stays null here. Unity's serialiser never
			// keeps such a field null and gives it a new default instance instead.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v.GetType().IsValueType && !v.GetType().IsDefined(typeof(SerializableAttribute), false))
				return v;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (depth > 8)
				return Skip;
			Array array = v as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object e = CopyValue(array.GetValue(i), map, depth + 1);
					copy.SetValue(e == Skip ? null : e, i);
				}
				return copy;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v)
				{
					object c = CopyValue(e, map, depth + 1);
					copy.Add(c == Skip ? null : c);
				}
				return copy;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false))
				return Skip;
			object clone = Activator.CreateInstance(type, true);
			foreach (FieldInfo f in SerializedFields(type))
			{
				object c = CopyValue(f.GetValue(v), map, depth + 1);
				if (c != Skip)
					f.SetValue(clone, c);
			}
			return clone;
		}

		// ---- prefab files ----

		class Pending
		{
			public object Target;
			public JsonElement Data;
			public GameObject Owner;
		}

		internal static GameObject LoadPrefab(string file)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				List<Pending> pending = new List<Pending>();
				GameObject root = Build(doc.RootElement, null, pending);
				foreach (Pending p in pending)
					foreach (JsonProperty prop in p.Data.EnumerateObject())
					{
						if (prop.Name == "type" || prop.Name == "enabled")
							continue;
						FieldInfo f = FindField(p.Target.GetType(), prop.Name);
						if (f == null)
							throw new InvalidDataException(file + ": " + p.Target.GetType().Name + " has no field " + prop.Name);
						f.SetValue(p.Target, Convert(prop.Value, f.FieldType, root, file));
					}
				return root;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, List<Pending> pending)
		{
			JsonElement v;
			GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", true);
			if (e.TryGetProperty("tag", out v))
				go.tag = v.GetString();
			if (e.TryGetProperty("active", out v))
				go._activeSelf = v.GetBoolean();
			if (e.TryGetProperty("position", out v))
				go._transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null, null);
			if (e.TryGetProperty("scale", out v))
				go._transform.localScale = (Vector3)Convert(v, typeof(Vector3), null, null);
			if (parent != null)
			{
				go._transform._parent = parent;
				parent._children.Add(go._transform);
			}
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement ce in v.EnumerateArray())
				{
					string typeName = ce.GetProperty("type").GetString();
					Type type = FindType(typeName);
					if (type == null)
						throw new InvalidDataException("No component type " + typeName);
					Component c = type == typeof(Transform) ? go._transform : (Component)Activator.CreateInstance(type, true);
					if (c != go._transform)
					{
						c._gameObject = go;
						go._components.Add(c);
					}
					JsonElement en;
					if (c is Behaviour && ce.TryGetProperty("enabled", out en))
						((Behaviour)c)._enabled = en.GetBoolean();
					pending.Add(new Pending { Target = c, Data = ce, Owner = go });
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement child in v.EnumerateArray())
					Build(child, go._transform, pending);
			return go;
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Fields);
				if (f != null)
					return f;
			}
			return null;
		}

		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type found;
			if (_types.TryGetValue(name, out found))
				return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name);
				if (found != null)
					break;
			}
			return _types[name] = found;
		}

		static object Convert(JsonElement e, Type type, GameObject root, string file)
		{
			if (e.ValueKind == JsonValueKind.Null)
				return null;
			if (type == typeof(string))
				return e.GetString();
			if (type == typeof(bool))
				return e.GetBoolean();
			if (type.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt64());
			if (type.IsPrimitive || type == typeof(decimal))
				return System.Convert.ChangeType(e.GetDouble(), type);
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Rect) || type == typeof(Quaternion))
			{
				float[] f = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => x.GetSingle()).ToArray()
					: e.EnumerateObject().Select(x => x.Value.GetSingle()).ToArray();
				float at(int i) { return i < f.Length ? f[i] : type == typeof(Color) && i == 3 ? 1 : 0; }
				if (type == typeof(Vector2))
					return new Vector2(at(0), at(1));
				if (type == typeof(Vector3))
					return new Vector3(at(0), at(1), at(2));
				if (type == typeof(Quaternion))
					return Quaternion.Euler(at(0), at(1), at(2));
				if (type == typeof(Rect))
					return new Rect(at(0), at(1), at(2), at(3));
				return new Color(at(0), at(1), at(2), at(3));
			}
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				List<object> items = e.EnumerateArray().Select(x => Convert(x, et, root, file)).ToList();
				Array a = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++)
					a.SetValue(items[i], i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement x in e.EnumerateArray())
					list.Add(Convert(x, type.GetGenericArguments()[0], root, file));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type) || type.IsInterface)
			{
				string s = e.GetString();
				if (s.StartsWith("res:") && typeof(Component).IsAssignableFrom(type))
					return ((GameObject)Resources.Load(s.Substring(4), typeof(GameObject))).GetComponent(type);
				if (s.StartsWith("res:"))
					return Resources.Load(s.Substring(4), type.IsInterface ? typeof(GameObject) : type);
				Transform t = s == "" ? root._transform : root._transform.Find(s);
				if (t == null)
					throw new InvalidDataException(file + ": no object at path " + s);
				if (type == typeof(GameObject))
					return t.gameObject;
				Component c = t.gameObject.GetComponent(type);
				if (c == null)
					throw new InvalidDataException(file + ": no " + type.Name + " at path " + s);
				return c;
			}
			object obj = Activator.CreateInstance(type, true);
			foreach (JsonProperty prop in e.EnumerateObject())
			{
				FieldInfo f = FindField(type, prop.Name);
				if (f == null)
					throw new InvalidDataException(file + ": " + type.Name + " has no field " + prop.Name);
				f.SetValue(obj, Convert(prop.Value, f.FieldType, root, file));
			}
			return obj;
		}
	}
}
