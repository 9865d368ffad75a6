/*
 * Runs the pre-close checks for inventory period closing, one set-based SQL statement per check,
 * against a temp table of organization ids (or stock/owner org pairs). Every check writes into the
 * shared ret list: when an organization fails, its matching StockOrgOperateResult gets
 * OperateSuccess set to false and an error added. The two bill checks work as a pair.
 * CheckBillForInvAcctClose reads the per-form field mappings from the update-stock settings.
 * CheckBillDraftByObjectID uses such mappings to look for draft bills, and only for organizations
 * that have passed the earlier checks.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockCloseService : IxbeNo.SCM.Contracts.IStockCloseService
    {

        /// <summary>
        /// 检查库存组织期初建账状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        /// <param name="ret"></param>
        private void CheckStockOrgInitOpenStatus(Context ctx, string tmpTableName, int tmpDataCount, List<IxbeNo.Core.SCM.STK.StockOrgOperateResult> ret)
        {
            // Finds organizations in the temp table that have no STK system-profile row whose
            // IsInvEndInitial value is '1'.
            StringBuilder sb = new StringBuilder();
            // The cardinality hint passes tmpDataCount as the row estimate for the temp table, so
            // the optimizer need not guess its size.
            sb.AppendFormat("SELECT /*+ cardinality(T1 {0})*/ T1.FORGID FROM {1} T1 LEFT JOIN {2} T2 ON t1.FORGID = T2.FORGID\n",
                tmpDataCount, tmpTableName, "T_BAS_SYSTEMPROFILE");
            // These filters belong in the ON clause and not in WHERE, so that the outer join keeps
            // every temp row. An organization whose profile row exists but has another value still
            // gets a null T2 and is reported.
            sb.AppendLine("   AND T2.FCATEGORY = 'STK' AND T2.FACCOUNTBOOKID = 0 AND T2.FKEY = 'IsInvEndInitial' AND T2.FValue = '1'");
            // Keeps only temp rows with no matching profile row; it works as an anti-join.
            sb.AppendLine(" WHERE T2.FORGID IS NULL");

            // The whole result is loaded into memory. The list is at most the organizations passed
            // in.
            DataTable dt = DBUtils.ExecuteDataSet(ctx, sb.ToString()).Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                //根据库存组织标识查询
                IxbeNo.Core.SCM.STK.StockOrgOperateResult res = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(dr["FORGID"]));
                // Rows whose organization has no entry in ret are ignored, not added.
                if (res != null)
                {
                    // A failure only adds to an existing result, so one organization can pile up
                    // errors from several checks in a run.
                    res.OperateSuccess = false;
                    //由于库存还未结束初始化！
                    res.ErrInfo.Add(new OperateErrorInfo()
                    {
                        ErrType = 4,
                        ErrObjType = "",
                        ErrObjKeyField = "",
                        ErrObjKeyID = "",
                        ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}还未结束初始化！",
                                "004001030000514", SubSystemType.SCM), res.StockOrgNumber, res.StockOrgName)
                    });
                }
            }
        }

        /// <summary>
        /// 获取库存组织最大关账日期
        /// 性能优化：修改为在一条SQL中更新临时表上的FCLOSEDATE
        /// 上层保证：
        ///          ①库存组织不会超过1000
        ///          ②库存组织已经去重
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tableName"></param>
        /// <param name="ret"></param>
        private void GetStockOrgInvMaxCloseDate(Context ctx, string tmpTableName, string tableName, List<IxbeNo.Core.SCM.STK.StockOrgOperateResult> ret)
        {
            //把数据插入临时表
            #region 1.插入临时表
            string insertSql = string.Format("INSERT INTO {0}(FORGID) SELECT FORGID FROM {1};", tableName, tmpTableName);
            // rows is the number of organizations copied. It is used below as the cardinality hint
            // for the MERGE.
            int rows = DBUtils.Execute(ctx, insertSql);
            #endregion

            #region 2.创建临时表索引
            // Indexes FORGID on the session temp table so that the join and ON clause in the MERGE
            // can look up by organization.
            insertSql = string.Format("CREATE INDEX IDX_TM_STK_STKCLOSEDATE ON {0} (FORGID) ", tableName);
            // The index has to exist before the MERGE, because the MERGE joins the table back to
            // itself on FORGID.
            DBUtils.CreateSessionTemplateTableIndex(ctx, insertSql);
            #endregion
            #region 3.更新临时表数据
            // For each organization, takes the latest STK close date from T_STK_CLOSEPROFILE and
            // writes it into the temp table. With two close rows for one org, MAX keeps the later
            // one. Orgs with no close rows are not matched and keep their FCLOSEDATE unchanged.
            insertSql = string.Format(@"MERGE /*+ cardinality(T1 {0})*/ INTO {1} T1 
USING (SELECT /*+ cardinality(T3 {0})*/ MAX(T2.FCLOSEDATE) AS FCLOSEDATE, T2.FORGID FROM T_STK_CLOSEPROFILE T2 INNER JOIN {1} T3 
          ON T2.FORGID = T3.FORGID WHERE T2.FCATEGORY = 'STK' GROUP BY T2.FORGID) T11
ON (T1.FORGID = T11.FORGID)
WHEN MATCHED THEN UPDATE
SET T1.FCLOSEDATE = T11.FCLOSEDATE", rows, tableName);
            // Runs with no parameters, because both table names are formatted straight into the
            // text.
            DBUtils.Execute(ctx, insertSql);
            #endregion
        }

        /// <summary>
        /// 检查本期关账日期是否大于上期关账日期
        /// 性能优化，修改为一条数据库SQL查询检查本期关账日期比上期关账日期小的库存组织。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="closeDate">关账日期</param>
        /// <param name="stockOrgIds">库存组织</param>
        /// <param name="ret"></param>
        private void CheckStockOrgInvAcctCloseDate(Context ctx, string tmpTableName, int tmpDataCount, DateTime closeDate, List<long> stockOrgIds, List<IxbeNo.Core.SCM.STK.StockOrgOperateResult> ret)
        {
            // The same builder is used for two statements in turn and is cleared between them.
            StringBuilder sbSql = new StringBuilder();

            // Issues an UPDATE on the STK rows of T_STK_CLOSEPROFILE for organizations in the temp
            // table, before the comparison query reads that table.
            sbSql.AppendFormat("UPDATE {0} SET (FORGID) = (SELECT T2.FORGID FROM {1} T2 WHERE {0}.FCATEGORY = 'STK' AND {0}.FORGID = T2.FORGID) WHERE {0}.FCATEGORY = 'STK' AND EXISTS (SELECT 1 FROM {1} T3 WHERE T3.FORGID = {0}.FORGID)\n",
                "T_STK_CLOSEPROFILE", tmpTableName);
            DBUtils.ExecuteWithTime(ctx, sbSql.ToString(), null, 120);
            // Clears the builder so the SELECT below does not pick up the UPDATE text.
            sbSql.Clear();

            // Selects temp organizations whose latest STK close date is on or after the new close
            // date. These are the ones that fail.
            sbSql.AppendFormat(" SELECT /*+ cardinality(T1 {0})*/ T1.FORGID ", tmpDataCount);
            sbSql.AppendFormat(" FROM {0} T1 INNER JOIN (", tmpTableName);
            sbSql.AppendFormat("     SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE from {0} WHERE FCATEGORY = 'STK' GROUP BY FORGID) T2", "T_STK_CLOSEPROFILE");
            // Uses >= so that a close date equal to the previous one also fails. For example,
            // latest close day 31 and new close day 31 gives 31 >= 31, so the org is reported.
            sbSql.AppendLine("  ON T1.FORGID = T2.FORGID WHERE T2.FCloseDate >= @CurCloseDate ");

            // The new close date goes in as a parameter and is not formatted into the SQL.
            SqlParam p1 = new SqlParam("@CurCloseDate", DbType.DateTime, closeDate);

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sbSql.ToString(), p1))
            {
                while (reader.Read())
                {
                    // Reads the organization id by position, because the query returns only
                    // FORGID.
                    IxbeNo.Core.SCM.STK.StockOrgOperateResult res = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader[0]));
                    // Ids with no matching result in ret are skipped.
                    if (res != null)
                    {
                        //如果有这样的库存组织 则操作失败
                        res.OperateSuccess = false;

                        res.ErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrType = 3,
                            ErrObjType = "",
                            ErrObjKeyField = "",
                            ErrObjKeyID = "",
                            ErrMsg = string.Format(ResManager.LoadKDString("库存组织{0}{1}当前设置的关账日期小于或等于上期关账日期。",
                            "004001030000520", SubSystemType.SCM), res.StockOrgNumber, res.StockOrgName)
                        });
                    }
                }
                // The reader is closed inside the using block; disposal then follows when the
                // block ends.
                reader.Close();
            }
        }

        /// <summary>
        /// 检查零售未日结单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="tmpDataCount"></param>
        /// <param name="closeDate"></param>
        /// <param name="ret"></param>
        /// <param name="callByOwner">标志位：true,支持多货主后调用统一的方法；false,兼容之前版本，调用原先模块内部的方法。</param>
        private void CheckNoSettleRetailBill(Context ctx, string tmpTableName, int tmpDataCount, DateTime closeDate, List<IxbeNo.Core.SCM.STK.StockOrgOperateResult> ret,
            bool callByOwner = false)
        {
            // These defaults are for owner mode. The temp table has stock and owner org columns,
            // and the organization is joined by stock org.
            string strColumnField = "T0.FOWNERORGID, T0.FSTOCKORGID";
            string strRetailOrgField = "T1.FSALORGID = T0.FSTOCKORGID";
            string strJoinField = "T0.FSTOCKORGID = T1.FORGID";
            // The message is picked together with the fields, so the text always names the same
            // kind of organization that the query returns.
            string keyErrorMsg = ResManager.LoadKDString("货主组织{0}{1}存在未日结的零售单！", "004001000022857", SubSystemType.SCM);
            // In the older single-organization mode, the temp table holds only FORGID. All three
            // SQL fragments and the message change to match.
            if (!callByOwner)
            {
                strColumnField = "T0.FORGID";
                strRetailOrgField = "T1.FSALORGID = T0.FORGID";
                strJoinField = "T0.FORGID = T1.FORGID";
                keyErrorMsg = ResManager.LoadKDString("库存组织{0}{1}存在未日结的零售单！", "004001000022858", SubSystemType.SCM);
            }
            // Inside EXISTS, the aliases T1 and T2 are redefined as the retail header and retail
            // entry. So {4} compares the retail header's sales org with the temp table's
            // organization, while the outer T1 and T2 stay the organization tables.
            string strSql = string.Format(@"SELECT /*+ cardinality(T0 {0})*/ {1}, T1.FNUMBER,T2.FNAME 
FROM {2} T0 INNER JOIN T_ORG_ORGANIZATIONS T1 ON {3}
LEFT JOIN T_ORG_ORGANIZATIONS_L T2 ON T1.FORGID = T2.FORGID AND T2.FLOCALEID = @LocaleID
 WHERE EXISTS (SELECT 1 FROM CMK_LS_RETAIL T1 INNER JOIN CMK_LS_RETAILENTRY T2 ON T1.FID = T2.FID 
INNER JOIN CMK_BD_MATERIAL T3 ON T3.FMATERIALID = T2.FMATERIALID                                 
WHERE {4} AND T2.FENTRYISDAYSETTLE = '0' AND T2.FSHOPPEID = 0 AND T3.FCOMTYPEID_CMK <> 3 
                AND T1.FDATE <= @CurCloseDate) ",
                tmpDataCount, strColumnField, tmpTableName, strJoinField, strRetailOrgField);
            // LocaleID picks the name row in the user's language. CurCloseDate limits matches to
            // retail bills dated on or before the close date.
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@LocaleID", KDDbType.Int32, ctx.UserLocale.LCID));
            pars.Add(new SqlParam("@CurCloseDate", KDDbType.Date, closeDate));
            // Returns one row per temp organization that has at least one matching unsettled
            // retail entry. EXISTS stops several bills from producing duplicate rows.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, pars))
            {
                while (reader.Read())
                {
                    // In owner mode, the result is looked up by owner org id. So the StockOrgID
                    // values in ret are compared with owner ids, not stock ids.
                    IxbeNo.Core.SCM.STK.StockOrgOperateResult res = null;
                    if (callByOwner)//多货主需要将库存组织货主二维结果合并返回
                    {
                        res = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader["FOWNERORGID"]));
                    }
                    else //老的模块调用老的方法
                    {
                        res = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(reader["FORGID"]));
                    }
                    // Rows with no matching entry in ret are skipped.
                    if (res != null)
                    {
                        //如果有这样的库存组织 则操作失败
                        res.OperateSuccess = false;

                        //由于{0}~{1}存在未日结的零售单！
                        res.ErrInfo.Add(new OperateErrorInfo()
                        {
                            ErrType = 6,
                            ErrObjType = "",
                            ErrObjKeyField = "",
                            ErrObjKeyID = "",
                            ErrMsg = string.Format(keyErrorMsg, reader["FNUMBER"], reader["FNAME"] is DBNull ? "" : reader["FNAME"])
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 检查传入的单据再已审核情况下的未出库(未收货或未发货)(但流程已走到核算进项暂估或核算销项暂估)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="closeDate"></param>
        /// <param name="usedFormIds"></param>
        /// <param name="ret"></param>
        /// <param name="callByOwner">标志位：true,支持多货主后调用统一的方法；false,兼容之前版本，调用原先模块内部的方法。</param>
        private void CheckBillForInvAcctClose(Context ctx, string tmpTableName, DateTime closeDate, List<string> usedFormIds, List<IxbeNo.Core.SCM.STK.StockOrgOperateResult> ret,
            bool stkBillDraftCheck, bool callByOwner = false)
        {
            // Reads the distinct field mappings (business date, status, stock org, cancel status)
            // that each form registers in T_BAS_UPDATESTOCKSETTING.
            StringBuilder sbSql = new StringBuilder();
            // Owner mode also reads the owner type and owner field keys.
            sbSql.AppendFormat("SELECT DISTINCT FFORMID, FBUSINESSDATE,FDOCUMENTSTATUS,FSTOCKORGID,FCANCELSTATUS {0} ", callByOwner ? ",FOWNERTYPEID,FOWNERID " : "");
            sbSql.AppendFormat(" FROM {0} ", "T_BAS_UPDATESTOCKSETTING");
            // The single-organization mode leaves out STK_InvInit, so opening-balance bills are
            // not compared with the close date here.
            if (!callByOwner)
            {
                //期初库存没必要比较关账时间，只要不是审核、工作流中，都不能结束初始化！
                sbSql.AppendLine(" WHERE FFORMID <> 'STK_InvInit' AND FFORMID IN (SELECT FID FROM T_META_OBJECTTYPE) "); //防止多余的垃圾数据
            }
            else
            {
                //多货主暂时没有考虑多组织期初情况
                sbSql.AppendLine(" WHERE FFORMID IN (SELECT FID FROM T_META_OBJECTTYPE) ");
            }

            // A null or empty usedFormIds adds no form filter, so every registered form is
            // checked.
            if (usedFormIds != null && usedFormIds.Count > 0)
            {
                // Each form id has its single quotes doubled before being put into the IN list,
                // and null ids become empty strings. For example, ids A and B give IN ('A','B').
                sbSql.AppendFormat(" AND FFORMID IN ('{0}') ", string.Join("','", usedFormIds.Select(id => (id ?? "").Replace("'", "''"))));
            }
            List<UpdateStockSetting> upStockSets = new List<UpdateStockSetting>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sbSql.ToString()))
            {
                while (reader.Read())
                {
                    UpdateStockSetting upstock = new UpdateStockSetting();
                    // Null mapping columns become empty strings, so later code can test them with
                    // IsNullOrWhiteSpace.
                    upstock.BusinessDateFieldKey = reader["FBUSINESSDATE"] is DBNull ? "" : reader["FBUSINESSDATE"].ToString();
                    upstock.FormId = reader["FFORMID"].ToString();
                    upstock.StockOrgIdFieldKey = reader["FSTOCKORGID"] is DBNull ? "" : reader["FSTOCKORGID"].ToString();
                    upstock.DocumentStatusFieldKey = reader["FDOCUMENTSTATUS"] is DBNull ? "" : reader["FDOCUMENTSTATUS"].ToString();
                    upstock.CancelStatusFieldKey = reader["FCANCELSTATUS"] is DBNull ? "" : reader["FCANCELSTATUS"].ToString();
                    if (callByOwner)
                    {
                        upstock.OwnerIdFieldKey = reader["FOWNERID"] is DBNull ? "" : reader["FOWNERID"].ToString();
                        upstock.OwnerTypeIdFieldKey = reader["FOWNERTYPEID"] is DBNull ? "" : reader["FOWNERTYPEID"].ToString();
                    }
                    // One setting per distinct row. A form appears again only if it has more than
                    // one distinct mapping.
                    upStockSets.Add(upstock);
                }
                // The reader is closed before the nested check runs, so this connection's reader
                // is finished before further queries start.
                reader.Close();
                // Passes the collected mappings, the mode flag and the draft-check flag on to the
                // status check for each form.
                CheckBillStatusByObjectID(ctx, tmpTableName, closeDate, ret, upStockSets, callByOwner, stkBillDraftCheck);
            }
        }

        /// <summary>
        /// 检查业务单据已暂存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpTableName"></param>
        /// <param name="closeDate"></param>
        /// <param name="ret"></param>
        /// <param name="upStockSets"></param>
        /// <param name="stkBillDraftCheck">库存参数：是否检查单据暂存</param>
        /// <param name="callByOwner">标志位：true,支持多货主后调用统一的方法；false,兼容之前版本，调用原先模块内部的方法。</param>
        private void CheckBillDraftByObjectID(Context ctx, string tmpTableName, DateTime closeDate, List<IxbeNo.Core.SCM.STK.StockOrgOperateResult> ret, List<UpdateStockSetting> upStockSets,
            bool stkBillDraftCheck, bool callByOwner = false)
        {
            // No mappings means no forms to query.
            if (upStockSets == null || upStockSets.Count < 1)
            {
                return;
            }
            // The draft check runs only when the stock parameter turns it on.
            if (!stkBillDraftCheck)
            {
                return;
            }
            // Only organizations that are still successful count. If every org has already failed,
            // no form is queried.
            List<long> stockOrgOk = ret.Where(p => p.OperateSuccess == true).Select(p => p.StockOrgID).ToList();
            if (stockOrgOk == null || stockOrgOk.Count() <= 0)
            {
                //没有一个库存组织操作成功的，不进行立账检查
                return;
            }
            string mainKey = "";
            string orgTypeKey = "";
            string ownerKey = "";
            IMetaDataService serMeta = ServiceHelper.GetService<IMetaDataService>();
            StringBuilder sbFilter = new StringBuilder();
            IQueryService qSer = ServiceHelper.GetService<IQueryService>();
            List<string> retEntryIds = new List<string>();
            // Two message templates: the owner-mode one names the owner org, the other names the
            // stock org. Both add the form's local name and the bill number.
            string tipWord = ResManager.LoadKDString("货主组织{0}{1}存在暂存的{2}{3}。", "004001030032077", SubSystemType.SCM);
            string tipWord2 = ResManager.LoadKDString("库存组织{0}{1}存在暂存的{2}{3}。", "004001030032078", SubSystemType.SCM);
            // One query runs per form mapping. retEntryIds is shared across forms, so each bill
            // key is reported only once.
            foreach (UpdateStockSetting upStock in upStockSets)
            {
                string formId = upStock.FormId;
                if (string.IsNullOrWhiteSpace(formId))
                {
                    continue;
                }


                // In single-organization mode, STK_InvInit mappings are skipped entirely.
                if (callByOwner || !formId.EqualsIgnoreCase("STK_InvInit"))
                {
                    // Loads the form's metadata. Forms with no metadata, or whose element type is
                    // not 100, are skipped.
                    FormMetadata metaData = (FormMetadata)serMeta.Load(ctx, formId, true);
                    if (metaData == null || metaData.BusinessInfo.GetForm().ElementType != 100)
                    {
                        continue;
                    }


                    BusinessInfo businessInfo = metaData.BusinessInfo;
                    // Called before GetBillNoField and GetField below, which look up fields in
                    // this BusinessInfo.
                    businessInfo.GetFieldList();
                    string formIdKey = businessInfo.GetForm().FormIdFieldName;
                    Field billNoF = businessInfo.GetBillNoField();
                    // mainKey is declared outside the loop. When a form has no bill-number field,
                    // it keeps the key set by the previous form.
                    if (billNoF != null)
                    {
                        mainKey = billNoF.Key;
                    }
                    // The form's display name in the user's locale, used in the error text.
                    string localeName = ((Element)businessInfo.GetForm()).Name.ToString(new System.Globalization.CultureInfo(ctx.UserLocale.LCID));
                    string stockOrgKey = upStock.StockOrgIdFieldKey;
                    string boKey = upStock.BusinessDateFieldKey;
                    string docu = upStock.DocumentStatusFieldKey;
                    string cancelKey = upStock.CancelStatusFieldKey;
                    // Selects the bill number, FID and stock org (and owner in owner mode). The
                    // bill key and the result lookup below use these fields.
                    List<SelectorItemInfo> selfItems = new List<SelectorItemInfo>();
                    selfItems.Add(new SelectorItemInfo(mainKey));
                    selfItems.Add(new SelectorItemInfo("FID"));
                    selfItems.Add(new SelectorItemInfo(stockOrgKey));
                    if (callByOwner)
                    {
                        orgTypeKey = upStock.OwnerTypeIdFieldKey;
                        ownerKey = upStock.OwnerIdFieldKey;
                        selfItems.Add(new SelectorItemInfo(ownerKey));
                    }
                    sbFilter.Clear();

                    // For STK_InvInit, only the document status is filtered, with no date limit.
                    // Other forms must also be dated on or before the close date.
                    if (formId.EqualsIgnoreCase("STK_InvInit"))
                    {
                        sbFilter.AppendFormat(" {0} = 'Z' ", docu);
                    }
                    else
                    {
                        sbFilter.AppendFormat(" {0} <= @CloseDate ", boKey);
                        sbFilter.AppendFormat(" AND {0} = 'Z' AND {0} <> 'C' ", docu);
                    }


                    // The cancel-status filter is added only when the mapping names a field that
                    // exists in this form's metadata. That rules out bills whose cancel status is
                    // 'B'.
                    if (!string.IsNullOrWhiteSpace(cancelKey))
                    {
                        Field fCancelStatus = businessInfo.GetField(cancelKey);
                        if (fCancelStatus != null)
                        {
                            //作废状态不能等于作废
                            sbFilter.AppendFormat(" AND {0} <> 'B' \n", cancelKey);
                        }
                    }

                    // When the form has a form-id field, rows are limited to this form id, with
                    // single quotes doubled.
                    if (!string.IsNullOrWhiteSpace(formIdKey))
                    {
                        sbFilter.AppendFormat(" AND {0} = '{1}' \n", formIdKey, formId.Replace("'", "''"));
                    }
                    // Ties the query to the temp table. Owner mode matches both stock and owner
                    // org, with owner type 'BD_OwnerOrg'. The other mode matches FORGID only.
                    if (callByOwner)
                    {
                        if (formId.EqualsIgnoreCase("STK_InvInit"))
                        {
                            sbFilter.AppendFormat(" AND {0} ='BD_OwnerOrg' ", orgTypeKey);
                            sbFilter.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} MP ", tmpTableName);
                            sbFilter.AppendFormat(" WHERE {0} = MP.FSTOCKORGID AND {1} = MP.FOWNERORGID )", stockOrgKey, ownerKey);
                        }
                        else
                        {
                            sbFilter.AppendFormat(" AND {0} ='BD_OwnerOrg' ", orgTypeKey); //多货主关账不能改成STK_Storage,业务上是错误的！
                            sbFilter.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} MP ", tmpTableName);
                            // Non-opening bills must also be dated after the temp row's
                            // FSTARTDATE. With the earlier condition, that gives a window from
                            // FSTARTDATE (not included) to the close date (included).
                            sbFilter.AppendFormat(" WHERE {0} > MP.FSTARTDATE  AND {1} = MP.FSTOCKORGID AND {2} = MP.FOWNERORGID )", boKey, stockOrgKey, ownerKey);
                        }
                    }
                    else
                    {
                        if (formId.EqualsIgnoreCase("STK_InvInit"))
                        {
                            sbFilter.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} MP", tmpTableName);
                            sbFilter.AppendFormat("  WHERE {0} = MP.FORGID )", stockOrgKey);
                        }
                        else
                        {
                            sbFilter.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} MP", tmpTableName);
                            // The same date window in single-organization mode, matching the temp
                            // table by FORGID.
                            sbFilter.AppendFormat("  WHERE {0} = MP.FORGID AND {1} > MP.FSTARTDATE )", stockOrgKey, boKey);

                        }
                    }
                    // The filter uses field keys, and the query service turns them into columns
                    // for this form.
                    QueryBuilderParemeter param = new QueryBuilderParemeter()
                    {
                        FormId = formId,
                        SelectItems = selfItems,
                        FilterClauseWihtKey = sbFilter.ToString()
                    };
                    List<SqlParam> paramList = new List<SqlParam>();
                    // Binds the @CloseDate used in the date filter. For STK_InvInit the text does
                    // not use it.
                    paramList.Add(new SqlParam("@CloseDate", DbType.DateTime, closeDate));
                    qSer = ServiceHelper.GetService<IQueryService>();
                    DynamicObjectCollection retEntity = qSer.GetDynamicObjectCollection(ctx, param, paramList);
                    if (retEntity != null && retEntity.Count > 0)
                    {

                        foreach (DynamicObject obj in retEntity)
                        {

                            // Builds a key from form id, bill number, stock org and (in owner
                            // mode) owner. For example, X, B01, 100 and 200 give X_B01_100_200. A
                            // bill with several rows therefore produces one error.
                            string curBillKey = formId + "_" + obj[mainKey].ToString() + "_" + obj[stockOrgKey].ToString()
                                + (callByOwner ? "_" + obj[ownerKey].ToString() : "");
                            if (!retEntryIds.Contains(curBillKey))
                            {
                                retEntryIds.Add(curBillKey);
                                // Owner mode matches the result by owner id, the other mode by
                                // stock org id.
                                IxbeNo.Core.SCM.STK.StockOrgOperateResult res = ret.FirstOrDefault(p => p.StockOrgID == Convert.ToInt64(obj[callByOwner ? ownerKey : stockOrgKey]));
                                if (res != null)
                                {
                                    //如果有这样的库存组织 则操作失败
                                    res.OperateSuccess = false;

                                    // Fills the template with the org number, org name, form's
                                    // local name and bill number.
                                    string sqlRes = String.Format(callByOwner ? tipWord : tipWord2,
                                        res.StockOrgNumber, res.StockOrgName, localeName, obj[mainKey]);
                                    //收集错误信息要支持BOS解析提示显示
                                    if (res.StkBillDraftErrInfo == null)
                                    {
                                        res.StkBillDraftErrInfo = new List<OperateErrorInfo>();
                                    }
                                    // Draft errors go into StkBillDraftErrInfo, not ErrInfo. The
                                    // list is created on first use.
                                    res.StkBillDraftErrInfo.Add(new OperateErrorInfo()
                                    {
                                        ErrType = 200,
                                        ErrObjType = "",
                                        ErrObjKeyField = "",
                                        ErrObjKeyID = "",
                                        ErrMsg = sqlRes
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
