/*
 * Reads the credit scheme configuration for bill forms. It returns the T_CRE_CREDITBILLSET rows,
 * their priorities from T_CRE_CREDITBILLPROP, the links between form ids and push-link table names
 * from t_bf_tabledefine, and per-entry credit detail rows joined to customer archive data. Results
 * come back either as raw DynamicObject rows or wrapped in BillCreditSet and CreditSetting
 * objects. No state is kept between calls: each method runs its own queries, and the lookup
 * helpers re-run a full query every time and scan the rows in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Cache;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.Common.BusinessEntity.Credit;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用管理Service实现
    /// </summary>
    public partial class CreditService : ICreditService
    {
        #region ICreditService 成员
        /// <summary>
        /// 获取信用管理方案设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetCreditSetting(Context ctx)
        {
            // The inner join keeps only forms that have at least one T_CRE_CREDITBILLPROP row.
            // Each form gets its highest FPRIOR; for example, prop rows with priorities 1 and 3
            // give 3. Rows are ordered by that priority, ascending.
            string sql = @"select t1.fid, t1.fbillformid, t1.fbilltypeid, t1.fbillno, t1.fdate, t1.fmaterialid, 
t1.fcustid, t1.fdeptid, t1.forgid, t1.fsalerid, t1.fsalegroupid, t1.fbaseunitid, t1.fcustitemtype, t1.fcustitemid, 
t1.fcurrencyid, t1.fbaseunitqty, t1.famount, t1.fsrctype, t1.fcreditcheckresult, 
t1.fisforupdate, t1.fforfilter, t1.fisoppupdate, t1.foppfilter, t1.fcredetailtablename,
t1.fentrykey,t1.FPRICEFIELD,t1.FENTRYIDFIELD,t1.FSRCFORMIDFIELD,t1.FISPUSHFIELD,
ISNULL(t2.FPRIOR,0) AS FPRIOR,t1.FBIZTYPE,t1.FSERVICECLASSNAME,t1.FRECALCLASSNAME,t1.FTRACKRULECLASSNAME    
from T_CRE_CREDITBILLSET t1
    join (SELECT FBILLFORMID,MAX(FPRIOR) AS FPRIOR
FROM T_CRE_CREDITBILLPROP  
GROUP BY FBILLFORMID) t2 on t1.FBILLFORMID = t2.fbillformId
order by t2.fprior";
            return DBUtils.ExecuteDynamicObject(ctx, sql);
            
        }
        /// <summary>
        /// 按单据FormId获取单据信用方案设置
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private DynamicObject GetSingleCreditSetting(Kingdee.BOS.Context context, string formId)
        {
            // Re-runs the full priority-ordered query on every call and returns the first row
            // whose form id matches, ignoring case. It returns null when nothing matches, which
            // includes forms that exist in T_CRE_CREDITBILLSET but have no priority rows.
            DynamicObjectCollection repCollection = this.GetCreditSetting(context);
            foreach (DynamicObject obj in repCollection)
            {
                if (StringUtils.EqualsIgnoreCase(formId, Convert.ToString(obj["fbillformid"])))
                {
                    return obj;
                }
            }

            return null;
        }

        public Kingdee.BOS.Orm.DataEntity.DynamicObject GetCreditBillSetByFormId(Context ctx, string formId)
        {
            string sql = @"select t1.fid, t1.fbillformid, t1.fbilltypeid, t1.fbillno, t1.fdate, t1.fmaterialid, 
t1.fcustid, t1.fdeptid, t1.forgid, t1.fsalerid, t1.fsalegroupid, t1.fbaseunitid, t1.fcustitemtype, t1.fcustitemid, 
t1.fcurrencyid, t1.fbaseunitqty, t1.famount, t1.fsrctype, t1.fcreditcheckresult, 
t1.fisforupdate, t1.fforfilter, t1.fisoppupdate, t1.foppfilter, t1.fcredetailtablename,
t1.fentrykey,t1.FPRICEFIELD,t1.FENTRYIDFIELD,t1.FSRCFORMIDFIELD,t1.FISPUSHFIELD,
t1.FBIZTYPE,t1.FSERVICECLASSNAME,t1.FRECALCLASSNAME,t1.FTRACKRULECLASSNAME    
from T_CRE_CREDITBILLSET t1
where t1.FBILLFORMID = @FormId";
            // The form id is passed as a parameter. Unlike GetCreditSetting, this query does not
            // require priority rows and has no FPRIOR column; only the first returned row is used,
            // and null is returned when none exist.
            SqlParam formIdParam = new SqlParam("@FormId", KDDbType.String, formId);
            DynamicObjectCollection createreSetData = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam[]
            {
                formIdParam
            });
            if (!createreSetData.IsNullOrEmpty() && createreSetData.Count > 0)
            {
                return createreSetData[0];
            }
            return null;
        }

        public BillCreditSet GetBillTrackSet(Context ctx, string formId)
        {
            var s = this.GetCreditBillSetByFormId(ctx, formId);
            // Null means the form has no credit bill setting row, so callers get null instead of
            // an empty BillCreditSet.
            if (s.IsNullOrEmpty())
            {
                return null;
            }
            string FENTRYIDFIELD = Convert.ToString(s["FENTRYIDFIELD"]);
            string FISPUSHFIELD = Convert.ToString(s["FISPUSHFIELD"]);
            string FPRICEFIELD = Convert.ToString(s["FPRICEFIELD"]);
            string FSRCFORMIDFIELD = Convert.ToString(s["FSRCFORMIDFIELD"]);
            string FCREDETAILTABLENAME = Convert.ToString(s["FCREDETAILTABLENAME"]);

            // These are field keys and a table name held as strings, copied from the setting row
            // so callers can read entry id, push flag, price and source form values by name.
            var billTypeInfo = new BillCreditSet()
            {
                EntryIdKey = FENTRYIDFIELD,
                IsPushedKey = FISPUSHFIELD,
                PriceKey = FPRICEFIELD,
                SrcTypeKey = FSRCFORMIDFIELD,
                BillFormId = formId,
                CreCreditDetailTable = FCREDETAILTABLENAME
            };
            return billTypeInfo;
        }
        /// <summary>
        /// 根据表名，获取下推关联表的FormId
        /// </summary>
        /// <param name="context"></param>
        /// <param name="targetTableName"></param>
        /// <returns></returns>
        public string GetFormIdByTargetTableName(Kingdee.BOS.Context context, string targetTableName)
        {
            // Matches the table number ignoring case and returns the first matching form id. If no
            // row matches, a KDBusinessException is thrown instead of returning null.
            DynamicObjectCollection repCollection = this.GetCreditTabelDefine(context);
            foreach (DynamicObject obj in repCollection)
            {
                string tableNumber = Convert.ToString(obj["ftablenumber"]);
                if (StringUtils.EqualsIgnoreCase(tableNumber, targetTableName))
                {
                    return Convert.ToString(obj["fformid"]);
                }
            }
            throw new KDBusinessException("", ResManager.LoadKDString("下推关联表中找不到定义", "004001030001876", SubSystemType.SCM));

        }
        /// <summary>
        /// 根据FormId，获取下推关联表名
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public string GetTargetTableNameByFormId(Kingdee.BOS.Context context, string formId)
        {
            // The reverse lookup of GetFormIdByTargetTableName. It returns the first table number
            // for the form and throws the same exception when the form is missing.
            DynamicObjectCollection repCollection = this.GetCreditTabelDefine(context);
            foreach (DynamicObject obj in repCollection)
            {
                string fformId = Convert.ToString(obj["fformid"]);
                if (StringUtils.EqualsIgnoreCase(fformId, formId))
                {
                    return Convert.ToString(obj["ftablenumber"]);
                }
            }
            throw new KDBusinessException("", ResManager.LoadKDString("下推关联表中找不到定义", "004001030001876", SubSystemType.SCM));
        }

        private DynamicObjectCollection GetCreditTabelDefine(Context context)
        {
            // Only forms that have both a credit bill setting and a table definition appear.
            // Because fentrykey is part of the distinct columns, one form can still give several
            // rows, and the lookups above take whichever comes first.
            var sql = @"select distinct ftablenumber,fformid,fentrykey 
        from T_CRE_CREDITBILLSET a
       inner join t_bf_tabledefine b on a.fbillformid=b.fformid ";
            return DBUtils.ExecuteDynamicObject(context, sql);

        }
        /// <summary>
        /// 获取单据信用明细数据
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="srcBillCreditDetailTableName">源单信用明细表名称</param>
        /// <param name="entryList">源单分录列表</param>
        /// <returns></returns>
        public DynamicObjectCollection GetBillCreditDetail(Context context, string srcBillCreditDetailTableName, List<long> entryList)
        {
            // Appends 0 to the caller's list, which changes that list, so the id set sent as @FID
            // is never empty. The distinct count feeds the cardinality hint; for example, [5, 5,
            // 7] becomes [5, 5, 7, 0], which has 3 distinct ids.
            entryList.Add(0);
            var count = entryList.Distinct().Count();

            // Builds a derived table named ss of ids split from @FID by fn_StrSplit. The optimizer
            // hint carries the distinct id count worked out above.
            var splitfidWithCardinalty = string.Format("(select /*+ cardinality(ss {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1))  ss)",count.ToString());
            // The detail table name is inserted with string.Format rather than bound as a
            // parameter. The inner joins keep only detail rows whose archive entry and archive
            // header both exist and whose FENTRYID is in the id set.
            var sqlForCreditDetail = string.Format(@"
select 
srcTable.FENTRYID,
srcTable.FARCHIVEENTRYID,
srcTable.FBILLCREDITAMOUNT,
srcTable.FEXECCREDITAMOUNT,
srcTable.FSRCCREDITAMOUNT,
srcTable.FCLOSECREDITAMOUNT,
srcTable.FORIENT,
srcTable.FCURRENCYID,
srcTable.FBASEUNITQTY,
a.fobjectid,
b.fobjecttype,
b.forgid,
b.fdeptId,
b.fctrlscope
from {0} srcTable
    inner join t_cre_custarchivesentry a on srcTable.FARCHIVEENTRYID=a.fentryid
    inner join t_cre_custarchives b on a.fid=b.fid
    INNER JOIN {1} TE on srcTable.FENTRYID=TE.FID
", srcBillCreditDetailTableName, splitfidWithCardinalty);

            // Sends the distinct ids, including the appended 0, as an integer table parameter, so
            // repeated entry ids are passed once.
            SqlParam fid = new SqlParam("@FID", KDDbType.udt_inttable, entryList.Distinct().ToArray<long>());
            return DBUtils.ExecuteDynamicObject(context, sqlForCreditDetail, null, null, CommandType.Text, new SqlParam[]
            {
                fid
            });
        }
        /// <summary>
        /// 读取信用管理方案设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        public List<CreditSetting> ReadCreditSetting(Kingdee.BOS.Context ctx)
        {
            List<CreditSetting> creditSettings = new List<CreditSetting>();
            // Loads every credit setting as a full CreditSetting.DynamicType object by its FID,
            // then reads all priority rows once so they can be matched in memory.
            string strSql = string.Format(@"SELECT FID FROM {0}", "T_CRE_CREDITBILLSET");
            System.Collections.IEnumerable idEnumeration = DBUtils.ExecuteObjectsById(ctx, strSql, CreditSetting.DynamicType);
            strSql = @"SELECT FBILLFORMID,FPRIOR FROM T_CRE_CREDITBILLPROP";
            DynamicObjectCollection repCollection = DBUtils.ExecuteDynamicObject(ctx, strSql);
            foreach (var item in idEnumeration)
            {
                IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting creditset = new CreditSetting((DynamicObject)item);
                // Takes the first priority row for the form, ignoring case, rather than the
                // maximum that GetCreditSetting uses. When no row matches, Prior keeps whatever
                // value the CreditSetting constructor gave it; otherwise it holds FPRIOR as a
                // string, for example 3 becomes "3".
                DynamicObject formProp = repCollection.Where(p => StringUtils.EqualsIgnoreCase(Convert.ToString(p["FBILLFORMID"]), creditset.BillFormId)).FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(formProp))
                {
                    int fprior = Convert.ToInt32(formProp["FPRIOR"]);

                    creditset.Prior = fprior.ToString();
                }
                creditSettings.Add(creditset);
            }
            return creditSettings;
        }
        /// <summary>
        /// 读取单据的信用方案设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public CreditSetting ReadSingleCreditSetting(Kingdee.BOS.Context ctx, string formId)
        {
            // Single quotes are doubled because the form id is embedded directly in the SQL text;
            // for example, a'b becomes a''b.
            string safeFormId = formId == null ? null : formId.Replace("'", "''");
            string strSql = string.Format(@"SELECT FID FROM {0} WHERE FBILLFORMID = '{1}'", "T_CRE_CREDITBILLSET", safeFormId);
            System.Collections.IEnumerable idEnumeration = DBUtils.ExecuteObjectsById(ctx, strSql, CreditSetting.DynamicType);
            if (ObjectUtils.IsNullOrEmpty(idEnumeration))
            {
                return null;
            }
            // Only the first loaded setting is returned, even if several rows share the form id;
            // the final null is reached only when the enumeration yields nothing.
            foreach (var item in idEnumeration)
            {
                IxbeNo.SCM.Common.BusinessEntity.Credit.CreditSetting creditset = new CreditSetting((DynamicObject)item);
                return creditset;
            }
            return null;

        } 
        #endregion 
    }
}
