/*
 * Holds the inputs of a draw call: the conversion rule, the target object, the selected rows and
 * an optional filter text, plus a CustomParams dictionary for extra values. Every member has a
 * public setter.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs
{
    /// <summary>
    /// 转换实现禁忌方法的参数对象
    /// </summary>
    [Serializable]
    public class DrawArgs
    {
        /// <summary>
        /// 转换实现禁忌方法的参数对象
        /// </summary>
        /// <param name="rule">规则</param>
        /// <param name="targetDataObject">下单据对象</param>
        /// <param name="selectedRows">已选单据行</param>
        public DrawArgs(ConvertRuleElement rule, DynamicObject targetDataObject, ListSelectedRow[] selectedRows)
        {
            this.ConvertRule = rule;
            this.TargetDataObject = targetDataObject;
            this.SelectedRows = selectedRows;
            // CustomParams starts as a new empty dictionary, whereas ConvertFilter is not set here
            // and stays null until assigned. The selected-rows array is kept by reference, not
            // copied, so later edits to it show through.
            this.CustomParams = new Dictionary<string, object>();
        }

        /// <summary>
        /// 转换规则
        /// </summary>
        public ConvertRuleElement ConvertRule { get; set; }

        /// <summary>
        /// 转换过滤条件
        /// </summary>
        public string ConvertFilter { get; set; }

        /// <summary>
        /// 已选单据行
        /// </summary>
        public ListSelectedRow[] SelectedRows { get; set; }

        /// <summary>
        /// 源单单据对象（下游单据对象）
        /// </summary>
        public DynamicObject TargetDataObject { get; set; }

        /// <summary>
        /// 自定义参数
        /// </summary>
        public Dictionary<string, object> CustomParams { get; set; }
    }
}
