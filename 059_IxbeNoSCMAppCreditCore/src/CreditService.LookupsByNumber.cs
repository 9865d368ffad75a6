/*
 * Reads archived credit-usage records for clean-up and resolves organization, customer,
 * department, salesman and sales-group numbers to IDs. GetCreditUserCleanData loads setting rows
 * from T_CRE_CREDITBILLSET through GetCreditSettingByBillFormId and asks
 * BuildCreditUserCleanSqlStr for one SELECT per row. It joins them with UNION ALL and binds the
 * date and bill-number parameters once for the whole statement, so the parameter names written by
 * the builder and added by the caller must stay identical. Column names from the setting rows are
 * spliced into the SQL text as they stand. The number lookups return 0 for a blank number without
 * querying, and AnalyzeOracleTable acts only on Oracle databases.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.ServiceHelper;

using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信控业务逻辑服务类
    /// </summary>
    public partial class CreditService: ICreditService
    {
        /// <summary>
        /// 根据单据FormId获取信控清理单据设置（如果传单据，则根据传入的单据获取）
        /// </summary>
        /// <param name="context">上下文</param>        
        /// <param name="billFormIds">业务对象ID集合</param>
        private DynamicObjectCollection GetCreditSettingByBillFormId(Context context, List<string> billFormIds)
        {
            string sqlWhere = string.Empty;
            // The CASE takes FCUSTITEMID as the customer column whenever FCUSTID is null or a
            // single space, so each setting row yields one customer column name.
            string sql = @"SELECT  T.FBILLFORMID,T.FBILLNO,CASE WHEN ISNULL(T.FCUSTID,' ')=' ' THEN T.FCUSTITEMID ELSE  T.FCUSTID END AS FCUSTID,T.FORGID,T.FDATE,T.FAMOUNT,FENTRYKEY,' ' AS FTABLE,FCURRENCYID
                              FROM T_CRE_CREDITBILLSET T";
            // 信控清理单据
            if (null != billFormIds && billFormIds.Count > 0)
            {
                // A null or empty list adds no WHERE clause, so every configured bill type is
                // returned.
                sql += string.Format(" WHERE T.FBILLFORMID IN ({0})", ToSqlStringList(billFormIds));
            }            

            // No parameters are passed because the form IDs are already embedded as quoted
            // literals.
            return DBUtils.ExecuteDynamicObject(context, sql, null, null, CommandType.Text, new SqlParam[0]);
        }

        /// <summary>
        /// Each value is trimmed, one layer of surrounding quotes is removed with its doubled inner
        /// quotes undone, and the result is re-quoted with inner quotes doubled. "SAL_OUTSTOCK"
        /// becomes 'SAL_OUTSTOCK', an already quoted 'A''B' stays 'A''B', and null becomes ''.
        /// </summary>
        private static string ToSqlStringList(IEnumerable<string> values)
        {
            return string.Join(",", values.Select(v =>
            {
                string s = (v ?? string.Empty).Trim();
                if (s.Length >= 2 && s.StartsWith("'") && s.EndsWith("'"))
                {
                    s = s.Substring(1, s.Length - 2).Replace("''", "'");
                }
                return "'" + s.Replace("'", "''") + "'";
            }).ToArray());
        }

        /// <summary>
        /// Each value is trimmed, stripped of quotes and parsed as Int64, so " '100' " becomes 100
        /// and "007" becomes 7. Non-numeric input throws FormatException, an out-of-range value
        /// throws OverflowException, and a null element throws on Trim.
        /// </summary>
        private static string ToSqlIdList(IEnumerable<string> values)
        {
            return string.Join(",", values.Select(v => Convert.ToInt64(v.Trim().Trim('\'')).ToString()).ToArray());
        }

        /// <summary>
        /// 构建业务对象信控清理语句（根据设置表单）
        /// </summary>        
        /// <param name="orgs">组织</param>
        private string BuildCreditUserCleanSqlStr(Context context, DynamicObject settingObj, string billNoStart, string billNoEnd, List<string> orgs)
        {
            string tabel = string.Empty;
            string entryTable = string.Empty;
            string fineTable = string.Empty;
            bool isEntryCurrency = false;
            string custJoinSql = string.Empty;

            // Known form IDs map to fixed tables. isEntryCurrency set to true means the currency
            // column is read from alias t2 with no t4 join. Otherwise t4 is the table held in
            // fineTable.
            switch (settingObj["FBILLFORMID"].ToString().ToUpperInvariant())
            {
                case "SAL_RETURNNOTICE":
                    tabel = "T_SAL_RETURNNOTICE";
                    entryTable = "T_SAL_RETURNNOTICEENTRY";
                    fineTable = "T_SAL_RETURNNOTICEFIN";
                    break;
                case "SAL_CONSIGNMENTSETTLE":
                    tabel = "T_SAL_CONSIGSETTLE";
                    entryTable = "T_SAL_CONSIGSETTLEENTRY_R";
                    fineTable = "T_SAL_CONSIGSETTLEFIN";
                    break;
                case "SAL_INITOUTSTOCK":
                    tabel = "T_SAL_INITOUTSTOCK";
                    entryTable = "T_SAL_INITOUTSTOCKENTRY_R";
                    fineTable = "T_SAL_INITOUTSTOCKFIN";
                    break;
                case "SAL_OUTSTOCK":
                    tabel = "T_SAL_OUTSTOCK";
                    entryTable = "T_SAL_OUTSTOCKENTRY_R";
                    fineTable = "T_SAL_OUTSTOCKFIN";
                    break;
                case "CP_BBCORDER":
                    tabel = "T_ESS_ORDER";
                    entryTable = "T_ESS_ORDER_DETAIL";
                    isEntryCurrency = true;
                    break;
                case "AR_RECEIVABLE":
                    tabel = "T_AR_RECEIVABLE";
                    entryTable = "T_AR_RECEIVABLEENTRY";
                    isEntryCurrency = true;
                    break;
                case "AR_OTHERRECABLE":
                    tabel = "T_AR_OTHERRECABLE";
                    entryTable = "T_AR_OTHERRECABLEENTRY";
                    isEntryCurrency = true;
                    break;
                case "AR_REFUNDBILL":
                    tabel = "T_AR_REFUNDBILL";
                    entryTable = "T_AR_REFUNDBILLENTRY";
                    isEntryCurrency = true;
                    break;
                case "AR_RECEIVEBILL":
                    tabel = "T_AR_RECEIVEBILL";
                    entryTable = "T_AR_RECEIVEBILLENTRY";
                    isEntryCurrency = true;
                    // Only receipt bills join their entry table as T5, so the customer column is
                    // read from T5 instead of t2.
                    custJoinSql = string.Format(" Left join {0} as T5 on T2.FID=T5.FID", entryTable);
                    break;
                case "CRM_CONTRACT":
                    tabel = "T_CRM_CONTRACT";
                    entryTable = "T_CRM_CONTRACTENTRY";
                    fineTable = "T_CRM_CONTRACTFIN";
                    break;
                case "SAL_RETURNSTOCK":
                    tabel = "T_SAL_RETURNSTOCK";
                    entryTable = "T_SAL_RETURNSTOCKENTRY";
                    fineTable = "T_SAL_RETURNSTOCKFIN";
                    break;
                case "SAL_SALEORDER":
                    tabel = "T_SAL_ORDER";
                    entryTable = "T_SAL_ORDERENTRY";
                    fineTable = "T_SAL_ORDERFIN";
                    break;
                case "SAL_DELIVERYNOTICE":
                    tabel = "T_SAL_DELIVERYNOTICE";
                    entryTable = "T_SAL_DELIVERYNOTICEENTRY";
                    fineTable = "T_SAL_DELIVERYNOTICEFIN";
                    break;
                case "CP_SALEORDER":
                    tabel = "T_CP_SALEORDER";
                    entryTable = "T_CP_SALEORDERENTRY_O";
                    fineTable = "T_CP_SALEORDERENTRY";
                    break;
                default:
                    // For any other form, the tables come from its metadata. SingleOrDefault
                    // throws if more than one entity has EntityType 0, and finding none leaves
                    // tabel empty. If the FCURRENCYID field lives in the header table, the
                    // currency is read from t2.
                    var metaDataSrv = Kingdee.BOS.Contracts.ServiceFactory.GetMetaDataService(context);
                    var form = (Kingdee.BOS.Core.Metadata.FormMetadata)metaDataSrv.Load(context, settingObj["FBILLFORMID"].ToString(), true);
                    var fillField = form.BusinessInfo.GetField("FCURRENCYID");
                    var headerEntity = form.BusinessInfo.Entrys.SingleOrDefault(n => n.EntityType == 0);
                    if (headerEntity != null) tabel = headerEntity.TableName;
                    if (fillField != null)
                    {
                        fineTable = fillField.Entity.TableName;
                        if (fineTable.EqualsIgnoreCase(tabel))
                        {
                            isEntryCurrency = true;
                        }
                    }
                    // FENTRYKEY must name an entity of this form, because its TableName is read
                    // without a null check.
                    var entry = form.BusinessInfo.GetEntity(settingObj["FENTRYKEY"].ToString());
                    entryTable = entry.TableName;
                    break;
            }
            // {1} becomes the form ID as a literal and {0} the setting's date column. Both the
            // clean-date and the bill-date bounds are inclusive and are bound later as parameters.
            var whereStr = string.Format(@" WHERE T.FBILLFORMID='{1}' AND T.FCLEANDATE>=@CLEANSTARTDATE AND T.FCLEANDATE<=@CLEANENDDATE AND T2.{0}>=@BILLDATESTART AND  T2.{0}<=@BILLDATEEND", settingObj["FDATE"], settingObj["FBILLFORMID"]);
            // 单据编号
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billNoStart))
            {
                // Bill-number bounds compare strings, and each clause is added under the same
                // non-blank test the caller uses when adding @BILLNOSTART and @BILLNOEND.
                whereStr += string.Format(" AND T2.{0}>=@BILLNOSTART", settingObj["FBILLNO"]);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billNoEnd))
            {
                whereStr += string.Format(" AND T2.{0}<=@BILLNOEND", settingObj["FBILLNO"]);
            }
            // 组织
            if (null != orgs && orgs.Count > 0 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(settingObj["FORGID"].ToString()))
            {
                var sOrgs = ToSqlIdList(orgs);
                whereStr += string.Format(" AND T2.{0} in({1})", settingObj["FORGID"], sOrgs);
            }

            // T is the archive table and T2 the bill header joined on FBILLID. A setting column
            // that is blank becomes a null literal in its output slot.
            var sql = @"SELECT DISTINCT T2.FID,T.FCLEANDATE,{0} AS FBillNo,{1} AS FOrgId,T.FBILLFORMID as FBillName,{2} AS BILLDATE,T.FBILLCREDITAMOUNT AS FBillAmount,t3.FAMOUNTDIGITS,{5} AS FCUSTOMERID,{8} as FCurrency,t.FENTRYID FROM T_CRE_CLEANCREUSEBILLINFO AS T
                    LEFT JOIN {4} T2 ON T.FBILLID=T2.FID {7} left join T_BD_CURRENCY t3 on t3.FCURRENCYID={6} {9} {10}";

            // For SAL_OUTSTOCK, isEntryCurrency is false, so the currency slots become
            // t4.<currency column> and T_SAL_OUTSTOCKFIN is joined as t4 on t2.FID. For
            // AR_RECEIVABLE they become t2.<currency column> with no t4 join.
            sql = string.Format(sql, ObjectUtils.IsNullOrEmptyOrWhiteSpace(settingObj["FBILLNO"].ToString()) ? "null"
                                     : string.Format("t2.{0}", settingObj["FBILLNO"]),
                                   ObjectUtils.IsNullOrEmptyOrWhiteSpace(settingObj["FORGID"].ToString()) ? "null"
                                   : string.Format("t2.{0}", settingObj["FORGID"]),
                                   ObjectUtils.IsNullOrEmptyOrWhiteSpace(settingObj["FDATE"].ToString()) ? "null"
                                   : string.Format("t2.{0}", settingObj["FDATE"]),
                                   entryTable,
                                   tabel,
                                   ObjectUtils.IsNullOrEmptyOrWhiteSpace(settingObj["FCUSTID"].ToString()) ? "null" : string.Format(ObjectUtils.IsNullOrEmptyOrWhiteSpace(custJoinSql) ? "t2.{0}" : "T5.{0}", settingObj["FCUSTID"]),
                                   string.Format("{0}.{1}", isEntryCurrency ? "t2" : "t4", settingObj["FCURRENCYID"]),
                                   isEntryCurrency ? string.Empty : string.Format(" left join {0} as t4 on t2.FID=t4.FID ", fineTable),
                                   string.Format("{0}.{1}", isEntryCurrency ? "t2" : "t4", settingObj["FCURRENCYID"]),
                                   custJoinSql, whereStr);

            // The inner DISTINCT keeps t.FENTRYID, so archive entries with otherwise equal values
            // stay separate. The outer query drops FENTRYID and sums FBillAmount, giving one row
            // per bill with the total of its entries, e.g. entries of 30 and 70 yield 100.
            sql = "select FID,FCLEANDATE,FBillNo,FOrgId,FBillName,BILLDATE,sum(FBillAmount) as FBillAmount,FAMOUNTDIGITS,FCUSTOMERID, FCurrency from (" + sql + ") as c group by FID,FCLEANDATE,FBillNo,FOrgId,FBillName,BILLDATE,FAMOUNTDIGITS,FCUSTOMERID, FCurrency";
            return sql;
        }

        /// <summary>
        /// 获取指定日期段内的信控用信存档数据（结合清理单据标签中的设置进行取数）
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="billFormIds">业务对象ID集合</param>
        /// <param name="clearDateStart">清理日期START</param>
        /// <param name="clearDateEnd">清理日期END</param>
        /// <param name="billDateStart">单据日期START</param>
        /// <param name="billDateEnd">单据日期END</param>
        /// <param name="billNoStart">单据号码START</param>
        /// <param name="billNoEnd">单据号码END</param>
        /// <param name="orgs">组织</param>
        public DynamicObjectCollection GetCreditUserCleanData(Context context, List<string> billFormIds, DateTime clearDateStart, DateTime clearDateEnd, DateTime billDateStart, DateTime billDateEnd, string billNoStart, string billNoEnd, List<string> orgs)
        {
            DynamicObjectCollection settingObjs = GetCreditSettingByBillFormId(context, billFormIds);
            string sql = string.Empty;
           
            foreach (DynamicObject settingObj in settingObjs)
            {
                // Every fragment is prefixed with UNION ALL, and the leading one is stripped
                // below.
                sql += " UNION ALL ";
                sql += BuildCreditUserCleanSqlStr(context, settingObj, billNoStart, billNoEnd, orgs);
            }            

            // With no setting rows nothing is queried, and the empty settings collection itself is
            // returned.
            if (string.IsNullOrEmpty(sql))
            {
                return settingObjs;
            }
            // TrimStart removes any leading characters from the set of space, U, N, I, O, A and L,
            // not the phrase. This only works because each fragment begins with lowercase
            // "select", which is not in that set.
            sql = sql.TrimStart(" UNION ALL ".ToCharArray());

            // The ORDER BY applies to the whole union and uses the outer column aliases BILLDATE
            // and FOrgId.
            string orderByStr = " ORDER BY BILLDATE  DESC,FOrgId";

            sql += orderByStr;

            // These four parameters are shared by every fragment, since each fragment's WHERE
            // clause refers to the same names.
            var prams = new List<SqlParam>();
            prams.Add(new SqlParam("@CLEANSTARTDATE", KDDbType.DateTime, clearDateStart));
            prams.Add(new SqlParam("@CLEANENDDATE", KDDbType.DateTime, clearDateEnd));
            prams.Add(new SqlParam("@BILLDATESTART", KDDbType.DateTime, billDateStart));
            prams.Add(new SqlParam("@BILLDATEEND", KDDbType.DateTime, billDateEnd));

            // Added only under the same non-blank test the builder uses, so the parameter list
            // always matches the placeholders in the text.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billNoStart))
            {
                prams.Add(new SqlParam("@BILLNOSTART", KDDbType.String, billNoStart));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billNoEnd))
            {
                prams.Add(new SqlParam("@BILLNOEND", KDDbType.String, billNoEnd));
            }

            return Kingdee.BOS.App.Data.DBUtils.ExecuteDynamicObject(context, sql, null, null, CommandType.Text, prams.ToArray());
        }

        public void AnalyzeOracleTable(Context ctx, string tableName)
        {
            // Other database types do nothing.
            if (ctx.DatabaseType == DatabaseType.Oracle || ctx.DatabaseType == DatabaseType.Oracle9 || ctx.DatabaseType == DatabaseType.Oracle10)
            {
                try
                {
                    // Single quotes in the name are doubled so it stays one literal. A null name
                    // formats as an empty literal.
                    string oraclecmd = string.Format("/*dialect*/ BEGIN P_bas_analyzetab('{0}'); END;", tableName == null ? null : tableName.Replace("'", "''"));
                    DBUtils.Execute(ctx, oraclecmd);
                }
                catch (Exception ex)
                {
                    // Failures are logged under "CRE" and swallowed, so the caller carries on
                    // whether or not the procedure ran.
                    Logger.Error("CRE", ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// 根据用户输入的条件满足的存档数据 将这些用信存档相关的数据带出来
        /// </summary>
        private DynamicObject GetCREArchiveData(Context ctx, long orgId, long deptId, long custId, long salerId, long salegroupId, string objectType, string objectNumber)
        {
            // All seven conditions are equality tests. An ID of 0 from the lookups below therefore
            // matches only archives whose column stores 0. The object is matched by its FNUMBER
            // through the item view.
            string sql = @"SELECT T2.FENTRYID,T2.FCHECKRULEID,T2.FCURRENCYID FROM T_CRE_CUSTARCHIVES T1 
JOIN T_CRE_CUSTARCHIVESENTRY T2 ON T1.FID = T2.FID
JOIN V_CRE_ITEMCLASSDOC T3 ON T2.FOBJECTID = T3.FITEMID
WHERE  T1.FORGID=@orgId AND T1.FDEPTID=@deptId  AND T1.FCUSTOMERID=@customerId  AND T1.FOBJECTTYPE = @objectType AND T3.FNUMBER = @objectNumber 
    AND  T1.FSALERID=@salerId  AND T1.FSALEGROUPID=@salegroupId ";
            SqlParam[] para = new SqlParam[] { new SqlParam("@orgId", KDDbType.Int64, orgId), new SqlParam("@deptId", KDDbType.Int64, deptId), new SqlParam("@customerId", KDDbType.Int64, custId)
                                , new SqlParam("@objectType", KDDbType.String, objectType), new SqlParam("@objectNumber", KDDbType.String, objectNumber)
                                , new SqlParam("@salerId", KDDbType.Int64, salerId), new SqlParam("@salegroupId", KDDbType.Int64, salegroupId)
                             };

            // Returns null when nothing matches. Without an ORDER BY, the database decides which
            // row comes first when several match.
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, para).FirstOrDefault();
        }

        /// <summary>
        /// 获取组织内码
        /// </summary>
        private long GetOrgIdByNumber(Context ctx, string porgNumber)
        {
            // A blank number returns 0 without touching the database.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(porgNumber))
                return 0;

            string strSql = @"SELECT FORGID FROM T_ORG_ORGANIZATIONS WHERE FNUMBER = @fnumber ";
            SqlParam[] para = new SqlParam[] { new SqlParam("@fnumber", KDDbType.String, porgNumber) };
            // ExecuteScalar is given 0L as its default value.
            return DBUtils.ExecuteScalar(ctx, strSql, 0L, para);
        }

        /// <summary>
        /// 获取客户MasterID
        /// </summary>
        private long GetCustomerMasterIdByNumber(Context ctx, string pcustNumber)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pcustNumber))
                return 0;

            string strSql = @"SELECT FMASTERID FROM T_BD_CUSTOMER WHERE FNUMBER = @fnumber ";
            SqlParam[] para = new SqlParam[] { new SqlParam("@fnumber", KDDbType.String, pcustNumber) };
            return DBUtils.ExecuteScalar(ctx, strSql, 0L, para);
        }

        /// <summary>
        /// 获取部门内码
        /// </summary>
        private long GetDeptMasterIdByNumber(Context ctx, string pdeptNumber)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pdeptNumber))
                return 0;

            string strSql = @"SELECT FMASTERID FROM T_BD_DEPARTMENT WHERE FNUMBER = @fnumber ";
            SqlParam[] para = new SqlParam[] { new SqlParam("@fnumber", KDDbType.String, pdeptNumber) };
            return DBUtils.ExecuteScalar(ctx, strSql, 0L, para);
        }

        /// <summary>
        /// 获取销售员内码
        /// </summary>
        private long GetSalerIdByNumber(Context ctx, string psalerNumber)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(psalerNumber))
                return 0;

            // Only operator entries of type 'XSY' are searched.
            string strSql = @"SELECT FENTRYID FROM T_BD_OPERATORENTRY WHERE FOPERATORTYPE = 'XSY' AND FNUMBER =  @fnumber ";
            SqlParam[] para = new SqlParam[] { new SqlParam("@fnumber", KDDbType.String, psalerNumber) };
            return DBUtils.ExecuteScalar(ctx, strSql, 0L, para);
        }

        /// <summary>
        /// 获取销售员组内码
        /// </summary>
        private long GetSaleGroupIdByNumber(Context ctx, string psalegroupNumber)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(psalegroupNumber))
                return 0;

            // Only operator group entries of type 'XSZ' are searched.
            string strSql = @"SELECT FENTRYID FROM T_BD_OPERATORGROUPENTRY WHERE FOPERATORGROUPTYPE = 'XSZ' AND FNUMBER =  @fnumber ";
            SqlParam[] para = new SqlParam[] { new SqlParam("@fnumber", KDDbType.String, psalegroupNumber) };
            return DBUtils.ExecuteScalar(ctx, strSql, 0L, para);
        }

    }
}
