/*
 * Static helpers that collect the inputs for a priority calculation by querying the database
 * through the platform's query, metadata and DB services. One filters a form's rows by a data
 * policy's filter, an optional extra filter and an optional set of header IDs, then returns entry
 * IDs and overwrites the caller's ID list. The others load the weight-parameter records valid on a
 * date, each material's factor IDs with its base unit and unit group, and each customer's
 * priority, all keyed by ID. Input ID lists are de-duplicated and bound as integer table-valued
 * parameters.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.PriorityCalc
{
    /// <summary>
    /// 优先级计算中一些用到的工具方法集合
    /// </summary>
    public static class PriorityCalcUtil
    {
        /// <summary>
        /// 根据Mrp策略条件过滤数据源
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">数据源来源单据</param>
        /// <param name="entryKey">数据源明细</param>
        /// <param name="mrpPolicyNumber">Mrp策略编号</param>
        /// <param name="ids">FID集合</param>
        /// <param name="filter">过滤条件</param>
        public static IEnumerable<long> GetPkIdByMrpPolicy(Context ctx, string formId, string entryKey, string mrpPolicyNumber, ref List<long> ids, string filter = "")
        {
            // 1.取Mrp策略中设置的过滤条件
            string filterSql = String.Format(" FDOCUMENTSTATUS<>'{0}' AND FCANCELSTATUS<>'{1}' ", 'Z', 'B');
            // A policy is looked up only when a non-blank number is given; otherwise the default
            // filter excluding status 'Z' and cancel status 'B' stays in force.
            DynamicObject policyDy = mrpPolicyNumber.IsNullOrEmptyOrWhiteSpace() ? null : MFGBillFieldLinkUtil.LoadDataMapObject(ctx, "MRP_DATAPOLICY", mrpPolicyNumber);
            if (policyDy != null)
            {
                // The policy's DstFilter replaces the default status filter instead of being
                // combined with it.
                filterSql = policyDy.GetDynamicValue<String>("DstFilter");
            }
            // 2.追加过滤条件
            if (!filter.IsNullOrEmptyOrWhiteSpace())
            {
                // The caller's extra filter is joined onto whichever filter was chosen above.
                filterSql = StringUtils.JoinFilterString(filterSql, filter);
            }
            // 3.单据内码
            entryKey = String.Format(" {0} AS FENTRYID ", entryKey);
            // The entry key is aliased as FENTRYID so the result rows can be read the same way
            // whatever the form's entry key is called.
            QueryBuilderParemeter param = new QueryBuilderParemeter()
            {
                FormId = formId,
                FilterClauseWihtKey = filterSql,
                SelectItems = SelectorItemInfo.CreateItems("FID", entryKey)
            };
            // With an empty list no join is added, so the query covers every row that passes the
            // filter.
            if (!ids.IsEmpty())
            {
                long[] tmpIds = ids.Distinct().ToArray();
                // The inner join to the table-valued parameter on FID limits the result to the
                // given headers.
                ExtJoinTableDescription ext = (new ExtJoinTableDescription()
                {
                    TableName = StringUtils.GetSqlWithCardinality(((IEnumerable<long>)tmpIds).Count<long>(), "@FID", 1, true),
                    TableNameAs = "sp",
                    FieldName = "FID",
                    ScourceKey = "FID"
                });
                param.ExtJoinTables.Add(ext);
                param.SqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, tmpIds));
            }
            // Each row is one entry. For example, passing ids [1,2,3] where only header 2 has
            // matching entries 10 and 11 leaves ids as [2] and returns [10,11].
            DynamicObjectCollection dyCol = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, param, null);
            // 回写符合条件的单据内码
            ids = dyCol.Select(s => s.GetDynamicValue<long>("FID", 0)).Distinct().ToList();
            // 返回符合条件的分录内码
            return dyCol.Select(s => s.GetDynamicValue<long>("FENTRYID", 0)).Distinct().ToList();
        }

        /// <summary>
        /// 查询有效的权值参数表集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="currDate">单据发生的日期</param>
        public static Dictionary<long, DynamicObject> GetPriorityParam(Context ctx, DateTime currDate)
        {
            // 查询对计算优先级的参数设置（有效、禁用的日期：FEFFECTDATE<=[当前单据日期] FEXPIREDATE>=[当前单据日期]）
            FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "PLN_PRIORITYCALCULATION", true) as FormMetadata;
            // The same date literal is used for both bounds, so a record whose effective or expiry
            // date equals the document date still counts as valid.
            string sql = String.Format(" \r\nSELECT FID FROM T_PLN_PRIORITYOPT WHERE FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' \r\nAND FEFFECTDATE<={0} AND FEXPIREDATE>={0} ", "{ts'" + currDate.ToString("yyyy-MM-dd") + "'}");
            // Only the FIDs come from the SQL; the full objects are loaded with the
            // priority-calculation form's dynamic type.
            IEnumerable<DynamicObject> optCols = MFGDataManagerUtil.LoadDataWithCache(ctx, meta.BusinessInfo.GetDynamicObjectType(), sql.ToString(), false);
            // 以单据内码为键，记录值
            if (!optCols.IsEmpty())
            {
                // The dictionary is keyed by each loaded object's Id.
                return optCols.ToDictionary(d => d.GetDynamicValue<long>("Id", 0));
            }
            return new Dictionary<long, DynamicObject>();
        }

        /// <summary>
        /// 查询物料分配优先级的权值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="mtrlIds">物料内码集合</param>
        public static Dictionary<long, DynamicObject> GetMtrlFactor(Context ctx, List<long> mtrlIds)
        {
            // An empty list returns an empty dictionary without running a query.
            if (mtrlIds.IsEmpty())
            {
                return new Dictionary<long, DynamicObject>();
            }
            long[] ids = mtrlIds.Distinct().ToArray();
            // 物料内码集合以表值参数的形式关联
            string joinMtrlIds = StringUtils.GetSqlWithCardinality(ids.Length, "@MtrlId", 1, true);

            // ISNULL turns a missing time or quantity factor into 0. The inner joins drop any
            // material that has no base record or no base unit row.
            string sql = String.Format(" \r\nSELECT TMP.FMATERIALID, ISNULL(TMP.FTIMEFACTORID,0) AS FTIMEFACTORID, ISNULL(TMP.FQTYFACTORID,0) AS FQTYFACTORID, TMB.FBASEUNITID, TBU.FUNITGROUPID \r\nFROM T_BD_MATERIALPLAN TMP \r\nINNER JOIN T_BD_MATERIALBASE TMB ON TMB.FMATERIALID=TMP.FMATERIALID \r\nINNER JOIN T_BD_UNIT TBU ON TBU.FUNITID=TMB.FBASEUNITID \r\nINNER JOIN {0} TT ON TT.FID=TMP.FMATERIALID \r\n", joinMtrlIds);
            // If a material yields several rows, only the first row is kept when the result is
            // grouped by FMATERIALID.
            SqlParam[] pars =
            {
               new SqlParam("@MtrlId", KDDbType.udt_inttable, ids), // 物料内码集合(参数值)
            };
            // 执行查询
            DynamicObjectCollection dyCol = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, pars);
            // 以FMATERIALID为键，返回一对1的字典集合
            return dyCol.GroupBy(g => g.GetDynamicValue<long>("FMATERIALID", 0)).ToDictionary(d => d.Key, v => v.First());
        }

        /// <summary>
        /// Maps each customer ID to its FPRIORITY value; an empty list returns an empty dictionary
        /// without running a query.
        /// </summary>
        public static Dictionary<long, int> GetCustFactor(Context ctx, List<long> custIds)
        {
            Dictionary<long, int> dict = new Dictionary<long, int>();
            if (custIds.IsEmpty())
            {
                return dict;
            }
            long[] ids = custIds.Distinct().ToArray();
            string joinSql = StringUtils.GetSqlWithCardinality(ids.Length, "@CustId", 1, true);
            string sql = String.Format(" \r\nSELECT TCM.FCUSTID, TCM.FPRIORITY FROM T_BD_CUSTOMER TCM \r\nINNER JOIN {0} TT ON TT.FID=TCM.FCUSTID \r\n", joinSql);
            List<SqlParam> pars = new List<SqlParam>()
            {
                new SqlParam("@CustId", KDDbType.udt_inttable, ids), // 客户内码集合(参数值)
            };
            IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, sql, pars);
            try
            {
                while (reader.Read())
                {
                    long custId = Convert.ToInt64(reader["FCUSTID"]);
                    int priority = Convert.ToInt32(reader["FPRIORITY"]);
                    // Assigning by index means a repeated customer ID keeps its last value instead
                    // of throwing.
                    dict[custId] = priority;
                }
            }
            finally
            {
                // Disposing in finally releases the reader even when a conversion above throws.
                if (reader != null)
                {
                    reader.Dispose();
                }
            }
            return dict;
        }
    }
}
