// Stand-in for the Parse .NET SDK: attributes, ParseObject with dirty tracking, and FetchAsync, over the in-process ParseServer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Parse
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ParseClassNameAttribute : Attribute
	{
		internal readonly string name;
		public ParseClassNameAttribute(string className) { name = className; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class ParseFieldNameAttribute : Attribute
	{
		internal readonly string name;
		public ParseFieldNameAttribute(string fieldName) { name = fieldName; }
	}

	public class ParseObject
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type> { ["_User"] = typeof(ParseUser), ["_Installation"] = typeof(ParseInstallation) };
		static readonly Dictionary<(Type, string), string> fieldNames = new Dictionary<(Type, string), string>();
		internal string className;
		Dictionary<string, object> data = new Dictionary<string, object>();
		internal readonly HashSet<string> dirty = new HashSet<string>();

		public ParseObject()
		{
			className = ClassOf(GetType());
		}

		public string ObjectId { get; set; }
		public DateTime? CreatedAt { get; private set; }
		public DateTime? UpdatedAt { get; private set; }

		public object this[string key]
		{
			get { return data[key]; }
			set { data[key] = value; dirty.Add(key); }
		}

		public static void RegisterSubclass<T>() where T : ParseObject, new()
		{
			types[ClassOf(typeof(T))] = typeof(T);
		}

		internal static string ClassOf(Type t)
		{
			return t.GetCustomAttribute<ParseClassNameAttribute>()?.name;
		}

		protected T GetProperty<T>(string propertyName)
		{
			return data.TryGetValue(Field(propertyName), out var v) && v != null ? (T)Cast(v, typeof(T)) : default(T);
		}

		protected void SetProperty<T>(T value, string propertyName)
		{
			this[Field(propertyName)] = value;
		}

		string Field(string propertyName)
		{
			var key = (GetType(), propertyName);
			if (!fieldNames.TryGetValue(key, out var field))
				fieldNames[key] = field = GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.First(p => p.Name == propertyName && p.GetIndexParameters().Length == 0).GetCustomAttribute<ParseFieldNameAttribute>().name;
			return field;
		}

		static object Cast(object v, Type t)
		{
			if (t.IsInstanceOfType(v))
				return v;
			if (v is IList l && t.IsGenericType)
			{
				var e = t.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
				foreach (var x in l)
					list.Add(x == null ? null : Cast(x, e));
				return list;
			}
			return Convert.ChangeType(v, t);
		}

		public Task SaveAsync()
		{
			var user = this as ParseUser;
			if (user != null && ObjectId == null)
				throw new InvalidOperationException("You must call SignUpAsync before calling SaveAsync.");
			return Run(() =>
			{
				var changes = Changes();
				Saved(ObjectId == null ? ParseServer.Insert(className, changes) : ParseServer.Save(className, ObjectId, changes, user?.password));
				if (user != null)
					user.password = null;
				return this;
			});
		}

		internal Dictionary<string, object> Changes()
		{
			return dirty.ToDictionary(k => k, k => Encode(data[k]));
		}

		internal void Saved(Row row)
		{
			ObjectId = row.Id;
			CreatedAt = row.CreatedAt;
			UpdatedAt = row.UpdatedAt;
			dirty.Clear();
		}

		internal void Fill(Row row, int depth)
		{
			Saved(row);
			data = row.Fields.ToDictionary(kv => kv.Key, kv => Decode(kv.Value, depth));
		}

		/// <summary>
		/// The pointers in the row are filled one level deep at once, unlike Parse, which returns
		/// pointed-to objects with only their objectId unless the query includes them.
		/// </summary>
		internal static ParseObject Materialize(Row row)
		{
			var o = Create(row.ClassName);
			o.Fill(row, 1);
			return o;
		}

		static ParseObject Create(string cls)
		{
			var o = types.TryGetValue(cls, out var t) ? (ParseObject)Activator.CreateInstance(t) : new ParseObject();
			o.className = cls;
			return o;
		}

		internal static object Encode(object v)
		{
			if (v is ParseObject o)
				return new Pointer { ClassName = o.className, Id = o.ObjectId };
			return v is IEnumerable e && !(v is string) ? e.Cast<object>().Select(Encode).ToList() : v;
		}

		static object Decode(object v, int depth)
		{
			if (v is Pointer p)
			{
				var o = Create(p.ClassName);
				o.ObjectId = p.Id;
				var row = depth > 0 ? ParseServer.Get(p.ClassName, p.Id) : null;
				if (row != null)
					o.Fill(row, depth - 1);
				return o;
			}
			return v is IList l ? l.Cast<object>().Select(x => Decode(x, depth)).ToList() : v;
		}

		/// <summary>
		/// The work runs on the calling thread, so the returned task has already completed or
		/// faulted, unlike the SDK, whose calls go over the network and finish later.
		/// </summary>
		internal static Task<T> Run<T>(Func<T> f)
		{
			try { return Task.FromResult(f()); }
			catch (Exception e) { return Task.FromException<T>(e); }
		}
	}

	public static class ParseExtensions
	{
		public static Task<T> FetchAsync<T>(this T obj) where T : ParseObject
		{
			return ParseObject.Run(() =>
			{
				// A missing object fails with a plain Exception here, where the SDK raises a
				// ParseException.
				obj.Fill(ParseServer.Get(obj.className, obj.ObjectId) ?? throw new Exception("Object not found."), 1);
				return obj;
			});
		}
	}
}
