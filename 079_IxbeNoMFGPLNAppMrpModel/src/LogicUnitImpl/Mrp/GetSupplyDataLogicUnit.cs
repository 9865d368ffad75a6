/*
 * Sums reserved quantities from the reserve link table per supply row and writes the unreserved
 * remainder back into the MRP supply data table after the logic unit has run.
 * AfterExecuteLogicUnit drives the sequence: quantity update first, then optional exception
 * cleanup, then a log flush, then table optimization for the table named by
 * GetOptimizationTableNames.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using BOSResManager = Kingdee.BOS.Resource.ResManager;
using CommonBusinessEntity = IxbeNo.MFG.Common.BusinessEntity;
using K3Contract = IxbeNo.MFG.Contracts;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    /// <summary>
    /// 获取供给数据。主要计算通过预留方式获得的供给数据
    /// </summary>
    [IxbeNo.Core.MFG.StartLog("L0007")]
    [IxbeNo.Core.MFG.EndLog("L0008")]
    [IxbeNo.Core.MFG.MrpProgressItem("P0005", "30")]
    public class GetSupplyDataLogicUnit : AbstractMrpLogicUnit
    {
        public override string Description
        {
            get { return BOSResManager.LoadKDString("主要完成对MRP计算过程涉及到的供给数据的获取", "015095000003004", Kingdee.BOS.Resource.SubSystemType.PLN); }
        }

        /// <summary>
        /// Returns true unconditionally, so this unit reports itself as an independent policy.
        /// </summary>
        public override bool InDependentPolicy
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Names only the supply data table, the table this unit rewrites in UpdateSupplyDataInfo.
        /// </summary>
        protected override HashSet<string> GetOptimizationTableNames()
        {
            HashSet<string> lstTableName = new HashSet<string> {
                MrpGlobalDataContext.T_MRP_SUPPLYDATA
            };
            return lstTableName;

        }

        protected override void AfterExecuteLogicUnit()
        {
            base.AfterExecuteLogicUnit();
            //更新供给数据相关信息
            UpdateSupplyDataInfo();
            ClearRelationExceptionInfo();
            // Flushes MRP log entries buffered by the steps above.
            this.ExtendServiceProvider.GetService<K3Contract.PLN.IMrpLogService>().Flush();
            // Runs last, after the supply table has been updated.
            this.SetTableOptimization();
        }

        /// <summary>
        /// 清除供给对应的异常消息
        /// </summary>
        protected void ClearRelationExceptionInfo()
        {
            //边算边看模式，需要清除异常信息
            if (this.MrpGlobalDataContext.RunMode != IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode.CalcAndViewMode
                || !this.MrpMetadataContext.OnlySaveLastestExpMsg)
            {
                // Cleanup happens only in calc-and-view mode with the
                // keep-latest-exception-message option on; every other combination leaves
                // exceptions untouched.
                return;
            }
            // Reads relation keys from every supply row, with no filter and no de-duplication.
            string sql = string.Format("select frelationinterid,frelationentryid,frelationformid from {0} ",
                this.MrpGlobalDataContext.T_MRP_SUPPLYDATA);
            var dyColl = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, sql);
            List<ReleaseRowInfo> lstOri = new List<ReleaseRowInfo>();
            foreach (var row in dyColl)
            {
                ReleaseRowInfo ori = new ReleaseRowInfo();
                // Each key column is converted to its string form for ReleaseRowInfo.
                ori.InterID = row["frelationinterid"].ToString();
                ori.EntryID = row["frelationentryid"].ToString();
                ori.FormID = row["frelationformid"].ToString();
                lstOri.Add(ori);
            }
            // Passes the whole key list in one call; the final argument is true.
            this.ExtendServiceProvider.GetService<K3Contract.PLN.IMrpAdjustService>()
                .DeleteExceptionInBySupply(this.Context, lstOri, true);
        }

        /// <summary>
        /// 更新供给数据相关信息
        /// </summary>
        protected void UpdateSupplyDataInfo()
        {
            //先按供给汇总
            string sqlSum = string.Format(
                @" select t1.fsupplyformid,t1.fsupplyinterid,t1.fsupplyentryid,sum(t1.fbaseqty) as fbaseqty 
        from {0} t1 
        group by t1.fsupplyformid,t1.fsupplyinterid,t1.fsupplyentryid 
                ",
                this.MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_RESERVELINKENTRY);

            // Builds a MERGE whose source is the grouped reserve sum above, so each supply row
            // matches at most one summed row.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(@"/*dialect*/merge into {0} u1 ",
                this.MrpGlobalDataContext.T_MRP_SUPPLYDATA);
            strSql.AppendFormat(" using ({0}) u2 on ", sqlSum);
            // Matching is on form, header id and entry id together; supply rows with no reserve
            // link rows have no WHEN NOT MATCHED branch and keep their current fbasesupplyqty.
            strSql.AppendLine(" (u1.frelationformid=u2.fsupplyformid and u1.frelationinterid=u2.fsupplyinterid and u1.frelationentryid=u2.fsupplyentryid) ");
            strSql.AppendLine(" when matched then update ");
            // Example: fbasetotalqty 100 and reserved rows of 20 and 10 give a sum of 30, so
            // fbasesupplyqty becomes 70; a semicolon terminator is appended only when the database
            // is Oracle.
            strSql.AppendFormat(" set u1.fbasesupplyqty = u1.fbasetotalqty-u2.fbaseqty{0}",
                Context.DatabaseType == DatabaseType.Oracle ? ";" : "");

            AppServiceContext.DBService.Execute(this.Context, strSql.ToString());
        }
    }
}
