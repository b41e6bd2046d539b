// Stand-in for Unity (UnityEngine): objects, components and transforms, only as far as Gems' scripts and its host call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";
		internal bool destroyed;

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => !a ? !b : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		// Copies the whole hierarchy with its components into the scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Casts to GameObject, so passing a component throws here, unlike Unity, which can
			// clone a component along with its object.
			GameObject copy = ((GameObject)original).Copy(null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			// Also casts to GameObject, so destroying a single component throws here, while Unity
			// removes just that component.
			Player.destroying.Add((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Player.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool active { get => activeSelf; set => activeSelf = value; }
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Component[] GetComponentsInChildren(Type type)
		{
			IEnumerable<Component> found = components.Where(type.IsInstanceOfType);
			foreach (Transform child in transform.children)
				if (child.gameObject.activeSelf)
					found = found.Concat(child.gameObject.GetComponentsInChildren(type));
			return found.ToArray();
		}

		public static GameObject Find(string name) => Player.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => Player.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		internal GameObject Copy(Transform parent)
		{
			GameObject g = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			g.components.Clear();
			foreach (Component c in components)
			{
				Component k = c.Copy();
				k.gameObject = g;
				g.components.Add(k);
			}
			g.transform = g.GetComponent<Transform>();
			g.transform.parent = parent;
			foreach (Transform child in transform.children)
				child.gameObject.Copy(g.transform);
			return g;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		/// <summary>
		/// MemberwiseClone copies references as they are, so a cloned component still points at the
		/// original's objects, whereas Unity's Instantiate redirects references within the copied
		/// hierarchy to the copies.
		/// </summary>
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);
		public static void print(object message) => Debug.Log(message);

		internal override Component Copy()
		{
			MonoBehaviour b = (MonoBehaviour)base.Copy();
			b.started = false;
			return b;
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// Position and rotation are never combined with the parent's, so children do not move with
		/// their parent and localRotation equals rotation, unlike Unity.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Quaternion localRotation { get => rotation; set => rotation = value; }
		public int childCount => children.Count;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
				child.parent = null;
		}

		public void Rotate(float x, float y, float z)
		{
			rotation = rotation * Quaternion.AngleAxis(y, new Vector3(0, 1, 0)) * Quaternion.AngleAxis(x, new Vector3(1, 0, 0)) * Quaternion.AngleAxis(z, new Vector3(0, 0, 1));
		}

		internal override Component Copy()
		{
			Transform t = (Transform)base.Copy();
			t.children = new List<Transform>();
			t.parentTransform = null;
			return t;
		}
	}
}
