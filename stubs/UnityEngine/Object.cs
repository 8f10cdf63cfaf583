// Stand-in for the Unity engine's object model: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_Name;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		internal bool m_Destroyed;

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// Only references are compared, so a destroyed object never equals null here, whereas
		/// Unity's Equals treats a destroyed object as null, just as its == does.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the name alone, whereas Unity adds the type in brackets after the name.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>
		/// Takes effect at the end of the frame, as in Unity.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Engine.DestroyLater(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		readonly Transform m_Transform;

		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.Created(this);
		}

		/// <summary>
		/// The first active object of the scene with that name, or null.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.FindActive(name);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = m_Transform.parent;
				return m_ActiveSelf && !m_Destroyed && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		internal bool IsAsset
		{
			get
			{
				Transform t = m_Transform;
				while (t.parent != null)
					t = t.parent;
				return t.gameObject.m_IsAsset;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			m_ActiveSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent<Component>(r.m_Type) == null)
					AddComponent(r.m_Type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in m_Components)
				if (c is T t && !c.m_Destroyed)
					return t;
			return null;
		}

		T GetComponent<T>(Type type) where T : Component
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return (T)c;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t && !c.m_Destroyed)
					found.Add(t);
			return found.ToArray();
		}

		/// <summary>
		/// Depth first, this object included; inactive objects are left out unless asked for.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			List<T> found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		static void Collect<T>(GameObject go, List<T> found, bool includeInactive) where T : class
		{
			if (!includeInactive && !go.m_ActiveSelf)
				return;
			found.AddRange(go.GetComponents<T>());
			for (int i = 0; i < go.transform.childCount; i++)
				Collect(go.transform.GetChild(i).gameObject, found, includeInactive);
		}

		/// <summary>
		/// Calls the named method, public or not, on every behaviour of this object that has it.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour b && !b.m_Destroyed)
					Engine.Call(b, methodName, value);
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_SeenActive;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		public T GetComponent<T>() where T : class { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return m_GameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInChildren<T>() where T : class { return m_GameObject.GetComponentInChildren<T>(); }

		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		/// <summary>
		/// Called once when the component first sits on an active object in the scene.
		/// </summary>
		internal virtual void OnFirstActive() { }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour b)
					Engine.RefreshBehaviour(b);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_IsEnabled;
		internal bool m_Started;
		internal Action m_Update;
		internal Action m_LateUpdate;

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Engine.CancelInvokes(this); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object routine = Engine.Call(this, methodName, value);
			return Engine.StartCoroutine(this, (IEnumerator)routine, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform m_Parent;
		readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// rotation and localRotation are independent fields that never change each other or
		/// position, whereas Unity keeps them linked through the parent.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		/// <summary>
		/// Keeping the world position also keeps the world scale, as in Unity.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 worldPos = position;
			Vector3 worldScale = lossyScale;
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = newParent;
			if (newParent != null)
				newParent.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = worldPos;
				localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
			}
			Engine.Refresh(gameObject);
		}

		internal void Attach(Transform newParent)
		{
			m_Parent = newParent;
			newParent.m_Children.Add(this);
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
		}

		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		/// <summary>
		/// Holds world position and scale only, with no rotation, whereas Unity's matrix includes
		/// rotation.
		/// </summary>
		public Matrix4x4 localToWorldMatrix { get { return new Matrix4x4(position, lossyScale); } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type;

		public RequireComponent(Type type) { m_Type = type; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
