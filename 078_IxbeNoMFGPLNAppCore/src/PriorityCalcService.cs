/*
 * Implements the priority service. It computes priorities for sales orders, forecasts and PRD_MO
 * bills through PriorityCalcExtService, and writes given priorities onto sales order and forecast
 * entries. It also cascades source priorities along the reserve links to planned orders, PRD_PPBOM
 * and SUB_PPBOM entries and requirement orders. The cascade stages keys in session temp tables,
 * aggregates them in SQL, applies batched merges and then drops the tables.
 */
using Kingdee.BOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.App.Data;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.PriorityCalc;
using IxbeNo.MFG.PLN.App.Core.PriorityCalc.CalAction;

namespace IxbeNo.MFG.PLN.App.Core
{
    public class PriorityCalcService : IPriorityCalcService
    {
        /// <summary>
        /// 计算优先级左侧脏数据(根据需求)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfos"></param>
        public void FlushPrioriytCascade(Context ctx, List<BillInfoWithPrioriyt> billInfos)
        {
            // An empty list returns before any temp table is created.
            if (billInfos.Count < 1)
            {
                return;
            }

            // On Oracle each merge statement gets a trailing semicolon; other databases get none.
            string charSemicolon = ctx.DatabaseType == Kingdee.BOS.DatabaseType.Oracle ? ";" : "";
            StringBuilder sb = new StringBuilder();

            #region
            List<string> lstSql = new List<string>();//收集要执行的sql

            //销售预测- 2017-02-16:仅仅支持MO/MPS/PLORDER生成反查，优先级左侧脏数据来源销售订单
            using (new SessionScope())
            {
                //临时表字段(需求信息：FFORMID,FINTERID,FENRTYID + 优先级)
                string columns = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36),FPriority Int)";
                // Stages each input bill entry with its priority; the ids are kept as varchar
                // here.
                string needInfoTempTable = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_BILLPRIORITY", columns);
                //产生语句
                string columnsInt = $"(FFormId varchar(36), FInterId  int, FEntryId int,FPriority int)";
                // A second table with integer ids holds the aggregated demand-side results that
                // feed the entry merges.
                string infoIntToTempTable = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_BILLPRIORITY_INT", columnsInt);

                DataTable table = CreateMemTable(needInfoTempTable);
                //需求的基本信息，FFORMID,FINTERID,FENRTYID
                DataRow row;
                foreach (var item in billInfos)
                {
                    // One row per input bill, carrying the form, inter and entry ids and the
                    // priority to propagate.
                    row = table.NewRow();
                    row.BeginEdit();
                    row["FFormId"] = item.BillInfo.FormID;
                    row["FInterId"] = item.BillInfo.InterID;
                    row["FEntryId"] = item.BillInfo.EntryID;
                    row["FPriority"] = item.Priority;
                    row.EndEdit();
                    table.Rows.Add(row);
                }
                // The rows must be inserted before the index is built and before the query below
                // reads them.
                DBUtils.BulkInserts(ctx, table);
                // The index on entry, inter and form ids serves the join against the reserve
                // links.
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, needInfoTempTable, "FEntryId,FInterId,FFormId", "IDX_TM_BILLPRIORITY_BILLKEY");

                //计算要求的优先级
                sb.AppendLine("select  t1.fdemandformid,TO_NUMBER(t1.fdemandinterid) as fdemandinterid,TO_NUMBER(t1.fdemandentryid) as fdemandentryid,max(t2.fpriority) as fpriority from t_pln_reservelink  t1 ");
                // For each demand entry of the four listed forms, this takes the highest priority
                // among all staged sources linked to it; e.g. sources at 3 and 7 on one planned
                // order entry give 7. TO_NUMBER turns the demand ids into numbers for the integer
                // table.
                sb.AppendFormat("   inner join   {0}  t2 on  t1.fsrcformid=t2.FFormId and t1.fsrcinterid=t2.FInterId and t1.fsrcentryid=t2.fentryid", needInfoTempTable);
                sb.AppendFormat("  where t1.fdemandformid in ('{0}','{1}','{2}','{3}')", PlanSourceBillConst.PLN_PLANORDER, PlanSourceBillConst.PRD_PPBOM, PlanSourceBillConst.SUB_PPBOM, PlanSourceBillConst.PLN_REQUIREMENTORDER);
                sb.AppendFormat("  group by t1.fdemandformid,t1.fdemandinterid,t1.fdemandentryid;");

                // The reader's rows are copied into an integer-keyed DataTable so they can be
                // bulk-inserted like the first table.
                DataTable tableInt = CreateMemTable(infoIntToTempTable, true);
                using (var dataReader = AppServiceContext.DbUtils.ExecuteReader(ctx, sb.ToString()))
                {
                    while (dataReader.Read())
                    {
                        row = tableInt.NewRow();
                        row.BeginEdit();
                        row["FFormId"] = dataReader["fdemandformid"];
                        row["FInterId"] = dataReader["fdemandinterid"];
                        row["FEntryId"] = dataReader["fdemandentryid"];
                        row["FPriority"] = dataReader["FPriority"];
                        row.EndEdit();
                        tableInt.Rows.Add(row);
                    }
                }
                // sb is reused for the merge statements, so the query text must be cleared first.
                sb.Clear();

                // With no linked demands there is nothing to merge, and even the reserve link
                // update is skipped.
                if (tableInt.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(ctx, tableInt);
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, infoIntToTempTable, "FEntryId,FInterId,FFormId", "IDX_TM_BILLPRIORITY_INTBILLKEY");

                    //根据反查关系表；更新反查关系表字段、 MO单身优先级、计划订单、PPBOM、OPPBOM="需求单据的优先级"
                    //更新反查关系表：源头=需求
                    sb.AppendLine($"/*dialect*/ merge into t_pln_reservelink u1 using (");
                    // The reserve links take the staged source priorities directly, matched on
                    // their source form, inter and entry ids.
                    sb.AppendFormat($"select t2.FFormId,t2.FInterId,t2.FEntryId,t2.FPriority from {needInfoTempTable} t2) u2").AppendLine();
                    sb.AppendLine($@"on(  u1.fsrcformid=u2.FFormId and u1.fsrcinterid=u2.finterid and u1.fsrcentryid=u2.fentryid )");
                    // Each merge only updates matched rows; staged keys with no target row are
                    // left alone, and nothing is inserted.
                    sb.AppendFormat($@" when matched then update set u1.fpriority=u2.FPriority{charSemicolon}");
                    lstSql.Add(sb.ToString());
                    sb.Clear();

                    //更新需求单
                    //计划订单
                    sb.AppendLine($"/*dialect*/ merge into T_PLN_PLBOMENTRY_C u1 using (");
                    // The planned order, PPBOM and OPPBOM entry tables are matched on entry id
                    // alone, after the integer table is filtered to that form.
                    sb.AppendFormat($"select t2.FFormId,t2.FInterId,t2.FEntryId,t2.FPriority from {infoIntToTempTable} t2 where t2.FFormId='{PlanSourceBillConst.PLN_PLANORDER}') u2", infoIntToTempTable).AppendLine();
                    sb.AppendLine($@"on ( u1.fentryid=u2.fentryid )");
                    sb.AppendFormat($@" when matched then update set u1.fpriority=u2.FPriority{charSemicolon}");
                    lstSql.Add(sb.ToString());
                    sb.Clear();

                    //PPBOM
                    sb.AppendLine($"/*dialect*/ merge into t_prd_ppbomentry_C u1 using (");
                    sb.AppendFormat($"select t2.FFormId,t2.FInterId,t2.FEntryId,t2.FPriority from {infoIntToTempTable} t2 where t2.FFormId='{PlanSourceBillConst.PRD_PPBOM}') u2", infoIntToTempTable).AppendLine();
                    sb.AppendLine($@"on ( u1.fentryid=u2.fentryid )");
                    sb.AppendFormat($@" when matched then update set u1.fpriority=u2.FPriority{charSemicolon}");
                    lstSql.Add(sb.ToString());
                    sb.Clear();

                    //OPPBOM
                    sb.AppendLine($"/*dialect*/ merge into T_SUB_PPBOMENTRY_C u1 using (");
                    sb.AppendFormat($"select t2.FFormId,t2.FInterId,t2.FEntryId,t2.FPriority from {infoIntToTempTable} t2 where t2.FFormId='{PlanSourceBillConst.SUB_PPBOM}') u2", infoIntToTempTable).AppendLine();
                    sb.AppendLine($@"on ( u1.fentryid=u2.fentryid )");
                    sb.AppendFormat($@" when matched then update set u1.fpriority=u2.FPriority{charSemicolon}");
                    lstSql.Add(sb.ToString());
                    sb.Clear();

                    //需求单
                    sb.AppendLine($"/*dialect*/ merge into T_PLN_REQUIREMENTORDER u1 using (");
                    sb.AppendFormat($"select t2.FFormId,t2.FInterId,t2.FEntryId,t2.FPriority from {infoIntToTempTable} t2 where t2.FFormId='{PlanSourceBillConst.PLN_REQUIREMENTORDER}') u2", infoIntToTempTable).AppendLine();
                    // Requirement orders are matched on FInterId against fid, so the priority
                    // lands on the header row.
                    sb.AppendLine($@"on ( u1.fid=u2.FInterId ) ");
                    sb.AppendFormat($@" when matched then update set u1.fpriority=u2.FPriority{charSemicolon}");
                    lstSql.Add(sb.ToString());
                    sb.Clear();

                    // All five merges are sent together in one batch call.
                    AppServiceContext.DBService.ExecuteBatchWithTime(ctx, lstSql, 300);
                }

                //删除临时表
                DBUtils.DropSessionTemplateTable(ctx, needInfoTempTable);
                DBUtils.DropSessionTemplateTable(ctx, infoIntToTempTable);
            }
            #endregion
        }
        /// <summary>
        /// 更新反查需求来源对应的优先级（订单 预测 生产任务单）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billInfos"></param>
        public void FlushPriorityField(Context ctx, List<BillInfoWithPrioriyt> billInfos)
        {
            // Only sales order and forecast entries are written; any other form id in the list is
            // ignored.
            var saleBills = billInfos.Where(c => c.BillInfo.FormID == PlanSourceBillConst.SAL_SaleOrder);
            var foreBills = billInfos.Where(c => c.BillInfo.FormID == PlanSourceBillConst.PLN_FORECAST);

            StringBuilder sb = new StringBuilder();
            // The updates are wrapped in one begin ... end block so a single Execute runs them
            // all; entry ids pass through Convert.ToInt64 before being embedded.
            sb.AppendLine("begin");
            foreach (var item in saleBills)
            {
                sb.AppendFormat("update t_sal_orderentry set fpriority={0} where fentryid={1};", item.Priority, Convert.ToInt64(item.BillInfo.EntryID));
                sb.AppendLine();
            }

            foreach (var item in foreBills)
            {
                sb.AppendFormat("update t_pln_forecastentry set fpriority={0} where fentryid={1};", item.Priority, Convert.ToInt64(item.BillInfo.EntryID));
                sb.AppendLine();
            }
            sb.AppendLine("end;");
            if (sb.Length > 0)
            {
                AppServiceContext.DBService.Execute(ctx, sb.ToString());
            }
        }
        /// <summary>
        /// 反查优先级
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOrders"></param>
        public void FlushPriorityByDemandInd(Context ctx, List<OriBillInfo> lstOrders)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("begin");
            sb.AppendLine("end;");
        }
        /// <summary>
        /// 根据优先级计算服务方案 计算传入单据优先级
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dc"></param>
        public IOperationResult CalcPriority(Context ctx, List<OriBillInfo> dc)
        {
            // An empty input returns a fresh result without touching the ext service.
            var result = new OperationResult();
            if (dc.IsEmpty())
                return result;
            var saleOrders = new List<OriBillInfo>();
            var foreOrders = new List<OriBillInfo>();
            var mos = new List<OriBillInfo>();
            foreach (var order in dc)
            {
                // Bills are grouped by form id; forms other than the three cases below are
                // dropped.
                switch (order.FormID)
                {
                    case PlanSourceBillConst.SAL_SaleOrder:
                        {
                            saleOrders.Add(order);
                        }
                        break;
                    case PlanSourceBillConst.PLN_FORECAST:
                        {
                            foreOrders.Add(order);
                        }
                        break;
                    case PlanSourceBillConst.PRD_MO:
                        {
                            mos.Add(order);
                        }
                        break;
                }
            }
            var calcService = new PriorityCalcExtService();
            // Each group goes to its own ext service call, and empty groups are skipped.
            if (!saleOrders.IsEmpty())
            {
                calcService.CalcPriorityForSO(ctx, saleOrders);
            }
            if (!foreOrders.IsEmpty())
            {
                calcService.CalcPriorityForFO(ctx, foreOrders);
            }
            if (!mos.IsEmpty())
            {
                calcService.CalcPriorityForMO(ctx, mos);
            }
            // Success is set after the group calls return.
            result.IsSuccess = true;
            return result;
        }
        /// <summary>
        /// 根据优先级计算服务方案计算所有销售订单优先级
        /// </summary>
        /// <param name="ctx"></param>
        public IOperationResult CalcPriority(Context ctx)
        {
            var result = new OperationResult();
            var calcService = new PriorityCalcExtService();
            // The same three ext service calls in the same order, each passed null instead of a
            // bill list.
            calcService.CalcPriorityForSO(ctx, null);
            calcService.CalcPriorityForFO(ctx, null);
            calcService.CalcPriorityForMO(ctx, null);
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 创建内存表(需求信息 + 优先级)
        /// </summary>
        /// <param name="tempTableName"></param>
        /// <param name="isPkTypeInt"></param>
        private DataTable CreateMemTable(string tempTableName, bool isPkTypeInt = false)
        {
            // The columns mirror the session temp table this DataTable is bulk-inserted into, and
            // that table also supplies its name.
            DataTable table = new DataTable(tempTableName);
            Type keyType = typeof(string);
            // isPkTypeInt switches FInterId and FEntryId to int to match the integer temp table;
            // FFormId stays a string.
            if (isPkTypeInt)
            {
                keyType = typeof(int);
            }
            DataColumn column = new DataColumn("FFormId", typeof(string));
            table.Columns.Add(column);
            column = new DataColumn("FInterId", keyType);
            table.Columns.Add(column);
            column = new DataColumn("FEntryId", keyType);
            table.Columns.Add(column);
            column = new DataColumn("FPriority", typeof(int));
            table.Columns.Add(column);
            return table;
        }

    }
}
