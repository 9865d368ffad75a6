/*
 * Supplies reserve-link records to the simulated MRP copy step. It selects the ids of links that
 * involve any material of the current run, and the base class loads them with the original
 * metadata and saves them as simulated copies unchanged.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.SimMrp.DSData
{
    /// <summary>
    /// 模拟预留关系
    /// </summary>
    /// <remarks>
    /// 覆盖以下单据：预留关系
    /// </remarks>
    public class SimGetReserveLinkPolicy : AbstractSimMrpDataPolicy
    {
        public override List<object> GetOrinalBillId()
        {
            var lstId = new List<object>();
            // 和本次运算物料匹配即可
            var strSql = new StringBuilder();
            // A link qualifies through its header material or any entry row's material; the entry
            // select returns the entry's fid, and UNION keeps each id once.
            strSql.AppendFormat(
                "  select a.fid from t_pln_reservelink  a  inner join {0} b  on a.fmaterialid=b.fmaterialid  ",
                MrpGlobalDataContext.T_MRP_MATERIALDATA);
            strSql.AppendLine(" UNION");
            strSql.AppendFormat(
                "  select a.fid from t_pln_reservelinkEntry  a  inner join {0} b  on a.fmaterialid=b.fmaterialid ",
                MrpGlobalDataContext.T_MRP_MATERIALDATA);
            // Ids are taken from the first column as the database returns them, without
            // conversion.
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
        /// Copies are saved exactly as copied.
        /// </summary>
        public override void ProcessSimDada(DynamicObject simData, DynamicObject oriDdata)
        {
           
        }

        /// <summary>
        /// Sequences are refreshed for both reserve-link tables, header and entry, after the copies
        /// are saved.
        /// </summary>
        public override void RefreshDynTblSequence()
        {
            AppServiceContext.DBService.VerifyAndCreateSequence(
                Context, MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_RESERVELINK, true);
            AppServiceContext.DBService.VerifyAndCreateSequence(
                Context, MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_RESERVELINKENTRY, true);
        }
        public override FormMetadata OriginalBillMetaData
        {
            get { return MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMeta_Ori; }
        }
        public override FormMetadata SimBillMetaData
        {
            get { return MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMeta; }
        }
    }
}
