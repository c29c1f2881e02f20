// Plain stand-in for Unity's engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform), Instantiate's deep copy and coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Marks a non-public field that Instantiate copies, as Unity's serializer does.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class Object
	{
		string objectName;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : objectName; }
			set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
		}

		/// <summary>Deep copy of the tree and its components, placed in the scene and woken at once.</summary>
		public static GameObject Instantiate(GameObject original)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(original, null, map);
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, pair.Value, map);
			EngineHost.Activate(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			// The copy keeps the original's name, unlike Unity, whose Instantiate appends
			// "(Clone)" to the name.
			GameObject g = new GameObject(original.name);
			g.active = original.active;
			map[original] = g;
			map[original.transform] = g.transform;
			if (parent != null)
				g.transform.SetParent(parent, false);
			g.transform.localPosition = original.transform.localPosition;
			g.transform.localRotation = original.transform.localRotation;
			g.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components)
				if (!(c is Transform))
					map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in original.transform.children)
				CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		/// <summary>
		/// Copies what Unity would serialize: the game's public and [SerializeField] fields, and the whole
		/// state of the engine's own components. References into the copied tree point at the copies.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || !Serializable(f.FieldType)))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly;
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType)
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out object copy) ? copy : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list)
					n.Add(CopyValue(e, map));
				return n;
			}
			object c = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, c, map);
			return c;
		}
	}

	public class GameObject : Object
	{
		internal bool active = true;
		/// <summary>Only a root's flag counts: false for prefabs and destroyed trees.</summary>
		internal bool inScene = true;
		internal List<Component> components = new List<Component>();

		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			EngineHost.roots.Add(this);
		}

		public GameObject gameObject => this;

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			if (was)
				EngineHost.Disable(this);
			active = value;
			if (was)
				EngineHost.StopInactive();
			else
				EngineHost.Activate(this);
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			EngineHost.components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			if (!EngineHost.building && activeInHierarchy)
				EngineHost.Wake(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default;
		}

		/// <summary>Looks at this object first, then its children depth first, inactive ones included.</summary>
		public T GetComponentInChildren<T>()
		{
			// Unlike Unity's parameterless GetComponentInChildren, which only returns components
			// on active objects, this search also returns components found on inactive objects.
			T found = GetComponent<T>();
			if (found != null)
				return found;
			foreach (Transform child in transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null)
					return found;
			}
			return default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var all = new List<T>();
			Collect(all, includeInactive);
			return all.ToArray();
		}

		void Collect<T>(List<T> all, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in components)
				if (c is T t)
					all.Add(t);
			foreach (Transform child in transform.children)
				child.gameObject.Collect(all, includeInactive);
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy)
					EngineHost.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs to the first yield at once; null (with an error logged) on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			EngineHost.coroutines.Add(co);
			co.Advance();
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.done = true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		int resumeFrame;
		double resumeTime;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready => !done && EngineHost.frame >= resumeFrame && EngineHost.clock >= resumeTime - 1e-6 && (waitFor == null || waitFor.done);

		/// <summary>Runs to the next yield and notes what that yield waits for.</summary>
		internal void Advance()
		{
			waitFor = null;
			resumeFrame = EngineHost.frame + 1;
			resumeTime = 0;
			try
			{
				if (!routine.MoveNext())
				{
					done = true;
					return;
				}
			}
			catch (Exception e)
			{
				EngineHost.Report(e);
				done = true;
				return;
			}
			switch (routine.Current)
			{
				case WaitForSeconds w:
					resumeTime = EngineHost.clock + w.seconds;
					break;
				case Coroutine c:
					waitFor = c;
					break;
				case IEnumerator nested:
					waitFor = owner.StartCoroutine(nested);
					break;
				case WWW:
					// A WWW in this stub has already finished before it is yielded, so the routine
					// may go on in the same frame; in Unity a yielded WWW holds the routine until
					// its download ends.
					resumeFrame = EngineHost.frame;
					break;
			}
			// Waits that end in the same frame resume in the order they were yielded.
			EngineHost.coroutines.Remove(this);
			EngineHost.coroutines.Add(this);
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set { localPosition = parentTransform == null ? value : Unscale(Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), parentTransform.lossyScale); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		static Vector3 Unscale(Vector3 v, Vector3 s) => new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			else
				EngineHost.roots.Remove(gameObject);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			else if (gameObject.inScene)
				EngineHost.roots.Add(gameObject);
			if (worldPositionStays)
			{
				localScale = newParent == null ? scale : Unscale(scale, newParent.lossyScale);
				rotation = rot;
				position = pos;
			}
		}

		/// <summary>A direct child by name, inactive ones included.</summary>
		public Transform Find(string childName)
		{
			// Only a direct child whose name matches exactly is found, unlike Unity's
			// Transform.Find, which also follows a path such as "a/b" down several levels.
			foreach (Transform child in children)
				if (child.name == childName)
					return child;
			return null;
		}
	}
}
