/*
 * Reuses AbstractHSFilter's behavior and, once base initialization has run, binds the common
 * filter model to the HS_OutSrcInStockCal form id.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 按存储核算体系的委外单收料单成本查询界面插件
    /// </summary>
    public class OutSrcInStockFilter : AbstractHSFilter
    {
        public override void OnInitialize(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            base.OnInitialize(e);
            ((ICommonFilterModelService)this.Model).FormId = "HS_OutSrcInStockCal";// 此处数据模型变更
        }
    }
}
