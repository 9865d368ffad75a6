/*
 * Copies the demand priorities from the compute data onto the source sales-order and forecast
 * entries. Run loads every ComputeData row into a session temp table, with FSID as the relation
 * entry ID, FTID as the priority and FMID as a source tag. Two MERGE statements then apply the
 * priorities, and the table is dropped inside the same session scope.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using System;
using System.Linq;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using System.Data;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.PretreatDS
{
    /// <summary>
    /// 按计算数据更新销售订单和预测单的需求优先级
    /// </summary>
    public class UpdateComputeDataPriorityPolicy : AbstractMPSDataPolicy
    {
        public override void Run()
        {
            var computeDatas = Option.ComputeBillObject.GetDynamicValue<DynamicObjectCollection>("ComputeData");
            using (var scope = new SessionScope())
            {
                var tableName = this.CreateScopeTmpTable(computeDatas.ToList());
                // Rows tagged FMID 1 update T_SAL_ORDERENTRY.FPRIORITY. Rows with no matching
                // FENTRYID change nothing.
                var symSql = $@"
MERGE INTO T_SAL_ORDERENTRY U1 USING(
SELECT FSID,FTID FROM {tableName} WHERE FMID=1
)U2 ON U1.FENTRYID = U2.FSID
WHEN MATCHED THEN UPDATE SET U1.FPRIORITY=U2.FTID";
                // Rows tagged 2 update T_PLN_FORECASTENTRY the same way.
                var plnSql = $@"
MERGE INTO T_PLN_FORECASTENTRY U1 USING(
SELECT FSID,FTID FROM {tableName} WHERE FMID=2
)U2 ON U1.FENTRYID = U2.FSID
WHEN MATCHED THEN UPDATE SET U1.FPRIORITY=U2.FTID";
                AppServiceContext.DBService.ExecuteBatch(this.Context, new List<string> { symSql, plnSql });
                this.DropScopeTempTable(tableName);
            }

            // The count is the total number of compute rows, not the number of entries the MERGE
            // statements actually changed.
            var count = computeDatas.Count;
            WriteProgressData($"已刷新预测单需求优先级{count}条记录.");
        }

        /// <summary>
        /// 会话级临时表名
        /// </summary>
        public string ScopeTempTable => "TM_MFG_FIDMAP";

        /// <summary>
        /// 创建临时表表结构
        /// </summary>
        /// <returns></returns>
        public DataTable CreateTmpTable(string tempTableName)
        {
            var table = new DataTable(tempTableName);
            var column = new DataColumn("FSID", typeof(Int64));
            table.Columns.Add(column);
            column = new DataColumn("FTID", typeof(Int64));
            table.Columns.Add(column);
            column = new DataColumn("FMID", typeof(Int64));
            table.Columns.Add(column);
            return table;
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="scopes"></param>
        protected string CreateScopeTmpTable(List<DynamicObject> scopes)
        {
            // The temp table is created from ScopeTempTable, and the returned name is used for the
            // in-memory table, the index and both MERGE statements.
            string entrySql = "(FSID int, FTID int,FMID int)";
            var tempTableName = AppServiceContext.DBService.CreateSessionTemplateTable(this.Context, this.ScopeTempTable, entrySql);
            DataRow newRow;
            var table = this.CreateTmpTable(tempTableName);
            table.BeginInit();
            foreach (var scope in scopes)
            {
                newRow = table.NewRow();
                newRow["FSID"] = scope.GetDynamicValue<long>("RelationEntryId");
                newRow["FTID"] = scope.GetDynamicValue<long>("Priority");
                // The comparison is case-insensitive: "SAL_SaleOrder" gives 1, and any other form
                // ID gives 2.
                newRow["FMID"] = scope.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("SAL_SaleOrder") ? 1 : 2;
                table.Rows.Add(newRow);
            }
            table.EndInit();
            AppServiceContext.DbUtils.BulkInserts(Context, table);
            // FSID is indexed because both MERGE statements join on it.
            AppServiceContext.DbUtils.BuildTemplateTableIndexSql(Context, tempTableName, "FSID", "TM_MFG_FIDMAP");
            return tempTableName;
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        public void DropScopeTempTable(string tempTableName)
        {
            AppServiceContext.DBService.DropSessionTemplateTable(this.Context, tempTableName);
        }
    }
}
