// A plain stand-in for the Unity engine: objects, components and the scene's hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		// a destroyed object compares equal to null and tests false
		public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => o is Object other && this == other;
		public override int GetHashCode() => base.GetHashCode();

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Clone(source, null);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return original is Component ? copy.components[source.components.IndexOf((Component)original)] : copy;
		}

		static GameObject Clone(GameObject source, Transform parent)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			copy.transform.parent = parent;
			foreach (Component c in source.components)
			{
				Component n = c is Transform ? copy.transform : copy.AddComponent(c.GetType());
				// Only public fields are copied, and reference values such as arrays stay shared
				// with the source. Unity also copies private fields marked SerializeField and
				// gives the copy its own serialized arrays.
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					if (!f.IsDefined(typeof(NonSerializedAttribute)))
					{
						f.SetValue(n, f.GetValue(c));
					}
				}
			}
			foreach (Transform child in source.transform.children)
			{
				Clone(child.gameObject, copy.transform);
			}
			return copy;
		}

		// the scripts destroy only GameObjects; they leave the scene at the end of the frame
		public static void Destroy(Object obj)
		{
			Host.doomed.Add((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";

		public Transform transform { get; }
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.scene.Add(this);
		}

		public void SetActive(bool value)
		{
			// Only the flag changes here, whereas Unity also calls OnEnable or OnDisable on the
			// object's scripts.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

		// inactive objects are skipped
		public T GetComponentInChildren<T>() where T : Component
		{
			if (!activeSelf)
			{
				return null;
			}
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.children.Count; i++)
			{
				found = transform.children[i].gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		string Path() => transform.parent == null ? name : transform.parent.gameObject.Path() + "/" + name;

		public static GameObject Find(string name) => Host.scene.Find(g => g.activeInHierarchy && ("/" + g.Path()).EndsWith("/" + name));

		public static GameObject FindGameObjectWithTag(string tag) => Host.scene.Find(g => g.activeInHierarchy && g.tag == tag);

		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.scene.FindAll(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
	}

	// rotation is only ever identity here: world position = parent's position + local position
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation;
		public Quaternion rotation;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 keep = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = keep;
			}
		}

		public Vector3 position
		{
			// The parent's localScale is not applied here, whereas Unity scales a child's offset
			// by its parent's scale.
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		public Vector3 forward => new Vector3(0, 0, 1);
		public Vector3 up => Vector3.up;

		public Vector3 TransformDirection(Vector3 direction) => direction;

		// a path of names, "a/b"; inactive children too
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		public Transform FindChild(string path) => Find(path);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Host.StartRoutine(this, routine);
		}
	}
}
