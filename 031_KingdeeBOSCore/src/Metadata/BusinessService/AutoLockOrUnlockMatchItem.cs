/*
 * One match rule for automatic stock lock or unlock. It pairs an inventory key with the field on
 * this bill that supplies its value, plus a strict-match flag.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 自动锁库/解锁的一项匹配：库存关键字、本单对应的字段标识、是否严格匹配
    /// </summary>
    [Serializable]
    public class AutoLockOrUnlockMatchItem
    {
        /// <summary>
        /// Leaves all three properties at their defaults: null key and value, and StrictMatch
        /// false.
        /// </summary>
        public AutoLockOrUnlockMatchItem()
        {
        }

        /// <summary>
        /// Strict matching is off unless the three-argument form is used.
        /// </summary>
        public AutoLockOrUnlockMatchItem(string key, string value)
            : this(key, value, false)
        {
        }

        public AutoLockOrUnlockMatchItem(string key, string value, bool strictMatch)
        {
            this.Key = key;
            this.Value = value;
            this.StrictMatch = strictMatch;
        }

        /// <summary>库存关键字，如 FMaterialId</summary>
        public string Key { get; set; }

        /// <summary>本单上对应的字段标识</summary>
        public string Value { get; set; }

        /// <summary>是否严格匹配</summary>
        public bool StrictMatch { get; set; }
    }
}
