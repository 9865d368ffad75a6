/*
 * Business-data variable that MessageVariableHelper.GetVeriableListFromString creates for each {…}
 * placeholder. It reports the Business type and carries the object type id and entity key but,
 * unlike BusinessFieldMessageVariable, has no Field.
 */
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.MessageCenter.Variable
{
    /// <summary>
    /// 消息系统变量存储消息的业务数据，适用于消息模板为实体类型
    /// </summary>
    [Serializable]
    public class BusinessInfoMessageVariable : MessageVariable
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public BusinessInfoMessageVariable(string key)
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
                // This is the same type BusinessFieldMessageVariable reports, so Merge treats the
                // two kinds alike when FieldKey and ApplyMode match.
                return MessageVariableType.Business;
            }
        }
        /// <summary>
        /// 实体的标识，如果是插入语句，就取实体的Key，如果是更新语句就取更新键
        /// </summary>
        public string EntityKey { get; set; }

        public int ColumnWidth { get; set; }
    }
}
