/*
 * Keeps message variable values in a dictionary keyed by name without regard to case, and gives
 * each instance a fresh GUID string as its Id. Add and Set both overwrite an existing entry. Get
 * returns null or default(T) for a missing key, while TrgGet reports whether the key exists
 * through its bool result. ToJstring serializes the entries, and Convert builds a new collection
 * from a JSON string, logging any exception instead of throwing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.MessageCenter.Variable
{
	public class MessageVariableValueCollection : IEnumerable<KeyValuePair<string, object>>, IEnumerable
	{
		private Dictionary<string, object> _keyValues;

		public string Id { get; set; }

		public MessageVariableValueCollection()
		{
			// InvariantCultureIgnoreCase makes "Title" and "TITLE" the same key, both here and in
			// Convert.
			_keyValues = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
			Id = Guid.NewGuid().ToString();
		}

		public void Add(string key, object value)
		{
			_keyValues[key] = value;
		}

		public void Set(string key, object value)
		{
			_keyValues[key] = value;
		}

		public object Get(string key)
		{
			if (_keyValues.TryGetValue(key, out var value))
			{
				return value;
			}
			return null;
		}

		public T Get<T>(string key)
		{
			if (_keyValues.TryGetValue(key, out var value))
			{
				// The cast throws if the stored object is not a T; for example, a stored long read
				// through Get<int> fails to unbox.
				return (T)value;
			}
			return default(T);
		}

		public bool TrgGet(string key, out object value)
		{
			value = null;
			if (_keyValues.TryGetValue(key, out var storedValue))
			{
				value = storedValue;
				return true;
			}
			return false;
		}

		public bool TrgGet<T>(string key, out T value)
		{
			value = default(T);
			if (_keyValues.TryGetValue(key, out var storedObject))
			{
				value = (T)storedObject;
				return true;
			}
			return false;
		}

		public bool IsExists(string key)
		{
			return _keyValues.ContainsKey(key);
		}

		public string ToJstring()
		{
			return KDObjectConverter.SerializeObject(_keyValues);
		}

		public static MessageVariableValueCollection Convert(string strJson)
		{
			MessageVariableValueCollection result = new MessageVariableValueCollection();
			try
			{
				JSONObject jSONObject = JSONObject.Parse(strJson);
				foreach (KeyValuePair<string, object> item in jSONObject)
				{
					result._keyValues[item.Key] = item.Value;
				}
			}
			catch (Exception ex)
			{
				// The exception is swallowed, and the caller gets the collection with whatever
				// entries were copied before the failure, possibly none.
				Logger.Error("MSGC", $"the json string convert to message data is error.", ex);
			}
			return result;
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			foreach (KeyValuePair<string, object> keyValue in _keyValues)
			{
				yield return keyValue;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach (KeyValuePair<string, object> keyValue in _keyValues)
			{
				yield return keyValue;
			}
		}
	}
}
