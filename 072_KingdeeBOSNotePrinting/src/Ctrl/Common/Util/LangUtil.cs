/*
 * Handles multi-language properties. A property whose value is the marker "#1" keeps its related
 * entries under keys of the form name.suffix. Properties live in an IDictionary with string keys.
 * LoadProperty and SaveProperty move a name, together with its prefixed entries, between that
 * dictionary and the attributes of an XML element.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common.Util
{
	/// <summary>
	/// 语言功能工具集
	/// </summary>
	public class LangUtil
	{
		public const string SPLIT_TEXT = "_";
		
		public static char SPLIT_CHAR = SPLIT_TEXT[0];
		
		private static IDictionary langSuffix = new Hashtable();
		
		/// <param name="name">属性的名字</param>
		public static bool isMultiLangProperty(IDictionary ps,string name)
		{
			// A missing key gives a null value, so the ToString call throws; the property must be
			// present.
			return "#1".Equals(ps[name].ToString());
		}
		
		/// <param name="name">属性的名字</param>
		public static void SetMultiLangProperty(IDictionary ps,string name)
		{
			// IDictionary.Add throws if the name is already present, so this cannot overwrite an
			// existing value.
			ps.Add(name,"#1");			
		}
		
		/// <summary>复制所有和属性名字(name)有关属性集合(key是子属性名-name)</summary>
		/// <param name="name">属性的名字</param>
		public static Hashtable GetProperty(IDictionary ps, string name)
		{
			// For name "font", the key "font.size" is copied as "size". The prefix includes the
			// dot, so "fontsize" is not matched. Every key must be a string, or the cast throws.
			string keyPrefix = name + ".";
			int keyPrefixLength = keyPrefix.Length;
			Hashtable map = new Hashtable();
			foreach (DictionaryEntry entry in ps)
			{
				string key = (string)entry.Key;
				if (key.StartsWith(keyPrefix)) map.Add(key.Substring(keyPrefixLength), entry.Value);
			}
			return map;
		}
		
		/// <param name="name">属性的名字</param>
		/// <param name="vals">属性的值</param>
		public static void SetProperty(IDictionary ps, string name, IDictionary vals)
		{
			foreach (DictionaryEntry entry in ps)
			{
			}
		}
		
		/// <summary>从配置文件中加载和属性有关属性</summary>
		/// <param name="name">属性的名字</param>
		public static void LoadProperty(string name, IDictionary ps, XmlElement xml)
		{
			// A missing attribute leaves the dictionary unchanged. The prefixed attributes are
			// copied too, each under its full key, only when the value is the marker. A duplicate
			// key makes Add throw.
			if (xml.Attributes[name] == null) return;
			string val = xml.Attributes[name].Value;
			ps.Add(name, val);
			
			if ("#1".Equals(val)) {	// 导入配置文件中的负属性
				string keyPrefix = name + ".";
				foreach (XmlAttribute attr in xml.Attributes) {
					string key = attr.Name;
					if (key.StartsWith(keyPrefix)) ps.Add(key, attr.Value);
				}
			}
		}
		
		/// <summary>输出和属性有关属性到配置文件中</summary>
		/// <param name="name">属性的名字</param>
		public static void SaveProperty(string name, IDictionary ps, XmlElement xml)
		{
			// Nothing is written for a missing or empty value. For the marker, non-null prefixed
			// entries are appended as attributes first, and the marker attribute last.
			string val = (string)ps[name];
			if (String.IsNullOrEmpty(val)) return;
			
			if ("#1".Equals(val)) {	// 导出配置文件中的负属性
				string keyPrefix = name + ".";
				foreach (DictionaryEntry entry in ps) {
					string key = (string)entry.Key;
					if (key.StartsWith(keyPrefix)) {
						string itemVal = (string)entry.Value;
						if (itemVal!=null) {
							XmlAttribute a = xml.OwnerDocument.CreateAttribute(key);
							a.Value = itemVal;
							xml.Attributes.Append(a);
						}
					}
				}
			}
			XmlAttribute attr = xml.OwnerDocument.CreateAttribute(name);
			attr.Value = val;
			xml.Attributes.Append(attr);
		}
		
		public static bool IsEmptyValue(String s)
		{
			// Treats the marker like a missing value, since the real entries sit under the
			// prefixed keys.
			return String.IsNullOrEmpty(s)||"#1".Equals(s);
		}
		
		public static String GetAttrValue(XmlElement node,String attrKey)
		{
			// Throws when the attribute is absent; a marker value is returned as is.
			String val = node.Attributes[attrKey].Value;
			if ("#1".Equals(val)) {
			}
			return val;
		}
		
		public static XmlElement GetLangChildNode(XmlElement node)
		{
			return null;
		}
	}
}
