/*
 * Keeps one process-wide map from message setting keys to field keys, matched without regard to
 * letter case and seeded with one pair in the static constructor. TryAdd only registers new keys
 * and never overwrites an existing one. Lookups work both ways: by setting key through the
 * dictionary, and by field key through a scan of all values.
 */
using Kingdee.BOS.Util;
using System.Collections.Concurrent;
using System.Linq;

namespace Kingdee.BOS.BusinessEntity.MessageCenter.Setting
{
    /// <summary>
    /// 消息设置的key与数据实体字段映射关系
    /// </summary>
    public static class MessageSettingKeyFieldMap
    {
        static MessageSettingKeyFieldMap()
        {
            // OrdinalIgnoreCase makes "ispopupdialogreminder" and the constant's spelling hit the
            // same entry.
            _keyFiledKeyMaps = new ConcurrentDictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
            _keyFiledKeyMaps.TryAdd(MessageSettingKeyConst.PopupDialogReminder, "FIELD");
        }

        private static ConcurrentDictionary<string, string> _keyFiledKeyMaps;

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="key">消息设置的key</param>
        /// <param name="filedKey">应用字段</param>
        /// <returns></returns>
        public static bool TryAdd(string key, string filedKey)
        {
            // An empty key or field key is rejected with false and nothing is stored.
            if (StringUtils.IsEmpty(key) || StringUtils.IsEmpty(filedKey))
                return false;
            // A key that already exists, in any letter case, is left unchanged and false is
            // returned, so a second mapping cannot replace the first.
            if (!_keyFiledKeyMaps.ContainsKey(key))
            {
                _keyFiledKeyMaps.TryAdd(key, filedKey);
                return true;
            }
            return false;
        }

        public static bool ExistsKey(string key)
        {
            if (StringUtils.IsEmpty(key))
                return false;
            if (_keyFiledKeyMaps.ContainsKey(key))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据消息设置的key获取应用字段
        /// </summary>
        /// <param name="key">消息设置的key</param>
        /// <returns></returns>
        public static string GetFiledKey(string key)
        {
            // Unknown or empty keys give string.Empty rather than null, so callers should test for
            // emptiness.
            if (StringUtils.IsEmpty(key))
                return string.Empty;
            string filedKey;
            if (_keyFiledKeyMaps.TryGetValue(key, out filedKey))
            {
                return filedKey;
            }
            return string.Empty;
        }

        /// <summary>
        /// 是否存在字段
        /// </summary>
        /// <param name="filedKey">应用字段</param>
        /// <returns></returns>
        public static bool ExistsFiledKey(string filedKey)
        {
            if (StringUtils.IsEmpty(filedKey))
                return false;

            // Values are not indexed, so this copies them all into a list and searches it;
            // List.Contains compares ordinally and with case, unlike the key side.
            var the = _keyFiledKeyMaps.Select(c => c.Value).ToList();
            if (the.Contains(filedKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据消息字段获取Key
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <returns></returns>
        public static string GetKey(string fieldKey)
        {
            if (StringUtils.IsEmpty(fieldKey))
                return string.Empty;

            // The scan runs over a snapshot copy. The field key is matched ignoring case. When
            // several keys map to the same field key, the first one the enumeration meets is
            // returned.
            var items = _keyFiledKeyMaps.ToDictionary(c => c.Key, c => c.Value);
            var key = string.Empty;
            foreach (var item in items)
            {
                if (StringUtils.EqualsIgnoreCase(item.Value, fieldKey))
                {
                    key = item.Key;
                    break;
                }
            }
            return key;
        }
    }
}
