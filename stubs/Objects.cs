// Stand-in for Unity's object model: objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject can be copied in this stub: passing a component gives null to
			// Copy, which then throws, whereas Unity clones the component's whole object and
			// returns the copy's component.
			GameObject copy = Copy(original as GameObject);
			copy.Wake();
			return copy as T;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject copy = Copy(original as GameObject);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.Wake();
			return copy as T;
		}

		// The object goes at the end of the frame.
		public static void Destroy(Object obj)
		{
			// Only game objects are queued here, so a component passed in stays in place, while
			// Unity removes that component from its object.
			if (obj is GameObject go && !Engine.toDestroy.Contains(go))
				Engine.toDestroy.Add(go);
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects)
				if (includeInactive || go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t)
							found.Add(t);
			return found.ToArray();
		}

		// A public field that points into the copied hierarchy points to the copy.
		static GameObject Copy(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = original.CopyTree(map);
			foreach (Object made in map.Values)
			{
				if (!(made is MonoBehaviour)) continue;
				foreach (FieldInfo field in made.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					object value = field.GetValue(made);
					if (value is Object o && map.TryGetValue(o, out Object mapped))
						field.SetValue(made, mapped);
					else if (value is Object[] list)
					{
						Array copied = (Array)list.Clone();
						for (int i = 0; i < list.Length; i++)
							if (list[i] != null && map.TryGetValue(list[i], out mapped))
								copied.SetValue(mapped, i);
						field.SetValue(made, copied);
					}
				}
			}
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal bool active = true, inScene = true;

		public Transform transform { get; private set; }

		// A RectTransform among the types takes the place of the Transform, as in Unity.
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			foreach (Type type in types)
				if (type != typeof(RectTransform))
					AddComponent(type);
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public bool activeSelf => active;

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			// Becoming active sends only Awake, once per behaviour, and becoming inactive sends
			// behaviours nothing, whereas Unity also calls OnEnable and OnDisable.
			if (!was && activeInHierarchy)
				Wake();
			else if (was && !activeInHierarchy)
				foreach (GameObject go in Tree())
					go.GetComponent<Animator>()?.Drop();
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default;
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.objects)
				if (go.tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject go in child.gameObject.Tree())
					yield return go;
		}

		// Awake for behaviours that have not had it and particles restart, where the objects are now active.
		internal void Wake()
		{
			foreach (GameObject go in Tree())
				if (go.activeInHierarchy)
					go.WakeSelf();
		}

		internal void WakeSelf()
		{
			foreach (Component c in components.ToArray())
			{
				if (c is ParticleSystem particle)
					particle.time = 0;
				if (c is MonoBehaviour b && !b.awoken && inScene)
				{
					b.awoken = true;
					b.Send("Awake");
				}
			}
		}

		// Sends a message to every behaviour of the object; an argument picks the overload that takes it.
		internal void Message(string method, object arg = null)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b)
					b.Send(method, arg);
		}

		internal GameObject CopyTree(Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(name) { tag = tag, active = active };
			go.components.Clear();
			foreach (Component c in components)
			{
				Component made = c.Clone();
				made.gameObject = go;
				go.components.Add(made);
				map[c] = made;
			}
			go.transform = (Transform)map[transform];
			map[this] = go;
			foreach (Transform child in transform.children)
				child.gameObject.CopyTree(map).transform.SetParent(go.transform, false);
			return go;
		}

		// Takes the object and its children out of the scene: destroyed, or kept aside as a prefab.
		internal void Remove()
		{
			foreach (GameObject go in Tree())
			{
				Engine.objects.Remove(go);
				go.inScene = false;
			}
			transform.SetParent(null);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject go in gameObject.Tree())
				if (go.activeInHierarchy && go.GetComponent<T>() is T found)
					return found;
			return default;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.GetComponent<T>() is T found)
					return found;
			return default;
		}

		public bool CompareTag(string tag) => gameObject.CompareTag(tag);

		/// <summary>
		/// Fields are copied shallowly, so a list or other reference a component holds is shared
		/// with the original, while Unity's Instantiate gives serialized fields their own copies.
		/// </summary>
		internal virtual Component Clone() => (Component)MemberwiseClone();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		// Messages are found by name, private ones too; with no argument the overload without parameters.
		internal void Send(string method, object arg = null)
		{
			Type argType = arg is Collider ? typeof(Collider) : arg?.GetType();
			(Type, string, Type) key = (GetType(), method, argType);
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argType == null ? Type.EmptyTypes : new[] { argType }, null);
			if (m != null)
				Engine.Guard(() => m.Invoke(this, arg == null ? null : new[] { arg }));
		}

		internal override Component Clone()
		{
			MonoBehaviour b = (MonoBehaviour)base.Clone();
			b.awoken = b.started = false;
			return b;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;

		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

		public void Translate(Vector3 translation) => position += rotation * translation;

		public Transform GetChild(int index) => children[index];

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
			}
		}

		internal override Component Clone()
		{
			Transform t = (Transform)base.Clone();
			t.children = new List<Transform>();
			t.parent = null;
			return t;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin, anchorMax;
	}
}
