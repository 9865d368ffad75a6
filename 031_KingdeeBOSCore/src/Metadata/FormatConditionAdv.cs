/*
 * Holds two serializable settings entities. FormatConditionAdv describes one conditional-format
 * rule tied to a field key, with two comparison values, a condition code, a field type and a
 * compare type. MultiUpperStyle pairs a language id with an upper-case style string. Both copy
 * themselves through ObjectUtils.CreateCopy.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 条件格式实体者
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class FormatConditionAdv
    {
        /// <summary>
        /// The backing value for Id; reading it directly skips the id generation in the getter.
        /// </summary>
        protected string id;

        /// <summary>
        /// 标识
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // A null or empty id is replaced by a new GUID on first read and stored, so later
                // reads return the same value. Assigning null or empty makes the next read create
                // another id.
                this.id = string.IsNullOrEmpty(this.id) ? Guid.NewGuid().ToString() : this.id;
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// 关联的字段标识
        /// </summary>
        [SimpleProperty]
        public string Key { get; set; }


        /// <summary>
        /// 值1
        /// </summary>
        [SimpleProperty]
        public string Cellvalue1 { get; set; }

        /// <summary>
        /// 值2
        /// </summary>
        [SimpleProperty]
        public string Cellvalue2 { get; set; }

        /// <summary>
        /// 条件
        /// </summary>
        [SimpleProperty]
        public int Condition { get; set; }

        /// <summary>
        /// 字段类型
        /// </summary>
        [SimpleProperty]
        public int FieldType
        {
            get;
            set;
        }

        /// <summary>
        /// 与取值的比较类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int CompareValueType { get; set; }

        /// <summary>
        /// 克隆方法
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Returns object, so callers cast the copy back to FormatConditionAdv.
            return ObjectUtils.CreateCopy(this);
        }
    }

    /// <summary>
    /// 多语言区域大小写样式
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class MultiUpperStyle
    {
        public MultiUpperStyle() { }

        /// <summary>
        /// 语言标识
        /// </summary>
        [SimpleProperty(true)]
        public int LanguageId
        {
            get;
            set;
        }

        /// <summary>
        /// 大小写
        /// </summary>
        [SimpleProperty]
        public string UpperStyle
        {
            get;
            set;
        }

        /// <summary>
        /// 深拷贝方法
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Uses the same copy route as FormatConditionAdv.Clone, and callers cast the result.
            return ObjectUtils.CreateCopy(this);
        }
    }
}
