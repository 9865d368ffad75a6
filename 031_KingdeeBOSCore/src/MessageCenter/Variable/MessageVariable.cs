using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.MessageCenter.Variable
{
    /// <summary>
    /// 消息系统变量
    /// </summary>
    [Serializable]
    public abstract class MessageVariable
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public MessageVariable(string key)
        {
            // Keys from GetVeriableListFromString keep their braces, e.g. "{Bill.FName}". Category
            // and ApplyMode start as Normal, so a variable whose mode is never set is picked up by
            // GetNormalMessageVariableCollection.
            this.Key = key;

            //默认为普通实体字段
            this.Category = MessageVariableCategory.Normal;
            //默认为普通实体
            this.ApplyMode = MessageVariableApplyMode.Normal;
        }
        /// <summary>
        /// 变量关键字
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 变量名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 变量对应的字段标识
        /// </summary>
        public string FieldKey { get; set; }
        /// <summary>
        /// 消息变量类型
        /// </summary>
        public abstract MessageVariableType MessageVariableType { get; }
        /// <summary>
        /// 变量类型
        /// </summary>
        public virtual MessageVariableCategory Category { get; set; }

        /// <summary>
        /// 消息变量应用模式
        /// </summary>
        public virtual MessageVariableApplyMode ApplyMode { get; set; }
		/// <summary>
        /// 摘要属性
        /// </summary>
        public SummaryCategory SummaryCategory { get; set; }
    }
}
