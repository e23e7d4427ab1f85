// Stand-in for Unity's engine (UnityEngine): the base Object (lifetime, cloning), ScriptableObject and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		private const BindingFlags kFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly object s_skip = new object();
		private static int s_nextId;
		internal static readonly List<Object> s_toDestroy = new List<Object>();
		internal static readonly List<KeyValuePair<Object, float>> s_delayed = new List<KeyValuePair<Object, float>>();
		private int m_instanceId = ++s_nextId;
		private string m_name = "";
		internal bool m_destroyed;

		public string name
		{
			get { return NameOwner.m_name; }
			set { NameOwner.m_name = value; }
		}

		internal virtual Object NameOwner { get { return this; } }
		public int GetInstanceID() { return m_instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.m_destroyed;
			bool yNull = (object)y == null || y.m_destroyed;
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return (object)exists != null && !exists.m_destroyed; }

		public static void Destroy(Object obj)
		{
			if (obj)
			{
				s_toDestroy.Add(obj);
			}
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj)
			{
				s_delayed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj)
			{
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow() { m_destroyed = true; }

		internal static void ProcessDestroys()
		{
			for (int i = s_delayed.Count - 1; i >= 0; i--)
			{
				if (s_delayed[i].Value <= Time.time)
				{
					s_toDestroy.Add(s_delayed[i].Key);
					s_delayed.RemoveAt(i);
				}
			}
			while (s_toDestroy.Count > 0)
			{
				Object obj = s_toDestroy[0];
				s_toDestroy.RemoveAt(0);
				DestroyImmediate(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
			{
				go.transform.root.gameObject.m_keep = true;
			}
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.s_all.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_components)
				{
					if (!c.m_destroyed && type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		private static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = (Object)NewInstance(original.GetType(), original);
				copy.m_instanceId = ++s_nextId;
				copy.m_destroyed = false;
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CloneTree(source, null, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			root.name = source.name + "(Clone)";
			root.transform.position = place ? position : source.transform.position;
			root.transform.rotation = place ? rotation : source.transform.rotation;
			root.ActivationChanged(true);
			return component != null ? (Object)map[component] : root;
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			go.m_activeSelf = source.m_activeSelf;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.CopyLocal(source.transform, parent);
			foreach (Component c in source.m_components)
			{
				if (!(c is Transform) && !c.m_destroyed)
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					Behaviour b = copy as Behaviour;
					if (b != null)
					{
						b.m_enabled = ((Behaviour)c).m_enabled;
					}
					go.Attach(copy);
					map[c] = copy;
				}
			}
			foreach (Transform child in source.transform.m_children)
			{
				CloneTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		private static object NewInstance(Type type, object source)
		{
			ConstructorInfo copier = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { type }, null);
			if (copier != null && source != null)
			{
				return copier.Invoke(new[] { source });
			}
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// Unity's serialization rule: public or [SerializeField] instance fields, not [NonSerialized]; a field of a type Unity
		// would not serialize (dictionaries, delegates, plain classes without [Serializable]) keeps the clone's own value.
		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(kFields))
				{
					object copy = s_skip;
					// Readonly instance fields pass this test and are copied too, unlike Unity,
					// which does not serialize readonly fields and so leaves them at the clone's
					// own value.
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false))
					{
						copy = CopyValue(f.GetValue(source), map);
					}
					if (copy != s_skip)
					{
						f.SetValue(target, copy);
					}
				}
			}
		}

		private static object CopyValue(object value, Dictionary<object, object> map)
		{
			object copy;
			if (value == null || value is string || value.GetType().IsValueType || value is Object && !map.TryGetValue(value, out copy))
			{
				return value;
			}
			if (map.TryGetValue(value, out copy))
			{
				return copy;
			}
			Type type = value.GetType();
			// A jagged array or a list of lists is copied level by level here, unlike Unity, which
			// does not serialize collections of collections, so in Unity the clone keeps its own
			// value for such a field.
			if (value is Array && type.GetArrayRank() == 1 || value is IList && type.IsGenericType)
			{
				IList items = (IList)(value is Array ? ((Array)value).Clone() : Activator.CreateInstance(type));
				map[value] = items;
				int i = 0;
				foreach (object item in (IList)value)
				{
					object itemCopy = CopyValue(item, map);
					itemCopy = itemCopy == s_skip ? item : itemCopy;
					if (value is Array)
					{
						items[i++] = itemCopy;
					}
					else
					{
						items.Add(itemCopy);
					}
				}
				return items;
			}
			// A null field stays null, and one [Serializable] object reached from two fields stays
			// shared in the copy through the map. Unity's plain serialization instead gives each
			// such field its own fresh instance, never null.
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable) && !(type.Namespace ?? "").StartsWith("System"))
			{
				copy = NewInstance(type, value);
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			return type.Assembly == typeof(Object).Assembly ? value : s_skip;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			MonoBehaviour.Call(so, "Awake", null, false);
			MonoBehaviour.Call(so, "OnEnable", null, false);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string name) { }
	}

	/// <summary>
	/// Takes one or two types here; Unity's attribute also has a constructor for three.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] m_types;

		public RequireComponent(Type requiredComponent)
		{
			m_types = new[] { requiredComponent };
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			m_types = new[] { requiredComponent, requiredComponent2 };
		}
	}
}
