// Stand-in for the Unity engine: the object model (objects, components, behaviours, transforms) that the game's scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// This stub has no == overload, so comparisons are by reference and a destroyed object stays
	/// non-null, while Unity's Object makes a destroyed object compare equal to null.
	/// </summary>
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			GameObject copy = Host.Copy(source, map);
			Vector3 offset = position - source.transform.position;
			foreach (object o in map.Values)
				if (o is Transform t && t != copy.transform) t.position = t.position + offset;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.parent = null;
			Host.Wake(copy);
			return (Object)map[original];
		}

		public static void Destroy(Object obj)
		{
			if (obj != null) Host.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.keep = true;
		}

		public override string ToString() { return name; }
	}

	public class Component : Object
	{
		internal GameObject owner;

		public override string name { get { return owner.name; } set { owner.name = value; } }
		public Transform transform { get { return owner.transform; } }
		public GameObject gameObject { get { return owner; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Light light { get { return owner.light; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }

		// Called on a component made by Instantiate after its fields are copied.
		internal virtual void Cloned() { }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.Pending { target = this, method = methodName, due = Host.time + time, rate = -1 });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.invokes.Add(new Host.Pending { target = this, method = methodName, due = Host.time + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			Host.invokes.RemoveAll(p => p.target == this && p.method == methodName);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep;
		readonly Transform tr;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			tr = (Transform)Attach(new Transform());
			if (inScene) Host.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

		// Host side: what a scene would do in the editor.
		public T AddComponent<T>() where T : Component, new()
		{
			T c = (T)Attach(new T());
			if (c is MonoBehaviour mb && activeInHierarchy) Host.Awake(mb);
			return c;
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value) Host.Wake(this);
		}

		internal Component Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in tr.children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// An undefined tag simply finds nothing here, as it does in FindGameObjectsWithTag; Unity
		/// throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Host.objects)
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Transform : Component
	{
		Transform parentTr;
		internal List<Transform> children = new List<Transform>();

		/// <summary>
		/// Position, rotation and scale are stored on each transform with no local space, so moving
		/// or turning a parent does not carry its children along, unlike in Unity.
		/// </summary>
		public Vector3 position { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		public Quaternion rotation { get; set; } = Quaternion.identity;

		public Transform parent
		{
			get { return parentTr; }
			set
			{
				if (parentTr != null) parentTr.children.Remove(this);
				parentTr = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0, 0, 1); }
			set
			{
				Vector3 d = value.normalized;
				float pitch = -(float)Math.Asin(Math.Clamp(d.y, -1f, 1f)) * 180 / (float)Math.PI;
				float yaw = (float)Math.Atan2(d.x, d.z) * 180 / (float)Math.PI;
				rotation = Quaternion.Euler(pitch, yaw, 0);
			}
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
			rotation = relativeTo == Space.Self ? rotation * q : q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
