/*
 * Fills a plan order for release to a production order. It sets the release type, takes the
 * production unit from the demand material and clears the supplier. An empty production department
 * is filled from the supply material's workshop or, failing that, from the schema's default
 * workshop resolved in the supply org.
 */
using System.Linq;
using Kingdee.BOS.Core.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.PLReleaseTypeStrategy
{
    /// <summary>
    /// 计划订单下达类型策略：自制转下达到生产订单的处理
    /// </summary>
    public class ReleaseToMO : AbstractReleaseTypeStrategy
    {
        #region 执行
        /// <summary>
        /// 执行子接口
        /// </summary>
        protected override void OnExecuteSubLogicUnit()
        {
            #region 属性处理
            this.PlanOrderDataView.ReleaseType = Enums.Enu_ReleaseType.Mo.ToString("D");//下达类型为自制
            this.PlanOrderDataView.UnitID_Id = this.DemandMaterialRowView.PrdUnitId;//计划订单单位取自制单位
            this.PlanOrderDataView.SupplierId_Id = 0;//供应商清空
            #endregion

            #region 生产部门取值
            //优先级：计划订单已填的值>物料中的车间（考虑到共享，需取供应组织）>MRP方案中的生产部门（根据供应组织>查找相应组织下的生产部门，没有则为空，不赋值）
            if (this.PlanOrderDataView.PrdDeptId_Id == 0
                && null != this.SupplyMaterialRowView)//共享时值相同，没有共享时根据供应组织自动切换
            {
                // Only an empty department is filled, so a value already on the plan order wins.
                this.PlanOrderDataView.PrdDeptId_Id = this.SupplyMaterialRowView.WorkShopId;
            }
            if (this.PlanOrderDataView.PrdDeptId_Id == 0)
            {
                // Only the first release option row of the schema is consulted.
                var releaseOptionRow = this.MrpGlobalDataContext.SchemaDataView.ReleaseOptionList.First();
                if (null == releaseOptionRow.DefWorkShopId)
                {
                    // With no default workshop the department stays 0.
                    return;
                }
                // The lookup can still yield 0 when that department is missing, or fails the
                // status check, in the supply org.
                long orgBaseDataPkId = base.LoadWorkshopIdByMasterId(((NameNumberMasterIdView)releaseOptionRow.DefWorkShopId).MsterID, this.PlanOrderDataView.SupplyOrgId_Id);
                this.PlanOrderDataView.PrdDeptId_Id = orgBaseDataPkId;
            }
            #endregion

        }
        #endregion
    }
}
