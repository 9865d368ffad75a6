/*
 * Supplies material requirement orders to the simulated MRP copy step. Orders whose FIsClosed is
 * 'A' and whose supply material or material is in the run's material table are loaded with the
 * original metadata and saved under the simulated one unchanged.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.App;


namespace IxbeNo.MFG.PLN.App.MrpModel.SimMrp.DSData
{
    /// <summary>
    /// 模拟物料需求单
    /// </summary>
    /// <remarks>
    /// 覆盖以下单据：物料需求单
    /// </remarks>
    public class SimGetRoPolicy : AbstractSimMrpDataPolicy
    {
        public override List<object> GetOrinalBillId()
        {
            var lstId = new List<object>();
            // 和本次运算物料匹配即可
            var strSql = new StringBuilder();
            // 未关闭的物料需求
            strSql.AppendFormat(
                "  select a.fid from T_PLN_REQUIREMENTORDER  a  inner join {0} b  on a.fsupplymaterialid=b.fmaterialid where a.FIsClosed='A' ",
                MrpGlobalDataContext.T_MRP_MATERIALDATA);
            strSql.AppendLine(" UNION");
            // The second select matches on material instead of supply material; UNION removes the
            // overlap, so an order where both match is copied once.
            strSql.AppendFormat(
                "  select a.fid from T_PLN_REQUIREMENTORDER  a  inner join {0} b  on a.fmaterialid=b.fmaterialid where a.FIsClosed='A' ",
                MrpGlobalDataContext.T_MRP_MATERIALDATA);

            // Each row's first column is taken as a bill id.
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
        /// No adjustment is made to the copies.
        /// </summary>
        public override void ProcessSimDada(DynamicObject simData, DynamicObject oriDdata)
        {
           
        }

        /// <summary>
        /// Only the requirement-order table's sequence is refreshed.
        /// </summary>
        public override void RefreshDynTblSequence()
        {
            AppServiceContext.DBService.VerifyAndCreateSequence(
                Context, MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_REQUIREMENTORDER, true);
        }
        public override FormMetadata OriginalBillMetaData
        {
            get { return MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata_Ori; }
        }
        public override FormMetadata SimBillMetaData
        {
            get { return MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata; }
        }
    }
}
