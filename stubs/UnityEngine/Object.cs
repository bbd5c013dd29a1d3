// Stand-in for the Unity engine: Object (lifetime, == null once destroyed, Instantiate, Find) and the
// serialization rules Instantiate and Resources use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : m_Name; }
			set { Component c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else m_Name = value; }
		}

		internal static bool IsDead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xDead = IsDead(x), yDead = IsDead(y);
			return xDead || yDead ? xDead && yDead : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsDead(exists); }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj)
		{
			if (!IsDead(obj))
				World.Destroy(obj);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectsOfType(typeof(T)).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		// Only objects active in the hierarchy are found, as in Unity; components whether enabled or not.
		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in World.objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				found.AddRange(go.components.Where(type.IsInstanceOfType));
			}
			return found.ToArray();
		}
	}

	// Which fields Unity serializes, and values read from JSON by those rules.
	internal static class Serialized
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

		// Public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type;
		// base class fields first.
		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				chain.Insert(0, t);
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
						yield return f;
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			// An array or List of arrays or Lists passes as serializable here, though Unity does
			// not serialize such nested collections.
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		internal static void Fill(object target, JsonElement json)
		{
			JsonElement value;
			foreach (FieldInfo f in Fields(target.GetType()))
				if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty(f.Name, out value))
					f.SetValue(target, FromJson(value, f.FieldType));
		}

		static object FromJson(JsonElement json, Type type)
		{
			// Fields referring to Unity objects always come back null here, whereas a
			// ScriptableObject asset in Unity keeps its references to other assets.
			if (json.ValueKind == JsonValueKind.Null || typeof(Object).IsAssignableFrom(type))
				return null;
			if (type.IsPrimitive || type.IsEnum || type == typeof(string))
				return JsonSerializer.Deserialize(json.GetRawText(), type, options);
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				object[] items = json.EnumerateArray().Select(e => FromJson(e, item)).ToArray();
				IList list = type.IsArray ? Array.CreateInstance(item, items.Length) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Length; i++)
					if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
				return list;
			}
			object result = Activator.CreateInstance(type, true);
			Fill(result, json);
			return result;
		}
	}

	// Instantiate: clones the hierarchy, copies serialized fields and points references that target
	// the original hierarchy at the clones.
	internal static class Cloner
	{
		internal static Object Clone(Object original)
		{
			if (Object.IsDead(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			if (source == null)
			{
				Object asset = original is Material ? new Material((Material)original) : (Object)Activator.CreateInstance(original.GetType(), true);
				if (!(original is Material))
					CopyFields(original, asset, map, 0);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			GameObject root = Build(source, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map, 0);
			foreach (Object clone in map.Values)
				if (clone is MonoBehaviour)
					World.behaviours.Add((MonoBehaviour)clone);
			if (root.activeInHierarchy)
				World.Activate(root);
			return map[original];
		}

		static GameObject Build(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.m_Active = source.m_Active;
			if (source.transform is RectTransform)
				go.AddComponent(typeof(RectTransform));
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
				if (!(c is Transform))
					map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in source.transform.children)
			{
				Transform copy = Build(child.gameObject, map).transform;
				copy.m_Parent = go.transform;
				go.transform.children.Add(copy);
			}
			return go;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Serialized.Fields(source.GetType()))
				f.SetValue(target, Copy(f.GetValue(source), map, depth));
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || depth > 10)
				return value;
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null))
				return map.TryGetValue(obj, out Object clone) ? clone : obj;
			Type type = value.GetType();
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(Copy(item, map, depth + 1));
				return list;
			}
			object result = type.IsValueType ? value : Activator.CreateInstance(type, true);
			CopyFields(value, result, map, depth + 1);
			return result;
		}
	}
}
