/*
 * Static and instance helpers on the shared common service that each run one or a few SQL
 * statements through DBUtils against the caller's Context. They check base-data share strategy,
 * register inventory ids for quantity refresh, sort stock-updating forms by whether their header
 * tables hold rows, read close dates, product groups, scan points, filter schemes, flex separators
 * and attachments, upsert light-app credentials, relax column nullability, and refresh a table
 * copy of a mapping view. Two static methods wrap DcJsonSerializer with identical binder setup so
 * JSON written by one can be read back by the other. CheckIsPushByExceptTargetFormId does the
 * most: inside one session scope it resolves excluded target tables, loads business-flow instance
 * data into session temp tables, scans them for downstream tables and drops the temp tables before
 * returning. No method keeps state between calls; everything comes from the Context and arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.JSON.DynamicObjectSerialization;
using Kingdee.BOS.Util;
using SqlParamList = System.Collections.Generic.List<Kingdee.BOS.SqlParam>;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using System.Transactions;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.BusinessFlow;

namespace IxbeNo.SCM.App.Core
{
    public partial class CommonService
        : ICommonService
    {      

        /// <summary>
        /// 判断基础资料是否为共享类型，是则清空分类
        /// </summary>
        public static void GetBaseDataShareString(Context ctx, string baseDataTypeId, ref string category)
        {
            // Counts base data type rows for the given form id whose FSTRATEGYTYPE equals 1; both
            // values are bound as parameters.
            SqlParamList paramNames = new SqlParamList();
            paramNames.Add(new SqlParam("@BaseFormId", KDDbType.String, baseDataTypeId));
            paramNames.Add(new SqlParam("@ShareType", KDDbType.Int32, 1));

            // ExecuteScalar falls back to 0 when no value comes back, so an unknown form id leaves
            // the category untouched.
            int count = DBUtils.ExecuteScalar<int>(ctx,
                string.Format("SELECT COUNT(1) FCNT FROM T_META_BASEDATATYPE WHERE FBASEDATATYPEID = @BaseFormId AND FSTRATEGYTYPE = @ShareType"), 0,
                paramNames.ToArray());

            if (count > 0)
            {
                // The caller's category is changed through ref only on a match; for example a
                // count of 2 clears it, a count of 0 keeps the original text.
                category = "";
            }
        }

        /// <summary>
        /// 获取登记待更新库存数据的SQL.
        /// </summary>
        /// <param name="tableName">单据表名</param>
        /// <param name="invIdFieldName">库存字段</param>
        /// <param name="filter">过滤条件</param>
        /// <returns>T-SQL语句</returns>
        public static List<SqlObject> GetQueryUpQtyDataSqls(Context ctx, string tableName, string invIdFieldName, string filter)
        {
            // Builds a single MERGE statement and returns it unexecuted, so the caller decides
            // when and in which batch to run it.
            List<SqlObject> sqlList = new List<SqlObject>();

            // DISTINCT keeps the source to one row per inventory id, because MERGE cannot match
            // the same target row twice. Existing ids get FUPDATETIME refreshed and new ids are
            // inserted with only FINVENTORYID. With filter "FQTY > 0" the source becomes "SELECT
            // DISTINCT col FINVENTORYID FROM tbl WHERE FQTY > 0"; a blank filter adds no WHERE.
            string sqlMert = string.Format(@"MERGE INTO T_STK_INVQUERYUPQTYDATA IT 
USING (SELECT DISTINCT {0} FINVENTORYID FROM {1} {2} ) IT2
ON (IT.FINVENTORYID = IT2.FINVENTORYID)
WHEN MATCHED THEN
UPDATE SET IT.FUPDATETIME = GETDATE()
WHEN NOT MATCHED THEN
INSERT(FINVENTORYID)
VALUES(IT2.FINVENTORYID)"
                , invIdFieldName
                , tableName
                , string.IsNullOrWhiteSpace(filter) ? "" : " WHERE " + filter);

            // The parameter list stays empty: the field name, table name and filter are all placed
            // into the text, so the filter must be complete SQL on its own.
            List<SqlParam> parameters = new List<SqlParam>();
            sqlList.Add(new SqlObject(sqlMert, parameters));
            return sqlList;
        }

        /// <summary>
        /// 获取所有更新库存，排除的单据类型数据
        /// 主要是用于启用余额表的情况下，用于排除在期初结账处理单据数据的场景
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="usedFormIds">使用的单据类型</param>
        /// <param name="excFormIds">排除的单据类型</param>
        public static void GetUseAndBlankStockFormIds(Context ctx, ref List<string> usedFormIds
            , ref List<string> excFormIds)
        {
            // Null lists are replaced with new ones that the caller receives through ref; non-null
            // lists keep their contents and are only appended to.
            if (usedFormIds == null)
            {
                usedFormIds = new List<string>();
            }

            if (excFormIds == null)
            {
                excFormIds = new List<string>();
            }

            // Reads every configured form and header table pair, skipping rows whose header table
            // name is blank.
            string sql = @"SELECT DISTINCT FFORMID, FHEADTABLENAME FROM T_BAS_UPDATESTOCKSETTING WHERE FHEADTABLENAME <> ' '";

            DataTable dt = DBUtils.ExecuteDataSet(ctx, sql).Tables[0];
            string formId;
            int recordCnt;
            foreach (DataRow dr in dt.Rows)
            {
                formId = Convert.ToString(dr["FFORMID"]);
                // The header table name is placed straight into the query; SELECT TOP 1 1 returns
                // 1 when the table has at least one row, and the scalar default 0 when it is
                // empty.
                sql = string.Format("SELECT TOP 1 1 FROM {0}", dr["FHEADTABLENAME"]);
                recordCnt = DBUtils.ExecuteScalar<int>(ctx, sql, 0);

                // Forms whose header table holds data go to usedFormIds and empty ones to
                // excFormIds. Because DISTINCT covers the form and table pair, a form listed with
                // two header tables, one filled and one empty, ends up in both lists.
                if (recordCnt > 0)
                {
                    // Contains checks keep each list free of duplicates across rows and across
                    // repeated calls with the same lists.
                    if (!usedFormIds.Contains(formId))
                    {
                        usedFormIds.Add(formId);
                    }
                }
                else
                {
                    if (!excFormIds.Contains(formId))
                    {
                        excFormIds.Add(formId);
                    }
                }
            }
        }

        /// <summary>
        /// 获取物料对应的默认产品组（如果存在，则返回第一个的）。
        /// 0表示此物料没有产品组
        /// </summary>
        public int GetDefProductGropValue(Context ctx, long materialId, int orgId)
        {
            // Finds enabled ('A') and audited ('C') product groups grouped by '2' under the
            // default accounting system that contain the material for the given sub-organization.
            // Both ids are numbers formatted into the text.
            string sql = string.Format(@"
                SELECT DISTINCT T.FPRODUCTGROUPID FROM T_CB_PROACNTGROUP T
                INNER JOIN T_CB_PROACNTENTRY TP ON T.FPRODUCTGROUPID = TP.FPRODUCTGROUPID
                INNER JOIN T_ORG_ACCOUNTSYSTEM TA ON T.FACCTGSYSTEMID = TA.FACCTSYSTEMID
                INNER JOIN T_ORG_ACCTSYSENTRY TE ON TE.FACCTSYSTEMID = TA.FACCTSYSTEMID  AND T.FACCTGORGID = TE.FMAINORGID
                INNER JOIN T_ORG_ACCTSYSDETAIL TD ON TD.FENTRYID = TE.FENTRYID
                WHERE T.FFORBIDSTATUS = 'A' AND T.FDOCUMENTSTATUS = 'C' 
	            AND TA.FISDefault = '1' AND T.FGROUPBY = '2'
                AND TP.FPRODUCTID = {0} AND TD.FSUBORGID = {1}
                ", materialId, orgId);

            // ExecuteScalar takes the first column of the first row. DISTINCT has no ORDER BY, so
            // with several groups the database decides which one is returned; 0 comes back when
            // nothing matches.
            return DBUtils.ExecuteScalar<int>(ctx, sql, 0);
        }
        /// <summary>
        /// 某个业务关系是否存在
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="bizRelationshipTypeId">业务关系类型Id</param>
        /// <returns>true存在 false不存在</returns>
        public static bool IsExistBizRelationship(Context ctx, long bizRelationshipTypeId)
        {
            // Any relation row of this type makes the query return 1; with no rows the scalar
            // default 0 is used.
            var str = new StringBuilder();
            str.Append("select 1 from t_org_bizrelation  where FBRTYPEID = @BRTYPEID ");
            var paramNames = new SqlParamList();
            paramNames.Add(new SqlParam("@BRTYPEID", KDDbType.Int64, bizRelationshipTypeId));
            int exists = DBUtils.ExecuteScalar<int>(ctx, str.ToString(), 0, paramNames.ToArray());
            // The check compares against exactly 1, which the select always yields for a match
            // regardless of how many relations exist.
            if (exists == 1)
            {
                return true;
            }
            return false;
        }

		public int UpdateBillPayableCloseStatus(Context ctx, string table, long entryId, string status, DateTime date)
        {
            // The table name is formatted in, while status, close date and entry id are bound as
            // parameters. The return is the affected row count, 0 when no row has that entry id.
            string sql = string.Format("update {0} set FPayableCloseStatus=@status,FPayableCloseDate=@closedate where fentryid=@entryId", table);
            var parameters = new SqlParam[] { new SqlParam("@status", KDDbType.AnsiString, status),
                new SqlParam("@closedate",KDDbType.DateTime,date),new SqlParam("@entryId",KDDbType.Int64,entryId)};
            return DBUtils.Execute(ctx, sql, parameters);
        }

        public DateTime GetRelatePayableBillDate(Context ctx, string sourceTable, long entryId)
        {
            // Takes the latest date of audited (status 'C') payables linked through
            // T_AP_PAYABLE_LK to the given source entry and source table. Unaudited payables are
            // ignored.
            string sql = @"select MAX(tp.FDATE) AS Fdate
                            from T_AP_PAYABLE_LK tlk 
                            inner join T_AP_PAYABLEENTRY tpe on tpe.FENTRYID=tlk.FENTRYID
                            inner join T_AP_PAYABLE tp on tp.fid=tpe.fid
                            where tlk.Fsid=@entryId AND TLK.FSTABLENAME=@sourceTable
                            AND tp.FDOCUMENTSTATUS=@billStatus ";

            SqlParamList paramNames = new SqlParamList();
            paramNames.Add(new SqlParam("@entryId", KDDbType.Int64, entryId));
            paramNames.Add(new SqlParam("@sourceTable", KDDbType.AnsiString, sourceTable));
            paramNames.Add(new SqlParam("@billStatus", KDDbType.AnsiString, "C"));
            // DateTime.MinValue is the fallback passed to ExecuteScalar for when no value is
            // returned.
            return DBUtils.ExecuteScalar<DateTime>(ctx, sql, DateTime.MinValue, paramNames.ToArray());
        }

        /// <summary>
        /// 获取应收应付组织最新关账日期
        /// </summary>
		public object GetARAPLastestCloseAcctDate(Context ctx, long orgID, string sCategory)
        {
            // Latest FENDDATE of the close profile for one organization and category. The result
            // is returned unconverted as object with a null fallback, so callers must handle an
            // empty result themselves.
            var str = new StringBuilder();
            str.AppendLine(" SELECT MAX(FENDDATE) FROM  T_AP_CLOSEPROFILE T1  ");
            str.AppendLine(" WHERE T1.FORGID = @FORGID AND T1.FCATEGORY = @FCATEGORY ");
            var paramNames = new SqlParamList();
            paramNames.Add(new SqlParam("@FORGID", DbType.Int64, orgID));
            paramNames.Add(new SqlParam("@FCATEGORY", DbType.String, sCategory));
            return DBUtils.ExecuteScalar<object>(ctx, str.ToString(), null, paramNames.ToArray());
        }

        /// <summary>
        /// 取指定组织的最新结账日期
        /// </summary>
        public object GetHSLastestCloseDate(Context ctx, long orgID)
        {
            // Same pattern as the AR/AP lookup, but on the stock close profile with the category
            // fixed to "HS".
            var str = new StringBuilder();
            str.AppendLine(" SELECT MAX(FCLOSEDATE) FCLOSEDATE FROM  T_STK_CLOSEPROFILE T1  ");
            str.AppendLine(" WHERE T1.FORGID = @FORGID AND T1.FCATEGORY = @FCATEGORY  ");
            var paramNames = new SqlParamList();
            paramNames.Add(new SqlParam("@FORGID", DbType.Int64, orgID));
            paramNames.Add(new SqlParam("@FCATEGORY", DbType.String, "HS"));
            return DBUtils.ExecuteScalar<object>(ctx, str.ToString(), null, paramNames.ToArray());
        }
        
        public bool isStockBillByFormid(Context ctx, string formId)
        {
            // Thin wrapper that forwards to IsStockBill with the same arguments.
            return IsStockBill(ctx, formId);
        }

        /// <summary>
        /// 插入轻应用id，Ak
        /// </summary>
        public bool InsertIntoLightApp(Context ctx, string appId, string name, string secret)
        {
            // Both appId and secret must be non-blank or nothing is written and false is returned;
            // name may be empty.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(appId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(secret)) { return false; }

            int returnRes = 0;
            // TransactionScopeOption.Required joins an ambient transaction if one exists. Complete
            // is called before disposal so the write is kept.
            using (var trans = new Kingdee.BOS.App.Data.KDTransactionScope(TransactionScopeOption.Required))
            {
                // Upsert keyed on FAPPID: an existing app gets its name and secret replaced, a new
                // one is inserted with a fresh FID. On Oracle a trailing semicolon is appended;
                // other databases get nothing.
                string sql = string.Format(
                    @"/*dialect*/ MERGE INTO T_BAS_LIGHTAPPS TBL USING
                                            (SELECT @FAPPID AS FAPPID) UT
                                            ON (TBL.FAPPID = UT.FAPPID)
                                            WHEN MATCHED THEN UPDATE SET TBL.FNAME = @FNAME,TBL.FAPPSECRET = @FAPPSECRET
                                            WHEN NOT MATCHED THEN INSERT (FID,FAPPID,FNAME,FAPPSECRET) VALUES(@FID,@FAPPID1,@FNAME1,@FAPPSECRET1){0}"
                    , ctx.DatabaseType == DatabaseType.Oracle ? ";" : "");
                var dbService = ServiceHelper.GetService<IDBService>();
                // A sequence id is reserved on every call, even when the row already exists and
                // only the update branch runs.
                var ids = dbService.GetSequenceInt64(ctx, "T_BAS_LIGHTAPPS", 1);
                long id = ids.FirstOrDefault();
                // The insert branch uses its own placeholders (@FAPPID1, @FNAME1, @FAPPSECRET1),
                // so each gets a separate parameter carrying the same value as its update twin.
                SqlParam[] pars = new SqlParam[]{
                    new SqlParam("@FAPPID", KDDbType.String, appId),
                    new SqlParam("@FNAME", KDDbType.String,name),
                    new SqlParam("@FAPPSECRET", KDDbType.String, secret),
                    new SqlParam("@FID", KDDbType.Int64, id),
                    new SqlParam("@FAPPID1", KDDbType.String, appId),
                    new SqlParam("@FNAME1", KDDbType.String,name),
                    new SqlParam("@FAPPSECRET1", KDDbType.String, secret)
                };

                returnRes = DBUtils.Execute(ctx, sql, pars);

                trans.Complete();
            }

            // Success means exactly one affected row, which either MERGE branch reports; any other
            // count returns false.
            if (returnRes != 1) { return false; }
            return true;
        }


        public DynamicObjectCollection GetWebAppPassportInfo(Context ctx)
        {

            // Returns every row of the passport table with no filter.
            string sql = "SELECT FAPPID,FAPPNAME,FAPPSECRET FROM T_SEC_SIMPLEPASSPORT";

            return DBUtils.ExecuteDynamicObject(ctx, sql);
        }

        /// <summary>
        /// 根据组织字段获取默认的扫描点
        /// </summary>
        public long GeiDefaultScanPointByOrg(Context ctx, long orgId)
        {
            long res = 0;
            StringBuilder st = new StringBuilder();
            // Picks one audited ('C') scan point linked to the organization. TOP 1 has no ORDER
            // BY, so with several candidates the database decides which one; orgId is formatted
            // into the text.
            st.AppendFormat("SELECT TOP 1 t1.FID FROM T_ASC_SCANPOINT t1 INNER JOIN T_ASC_SCANPOINTORG t2 ON t1.FID = t2.FID WHERE t1.FDOCUMENTSTATUS = 'C' AND t2.FORGID = {0}", orgId);
            var dyDatas = DBUtils.ExecuteDynamicObject(ctx, st.ToString());
            if (dyDatas.Count > 0)
            {
                res = Convert.ToInt64(dyDatas[0]["FID"]);
            }
            // 0 means the organization has no audited scan point.
            return res;
        }

        public string GetDefaultSchemeByFID(Context ctx, string formid)
        {
            string strDefaultProductGroup = "";
            // Looks up the default filter scheme for the form; the form id is bound as a
            // parameter.
            string strSql = " SELECT FSCHEMEID FROM T_BAS_FILTERSCHEME WHERE FISDEFAULT = '1' AND FFORMID = @FORMID ";
            SqlParam pars = new SqlParam("@FORMID", KDDbType.String, formid);
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql, pars))
            {
                // Each row overwrites the value, so with several default schemes the last one read
                // is returned, and an empty string when there is none.
                while (dr.Read())
                {
                    strDefaultProductGroup = Convert.ToString(dr["FSCHEMEID"]);
                }
            }
            return strDefaultProductGroup;
        }

        /// <summary>
        /// 序列化Dynamicobject为Json字符串
        /// </summary>
        /// <param name="bizInfo">实体元数据对象</param>
        /// <param name="dataObj">数据包</param>
        /// <param name="baseDynamicObject">原始数据包</param>
        public static string SerializeDynamicObjectToJsonString(BusinessInfo bizInfo, DynamicObject dataObj, DynamicObject baseDynamicObject = null)
        {
            // Null or empty data yields an empty string rather than JSON.
            if (ObjectUtils.IsNullOrEmpty(dataObj))
            {
                return "";
            }

            // OnlyDbProperty false makes non-database properties part of the output;
            // SerializeComplexProperty false is set on the serializer. The deserializer repeats
            // this setup so both directions agree.
            DcxmlBinder binder = new DynamicObjectDcxmlBinder(bizInfo);
            binder.OnlyDbProperty = false;

            DcJsonSerializer serializer = new DcJsonSerializer(binder);
            serializer.SerializeComplexProperty = false;

            var culture = new System.Globalization.CultureInfo(2052); // 2052 中文 (中国)
            binder.Culture = culture;


            // baseDynamicObject is handed to the serializer together with the data package.
            return serializer.SerializeToString(dataObj, baseDynamicObject);
        }


        /// <summary>
        /// 反序列化Json字符串为Dynamicobject
        /// </summary>
        /// <param name="bizInfo">实体元数据对象</param>
        /// <param name="jsonString">待反序列化字符串</param>
        /// <param name="entity">实体数据包</param>
        public static DynamicObject DeserializeJsonStringToDynamicObject(BusinessInfo bizInfo, string jsonString, object entity = null)
        {
            // Configured the same way as the serializer above so strings it produced read back
            // into the same shape.
            DcxmlBinder binder = new DynamicObjectDcxmlBinder(bizInfo);
            binder.OnlyDbProperty = false;

            DcJsonSerializer serializer = new DcJsonSerializer(binder);
            serializer.SerializeComplexProperty = false;

            var culture = new System.Globalization.CultureInfo(2052); // 2052 中文 (中国)
            binder.Culture = culture;

            // entity is passed as the deserialization target; the cast throws InvalidCastException
            // if the result is not a DynamicObject.
            return (DynamicObject)serializer.DeserializeFromString(jsonString, entity);

        }
        /// <summary>
        /// 获取Flex切割符
        /// </summary>
        public DynamicObjectCollection GetFlexSplit(Context ctx, List<string> fNumber)
        {
            // With names given, rows are limited to FNUMBER values in the comma-split list
            // produced by fn_StrSplit; with an empty list every flex row is read. fNumber must not
            // be null because Count is read first.
            string strSql = fNumber.Count > 0 ? "SELECT FNUMBER,FSEPARATOR FROM T_BAS_FLEX FLEX WHERE EXISTS (SELECT /*+ cardinality(B {0})*/ 1 FROM TABLE(fn_StrSplit(@FNUMBER,',',2)) B WHERE B.FID = FLEX.FNUMBER)" : "SELECT FNUMBER,FSEPARATOR FROM T_BAS_FLEX";

            // The array parameter is built in both cases but only passed along in the non-empty
            // branch.
            SqlParam pars = new SqlParam("@FNUMBER", DbType.String, fNumber.ToArray());
            if (fNumber.Count > 0)
            {
                return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, new SqlParam[] { pars });
            }
            else
            {
                return DBUtils.ExecuteDynamicObject(ctx, strSql);
            }

        }

        /// <summary>
        /// 校验单据是否排除掉某个目标单据类型之外还存在其它下游单据类型
        /// 即：源单单据类型除排除的目标单据类型外，如果还存在其它下游单据类型，则返回true
        /// 如果只存在排除的目标单据类型，表示没有其它下游，则返回false
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sSRCFormId">源单单据类型</param>
        /// <param name="sSRCEntryKey">源单的分录标识</param>
        /// <param name="lstSRCEntryIds">源单的分录Id</param>
        /// <param name="lstExceptTargetFormId">排除的目标单据类型Id</param>
        /// <returns></returns>
        public bool CheckIsPushByExceptTargetFormId(Context ctx, string sSRCFormId, string sSRCEntryKey
            , List<long> lstSRCEntryIds, List<string> lstExceptTargetFormId)
        {
            bool result = false;
            // Missing entry ids or a null form id return false without touching the database.
            if (lstSRCEntryIds == null || lstSRCEntryIds.Count < 1 || sSRCFormId == null) // 没有源单信息
            {
                return result;
            }
            // Keeping one session connection matters because LoadInstDatasWithHis leaves its data
            // in session temp tables that the later queries and drops must see.
            using (new Kingdee.BOS.App.Data.SessionScope()) // 使用session, 上下文的dbconnection都会使用当前的
            {
                // 根据排除的目标单据类型 获取表名称
                List<string> lstExceptTargetTables = new List<string>();
                if (lstExceptTargetFormId != null && lstExceptTargetFormId.Count > 0)
                {
                    // Maps the excluded target form ids to their table numbers through
                    // T_BF_TABLEDEFINE; the cardinality hint is given the distinct id count.
                    string sTableName = string.Format(@" select distinct t1.FTABLENUMBER from T_BF_TABLEDEFINE t1 
                inner join (select /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@FID, ',', 2))b) TD ON t1.FFormId = TD.FID"
                        , lstExceptTargetFormId.Distinct().Count());
                    // Duplicate form ids are removed before they are bound as a varchar table
                    // parameter.
                    SqlParam sqlParam = new SqlParam("@FID", KDDbType.udt_varchartable, lstExceptTargetFormId.Distinct().ToArray());
                    using (IDataReader dr = DBUtils.ExecuteReader(ctx, sTableName, sqlParam))
                    {
                        while (dr.Read())
                        {
                            lstExceptTargetTables.Add(Convert.ToString(dr["FTABLENUMBER"]));
                        }
                        dr.Close();
                    }
                }
                //获取单据已下推的数据。
                ReadInstDatasWithHisArgs arg = new ReadInstDatasWithHisArgs(sSRCFormId, sSRCEntryKey, lstSRCEntryIds.ToArray());
                IBusinessFlowDataService srv = ServiceHelper.GetService<IBusinessFlowDataService>();

                // The result carries the names of the temp tables holding the loaded instance
                // data.
                ReadInstDatasWithHisResult instResult = srv.LoadInstDatasWithHis(ctx, arg);

                // 实例表与实例内容关系表 获取所有的表名称
                string sSql = @" select a.FTTableName,a.FSID from {0} a 
                            inner join T_BF_TABLEDEFINE b on a.FSTABLENAME = b.FTABLENUMBER and b.FFORMID = @FFORMID and b.FENTITYKEY = @FENTITYKEY
                            where exists (select /*+ cardinality(d {1})*/ 1 from table(fn_StrSplit(@FID,',',1)) d where d.FID = a.FSID ) ";
                //获取表名称
                List<SqlParam> sqlParams = new List<SqlParam>();
                // Entry ids are deduplicated and bound as an integer table parameter, and the same
                // distinct count goes into the cardinality hint.
                sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, lstSRCEntryIds.Distinct().ToArray()));
                sqlParams.Add(new SqlParam("@FFORMID", KDDbType.String, sSRCFormId));
                // A null entry key is bound as an empty string.
                sqlParams.Add(new SqlParam("@FENTITYKEY", KDDbType.String, sSRCEntryKey ?? string.Empty));
                // The entry temp table name is formatted into the FROM clause because a table name
                // cannot be a parameter.
                sSql = string.Format(sSql, instResult.TmpTableEntry, lstSRCEntryIds.Distinct().Count());
                using (IDataReader dr = DBUtils.ExecuteReader(ctx, sSql, sqlParams))
                {
                    while (dr.Read())
                    {
                        // Each row names a downstream target table of the given source entries.
                        // Rows in the exclusion list are skipped and the first other table sets
                        // true and stops. Example: exclusions {TA}, rows TA then TB gives TA
                        // skipped, then true at TB; only TA rows gives false.
                        string sValue = Convert.ToString(dr["FTTableName"]);
                        if (lstExceptTargetTables.Count > 0)
                        {
                            if (lstExceptTargetTables.Contains(sValue))
                            {
                                continue;
                            }
                            else
                            {
                                result = true;
                                break;
                            }
                        }
                        else
                        {
                            // With no exclusions, any downstream row at all is enough for true.
                            result = true;
                            break;
                        }
                    }
                    dr.Close();
                }

                // Session结束需清理掉会话临时表
                Kingdee.BOS.App.Data.DBUtils.DropSessionTemplateTable(ctx, instResult.TmpTableMasterIds);
                // All four temp tables named in the instance result are dropped before the result
                // is returned.
                Kingdee.BOS.App.Data.DBUtils.DropSessionTemplateTable(ctx, instResult.TmpTableInst);
                Kingdee.BOS.App.Data.DBUtils.DropSessionTemplateTable(ctx, instResult.TmpTableEntry);
                Kingdee.BOS.App.Data.DBUtils.DropSessionTemplateTable(ctx, instResult.TmpTableAmount);


                return result;
            }
        }

        /// <summary>
        /// 获取表中存在非空约束的字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public List<string> GetTableNoNullableCols(Context ctx, string tablename)
        {
            List<string> colNames = new List<string>();
            // The NULLABLE value for a non-null column differs by database: '0' on Oracle and 'N'
            // elsewhere.
            string strSql = string.Format(@" SELECT COLUMN_NAME FROM KSQL_USERCOLUMNS WHERE  KSQL_COL_TABNAME = @TABNAME AND NULLABLE = '{0}' "
                , ctx.DatabaseType == DatabaseType.Oracle ? "0" : "N");
            SqlParam tabParam = new SqlParam("@TABNAME", KDDbType.String, tablename);
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSql, tabParam))
            {
                while (dr.Read())
                {
                    colNames.Add(Convert.ToString(dr["COLUMN_NAME"]));
                }
            }

            // An unknown table or one without such columns gives an empty list.
            return colNames;
        }

        /// <summary>
        /// 移除数据库表列约束
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tablename"></param>
        /// <param name="fields"></param>
        public bool RemoveTableNoNullColsCons(Context ctx, string tablename, List<string> fields)
        {
            // Each field gets its own parameter: fields [A, B] produce IN (@COL0,@COL1). An empty
            // list becomes IN (''), which matches no column, so nothing is altered. fields must
            // not be null.
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@TABNAME", KDDbType.String, tablename));
            List<string> colParamNames = new List<string>();
            for (int i = 0; i < fields.Count; i++)
            {
                string paramName = "@COL" + i;
                colParamNames.Add(paramName);
                pars.Add(new SqlParam(paramName, KDDbType.String, fields[i]));
            }
            string strSql = string.Format(@" SELECT COLUMN_NAME,DATA_TYPE FROM KSQL_USERCOLUMNS WHERE  KSQL_COL_TABNAME = @TABNAME AND COLUMN_NAME IN ({0}) "
                , colParamNames.Count > 0 ? string.Join(",", colParamNames.ToArray()) : "''");
            DynamicObjectCollection dys = DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, pars.ToArray());
            // Only columns actually found in the table are altered; names that do not exist are
            // skipped without error.
            foreach (var item in dys)
            {
                // Calls p_AlterColumn per column with its current data type and 'NULL', so the
                // type stays the same. Values are embedded as literals after their quotes are
                // doubled.
                string strSql1 = string.Format("EXEC p_AlterColumn '{0}', '{1}', '{2}', 'NULL', '0010', ''; ", EscapeSqlLiteral(tablename), EscapeSqlLiteral(Convert.ToString(item["COLUMN_NAME"])), EscapeSqlLiteral(Convert.ToString(item["DATA_TYPE"])));

                DBUtils.Execute(ctx, strSql1);
            }

            // The only return is true; a failing statement surfaces as an exception from DBUtils
            // instead.
            return true;
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value stays inside a SQL string literal, for
            // example a'b becomes a''b; null becomes an empty string.
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        /// <summary>
        /// 定义客商配对关系(表型)
        /// SAL_CUSTMATMAPPING
        /// </summary>
        /// <param name="ctx"></param>
        public void SynCustMatMappingViewToTable(Context ctx)
        {
            IMetaDataService meta = ServiceHelper.GetService<IMetaDataService>();

            // The copy is refreshed only when the head entity of Sal_CustMatMappingView is stored
            // in T_V_SAL_CUSTMATMAPPING.
            FormMetadata metadata = (FormMetadata)meta.Load(ctx, "Sal_CustMatMappingView", true);
            string tableName = metadata.BusinessInfo.GetEntity("FBillHead").TableName;
            //总表为视图的才需重新刷新
            if (StringUtils.EqualsIgnoreCase(tableName, "T_V_SAL_CUSTMATMAPPING"))
            {
                // Order matters: both tables are truncated before they are refilled from their
                // views, otherwise rows would be duplicated. SELECT * requires the view columns to
                // line up with the table columns. The four statements run as one batch.
                List<SqlObject> sqlList = new List<SqlObject>();
                List<SqlParam> parameters = new List<SqlParam>();

                string dropTableSql = @"truncate table T_V_SAL_CUSTMATMAPPING";
                sqlList.Add(new SqlObject(dropTableSql, parameters));
                string dropTableEntrySql = @"truncate table T_V_SAL_CUSTMATMAPPING_L";
                sqlList.Add(new SqlObject(dropTableEntrySql, parameters));

                string createTableSql = @"Insert into T_V_SAL_CUSTMATMAPPING select * from V_SAL_CUSTMATMAPPING ";
                sqlList.Add(new SqlObject(createTableSql, parameters));
                string createEntryTableSql = @"Insert into T_V_SAL_CUSTMATMAPPING_L select * from V_SAL_CUSTMATMAPPING_L";
                sqlList.Add(new SqlObject(createEntryTableSql, parameters));
                DBUtils.ExecuteBatch(ctx, sqlList);

                // Both caches are cleared after the reload so readers do not keep serving the old
                // mapping data.
                CacheUtil.ClearCache(ctx.GetAreaCacheKey(), "V_SAL_CUSTMATMAPPING");
                CacheUtil.ClearCache(ctx.DBId + "Sal_CustMatMappingView", "BOS_QuickBaseDataCache");
            }
        }
        public List<object> GetAttachments(Context ctx, string xBillType, long xInterId)
        {
            List<object> res = new List<object>();
            // Lists attachment ids for one bill type and inter id, both bound as parameters.
            string sql = @"SELECT FId FROM T_BAS_Attachment T1
            	WHERE T1.FBILLTYPE = @BILLTYPE and T1.FINTERID=@InterId";
            SqlParam p1 = new SqlParam("@BILLTYPE", KDDbType.String, xBillType);
            SqlParam p2 = new SqlParam("@InterId", KDDbType.String, xInterId);
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(p1);
            pars.Add(p2);

            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sql, pars))
            {
                while (dr.Read())
                {
                    // Each id is read as long and boxed into the object list; no attachments gives
                    // an empty list.
                    var fileId = DBReaderUtils.GetValue<long>(dr, "FId");
                    res.Add(fileId);

                }
            }
            return res;
        }
    }
}
