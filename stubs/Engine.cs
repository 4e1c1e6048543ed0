// Stand-in for the game engine's object model (UnityEngine): scene objects, components, messages,
// coroutines and the frame loop. Host is not an engine type: it is what the start (example/) calls
// to play the engine's part (run frames, mark prefabs, read what the devices did).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		internal virtual bool Alive => !destroyed;

		// A destroyed object equals null.
		public static bool operator == (Object a, Object b)
		{
			bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
			return aNull || bNull ? aNull == bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) => !(a == b);

		public static implicit operator bool (Object o) => o != null;

		public override bool Equals (object other) => ReferenceEquals (this, other);

		public override int GetHashCode () => base.GetHashCode ();

		/// <summary>
		/// Only a GameObject can be copied here: a component passed in fails the cast, whereas
		/// Unity copies the component's whole object and returns the new component.
		/// </summary>
		public static T Instantiate<T> (T original) where T : Object => (T)(Object)Host.Clone ((GameObject)(Object)original);

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate (original);
			((GameObject)(Object)copy).transform.position = position;
			((GameObject)(Object)copy).transform.rotation = rotation;
			return copy;
		}

		public static void Destroy (Object obj, float t = 0) => Host.Destroy (obj, t);

		public static T FindObjectOfType<T> () where T : Object => (T)FindObjectOfType (typeof (T));

		public static Object FindObjectOfType (Type type) => FindObjectsOfType (type).FirstOrDefault ();

		public static T[] FindObjectsOfType<T> () where T : Object => FindObjectsOfType (typeof (T)).Cast<T> ().ToArray ();

		static IEnumerable<Object> FindObjectsOfType (Type type) => Host.objects.Where (g => g.activeInHierarchy)
			.SelectMany (g => g.components.Cast<Object> ().Prepend (g)).Where (type.IsInstanceOfType);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool inScene = true;
		public string tag = "Untagged";

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform ();
			Attach (transform);
			Host.objects.Add (this);
		}

		public Transform transform { get; }

		public bool activeSelf { get; internal set; } = true;

		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			activeSelf = value;
			Host.Refresh (this);
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		public Component AddComponent (Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes (typeof (RequireComponent), true)) {
				if (GetComponent<Component> (required.type) == null)
					AddComponent (required.type);
			}
			var component = (Component)Activator.CreateInstance (type);
			Attach (component);
			Host.Refresh (this);
			return component;
		}

		internal void Attach (Component component)
		{
			component.gameObject = this;
			Host.FillEmptyFields (component);
			components.Add (component);
		}

		T GetComponent<T> (Type type) => components.Where (type.IsInstanceOfType).Cast<T> ().FirstOrDefault ();

		public T GetComponent<T> () => GetComponent<T> (typeof (T));

		public T[] GetComponentsInChildren<T> () => Host.Walk (this).Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();

		public bool CompareTag (string value) => tag == value;
	}

	public class Component : Object
	{
		internal bool awake, running, started;

		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		internal override bool Alive => !destroyed && gameObject.Alive;

		public T GetComponent<T> () => gameObject.GetComponent<T> ();

		public T[] GetComponentsInChildren<T> () => gameObject.GetComponentsInChildren<T> ();

		public bool CompareTag (string value) => gameObject.CompareTag (value);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get => m_Enabled;
			set {
				m_Enabled = value;
				Host.Refresh (gameObject);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine) => Host.StartCoroutine (this, routine);

		public void StopAllCoroutines () => Host.routines.RemoveAll (r => ReferenceEquals (r.owner, this));

		/// <summary>
		/// Writes to standard error, whereas Unity's print goes to the Debug log.
		/// </summary>
		public static void print (object message) => Console.Error.WriteLine (message);
	}

	public class Transform : Component
	{
		Transform parentNode;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		// Rotation and scale are not composed with the parent's; a child keeps its offset when its
		// parent moves.
		public Quaternion rotation { get => localRotation; set => localRotation = value; }

		public Vector3 position {
			get => parentNode is null ? localPosition : parentNode.position + localPosition;
			set => localPosition = parentNode is null ? value : value - parentNode.position;
		}

		public Transform parent { get => parentNode; set => SetParent (value); }

		public void SetParent (Transform parent) => SetParent (parent, true);

		public void SetParent (Transform parent, bool worldPositionStays)
		{
			Vector3 world = position;
			parentNode?.children.Remove (this);
			parentNode = parent;
			parent?.children.Add (this);
			if (worldPositionStays)
				position = world;
		}

		public Transform FindChild (string childName) => children.FirstOrDefault (c => c.name == childName);

		public int childCount => children.Count;

		public Transform GetChild (int index) => children [index];
	}

	// Only named by the touch plug-in's Finger.cs.
	public static class Debug
	{
	}

	public class HideInInspector : Attribute
	{
	}

	public class SerializeField : Attribute
	{
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header)
		{
		}
	}

	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute (float height)
		{
		}
	}

	public class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent (Type type)
		{
			this.type = type;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator body;
		internal float resumeAt;
		internal int resumeFrame;
	}

	public class YieldInstruction
	{
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		/// <summary>
		/// A fixed step that Host.Frame adds to time each frame, unlike Unity, where deltaTime is
		/// the measured length of the last frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Coroutine> routines = new List<Coroutine> ();
		static readonly List<(float time, Object obj)> delayed = new List<(float, Object)> ();
		static readonly List<string> output = new List<string> ();
		static int frameCount;
		static bool loading;
		internal static string pendingScene, activeScene;

		/// <summary>Set by Application.Quit.</summary>
		public static bool quitting;

		/// <summary>True when no scene is waiting to load and no coroutine or tween is running.</summary>
		public static bool Resting => pendingScene == null && routines.Count == 0 && !Object.FindObjectsOfType<Behaviour> ().Any (b => b is ITicking t && t.Ticking);

		internal interface ITicking
		{
			bool Ticking { get; }
		}

		/// <summary>Takes a built object out of the scene, as a prefab asset that is only ever copied.</summary>
		public static void MakePrefab (GameObject prefab)
		{
			foreach (GameObject g in Walk (prefab)) {
				g.inScene = false;
				objects.Remove (g);
			}
		}

		/// <summary>Writes what a device did (a sound heard, an address opened) for the host to show.</summary>
		public static void Log (string line) => output.Add (line);

		/// <summary>What the devices did since the last call.</summary>
		public static string[] TakeOutput ()
		{
			string[] lines = output.ToArray ();
			output.Clear ();
			return lines;
		}

		/// <summary>One frame: a pending scene load, Start, Update, coroutines, delayed destroys.</summary>
		public static void Frame ()
		{
			if (pendingScene != null)
				LoadScene ();
			Component[] live = objects.ToArray ().SelectMany (g => g.components).Where (c => c.running).ToArray ();
			foreach (Component c in live.Where (c => !c.started)) {
				c.started = true;
				Send (c, "Start");
			}
			foreach (Component c in live.Where (c => c.running))
				Send (c, "Update");
			foreach (Coroutine r in routines.ToArray ()) {
				if (routines.Contains (r) && frameCount >= r.resumeFrame && Time.time >= r.resumeAt)
					Resume (r);
			}
			foreach (var entry in delayed.Where (d => d.time <= Time.time).ToArray ()) {
				delayed.Remove (entry);
				Destroy (entry.obj, 0);
			}
			frameCount++;
			Time.time += Time.deltaTime;
		}

		static void LoadScene ()
		{
			foreach (GameObject root in objects.Where (g => g.transform.parent is null).ToArray ())
				Destroy (root, 0);
			routines.Clear ();
			delayed.Clear ();
			activeScene = pendingScene;
			pendingScene = null;
			loading = true;
			SceneManagement.SceneManager.scenes [activeScene] ();
			loading = false;
			foreach (GameObject root in objects.Where (g => g.transform.parent is null).ToArray ())
				Refresh (root);
		}

		internal static IEnumerable<GameObject> Walk (GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToArray ()) {
				foreach (GameObject g in Walk (child.gameObject))
					yield return g;
			}
		}

		static void Send (Component c, string message)
		{
			c.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
				?.Invoke (c, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		/// <summary>Sends Awake, OnEnable and OnDisable as the objects under root come into the scene, wake or sleep.</summary>
		internal static void Refresh (GameObject root)
		{
			if (loading)
				return;
			foreach (GameObject g in Walk (root).ToArray ()) {
				foreach (Component c in g.components.ToArray ()) {
					bool live = g.inScene && g.activeInHierarchy;
					if (live && !c.awake) {
						c.awake = true;
						Send (c, "Awake");
					}
					bool run = live && (!(c is Behaviour b) || b.enabled);
					if (run != c.running) {
						c.running = run;
						Send (c, run ? "OnEnable" : "OnDisable");
					}
				}
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator body)
		{
			var routine = new Coroutine { owner = owner, body = body };
			routines.Add (routine);
			Resume (routine);
			return routine;
		}

		static void Resume (Coroutine r)
		{
			if (!r.owner.Alive || !r.owner.gameObject.activeInHierarchy || !r.body.MoveNext ()) {
				routines.Remove (r);
				return;
			}
			r.resumeFrame = frameCount + 1;
			// Every yield other than WaitForSeconds resumes on the next frame: WaitForEndOfFrame
			// does not resume late in the same frame, and a yielded Coroutine or IEnumerator is
			// not waited for, whereas Unity does both.
			r.resumeAt = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
		}

		internal static void Destroy (Object obj, float t)
		{
			if (t > 0) {
				delayed.Add ((Time.time + t, obj));
				return;
			}
			// Only GameObjects are destroyed here, so a component passed in stays in place,
			// whereas Unity removes it; the destroy also takes effect at once, where Unity waits
			// until after the frame's update.
			if (!(obj is GameObject root) || !root.Alive)
				return;
			GameObject[] all = Walk (root).ToArray ();
			foreach (GameObject g in all) {
				g.inScene = false;
				objects.Remove (g);
			}
			// This sends OnDisable to the running components, but OnDestroy is never sent, unlike
			// in Unity.
			Refresh (root);
			root.transform.SetParent (null);
			foreach (GameObject g in all)
				g.destroyed = true;
			routines.RemoveAll (r => !r.owner.Alive);
		}

		/// <summary>A copy of the object and its children in the scene, its fields copied as the engine's serializer would.</summary>
		internal static GameObject Clone (GameObject original)
		{
			var map = new Dictionary<Object, Object> ();
			GameObject copy = CloneTree (original, map);
			foreach (var pair in map.Where (p => p.Key is Component && !(p.Key is Transform))) {
				for (Type t = pair.Key.GetType (); t != typeof (Component); t = t.BaseType) {
					foreach (FieldInfo f in SerializedFields (t).Where (f => Copied (f.FieldType)))
						f.SetValue (pair.Value, CopyValue (f.GetValue (pair.Key), map));
				}
			}
			Refresh (copy);
			return copy;
		}

		static GameObject CloneTree (GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject (original.name) { tag = original.tag };
			copy.activeSelf = original.activeSelf;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			map [original] = copy;
			map [original.transform] = copy.transform;
			foreach (Component c in original.components.Where (c => !(c is Transform))) {
				var n = (Component)Activator.CreateInstance (c.GetType ());
				copy.Attach (n);
				map [c] = n;
			}
			foreach (Transform child in original.transform.children)
				CloneTree (child.gameObject, map).transform.SetParent (copy.transform, false);
			return copy;
		}

		static IEnumerable<FieldInfo> SerializedFields (Type t) => t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
			.Where (f => f.IsPublic || f.IsDefined (typeof (SerializeField)));

		/// <summary>
		/// Only value types, strings, engine objects and arrays of engine objects are copied; other
		/// arrays and List fields keep what a new instance gets, whereas Unity's serializer copies
		/// their contents.
		/// </summary>
		static bool Copied (Type t) => t.IsValueType || t == typeof (string) || typeof (Object).IsAssignableFrom (t)
			|| (t.IsArray && typeof (Object).IsAssignableFrom (t.GetElementType ()));

		static object CopyValue (object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue (o, out Object mapped) ? mapped : o;
			if (value is Object[] array) {
				var copy = (Object[])Array.CreateInstance (array.GetType ().GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy [i] = (Object)CopyValue (array [i], map);
				return copy;
			}
			return value;
		}

		/// <summary>A serialized array or list field left null is an empty one once the component exists.</summary>
		internal static void FillEmptyFields (Component c)
		{
			for (Type t = c.GetType (); t != typeof (Component); t = t.BaseType) {
				foreach (FieldInfo f in SerializedFields (t).Where (f => f.GetValue (c) == null)) {
					if (f.FieldType.IsArray)
						f.SetValue (c, Array.CreateInstance (f.FieldType.GetElementType (), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition () == typeof (List<>))
						f.SetValue (c, Activator.CreateInstance (f.FieldType));
				}
			}
		}
	}
}
