/*
 * Event arguments that let a handler add field keys for the source bill to read during write-back.
 * The list is passed in by the caller and kept by reference, so each key added here shows up in
 * the caller's list.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow.PlugIn.Args
{
    /// <summary>
    /// AfterCustomReadFields 事件参数
    /// </summary>
    public class AfterCustomReadFieldsEventArgs
    {
        /// <summary>
        /// This is the caller's own list, not a copy, and there is no public getter; AddFieldKey is
        /// the only way to change it from this class.
        /// </summary>
        private List<string> _fields;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sourceBusinessInfo">源单元数据</param>
        /// <param name="rule">回写规则</param>
        /// <param name="fields">回写字段</param>
        public AfterCustomReadFieldsEventArgs(BusinessInfo sourceBusinessInfo, WriteBackRuleElement rule, List<string> fields)
        {
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.Rule = rule;
            this._fields = fields;
        }

        /// <summary>
        /// 源单元数据
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; set; }

        /// <summary>
        /// 回写规则
        /// </summary>
        public WriteBackRuleElement Rule { get; set; }

        /// <summary>
        /// 添加读取字段
        /// </summary>
        /// <param name="fieldKey">字段标识</param>
        public void AddFieldKey(string fieldKey)
        {
            // Appends with no duplicate check, so a key added twice appears twice. If the list was
            // null, this throws.
            this._fields.Add(fieldKey);
        }
    }
}
