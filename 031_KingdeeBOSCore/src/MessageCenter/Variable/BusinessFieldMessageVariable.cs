/*
 * A MessageVariable that reports the Business type and carries an object type id, an entity key,
 * Field metadata and a column width. MessageVariableHelper.ConvertBusinessFieldVariable builds
 * these from other variables and leaves Field and ColumnWidth unset.
 */
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.MessageCenter.Variable
{
    /// <summary>
    /// 消息系统变量
    /// </summary>
    [Serializable]
    public class BusinessFieldMessageVariable : MessageVariable
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public BusinessFieldMessageVariable(string key)
            : base(key)
        {
        }
        /// <summary>
        /// 关联的业务对象
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 消息变量类型
        /// </summary>
        public override MessageVariableType MessageVariableType 
        {
            get
            {
                // Because this is fixed, MessageVariableCollection.Merge deduplicates these by
                // FieldKey and ApplyMode rather than by Key.
                return MessageVariableType.Business;
            }
        }
        /// <summary>
        /// 实体的标识，如果是插入语句，就取实体的Key，如果是更新语句就取更新键
        /// </summary>
        public string EntityKey { get; set; }
        /// <summary>
        /// 如果是业务字段变量，这里是描述业务字段
        /// </summary>
        public Field Field { get; set; }

        public int ColumnWidth { get; set; }
    }
}
