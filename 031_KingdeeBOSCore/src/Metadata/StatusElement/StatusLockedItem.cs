/*
 * Keyed element naming a status for lock checks. The second constructor passes its key to the
 * Element base, and IsLocked is kept as a string, not a number.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.StatusElement
{
    /// <summary>
    /// 锁定状态检查项
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class StatusLockedItem : Element
    {
        public StatusLockedItem() { }
        public StatusLockedItem(string key)
            : base(key)
        {
        }

        /// <summary>
        /// 状态名
        /// </summary>
        [SimpleProperty]
        public string StatusName { get; set; }

        /// <summary>
        /// 状态值
        /// </summary>
        [SimpleProperty]
        public string StatusValue { get; set; }

        /// <summary>
        /// 锁定状态 0：否，1：全局锁定,2：行号锁定
        /// </summary>
        [SimpleProperty]
        public string IsLocked { get; set; }
    }
}
