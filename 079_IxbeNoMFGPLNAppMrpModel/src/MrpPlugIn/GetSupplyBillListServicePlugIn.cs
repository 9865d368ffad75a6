/*
 * Recomputes supply quantities in the MRP supply data table from reservation link records once the
 * supply-data logic unit has run. When that unit is queried at the AfterOverdueSupplyProcessed
 * timepoint, OnQueryLogicUnitState cancels it. When the unit finishes, AfterExecuteLogicUnit runs
 * two MERGE statements. The first sets the remaining supply quantity, and the second rewrites the
 * strong-lock quantity. Both methods get the table name from the shared MrpGlobalDataContext
 * service and write to different columns.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using System;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn
{
    /// <summary>
    /// 获取供应数据插件服务
    /// </summary>
    public class GetSupplyBillListServicePlugIn : AbstractMrpComputeServicePlugIn
    {
        public GetSupplyBillListServicePlugIn()
            : base()
        {
        }

        /// <summary>
        /// 单个逻辑单元运行前事件
        /// </summary>
        public override void OnQueryLogicUnitState(OnQueryLogicUnitStateArgs e)
        {
            // The name test is a substring match, so any logic unit whose name contains this text
            // is cancelled, but only at this one timepoint.
            if (e.Name.Contains("GetSupplyDataLogicUnit")
                && e.QueryTimepoint == Enums.Enu_MrpQueryTimepoint.AfterOverdueSupplyProcessed)
            {
                e.CancelOperation = true;
            }
        }

        /// <summary>
        /// 每个逻辑单元运行完事件
        /// </summary>
        public override void AfterExecuteLogicUnit(AfterExecuteLogicUnitEventArgs e)
        {
            // The same substring match is used here, so both updates run after every matching unit
            // completes.
            if (e.Name.Contains("GetSupplyDataLogicUnit"))
            {
                this.UpdateSupplyDataInfo();

                this.UpdateSupplyDataInfoWithStrongQty();
            }
        }

        /// <summary>
        /// 更新供应已被供需关系消耗的数量
        /// </summary>
        protected void UpdateSupplyDataInfo()
        {
            MrpGlobalDataContext globalDataContext = ExtendServiceProvider.GetService<MrpGlobalDataContext>();
            // Reserved base quantity is summed per supply form, bill and entry across reserve
            // types 3, 1 and 2. Example: an entry with total 100 and links of 30 and 20 gets
            // fbasesupplyqty 50.
            string strQuerySql = String.Format(@"select t1.fsupplyformid,t1.fsupplyinterid,t1.fsupplyentryid,sum(t1.fbaseqty) as fbaseqty from t_pln_reservelinkentry  t1 inner join t_pln_reservelink  t2 on t1.fid=t2.fid where t2.FRESERVETYPE in ('3','1','2') group by t1.fsupplyformid,t1.fsupplyinterid,t1.fsupplyentryid");
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("/*dialect*/merge into {0} u1 ", globalDataContext.T_MRP_SUPPLYDATA);
            sbSql.AppendFormat(" using ({0}) u2 on ", strQuerySql);
            // Rows with no matching reservation group are not touched and keep their current
            // fbasesupplyqty.
            sbSql.AppendLine(" (u1.frelationformid=u2.fsupplyformid and u1.frelationinterid=u2.fsupplyinterid and u1.frelationentryid=u2.fsupplyentryid) ");
            sbSql.AppendLine(" when matched then update ");
            // The trailing semicolon is added only on SQL Server, which requires MERGE to end with
            // one.
            sbSql.AppendFormat(" set u1.fbasesupplyqty = u1.fbasetotalqty-u2.fbaseqty{0}", Context.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "");
            AppServiceContext.DBService.Execute(this.Context, sbSql.ToString());
        }
        //根据需求变化同步更新供应单据强锁定数量
        protected void UpdateSupplyDataInfoWithStrongQty()
        {
            MrpGlobalDataContext globalDataContext = ExtendServiceProvider.GetService<MrpGlobalDataContext>();

            // Every row is zeroed first because the MERGE below updates only matched rows, so
            // entries without a type-3 reservation end at 0.
            string strSql = string.Format(" UPDATE {0} SET FQTY=0; ", globalDataContext.T_MRP_SUPPLYDATA);
            AppServiceContext.DBService.Execute(this.Context, strSql);

            // Only reserve type 3 counts here, unlike the three types summed in
            // UpdateSupplyDataInfo.
            string strQuerySql = String.Format(@"select t1.fsupplyformid,t1.fsupplyinterid,t1.fsupplyentryid,sum(t1.fbaseqty) as fbaseqty from t_pln_reservelinkentry  t1 inner join t_pln_reservelink  t2 on t1.fid=t2.fid where t2.FRESERVETYPE  = '3' group by t1.fsupplyformid,t1.fsupplyinterid,t1.fsupplyentryid");
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("/*dialect*/merge into {0} u1 ", globalDataContext.T_MRP_SUPPLYDATA);
            sbSql.AppendFormat(" using ({0}) u2 on ", strQuerySql);
            sbSql.AppendLine(" (u1.frelationformid=u2.fsupplyformid and u1.frelationinterid=u2.fsupplyinterid and u1.frelationentryid=u2.fsupplyentryid) ");
            sbSql.AppendLine(" when matched then update ");
            // The strong-lock quantity becomes the summed type-3 base quantity. Example: links of
            // 10 and 5 give fqty 15.
            sbSql.AppendFormat(" set u1.fqty =u2.fbaseqty{0}", Context.DatabaseType == DatabaseType.MS_SQL_Server ? ";" : "");
            AppServiceContext.DBService.Execute(this.Context, sbSql.ToString());
        }
    }
}
