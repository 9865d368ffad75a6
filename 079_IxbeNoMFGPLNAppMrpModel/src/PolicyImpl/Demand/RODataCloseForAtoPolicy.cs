/*
 * Builds MRP demand records from closed rows (FIsClosed='B') for ATO write-off. The policy goes
 * ahead only when four things hold: the run has ATO materials, multi-org write-off is on, all plan
 * objects are included, and the first write-off parameter row of the ATO scheme has IsCloseRoCalc
 * set. Its query joins the material data table and the material control table and adds the shared
 * material filter. Each fetched row then has its quantities reset to the executed quantity and its
 * demand type set to "9".
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// ATO领料关闭需求生成策略
    /// </summary>
    [MrpProgressItem("P0020", "10")]
    public class RODataCloseForAtoPolicy : RODataPolicy
    {
        protected override bool BeforeExecuteDataPolicy()
        {
            // A true result from the base check is returned unchanged; true is also the value used
            // below for each case the comments describe as returning directly.
            bool rtn = base.BeforeExecuteDataPolicy();
            if (rtn)
            {
                return rtn;
            }

            if (!(MrpGlobalDataContext.IsHasAtoMaterial
                && MrpGlobalDataContext.IsEnableMultiOrgWriteOff
                && MrpGlobalDataContext.IsAllPlanObjects))
            {
                //不存在ATO物料直接返回
                //存在ATO物料但没有启用多工厂集成关闭则直接返回
                //存在ATO物料，启用多工厂集成关闭但不是全部计划对象也直接返回
                rtn = true;
            }

            //是否启用ATO数据闭环功能
            else if (!rtn)
            {
                // Only the first other-option row is read; when it carries no ATO scheme, rtn
                // stays false.
                var atoOtherScheme = this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().DataEntity["ATOSchemeId"] as DynamicObject;
                if (atoOtherScheme != null)
                {
                    var writeOffParam = atoOtherScheme["WriteOffParam"] as DynamicObjectCollection;
                    // IsCloseRoCalc defaults to false when unset, so rtn becomes true unless the
                    // first write-off row explicitly enables it.
                    bool isCloseRoCalc = writeOffParam.FirstOrDefault().GetDynamicValue<bool>("IsCloseRoCalc", false);
                    rtn = !isCloseRoCalc;
                }
            }
            return rtn;
        }

        /// <summary>
        /// 已关闭
        /// </summary>
        protected override string FilterString
        {
            get
            {
                return " FIsClosed='B' ";
            }
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            StringBuilder sbJoin = new StringBuilder();
            // The alias of the FBillHead table qualifies FSupplyMaterialId and FISMRPCAL in the
            // joins below.
            EntityTable demandEntityTable = queryInfo.GetEntityTable("FBillHead");
            // 生成物料表
            sbJoin.AppendFormat(" inner join {0} mtrl on {1}.FSupplyMaterialId=mtrl.fmaterialid ",
                MrpGlobalDataContext.T_MRP_MATERIALDATA, demandEntityTable.TableNameAs);
            //生产投料单全计算不生成需求时，根据该标识过滤
            if (MrpGlobalDataContext.IsOnlyNoCalDemandBill)
            {
                // This is appended to the ON clause of the material join, so when the flag is set
                // only rows with FISMRPCAL '0' are joined.
                sbJoin.AppendFormat(" AND {0}.FISMRPCAL = '0' ",
                          demandEntityTable.TableNameAs);
            }
            // 生成物料控制表
            sbJoin.AppendFormat(" inner join {0} mtrlc on " +
                " mtrl.FENTRYID=mtrlc.FENTRYID  \r\n", this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C);

            //生成物料控制过滤
            sbJoin.AppendLine(OnPrepareMaterialFilter(queryInfo, "mtrl"));

            queryObj.SQLFrom = queryObj.SQLFrom + "\r\n" + sbJoin.ToString();
        }

        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            DemandData demandData = (DemandData)dataEntity;
            // Before the base step, the four base quantities all take the executed base quantity;
            // for example, BaseExecQty 40 makes each of them 40.
            demandData.BaseGrossQty = demandData.BaseQty = demandData.BaseDemandQty = demandData.BaseOrderQty = demandData.BaseExecQty;
            base.PreprocessDataObject(dataEntity, ref bCancel);
            // Set after the base call, so DemandQty ends as ExecQty whatever the base step
            // assigned.
            demandData.DemandQty = demandData.ExecQty;
            demandData.DemandType = "9";
        }
    }
}
