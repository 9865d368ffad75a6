/*
 * Holds a process-wide table of placeholder tokens and their replacement text, preloaded with
 * "$(wwwroot)" and "$(SiteRoot)" mapped to empty strings. ResourceItem substitutes every key into
 * resource paths before resolving them.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Package.ProductModel
{
    public class CustomDictCode
    {
        public const string KEYS_WWWROOT = "$(wwwroot)";
        private static CustomDictCode _Instance;
        public static CustomDictCode Current
        {
            get
            {
                // Created on first access; instances made with the public constructor are separate
                // and not seen through Current.
                if (_Instance == null)
                {
                    _Instance = new CustomDictCode();
                }
                return _Instance;
            }
        }
        private Dictionary<string, string> _dict;
        public CustomDictCode()
        {
            _dict = new Dictionary<string, string>();
            _dict.Add(KEYS_WWWROOT, "");
            _dict.Add("$(SiteRoot)", "");
        }

        public void AddOrUpdateKey(string key, string value)
        {
            if (_dict.ContainsKey(key))
            {
                _dict[key] = value;
                return;
            }
            _dict.Add(key, value);
        }

        public IEnumerable<string> Keys
        {
            get
            {

                return this._dict.Keys.AsEnumerable();
            }
        }

        public string GetValue(string key)
        {
            if (_dict.ContainsKey(key))
            {
                return _dict[key];
            }
            // Unknown keys give null rather than an exception.
            return null;
        }
    }
}
