/*
 * Fills a plan order for purchase release. It sets the release type, takes the purchase unit from
 * the demand material and clears the production department. An empty purchase department is filled
 * from the schema's default purchase department, mapped into the supply org.
 */
using System.Linq;
using Kingdee.BOS.Core.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.PLReleaseTypeStrategy
{
    /// <summary>
    /// 计划订单下达类型策略：采购转下达到采购申请的处理
    /// </summary>
    public class ReleaseToPurReq : AbstractReleaseTypeStrategy
    {
        #region 执行
        /// <summary>
        /// 执行子接口
        /// </summary>
        protected override void OnExecuteSubLogicUnit()
        {
            #region 属性处理
            this.PlanOrderDataView.ReleaseType = Enums.Enu_ReleaseType.PurChase.ToString("D");//下达类型为采购
            this.PlanOrderDataView.UnitID_Id = this.DemandMaterialRowView.PurUnitId;//计划订单单位取采购单位
            this.PlanOrderDataView.PrdDeptId_Id = 0;//生产部门清空
            #endregion
            #region 采购部门取值
            //优先级：计划订单已填的值>MRP方案中的采购部门（根据供应组织查找）
            if (this.PlanOrderDataView.PurDeptId_Id == 0)
            {
                // Only the first release option row of the schema is read.
                var releaseOptionRow = this.MrpGlobalDataContext.SchemaDataView.ReleaseOptionList.First();
                if (null == releaseOptionRow.DefPurchaseDeptId)
                {
                    // With no default purchase department, PurDeptId stays 0.
                    return;
                }
                // Unlike the workshop lookup in the base class, this goes through
                // GetBaseDataPkId2, with no status check and no cache.
                long orgBaseDataPkId = MFGBaseDataHelperUtil.GetBaseDataPkId2(Context, "BD_Department",
                    ((NameNumberMasterIdView)releaseOptionRow.DefPurchaseDeptId).MsterID, PlanOrderDataView.SupplyOrgId_Id);
                PlanOrderDataView.PurDeptId_Id = orgBaseDataPkId;
            }
            #endregion
        }
        #endregion
    }
}
