// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.Events): a plain
// object model that lets the game's scripts run on .NET. It is not a renderer. It keeps the GameObject /
// Component / Transform hierarchy, calls the MonoBehaviour messages in Unity's order, runs coroutines and
// Invoke, and holds the player loop (PlayerLoop, the stand-in's own class) that the host and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum KeyCode { None, Escape = 27, Return = 13, Space = 32 }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RuntimePlatform { Android = 11, IPhonePlayer = 8, LinuxPlayer = 13 }

	public class Object
	{
		private string m_Name = "";
		internal bool m_Destroyed;
		private static int s_NextId = 1;
		private readonly int m_Id = s_NextId++;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return m_Id; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}
		public override int GetHashCode() { return m_Id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			PlayerLoop.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) PlayerLoop.DestroyNow(obj); }
		/// <summary>
		/// Does nothing here. In Unity it keeps the object through a Single scene load, but this
		/// stub's LoadSceneAsync never destroys objects that already exist anyway.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = PlayerLoop.Clone(go);
			if (original is GameObject) return copy;
			return copy.GetComponent(original.GetType());
		}
		public static Object Instantiate(Object original, Transform parent)
		{
			Object o = Instantiate(original);
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.SetParent(parent, false);
			return o;
		}
		/// <summary>
		/// The rotation argument is ignored and the copy keeps the original's rotation; Unity
		/// applies it. Only the position is set.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.position = position;
			return o;
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in PlayerLoop.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && !IsNull(c)) found.Add(c);
			}
			return found.ToArray();
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		private Transform m_Transform;
		/// <summary>
		/// Any string can be set as a tag, whereas Unity throws when the tag is not defined in its
		/// tag manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.Attach(this);
			m_Components.Add(m_Transform);
			PlayerLoop.Register(this);
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool bare) { this.name = name; }
		internal void SetTransform(Transform t) { m_Transform = t; }

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				Transform p = m_Transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			bool after = activeInHierarchy;
			if (!before && after) PlayerLoop.Activate(this);
			else if (before && !after) PlayerLoop.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			m_Components.Add(c);
			if (activeInHierarchy) PlayerLoop.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !IsNull(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) if (c.GetType().Name == type && !IsNull(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return m_Components.Where(c => c is T && !IsNull(c)).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components) if (c is T && !IsNull(c)) found.Add((T)(object)c);
			foreach (Transform child in go.transform.m_Children.ToArray()) Collect(child.gameObject, includeInactive, found);
		}
		/// <summary>
		/// Looks at every object up the chain, active or not, whereas Unity's GetComponentInParent
		/// by default skips components on inactive game objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (c is MonoBehaviour && !IsNull(c) && PlayerLoop.Call(c, methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		/// <summary>
		/// Every object in the tree receives DontRequireReceiver and options is only passed down,
		/// so no error is logged when nothing has the method; Unity logs one under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.m_Children.ToArray())
				if (child.gameObject.activeInHierarchy) child.gameObject.BroadcastMessage(methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string trimmed = name.TrimStart('/');
				string first = trimmed.Split('/')[0];
				foreach (GameObject root in PlayerLoop.AllObjects().Where(g => g.transform.parent == null && g.name == first && g.activeInHierarchy))
				{
					Transform t = root.transform.Find(trimmed.Substring(first.Length).TrimStart('/'));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return PlayerLoop.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// Tags are never checked: an undefined tag gives null here, and an empty array from
		/// FindGameObjectsWithTag. Unity throws instead.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return PlayerLoop.AllObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return PlayerLoop.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal void Attach(GameObject go) { m_GameObject = go; }

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string t) { return m_GameObject.tag == t; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_GameObject.BroadcastMessage(methodName, value, options); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		/// <summary>
		/// A separate field, not derived from localRotation, so setting one leaves the other
		/// unchanged; in Unity both describe the same rotation.
		/// </summary>
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return IsNull(m_Parent) ? null : m_Parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			bool before = gameObject.activeInHierarchy;
			Vector3 world = position;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = newParent;
			if (newParent != null) newParent.m_Children.Add(this);
			// Only the world position is kept. Rotation and scale stay local values, so a scaled
			// new parent changes the world scale; Unity keeps world rotation and scale as well.
			if (worldPositionStays) position = world;
			bool after = gameObject.activeInHierarchy;
			if (!before && after) PlayerLoop.Activate(gameObject);
			else if (before && !after) PlayerLoop.Deactivate(gameObject);
		}
		public Vector3 position
		{
			// Rotation plays no part: the local offset is scaled axis by axis and added to the
			// parent's position. Example: parent at (1,0,0) with lossyScale (2,2,2) and
			// localPosition (1,1,0) gives (3,2,0). Unity also rotates the offset by the parent's
			// rotation.
			get { Transform p = parent; return p == null ? localPosition : p.position + Vector3.Scale(p.lossyScale, localPosition); }
			set
			{
				Transform p = parent;
				if (p == null) { localPosition = value; return; }
				Vector3 s = p.lossyScale, d = value - p.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		public Vector3 lossyScale { get { Transform p = parent; return p == null ? localScale : Vector3.Scale(p.lossyScale, localScale); } }
		/// <summary>
		/// Both read the local values and ignore the parents, unlike Unity's world rotation.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }
		public Transform root { get { Transform t = this; while (t.parent != null) t = t.parent; return t; } }
		public int childCount { get { return m_Children.Count(c => !IsNull(c)); } }
		public Transform GetChild(int index) { return m_Children.Where(c => !IsNull(c)).ElementAt(index); }
		public int GetSiblingIndex() { return parent == null ? 0 : parent.m_Children.IndexOf(this); }
		public void SetAsLastSibling() { if (parent != null) { parent.m_Children.Remove(this); parent.m_Children.Add(this); } }
		public void SetAsFirstSibling() { if (parent != null) { parent.m_Children.Remove(this); parent.m_Children.Insert(0, this); } }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.m_Children.FirstOrDefault(c => !IsNull(c) && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parent) if (t == p) return true; return false; }
		/// <summary>
		/// Adds to localPosition, so under a parent with lossyScale (2,2,2) a Translate of (1,0,0)
		/// moves the world position by 2. Unity's default Space.Self moves along the object's own
		/// rotated axes, in world units.
		/// </summary>
		public void Translate(Vector3 v) { localPosition += v; }
		public void DetachChildren() { foreach (Transform c in m_Children.ToArray()) c.SetParent(null); }
		public IEnumerator GetEnumerator() { return m_Children.Where(c => !IsNull(c)).ToList().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_EnabledState;
		internal bool m_Awoken;
		internal bool m_Started;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (value && m_Awoken && gameObject.activeInHierarchy) PlayerLoop.Enable(this);
				else if (!value && m_EnabledState) PlayerLoop.Disable(this);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// No physics step runs here, so Ready treats this like yield null and resumes it on the next
	/// frame's coroutine pass. Unity resumes it after the next FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal object m_Wait;
		internal float m_ResumeAt;
		internal int m_Frame;
		internal bool m_InEnd;
		internal Coroutine m_Parent;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_Destroyed || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return PlayerLoop.StartCoroutine(this, routine);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
		}
		public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, c => c.m_Routine == routine); }
		public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, c => c.m_Routine.GetType().Name.Contains("<" + methodName + ">")); }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }
	}

	/// <summary>The stand-in's own player loop: frames, messages, coroutines, Invoke, deferred Destroy.</summary>
	public static class PlayerLoop
	{
		private class Invocation { public MonoBehaviour owner; public string method; public float due; public float rate; }

		private static List<GameObject> s_Objects = new List<GameObject>();
		private static List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static List<Invocation> s_Invokes = new List<Invocation>();
		private static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		private static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		/// <summary>Seconds one frame advances the clock in Frame(); the host's real-time run uses the wall clock.</summary>
		public static float FixedDeltaTime = 0.05f;
		public static bool QuitRequested;
		/// <summary>Exceptions thrown by scripts during messages and coroutines (Unity logs them and goes on).</summary>
		public static List<Exception> Exceptions = new List<Exception>();
		public static List<string> Log = new List<string>();
		public static bool Echo = true;

		/// <summary>A fresh world: no objects, clock at zero, no input, an empty log.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) go.m_Destroyed = true;
			foreach (GameObject go in s_Objects) foreach (Component c in go.m_Components) c.m_Destroyed = true;
			s_Objects.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear();
			Exceptions.Clear(); Log.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.Clear();
			Application.targetFrameRate = -1;
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static IEnumerable<GameObject> AllObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToList(); }

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
				if (found == null && argCount == 1)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
				if (found != null) break;
			}
			s_Methods[key] = found;
			return found;
		}

		/// <summary>Calls a message by name; an IEnumerator result starts as a coroutine. False when the method is absent.</summary>
		internal static bool Call(Component target, string name, object arg = null, bool hasArg = true)
		{
			MethodInfo m = FindMethod(target.GetType(), name, hasArg && arg != null ? 1 : 0);
			if (m == null && hasArg && arg == null) m = FindMethod(target.GetType(), name, 1);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator && target is MonoBehaviour && !Object.IsNull(target) && target.gameObject.activeInHierarchy)
					StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return true;
		}
		private static void Message(Behaviour b, string name) { if (b is MonoBehaviour) Call(b, name, null, false); }
		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || Object.IsNull(b)) return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Message(b, "Awake");
			}
			if (b.m_Enabled && !b.m_EnabledState && !Object.IsNull(b) && b.gameObject.activeInHierarchy) Enable(b);
		}
		internal static void Enable(Behaviour b) { b.m_EnabledState = true; Message(b, "OnEnable"); }
		internal static void Disable(Behaviour b) { b.m_EnabledState = false; Message(b, "OnDisable"); }

		private static List<GameObject> Tree(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			for (int i = 0; i < list.Count; i++) foreach (Transform t in list[i].transform.m_Children) if (!Object.IsNull(t)) list.Add(t.gameObject);
			return list;
		}
		internal static void Activate(GameObject go)
		{
			foreach (GameObject g in Tree(go))
				if (g.activeInHierarchy) foreach (Component c in g.m_Components.ToArray()) Wake(c);
		}
		internal static void Deactivate(GameObject go)
		{
			foreach (GameObject g in Tree(go))
				foreach (Component c in g.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null) continue;
					if (b.m_EnabledState) Disable(b);
					if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, x => true);
				}
		}

		internal static void ScheduleDestroy(Object obj, float t) { s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			Component comp = obj as Component;
			if (comp != null)
			{
				// Destroying a Transform destroys its whole game object and children here, whereas
				// Unity refuses and logs an error.
				if (comp is Transform) { DestroyNow(comp.gameObject); return; }
				Kill(comp);
				comp.gameObject.m_Components.Remove(comp);
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null) { obj.m_Destroyed = true; return; }
			List<GameObject> tree = Tree(go);
			foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) Kill(c);
			if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
			foreach (GameObject g in tree)
			{
				g.m_Destroyed = true;
				foreach (Component c in g.m_Components) c.m_Destroyed = true;
				s_Objects.Remove(g);
			}
		}
		private static void Kill(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				if (b.m_EnabledState) Disable(b);
				if (b is MonoBehaviour)
				{
					StopCoroutines((MonoBehaviour)b, x => true);
					CancelInvoke((MonoBehaviour)b, null);
				}
				if (b.m_Awoken) Message(b, "OnDestroy");
			}
			c.m_Destroyed = true;
		}

		/// <summary>Instantiate: copies the hierarchy and its components; references inside the copied hierarchy point at the copies.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> copies = new List<Component>();
			GameObject root = CloneTree(original, null, map, copies);
			root.name = original.name + "(Clone)";
			foreach (Component c in copies) Remap(c, map);
			if (root.activeInHierarchy) Activate(root);
			return root;
		}
		private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
		{
			GameObject go = new GameObject(src.name, true);
			go.tag = src.tag; go.layer = src.layer; go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			foreach (Component c in src.m_Components)
			{
				if (Object.IsNull(c)) continue;
				// MemberwiseClone copies every field, private and non-serialized ones included,
				// whereas Unity's Instantiate carries over only serialized fields. Objects held in
				// such fields end up shared by the original and the copy.
				Component copy = (Component)c.ShallowCopy();
				copy.m_GameObject = go;
				Behaviour b = copy as Behaviour;
				if (b != null) { b.m_Awoken = false; b.m_Started = false; b.m_EnabledState = false; }
				Transform t = copy as Transform;
				if (t != null) { t.m_Children = new List<Transform>(); t.m_Parent = parent; go.SetTransform(t); if (parent != null) parent.m_Children.Add(t); }
				go.m_Components.Add(copy);
				map[c] = copy;
				copies.Add(copy);
			}
			s_Objects.Add(go);
			foreach (Transform child in src.transform.m_Children.ToArray())
				if (!Object.IsNull(child)) CloneTree(child.gameObject, go.transform, map, copies);
			return go;
		}
		private static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.DeclaringType == typeof(Transform) && (f.Name == "m_Parent" || f.Name == "m_Children")) continue;
					object v = f.GetValue(c);
					Object o = v as Object;
					Object mapped;
					// Only fields holding an Object, and arrays of Objects, are pointed at the
					// copies. Any other reference is shared by the original and the copy and still
					// names the original objects, a List<T> of components included. Unity gives
					// the copy its own serialized lists and remaps them too.
					if (o != null && map.TryGetValue(o, out mapped)) f.SetValue(c, mapped);
					else if (v is Array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
						{
							Object e = a.GetValue(i) as Object;
							if (e != null && map.TryGetValue(e, out mapped)) a.SetValue(mapped, i);
						}
						f.SetValue(c, a);
					}
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}
		private static void Step(Coroutine co)
		{
			if (co.m_Done) return;
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more || Object.IsNull(co.m_Owner)) { Finish(co); return; }
			object w = co.m_Routine.Current;
			co.m_Frame = Time.frameCount;
			co.m_InEnd = s_InEndPhase;
			co.m_Wait = w;
			if (w is WaitForSeconds) co.m_ResumeAt = Time.time + ((WaitForSeconds)w).m_Seconds;
			else if (w is IEnumerator && !(w is CustomYieldInstruction) && !(w is WWW))
			{
				Coroutine child = StartCoroutine(co.m_Owner, (IEnumerator)w);
				co.m_Wait = child;
			}
			if (co.m_Wait is Coroutine)
			{
				Coroutine child = (Coroutine)co.m_Wait;
				if (child.m_Done) Step(co);
				else child.m_Parent = co;
			}
		}
		private static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
			Coroutine parent = co.m_Parent;
			co.m_Parent = null;
			if (parent != null && !parent.m_Done && parent.m_Wait == co) Step(parent);
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (co.m_Owner == (object)owner && which(co)) { co.m_Done = true; s_Coroutines.Remove(co); }
		}
		private static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.m_Wait;
			if (w is WaitForEndOfFrame) return endOfFrame && (co.m_Frame < Time.frameCount || !co.m_InEnd);
			if (endOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).m_Done;
			if (w is WaitForSeconds) return Time.time >= co.m_ResumeAt - 1e-5f;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			return co.m_Frame < Time.frameCount;
		}
		private static bool s_InEndPhase;
		private static void RunCoroutines(bool endOfFrame)
		{
			s_InEndPhase = endOfFrame;
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || !Ready(co, endOfFrame)) continue;
				Step(co);
			}
			s_InEndPhase = false;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Any(i => i.owner == (object)owner && i.method == method);
		}
		private static void RunInvokes()
		{
			foreach (Invocation inv in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(inv) || Time.time < inv.due - 1e-5f) continue;
				if (inv.rate < 0f) s_Invokes.Remove(inv);
				else inv.due += Math.Max(inv.rate, 1e-4f);
				if (!Object.IsNull(inv.owner)) Call(inv.owner, inv.method, null, false);
			}
		}

		private static List<Behaviour> Behaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in s_Objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components.ToArray())
						if (c is MonoBehaviour && !Object.IsNull(c) && ((Behaviour)c).m_Enabled) list.Add((Behaviour)c);
			return list;
		}

		/// <summary>Runs one frame: Start for new behaviours, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy.</summary>
		public static void Frame() { Frame(FixedDeltaTime); }
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			foreach (Behaviour b in Behaviours())
			{
				if (b.m_Started || Object.IsNull(b) || !b.isActiveAndEnabled) continue;
				b.m_Started = true;
				Message(b, "Start");
			}
			foreach (Behaviour b in Behaviours()) if (b.m_Started && !Object.IsNull(b) && b.isActiveAndEnabled) Message(b, "Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (Behaviour b in Behaviours()) if (b.m_Started && !Object.IsNull(b) && b.isActiveAndEnabled) Message(b, "LateUpdate");
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
			{
				if (Time.time + 1e-5f < d.Value) continue;
				s_Destroys.Remove(d);
				DestroyNow(d.Key);
			}
			Input.Clear();
		}

		/// <summary>Runs n frames of the fixed step.</summary>
		public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Frame(); }
		/// <summary>Runs frames until the condition holds; false when it did not within maxFrames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 2000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}
		/// <summary>Runs frames for the given seconds of game time.</summary>
		public static void RunSeconds(float seconds) { float end = Time.time + seconds; while (Time.time < end - 1e-5f) Frame(); }

		/// <summary>The host's loop: real time, about 60 frames a second, until Application.Quit; beforeFrame feeds input.</summary>
		public static void RunRealTime(Action beforeFrame)
		{
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			double last = 0;
			while (!QuitRequested)
			{
				if (beforeFrame != null) beforeFrame();
				if (QuitRequested) break;
				double now = clock.Elapsed.TotalSeconds;
				Frame((float)(now - last));
				last = now;
				System.Threading.Thread.Sleep(16);
			}
		}

		internal static void Quit()
		{
			if (QuitRequested) return;
			// Only OnApplicationQuit is sent before the loop stops; objects stay alive with no
			// OnDisable or OnDestroy. Unity destroys every object after OnApplicationQuit and
			// sends both.
			foreach (Behaviour b in Behaviours()) Message(b, "OnApplicationQuit");
			QuitRequested = true;
		}
		/// <summary>Sends OnApplicationPause(paused) to every active behaviour, as the device does.</summary>
		public static void Pause(bool paused)
		{
			foreach (Behaviour b in Behaviours()) Call(b, "OnApplicationPause", paused);
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float unscaledTime;
		public static float timeScale = 1f;
		public static int frameCount;
		/// <summary>
		/// The sum of the frame steps, which stays the same within a frame and, under Frame(),
		/// follows FixedDeltaTime rather than the wall clock. Unity's realtimeSinceStartup reads
		/// real time at each call.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		/// <summary>
		/// Never restarts, because loading a scene does not touch Time; Unity resets
		/// timeSinceLevelLoad when a level loads.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		internal static void Reset() { time = 0; deltaTime = 0; unscaledDeltaTime = 0; unscaledTime = 0; timeScale = 1f; frameCount = 0; }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			// There is no upper bound, so a long gap between RunRealTime frames becomes one large
			// deltaTime. Unity clamps deltaTime to Time.maximumDeltaTime.
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public static class Input
	{
		private static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		private static bool[] s_MouseUp = new bool[3];
		private static bool[] s_MouseDown = new bool[3];
		public static Vector3 mousePosition;

		/// <summary>Host: the key goes down for the next frame.</summary>
		public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }
		/// <summary>Host: a tap (button down and up) at a screen position for the next frame.</summary>
		public static void Tap(Vector3 position) { mousePosition = position; s_MouseDown[0] = true; s_MouseUp[0] = true; }
		internal static void Clear() { s_KeysDown.Clear(); s_MouseUp = new bool[3]; s_MouseDown = new bool[3]; }

		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		/// <summary>
		/// Gives the same as GetKeyDown: true during the frame after PressKey, never on release. In
		/// Unity GetKeyUp is true in the frame the key is let go.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return s_KeysDown.Contains(key); }
		/// <summary>
		/// True for one frame only, because Input.Clear empties the keys at the end of every frame;
		/// Unity's GetKey stays true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetMouseButtonUp(int button) { return s_MouseUp[button]; }
		public static bool GetMouseButtonDown(int button) { return s_MouseDown[button]; }
		/// <summary>
		/// Likewise true only in the frame of a Tap, not for as long as a button is held as in
		/// Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return s_MouseDown[button]; }
		/// <summary>
		/// Always 0 here, because a Tap drives only the mouse calls; on a Unity device build
		/// touches are reported.
		/// </summary>
		public static int touchCount { get { return 0; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes that follow no window, while Unity reports the display's resolution.
		/// ScreenToWorldPoint reads these values.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
		public static int sleepTimeout;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static string persistentDataPath = Path.GetTempPath();
		/// <summary>
		/// A plain field set to Android wherever this runs; Unity's platform is read-only and names
		/// the player actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isPlaying { get { return true; } }
		public static void Quit() { Debug.Log("Application.Quit"); PlayerLoop.Quit(); }
		/// <summary>
		/// Only logs the address, while Unity hands it to the system, which opens it in a browser
		/// or another app.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	public static class Debug
	{
		private static void Write(string level, object message)
		{
			string line = level + (message == null ? "Null" : message.ToString());
			PlayerLoop.Log.Add(line);
			if (PlayerLoop.Echo) Console.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
	}

	/// <summary>Kept in a JSON file (PlayerPrefs.FilePath, a setting) so a saved game survives a restart; in memory when no path is set.</summary>
	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		private static Store s_Store;
		private static string s_Path;

		public static string FilePath
		{
			get { return s_Path; }
			set { s_Path = value; s_Store = null; }
		}
		private static Store Data
		{
			get
			{
				if (s_Store == null)
				{
					s_Store = s_Path != null && File.Exists(s_Path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(s_Path)) : new Store();
				}
				return s_Store;
			}
		}
		private static void Remove(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); }

		/// <summary>
		/// When FilePath is set, every Set writes the whole JSON file at once; Unity keeps changes
		/// in memory until Save or quitting.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Save(); }
		public static void DeleteAll() { s_Store = new Store(); Save(); }
		public static void Save()
		{
			if (s_Path != null) File.WriteAllText(s_Path, JsonSerializer.Serialize(Data));
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] m_Bytes;
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
	}

	/// <summary>Reads files under Resources.Root (the game's src/Resources, copied to the output): text as TextAsset, images as blank Sprite/Texture2D.</summary>
	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		private static readonly string[] s_Images = { ".png", ".jpg" };

		private static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			if (s_Images.Contains(ext))
			{
				// The file's pixels and size are never read, so each image loads as a blank 4 by 4
				// texture named after the file; Unity loads the real image.
				if (type == typeof(Sprite)) return new Sprite { name = name, texture = new Texture2D(4, 4) { name = name } };
				if (type.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(4, 4) { name = name };
				return null;
			}
			if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = name };
			return null;
		}
		private static IEnumerable<string> Files(string dir, string pattern)
		{
			return Directory.Exists(dir) ? Directory.GetFiles(dir, pattern).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string full = Path.Combine(Root, path);
			foreach (string f in Files(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*"))
			{
				Object o = LoadFile(f, type);
				if (o != null) return o;
			}
			return null;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			return Files(Path.Combine(Root, path), "*").Select(f => LoadFile(f, type)).Where(o => o != null).ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Done = true }; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal int m_DoneFrame = -1;
		/// <summary>
		/// Read nowhere, so a scene load completes on the next frame even when this is false; Unity
		/// holds the load at progress 0.9 until it is set true.
		/// </summary>
		public bool allowSceneActivation = true;
		public bool isDone { get { return m_Done || (m_DoneFrame >= 0 && Time.frameCount >= m_DoneFrame); } }
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	/// <summary>WWW over real HTTP (GET, or form POST with a WWWForm). WWW.Proxy, from http_proxy by default, is the setting that points the game at this machine.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public static string Proxy = Environment.GetEnvironmentVariable("http_proxy");
		private readonly Task m_Task;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			m_Task = Task.Run(() => Fetch(url, form));
		}
		private async Task Fetch(string url, WWWForm form)
		{
			try
			{
				HttpClientHandler handler = new HttpClientHandler();
				if (!string.IsNullOrEmpty(Proxy)) { handler.Proxy = new WebProxy(Proxy); handler.UseProxy = true; }
				else handler.UseProxy = false;
				using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
				{
					HttpResponseMessage response = form == null ? await client.GetAsync(url)
						: await client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields));
					m_Bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { m_Error = e.Message; }
		}
		public string url { get; private set; }
		public bool isDone { get { return m_Task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return isDone ? m_Error : null; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
		public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public void Dispose() { }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); } }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		/// <summary>
		/// Compares each component exactly, while Unity's Vector2 == is approximate, like this
		/// stub's Vector3 ==.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta)
		{
			Vector3 d = target - current; float m = d.magnitude;
			return m <= maxDelta || m == 0f ? target : current + d / m * maxDelta;
		}
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		/// <summary>
		/// Always the identity, whatever the angles, while Unity builds the rotation from them.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) { return identity; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Matrix4x4 { }

	public static class Mathf
	{
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Abs(float v) { return Math.Abs(v); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int RoundToInt(float v) { return (int)Math.Round(v); }
		public static int FloorToInt(float v) { return (int)Math.Floor(v); }
		public static float Sin(float v) { return (float)Math.Sin(v); }
		public const float PI = (float)Math.PI;
	}

	public static class Random
	{
		private static System.Random s_Random = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
		public static float value { get { return (float)s_Random.NextDouble(); } }
	}

	public static class GUIUtility
	{
		public static Matrix4x4 matrix;
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot) { }
	}

	public class Texture : Object
	{
		public int width, height;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Does nothing, so the texture never receives screen content; Unity copies the screen's
		/// pixels into it.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }
		/// <summary>
		/// Returns the same fixed bytes whatever the texture holds, while Unity encodes the pixels.
		/// ScreenshotManager.SaveImage writes these bytes as they are.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }; }
	}
	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
	}
	public class AudioClip : Object
	{
		public float length;
	}
	public class Font : Object { }
	public class Material : Object { }

	/// <summary>An asset bundle: named assets added by whoever builds it.</summary>
	public class AssetBundle : Object
	{
		public Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public Object LoadAsset(string name, Type type)
		{
			Object o;
			return assets.TryGetValue(name, out o) && type.IsInstanceOfType(o) ? o : null;
		}
		public string[] GetAllAssetNames() { return assets.Keys.ToArray(); }
		/// <summary>
		/// Does nothing and the assets stay in the dictionary, while Unity releases the bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	/// <summary>Legacy animation: clips are engine assets, so Play records the clip and plays for one frame.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public string lastPlayed;
		private int m_PlayFrame = -1;
		public bool Play() { return Play("default"); }
		public bool Play(string animation)
		{
			lastPlayed = animation;
			m_PlayFrame = Time.frameCount;
			return true;
		}
		public void Stop() { m_PlayFrame = -1; }
		public bool isPlaying { get { return m_PlayFrame == Time.frameCount; } }
		public bool IsPlaying(string name) { return isPlaying && lastPlayed == name; }
		public IEnumerator GetEnumerator() { return Enumerable.Empty<object>().GetEnumerator(); }
	}

	/// <summary>Animator: parameters are kept; state machines are engine assets.</summary>
	public class Animator : Behaviour
	{
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void Play(string stateName) { parameters["state"] = stateName; }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Gives the first Camera found on an active object, in creation order, without looking at
		/// tags. Unity's Camera.main is the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
		public float orthographicSize = 1f;
		/// <summary>An orthographic camera over the screen: pixels map to world units around the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 2f * orthographicSize / Screen.height;
			return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
		}
	}

	public class Renderer : Component { public bool enabled = true; }
	public class Collider2D : Behaviour { }
	public class GUIText : Behaviour { public string text = ""; }
	public class BoxCollider2D : Collider2D { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	public class ParticleSystem : Component { public void Play() { } public void Stop() { } }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public class UnityEvent
	{
		private UnityAction m_Calls;
		public void AddListener(UnityAction call) { m_Calls += call; }
		public void RemoveListener(UnityAction call) { m_Calls -= call; }
		public void Invoke() { if (m_Calls != null) m_Calls(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	/// <summary>Scenes are engine files, not written here: loading makes an empty root named after the scene and tagged SCENE.</summary>
	public static class SceneManager
	{
		/// <summary>The stand-in's own hook: the host or a test may fill a scene's root as the scene file would.</summary>
		public static Action<GameObject> sceneBuilder;

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		/// <summary>
		/// The mode is ignored, so Single leaves every object already loaded in place; Unity
		/// unloads the current scenes first.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			Debug.Log("LoadScene " + sceneName);
			GameObject root = new GameObject(sceneName);
			root.tag = "SCENE";
			// The builder runs at once, so components it adds get Awake and OnEnable before this
			// returns. Unity wakes an asynchronously loaded scene on a later frame.
			if (sceneBuilder != null) sceneBuilder(root);
			return new AsyncOperation { m_DoneFrame = Time.frameCount + 1 };
		}
		/// <summary>Unity's synchronous unload: the scene's objects are gone at once, before the next scene wakes.</summary>
		public static bool UnloadScene(string sceneName)
		{
			GameObject root = PlayerLoopScenes.Find(sceneName);
			if (root == null) return false;
			Debug.Log("UnloadScene " + sceneName);
			Object.DestroyImmediate(root);
			return true;
		}
	}

	internal static class PlayerLoopScenes
	{
		internal static GameObject Find(string name)
		{
			foreach (GameObject g in GameObject.FindGameObjectsWithTag("SCENE")) if (g.name == name) return g;
			return null;
		}
	}
}
