/*
 * Feeds the simulated MRP copy step with plan orders. It picks the ids of plan orders in release
 * status 0, 1 or 2 that touch any material of the current run. The base class loads them through
 * the original plan-order metadata and saves them under the simulated one, without further
 * changes.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.App;


namespace IxbeNo.MFG.PLN.App.MrpModel.SimMrp.DSData
{
    /// <summary>
    /// 模拟计划订单
    /// </summary>
    /// <remarks>覆盖以下单据：
    ///生产任务建议单T_PLN_PLANORDER
    ///</remarks>
    public class SimGetPlanOrderPolicy : AbstractSimMrpDataPolicy
    {
        public override List<object> GetOrinalBillId()
        {
            var lstId = new List<object>();
            // 和本次运算物料匹配即可
            var strSql = new StringBuilder();
            // The first two selects match the supply material and the material against the run's
            // material table; UNION drops repeated fids, so an order matching both is loaded once.
            strSql.AppendFormat(
                "  select a.fid from t_pln_planorder  a  inner join {0} b  on a.fsupplymaterialid=b.fmaterialid and a.FReleaseStatus in ('0','1','2') ",
                MrpGlobalDataContext.T_MRP_MATERIALDATA);
            strSql.AppendLine(" UNION");
            strSql.AppendFormat(
                "  select a.fid from t_pln_planorder  a  inner join {0} b  on a.fmaterialid=b.fmaterialid and a.FReleaseStatus in ('0','1','2') ",
                MrpGlobalDataContext.T_MRP_MATERIALDATA);
            //委外源头
            strSql.AppendLine(" UNION");
            // The third select catches orders through their BOM entry rows, returning the fid of
            // any entry whose material is in the run, again limited by the parent order's release
            // status.
            strSql.AppendFormat(
                "  select a.fid from t_pln_plbomentry  a  inner join {0} b  on a.fmaterialid=b.fmaterialid  inner join t_pln_planorder c on a.fid=c.fid   and c.FReleaseStatus in ('0','1','2') ",
                MrpGlobalDataContext.T_MRP_MATERIALDATA);

            using (var reader = AppServiceContext.DbUtils.ExecuteReader(Context, strSql.ToString()))
            {
                while (reader.Read())
                {
                    lstId.Add(reader[0]);
                }
            }
            return lstId;
        }

        /// <summary>
        /// No extra handling: simulated plan orders are plain copies of the originals.
        /// </summary>
        public override void ProcessSimDada(DynamicObject simData, DynamicObject oriDdata)
        {
           
        }

        /// <summary>
        /// Refreshes the sequences of the three plan-order tables: header, BOM entry and co-product
        /// entry.
        /// </summary>
        public override void RefreshDynTblSequence()
        {
            AppServiceContext.DBService.VerifyAndCreateSequence(
                Context, MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_PLANORDER, true);
            AppServiceContext.DBService.VerifyAndCreateSequence(
                Context, MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_PLBOMENTRY, true);
            AppServiceContext.DBService.VerifyAndCreateSequence(
                Context, MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_PLCOBYENTRY, true);
        }
        public override FormMetadata OriginalBillMetaData
        {
            get { return MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata_Ori; }
        }
        public override FormMetadata SimBillMetaData
        {
            get { return MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata; }
        }
    }
}
