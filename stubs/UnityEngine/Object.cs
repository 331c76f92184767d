// Stand-in for the game engine (namespace UnityEngine): objects, components and transforms, with
// Instantiate and Destroy, as far as the game's scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Copies the object's whole tree with its components; references inside the copied tree point
		/// at the copies. Given a component, returns the copy's component.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (ReferenceEquals(original, null))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			CopyTree(root, null, map);
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			// Awake runs here on every copied MonoBehaviour, even one on an inactive object,
			// whereas Unity waits to call Awake until the object is active.
			foreach (Object copy in map.Values.ToList())
				if (copy is MonoBehaviour)
					PlayerLoop.Call((Component)copy, "Awake");
			return map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Destruction takes effect at once here and OnDestroy runs during this call; Unity waits
		/// until the end of the current frame, and until then the object does not compare equal to
		/// null.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject go)
			{
				go.transform.SetParent(null);
				go.DestroyTree();
			}
			else if (obj is Component c)
			{
				c.gameObject.components.Remove(c);
				c.MarkDestroyed();
			}
			else
				obj.destroyed = true;
		}

		/// <summary>A destroyed object equals null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(b, null))
				return ReferenceEquals(a, null) || a.destroyed;
			if (ReferenceEquals(a, null))
				return b.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		static void CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
			copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent == null)
			{
				copy.transform.localPosition = source.transform.position;
				copy.transform.localRotation = source.transform.rotation;
			}
			else
			{
				copy.transform.SetParent(parent);
				copy.transform.localPosition = source.transform.localPosition;
				copy.transform.localRotation = source.transform.localRotation;
			}
			foreach (Component component in source.components)
				if (!(component is Transform))
					map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
			foreach (Transform child in source.transform.children.ToList())
				CopyTree(child.gameObject, copy.transform, map);
		}

		/// <summary>Copies what the engine's serializer keeps: the public instance fields.</summary>
		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (!field.IsInitOnly)
						field.SetValue(copy, CopyValue(field.GetValue(source), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj)
				return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			// Any other reference, such as an instance of a plain [Serializable] class, is shared
			// with the original here, while Unity gives the copy its own clone.
			return value;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
		}

		public Transform transform { get; }

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable, and Awake on
		/// first activation.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
		}

		/// <summary>Adds the component; its Awake runs before this returns.</summary>
		public T AddComponent<T>() where T : Component
		{
			T component = (T)Attach((Component)Activator.CreateInstance(typeof(T)));
			PlayerLoop.Call(component, "Awake");
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>Public list and array fields start empty, as the engine's serializer leaves them.</summary>
		internal Component Attach(Component component)
		{
			component.gameObject = this;
			component.name = name;
			for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (field.GetValue(component) == null && (field.FieldType.IsArray || typeof(IList).IsAssignableFrom(field.FieldType)))
						field.SetValue(component, field.FieldType.IsArray
							? Array.CreateInstance(field.FieldType.GetElementType(), 0)
							: Activator.CreateInstance(field.FieldType));
			components.Add(component);
			PlayerLoop.Register(component);
			return component;
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.children.ToList())
				child.gameObject.DestroyTree();
			foreach (Component component in components.ToList())
				component.MarkDestroyed();
			destroyed = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		internal void MarkDestroyed()
		{
			if (destroyed)
				return;
			destroyed = true;
			PlayerLoop.Call(this, "OnDestroy");
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>Setting the parent keeps the world position and rotation, as in the engine.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				SetParent(value);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		/// <summary>
		/// Local position and rotation are kept here, so the world pose moves with the new parent;
		/// Unity's SetParent(parent) keeps the world pose by default, as the parent setter here
		/// does.
		/// </summary>
		internal void SetParent(Transform value)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null)
				value.children.Add(this);
		}
	}
}
