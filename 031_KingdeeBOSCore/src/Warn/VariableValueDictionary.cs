/*
 * Stores named variable values for warning messages. Each value is either a plain object or a
 * LocaleValue that holds one text per language. Reads resolve a key to text for a language ID: a
 * LocaleValue is indexed by that ID, other values use ToString, and null values or missing keys
 * give an empty string. The LCID property supplies the language when none is passed, and Languages
 * drives the all-language reads. Enumeration and the KeyValues property expose the entries without
 * any language lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 文本字典对象
    /// 用于存储文本信息
    /// </summary>
    public class VariableValueDictionary : IEnumerable<KeyValuePair<string,string>>
    {
        /// <summary>
        /// Values are kept as objects, so a LocaleValue survives until a language is chosen at read
        /// time.
        /// </summary>
        private Dictionary<string, object> _dict;
        /// <summary>
        /// 当前语系信息id
        /// </summary>
        public int LCID { get; set; }
        /// <summary>
        /// 服务器支持语系信息
        /// </summary>
        public List<LanguageInfo> Languages { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public VariableValueDictionary()
        {
            this._dict = new Dictionary<string, object>();
            this.Languages = new List<LanguageInfo>();
            // Defaults to language ID 2052 with an empty language list; the other constructors
            // chain here and then overwrite both.
            this.LCID = 2052;
        }
        public VariableValueDictionary(List<LanguageInfo> languages,int lcid)
            : this()
        {
            // The list is stored as given, so a null list is kept, and the all-language reads then
            // fall back to LCID.
            this.Languages = languages;
            this.LCID = lcid;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="languages"></param>
        public VariableValueDictionary(List<LanguageInfo> languages)
            : this(languages,2052)
        {

        }

        /// <summary>
        /// 个数
        /// </summary>
        public int Count
        {
            get
            {
                return this._dict.Count;
            }
        }

        /// <summary>
        /// 根据key获取value
        /// </summary>
        /// <param name="key">key名称</param>
        /// <returns>key对应的值</returns>
        public string this[string key]
        {
            get
            {
                return this.GetValue(key);
            }
            set
            {
                // Set accepts any object, but this indexer stores only strings.
                this.Set(key, value);
            }
        }
        public string GetValue(string key)
        {
            return GetValue(key, LCID);
        }
        public string GetValue(string key,int lcid)
        {
            object value = null;
            if (this._dict.TryGetValue(key, out value))
            {
                if (value is LocaleValue)
                {
                    return (value as LocaleValue)[lcid];
                }
                else if (value != null)
                {
                    return value.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Like GetValue, but a LocaleValue is handed back unresolved so the caller can pick
        /// languages later. Other values still become strings, and a missing key gives an empty
        /// string rather than null.
        /// </summary>
        public object GetObjectValue(string key)
        {
            object value = null;
            if (this._dict.TryGetValue(key, out value))
            {
                if (value is LocaleValue)
                {
                    return value as LocaleValue;
                }
                else if (value != null)
                {
                    return value.ToString();
                }
                else
                {
                    return string.Empty;
                }                
            }
            return string.Empty;
        }
        /// <summary>
        /// 设置key/value对
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value</param>
        public void Set(string key, object value)
        {
            // Overwrites any existing entry, so setting a key twice keeps only the last value.
            this._dict[key] = value;
        }
        public bool ContainsKey(string key)
        {
            return this._dict.ContainsKey(key);
        }
        /// <summary>
        /// 点击key获取对应的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValue(string key, out string value)
        {
            return TryGetValue(key,LCID, out value);
        }
        /// <summary>
        /// Returns true for any present key, even when its value is null and the text is empty, so
        /// callers can tell an empty value from a missing key.
        /// </summary>
        public bool TryGetValue(string key,int lcid, out string value)
        {
            value = string.Empty;
            object objValue = null;
            if(this._dict.TryGetValue(key,out objValue))
            {
                value = string.Empty;
                if (objValue is LocaleValue)
                {
                    value = (objValue as LocaleValue)[lcid];
                }
                else
                {
                    value = objValue == null ? string.Empty : objValue.ToString();
                }               
                return true;
            }
            return false;
        }
         /// <summary>
        /// 获取key所有语系对应的文本信息
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string[] GetAllLanuageValueStrings(string key)
        {
            // Without a language list, the result has exactly one element: the text for LCID.
            if(this.Languages == null || this.Languages.Count < 1)
            {
                return new string[] { this.GetValue(key) };
            }
            List<string> values = new List<string>();
            // One text per configured language, in list order; a plain value repeats the same
            // ToString text in every slot.
            foreach(LanguageInfo language in this.Languages)
            {
                values.Add(this.GetValue(key, language.LocaleId));
            }
            return values.ToArray();
        }
        /// <summary>
        /// 按语系形式存储的数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public LocaleValue GetAllLanuageLocalValues(string key)
        {
            LocaleValue localValue = new LocaleValue();
            // Builds a LocaleValue even from a plain value by copying its text under each language
            // ID, or only under LCID when no languages are set.
            if (this.Languages == null || this.Languages.Count < 1)
            {
                localValue[this.LCID] = this.GetValue(key);
            }
            else
            {
                foreach (LanguageInfo language in this.Languages)
                {
                    localValue[language.LocaleId] = this.GetValue(key, language.LocaleId);
                }
            }
            return localValue;
        }
        /// <summary>
        /// key/value值
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> KeyValues
        {
            get
            {
                // Returns the inner dictionary itself, so values come back as stored, LocaleValue
                // entries included.
                return this._dict;
            }
        }
        /// <summary>
        /// 获取当前语系的数据
        /// </summary>
        /// <param name="lcid"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetKeyStringValues(int lcid)
        {
            Dictionary<string, string> strDict = new Dictionary<string, string>();
            foreach(KeyValuePair<string,object> pair in this._dict)
            {
                // Each value is resolved for lcid through ToValueString, which follows the same
                // rules as GetValue.
                strDict[pair.Key] = ToValueString(pair.Value, lcid);
            }
            return strDict;
        }
        /// <summary>
        /// 获取当前语系的数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetKeyStringValues()
        {
            return GetKeyStringValues(this.LCID);
        }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            // Enumeration uses ToString on every value with no language resolution, so a
            // LocaleValue entry yields whatever LocaleValue.ToString returns. GetKeyStringValues
            // gives language-aware text.
            return this._dict.Select(c => {
                return new KeyValuePair<string, string>(c.Key, c.Value == null ? string.Empty : c.Value.ToString());
                }).GetEnumerator();            
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._dict.Select(c => {
                return new KeyValuePair<string, string>(c.Key, c.Value == null ? string.Empty : c.Value.ToString());
            }).GetEnumerator();
        }
        private string ToValueString(object val,int lcid)
        {
            if (val is LocaleValue)
            {
                return (val as LocaleValue)[lcid];
            }
            else if (val != null)
            {
                return val.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        public object GetObjectRealValue(string key)
        {
            object val = null;
            // Returns the stored object as is, or null for a missing key, with no string
            // conversion.
            this._dict.TryGetValue(key, out val);
            return val;
        }
    }
}
