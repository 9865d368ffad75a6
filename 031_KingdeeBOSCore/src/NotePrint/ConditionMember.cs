/*
 * Holds one member of a condition. Per the property comments, Type decides which of BaseDataKey,
 * FieldKey or Value applies. The Id getter assigns a new GUID the first time it is read while
 * empty, so the key stays stable after that read.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 条件内容实体类
    /// </summary>
    [Serializable]
    public class ConditionMember
    {
        protected string id;

        /// <summary>
        ///键字字段
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // A null or empty id is replaced once by a new GUID; assigning null or "" later
                // brings a fresh GUID on the next read.
                this.id = string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id;
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        #region Property
        /// <summary>
        /// 类型
        /// </summary>
        [SimpleProperty]
        public MemberType Type { get; set; }

        /// <summary>
        /// 基础资料字段Key－Type＝BaseData时使用
        /// </summary>
        [SimpleProperty]
        public string BaseDataKey { get; set; }

        /// <summary>
        /// 字段Key－Type＝Field时使用
        /// </summary>
        [SimpleProperty]
        public string FieldKey { get; set; }

        /// <summary>
        /// 值－Type＝Str时使用
        /// </summary>
        [SimpleProperty]
        public string Value { get; set; }

        #endregion
    }
}
