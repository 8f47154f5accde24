// Stand-in for the Unity engine's object model (UnityEngine): game objects with components and a
// parent/child hierarchy, Unity 3 active flags, messages by name, Instantiate and Destroy. No renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string m_name = string.Empty;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		/// <summary>A destroyed object compares equal to null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool anull = (object)a == null || a.m_destroyed;
			bool bnull = (object)b == null || b.m_destroyed;
			if (anull || bnull) return anull && bnull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject;
			// Only a game object can be copied here; Unity also instantiates a component, cloning
			// its object and returning the copy of that component.
			if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>();
			GameObject clone = Clone(source, map);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			Host.AwakeTree(clone);
			return clone;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The rotation argument is ignored in this stub, while Unity sets the clone's
			// rotation.
			GameObject clone = (GameObject)Instantiate(original);
			clone.transform.position = position;
			return clone;
		}

		static GameObject Clone(GameObject source, Dictionary<object, object> map)
		{
			var clone = new GameObject(source.name);
			map[source] = clone;
			clone.tag = source.tag;
			clone.m_active = source.m_active;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localScale = source.transform.localScale;
			map[source.transform] = clone.transform;
			foreach (Component c in source.m_components)
				if (!(c is Transform)) map[c] = clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in source.transform.m_children)
				Clone(child.gameObject, map).transform.SetParent(clone.transform);
			return clone;
		}

		/// <summary>Copies the public fields, as Unity serializes them; references inside the copied
		/// hierarchy point at the copies.</summary>
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			object mapped;
			if (v != null && map.TryGetValue(v, out mapped)) return mapped;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) list.Add(CopyValue(o, map));
				return list;
			}
			return v;
		}

		public static void Destroy(Object obj)
		{
			if (obj != null) Host.m_destroyLater.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				// Removing a single component here calls no OnDestroy on it, unlike Unity.
				Component c = (Component)obj;
				c.gameObject.m_components.Remove(c);
				c.m_destroyed = true;
				return;
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				DestroyImmediate(child.gameObject);
			foreach (Component c in go.m_components.ToArray())
				if (c.m_awoken) Host.Call(c, "OnDestroy");
			go.transform.SetParent(null);
			Host.m_objects.Remove(go);
			go.m_destroyed = true;
			foreach (Component c in go.m_components) c.m_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.m_keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_keep;
		public string tag = "Untagged";
		public readonly Transform transform;
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			Host.m_objects.Add(this);
		}

		internal bool live { get { return !m_destroyed && Host.m_objects.Contains(this); } }

		/// <summary>Unity 3: each object has its own flag; a child is not switched with its parent.</summary>
		public bool active
		{
			get { return m_active; }
			set { SetActiveAwake(value); }
		}

		internal void SetActiveAwake(bool value)
		{
			// Neither switching on nor switching off calls OnEnable or OnDisable in this stub, as
			// Unity does.
			m_active = value;
			if (value && live && !Host.loading)
				foreach (Component c in m_components.ToArray()) Host.Awake(c);
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.m_children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = (T)Attach(new T());
			if (m_active && live && !Host.loading) Host.Awake(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in m_components)
				if (c is T) return c as T;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			return m_components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Skips inactive objects, as Unity does without includeInactive.</summary>
		public T[] GetComponentsInChildren<T>() where T : class
		{
			var list = new List<T>();
			Collect(list);
			return list.ToArray();
		}

		void Collect<T>(List<T> list) where T : class
		{
			if (m_active)
				foreach (Component c in m_components)
					if (c is T) list.Add(c as T);
			foreach (Transform child in transform.m_children)
				child.gameObject.Collect(list);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		/// <summary>Calls the method on every component, private and inherited ones included.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in m_components.ToArray())
				found |= Host.Call(c, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// Compares the whole name only; Unity's Find also takes a path through the hierarchy,
			// such as a parent name, a slash and a child name.
			foreach (GameObject g in Host.m_objects)
				if (g.m_active && g.name == name) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// Any tag string is accepted and an unknown one gives no objects, while Unity throws
			// for a tag not defined in its tag manager.
			return Host.m_objects.FindAll(g => g.m_active && g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool m_awoken, m_started;

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.audio; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Transform parent { get { return m_parent; } }

		/// <summary>Keeps the local position.</summary>
		public void SetParent(Transform parent)
		{
			// Unity's SetParent with one argument keeps the world position instead.
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = parent;
			if (parent != null) parent.m_children.Add(this);
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			// Parent rotation plays no part here, unlike Unity, where the local position is also
			// turned by the parent's rotation.
			get { return m_parent == null ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition); }
			set
			{
				if (m_parent == null) { localPosition = value; return; }
				Vector3 s = m_parent.lossyScale, d = value - m_parent.position;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
	}
}
