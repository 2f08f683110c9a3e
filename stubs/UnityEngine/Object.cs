// Stand-in for the Unity engine (UnityEngine): objects, components and transforms, headless.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool m_destroyed;

		// a destroyed object compares equal to null, as in Unity
		public static bool operator ==(Object a_x, Object a_y)
		{
			bool xNull = ReferenceEquals(a_x, null) || a_x.m_destroyed;
			bool yNull = ReferenceEquals(a_y, null) || a_y.m_destroyed;
			return (xNull || yNull) ? (xNull && yNull) : ReferenceEquals(a_x, a_y);
		}

		public static bool operator !=(Object a_x, Object a_y)
		{
			return !(a_x == a_y);
		}

		public override bool Equals(object a_other)
		{
			return ReferenceEquals(this, a_other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static void Destroy(Object a_object)
		{
			Engine.destroy(a_object);
		}

		public static void DestroyObject(Object a_object)
		{
			Engine.destroy(a_object);
		}

		/// <summary>
		/// The cast throws for anything but a GameObject, whereas Unity also accepts a component
		/// and keeps its GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object a_object)
		{
			((GameObject)a_object).m_keep = true;
		}

		public static T Instantiate<T>(T a_original) where T : Object
		{
			// Only a GameObject can be cloned here: for a component the cast gives null and the
			// copy throws, whereas Unity clones the component's GameObject and returns the
			// matching component.
			GameObject copy = (a_original as GameObject).copy(null);
			copy.name = a_original.name + "(Clone)";
			Engine.wake(copy, false);
			return copy as T;
		}

		public static T Instantiate<T>(T a_original, Vector3 a_position, Quaternion a_rotation) where T : Object
		{
			T copy = Instantiate(a_original);
			Transform transform = (copy as GameObject).transform;
			transform.localPosition = a_position;
			transform.localRotation = a_rotation;
			return copy;
		}
	}

	public class GameObject : Object
	{
		public int layer;
		internal bool m_active = true;
		internal bool m_keep;
		internal bool m_asset;
		internal List<Component> m_components = new List<Component>();

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string a_name)
		{
			name = a_name;
			Transform transform = new Transform();
			transform.m_gameObject = this;
			m_components.Add(transform);
			Engine.m_objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)m_components[0]; }
		}

		public bool activeSelf
		{
			get { return m_active; }
		}

		public bool activeInHierarchy
		{
			get { return m_active && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool a_value)
		{
			if (m_active == a_value) {
				return;
			}
			if (!a_value) {
				Engine.sleep(this);
			}
			m_active = a_value;
			if (a_value) {
				Engine.wake(this, true);
			}
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in m_components) {
				if (component is T found) {
					return found;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in m_components) {
				if (component is T match) {
					found.Add(match);
				}
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.m_gameObject = this;
			if (component is Transform replacement) {
				// a RectTransform takes the place of the Transform
				Transform old = transform;
				replacement.take(old);
				m_components[0] = replacement;
				return component;
			}
			m_components.Add(component);
			if (component is MonoBehaviour script && !m_asset && !Engine.m_loading && activeInHierarchy) {
				Engine.awake(script, true);
			}
			return component;
		}

		public static GameObject Find(string a_name)
		{
			foreach (GameObject go in Engine.m_objects) {
				if (go.name == a_name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		internal GameObject copy(Transform a_parent)
		{
			GameObject go = new GameObject(name);
			go.layer = layer;
			go.m_active = m_active;
			for (int i = 0; i < m_components.Count; i++) {
				Component component = m_components[i].copy(go);
				if (i == 0) {
					go.m_components[0] = component;
				} else {
					go.m_components.Add(component);
				}
			}
			go.transform.m_parent = null;
			go.transform.m_children = new List<Transform>();
			if (a_parent != null) {
				go.transform.SetParent(a_parent, false);
			}
			foreach (Transform child in transform.m_children) {
				child.gameObject.copy(go.transform);
			}
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return m_gameObject.GetComponent<T>();
		}

		internal virtual Component copy(GameObject a_go)
		{
			// MemberwiseClone copies fields shallowly, so a field that refers to an object in the
			// original hierarchy still refers to the original, whereas Unity points such
			// references at the clones.
			Component component = (Component)MemberwiseClone();
			component.m_gameObject = a_go;
			return component;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator a_routine)
		{
			return Engine.startCoroutine(this, a_routine);
		}

		internal override Component copy(GameObject a_go)
		{
			MonoBehaviour script = (MonoBehaviour)base.copy(a_go);
			script.m_awoken = false;
			script.m_started = false;
			return script;
		}
	}

	public class Coroutine
	{
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return m_parent; }
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
		}

		// parents' rotations are ignored
		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition); }
			set {
				if (m_parent == null) {
					localPosition = value;
				} else {
					Vector3 origin = m_parent.position;
					Vector3 scale = m_parent.lossyScale;
					localPosition = new Vector3((value.x - origin.x) / scale.x, (value.y - origin.y) / scale.y, (value.z - origin.z) / scale.z);
				}
			}
		}

		public void SetParent(Transform a_parent, bool a_worldPositionStays = true)
		{
			Vector3 world = position;
			if (m_parent != null) {
				m_parent.m_children.Remove(this);
			}
			m_parent = a_parent;
			if (a_parent != null) {
				a_parent.m_children.Add(this);
			}
			// Only the position is kept here; local rotation and scale stay as they were, whereas
			// Unity also keeps the world rotation and scale.
			if (a_worldPositionStays) {
				position = world;
			}
		}

		public Transform GetChild(int a_index)
		{
			return m_children[a_index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_children).GetEnumerator();
		}

		internal void take(Transform a_old)
		{
			localPosition = a_old.localPosition;
			localRotation = a_old.localRotation;
			localScale = a_old.localScale;
			m_children = a_old.m_children;
			foreach (Transform child in m_children) {
				child.m_parent = this;
			}
			m_parent = a_old.m_parent;
			if (m_parent != null) {
				m_parent.m_children[m_parent.m_children.IndexOf(a_old)] = this;
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
		public Vector2 sizeDelta { get; set; }
	}
}
