// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour, Transform and the
// world that holds them, with the lifecycle called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal bool m_Active = true;
		internal SceneData sceneData;
		internal readonly List<Component> components = new List<Component>();
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = (Transform)Attach(new Transform());
			sceneData = SceneManager.Active;
			World.objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_Active; } }

		/// <summary>
		/// Internal here, though public in Unity, so game scripts cannot read it through this stub.
		/// </summary>
		internal bool activeInHierarchy
		{
			get { return m_Active && !destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
		}

		public Scene scene { get { return new Scene(m_Transform.root.gameObject.sceneData); } }

		public void SetActive(bool value)
		{
			if (m_Active == value)
				return;
			bool was = activeInHierarchy;
			m_Active = value;
			World.HierarchyChanged(this, was);
		}

		internal Component Attach(Component component)
		{
			component.m_GameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
					UseRectTransform();
				return m_Transform;
			}
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			Component component = Attach((Component)Activator.CreateInstance(componentType, true));
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				World.behaviours.Add(behaviour);
				if (activeInHierarchy)
				{
					World.Awaken(behaviour);
					if (activeInHierarchy)
						World.Enable(behaviour);
				}
			}
			return component;
		}

		// In Unity a UI object's transform is a RectTransform: it takes the Transform's place.
		void UseRectTransform()
		{
			Transform old = m_Transform;
			RectTransform rect = new RectTransform();
			rect.m_GameObject = this;
			rect.localPosition = old.localPosition;
			rect.localScale = old.localScale;
			rect.forward = old.forward;
			rect.m_Parent = old.m_Parent;
			if (old.m_Parent != null)
				old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rect;
			rect.children.AddRange(old.children);
			foreach (Transform child in rect.children)
				child.m_Parent = rect;
			components[components.IndexOf(old)] = rect;
			m_Transform = rect;
			old.destroyed = true;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		internal Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		internal T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, includeInactive, found);
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null && behaviour.awoken && gameObject.activeInHierarchy)
				{
					if (value)
						World.Enable(behaviour);
					else
						World.Disable(behaviour);
				}
			}
		}

		internal bool isActiveAndEnabled { get { return m_Enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enabledState, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public void Invoke(string methodName, float time)
		{
			if (World.Find(GetType(), methodName) == null)
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
			else
				Host.timers.Add(new Host.Timer { owner = this, method = methodName, at = Host.now + time, frame = Host.frame + 1 });
		}
	}

	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		[SerializeField]
		Vector3 m_LocalPosition;
		[SerializeField]
		Vector3 m_LocalScale = Vector3.one;
		[SerializeField]
		Vector3 m_Forward = Vector3.forward;

		internal Transform() { }
		/// <summary>
		/// Internal here, while Unity's localPosition is public.
		/// </summary>
		internal Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

		// Positions carry no rotation or scale: a child's position is its parent's plus its local one.
		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
			set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 forward { get { return m_Forward; } set { m_Forward = value.normalized; } }
		/// <summary>
		/// Read-only here; in Unity parent can also be assigned, which acts as SetParent with
		/// worldPositionStays true.
		/// </summary>
		public Transform parent { get { return m_Parent; } }
		/// <summary>
		/// Internal here, while Unity's root is public.
		/// </summary>
		internal Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public int GetSiblingIndex()
		{
			if (m_Parent != null)
				return m_Parent.children.IndexOf(this);
			return World.objects.Where(g => g.transform.m_Parent == null && g.sceneData == gameObject.sceneData).ToList().IndexOf(gameObject);
		}

		// Moves it to that place among its parent's children.
		public void SetSiblingIndex(int index)
		{
			// This works only for a child transform here; in Unity it also reorders a root object
			// among its scene's root objects.
			m_Parent.children.Remove(this);
			m_Parent.children.Insert(Math.Min(index, m_Parent.children.Count), this);
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		// As in Unity, setting the parent it already has keeps the object in its place.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
				return;
			for (Transform t = parent; t != null; t = t.m_Parent)
				if (t == this)
				{
					Debug.LogError("Can't set a Transform's parent to itself or one of its children.");
					return;
				}
			GameObject go = gameObject;
			bool was = go.activeInHierarchy;
			Vector3 world = position;
			SceneData scene = root.gameObject.sceneData;
			if (m_Parent != null)
				m_Parent.children.Remove(this);
			m_Parent = parent;
			if (parent != null)
				parent.children.Add(this);
			else
				go.sceneData = scene;
			if (worldPositionStays)
				position = world;
			World.HierarchyChanged(go, was);
		}
	}

	public sealed class RectTransform : Transform
	{
		[SerializeField]
		Vector2 m_SizeDelta;

		internal RectTransform() { }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		// With the default centred anchors and pivot the anchored position is the local position.
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	// Every live object, and the lifecycle calls: private, protected or public parameterless methods,
	// the most derived declaration first.
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				methods[key] = method;
			}
			return method;
		}

		internal static void Call(object target, string name)
		{
			MethodInfo method = Find(target.GetType(), name);
			if (method == null)
				return;
			try
			{
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		// As in Unity, a script's exception is logged and the frame goes on; tests read Host.Exceptions.
		internal static void Report(Exception e)
		{
			Host.Exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static void Awaken(MonoBehaviour behaviour)
		{
			if (behaviour.awoken || behaviour.destroyed)
				return;
			behaviour.awoken = true;
			Call(behaviour, "Awake");
		}

		internal static void Enable(MonoBehaviour behaviour)
		{
			if (behaviour.enabledState || !behaviour.isActiveAndEnabled)
				return;
			behaviour.enabledState = true;
			Call(behaviour, "OnEnable");
		}

		internal static void Disable(MonoBehaviour behaviour)
		{
			if (!behaviour.enabledState)
				return;
			behaviour.enabledState = false;
			Call(behaviour, "OnDisable");
		}

		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			if (wasActive && !go.activeInHierarchy)
				Deactivate(go);
			else if (!wasActive && go.activeInHierarchy)
				Activate(go);
		}

		internal static void Activate(GameObject go)
		{
			foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (!go.activeInHierarchy || behaviour.gameObject != go)
					continue;
				Awaken(behaviour);
				Enable(behaviour);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy)
					Activate(child.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
			{
				Disable(behaviour);
				Host.StopCoroutines(behaviour);
			}
			foreach (Transform child in go.transform.children.ToArray())
				Deactivate(child.gameObject);
		}

		/// <summary>
		/// Everything happens at once here: OnDisable, OnDestroy, and removal from the world and
		/// from the parent. Unity's Destroy waits until after the current Update loop, so in Unity
		/// the object can still be found and used until then.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				if (go.transform.m_Parent != null)
					go.transform.m_Parent.children.Remove(go.transform);
				DestroyTree(go);
			}
			else if (component is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (component != null)
			{
				if (component is MonoBehaviour)
					Disable((MonoBehaviour)component);
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			}
			else
				obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			objects.Remove(go);
			foreach (Component component in go.components.ToArray())
				DestroyComponent(component);
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			go.destroyed = true;
		}

		static void DestroyComponent(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				if (behaviour.awoken)
					Call(behaviour, "OnDestroy");
				Host.StopCoroutines(behaviour);
				Host.timers.RemoveAll(t => t.owner == behaviour);
				behaviour.enabledState = false;
				behaviours.Remove(behaviour);
			}
			component.destroyed = true;
		}
	}
}
