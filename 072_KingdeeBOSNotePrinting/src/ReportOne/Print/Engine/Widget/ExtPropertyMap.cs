/*
 * A key-value bag of widget extension properties backed by a Hashtable. put replaces any existing
 * value, and a missing key reads as null.
 */
using System.Collections.Generic;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
	public class ExtPropertyMap
	{
		public void put(string key, object value){
			_map[key] = value;
		}

		public object get(string key){
			return _map[key];
		}

		/// <summary>
		/// Returns the default when the key is missing or holds a value that is not an int, such as
		/// a stored long.
		/// </summary>
		public int getInt(string key,int defaultValue){
			object obj = _map[key];
			if (obj is int) {
				return (int) obj;
			}

			return defaultValue;
		}

		public bool getBoolean(string key,bool defaultValue){
			object obj = _map[key];
			if (obj is bool) {
				return (bool) obj;
			}

			return defaultValue;
		}

		public ExtPropertyMap ()
		{
		}

		private IDictionary _map = new Hashtable();
	}
}
