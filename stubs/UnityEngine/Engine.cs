// Stand-in for the Unity engine's player loop: messages, instantiation, destruction, invokes and
// coroutines. Engine and Prefab are driver members for the start program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

#pragma warning disable SYSLIB0050 // Unity's serialization rules are read off the same attributes

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal string m_Name;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal int m_ResumeFrame;
		internal double m_ResumeTime;
		internal Coroutine m_WaitFor;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public static class Engine
	{
		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
		}

		const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Unity logs a script's exception and goes on; the start program does the same, tests let
		/// it fail the test.
		/// </summary>
		public static bool CatchExceptions = false;

		/// <summary>
		/// Runs one frame: input edges, Start, Update, invokes and coroutines, LateUpdate, then the
		/// destroys asked for during the frame. Destroys asked for between frames, by the driver's
		/// input, take effect first.
		/// </summary>
		public static void Frame(float seconds)
		{
			FlushDestroys();
			Time.Advance(seconds);
			Input.BeginFrame();
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			MonoBehaviour[] snapshot = s_Behaviours.ToArray();
			foreach (MonoBehaviour b in snapshot)
			{
				if (b.m_IsEnabled && !b.m_Destroyed && !b.m_Started)
				{
					b.m_Started = true;
					// A Start that returns IEnumerator has its returned iterator dropped by Call,
					// so its body never runs, unlike Unity, which runs such a Start as a
					// coroutine.
					Call(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in snapshot)
				if (b.m_IsEnabled && !b.m_Destroyed && b.m_Started && b.m_Update != null)
					Run(b.m_Update);
			RunInvokes();
			RunCoroutines();
			foreach (MonoBehaviour b in snapshot)
				if (b.m_IsEnabled && !b.m_Destroyed && b.m_Started && b.m_LateUpdate != null)
					Run(b.m_LateUpdate);
			FlushDestroys();
			Input.EndFrame();
		}

		/// <summary>
		/// Destroys the whole scene at once and clears time, input, invokes, coroutines, the
		/// in-memory PlayerPrefs and the billing stand-in. Prefab assets are kept.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && !go.IsAsset && go.transform.parent == null)
					DestroyNow(go);
			s_Objects.RemoveAll(go => go.m_Destroyed || !go.IsAsset);
			s_Behaviours.Clear();
			s_PendingDestroy.Clear();
			s_Invokes.Clear();
			s_Coroutines.Clear();
			Time.ResetTime();
			Input.ResetInput();
			PlayerPrefs.ResetMemory();
			Application.ResetApplication();
			GoogleIAB.ResetStandIn();
		}

		static void Run(Action action)
		{
			if (!CatchExceptions)
			{
				action();
				return;
			}
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
		}

		internal static void Created(GameObject go)
		{
			s_Objects.Add(go);
		}

		/// <summary>
		/// Driver: the nth (from 0) active object of that name, or null.
		/// </summary>
		public static GameObject FindActive(string name, int nth = 0)
		{
			return s_Objects.FindAll(go => go.name == name && go.activeInHierarchy && !go.IsAsset).ElementAtOrDefault(nth);
		}

		#region Messages

		static MethodInfo FindMethod(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(AllInstance))
				{
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
				}
				if (found != null)
					break;
			}
			s_Methods[(type, name)] = found;
			return found;
		}

		/// <summary>
		/// Calls a method by name, public or not, with the value when it takes one argument.
		/// </summary>
		internal static object Call(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null)
				return null;
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			object result = null;
			Run(() =>
			{
				try
				{
					result = m.Invoke(b, args);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			});
			return result;
		}

		static Action Bind(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null || m.GetParameters().Length != 0 || m.ReturnType != typeof(void))
				return null;
			return (Action)Delegate.CreateDelegate(typeof(Action), b, m);
		}

		#endregion

		#region Activation

		static void Register(MonoBehaviour b)
		{
			b.m_Update = Bind(b, "Update");
			b.m_LateUpdate = Bind(b, "LateUpdate");
			s_Behaviours.Add(b);
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.IsAsset)
				return;
			if (c is MonoBehaviour b)
			{
				Register(b);
				RefreshBehaviour(b);
			}
			else if (c.gameObject.activeInHierarchy)
			{
				FirstActive(c);
			}
		}

		static void FirstActive(Component c)
		{
			if (c.m_SeenActive)
				return;
			c.m_SeenActive = true;
			c.OnFirstActive();
		}

		/// <summary>
		/// Sends Awake, OnEnable and OnDisable to the object and its children as their active state
		/// changed.
		/// </summary>
		internal static void Refresh(GameObject go)
		{
			if (go.m_Destroyed || go.IsAsset)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour b)
					RefreshBehaviour(b);
				else if (go.activeInHierarchy)
					FirstActive(c);
			}
			foreach (Transform child in go.transform)
				Refresh(child.gameObject);
		}

		internal static void RefreshBehaviour(MonoBehaviour b)
		{
			GameObject go = b.gameObject;
			if (b.m_Destroyed || go.IsAsset)
				return;
			if (go.activeInHierarchy && !b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, "Awake", null);
			}
			bool active = go.activeInHierarchy;
			bool want = active && b.enabled && !b.m_Destroyed;
			if (want && !b.m_IsEnabled)
			{
				b.m_IsEnabled = true;
				Call(b, "OnEnable", null);
			}
			else if (!want && b.m_IsEnabled)
			{
				b.m_IsEnabled = false;
				Call(b, "OnDisable", null);
				if (!active)
					StopCoroutines(b, null);
			}
		}

		#endregion

		#region Destruction

		internal static void DestroyLater(Object obj)
		{
			if (obj == null || s_PendingDestroy.Contains(obj))
				return;
			s_PendingDestroy.Add(obj);
		}

		static void FlushDestroys()
		{
			while (s_PendingDestroy.Count > 0)
			{
				Object[] pending = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object obj in pending)
					DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				Flatten(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour b && b.m_IsEnabled)
						{
							b.m_IsEnabled = false;
							Call(b, "OnDisable", null);
						}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.m_Components.ToArray())
						DestroyComponent(c);
					g.m_Destroyed = true;
				}
				Transform parent = go.transform.parent;
				if (parent != null && !parent.m_Destroyed)
					go.transform.SetParent(null, false);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b && b.m_IsEnabled)
				{
					b.m_IsEnabled = false;
					Call(b, "OnDisable", null);
				}
				DestroyComponent(c);
				c.gameObject.m_Components.Remove(c);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
				return;
			if (c is MonoBehaviour b)
			{
				if (b.m_Awoken)
					Call(b, "OnDestroy", null);
				StopCoroutines(b, null);
				CancelInvokes(b);
			}
			c.m_Destroyed = true;
		}

		static void Flatten(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform)
				Flatten(child.gameObject, into);
		}

		#endregion

		#region Instantiation

		internal static Object Clone(Object original)
		{
			if (original is Texture2D texture)
				return texture.Copy();
			GameObject source = original is Component comp ? comp.gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			root.transform.localPosition = source.transform.position;
			root.transform.localScale = source.transform.lossyScale;
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, pair.Value, c.GetType(), map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Value is MonoBehaviour b)
					Register(b);
			Refresh(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.layer = src.layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			dst.transform.rotation = src.transform.rotation;
			dst.transform.localRotation = src.transform.localRotation;
			if (parent != null)
				dst.transform.Attach(parent);
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = dst;
				if (c is Behaviour b)
					((Behaviour)n).m_Enabled = b.m_Enabled;
				dst.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform)
				CopyTree(child.gameObject, dst.transform, map);
			return dst;
		}

		/// <summary>
		/// Copies what Unity serializes: public or [SerializeField] fields of plain values, engine
		/// objects, arrays and lists of them, and [Serializable] classes. References into the copied
		/// hierarchy are pointed at the copy.
		/// </summary>
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(AllInstance))
					if (IsSerialized(f))
						f.SetValue(dst, MapValue(f.GetValue(src), map));
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
				&& IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			// Every value type passes this check, so fields of any struct, even one without
			// [Serializable], are copied into clones; Unity serializes only primitives, enums, its
			// own structs and [Serializable] structs.
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(IEnumerable).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object MapValue(object value, Dictionary<object, object> map)
		{
			// A null field of a [Serializable] class stays null in the clone here; Unity's
			// serializer does not keep null for such a field and gives the copy a new default
			// instance instead.
			if (value == null)
				return null;
			if (value is Object o)
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string)
				return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(MapValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list)
					copy.Add(MapValue(item, map));
				return copy;
			}
			object result = Activator.CreateInstance(t, true);
			CopyFields(value, result, t, map);
			return result;
		}

		#endregion

		#region Invokes and coroutines

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.s_Time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour owner)
		{
			s_Invokes.RemoveAll(i => i.owner == (object)owner);
		}

		/// <summary>
		/// Invokes fire on inactive objects too, as in Unity, and stop when their object is destroyed.
		/// </summary>
		static void RunInvokes()
		{
			foreach (InvokeEntry entry in s_Invokes.ToArray())
			{
				if (entry.time > Time.s_Time + 1e-5 || !s_Invokes.Contains(entry))
					continue;
				s_Invokes.Remove(entry);
				if (!entry.owner.m_Destroyed)
					Call(entry.owner, entry.method, null);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner, m_Name = name };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in s_Coroutines)
				if (co.m_Owner == (object)owner && (name == null || co.m_Name == name))
					co.m_Done = true;
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		static void Step(Coroutine co)
		{
			Run(() =>
			{
				while (!co.m_Done)
				{
					IEnumerator top = co.m_Stack.Peek();
					if (!top.MoveNext())
					{
						co.m_Stack.Pop();
						co.m_Done = co.m_Stack.Count == 0;
						continue;
					}
					object current = top.Current;
					co.m_ResumeFrame = Time.frameCount + 1;
					co.m_ResumeTime = 0;
					co.m_WaitFor = null;
					if (current is WaitForSeconds wait)
						co.m_ResumeTime = Time.s_Time + wait.m_Seconds;
					else if (current is Coroutine other)
						co.m_WaitFor = other;
					else if (current is IEnumerator nested)
					{
						co.m_Stack.Push(nested);
						continue;
					}
					return;
				}
			});
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Owner.m_Destroyed)
				{
					co.m_Done = true;
					continue;
				}
				if (co.m_ResumeFrame > Time.frameCount || co.m_ResumeTime > Time.s_Time + 1e-5
					|| (co.m_WaitFor != null && !co.m_WaitFor.m_Done))
					continue;
				Step(co);
			}
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		#endregion
	}

	/// <summary>
	/// Driver: builds prefab assets in code. Assets never receive messages; Instantiate makes live
	/// copies of them.
	/// </summary>
	public static class Prefab
	{
		/// <summary>
		/// An asset holding T, whose empty engine-typed reference fields (GameObject, or a
		/// component of the engine or the UI library) get blank placeholder children named after
		/// the field: missing art is a blank placeholder.
		/// </summary>
		public static T Create<T>(string name) where T : Component
		{
			T component = Create(name).AddComponent<T>();
			FillPlaceholders(component);
			return component;
		}

		/// <summary>
		/// An empty asset, for prefabs whose fields are set before any placeholder is made.
		/// </summary>
		public static GameObject Create(string name)
		{
			GameObject go = new GameObject(name);
			go.m_IsAsset = true;
			return go;
		}

		public static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		public static T Child<T>(GameObject parent, string name) where T : Component
		{
			return Child(parent, name).AddComponent<T>();
		}

		public static void FillPlaceholders(Component component)
		{
			for (Type t = component.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					bool engineType = ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(Prefab).Assembly && !ft.IsAbstract);
					if (!engineType || !Engine.IsSerialized(f) || f.GetValue(component) as Object != null)
						continue;
					GameObject child = Child(component.gameObject, f.Name);
					f.SetValue(component, ft == typeof(GameObject) ? (object)child : child.AddComponent(ft));
				}
			}
		}
	}
}
