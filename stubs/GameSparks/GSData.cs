// Stand-in for the GameSparks client SDK (GameSparks.Core.GSData, GSRequestData, GSEnumerable): the key/value
// documents that requests and responses carry. Objects inside a GSData read back as GSData; arrays stay
// List<object> whose objects are plain Dictionary<string, object>, as the callers cast them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace GameSparks.Core
{
	/// <summary>
	/// Holds a key/value document in its own dictionary, and turns nested dictionaries into GSData
	/// when it is built, so GetGSData finds them ready. The numeric getters parse text with the
	/// current culture and convert other convertible values through double. GetBoolean also accepts
	/// parsed text or a nonzero number. A missing or unconvertible value gives null. ToPlain undoes
	/// the wrapping into dictionaries, lists, strings, bools and doubles, with dates as UTC ISO
	/// text; the JSON property and GS.Send use it.
	/// </summary>
	public class GSData
	{
		protected IDictionary<string, object> m_data;

		public GSData()
		{
			m_data = new Dictionary<string, object>();
		}

		public GSData(IDictionary<string, object> data)
		{
			m_data = new Dictionary<string, object>();
			if (data == null)
			{
				return;
			}
			foreach (KeyValuePair<string, object> pair in data)
			{
				IDictionary<string, object> inner = pair.Value as IDictionary<string, object>;
				m_data[pair.Key] = inner != null ? new GSData(inner) : pair.Value;
			}
		}

		public IDictionary<string, object> BaseData
		{
			get { return m_data; }
		}

		public string JSON
		{
			get { return JsonSerializer.Serialize(ToPlain(this)); }
		}

		public bool ContainsKey(string key)
		{
			return m_data.ContainsKey(key);
		}

		object Value(string key)
		{
			object value;
			m_data.TryGetValue(key, out value);
			return value;
		}

		public string GetString(string key)
		{
			object value = Value(key);
			if (value == null || value is string)
			{
				return (string)value;
			}
			return value is IConvertible ? Convert.ToString(value) : null;
		}

		public double? GetDouble(string key)
		{
			object value = Value(key);
			double d;
			if (value is string)
			{
				return double.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d : (double?)null;
			}
			if (value is IConvertible && !(value is DateTime))
			{
				return Convert.ToDouble(value);
			}
			return null;
		}

		public double? GetNumber(string key)
		{
			return GetDouble(key);
		}

		public float? GetFloat(string key)
		{
			double? d = GetDouble(key);
			return d.HasValue ? (float)d.Value : (float?)null;
		}

		public int? GetInt(string key)
		{
			double? d = GetDouble(key);
			return d.HasValue ? Convert.ToInt32(d.Value) : (int?)null;
		}

		public long? GetLong(string key)
		{
			double? d = GetDouble(key);
			return d.HasValue ? Convert.ToInt64(d.Value) : (long?)null;
		}

		public bool? GetBoolean(string key)
		{
			object value = Value(key);
			bool b;
			if (value is bool)
			{
				return (bool)value;
			}
			if (value is string)
			{
				return bool.TryParse((string)value, out b) ? b : (bool?)null;
			}
			double? d = GetDouble(key);
			return d.HasValue ? d.Value != 0 : (bool?)null;
		}

		public GSData GetGSData(string key)
		{
			object value = Value(key);
			if (value is GSData)
			{
				return (GSData)value;
			}
			IDictionary<string, object> dict = value as IDictionary<string, object>;
			return dict != null ? new GSData(dict) : null;
		}

		public List<GSData> GetGSDataList(string key)
		{
			IEnumerable list = Value(key) as IEnumerable;
			if (list == null || list is string)
			{
				return null;
			}
			List<GSData> result = new List<GSData>();
			foreach (object item in list)
			{
				if (item is GSData)
				{
					result.Add((GSData)item);
				}
				else if (item is IDictionary<string, object>)
				{
					result.Add(new GSData((IDictionary<string, object>)item));
				}
			}
			return result;
		}

		public List<string> GetStringList(string key)
		{
			IEnumerable list = Value(key) as IEnumerable;
			if (list == null || list is string)
			{
				return null;
			}
			List<string> result = new List<string>();
			foreach (object item in list)
			{
				result.Add(Convert.ToString(item));
			}
			return result;
		}

		public override string ToString()
		{
			return JSON;
		}

		// The document as plain values (Dictionary<string, object>, List<object>, string, double, bool, null).
		public static object ToPlain(object value)
		{
			if (value is GSData)
			{
				value = ((GSData)value).BaseData;
			}
			if (value == null || value is string || value is bool)
			{
				return value;
			}
			IDictionary<string, object> dict = value as IDictionary<string, object>;
			if (dict != null)
			{
				Dictionary<string, object> copy = new Dictionary<string, object>();
				foreach (KeyValuePair<string, object> pair in dict)
				{
					copy[pair.Key] = ToPlain(pair.Value);
				}
				return copy;
			}
			if (value is IEnumerable)
			{
				List<object> list = new List<object>();
				foreach (object item in (IEnumerable)value)
				{
					list.Add(ToPlain(item));
				}
				return list;
			}
			if (value is DateTime)
			{
				return ((DateTime)value).ToUniversalTime().ToString("o", CultureInfo.InvariantCulture);
			}
			return value is IConvertible ? (object)Convert.ToDouble(value) : value.ToString();
		}
	}

	public class GSRequestData : GSData
	{
		public GSRequestData()
		{
		}

		public GSRequestData(GSData wrapper) : base(wrapper.BaseData)
		{
		}
	}

	public class GSEnumerable<T> : IEnumerable<T>
	{
		readonly List<T> m_items;

		public GSEnumerable(IEnumerable<T> items)
		{
			m_items = new List<T>(items);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
	}
}
