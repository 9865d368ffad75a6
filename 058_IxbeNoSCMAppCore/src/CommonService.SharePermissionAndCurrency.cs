/*
 * Supplies static SQL join fragments and lookups for base data whose visibility depends on the use
 * organization or on a shared-data strategy, plus checks that read stock-update settings,
 * organization functions, business relations and account systems straight from the database.
 * Currency defaults and exchange rates are not queried here but delegated to IFINServiceForCommon
 * from the BD contracts, while permission checks go through the BOS permission service, which is
 * opened and closed per call. Consignment stock lookups stage many customer/organization pairs in
 * a session temporary table and query it in one statement, falling back to a parameterized query
 * for a single pair.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.BD.Contracts.FIN;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 公共服务
    /// </summary>
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// 获取基础资料连接语句
        /// </summary>
        /// <param name="mainTableAlias">主基础资料表别名</param>
        /// <param name="itemViewName">子基础资料视图名称</param>
        /// <param name="itemTableAlias">子基础资料表别名</param>
        /// <param name="itemTypeKey">子基础资料类型字段名称</param>
        /// <param name="itemKey">子基础资料字段名</param>
        /// <param name="needLangInfo">是否需要语言条件</param>
        /// <returns></returns>
        public static string GetMultiItemJoinSql(Context ctx, string mainTableAlias, string itemViewName,
            string itemTableAlias, string itemTypeKey, string itemKey, string orgKey, string joinType = "INNER", bool needLangInfo = true)
        {
            // Per the trailing comment this is the shared-data strategy; a base-data type
            // registered with it joins regardless of which organization uses the row.
            int strategyType = 1;// BaseDataTypeStrategyType.ShareData;
            // The user's locale id selects the single language row, so the language join cannot
            // multiply item rows.
            int localeId = ctx.UserLocale.LCID;
            // Matches the item row by master id and by form id taken from the main table's
            // itemTypeKey column, then accepts it when its use org equals the main row's org, when
            // its use org is 0, or when its form type has the shared strategy. With arguments
            // "LEFT", "V_X", "X", "T", "FITEM", "FTYPE", "FORG" this gives " LEFT JOIN V_X X ON
            // X.FMASTERID=T.FITEM AND X.FFORMID=T.FTYPE AND (X.FUSEORGID = T.FORG OR ...".
            // Arguments are pasted in as SQL text, so each must be an identifier.
            string singleJoinSql = String.Format(" {0} JOIN {1} {2} ON {2}.FMASTERID={3}.{4} AND {2}.FFORMID={3}.{5} \r\n AND ({2}.FUSEORGID = {3}.{6} OR {2}.FUSEORGID = 0 \r\n          OR EXISTS (SELECT 1 FROM T_META_BASEDATATYPE BT WHERE BT.FBASEDATATYPEID={2}.FFORMID AND BT.FSTRATEGYTYPE={7})\r\n ) ",
                     joinType, itemViewName, itemTableAlias, mainTableAlias, itemKey, itemTypeKey, orgKey, strategyType);
            // Stays empty when needLangInfo is false, so only the item join is returned.
            string langJoinSql = "";
            if (needLangInfo)
                langJoinSql = String.Format(" LEFT JOIN {0}_L {1}_L \r\n ON {1}.FITEMID = {1}_L.FITEMID AND {1}_L.FLOCALEID = {2} ", itemViewName, itemTableAlias, localeId);

            return singleJoinSql + langJoinSql;

        }

        /// <summary>
        /// Wraps the condition from GetItemJoinConditionSql in a join of joinType against
        /// itemTableName, so both methods share one matching rule.
        /// </summary>
        public static string GetItemJoinSql(Context ctx, string mainTableAlias, string itemTableName, string itemTableAlias,
            string baseDataTypeId, string itemKey, string orgKey, string joinType = "INNER")
        {
            return String.Format(" {0} JOIN {1} {2} ON {3} ", joinType, itemTableName, itemTableAlias,
                GetItemJoinConditionSql(ctx, mainTableAlias, itemTableAlias, baseDataTypeId, itemKey, orgKey));
        }

        public static string GetItemJoinConditionSql(Context ctx, string mainTableAlias, string itemTableAlias,
            string baseDataTypeId, string itemKey, string orgKey)
        {
            int strategyType = 1;// BaseDataTypeStrategyType.ShareData;
            // Unlike GetMultiItemJoinSql, this condition neither compares form ids nor accepts use
            // org 0. The shared check uses the fixed baseDataTypeId as a quoted literal, so the
            // EXISTS is either true for every row or for none, turning the use-org filter on or
            // off as a whole.
            return String.Format(" ( {0}.FMASTERID = {1}.{2} AND ({0}.FUSEORGID = {1}.{3} \r\nOR EXISTS (SELECT 1 FROM T_META_BASEDATATYPE BT WHERE BT.FBASEDATATYPEID= '{4}' AND BT.FSTRATEGYTYPE={5}))) "
                , itemTableAlias, mainTableAlias, itemKey, orgKey, baseDataTypeId, strategyType);
        }

        /// <summary>
        /// Counts T_META_BASEDATATYPE rows that have this type id and the shared strategy; any
        /// count above zero means the type is shared.
        /// </summary>
        public static bool IsBaseDataShare(Context ctx, string baseDataTypeId)
        {
            int strategyType = 1;// BaseDataTypeStrategyType.ShareData;
            string sql = "SELECT COUNT(1) FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID= @BaseDataType AND FSTRATEGYTYPE= @StrategyType ";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@BaseDataType", KDDbType.String, baseDataTypeId));
            parameters.Add(new SqlParam("@StrategyType", KDDbType.Int32, strategyType));
            // 0 is passed as the default value, so a missing count reads as not shared.
            return DBUtils.ExecuteScalar<int>(ctx, sql, default(int), parameters.ToArray()) > 0;
        }

        /// <summary>
        /// 判断基础资料是否共享
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="baseDataFormId">基础资料标识</param>
        public bool CheckBaseDataShare(Context ctx, string baseDataFormId)
        {
            int strategyType = 1;// BaseDataTypeStrategyType.ShareData;
            string sql = "SELECT COUNT(1) FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID= @BaseDataType AND FSTRATEGYTYPE= @StrategyType ";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@BaseDataType", KDDbType.String, baseDataFormId));
            parameters.Add(new SqlParam("@StrategyType", KDDbType.Int32, strategyType));
            return DBUtils.ExecuteScalar<int>(ctx, sql, default(int), parameters.ToArray()) > 0;
        }

        /// <summary>
        /// 判断库存组织
        /// </summary>
        private bool IsStockOrgId(Context ctx, long ownerId)
        {
            // 库存组织,为103
            const string STR_STOCKTYPESTR = "103";
            // FORGFUNCTIONS holds the organization's functions as a comma-separated list; TOP 1
            // limits the reader to at most one row.
            string strSql = string.Format(
               @"SELECT TOP 1 FORGFUNCTIONS FROM T_ORG_ORGANIZATIONS WHERE FORGID=@orgid");
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@orgId", DbType.Int64, ownerId));
            String strResult = string.Empty;
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, parameters))
            {
                while (reader.Read())
                {
                    strResult = reader["FORGFUNCTIONS"].ToString();
                }
                reader.Close();
            }
            // An organization with no stored functions counts as not a stock organization.
            if (string.IsNullOrWhiteSpace(strResult))
            {
                return false;
            }
            else
            {
                // Each item is compared exactly with "103", so "101,103" matches, while "1030" or
                // " 103" with a leading space does not.
                foreach (var item in strResult.Split(new char[] { ',' }))
                {
                    if (item == STR_STOCKTYPESTR)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks for the form in T_BAS_UPDATESTOCKSETTING first, and uses T_WMS_UPDATESTOCKSETTING
        /// only when that finds nothing and the WMS table exists.
        /// </summary>
        public static bool IsStockBill(Context ctx, string billFormId)
        {
            string strSql = @"SELECT COUNT(1) FROM T_BAS_UPDATESTOCKSETTING WHERE FFORMID = @FormId";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FormId", KDDbType.AnsiString, billFormId));
            int count = DBUtils.ExecuteScalar<int>(ctx, strSql, default(int), parameters.ToArray());
            // The count test runs first, so the table-existence query is skipped whenever the base
            // setting already matched; checking existence avoids querying a table that is not
            // there.
            if (count < 1 && HaveThisUserTable(ctx, "T_WMS_UPDATESTOCKSETTING"))
            {
                strSql = @"SELECT COUNT(1) FROM T_WMS_UPDATESTOCKSETTING WHERE FFORMID = @FormId";
                // Reuses the same FormId parameter array, since the WMS query has the same single
                // placeholder.
                count = DBUtils.ExecuteScalar<int>(ctx, strSql, default(int), parameters.ToArray());
            }
            return count > 0;
        }

        public static bool HaveThisUserTable(Context ctx, string tableName)
        {
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@TableName", KDDbType.AnsiString, tableName));
            // Looks the name up in KSQL_USERTABLES exactly as passed, with no change of case.
            int count = DBUtils.ExecuteScalar<int>(ctx, @"SELECT COUNT(1) FROM KSQL_USERTABLES WHERE KSQL_TABNAME = @TableName", default(int), parameters.ToArray());
            return count > 0;
        }

        /// <summary>
        /// Returns the distinct stock-update filters configured for the form, sorted by filter
        /// text, and reads the WMS setting table only when the base table returns none.
        /// </summary>
        public static List<string> GetBillUpdateStockFilters(Context ctx, string billFormId)
        {
            List<string> result = new List<string>();
            string strSql = @"SELECT DISTINCT FFILTER FROM T_BAS_UPDATESTOCKSETTING WHERE FFORMID = @FormId AND FOPERATOR = @Operator
ORDER BY FFILTER";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FormId", KDDbType.AnsiString, billFormId));
            // STK_InvInit settings are keyed on the Audit operation, while every other form is
            // keyed on Save.
            parameters.Add(new SqlParam("@Operator", KDDbType.String, (billFormId == "STK_InvInit") ? "Audit" : "Save"));
            using (var reader = DBUtils.ExecuteReader(ctx, strSql, parameters))
            {
                while (reader.Read())
                {
                    // Null or blank filters are kept as "", so an empty string in the result means
                    // a setting with no filter rather than a missing one.
                    if (reader[0] is DBNull || string.IsNullOrWhiteSpace(reader[0].ToString()))
                    {
                        result.Add("");
                    }
                    else
                    {
                        result.Add(reader[0].ToString());
                    }
                }
                reader.Close();
            }
            if (result.Count < 1 && HaveThisUserTable(ctx, "T_WMS_UPDATESTOCKSETTING"))
            {
                // The WMS table is queried without an operator condition, which is why a fresh
                // parameter list with only FormId is built.
                strSql = @"SELECT DISTINCT FFILTER FROM T_WMS_UPDATESTOCKSETTING WHERE FFORMID = @FormId
ORDER BY FFILTER";
                parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FormId", KDDbType.AnsiString, billFormId));
                using (var reader = DBUtils.ExecuteReader(ctx, strSql, parameters))
                {
                    while (reader.Read())
                    {
                        if (reader[0] is DBNull || string.IsNullOrWhiteSpace(reader[0].ToString()))
                        {
                            result.Add("");
                        }
                        else
                        {
                            result.Add(reader[0].ToString());
                        }
                    }
                    reader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 获取插件类的实现
        /// </summary>
        public static T GetPlugIn<T>(string plugInFullname) where T : class
        {
            if (!string.IsNullOrWhiteSpace(plugInFullname))
            {
                // Resolves the type from its full name through TypesContainer; an unresolved name
                // gives null rather than an exception.
                Type typePlugin = TypesContainer.GetOrRegister(plugInFullname);
                if (typePlugin == null)
                {
                    return null;
                }
                else
                {
                    // Activator.CreateInstance needs a parameterless constructor; the "as" cast
                    // returns null when the created type is not a T.
                    return Activator.CreateInstance(typePlugin) as T;
                }
            }
            return null;
        }

        #region 权限检查
        /// <summary>
        /// 权限检查
        /// </summary>
        public bool CheckPermission(Context ctx, string formId, string permission)
        {
            // Checks the function permission for the form id and closes the service before
            // returning the pass flag.
            IPermissionService permissionService = ServiceFactory.GetPermissionService(ctx);
            PermissionAuthResult authResult = permissionService.FuncPermissionAuth(ctx,
                new BusinessObject { Id = formId }, permission);
            ServiceFactory.CloseService(permissionService);
            return authResult.Passed;
        }
        #endregion

        #region 获取组织关系寄售库存
        /// <summary>
        /// 获取组织关系寄售库存
        /// </summary>
        public Dictionary<int, long> GetConsignmentStock(Context ctx, List<KeyValuePair<long, long>> custOrgPair)
        {
            // 初始化
            Dictionary<int, long> dicStock = new Dictionary<int, long>();
            // Null or empty input returns an empty dictionary without touching the database.
            if (custOrgPair == null || custOrgPair.Count() == 0)
            {
                return dicStock;
            }

            // 多组织, 先创建物理表
            if (custOrgPair.Count() > 1)
            {
                // The temporary table is created, filled, queried and dropped inside one session
                // scope.
                using (new SessionScope())
                {
                    string strSql = " ( FSEQ INT NOT NULL DEFAULT(0), \r\n                " +
                        "FCUSTOMERID INT NOT NULL DEFAULT(0), \r\n                " +
                        "FORGID INT NOT NULL DEFAULT(0))";

                    // 物理表名称
                    string strTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_GETCONSIGNSTOCK", strSql);
                    // 构造DataTable
                    DataTable dtTable = new DataTable(strTableName);
                    dtTable.Columns.Add(new DataColumn() { ColumnName = "FSEQ", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
                    dtTable.Columns.Add(new DataColumn() { ColumnName = "FCUSTOMERID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
                    dtTable.Columns.Add(new DataColumn() { ColumnName = "FORGID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });

                    for (int i = 0; i < custOrgPair.Count(); i++)
                    {
                        // Every position is pre-filled with 0, so pairs the query does not return
                        // still appear in the result.
                        dicStock[i] = 0;
                        DataRow dRow = dtTable.NewRow();
                        // The DataTable's column lookup falls back to a case-insensitive match, so
                        // "FSeq" reaches the FSEQ column.
                        dRow["FSeq"] = i;
                        dRow["FCustomerId"] = custOrgPair[i].Key;
                        dRow["FOrgId"] = custOrgPair[i].Value;
                        dtTable.Rows.Add(dRow);
                    }

                    // 插入
                    DBUtils.BulkInserts(ctx, dtTable);
                    // 索引
                    strSql = string.Format("CREATE INDEX IDX_TM_STK_GETCONSIGNSTOCK_C ON {0} (FCUSTOMERID)", strTableName);
                    // The index on FCUSTOMERID supports the join from the customer master id to
                    // the staged rows.
                    DBUtils.CreateSessionTemplateTableIndex(ctx, strSql);

                    // 查询
                    strSql = string.Format(@" SELECT /*+ cardinality(T1 {0})*/ T1.FSEQ,MAX(T0.FSTOCKID) AS FSTOCKID FROM T_BD_STOCK T0
                            INNER JOIN T_BD_CUSTOMER TBC ON T0.FCUSTOMERID = TBC.FCUSTID
                            INNER JOIN {1} T1 ON TBC.FMASTERID = T1.FCUSTOMERID AND T0.FUSEORGID = T1.FORGID
                            WHERE T0.FSTOCKPROPERTY = '4' AND T0.FDocumentStatus = 'C' AND T0.FFORBIDSTATUS = 'A' 
                            GROUP BY T1.FSeq ", dtTable.Rows.Count, strTableName);
                    using (var reader = DBUtils.ExecuteReader(ctx, strSql))
                    {
                        while (reader.Read())
                        {
                            dicStock[Convert.ToInt32(reader["FSEQ"])] = (reader["FSTOCKID"] is DBNull ? 0 : Convert.ToInt64(reader["FSTOCKID"]));
                        }
                        reader.Close();
                    }

                    //删除临时表
                    DBUtils.DropSessionTemplateTable(ctx, strTableName);
                }
            }
            else
            {
                // MAX without GROUP BY always returns one row, so key 0 is set even without a
                // match, then to 0 because FSTOCKID is null.
                string strSql = @" SELECT 0 as FSEQ,MAX(TBS.FSTOCKID) AS FSTOCKID FROM T_BD_STOCK TBS
                                    INNER JOIN T_BD_CUSTOMER TBC ON TBC.FCUSTID = TBS.FCUSTOMERID
                                    WHERE TBS.FSTOCKPROPERTY = '4' AND TBS.FDocumentStatus = 'C' AND TBS.FFORBIDSTATUS = 'A'
                                    AND TBC.FMASTERID = @MasterId AND TBS.FUSEORGID = @UseOrgId ";
                List<SqlParam> lstSqlPara = new List<SqlParam>();
                lstSqlPara.Add(new SqlParam("@MasterId", KDDbType.Int64, custOrgPair[0].Key));
                lstSqlPara.Add(new SqlParam("@UseOrgId", KDDbType.Int64, custOrgPair[0].Value));
                using (var reader = DBUtils.ExecuteReader(ctx, strSql, lstSqlPara))
                {
                    while (reader.Read())
                    {
                        dicStock[Convert.ToInt32(reader["FSEQ"])] = (reader["FSTOCKID"] is DBNull ? 0 : Convert.ToInt64(reader["FSTOCKID"]));
                    }
                    reader.Close();
                }
            }

            return dicStock;
        }
        #endregion

        #region GetBillTypeIDByFID
        /// <summary>
        /// 通过Fid获取单据类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lFid">单据Fid</param>
        public string GetBillTypeIDByFID(Context ctx, long lFid)
        {
            // Reads the bill type of a sales order by FID; the result stays "" when no order
            // matches.
            string sql = "SELECT FBILLTYPEID FROM T_SAL_ORDER WHERE FID = @Fid";
            SqlParam sqlParam = new SqlParam("@Fid", KDDbType.Int64, lFid);
            string billTypeId = "";

            using (var reader = DBUtils.ExecuteReader(ctx, sql, sqlParam))
            {
                while (reader.Read())
                {
                    // Convert.ToString turns a DBNull bill type into an empty string.
                    billTypeId = Convert.ToString(reader["FBILLTYPEID"]);
                }
            }
            return billTypeId;
        }
        #endregion

        #region 检查是否存在关联关系
        /// <summary>
        /// 检查是否存在关联关系
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lFBRTypeId">关联关系 101采购关系 106销售关系 112委外关系</param>
        public bool CheckIsRelation(Context ctx, long lFBRTypeId, long lOrgId)
        {
            string sql = "";
            if (lFBRTypeId == 101)
            {
                sql = @"SELECT FORGID FROM T_ORG_BIZRELATIONENTRY t1
        WHERE EXISTS (SELECT 1 FROM T_ORG_BIZRELATION t2 WHERE t1.FBIZRELATIONID = t2.FBIZRELATIONID AND t2.FBRTYPEID = @BrType)
        AND t1.FRELATIONORGID = @OrgId";
            }
            if (lFBRTypeId == 106)
            {
                sql = @"SELECT FORGID FROM T_ORG_BIZRELATIONENTRY t1
        WHERE EXISTS (SELECT 1 FROM T_ORG_BIZRELATION t2 WHERE t1.FBIZRELATIONID = t2.FBIZRELATIONID AND t2.FBRTYPEID = @BrType)
        AND t1.FORGID = @OrgId";
            }
            if (lFBRTypeId == 112)
            {
                sql = @"SELECT FORGID FROM T_ORG_BIZRELATIONENTRY t1
        WHERE EXISTS (SELECT 1 FROM T_ORG_BIZRELATION t2 WHERE t1.FBIZRELATIONID = t2.FBIZRELATIONID AND t2.FBRTYPEID = @BrType)
        AND t1.FRELATIONORGID = @OrgId";
            }
            List<SqlParam> lstSqlPara = new List<SqlParam>();
            lstSqlPara.Add(new SqlParam("@BrType", KDDbType.Int64, lFBRTypeId));
            lstSqlPara.Add(new SqlParam("@OrgId", KDDbType.Int64, lOrgId));
            // The scalar is the FORGID of the first matching entry, so the result is true only
            // when that id is positive; 0 is passed as the default when nothing matches.
            return DBUtils.ExecuteScalar<long>(ctx, sql, 0, lstSqlPara.ToArray()) > 0;
        }
        #endregion

        #region 检查是否有业务关系
        /// <summary>
        /// 检查是否有业务关系
        /// </summary>
        public bool CheckHasRelation(Context ctx, long lFBRTypeId)
        {
            // Succeeds only when at least one relation entry of the type has both its organization
            // and its related organization passing the same document-status and forbid-status
            // filters.
            string sql = @"SELECT 1 FROM T_ORG_BIZRELATIONENTRY t1
    WHERE EXISTS (SELECT 1 FROM T_ORG_BIZRELATION t2 
                WHERE t1.FBIZRELATIONID = t2.FBIZRELATIONID AND t2.FBRTYPEID = @BrType)
        AND EXISTS (SELECT 1 FROM T_ORG_ORGANIZATIONS t3 WHERE t3.FDOCUMENTSTATUS = 'C' 
                    AND t3.FORGID = t1.FRELATIONORGID AND t3.FFORBIDSTATUS = 'A')
        AND EXISTS (SELECT 1 FROM T_ORG_ORGANIZATIONS t4 WHERE t4.FDOCUMENTSTATUS = 'C' 
                    AND t4.FORGID = t1.FORGID AND t4.FFORBIDSTATUS = 'A')";
            SqlParam sqlParam = new SqlParam("@BrType", KDDbType.Int64, lFBRTypeId);
            return DBUtils.ExecuteScalar<long>(ctx, sql, 0, sqlParam) > 0;
        }
        #endregion

        #region 获取当前汇率和本位币小数位数
        /// <summary>
        /// 获取当前汇率和本位币小数位数
        /// </summary>
        public KeyValuePair<decimal, Int32> GetExchangeRateAndDecimal(
            Context ctx, long iCurrencyFromId, long iCurrencyToId, long iRateTypeId,
            DateTime beginDate, DateTime endDate)
        {
            // Delegates to the finance service; per the summary, Key carries the rate and Value
            // the local currency's decimal places.
            var service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(ctx);
            return service.GetExchangeBusRateAndDecimal(ctx, iCurrencyFromId, iCurrencyToId, iRateTypeId, beginDate, endDate);
        }
        #endregion

        #region 获取当前汇率
        /// <summary>
        /// 获取
        /// </summary>
        public decimal GetExchangeRate(Context ctx, long iCurrencyFromId, long iCurrencyToId, long iRateType, DateTime dTime)
        {
            // Delegates to the finance service for the business rate of the pair on the given
            // date.
            var service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(ctx);
            return service.GetExchangeBusRate(ctx, iCurrencyFromId, iCurrencyToId, iRateType, dTime);
        }
        #endregion

        #region 获取业务组织币别
        /// <summary>
        /// 获取业务组织币别
        /// </summary>
        public long GetDefaultCurrencyByBizOrgID(Context ctx, long bizOrgID)
        {
            long defaultCurrencyID = 0;

            var service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(ctx);
            // Fetches the organization's default currency and rate type in one object, of which
            // only FCyForID is used here.
            JSONObject result = service.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, bizOrgID);
            if (result != null)
            {
                // Convert.ToInt64 gives 0 for a null value, matching the result when the service
                // returns nothing.
                defaultCurrencyID = Convert.ToInt64(result["FCyForID"]);
            }
            return defaultCurrencyID;
        }
        #endregion

        #region 获取业务组织汇率类型
        /// <summary>
        /// 获取业务组织汇率类型
        /// </summary>
        public long GetDefaultExchangeTypeByBizOrgID(Context ctx, long bizOrgID)
        {
            long defaultRateType = 0;

            var service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(ctx);
            // Reads the same object as GetDefaultCurrencyByBizOrgID, so callers needing both
            // values make two service calls unless they use
            // GetDefCurrencyAndExchangeTypeByBizOrgID.
            JSONObject result = service.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, bizOrgID);
            if (result != null)
            {
                defaultRateType = Convert.ToInt64(result["FRateType"]);
            }
            return defaultRateType;
        }
        #endregion

        #region 获取业务组织汇率币别
        /// <summary>
        /// 获取业务组织汇率币别
        /// </summary>
        public JSONObject GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long subOrgId)
        {
            var service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(ctx);
            // Returns the service's object unchanged so callers can read FCyForID and FRateType
            // from one call.
            return service.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, subOrgId);
        }
        #endregion

        #region 判断核算体系是否属于组织
        /// <summary>
        /// 判断核算体系是否属于组织
        /// </summary>
        public bool GetIsAccSystemAndRgID(Context ctx, long curOrgID, long acctSystemID)
        {
            string strSql = @"SELECT  1 
FROM T_ORG_ACCOUNTSYSTEM S
INNER JOIN T_ORG_ACCTSYSENTRY SE ON S.FACCTSYSTEMID=SE.FACCTSYSTEMID
INNER JOIN T_ORG_ACCTSYSDETAIL SD ON SE.FENTRYID=SD.FENTRYID
WHERE SD.FSUBORGID= @CurOrgId AND S.FACCTSYSTEMID=@AcctSysId AND FACOUNTTYPE=1";
            List<SqlParam> lstSqlPara = new List<SqlParam>();
            lstSqlPara.Add(new SqlParam("@CurOrgId", KDDbType.Int64, curOrgID));
            lstSqlPara.Add(new SqlParam("@AcctSysId", KDDbType.Int64, acctSystemID));

            // The scalar is 1 when at least one detail row ties the sub-organization to this
            // account system, and the passed default 0 when none does.
            int iNum = DBUtils.ExecuteScalar<int>(ctx, strSql, default(int), lstSqlPara.ToArray());

            // Only exactly 1 counts as belonging, so no row means false.
            if (iNum != 1)
            {
                return false;
            }

            return true;
        }


        public DynamicObject GetDefaultAccSystemAndRgID(Context ctx, long curOrgID)
        {
            string strSql = @"SELECT TOP 1 S.FACCTSYSTEMID,SE.FMAINORGID
FROM T_ORG_ACCOUNTSYSTEM S
INNER JOIN T_ORG_ACCTSYSENTRY SE ON S.FACCTSYSTEMID=SE.FACCTSYSTEMID
INNER JOIN T_ORG_ACCTSYSDETAIL SD ON SE.FENTRYID=SD.FENTRYID
WHERE SD.FSUBORGID= @CurOrgId AND S.FISDEFAULT='1'   AND FACOUNTTYPE=1";
            SqlParam sqlParam = new SqlParam("@CurOrgId", KDDbType.Int64, curOrgID);
            // Returns the FACCTSYSTEMID and FMAINORGID of one default account system containing
            // the organization, or null when none exists.
            return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, sqlParam).FirstOrDefault<DynamicObject>();

        }
        #endregion

    }
}
