/*
 * Builds the inventory summary query result for one transaction id and deletes zero-quantity
 * inventory rows. For the summary, caller-supplied SQL fills a list temp table, which is then
 * trimmed, enriched with lot dates and aggregated in one or two levels. The aggregate is then read
 * into memory and the temp tables are dropped, all inside one session scope. Old rows for the
 * transaction are purged and the aggregate is bulk-inserted into the summary query table with
 * fresh sequence ids. On Oracle with parameters, the first select-into statement is rebuilt as a
 * CREATE TABLE plus an INSERT, derived from the query's column schema. The zero-inventory path
 * counts matching rows per stock organization, deletes them with the same filter, logs each count
 * and then removes reserve links whose inventory row is gone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Resource;

using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Common.BusinessEntity;
using IxbeNo.SCM.Common.BusinessEntity.STK;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Base;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.SqlBuilder;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockInvService : IStockInvService
    {
        #region 库存余额
       /// <summary>
       /// Column list of the summary query table, split on commas when rows are built. Every name
       /// must exist in the blank table read from that table. Apart from FID and FTRANSID, every
       /// name must also exist in the aggregated result, since each value is read from it by name.
       /// </summary>
       private const string invSumTableFields = "FID,FTRANSID,FSUMLEVEL,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FMATERIALID,FAUXPROPID," +
                    "FSTOCKSTATUSID,FLOT,FBOMID,FMTONO,FPROJECTNO,FPRODUCEDATE,FEXPIRYDATE,FBASEUNITID,FBASEQTY,FSECUNITID,FSECQTY,FQTY,FSTOCKUNITID,FLOCKQTY," +
                    "FBASELOCKQTY,FSECLOCKQTY,FBASEAVBQTY,FAVBQTY,FSECAVBQTY";

        /// <summary>
        /// Returns 0 when the aggregate has rows and 1 otherwise: null para, blank TransID, no
        /// ListSql, or an empty aggregate. para must hold TransID, OldTransID, ListTmpTable,
        /// SelFields, SumFields, ListSql, SqlParas and PeriodFormatFields with non-null values
        /// where ToString is called. The method also writes calQtyOnLevel1 back into para, which is
        /// then handed to the helper steps.
        /// </summary>
        public int FillInvSumQueryData(Context ctx, Dictionary<string, object> para)
        {
            if (para == null)
            {
                return 1;
            }

            //获取事务码
            string transId = para["TransID"].ToString();
            // Stops before any profile lookup, temp table or SQL runs.
            if (string.IsNullOrWhiteSpace(transId))
            {
                return 1;
            }

            // The profile lookup uses category STK, key BulkInsertType and zero for organization,
            // book, policy and system ids.
            List<SqlParam> paras = new List<SqlParam>();
            paras.Add(new SqlParam("@Category", KDDbType.String, "STK"));
            paras.Add(new SqlParam("@OrgId", KDDbType.Int64, 0));
            paras.Add(new SqlParam("@BookId", KDDbType.Int64, 0));
            paras.Add(new SqlParam("@Key", KDDbType.String, "BulkInsertType"));
            paras.Add(new SqlParam("@PolicyId", KDDbType.Int64, 0));
            paras.Add(new SqlParam("@sysId", KDDbType.Int64, 0));

            // The value found picks the insert method at the end: "1" means BulkCopy and anything
            // else means BulkInserts. The "0" argument is what is used when no profile row exists.
            string bulkInsertType = DBUtils.ExecuteScalar(ctx,
                "SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = @Category AND FORGID = @OrgId AND \r\nFACCOUNTBOOKID = @BookId " +
                "AND FKEY = @Key AND FACCTPOLICYID = @PolicyId AND FACCTSYSTEMID = @sysId", "0", paras.ToArray());

            DataTable queryInvDt = null;
            string listTmpTableName = para["ListTmpTable"].ToString();
            // An empty OldTransID leaves out the extra OR clause in the purge below. A non-empty
            // one also removes the rows of that previous query.
            string oldTransId = para["OldTransID"].ToString(); //采用时间戳方式，删除老的数据

            List<string> selFieldList = para["SelFields"] as List<string>;
            List<string> sumFieldList = (List<string>)para["SumFields"];

            using (new SessionScope()) //大数据量批量操作临时表，需要等临时表创建写入后，才能使用
            {
                //汇总字段不含物料时，直接以第1级汇总结果计算数量
                bool calQtyOnLevel1 = sumFieldList == null || (!sumFieldList.Contains("FMATERIALID"));

                // True when SumFields is null or lacks FMATERIALID. In that case no second-level
                // table is created and the final rows are read from the first level.
                para["calQtyOnLevel1"] = calQtyOnLevel1;


                // Collects summary fields not already selected, compared case-insensitively. For
                // example, SelFields [FSTOCKID] and SumFields [FSTOCKID, FMATERIALID] give
                // [FMATERIALID].
                List<string> level1SelSumFields = new List<string>();

                // A null SumFields is treated as empty, so the list stays empty.
                foreach (var sumKey in sumFieldList ?? new List<string>())
                {
                    if (!selFieldList.Exists(p => p.EqualsIgnoreCase(sumKey)))
                    {
                        level1SelSumFields.Add(sumKey);
                    }
                }

                IDBService dbService = ServiceHelper.GetService<IDBService>();

                //生成第1级汇总的临时表
                string level1GatherTmpTable = CreateSumDataTempTable(ctx, level1SelSumFields, "templvl1");

                //生成第2级汇总的临时表
                string level2GatherTmpTable = "";
                // Only when summing includes FMATERIALID is a second-level table made; otherwise
                // its name stays "" and its drop below is skipped.
                if (!calQtyOnLevel1)
                {
                    level2GatherTmpTable = CreateSumDataTempTable(ctx, level1SelSumFields, "templvl2");
                }

                List<string> listSql = para["ListSql"] as List<string>;
                // With no statements nothing is queried and the method returns 1 from inside the
                // session scope.
                if (listSql != null && listSql.Count > 0)
                {
                    List<SqlObject> sqlObjList = new List<SqlObject>();
                    List<SqlParam> qParas = new List<SqlParam>();
                    // SqlParas applies only to the first statement and must be non-null, since its
                    // Count is read; every later statement runs with the empty qParas list.
                    List<SqlParam> insertParas = para["SqlParas"] as List<SqlParam>;

                    for (int i = 0; i < listSql.Count; i++)
                    {
                        if (i == 0)
                        {
                            // On SQL Server, or when there are no parameters, the first statement
                            // runs as given. Otherwise it is replaced by a CREATE TABLE and INSERT
                            // pair, which must stay in that order in the batch.
                            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server || insertParas.Count < 1)
                            {
                                sqlObjList.Add(new SqlObject(listSql[i], insertParas));
                            }
                            else
                            {
                                //ORACLE将查询数据先插入临时表
                                //Oracle的实现方式是：如果通过参数化的语句执行的话，受限于Oracle本身对参数类型支持问题

                                //1、需要将insert into语句分拆成create table和insert into 两个sql 
                                //2、第一个sql 执行create table语句
                                //3、第二个sql 执行insert into 语句，第一步必须要保证create语句已经执行成功之后才能再执行第二个数据插入语句

                                string listSql01 = listSql[0];
                                sqlObjList.AddRange(AnalizeOracleSelIntoSql(ctx, false, listTmpTableName, listSql01, insertParas));
                            }

                        }
                        else
                        {
                            sqlObjList.Add(new SqlObject(listSql[i], qParas));
                        }
                    }
                    // All statements run as one batch. listSql is the same list object held in
                    // para, so clearing it also empties the caller's list before it is reused for
                    // the lot cleanup statement.
                    DBUtils.ExecuteBatch(ctx, sqlObjList);
                    listSql.Clear();  /*先置空*/
                    listSql.Add(GetDelCancelLotDataSql(listTmpTableName));
                    DBUtils.ExecuteBatch(ctx, listSql, listSql.Count);
                }
                else
                {
                    return 1;
                }

                #region 数据过滤汇总
                //把临时表中的锁库存数量，由单据上的ID，转换为原始单位的数量，以及汇总需要的ID列
                UpdateTempLockQtyInfo(ctx, para, listTmpTableName);

                //保质期设置项数据进行补充
                UpdateSumQueryTempPeriodInfo(ctx, para, listTmpTableName);

                //将相同库存组织、同一物料等记录进行合并到一级临时表中
                FillLevel1SumData(ctx, para, level1GatherTmpTable, listTmpTableName, level1SelSumFields);
                //将第1级汇总的临时表数据汇总到第2级临时表
                FillLevel2SumData(ctx, para, level1GatherTmpTable, level2GatherTmpTable);
                #endregion


                // Supplies the system time used for the one-day purge cutoff.
                ITimeService timeService = ServiceHelper.GetService<ITimeService>();


                StringBuilder strSql = new StringBuilder();
                // Removes earlier rows of this transaction, optionally those of the old one, and
                // any row whose FQUERYTIME is more than one day before system time, whatever its
                // transaction. For example, a system time of 10:00 removes rows queried before
                // 10:00 the previous day.
                strSql.AppendFormat(@"DELETE {0} WHERE FTRANSID = @TransId {1} OR FQUERYTIME < @LastTime ",
                     STK_InvSumQuery.TableName,
                     string.IsNullOrWhiteSpace(oldTransId) ? "" : " OR FTRANSID = @OldTransId");

                List<SqlParam> paramsSql = new List<SqlParam>();
                paramsSql.Add(new SqlParam("@TransId", DbType.String, transId));
                // The parameter is added only when the matching clause may be present in the SQL
                // above.
                if (!string.IsNullOrEmpty(oldTransId))
                {
                    paramsSql.Add(new SqlParam("@OldTransId", DbType.String, oldTransId));
                }
                paramsSql.Add(new SqlParam("@LastTime", DbType.DateTime, timeService.GetSystemDateTime(ctx).AddDays(-1)));

                DBUtils.Execute(ctx, strSql.ToString(), paramsSql);
                strSql.Clear();

                // Loads the whole aggregate into memory, taken from level one or level two
                // according to calQtyOnLevel1, so the temp tables can be dropped before insertion.
                strSql.AppendFormat("SELECT * FROM {0}", calQtyOnLevel1 ? level1GatherTmpTable : level2GatherTmpTable);
                queryInvDt = DBUtils.ExecuteDataSet(ctx, strSql.ToString()).Tables[0];

                //清除临时表
                CommonService.DropTmpTable(ctx, listTmpTableName);
                CommonService.DropTmpTable(ctx, level1GatherTmpTable);
                if (!string.IsNullOrWhiteSpace(level2GatherTmpTable))
                {
                    CommonService.DropTmpTable(ctx, level2GatherTmpTable);
                }
            }

            // Insertion runs after the session scope has ended and works only from the in-memory
            // table. The method returns 0 here even if every row is later skipped for a null
            // FBASEQTY.
            if (queryInvDt != null && queryInvDt.Rows.Count > 0)
            {
                InsertDataToInvQuerySumTable(ctx, para, queryInvDt, selFieldList, bulkInsertType); //批量插入汇总数据

                return 0;
            }


            return 1;
        }

        /// <summary>
        /// 对临时表中生产日期或有效期为空的记录，按批号主档上的日期进行补充。
        /// 仅在汇总方式包含生产日期或有效期时执行更新。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para"></param>
        /// <param name="listTmpTableName"></param>
        private void UpdateSumQueryTempPeriodInfo(Context ctx, Dictionary<string, object> para, string listTmpTableName)
        {
            // Each piece starts with a separator so that Substring(1) and Substring(2) can strip
            // the first one. With both dates, updateSql ",IT.FPRODUCEDATE =
            // IT2.FPRODUCEDATE,IT.FEXPIRYDATE = IT2.FEXPIRYDATE" loses its comma, and whereSql
            // loses its leading "OR".
            string updateSql = "";
            string whereSql = "";
            // Matched with Contains, so any text holding FPRODUCEDATE or FEXPIRYDATE turns that
            // date on. When neither appears, no index or MERGE is run.
            string sumSql = para["PeriodFormatFields"].ToString();
            if (sumSql.Contains("FPRODUCEDATE"))
            {
                updateSql = ",IT.FPRODUCEDATE = IT2.FPRODUCEDATE";
                whereSql = "OR T2.FPRODUCEDATE IS NULL ";
            }
            if (sumSql.Contains("FEXPIRYDATE"))
            {
                updateSql += ",IT.FEXPIRYDATE = IT2.FEXPIRYDATE";
                whereSql += "OR T2.FEXPIRYDATE IS NULL ";
            }

            if (!string.IsNullOrWhiteSpace(updateSql))
            {
                // Creates an index on FLOT for the join with the lot master, only if KSQL_INDEXES
                // lacks it. The index is named by upper-casing the temp table name and replacing
                // TMP with IL.
                string sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FLOT)",
                                                         listTmpTableName.ToUpper().Replace("TMP", "IL"), listTmpTableName);
                DBUtils.Execute(ctx, sql);

               // Rows qualify when a chosen date is null in the temp table and the lot master has
               // at least one date. Matched rows, joined by FID, get every chosen date overwritten
               // from the lot master, including a date that was already filled.
               sql = string.Format(@"MERGE INTO {0} IT
USING(SELECT T2.FID,TL.FPRODUCEDATE,TL.FEXPIRYDATE
      FROM T_BD_LOTMASTER TL INNER JOIN {0} T2 ON TL.FLOTID = T2.FLOT 
      WHERE ({1}) AND (TL.FPRODUCEDATE IS NOT NULL OR TL.FEXPIRYDATE IS NOT NULL)) IT2
ON (IT.FID = IT2.FID)
WHEN MATCHED THEN 
UPDATE SET 
{2} ", listTmpTableName, whereSql.Substring(2), updateSql.Substring(1));

                DBUtils.Execute(ctx, sql);
            }
        }

        //1、分析Oracle插入语句，需要先创建临时表然后才能执行插入操作
        //2、对DECIMAL进行最高精度的限制
        //3、对int 进行分析

        /// <summary>
        /// 将插入语句对应的SQL分析成两句分别是create table,和insert into 的sql，并进行返回
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="useColNullAble"></param>
        /// <param name="listTmpTableName"></param>
        /// <param name="listSql"></param>
        /// <param name="qParas"></param>
        /// <returns></returns>
        private static List<SqlObject> AnalizeOracleSelIntoSql(Context ctx,
            bool useColNullAble,
            string listTmpTableName,
            string listSql,
            List<SqlParam> qParas)
        {
            List<SqlObject> sqlBuilderList = new List<SqlObject>();

            // Strips the exact text "INTO " plus the table name, so the rest becomes a plain
            // SELECT; different spacing would leave the clause in place.
            string keyWord = string.Format("INTO {0}", listTmpTableName);
            listSql = listSql.Replace(keyWord, "");

            // Empty parameter list for the CREATE TABLE statement.
            List<SqlParam> paras = new List<SqlParam>();


            StringBuilder createTableSql = new StringBuilder();
            StringBuilder insertIntoSql = new StringBuilder();

            createTableSql.AppendFormat("CREATE TABLE {0} (", listTmpTableName);

            insertIntoSql.AppendFormat("INSERT INTO {0} (", listTmpTableName);

            DataTable dt;
            // SchemaOnly returns column metadata without rows. The schema table has one row per
            // result column, and GetColumnInfo reads ColumnName, DataType, AllowDBNull,
            // NumericPrecision, NumericScale, ColumnSize and IsByteSemantic from it.
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, listSql, qParas, CommandType.Text, CommandBehavior.SchemaOnly))
            {
                dt = dr.GetSchemaTable();
            }

            // Counts only emitted columns, so the comma is left off the first named column even
            // when earlier schema rows had no name.
            int i = 0;
            foreach (DataRow drCol in dt.Rows)
            {
                string dotStr = ",";
                if (i == 0)
                {
                    dotStr = "";
                }

                string fieldName = "";
                string dTypeStr = "";
                string notNullStr = "";
                string defaultStr = "";
                GetColumnInfo(drCol, useColNullAble, ref fieldName, ref dTypeStr, ref notNullStr, ref defaultStr);

                if (!string.IsNullOrWhiteSpace(fieldName))
                {
                    // The default comes before the null clause. The caller passes useColNullAble
                    // false, so every column is NULL; a non-nullable Int64 column FQTY becomes
                    // "FQTY INT DEFAULT(0) NULL".
                    createTableSql.AppendLine().AppendFormat(" {0} {1} {2} {3} {4} ", dotStr, fieldName, dTypeStr, defaultStr, notNullStr);

                    insertIntoSql.AppendFormat("{0}{1}", dotStr, fieldName);
                    i++;
                }
            }
            createTableSql.AppendFormat(" )");
            // The INSERT names the columns in schema order before the SELECT, so positions line up
            // with the select list.
            insertIntoSql.AppendFormat(" ) {0}", listSql);

            sqlBuilderList.Add(new SqlObject(createTableSql.ToString(), paras));
            // Returned in create-then-insert order; only the INSERT carries the caller's
            // parameters.
            sqlBuilderList.Add(new SqlObject(insertIntoSql.ToString(), qParas));

            return sqlBuilderList;
        }

        /// <summary>
        /// Fills the ref strings from one schema row. They are left untouched, empty from the
        /// caller, when the row or its ColumnName is missing or blank, and the caller then skips
        /// the column. notNullStr is " NOT NULL " only when useColNullAble is set and the column
        /// disallows nulls. Defaults are set only for non-nullable columns: 0 for numbers,
        /// GETDATE() for dates and a single space for text.
        /// </summary>
        private static void GetColumnInfo(DataRow drCol, bool useColNullAble,
            ref string fieldName,
            ref string dTypeStr,
            ref string notNullStr,
            ref string defaultStr)
        {
            if (drCol == null || drCol["ColumnName"] is DBNull
                || string.IsNullOrWhiteSpace(drCol["ColumnName"].ToString()))
            {
                return;
            }

            fieldName = drCol["ColumnName"].ToString().ToUpper();

            bool allowDBNull = Convert.ToBoolean(drCol["AllowDBNull"]);

            notNullStr = " NULL ";

            if (useColNullAble && (!allowDBNull))
            {
                notNullStr = " NOT NULL ";
            }

            // DataType holds the .NET type name, such as System.Int32, upper-cased here to match
            // the cases.
            string dType = drCol["DataType"].ToString().ToUpper();

            //暂时只用处理Int、DateTime、NVARCHAR类型
            switch (dType)
            {
                case "SYSTEM.INT64":
                case "SYSTEM.INT32":
                case "SYSTEM.INT":     //Int64、 Int32
                    defaultStr = allowDBNull ? "" : " DEFAULT(0) ";
                    dTypeStr = "INT";
                    break;
                case "SYSTEM.DATETIME":
                    defaultStr = allowDBNull ? "" : " DEFAULT(GETDATE()) ";
                    dTypeStr = "DATETIME";
                    break;
                case "SYSTEM.DECIMAL":
                    // Precision 38 or more maps to INT. Below that the precision and scale are
                    // kept, for example 23 and 10 giving DECIMAL(23,10).
                    if (Convert.ToInt64(drCol["NumericPrecision"]) >= 38)
                    {
                        defaultStr = allowDBNull ? "" : " DEFAULT(0) ";
                        dTypeStr = "INT";
                    }
                    else
                    {
                        defaultStr = allowDBNull ? "" : " DEFAULT(0) ";
                        dTypeStr = string.Format("DECIMAL({0},{1})", drCol["NumericPrecision"], drCol["NumericScale"]);
                    }
                    break;
                default: //当前还是只用到字符为主
                    // A DBNull IsByteSemantic counts as false. True gives VARCHAR(ColumnSize),
                    // otherwise NVARCHAR is used, for example NVARCHAR(100) for size 100.
                    if (!(drCol["IsByteSemantic"] is DBNull)
                        && Convert.ToBoolean(drCol["IsByteSemantic"]))  //如果是按字节来计数，则说明是FVARCHAR
                    {
                        dTypeStr = string.Format("VARCHAR({0})", drCol["ColumnSize"]);
                    }
                    else
                    {
                        dTypeStr = string.Format("NVARCHAR({0})", drCol["ColumnSize"]);
                    }
                    defaultStr = allowDBNull ? "" : " DEFAULT(' ') ";
                    break;

            }
        }

        /// <summary>
        /// 删除库存中的零库存数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="stockOrgDocs">库存组织</param>
        /// <param name="clearType">清除类型(0:按关账及启用日期排除有变动的记录)</param>
        /// <returns>各库存组织清除的记录数</returns>
        public List<long> DeleteZeroInventory(Context ctx, List<DynamicObject> stockOrgDocs, string clearType)
        {
            // Passes keepDataInBal false, so the balance tables are not checked.
            return DeleteZeroInventory(ctx, stockOrgDocs, clearType, false);
        }

        /// <summary>
        /// Returns one count per entry of stockOrgDocs, in the same order and including duplicates.
        /// Counts come from a SELECT run just before the DELETE with the same WHERE clause. Any
        /// exception is logged with its message and rethrown.
        /// </summary>
        public List<long> DeleteZeroInventory(Context ctx, List<DynamicObject> stockOrgDocs, string clearType, bool keepDataInBal)
        {
            try
            {
                DataTable dtResult;
                List<long> lstStockOrgId = new List<long>();
                // stockOrgDocs must be non-null, and each StockOrgId must convert to long.
                foreach (DynamicObject stockOrgDoc in stockOrgDocs)
                {
                    lstStockOrgId.Add(Convert.ToInt64(stockOrgDoc["StockOrgId"]));
                }

                // A row counts as zero when it has a secondary unit and both base and secondary
                // quantities are 0, or has no secondary unit and a base quantity of 0. Rows
                // referenced by serial trace or used as reserve supply are kept. The cardinality
                // hint gets the distinct id count, so ids [101,102,101] give 2.
                string strWhere = string.Format($@"  WHERE ((FSECUNITID <> 0 AND FBASEQTY = 0 AND FSECQTY = 0) OR (FSECUNITID = 0 AND FBASEQTY = 0))
    AND FSTOCKORGID IN (SELECT /*+ cardinality(tg {lstStockOrgId.Distinct().Count()})*/ tg.FID FROM TABLE(fn_StrSplit(@FID, ',',1)) tg ) 
    AND NOT EXISTS(SELECT 1 FROM T_BD_SERIALBILLTRACE TR WHERE TR.FINVID = {STK_Inventory.TableName}.FID)
    AND NOT EXISTS(SELECT 1 FROM T_PLN_RESERVEBILLENTRY TL WHERE TL.FSUPPLYINTERID = {STK_Inventory.TableName}.FID)");
                string tmpTab = "";

                // Only clearType "0" also keeps rows matching a temp table of changed inventory,
                // built from each organization's close date and start date.
                if (clearType == "0") //按关帐日期和启用日期排除有变动的库存
                {
                    Dictionary<long, DateTime> stkCloseDicTime = CommonService.GetStkCloseDate(ctx, lstStockOrgId);
                    StartStockService startStockService = new StartStockService();
                    Dictionary<string, object> startStockDic = startStockService.GetBatchStockDate(ctx, lstStockOrgId);
                    //打包数据
                    PackageResult(lstStockOrgId);
                    Dictionary<long, DateTime> dicStart = new Dictionary<long, DateTime>();
                    foreach (var item in startStockDic)
                    {
                        // Organizations whose start date value is null are left out; the other
                        // values are parsed from their string form.
                        if (item.Value != null)
                        {
                            dicStart.Add(Convert.ToInt64(item.Key), DateTime.Parse(item.Value.ToString()));
                        }
                    }

                    tmpTab = BuildStockInvChangedDetail(ctx, lstStockOrgId, stkCloseDicTime, dicStart);

                    // Matches on FCOMBINEID, FMTONO, FPROJECTNO and both dates. Two nulls count as
                    // equal because plain = never matches NULL.
                    strWhere += string.Format($@" AND NOT EXISTS (SELECT 1 FROM {tmpTab} T0  
                  WHERE t0.FCOMBINEID = {STK_Inventory.TableName}.FCOMBINEID                    
                    AND t0.FMTONO = {STK_Inventory.TableName}.FMTONO 
                    AND t0.FPROJECTNO ={STK_Inventory.TableName}.FPROJECTNO 
                    AND (t0.FPRODUCEDATE = {STK_Inventory.TableName}.FPRODUCEDATE OR (t0.FPRODUCEDATE IS NULL AND {STK_Inventory.TableName}.FPRODUCEDATE IS NULL))
                    AND (t0.FEXPIRYDATE = {STK_Inventory.TableName}.FEXPIRYDATE OR (t0.FEXPIRYDATE IS NULL AND {STK_Inventory.TableName}.FEXPIRYDATE IS NULL))
                    ) ");
                }

                //清零物理表时，库存余额表有数据的情况下也不清除
                if (keepDataInBal)
                {
                    // The same null-safe match is applied to the balance table and to its backup,
                    // so a zero row survives if either table has a matching row.
                    var condParam = @" AND NOT EXISTS (SELECT 1 FROM {0} T0  
                  WHERE t0.FCOMBINEID = {1}.FCOMBINEID                    
                    AND t0.FMTONO = {1}.FMTONO 
                    AND t0.FPROJECTNO ={1}.FPROJECTNO 
                    AND (t0.FPRODUCEDATE = {1}.FPRODUCEDATE OR (t0.FPRODUCEDATE IS NULL AND {1}.FPRODUCEDATE IS NULL))
                    AND (t0.FEXPIRYDATE = {1}.FEXPIRYDATE OR (t0.FEXPIRYDATE IS NULL AND {1}.FEXPIRYDATE IS NULL))
                    ) ";
                    strWhere += string.Format(condParam, STK_InvBal.TableName, STK_Inventory.TableName);
                    strWhere += string.Format(condParam, STK_InvBalBak.TableName, STK_Inventory.TableName);
                }

                //直接清除物理表的零库存记录
                string strSql = string.Format(@"SELECT COUNT(1), FSTOCKORGID FROM {0} 
{1} 
GROUP BY FSTOCKORGID", STK_Inventory.TableName, strWhere);
                // One parameter serves both the count and the delete, so both cover the same
                // organizations.
                SqlParam p = new SqlParam("@FID", DbType.String, lstStockOrgId.ToArray());

                dtResult = DBUtils.ExecuteDataSet(ctx, strSql, p).Tables[0];

                strSql = string.Format(@"DELETE {0} 
{1} ", STK_Inventory.TableName, strWhere);
                DBUtils.Execute(ctx, strSql, p);

                List<long> result = new List<long>();
                foreach (DynamicObject stockOrgDoc in stockOrgDocs)
                {
                    long stockOrgId = Convert.ToInt64(stockOrgDoc["StockOrgId"]);
                    long resultCount = 0;
                    // Column 0 is COUNT(1); an organization with no zero rows gets 0.
                    DataRow[] drArr = dtResult.Select(string.Format(" FSTOCKORGID = {0} ", stockOrgId));
                    if (drArr != null && drArr.Length > 0)
                    {
                        resultCount = drArr[0][0] is DBNull ? 0 : Convert.ToInt64(drArr[0][0]);
                    }
                    result.Add(resultCount);

                    var logContent = string.Format(ResManager.LoadKDString("成功清除库存组织【{0}】【{1}】{2}条库存为零的记录", "004001000013464", SubSystemType.SCM), stockOrgDoc["StockOrgNum"], stockOrgDoc["StockOrgName"], resultCount);
                    WriteLog(ctx, logContent, ResManager.LoadKDString("清除", "004001000012110", SubSystemType.SCM), "STK_ClearZeroInventory", "21");
                }

                //删除临时表
                if (!string.IsNullOrWhiteSpace(tmpTab))
                {
                    // Only the clearType "0" path builds a temp table to release.
                    IDBService dbService = ServiceHelper.GetService<IDBService>();
                    dbService.DeleteTemporaryTableName(ctx, new string[] { tmpTab });
                }

                // Removes reserve link headers and entries that point to STK_Inventory but whose
                // inventory FID no longer exists, including ones left by earlier runs.
                strSql = @"DELETE FROM T_PLN_RESERVELINK WHERE FDEMANDFORMID = 'STK_Inventory' AND NOT EXISTS (SELECT 1 FROM T_STK_INVENTORY WHERE T_STK_INVENTORY.FID = T_PLN_RESERVELINK.FDEMANDINTERID)";
                DBUtils.Execute(ctx, strSql);

                strSql = @"DELETE FROM T_PLN_RESERVELINKENTRY WHERE FSUPPLYFORMID = 'STK_Inventory' AND NOT EXISTS (SELECT 1 FROM T_STK_INVENTORY WHERE T_STK_INVENTORY.FID = T_PLN_RESERVELINKENTRY.FSUPPLYINTERID)";
                DBUtils.Execute(ctx, strSql);

                //清零库存操作完成后，清理无物料的批号
                LotService.ClearNoMaterialLotMaster(ctx);

                return result;
            }
            catch (Exception exc)
            {
                WriteLog(ctx,
                    ResManager.LoadKDString("清除零库存失败，原因：", "004001000012111", SubSystemType.SCM) + exc.Message,
                    ResManager.LoadKDString("清除", "004001000012110", SubSystemType.SCM), "STK_ClearZeroInventory", "21");
                throw exc;
            }
        }

        /// <summary>
        /// Counts zero rows in one organization whose material is absent from gatherTable, using
        /// the same zero rule and serial and reserve exclusions as DeleteZeroInventory.
        /// </summary>
        private int GetZeroInventory(Context ctx, long stockOrgId, string gatherTable)
        {
            string strSql = string.Format(@"select COUNT(1) from t_STK_INVENTORY  
                                            where fmaterialid not in (select distinct fmaterialid from {1} ) and Fstockorgid = {0} 
                                            and ((fsecunitid <> 0 and fbaseqty = 0 and fsecqty = 0) or (fsecunitid = 0 and fbaseqty = 0))
                                            and fid not in (select finvid from T_BD_SERIALBILLTRACE)
                                            and fid not in (select fsupplyinterid from T_PLN_RESERVEBILLENTRY)", stockOrgId, gatherTable);

            return DBUtils.ExecuteScalar<int>(ctx, strSql, 0);
        }

        #endregion

        #region 库存汇总
        /// <summary>
        /// 删除那些对这次大查询没有关系的多余批号数据
        /// 被此次查询清空的批号，将会重新在后续的“使用了此批号的库存数据”的查询SQL中重新生成。
        /// </summary>
        /// <param name="listTmpTableName"></param>
        /// <returns></returns>
        private string GetDelCancelLotDataSql(string listTmpTableName)
        {
            // Removes temp rows whose FID matches an inventory row whose lot has FCANCELSTATUS
            // 'B', so the temp FID must be the inventory FID.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" DELETE FROM {0} ", listTmpTableName);
            sb.AppendFormat(" WHERE EXISTS(SELECT 1 FROM {0} T1 INNER JOIN {1} T2  ", LotMaster.TableName, STK_Inventory.TableName);
            sb.Append(" ON T1.FLOTID = T2.FLOT WHERE T1.FCANCELSTATUS = 'B' ");
            sb.AppendFormat(" AND {0}.FID = T2.FID ) ", listTmpTableName);

            return sb.ToString();
        }
        /// <summary>
        /// 按系统参数选择BulkCopy或BulkInserts批量插入汇总数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para"></param>
        /// <param name="dtbTmp"></param>
        /// <param name="selFieldList"></param>
        /// <param name="bulkInsertType"></param>
        private void InsertDataToInvQuerySumTable(Context ctx, Dictionary<string, object> para, DataTable dtbTmp, List<string> selFieldList, string bulkInsertType)
        {
            //通过事务码获取当前操作执行的事务码
            string transId = para["TransID"].ToString();
            // Its column types drive the null defaults below.
            DataTable dtb = GetInvSumQueryInsertBlankTable(ctx);

            // Rows are sorted by FID.
            DataRow[] drArr = dtbTmp.Select("", STK_InvSumQuery.FID);
            string[] sqlFieldArr = invSumTableFields.Split(',');

            int index = 0;
            SequenceReader sr = new SequenceReader(ctx);
            // One id is fetched per row up front, but index advances only for inserted rows, so
            // skipped rows leave trailing ids unused.
            long[] ids = sr.GetSequence<long>(STK_InvSumQuery.TableName, drArr.Count()).ToArray();

            // Every row of the batch gets this one FQUERYTIME, which the one-day purge compares
            // against.
            DateTime dateNow = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            foreach (var dr in drArr)
            {
                if (dr["FBASEQTY"] is DBNull) //20150227 当只有保质期属性被选中时，会残留一些数量为NULL的记录，这类记录本页上层计算时也没有汇总数量
                {
                    continue;
                }

                DataRow drNew = dtb.NewRow();
                drNew.BeginEdit();
                drNew["FQUERYTIME"] = dateNow;
                foreach (var item in sqlFieldArr)
                {
                    switch (item)
                    {
                        // FID and FTRANSID come from the sequence and para, not from the aggregate
                        // row.
                        case STK_InvSumQuery.FID:
                            drNew[item] = ids[index];
                            break;
                        case STK_InvSumQuery.FTRANSID:
                            drNew[item] = transId;
                            break;
                        case STK_InvSumQuery.FMTONO:
                        case STK_InvSumQuery.FPROJECTNO:
                            //20140623 项目号和专案，从临时表汇总时为用组合SQL省略固定非维度(也不需要汇总)字段项目号和专案而设置的空格，返回到此，如果需要转空，则需转为空白，否则附上实际数据
                            if (!(dr[item] is DBNull))
                            {
                                drNew[item] = dr[item];
                            }
                            else if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                            {
                                drNew[item] = "";
                            }
                            else
                            {
                                drNew[item] = " ";  //ORACLE
                            }
                            break;
                        default:
                            // Null numeric columns become 0 and null text becomes "" on SQL Server
                            // or a space elsewhere, since Oracle stores an empty string as NULL.
                            // Null DateTime columns stay DBNull.
                            if (dr[item] is DBNull)
                            {
                                DataColumn col = dtb.Columns[item];

                                if (col.DataType == typeof(long) || col.DataType == typeof(int) || col.DataType == typeof(decimal))
                                {
                                    drNew[item] = 0;
                                }
                                else if (col.DataType != typeof(DateTime))
                                {
                                    if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                                    {
                                        drNew[item] = "";
                                    }
                                    else
                                    {
                                        drNew[item] = " ";
                                    }
                                }
                            }
                            else
                            {
                                drNew[item] = dr[item];
                            }
                            break;
                    }
                }
                index++;
                drNew.EndEdit();
                dtb.Rows.Add(drNew);
            }

            if (dtb.Rows.Count > 0)
            {
                // Any value other than "1", including the "0" default, uses BulkInserts.
                if (bulkInsertType == "1")
                {
                    DBUtils.BulkCopy(ctx, "", dtb, false);
                }
                else
                {
                    DBUtils.BulkInserts(ctx, dtb);
                }
            }
        }

        /// <summary>
        /// 获取库存余额临时表相同结构的临时表DataTabe
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DataTable GetInvSumQueryInsertBlankTable(Context ctx)
        {
            // The always-false condition returns no rows, so Load yields only the table's columns
            // and their types.
            string strSql = "SELECT * FROM " + STK_InvSumQuery.TableName + " WHERE 1 <> 1";
            DataTable dtb = new DataTable();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql))
            {
                dtb.Load(dr);
                dr.Close();
            }
            return dtb;
        }
        #endregion
    }
}
