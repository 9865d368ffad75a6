/*
 * Reuses CaculateCommonFilter's behavior and, once base initialization has run, binds the common
 * filter model to the HS_STORAGEACCTLIST form id.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 按存储核算体系的仓库成本查询
    /// </summary>
    public class StorageAcctListFilter : CaculateCommonFilter
    {
        public override void OnInitialize(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            base.OnInitialize(e);
            ((ICommonFilterModelService)this.Model).FormId = "HS_STORAGEACCTLIST";// 此处数据模型变更
        }
    }
}
