/*
 * Holds the settings for copying or inserting entry rows: how many rows, whether the copies go up
 * or down, and whether a parameter window is shown first.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    /// <summary>
    /// 分录复制行/插入行参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class CopyEntryRowParameter : OperationParameter
    {
        /// <summary>
        /// 复制行数
        /// </summary>
        [SimpleProperty]
        public int CopyRowNum
        {
            get; set;
        }
        /// <summary>
        /// 复制行位置类型-0:向上复制;1:向下复制
        /// </summary>
        [SimpleProperty]
        public int CopyLocationType
        {
            get; set;
        }
        /// <summary>
        /// 是否复制时弹出参数窗口-0:不弹出;1:弹出
        /// </summary>
        [SimpleProperty]
        public string IsShowCopyParameterForm
        {
            // This flag is a string, so code reading it must compare it with "0" or "1" as text.
            get; set;
        }
    }
}
