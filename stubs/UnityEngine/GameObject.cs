// Stand-in for Unity's engine (UnityEngine): GameObject, components, the script lifecycle, Transform and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver, DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_template;
		internal bool m_keep;
		private readonly Transform m_transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			s_all.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any integer is kept as the layer in this stub, while Unity logs an error for a layer
		/// outside 0 to 31 and does not keep it.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform p = m_transform.m_parent;
				return !m_destroyed && m_activeSelf && (p == null ? !m_template : p.gameObject.activeInHierarchy);
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf != value)
			{
				bool was = activeInHierarchy;
				m_activeSelf = value;
				if (was != activeInHierarchy)
				{
					ActivationChanged(!was);
				}
			}
		}

		internal void ActivationChanged(bool active)
		{
			foreach (Component c in m_components.ToArray())
			{
				c.SetRunning(active);
			}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				if (child.gameObject.m_activeSelf)
				{
					child.gameObject.ActivationChanged(active);
				}
			}
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour)
			{
				MonoBehaviour.s_all.Add((MonoBehaviour)c);
			}
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in r.m_types)
				{
					if (t != null && !t.IsAbstract && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.Activate();
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return Collect(type, false, true).ToArray(); }
		public T[] GetComponents<T>() { return Collect(typeof(T), false, true).ConvertAll(c => (T)(object)c).ToArray(); }

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = Collect(type, true, false);
			return found.Count > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Collect(typeof(T), true, includeInactive).ConvertAll(c => (T)(object)c).ToArray();
		}

		private List<Component> Collect(Type type, bool children, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(type, children, includeInactive, found);
			return found;
		}

		private void Collect(Type type, bool children, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !m_activeSelf)
			{
				return;
			}
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					found.Add(c);
				}
			}
			if (children)
			{
				foreach (Transform child in m_transform.m_children)
				{
					child.gameObject.Collect(type, true, includeInactive, found);
				}
			}
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in s_all.ToArray())
			{
				if (go.name == parts[0] && go.activeInHierarchy && (!name.StartsWith("/") || go.m_transform.m_parent == null))
				{
					Transform t = parts.Length == 1 ? go.m_transform : go.m_transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in Collect(typeof(MonoBehaviour), true, false))
			{
				received |= MonoBehaviour.Call(b, methodName, parameter, parameter != null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		private bool Deliver(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				if (c is MonoBehaviour && !c.m_destroyed)
				{
					received |= MonoBehaviour.Call(c, methodName, value, value != null);
				}
			}
			return received;
		}

		internal override void DestroyNow()
		{
			if (activeInHierarchy)
			{
				ActivationChanged(false);
			}
			DestroyTree();
			m_transform.DetachFromParent();
		}

		private void DestroyTree()
		{
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				child.gameObject.DestroyTree();
			}
			foreach (Component c in m_components.ToArray())
			{
				if (!(c is Transform))
				{
					c.DestroyNow();
				}
			}
			m_destroyed = true;
			m_transform.m_destroyed = true;
			s_all.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;

		internal override Object NameOwner { get { return m_gameObject != null ? m_gameObject : this; } }
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Animation animation { get { return m_gameObject.animation; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public Collider collider { get { return m_gameObject.collider; } }
		public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_gameObject.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_gameObject.BroadcastMessage(methodName, parameter, options);
		}

		internal virtual void Activate() { m_awoken = true; }
		internal virtual void Deactivate() { }

		internal void SetRunning(bool active)
		{
			if (active)
			{
				Activate();
			}
			else
			{
				Deactivate();
			}
		}

		internal override void DestroyNow()
		{
			if (this is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Deactivate();
			if (m_awoken && this is MonoBehaviour)
			{
				MonoBehaviour.Call(this, "OnDestroy", null, false);
			}
			m_destroyed = true;
			m_gameObject.m_components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;
					SetRunning(value);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal static readonly List<MonoBehaviour> s_all = new List<MonoBehaviour>();
		internal static int s_deferDepth;
		internal static readonly List<MonoBehaviour> s_deferred = new List<MonoBehaviour>();
		private static readonly Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal bool m_started;
		private bool m_enableSent;

		public bool useGUILayout { get; set; } = true;
		internal bool Running { get { return !m_destroyed && m_enabled && m_awoken && m_gameObject.activeInHierarchy; } }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Coroutine.s_running.Add(co);
			co.Step();
			return co;
		}

		internal override void Activate()
		{
			if (m_destroyed || !m_gameObject.activeInHierarchy)
			{
				return;
			}
			if (s_deferDepth > 0)
			{
				s_deferred.Add(this);
				return;
			}
			if (!m_awoken)
			{
				m_awoken = true;
				Call(this, "Awake", null, false);
			}
			if (m_enabled && !m_enableSent && !m_destroyed && m_gameObject.activeInHierarchy)
			{
				m_enableSent = true;
				Call(this, "OnEnable", null, false);
			}
		}

		internal override void Deactivate()
		{
			if (m_enableSent)
			{
				m_enableSent = false;
				Call(this, "OnDisable", null, false);
			}
		}

		// Calls a script message by reflection, whatever its access, searching base classes; a returned IEnumerator runs as a coroutine.
		internal static bool Call(object target, string message, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(target.GetType(), message, hasArg);
			if (m == null)
			{
				return false;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { hasArg || !ps[0].ParameterType.IsValueType ? arg : Activator.CreateInstance(ps[0].ParameterType) };
			try
			{
				IEnumerator routine = m.Invoke(target, args) as IEnumerator;
				if (routine != null && target is MonoBehaviour)
				{
					((MonoBehaviour)target).StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.Write(LogType.Exception, e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.Write(LogType.Exception, message + ": " + e.Message);
			}
			return true;
		}

		private static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			MethodInfo found;
			if (!s_methods.TryGetValue((type, name, hasArg), out found))
			{
				bool exact = false;
				for (Type t = type; t != null && !exact && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						int count = m.GetParameters().Length;
						if (m.Name == name && count <= 1 && !m.IsAbstract && !m.ContainsGenericParameters && !exact)
						{
							exact = count == (hasArg ? 1 : 0);
							found = exact || found == null ? m : found;
						}
					}
				}
				s_methods[(type, name, hasArg)] = found;
			}
			return found;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		private Vector3 m_localPosition = Vector3.zero;
		private Quaternion m_localRotation = Quaternion.identity;
		private Vector3 m_localScale = Vector3.one;

		internal Transform() { }
		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public int childCount { get { return m_children.Count; } }
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
				return m_parent == null ? local : m_parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public void SetParent(Transform value)
		{
			if (value == m_parent || value != null && value.IsChildOf(this))
			{
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			DetachFromParent();
			m_parent = value;
			if (value != null)
			{
				value.m_children.Add(this);
			}
			position = pos;
			rotation = rot;
			m_localScale = value == null ? scale : Divide(scale, value.lossyScale);
			if (was != gameObject.activeInHierarchy)
			{
				gameObject.ActivationChanged(!was);
			}
		}

		internal void DetachFromParent()
		{
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
				m_parent = null;
			}
		}

		internal void CopyLocal(Transform source, Transform parent)
		{
			m_localPosition = source.m_localPosition;
			m_localRotation = source.m_localRotation;
			m_localScale = source.m_localScale;
			m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(this);
			}
		}

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_parent == null ? position : m_parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public void Translate(Vector3 translation) { position += TransformDirection(translation); }
		public void Rotate(Vector3 eulerAngles) { m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, while Unity
		/// throws a UnityException saying the transform child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.m_children.Find(c => c.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		public void DetachChildren()
		{
			foreach (Transform child in m_children.ToArray())
			{
				child.parent = null;
			}
		}

		/// <summary>
		/// This walks a copy of the child list taken when enumeration starts, so children
		/// reparented during the loop are still visited. Unity's enumerator reads childCount and
		/// GetChild afresh at each step.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress here jumps straight from 0 to 1, while Unity reports fractional progress as the
		/// operation runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> s_running = new List<Coroutine>();
		private readonly MonoBehaviour m_owner;
		private readonly IEnumerator m_routine;
		private object m_wait;
		private float m_until;
		private int m_frame;
		private Coroutine m_waiter;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}

		private bool Alive { get { return m_owner && m_owner.gameObject.activeInHierarchy; } }

		private bool Ready
		{
			get
			{
				if (m_frame == Time.frameCount)
				{
					return false;
				}
				if (m_wait is Coroutine)
				{
					return ((Coroutine)m_wait).m_done;
				}
				if (m_wait is WaitForSeconds)
				{
					return Time.time >= m_until;
				}
				return !(m_wait is AsyncOperation) || ((AsyncOperation)m_wait).isDone;
			}
		}

		internal void Step()
		{
			m_frame = Time.frameCount;
			bool more = false;
			try
			{
				more = m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.Write(LogType.Exception, e);
			}
			if (!more)
			{
				m_done = true;
				s_running.Remove(this);
				if (m_waiter != null && m_waiter.Alive && s_running.Contains(m_waiter) && m_waiter.m_frame != Time.frameCount)
				{
					m_waiter.Step();
				}
				return;
			}
			m_wait = m_routine.Current;
			if (m_wait is WaitForSeconds)
			{
				m_until = Time.time + ((WaitForSeconds)m_wait).m_seconds;
			}
			else if (m_wait is Coroutine)
			{
				((Coroutine)m_wait).m_waiter = this;
			}
		}

		internal static void RunAll()
		{
			foreach (Coroutine co in s_running.ToArray())
			{
				if (!co.Alive)
				{
					s_running.Remove(co);
				}
				else if (s_running.Contains(co) && co.Ready)
				{
					co.Step();
				}
			}
		}
	}
}
