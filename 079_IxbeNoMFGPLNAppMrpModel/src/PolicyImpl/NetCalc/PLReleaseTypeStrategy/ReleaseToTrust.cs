/*
 * Fills a plan order for entrusted processing. It sets the release type and production unit,
 * clears the supplier, sets the production department and makes the entrust org the owner.
 */
using System.Linq;
using Kingdee.BOS.Core.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.PLReleaseTypeStrategy
{
    /// <summary>
    /// 计划订单下达类型策略：委托加工下达的处理
    /// </summary>
    public class ReleaseToTrust : AbstractReleaseTypeStrategy
    {
        /// <summary>
        /// 执行子接口
        /// </summary>
        protected override void OnExecuteSubLogicUnit()
        {
            #region 属性处理
            this.PlanOrderDataView.ReleaseType = Enums.Enu_ReleaseType.OrgEnTrust.ToString("D");//下达类型为委托加工
            this.PlanOrderDataView.UnitID_Id = this.DemandMaterialRowView.PrdUnitId;//计划订单单位取自制单位
            this.PlanOrderDataView.SupplierId_Id = 0;//供应商清空
            #endregion

            #region 生产部门取值
            //取物料ID中的车间字段
            if (null != this.SupplyMaterialRowView)//供应方物料可能为空
            {
                // Unlike ReleaseToMO, this overwrites any department already on the plan order,
                // even with 0.
                this.PlanOrderDataView.PrdDeptId_Id = this.SupplyMaterialRowView.WorkShopId;
            }
            // Falls back to the schema's default workshop in the supply org; the early return
            // below also skips the owner assignment at the end of the method.
            if (this.PlanOrderDataView.PrdDeptId_Id == 0)
            {
                //没有，则取方案中的生产部门
                var releaseOptionRow = this.MrpGlobalDataContext.SchemaDataView.ReleaseOptionList.First();
                if (null == releaseOptionRow.DefWorkShopId)
                {
                    return;
                }
                long orgBaseDataPkId = base.LoadWorkshopIdByMasterId(((NameNumberMasterIdView)releaseOptionRow.DefWorkShopId).MsterID, this.PlanOrderDataView.SupplyOrgId_Id);
                this.PlanOrderDataView.PrdDeptId_Id = orgBaseDataPkId;
            }
            #endregion
            //委托加工方
            this.PlanOrderDataView.OwnerTypeId = "BD_OwnerOrg";
            // The owner id is read from the underlying entity's EntrustOrgId_Id field, with 0 as
            // the fallback value.
            this.PlanOrderDataView.OwnerId_Id = PlanOrderDataView.DataEntity.GetDynamicValue<long>("EntrustOrgId_Id", 0);

        }
    }
}
