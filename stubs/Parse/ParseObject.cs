// Stand-in for Parse: an object keeps its fields in memory, named by [ParseFieldName]/[ParseClassName]; SaveAsync stores a copy in this run's table and gives an ObjectId.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		// Class name -> ObjectId -> the copy stored by the last save.
		static readonly Dictionary<string, Dictionary<string, ParseObject>> tables = new Dictionary<string, Dictionary<string, ParseObject>>();
		static readonly Dictionary<Type, Dictionary<string, string>> fieldNames = new Dictionary<Type, Dictionary<string, string>>();
		static int lastId;

		readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		bool dirty = true;

		static void ResetStandIn()
		{
			tables.Clear();
			fieldNames.Clear();
			lastId = 0;
		}

		protected ParseObject()
		{
			ParseClassNameAttribute attribute = (ParseClassNameAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ParseClassNameAttribute), true);
			ClassName = attribute != null ? attribute.ClassName : GetType().Name;
		}

		public ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }
		public string ObjectId { get; set; }
		public DateTime? CreatedAt { get; private set; }
		public DateTime? UpdatedAt { get; private set; }

		public bool IsDirty { get { return dirty; } }

		public object this[string key]
		{
			get { return fields[key]; }
			set
			{
				fields[key] = value;
				dirty = true;
			}
		}

		public ICollection<string> Keys { get { return fields.Keys; } }

		public bool ContainsKey(string key)
		{
			return fields.ContainsKey(key);
		}

		public T Get<T>(string key)
		{
			return (T)ConvertValue(fields[key], typeof(T));
		}

		// The name given is a property's name (mapped by its [ParseFieldName]) or a field's name.
		protected T GetProperty<T>(string propertyName)
		{
			object value;
			return fields.TryGetValue(FieldName(propertyName), out value) ? (T)ConvertValue(value, typeof(T)) : default(T);
		}

		protected void SetProperty<T>(T value, string propertyName)
		{
			this[FieldName(propertyName)] = value;
		}

		string FieldName(string propertyName)
		{
			Type type = GetType();
			Dictionary<string, string> map;
			if (!fieldNames.TryGetValue(type, out map))
			{
				map = new Dictionary<string, string>();
				foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					ParseFieldNameAttribute attribute = (ParseFieldNameAttribute)Attribute.GetCustomAttribute(p, typeof(ParseFieldNameAttribute), true);
					if (attribute != null)
					{
						map[p.Name] = attribute.FieldName;
					}
				}
				fieldNames[type] = map;
			}
			string field;
			return map.TryGetValue(propertyName, out field) ? field : propertyName;
		}

		// Saves the objects it points to that were never saved, then stores a copy of its fields.
		public Task SaveAsync()
		{
			// The id comes from a local counter rather than from the Parse server, so the first
			// save in a run gets m000000001 (lastId 0 becomes 1, padded to nine digits).
			if (ObjectId == null)
			{
				ObjectId = "m" + (++lastId).ToString("D9");
			}
			foreach (object value in new List<object>(fields.Values))
			{
				ParseObject child = value as ParseObject;
				if (child != null && child.ObjectId == null)
				{
					child.SaveAsync();
				}
			}
			// Both times come from this machine's clock, where Parse takes them from the server.
			DateTime now = DateTime.UtcNow;
			if (CreatedAt == null)
			{
				CreatedAt = now;
			}
			UpdatedAt = now;
			ParseObject copy = new ParseObject(ClassName);
			copy.ObjectId = ObjectId;
			copy.CreatedAt = CreatedAt;
			copy.UpdatedAt = UpdatedAt;
			copy.dirty = false;
			foreach (KeyValuePair<string, object> field in fields)
			{
				copy.fields[field.Key] = field.Value;
			}
			Dictionary<string, ParseObject> table;
			if (!tables.TryGetValue(ClassName, out table))
			{
				table = new Dictionary<string, ParseObject>();
				tables[ClassName] = table;
			}
			table[ObjectId] = copy;
			dirty = false;
			// The task is already complete when it is returned, unlike Parse, whose save waits on
			// a network round trip and can fault; nothing here fails.
			return Task.CompletedTask;
		}

		// The copies stored for a class in this run, for the host and tests to read.
		public static List<ParseObject> SavedCopies(string className)
		{
			Dictionary<string, ParseObject> table;
			return tables.TryGetValue(className, out table) ? new List<ParseObject>(table.Values) : new List<ParseObject>();
		}

		// Converts a stored or received value to the asked type: numbers between number types, lists
		// and dictionaries element by element.
		internal static object ConvertValue(object value, Type type)
		{
			if (value == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsInstanceOfType(value))
			{
				return value;
			}
			Type[] args = type.IsGenericType ? type.GetGenericArguments() : Type.EmptyTypes;
			if (value is IDictionary && args.Length == 2)
			{
				Type made = typeof(Dictionary<,>).MakeGenericType(args);
				if (type.IsAssignableFrom(made))
				{
					IDictionary result = (IDictionary)Activator.CreateInstance(made);
					foreach (DictionaryEntry entry in (IDictionary)value)
					{
						result[ConvertValue(entry.Key, args[0])] = ConvertValue(entry.Value, args[1]);
					}
					return result;
				}
			}
			if (value is IEnumerable && !(value is string) && args.Length == 1)
			{
				Type made = typeof(List<>).MakeGenericType(args);
				if (type.IsAssignableFrom(made))
				{
					IList result = (IList)Activator.CreateInstance(made);
					foreach (object item in (IEnumerable)value)
					{
						result.Add(ConvertValue(item, args[0]));
					}
					return result;
				}
			}
			Type plain = Nullable.GetUnderlyingType(type) ?? type;
			if (plain.IsEnum)
			{
				return Enum.ToObject(plain, value);
			}
			return Convert.ChangeType(value, plain, CultureInfo.InvariantCulture);
		}
	}
}
