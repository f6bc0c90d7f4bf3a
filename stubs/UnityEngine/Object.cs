// Stand-in for the Unity engine: base object, with Unity's destroyed-equals-null rule, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public string name
		{
			get { return this is Component c && c.gameObject != null ? c.gameObject.name : objectName; }
			set
			{
				if (this is Component c && c.gameObject != null)
					c.gameObject.name = value;
				else
					objectName = value;
			}
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (!a || !b)
				return !a && !b;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other == null ? !this : other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			// Prints the bare type name, as in "Player (GameObject)", where Unity prints the type
			// with its namespace.
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj)
				EngineLoop.destroyQueue.Add((obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in EngineLoop.objects.ToList())
			{
				if (!go || !go.activeInHierarchy)
					continue;
				if (go is T g)
					found.Add(g);
				found.AddRange(go.components.OfType<T>());
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Clone(original, parent, null);
		}

		/// <summary>
		/// The rotation is ignored in this and the other overloads, as these transforms hold none;
		/// Unity applies it to the clone.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Clone(original, parent, position);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, null, position);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, position);
		}

		static Object Clone(Object original, Transform parent, Vector3? position)
		{
			if (original is ScriptableObject so)
			{
				var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				CopyFields(so, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, pair.Value, map);
			root.transform.SetParent(parent, false);
			if (position.HasValue)
				root.transform.position = position.Value;
			root.SetActive(source.activeSelf);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name);
			copy.SetActive(false);
			copy.tag = source.tag;
			map[source] = copy;
			Transform from = source.transform, to = copy.transform;
			map[from] = to;
			to.localPosition = from.localPosition;
			to.localScale = from.localScale;
			((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				var clone = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(clone);
				map[c] = clone;
			}
			foreach (Transform child in from.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParent(to, false);
				childCopy.SetActive(child.gameObject.activeSelf);
			}
			return copy;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			bool engineType = type.Assembly == typeof(Object).Assembly;
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.Name.Contains('<') && !engineType)
						continue;
					if ((engineType || f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))
						yield return f;
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			// Nested arrays and lists pass as long as the innermost element type qualifies, while
			// Unity's serializer skips fields holding nested collections.
			if (t.IsArray)
				return IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsInterface;
		}

		internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
			if (from is Behaviour b)
				((Behaviour)to).enabledSelf = b.enabledSelf;
		}

		static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			if (value is Object o)
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			// Nesting past this depth is copied as null, a shallower cut than Unity's
			// serialization depth limit of ten.
			if (depth > 7)
				return null;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (!value.GetType().IsDefined(typeof(SerializableAttribute), false))
				return value;
			object clone = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}

		internal static void SetDefaults(object target, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null || f.DeclaringType.Assembly == typeof(Object).Assembly)
					continue;
				Type t = f.FieldType;
				if (t == typeof(string))
					f.SetValue(target, string.Empty);
				else if (t.IsArray)
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(target, Activator.CreateInstance(t));
				else if (!typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && depth < 7)
				{
					object value = Activator.CreateInstance(t, true);
					SetDefaults(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			// Unlike Unity's CreateInstance, no Awake or OnEnable is called on the new object.
			var so = (T)Activator.CreateInstance(typeof(T), true);
			SetDefaults(so);
			return so;
		}
	}
}
