// Stand-in for Unity's engine (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): a plain object tree that runs the scripts' messages as Unity does. Drawing is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the engine owns. A destroyed object compares equal to null, as in Unity.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		private string objectName = string.Empty;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.destroyed;
			bool yNull = ReferenceEquals(y, null) || y.destroyed;
			if (xNull || yNull) {
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// The object goes at the end of the frame; a GameObject takes its children with it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null)) {
				Engine.DestroyAtEndOfFrame(obj);
			}
		}

		/// <summary>
		/// Keeps the object's root when another scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) {
				go.transform.root.gameObject.kept = true;
			}
		}

		/// <summary>
		/// Copies a GameObject (or a component's GameObject) with its children and components;
		/// references inside the copy point into the copy. Awake runs once the whole copy exists.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = null;
			Engine.Build(() => {
				copy = CopyTree(source, null, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map) {
					if (pair.Key is Component) {
						CopyFields((Component)pair.Key, (Component)pair.Value, map);
					}
				}
			});
			return original is GameObject ? copy : map[original];
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null) {
				copy.transform.SetParent(parent);
			}
			foreach (Component component in source.components) {
				if (!(component is Transform)) {
					map[component] = copy.AddComponent(component.GetType());
				}
			}
			foreach (Transform child in source.transform.children) {
				CopyTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		/// <summary>
		/// Copies what Unity serializes: public fields and [SerializeField] ones; the rest keep their
		/// initial values, as in a Unity copy.
		/// </summary>
		private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			Behaviour behaviour = source as Behaviour;
			if (behaviour != null) {
				((Behaviour)copy).enabled = behaviour.enabled;
			}
			for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (field.IsInitOnly || field.IsLiteral || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))) {
						continue;
					}
					field.SetValue(copy, MapValue(field.GetValue(source), map));
				}
			}
		}

		private static object MapValue(object value, Dictionary<Object, Object> map)
		{
			Object unityObject = value as Object;
			if (!ReferenceEquals(unityObject, null)) {
				Object mapped;
				return map.TryGetValue(unityObject, out mapped) ? mapped : value;
			}
			Array array = value as Array;
			if (array != null) {
				Array newArray = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++) {
					newArray.SetValue(MapValue(array.GetValue(i), map), i);
				}
				return newArray;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList newList = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					newList.Add(MapValue(item, map));
				}
				return newList;
			}
			return value;
		}
	}

	/// <summary>
	/// An object of a scene: a name, a Transform, components and an active flag.
	/// </summary>
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		internal bool asset;

		public bool activeSelf { get; internal set; }

		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.Register(this);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					if (!t.gameObject.activeSelf) {
						return false;
					}
				}
				return !destroyed;
			}
		}

		/// <summary>
		/// Activating an object wakes the scripts under it that have not had Awake yet.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelf == value) {
				return;
			}
			activeSelf = value;
			if (value) {
				Engine.Awaken(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			Engine.Awaken(this);
			return component;
		}

		/// <summary>
		/// The first component of that type or of a type derived from it.
		/// </summary>
		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().ToArray();
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components) {
				if (type.IsInstanceOfType(component)) {
					return component;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Something attached to a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Camera camera {
			get { return GetComponent<Camera>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	/// <summary>
	/// A component that can be switched off; a disabled script gets no Start or Update.
	/// </summary>
	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// Base of the game's scripts: the engine finds their messages (Awake, Start, Update...) by name.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Calls the named method of this script after that many seconds of game time.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}

		/// <summary>
		/// Runs at once up to the routine's first yield, then a step each frame after Update.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.AddRoutine(this, routine);
		}
	}

	/// <summary>
	/// A GameObject's place in the tree; enumerating it gives its children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 position;

		public Transform parent {
			get { return parentTransform; }
		}

		public Transform root {
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public void SetParent(Transform newParent)
		{
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
				Engine.Awaken(gameObject);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}
	}
}
