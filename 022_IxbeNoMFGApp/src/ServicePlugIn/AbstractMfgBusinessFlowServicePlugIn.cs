using Kingdee.BOS.Core.BusinessFlow.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App.ServiceValidator;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.App.ServicePlugIn
{
    /// <summary>
    /// 生产领域业务流程插件基类
    /// </summary>
    public class AbstractMfgBusinessFlowServicePlugIn : AbstractBusinessFlowServicePlugIn
    {
        /// <summary>
        /// 是否直接更新在制结转量
        /// </summary>
        public bool IsUpdateWipConsume { get; set; }
        /// <summary>
        /// 获取在制流程中直接更新结转量的设置值
        /// </summary>
        public virtual void GetIsUpdateWipConsume()
        {
            //走库存点审批流还用,审核、反审核后直接更新在制结转量
            bool isStockPointApprove =
                AppServiceContext.SCGaldeRo.IsUpdateStockPointApprove(this.Context,
                    this.Context.CurrentOrganizationInfo.IsNullOrEmpty() ? 0 : this.Context.CurrentOrganizationInfo.ID,
                    2L);
            //只有流程提交与审批时才区分
            if (isStockPointApprove)//库存点审批
            {
                //参数开启,审核、反审核后直接更新在制结转量,提交时只是插入数据,没有修正数量
                this.IsUpdateWipConsume = this.OperationNumber == "Audit" ||
                                          this.OperationNumber == "UnAudit";
            }
            else//流程审批
            {
                //整个流程走完才更新在制结转量
                this.IsUpdateWipConsume = this.OperationNumber != "Audit" &&
                                          this.OperationNumber != "UnAudit";
            }
        }
    }
}
