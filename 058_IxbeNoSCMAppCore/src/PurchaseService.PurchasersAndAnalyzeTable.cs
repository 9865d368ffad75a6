/*
 * Links purchasers and suppliers to system users and builds a purchase price trend analysis in
 * temporary tables. The user lookups run parameterised scalar queries and return 0 when nothing
 * matches. The supplier mapping returns rows of user id, supplier id, the FEID and FOPENID columns
 * and phone. The analysis creates a filter table and a mid table in one committed batch. It then
 * runs filter, mid and final steps for each argument set against both tables, drops only the
 * filter table and returns the mid table's name.
 */
namespace IxbeNo.SCM.App.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Kingdee.BOS;
    using Kingdee.BOS.App;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Core.Permission.Objects;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.SCM;
    using IxbeNo.Core.SCM.PUR;
    using IxbeNo.SCM.Contracts;
    using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

    public partial class PurchaseService : IPurchaseService
    {
        public long GetUserIdByPurchaserId(Context ctx, long purchaserId)
        {
            // Stays 0 unless both lookups find a row.
            long userId = 0;
            string sql = "SELECT FSTAFFID,FID FROM V_BD_BUYER WHERE FISUSE='1'" +
                        "AND FFORBIDSTATUS='A' AND FDOCUMENTSTATUS='C' AND FID = @FPURCHASERID";
            SqlParam sqlParam = new SqlParam("@FPURCHASERID", KDDbType.Int64, purchaserId);
            // Only a purchaser that is in use, not forbidden ('A') and audited ('C') yields a
            // staff id; otherwise ExecuteScalar returns the 0 default and the user query is
            // skipped.
            long staffId = DBUtils.ExecuteScalar(ctx, sql, (long)0, new[] { sqlParam });
            if (staffId > 0)
            {
                // Finds the user whose linked object is the person behind this staff record.
                sql = @"SELECT TSU.FUSERID FROM T_SEC_USER TSU
                       INNER JOIN T_BD_STAFF TBS ON TSU.FLINKOBJECT = TBS.FPERSONID 
                       WHERE TBS.FSTAFFID = @FSTAFFID";
                sqlParam = new SqlParam("@FSTAFFID", KDDbType.Int64, staffId);
                userId = DBUtils.ExecuteScalar(ctx, sql, (long)0, new[] { sqlParam });
            }

            return userId;
        }

        public long GetPurchaserIdByBillNo(Context ctx, string billNo, string tableName)
        {
            // The table name cannot be bound as a parameter, so it must be a plain identifier
            // before it is formatted into the query text; null or anything else returns 0.
            if (tableName == null || !Regex.IsMatch(tableName, @"^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                return 0;
            }

            var sql = string.Format(@"select fpurchaserid from {0} where FBillNo = @BillNo", tableName);
            var sqlParam = new SqlParam("@BillNo", KDDbType.String, billNo);
            return DBUtils.ExecuteScalar(ctx, sql, (long)0, new[] { sqlParam });
        }

        public DynamicObjectCollection GetSupplierUserMapping(Context ctx, List<long> supplierList, bool isAll = false)
        {
            string sql = string.Empty;
            // With isAll the supplier list is ignored and every supplier user whose account is not
            // forbidden is returned.
            if (isAll)
            {
                sql = @"SELECT ts.FUSERID,ts.FSUPPLIERID,ts.FSUPPLIERYUNEID FEID,ts.FSUPPLIERYUNUID FOPENID,tu.fphone FROM T_SCP_USERDATA ts
                        inner join T_SEC_USER tu on ts.FUSERID=tu.FUSERID
                        where tU.fforbiDstatus='A'";
                return DBUtils.ExecuteDynamicObject(ctx, sql);
            }

            // Without isAll, a null or empty list returns null rather than an empty collection.
            if (ObjectUtils.IsNullOrEmpty(supplierList) || supplierList.Count == 0)
            {
                return null;
            }

            // The ids are joined into the IN list, e.g. [101, 102] gives IN (101,102).
            sql = string.Format(@"SELECT ts.FUSERID,ts.FSUPPLIERID,ts.FSUPPLIERYUNEID FEID,ts.FSUPPLIERYUNUID FOPENID,tu.fphone FROM T_SCP_USERDATA ts
                        inner join T_SEC_USER tu on ts.FUSERID=tu.FUSERID
                        where tU.fforbiDstatus='A' AND ts.FSUPPLIERID IN ({0})", string.Join(",", supplierList));

            return DBUtils.ExecuteDynamicObject(ctx, sql);
        }

        /// <summary>
        /// 采购价格走势分析表
        /// </summary>
        public string GetPurchasePriceAnalyzeTable(Context ctx, Dictionary<string, PurchasePriceAnalyzeFilterArgs> dictArgs)
        {
            List<SqlObject> createTableSql = new List<SqlObject>();

            // 第一步：创建筛选临时表
            var filterTableName = this.AddTempTable(ctx);
            this.CreateFilterDataTable(filterTableName, createTableSql);

            // 第二步：创建中间计算过渡临时表
            var midTableName = this.AddTempTable(ctx);
            this.CreateMidDataTable(midTableName, createTableSql);

            // Both table creations run in their own new transaction, so they are committed before
            // the per-key steps run, independent of any surrounding transaction.
            using (var scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.RequiresNew))
            {
                DBUtils.ExecuteBatch(ctx, createTableSql);
                scope.Complete();
            }

            // 第三步：执行具体业务操作
            foreach (var item in dictArgs.Keys)
            {
                var args = dictArgs[item];
                var filterStr = this.GetFilter(args, false);

                this.GetFilterData(ctx, item, args, filterStr, filterTableName);
                this.GetMidData(ctx, item, args, midTableName, filterTableName);
                this.GetFinalData(ctx, item, args, midTableName, filterTableName);
            }

            // 第四步：删除临时表
            var serv = ServiceHelper.GetService<ITemporaryTableService>();
            // Only the filter table is dropped here; the mid table is kept and its name is
            // returned.
            serv.DropTable(ctx, new HashSet<string>(new List<string> { filterTableName }));

            return midTableName;
        }

        /// <summary>
        /// 获取临时基础资料表
        /// </summary>
        public List<BaseDataTempTable> GetBaseDataTempTable(Context ctx, string orgFilter, string formId)
        {
            // Stays null when the filter is blank.
            List<BaseDataTempTable> result = null;
            if (!orgFilter.IsNullOrEmptyOrWhiteSpace())
            {
                List<long> orgList = new List<long>();
                // orgFilter must be comma-separated integers such as "100,200", giving [100, 200];
                // an empty or non-numeric segment makes Convert.ToInt64 throw.
                List<string> orgString = orgFilter.Split(new char[] { ',' }).ToList();
                orgString.ForEach(x => orgList.Add(Convert.ToInt64(x)));
                if (orgList.Count > 0)
                {
                    // The permission service comes from the aliased BOS ServiceFactory and builds
                    // the base-data temp tables for this form and organization list.
                    var permissionServe = ServiceFactory.GetPermissionService(ctx);
                    result = permissionServe.GetBaseDataTempTable(ctx, formId, orgList);
                }
            }
            return result;
        }
    }
}
