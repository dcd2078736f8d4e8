// Stand-in for the Unity engine (Unity is an engine and can't be had here): objects, game objects,
// components and transforms, with the lifetime rules the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// A destroyed object (or one dropped at a level load) compares equal to null, as in Unity
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if(aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		/// <summary>
		/// Compares references only, so a destroyed object never Equals null here; Unity's Equals
		/// uses the same null-aware check as ==.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Only a GameObject can be passed here, and a component throws an invalid cast; Unity
		/// clones the component's whole object and returns the copy of that component.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return Cloner.Clone((GameObject)original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = (GameObject)Instantiate(original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Only components are searched, so typeof(GameObject) finds nothing here, while Unity also
		/// returns game objects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach(Component c in Engine.Components())
			{
				if(type.IsInstanceOfType(c) && c.gameObject.Live)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// A component argument throws an invalid cast here, while Unity keeps the component's
		/// object.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			((GameObject)obj).transform.root.gameObject.keptOnLoad = true;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type requiredType;
		public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	public enum PrimitiveType { Cube = 3 }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		private bool activeSelf = true;

		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			Engine.Register(this);
			AddComponent<Transform>();
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		// Live: active, and every parent active too
		internal bool Live
		{
			get
			{
				if(destroyed || !activeSelf) return false;
				Transform parent = transform.parent;
				return parent == null || parent.gameObject.Live;
			}
		}

		public bool active
		{
			get { return activeSelf; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if(value == activeSelf) return;
			activeSelf = value;
			Engine.Sync(this);
		}

		public void SetActiveRecursively(bool value)
		{
			SetFlagBelow(this, value);
			Engine.Sync(this);
		}

		private static void SetFlagBelow(GameObject go, bool value)
		{
			go.activeSelf = value;
			foreach(Transform child in go.transform)
			{
				SetFlagBelow(child.gameObject, value);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach(RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if(GetComponent(req.requiredType) == null)
				{
					Type concrete = req.requiredType == typeof(Collider) ? typeof(BoxCollider) : req.requiredType;
					AddComponent(concrete);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Register(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach(Component c in components)
			{
				if(type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectBelow(this, includeInactive, found);
			return found.ToArray();
		}

		private static void CollectBelow<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if(!includeInactive && !go.Live) return;
			foreach(Component c in go.components)
			{
				if(c is T) found.Add((T)(object)c);
			}
			foreach(Transform child in go.transform)
			{
				CollectBelow(child.gameObject, includeInactive, found);
			}
		}

		// Finds a live object by its name, or by its path from its root ("Frontend/SplashScreen/playButton")
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach(GameObject go in Engine.Objects())
			{
				if(go.Live && go.name == parts[parts.Length - 1] && MatchesPath(go.transform, parts))
				{
					return go;
				}
			}
			return null;
		}

		private static bool MatchesPath(Transform t, string[] parts)
		{
			if(parts.Length == 1) return true;
			for(int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			{
				if(t == null || t.name != parts[i]) return false;
			}
			return t == null;
		}

		/// <summary>
		/// The MeshFilter gets no mesh and the renderer no material here, unlike Unity, which gives
		/// the primitive its cube mesh and default material.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>();
			return go;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started, enabledSeen;

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Camera camera { get { return gameObject.camera; } }
		public AudioSource audio { get { return gameObject.audio; } }

		// Whether the component takes messages: its object is live and, for a behaviour, it is enabled
		internal virtual bool Running { get { return !destroyed && gameObject.Live; } }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if(isEnabled == value) return;
				isEnabled = value;
				Engine.Sync(this);
			}
		}

		internal override bool Running { get { return isEnabled && base.Running; } }
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// As in Unity, the world position, rotation and scale are kept
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				if(parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null) value.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 parentScale = value == null ? new Vector3(1.0f, 1.0f, 1.0f) : value.lossyScale;
				localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
				Engine.Sync(gameObject);
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.localToWorldMatrix.MultiplyPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.worldToLocalMatrix.MultiplyPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
	}

	// Copies a game object with its children and components, pointing references inside the copy at the copies
	internal static class Cloner
	{
		public static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasBuilding = Engine.building;
			Engine.building = true;
			GameObject clone = CloneTree(source, null, map);
			foreach(KeyValuePair<Object, Object> pair in map)
			{
				if(pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
				}
			}
			clone.name = source.name + "(Clone)";
			Engine.building = wasBuilding;
			Engine.Sync(clone);
			return clone;
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.active = source.active;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if(parent != null)
			{
				go.transform.parentTransform = parent;
				parent.children.Add(go.transform);
			}
			foreach(Component c in source.components)
			{
				if(!(c is Transform)) map[c] = go.AddComponent(c.GetType());
			}
			foreach(Transform child in source.transform)
			{
				CloneTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for(; type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
			{
				foreach(FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						f.SetValue(to, CopyValue(f.GetValue(from), map));
					}
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if(value == null || value is string || value.GetType().IsValueType) return value;
			Object obj = value as Object;
			if((object)obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Array array = value as Array;
			if(array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for(int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if(list != null)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if(value.GetType().IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, copy, value.GetType(), map);
				return copy;
			}
			return value;
		}
	}
}
