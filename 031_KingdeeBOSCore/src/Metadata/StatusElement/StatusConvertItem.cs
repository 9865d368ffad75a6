/*
 * Operation parameter describing a status change. It names the status field and value to write,
 * and whether the bill head gets its own status field and value. It also holds the values used on
 * pass and on reject, where the approval idea is kept, and whether workflow is checked. The class
 * holds only settable properties and has no logic of its own.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Metadata.StatusElement
{
    /// <summary>
    /// 状态转换项
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class StatusConvertItem : OperationParameter
    {
        /// <summary>
        /// Leaves every property at its default: null strings and false flags.
        /// </summary>
        public StatusConvertItem(){ }

        #region 基本属性

        /// <summary>
        /// 转换状态Key
        /// </summary>
        [SimpleProperty]
        public string ConvertStatusKey { get; set; }

        /// <summary>
        /// 转换状态值
        /// </summary>
        [SimpleProperty]
        public string ConvertStatusValue { get; set; }

        /// <summary>
        /// 是否存在表头操作
        /// </summary>
        [SimpleProperty]
        public bool IsHeadOperation { get; set; }

        /// <summary>
        /// 是否整付合款
        /// </summary>
        [SimpleProperty]
        public bool IsAllCompass { get; set; }

        /// <summary>
        /// 表头状态Key
        /// </summary>
        [SimpleProperty]
        public string HeadStatusKey { get; set; }

        /// <summary>
        /// 表头状态值
        /// </summary>
        [SimpleProperty]
        public string HeadStatusValue { get; set; }

        /// <summary>
        /// 通过单据状态值
        /// </summary>
        [SimpleProperty]
        public string PassStatusValue { get; set; }

        /// <summary>
        /// 驳回单据状态值
        /// </summary>
        [SimpleProperty]
        public string RejectStatusValue { get; set; }

        /// <summary>
        /// 审批意见Key
        /// </summary>
        [SimpleProperty]
        public string IdeaKey { get; set; }

        /// <summary>
        /// 检查工作流标志
        /// </summary>
        [SimpleProperty]
        public bool IsCheckWorflow { get; set; }

        #endregion
    }
}
