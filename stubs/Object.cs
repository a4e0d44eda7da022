// Stand-in for the game engine's UnityEngine API (the engine is not on these machines):
// objects, game objects, components and transforms, with cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static long lastSerial;

		// Creation order, used to order pairs of colliders.
		internal readonly long serial = ++lastSerial;
		internal bool destroyed;

		public virtual string name { get; set; }
		internal virtual bool IsDestroyed => destroyed;

		public static implicit operator bool(Object o) => o is not null && !o.IsDestroyed;

		public static bool operator ==(Object a, Object b)
		{
			if (a is null)
			{
				return b is null || b.IsDestroyed;
			}
			if (b is null)
			{
				return a.IsDestroyed;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original is Component component ? component.gameObject : original as GameObject;
			if (source is null)
			{
				throw new NotSupportedException("Instantiate clones GameObjects and components only");
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> originals = new List<GameObject>();
			GameObject root = CloneTree(source, null, map, originals);
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			foreach (GameObject go in originals)
			{
				foreach (Component c in go.components.FindAll(c => !(c is Transform)))
				{
					Component copy = (Component)map[c];
					copy.CopyStateFrom(c);
					CopyPublicFields(c, copy, map);
				}
			}
			return (T)map[original];
		}

		// Clones the objects of the tree (depth first), then their components, filling the map.
		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> originals)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.SetActive(source.activeSelf);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (parent is not null)
			{
				copy.transform.parentTransform = parent;
				parent.children.Add(copy.transform);
			}
			map[source] = copy;
			map[source.transform] = copy.transform;
			originals.Add(source);
			foreach (Component c in source.components)
			{
				if (!(c is Transform))
				{
					map[c] = copy.AddComponent(c.GetType());
				}
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, copy.transform, map, originals);
			}
			return copy;
		}

		static void CopyPublicFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// Only public fields are copied, so private fields marked for serialization keep their
			// defaults in the clone. Unity copies those as well.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		// References into the cloned tree point at the clone; arrays and lists are copied.
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object copy) ? copy : o;
			}
			if (value is Array array && array.Rank == 1)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			return value;
		}

		// A GameObject takes its children with it. They leave the scene at the end of the frame.
		public static void Destroy(Object obj)
		{
			// The object is marked destroyed at once, so it compares equal to null straight after
			// Destroy. In Unity it still does not until the end of the frame.
			if (obj is GameObject go)
			{
				go.MarkDestroyed();
			}
			else if (obj is not null)
			{
				obj.destroyed = true;
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		readonly Transform ownTransform;

		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			EngineLoop.objects.Add(this);
			ownTransform = AddComponent<Transform>();
		}

		public static GameObject CreatePrefab(string name)
		{
			GameObject prefab = new GameObject(name);
			prefab.isPrefab = true;
			return prefab;
		}

		public Transform transform => ownTransform;
		public GameObject gameObject => this;
		GameObject ParentObject => ownTransform.parent?.gameObject;
		public bool activeInHierarchy => activeSelf && (ParentObject is null || ParentObject.activeInHierarchy);

		// Not a prefab and not under one.
		internal bool InScene => !isPrefab && (ParentObject is null || ParentObject.InScene);
		internal bool IsLive => !destroyed && InScene && activeInHierarchy;

		public void SetActive(bool value)
		{
			// Only the flag changes here. Unity also calls OnEnable or OnDisable on the object's
			// behaviours.
			activeSelf = value;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
		internal Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type, true));

		Component Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			EngineLoop.components.Add(c);
			return c;
		}

		internal void MarkDestroyed()
		{
			destroyed = true;
			foreach (Transform child in ownTransform.children)
			{
				child.gameObject.MarkDestroyed();
			}
		}

		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => EngineLoop.objects.Find(go => go.tag == tag && go.IsLive);
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag => owner.tag;
		internal override bool IsDestroyed => destroyed || (owner is not null && owner.destroyed);

		public override string name
		{
			get => owner?.name;
			set => owner.name = value;
		}

		public T GetComponent<T>() => owner.GetComponent<T>();

		// Engine components copy their own state when their object is cloned.
		internal virtual void CopyStateFrom(Component source)
		{
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			// Only the parent's position is added. Unity also applies the parent's rotation and
			// scale, so children of a rotated or scaled parent end up elsewhere here.
			get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform is null ? value : value - parentTransform.position;
		}

		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 world = position;
				Detach();
				parentTransform = value;
				if (value is not null)
				{
					value.children.Add(this);
				}
				position = world;
			}
		}

		internal void Detach()
		{
			if (parentTransform is not null)
			{
				parentTransform.children.Remove(this);
				parentTransform = null;
			}
		}

		public void Rotate(Vector3 eulers)
		{
			Quaternion rotation = localRotation;
			rotation.eulerAngles = rotation.eulerAngles + eulers;
			localRotation = rotation;
		}
	}
}
