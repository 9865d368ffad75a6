/*
 * Reads and writes each organization's stock start date, the T_BAS_SYSTEMPROFILE rows with
 * category 'STK' and key 'STARTSTOCKDATE', and tests whether organizations already hold inventory
 * or stock-updating bills. The readers put organization IDs straight into the SQL text. They
 * return a single value, a dictionary keyed by org ID as text, or lists of org IDs. Writes go
 * either through InsertSystemProfile, which checks whether a row exists and then updates or
 * inserts, or through UpdateOrgStartDate, which bulk-loads a session temporary table and merges
 * it. ExistStockBillOrg reads the update-stock settings and asks BuildStockBillDataSql for one
 * counting query per bill form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 启用日期
    /// </summary>
    public class StartStockService : IStartStockService
    {
        /// <summary>
        /// 取系统启用日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="OrgId"></param>
        /// <returns></returns>
        public object GetUpdateStockDate(Context ctx, long OrgId)
        {
            // Stays null when no row exists. Otherwise it holds the value as a string, even an
            // empty one, which is why InsertSystemProfile treats any non-null result as "row
            // exists".
            object objValue = null;
            string strSqlSel = string.Format("SELECT FVALUE,FKEY FROM {0} WHERE FCATEGORY='STK'  AND  FORGID={1} AND  FKEY='STARTSTOCKDATE'", "T_BAS_SYSTEMPROFILE", OrgId);

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSqlSel))
            {
                // If several rows match, the last one read wins.
                while (reader.Read())
                {
                    objValue = Convert.ToString(reader["FVALUE"]);
                }
            }
            return objValue;
        }

        /// <summary>
        /// 取业务组织启用日期
        /// </summary>
        public object GetUpdateStockDate(Context ctx, Dictionary<long, DateTime> dctOrg)
        {
            // Only the dictionary keys are used; the dates are ignored.
            object objValue = null;

            List<long> orgIdLst = new List<long>();
            foreach (var item in dctOrg.Keys)
            {
                orgIdLst.Add(item);
            }
            List<long> orgID = orgIdLst.Distinct().ToList();
            string strSqlSel = string.Format("SELECT FVALUE,FKEY FROM {0} WHERE FCATEGORY='STK'  AND  FORGID in ({1}) AND  FKEY='STARTSTOCKDATE'", "T_BAS_SYSTEMPROFILE", string.Join(",", orgID));

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSqlSel))
            {
                while (reader.Read())
                {
                    // One value is returned for all the requested organizations, the last row
                    // read, so the result does not say which organization it belongs to.
                    objValue = Convert.ToString(reader["FVALUE"]);
                }
            }
            return objValue;
        }

        /// <summary>
        /// 批量取业务组织启用日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="OrgIdList">业务组织ID列表</param>
        /// <returns>返回组织启用日期Dictionary，其中Key为业务组织ID，Value为启用日期字符串</returns>
        public Dictionary<string, object> GetBatchStockDate(Context ctx, List<long> OrgIdList)
        {
            // Null or empty input gives null, not an empty dictionary.
            if (OrgIdList == null || OrgIdList.Count() < 1)
            {
                return null;
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            List<long> orgID = OrgIdList.Distinct().ToList();
            string strSqlSel = string.Format("SELECT FVALUE,FORGID FROM {0} WHERE FCATEGORY='STK'  AND  FORGID in ({1}) AND  FKEY='STARTSTOCKDATE'", "T_BAS_SYSTEMPROFILE", string.Join(",", orgID));

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSqlSel))
            {
                while (reader.Read())
                {
                    // Dictionary.Add throws if two rows share a FORGID, so each org is expected to
                    // have at most one setting row.
                    dic.Add(Convert.ToString(reader["FORGID"]), Convert.ToString(reader["FVALUE"]));
                }
            }

            return dic;
        }

        /// <summary>
        /// 取全部业务组织启用日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>返回组织启用日期Dictionary，其中Key为业务组织ID，Value为启用日期字符串</returns>
        public Dictionary<string, object> GetAllStockDate(Context ctx)
        {
            // Covers every organization that has a start-date row, with no filter by org.
            Dictionary<string, object> dic = new Dictionary<string, object>();

            string strSqlSel = string.Format("SELECT FVALUE,FORGID FROM {0} WHERE FCATEGORY='STK'   AND  FKEY='STARTSTOCKDATE'", "T_BAS_SYSTEMPROFILE");

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSqlSel))
            {
                while (reader.Read())
                {
                    dic.Add(Convert.ToString(reader["FORGID"]), Convert.ToString(reader["FVALUE"]));
                }
            }
            return dic;
        }

        /// <summary>
        /// 仅取全部业务组织启用日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>返回组织启用日期List<long>，省略启用日期取值</returns>
        public List<long> GetAllStockDateLst(Context ctx)
        {
            List<long> ids = new List<long>();

            string strSqlSel = string.Format("SELECT FORGID FROM {0} WHERE FCATEGORY='STK'   AND  FKEY='STARTSTOCKDATE'", "T_BAS_SYSTEMPROFILE");

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSqlSel))
            {
                while (reader.Read())
                {
                    // The ID is converted through Int32 before being widened to long, so a FORGID
                    // outside the Int32 range makes Convert.ToInt32 throw.
                    ids.Add(Convert.ToInt32(reader["FORGID"]));
                }
            }
            return ids;
        }

        /// <summary>
        /// 批量取业务组织启用日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgIdList">业务组织ID列表</param>
        /// <returns>返回仍未设置启用日期的组织ID</returns>
        public List<long> GetBatchStockDateOrgIdlist(Context ctx, List<long> orgIdList)
        {
            // Null or empty input gives null.
            if (orgIdList == null || orgIdList.Count() < 1)
            {
                return null;
            }
            // The distinct copy is used only to build the SQL; the removals below act on the
            // caller's own list, which is also what is returned.
            List<long> orgID = orgIdList.Distinct().ToList();
            string strSqlSel = string.Format("SELECT FVALUE,FORGID FROM {0} WHERE FCATEGORY='STK'  AND  FORGID in ({1}) AND  FKEY='STARTSTOCKDATE'", "T_BAS_SYSTEMPROFILE", string.Join(",", orgID));

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSqlSel))
            {
                while (reader.Read())
                {
                    long orgId = Convert.ToInt64(reader["FORGID"]);
                    if (orgIdList.Contains(orgId))
                    {
                        // Example: input [1, 2, 3] with a row for org 2 returns [1, 3]. Remove
                        // deletes one occurrence, so an org listed twice keeps one entry.
                        orgIdList.Remove(orgId);
                    }
                }
            }
            return orgIdList;
        }

        /// <summary>
        /// 批量更新取业务组织启用日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dctOrg">业务组织ID及启用日期</param>
        /// <returns></returns>
        public bool UpdateOrgStartDate(Context ctx, Dictionary<long, DateTime> dctOrg)
        {
            // Returns false only for null or empty input; any other call returns true.
            if (dctOrg == null || dctOrg.Keys.Count < 1)
            {
                return false;
            }

            using (var scope = new SessionScope())
            {
                string strSql = @"(FORGID INT,
FVALUE NVARCHAR(255),
FCATEGORY VARCHAR(30),
FKEY VARCHAR(30)) ";
                // The temporary table's columns match the four fields the MERGE reads.
                string tmpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_STARTSTOCKTMP", strSql);
                DataTable dt = new DataTable(tmpTableName);
                dt.Columns.Add(new DataColumn() { ColumnName = "FORGID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
                dt.Columns.Add(new DataColumn() { ColumnName = "FVALUE", DataType = typeof(string), AllowDBNull = false });
                dt.Columns.Add(new DataColumn() { ColumnName = "FCATEGORY", DataType = typeof(string), AllowDBNull = false, DefaultValue = "STK" });
                dt.Columns.Add(new DataColumn() { ColumnName = "FKEY", DataType = typeof(string), AllowDBNull = false, DefaultValue = "STARTSTOCKDATE" });

                DataRow dr;
                foreach (var key in dctOrg.Keys)
                {
                    // Entries set to DateTime.MinValue are skipped, so those organizations keep
                    // their current setting.
                    if (dctOrg[key] != DateTime.MinValue)
                    {
                        dr = dt.NewRow();
                        dr.BeginEdit();
                        dr[0] = key;
                        // Stored as text in the form year-month-day, with a four-digit year and
                        // dashes.
                        dr[1] = dctOrg[key].ToString("yyyy-MM-dd");
                        dr[2] = "STK";
                        dr[3] = "STARTSTOCKDATE";
                        dr.EndEdit();
                        dt.Rows.Add(dr);
                    }
                }

                // The rows must be in the temporary table before the MERGE reads it.
                DBUtils.BulkInserts(ctx, dt);

                // 合并更新系统启用日期
                strSql = string.Format(
                  @"merge into {0} IT using (SELECT /*+ cardinality(T1 {1})*/ * FROM {2} T1) IT2 
ON (IT.FORGID = IT2.FORGID AND IT.FCATEGORY = IT2.FCATEGORY AND IT.FKEY = IT2.FKEY)
WHEN MATCHED THEN UPDATE SET IT.FVALUE = IT2.FVALUE 
WHEN NOT MATCHED THEN 
INSERT(FCATEGORY,FORGID,FACCOUNTBOOKID,FKEY,FVALUE,FACCTPOLICYID,FACCTSYSTEMID)
VALUES (IT2.FCATEGORY,IT2.FORGID,0,IT2.FKEY,IT2.FVALUE,0,0) ", "T_BAS_SYSTEMPROFILE", dt.Rows.Count, tmpTableName);
                DBUtils.Execute(ctx, strSql);
                // Dropped inside the scope once the merge has run.
                DBUtils.DropSessionTemplateTable(ctx, tmpTableName);
            }

            return true;
        }

        /// <summary>
        /// 插入系统参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="OrgId">组织ID</param>
        /// <param name="strUpdateDate">启用日期</param>
        /// <returns></returns>
        public int InsertSystemProfile(Context ctx, long OrgId, string strUpdateDate)
        {
            string strSql = string.Empty;
            // Any existing row, even one holding an empty value, leads to an UPDATE rather than an
            // INSERT.
            if (GetUpdateStockDate(ctx, OrgId) != null)
            {
                strSql = string.Format("UPDATE {0} SET FVALUE = @FVALUE WHERE FCATEGORY = 'STK' AND FKEY = 'STARTSTOCKDATE' AND FORGID = {1}", "T_BAS_SYSTEMPROFILE", OrgId);
            }
            else
            {
                strSql = string.Format("INSERT {0} (FCATEGORY,FORGID,FKEY,FVALUE) VALUES('STK',{1},'STARTSTOCKDATE',@FVALUE)", "T_BAS_SYSTEMPROFILE", OrgId);
            }
            List<SqlParam> paramList = new List<SqlParam>();
            // A null date is stored as an empty string, and the value is passed as a parameter.
            paramList.Add(new SqlParam("@FVALUE", KDDbType.String, strUpdateDate ?? string.Empty));
            return DBUtils.Execute(ctx, strSql, paramList);
        }

        /// <summary>
        /// 判断是否存在库存单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stkOrgIds"></param>
        /// <returns></returns>
        public Dictionary<long, bool> ExistInvRecordOrg(Context ctx, List<long> stkOrgIds)
        {
            var dataDict = new Dictionary<long, bool>();
            if (stkOrgIds == null || stkOrgIds.Count < 1)
            {
                return dataDict;
            }

            // Every requested org starts as false, so the result always has one key for each
            // requested org.
            foreach (var key in stkOrgIds) { dataDict[key] = false; }

            string strSqlSel = "";
            // Several orgs use one grouped query; a single org uses a scalar count that falls back
            // to 0.
            if (stkOrgIds.Count > 1)
            {
                strSqlSel = string.Format("SELECT COUNT(1),FSTOCKORGID FROM T_STK_INVENTORY WHERE FSTOCKORGID IN ({0}) GROUP BY FSTOCKORGID", string.Join(",", stkOrgIds));
                using (var reader = DBUtils.ExecuteReader(ctx, strSqlSel))
                {
                    while (reader.Read())
                    {
                        // Only orgs with rows in T_STK_INVENTORY come back from the grouped query,
                        // and each one is marked true.
                        if (Convert.ToInt64(reader[0]) > 0)
                        {
                            dataDict[Convert.ToInt64(reader[1])] = true;
                        }
                    }
                    reader.Close();
                }
            }
            else
            {
                strSqlSel = string.Format("SELECT COUNT(1) FROM T_STK_INVENTORY WHERE FSTOCKORGID = {0}", stkOrgIds[0]);
                var field = DBUtils.ExecuteScalar(ctx, strSqlSel, 0);
                if (field > 0)
                {
                    dataDict[stkOrgIds[0]] = true;
                }

            }
            return dataDict;
        }

        /// <summary>
        /// 判断是否存在更新库存单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stkOrgIds"></param>
        /// <returns></returns>
        public Dictionary<long, bool> ExistStockBillOrg(Context ctx, List<long> stkOrgIds)
        {
            // Every requested org starts as false and becomes true once any bill is found for it.
            Dictionary<long, bool> ret = new Dictionary<long, bool>();
            foreach (var key in stkOrgIds)
            {
                ret[key] = false;
            }

            // 需要判断的单据列表
            string sqlBill = "SELECT DISTINCT T1.FFORMID,T1.FSTOCKORGID,T1.FCANCELSTATUS,T1.FDOCUMENTSTATUS \r\n" +
             "FROM T_BAS_UPDATESTOCKSETTING T1 INNER JOIN T_META_OBJECTTYPE T2 ON T2.FID = T1.FFORMID \r\n" +
             "WHERE T2.FID <> 'PUR_ReceiveBill'";
            DataTable dtStockBill = DBUtils.ExecuteDataSet(ctx, sqlBill).Tables[0];

            List<string> stockBills = new List<string>();
            foreach (DataRow dr in dtStockBill.Rows)
            {
                if (!stockBills.Contains(dr[0].ToString()))
                {
                    stockBills.Add(dr[0].ToString());
                }
            }

            // 取单据元数据
            IMetaDataService metaDataSvr = ServiceHelper.GetService<IMetaDataService>();
            Dictionary<string, FormMetadata> dictFormMetaData = new Dictionary<string, FormMetadata>();
            foreach (DataRow dr in dtStockBill.Rows)
            {
                // Only orgs still false are queried; once all are true the loop stops early.
                var orgs = ret.Keys.Where(p => ret[p] == false).ToArray();
                if (orgs.Length < 1)
                {
                    break;
                }

                FormMetadata formMetaData = null;
                string formId = dr[0].ToString();
                dictFormMetaData.TryGetValue(formId, out formMetaData);
                if (formMetaData == null)
                {
                    // If a form's metadata cannot be loaded, the whole loop stops and later
                    // setting rows are not checked.
                    formMetaData = (FormMetadata)metaDataSvr.Load(ctx, formId, true);
                    if (formMetaData == null)
                    {
                        break;
                    }
                }

                // 构造判断SQL
                sqlBill = this.BuildStockBillDataSql(ctx, dr, formMetaData.BusinessInfo, formId, orgs);

                // 执行判断SQL
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, sqlBill))
                {
                    // Each row is (count, org ID), following the SELECT built in
                    // BuildStockBillDataSql.
                    while (reader.Read())
                    {
                        if (Convert.ToInt64(reader[0]) > 0)
                        {
                            ret[Convert.ToInt64(reader[1])] = true;
                        }
                    }
                    reader.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// 单据数据SQL
        /// </summary>
        private string BuildStockBillDataSql(Context ctx, DataRow drSet, BusinessInfo businessInfo, string formId, long[] orgIds)
        {
            // The filter and aliases below use the field keys from the setting row, matched
            // against this form's query metadata.
            QueryInfo queryInfo = businessInfo.GetQueryInfo();
            List<string> fieldNeedSelect = new List<string>();
            Dictionary<string, string> fieldAsDic = new Dictionary<string, string>();
            List<EntityTable> entityTables = new List<EntityTable>();

            // 库存组织
            string stkOrgField = drSet[1].ToString();
            // The stock org field is always selected, aliased as FSTOCKORGID, so the outer query
            // can group on it.
            EntityTable findEntityTable = queryInfo.EntityTables.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, businessInfo.GetField(stkOrgField).Entity.Key));
            fieldNeedSelect.Add(stkOrgField);
            fieldAsDic[stkOrgField] = "FSTOCKORGID";
            entityTables.Add(findEntityTable);
            string orgFilter = "";
            // orgIds is non-empty here because the caller stops when no org is left to test.
            if (orgIds.Length > 1)
            {
                orgFilter = string.Format(" {0} IN ({1}) ", stkOrgField, string.Join(",", orgIds));
            }
            else
            {
                orgFilter = string.Format(" {0} = {1} ", stkOrgField, orgIds[0]);

            }

            //作废字段
            string cancelStatusField = drSet[2].ToString();
            // The cancel status filter (= 'A') is added only when the field exists in this form
            // and its entity table is found.
            Field cancelField = businessInfo.GetField(cancelStatusField);
            findEntityTable = null;
            if (cancelField != null)
            {
                findEntityTable = queryInfo.EntityTables.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, cancelField.Entity.Key));
            }
            if (findEntityTable != null)
            {
                fieldNeedSelect.Add(cancelStatusField);
                fieldAsDic[cancelStatusField] = "FCANCELSTATUS";
                entityTables.Add(findEntityTable);
                orgFilter = string.Format(" {0} AND {1} = 'A' ", orgFilter, cancelStatusField);
            }

            //单据状态
            string documentStatusField = drSet[3].ToString();
            // The document status filter (<> 'Z') follows the same rule. Example with both filters
            // for orgs 100 and 101: " F IN (100,101) AND C = 'A' AND D <> 'Z' ".
            Field documentField = businessInfo.GetField(documentStatusField);
            findEntityTable = null;
            if (documentField != null)
            {
                findEntityTable = queryInfo.EntityTables.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, documentField.Entity.Key));
            }
            if (findEntityTable != null)
            {
                fieldNeedSelect.Add(documentStatusField);
                fieldAsDic[documentStatusField] = "FDOCUMENTSTATUS";
                entityTables.Add(findEntityTable);
                orgFilter = string.Format(" {0} AND {1} <> 'Z' ", orgFilter, documentStatusField);
            }

            SqlBuilderParameter sqlParam = new SqlBuilderParameter()
            {
                SelectedFieldKeys = fieldNeedSelect,
                SelectEntityTables = entityTables,
                FilterClauseWihtKey = orgFilter,
            };
            var SCMDynamicSqlBuilder = new SCMDynamicSqlBuilder(ctx, queryInfo, sqlParam, fieldAsDic);
            string sqlSet = SCMDynamicSqlBuilder.BuildSqlForQuery();
            // Wraps the generated query so that it returns a bill count per stock org.
            sqlSet = string.Format("SELECT COUNT(1),TP.FSTOCKORGID FROM ({0}) TP GROUP BY TP.FSTOCKORGID", sqlSet);

            return sqlSet;
        }
    }
}
