/*
 * Holds per-instance state for a partial dynamic form plug-in class: two flags that start false, a
 * locale-valued reason that starts null, and a public filter parameter.
 */
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    /// <summary>
    /// 生管平台客户端插件
    /// </summary>
    [Description("生管平台客户端插件")]
    public partial class PCPlatForm: AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 工单订单单据修改标识
        /// </summary>
        private bool isOrderModify = false;
        /// <summary>
        /// 工单PPBOM单据修改标识
        /// </summary>
        private bool isPPBOMModify = false;
        /// <summary>
        /// 强制关闭或者强制关闭客户端暂存的关闭或强关原因
        /// </summary>
        private LocaleValue forceCloseReason = null;

        /// <summary>
        /// Public and not initialised here, so it stays null until some code assigns it.
        /// </summary>
        public FilterParameter filterParam;
    }
}
