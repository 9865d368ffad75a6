/*
 * Answers filter queries over MRP calculation runs and their plan schemes by querying planning
 * tables directly. GetCalSchemeIdsByFilter narrows plan-scheme history records by scheme number
 * and by demand and supply organisations. GetComputeIdsByFilter uses BuildDt to turn the filter's
 * delimited key strings into data tables and key sets, then keeps only compute ids whose demand,
 * parent and supply records cover every requested key. Both return one extra entry (0 or an empty
 * string) when a filter was set but nothing matched, so their result is empty only when no filter
 * was set. The remaining methods check compute ids against the log table and gather organisations
 * and selected bill types from the plan schemes of in-use MRP tables.
 */
namespace IxbeNo.MFG.PLN.App.Core.MRPLog
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Kingdee.BOS;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.FieldElement;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.MFG.EntityHelper;
    using IxbeNo.Core.MFG.PLN.ParamOption;
    using IxbeNo.MFG.App;
    using IxbeNo.MFG.Contracts.PLN;

    /// <summary>
    /// 提供按条件获取计算批次相关服务
    /// </summary>
    public class MrpLogExtService : IMrpLogExtService
    {
        /// <summary>
        /// 获取满足条件的计算方案ID列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterObj">计算批次过滤字段</param>
        /// <returns>计算方案ID值</returns>
        public List<long> GetCalSchemeIdsByFilter(Context ctx, DynamicObject filterObj)
        {
            // Holds the history record ids found by scheme number; the organisation section clears
            // it and refills it with the schemes that pass its checks.
            List<long> calSchemeIds = new List<long>();
            // Set once any filter part is given; at the end it decides whether an empty result
            // becomes a single 0 entry.
            bool isValid = false;

            #region 计划方案表头
            // When the scheme reference is null, the number lookup and the scheme join are both
            // skipped.
            DynamicObject planSchemeHeadObj = filterObj.GetDynamicValue<DynamicObject>("PlanSchemeId");

            // Shared parameter list: the scheme, demand and supply table parameters are added as
            // their joins are built, so the organisation query receives all of them together.
            List<SqlParam> pars = new List<SqlParam>();

            // Stays empty unless the number lookup finds ids; then it restricts the organisation
            // query to those ids.
            string strJoin = string.Empty;
            if (planSchemeHeadObj != null)
            {
                isValid = true;
                string hisMrpNumber = planSchemeHeadObj.GetDynamicValue<string>("Number");
                // Matches only rows of the history form, so one number can yield several ids, one
                // per stored history record.
                string sqlHis = " SELECT FID FROM T_PLN_MRPOPTION WHERE FNUMBER=@FNumber AND FFORMID='PLN_PLANSCHEME_HIS' ";

                List<SqlParam> parHis = new List<SqlParam>() {
                    new SqlParam("@FNumber", KDDbType.String, hisMrpNumber)
                };

                using (var reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sqlHis, parHis))
                {
                    while (reader.Read())
                    {
                        calSchemeIds.Add(Convert.ToInt64(reader["FID"]));
                    }
                }

                // No ids found leaves strJoin empty; the organisation section then relies on
                // schemeUnmatched to reject every scheme instead of joining on an empty set.
                if (!calSchemeIds.IsEmpty())
                {
                    // The distinct ids form the table parameter, and their count sizes the
                    // cardinality expression.
                    long[] schParms = calSchemeIds.Distinct().ToArray();
                    // Builds a table expression over the @CalSchemeIds parameter; the inner join
                    // keeps only option rows whose FID is in that array.
                    string sqlWithCardinality = StringUtils.GetSqlWithCardinality(schParms.Length, "@CalSchemeIds", 1, true);
                    strJoin = string.Format(" INNER JOIN {0} TT0 ON TT0.FID=T0.FID  ", sqlWithCardinality);

                    pars.Add(new SqlParam("@CalSchemeIds", KDDbType.udt_inttable, schParms));
                }
            }
            #endregion

            #region 计算规划组织范围
            // Each organisation collection is reduced to distinct ids; an empty collection means
            // that side is not filtered.
            long[] dOrgIds = filterObj.GetDynamicValue<DynamicObjectCollection>("DemandOrgIds").Select(s => s.GetDynamicValue<long>("DemandOrgIds_Id")).Distinct().ToArray();
            long[] sOrgIds = filterObj.GetDynamicValue<DynamicObjectCollection>("SupplyOrgIds").Select(s => s.GetDynamicValue<long>("SupplyOrgIds_Id")).Distinct().ToArray();
            if (!dOrgIds.IsEmpty() || !sOrgIds.IsEmpty())
            {
                isValid = true;
                // Captured before Clear: a scheme number that matched nothing must still make this
                // section return no ids, because strJoin is empty in that case and the query alone
                // would not restrict by scheme.
                bool schemeUnmatched = planSchemeHeadObj != null && calSchemeIds.IsEmpty();
                calSchemeIds.Clear();
                string strDOrgJoin = string.Empty;
                string strSOrgJoin = string.Empty;
                if (!dOrgIds.IsEmpty())
                {
                    // Both inner joins apply to the same area row, so a row survives only if its
                    // demand org is requested (when demand ids are given) and its supply org is
                    // requested (when supply ids are given).
                    string sqlWithCardinality = StringUtils.GetSqlWithCardinality(dOrgIds.Length, "@DemandOrgIds", 1, true);
                    strDOrgJoin = string.Format(" INNER JOIN {0} TT1 ON TT1.FID=T1.FDEMANDORGID  ", sqlWithCardinality);

                    pars.Add(new SqlParam("@DemandOrgIds", KDDbType.udt_inttable, dOrgIds));
                }
                if (!sOrgIds.IsEmpty())
                {
                    string sqlWithCardinality = StringUtils.GetSqlWithCardinality(sOrgIds.Length, "@SupplyOrgIds", 1, true);
                    strSOrgJoin = string.Format(" INNER JOIN {0} TT2 ON TT2.FID=T1.FSUPPLYORGID  ", sqlWithCardinality);

                    pars.Add(new SqlParam("@SupplyOrgIds", KDDbType.udt_inttable, sOrgIds));
                }

                // Returns one row per plan area line of each history scheme; the FFORMID condition
                // sits in the join, so only history records are read.
                string sql = $@" 
SELECT T0.FID, T1.FDEMANDORGID, T1.FSUPPLYORGID 
FROM T_PLN_MRPOPTION T0 
INNER JOIN T_PLN_MRPPLANAREAOPTION T1 ON T1.FID=T0.FID AND T0.FFORMID='PLN_PLANSCHEME_HIS' 
{strJoin}
{strDOrgJoin} 
{strSOrgJoin} 
";
                DynamicObjectCollection dynamicObjectCollection = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, pars.ToArray());
                // Grouping by FID collects every surviving area line of one scheme, so the checks
                // below see all its organisations together.
                var groupDatas = dynamicObjectCollection.GroupBy(g => g.GetDynamicValue<long>("FID"));
                foreach (var item in groupDatas)
                {
                    HashSet<long> dOrgIds1 = new HashSet<long>(item.Select(s => s.GetDynamicValue<long>("FDEMANDORGID")));
                    // A scheme fails when some requested demand org is missing from its lines.
                    // Example: requested demand {1,2}; lines with demand 1 and 3 keep only 1 after
                    // the join, 2 is missing, so the scheme is rejected; lines with 1, 2 and 3
                    // keep 1 and 2 and pass.
                    bool isGo = !dOrgIds.IsEmpty() && dOrgIds.Any(w => !dOrgIds1.Contains(w));
                    if (!isGo)
                    {
                        // The supply check runs only if the demand check passed, with the same
                        // rule for every requested supply org.
                        HashSet<long> sOrgIds1 = new HashSet<long>(item.Select(s => s.GetDynamicValue<long>("FSUPPLYORGID")));
                        isGo = !sOrgIds.IsEmpty() && sOrgIds.Any(w => !sOrgIds1.Contains(w));
                    }

                    if (!isGo && !schemeUnmatched)
                    {
                        // Ids added here replace the ids found by number in the first section, so
                        // a scheme is returned only when it also passes the organisation check.
                        calSchemeIds.Add(item.Key);
                    }
                }
            }
            #endregion

            // A filter was given but nothing survived, so a single 0 is returned. Example: a
            // scheme number with no history record and no orgs gives [0]; no filter at all gives
            // an empty list.
            if (isValid && calSchemeIds.IsEmpty())
            {
                calSchemeIds.Add(0);
            }

            return calSchemeIds.Distinct().ToList();
        }

        /// <summary>
        /// 获取满足条件的计算批次ID列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterObj">计算批次过滤字段</param>
        /// <returns>计算批次ID集合</returns>
        public List<string> GetComputeIdsByFilter(Context ctx, DynamicObject filterObj)
        {
            // Ends as the compute ids found in every key list that was used.
            List<string> calSchemeIds = new List<string>();
            List<string> demandCalSchemeIds = new List<string>();
            List<string> parentCalSchemeIds = new List<string>();
            List<string> relationCalSchemeIds = new List<string>();
            // Each flag is set only when its table has rows, which means its filter field held at
            // least one key with three parts.
            bool isDemandAvailable = false;
            bool isParentAvailable = false;
            bool isRelationAvailable = false;

            #region 需求关键字段筛选
            DataTable demandDt = new DataTable();
            demandDt.Columns.Add("FRELATIONFORMID", typeof(string));
            demandDt.Columns.Add("FRELATIONINTERID", typeof(string));
            demandDt.Columns.Add("FRELATIONENTRYID", typeof(string));

            DataTable parentDt = new DataTable();
            parentDt.Columns.Add("FPARENTFORMID", typeof(string));
            parentDt.Columns.Add("FPARENTINTERID", typeof(string));
            parentDt.Columns.Add("FPARENTENTRYID", typeof(string));

            DataTable relationDt = new DataTable();
            relationDt.Columns.Add("FRELATIONFORMID", typeof(string));
            relationDt.Columns.Add("FRELATIONINTERID", typeof(string));
            relationDt.Columns.Add("FRELATIONENTRYID", typeof(string));
            #endregion

            // BuildDt fills the tables in this order and appends the key sets as demand, parent,
            // supply, so lstHashSet[0], [1] and [2] line up with the three sections below;
            // lstHashSet must start empty.
            DataTable[] dts = new DataTable[] { demandDt, parentDt, relationDt };
            List<HashSet<string>> lstHashSet = new List<HashSet<string>>();
            this.BuildDt(ctx, filterObj, dts, lstHashSet);

            // The select list grows as the demand and parent sections run; the supply query starts
            // it again, as its table has only its own columns. Each key check reads its own three.
            string strSelectColumn = "T0.FCOMPUTEID ";
            // Runs only when demand keys were given; otherwise the demand list takes no part in
            // the result.
            if (demandDt.Rows.Count > 0)
            {
                strSelectColumn += ",T0.FRELATIONFORMID,T0.FRELATIONINTERID,T0.FRELATIONENTRYID ";
                // Queries T_MRP_DEMANDDATA with its three relation columns matched against the
                // rows of demandDt, reading the columns in strSelectColumn.
                BatchSqlParam bp1 = new BatchSqlParam("T_MRP_DEMANDDATA", demandDt, "");
                bp1.TableAliases = "T0";
                bp1.AddWhereExpression("FRELATIONFORMID", KDDbType.String, "FRELATIONFORMID"
                , "T0");
                bp1.AddWhereExpression("FRELATIONINTERID", KDDbType.String, "FRELATIONINTERID", "T0"
                );
                bp1.AddWhereExpression("FRELATIONENTRYID", KDDbType.String, "FRELATIONENTRYID", "T0"
                );
                List<DynamicObject> ls = DBUtils.ExecuteDynamicObject(ctx, bp1, strSelectColumn,
                    "").ToList();

                List<IGrouping<string, DynamicObject>> groupDatas1 = ls.GroupBy(g => g.GetDynamicValue<string>("FCOMPUTEID")).ToList();
                foreach (var item in groupDatas1)
                {
                    // Rebuilds keys in the same form|inter|entry shape that BuildDt uses, so they
                    // can be compared with the requested set.
                    HashSet<string> haKeys = new HashSet<string>(item.Select(s => string.Format("{0}|{1}|{2}", s.GetDynamicValue<string>("FRELATIONFORMID"), s.GetDynamicValue<string>("FRELATIONINTERID"), s.GetDynamicValue<string>("FRELATIONENTRYID"))));
                    // A compute id is kept only when its rows cover every requested demand key.
                    // Example: requested {A|1|1, A|1|2}; a compute id with rows only for A|1|1 is
                    // dropped.
                    if (!lstHashSet[0].Any(w => !haKeys.Contains(w)))
                    {
                        demandCalSchemeIds.Add(item.Key);
                    }
                }
                // Set even when no compute id passed, so an empty demand list still empties the
                // final intersection.
                isDemandAvailable = true;
            }

            bool isGo_1;
            bool isGo_3;
            if (parentDt.Rows.Count > 0)
            {
                strSelectColumn += ",T0.FPARENTFORMID,T0.FPARENTINTERID,T0.FPARENTENTRYID ";
                // Parent keys are checked against the same demand table, this time on its parent
                // columns.
                BatchSqlParam bp2 = new BatchSqlParam("T_MRP_DEMANDDATA", parentDt, "");
                bp2.TableAliases = "T0";
                bp2.AddWhereExpression("FPARENTFORMID", KDDbType.String, "FPARENTFORMID"
                , "T0");
                bp2.AddWhereExpression("FPARENTINTERID", KDDbType.String, "FPARENTINTERID", "T0"
                );
                bp2.AddWhereExpression("FPARENTENTRYID", KDDbType.String, "FPARENTENTRYID", "T0"
                );
                List<DynamicObject> ls = DBUtils.ExecuteDynamicObject(ctx, bp2, strSelectColumn,
                    "").ToList();

                List<IGrouping<string, DynamicObject>> groupDatas1 = ls.GroupBy(g => g.GetDynamicValue<string>("FCOMPUTEID")).ToList();
                foreach (var item in groupDatas1)
                {
                    HashSet<string> haKeys = new HashSet<string>(item.Select(s => string.Format("{0}|{1}|{2}", s.GetDynamicValue<string>("FPARENTFORMID"), s.GetDynamicValue<string>("FPARENTINTERID"), s.GetDynamicValue<string>("FPARENTENTRYID"))));
                    // Same coverage rule as the demand check, applied to the parent key set.
                    isGo_1 = lstHashSet[1].Any(w => !haKeys.Contains(w));
                    if (!isGo_1)
                    {
                        parentCalSchemeIds.Add(item.Key);
                    }
                }
                isParentAvailable = true;
            }

            if (relationDt.Rows.Count > 0)
            {
                strSelectColumn = "T0.FCOMPUTEID ,T0.FRELATIONFORMID,T0.FRELATIONINTERID,T0.FRELATIONENTRYID ";
                // Supply keys are looked up in T_MRP_SUPPLYDATA on its relation columns.
                BatchSqlParam bp3 = new BatchSqlParam("T_MRP_SUPPLYDATA", relationDt, "");
                bp3.TableAliases = "T0";
                bp3.AddWhereExpression("FRELATIONFORMID", KDDbType.String, "FRELATIONFORMID"
                , "T0");
                bp3.AddWhereExpression("FRELATIONINTERID", KDDbType.String, "FRELATIONINTERID", "T0"
                );
                bp3.AddWhereExpression("FRELATIONENTRYID", KDDbType.String, "FRELATIONENTRYID", "T0"
                );
                List<DynamicObject> ls = DBUtils.ExecuteDynamicObject(ctx, bp3, strSelectColumn,
                    "").ToList();

                List<IGrouping<string, DynamicObject>> groupDatas1 = ls.GroupBy(g => g.GetDynamicValue<string>("FCOMPUTEID")).ToList();
                foreach (var item in groupDatas1)
                {
                    HashSet<string> haKeys = new HashSet<string>(item.Select(s => string.Format("{0}|{1}|{2}", s.GetDynamicValue<string>("FRELATIONFORMID"), s.GetDynamicValue<string>("FRELATIONINTERID"), s.GetDynamicValue<string>("FRELATIONENTRYID"))));
                    // Same coverage rule, applied to the supply key set.
                    isGo_3 = lstHashSet[2].Any(w => !haKeys.Contains(w));
                    if (!isGo_3)
                    {
                        relationCalSchemeIds.Add(item.Key);
                    }
                }
                isRelationAvailable = true;
            }

            // Taking the union and then intersecting with each used list leaves only ids present
            // in all used lists. Example: demand {X,Y}, parent {Y,Z}, supply unused: union
            // {X,Y,Z}, intersect with demand gives {X,Y}, intersect with parent gives {Y}.
            if (isDemandAvailable)
            {
                calSchemeIds = calSchemeIds.Union(demandCalSchemeIds).ToList();
            }
            if (isParentAvailable)
            {
                calSchemeIds = calSchemeIds.Union(parentCalSchemeIds).ToList();
            }
            if (isRelationAvailable)
            {
                calSchemeIds = calSchemeIds.Union(relationCalSchemeIds).ToList();
            }
            if (isDemandAvailable || isParentAvailable || isRelationAvailable)
            {
                if (isDemandAvailable)
                {
                    calSchemeIds = calSchemeIds.Intersect(demandCalSchemeIds).ToList();
                }
                if (isParentAvailable)
                {
                    calSchemeIds = calSchemeIds.Intersect(parentCalSchemeIds).ToList();
                }
                if (isRelationAvailable)
                {
                    calSchemeIds = calSchemeIds.Intersect(relationCalSchemeIds).ToList();
                }

                // Key filters were given but no compute id satisfied all of them, so one
                // empty-string entry is added; with no key filters the list stays empty.
                if (calSchemeIds.IsEmpty())
                {
                   calSchemeIds.Add(string.Empty); 
                }
            }

            return calSchemeIds.Distinct().ToList();
        }

        /// <summary>
        /// 是否存在合法的计算批次
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeId">计算批次Id</param>
        /// <returns>是否合法</returns>
        public bool IsValidComputeId(Context ctx, string computeId)
        {
            // True when at least one log row has this compute id; the id is passed as an ANSI
            // string parameter.
            string sql = "SELECT COUNT(1) FROM T_PLN_MRPLOG WHERE FCOMPUTEID = @computeId";
            List<SqlParam> pars = new List<SqlParam> { new SqlParam("@computeId", KDDbType.AnsiString, computeId) };

            int count = AppServiceContext.DbUtils.ExecuteScalar<int>(ctx, sql, 0, pars.ToArray());
            if (count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否存在合法的计算批次
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="computeIds">计算批次Id</param>
        /// <returns>计算批次单据编号集合</returns>
        public List<string> GetValidComputeIds(Context ctx, List<string> computeIds)
        {
            List<string> validComputeIds = new List<string>();
            // An empty input returns an empty list without touching the database.
            if (!computeIds.IsEmpty())
            {
                // The cardinality expression and the parameter both use the distinct ids, so their
                // sizes match; the inner join returns one row per matching log row.
                string sql = $@" SELECT A.FCOMPUTEID FROM T_PLN_MRPLOG A INNER JOIN {StringUtils.GetSqlWithCardinality(computeIds.Distinct().Count(), "@FCOMPUTEID", 2, true)} B ON A.FCOMPUTEID = B.FID ";
                List<SqlParam> pars = new List<SqlParam>();
                pars.Add(new SqlParam("@FCOMPUTEID", KDDbType.AnsiString, computeIds.Distinct().ToArray()));
                DynamicObjectCollection results = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, pars.ToArray());
                foreach (DynamicObject item in results)
                {
                    // Only ids that exist in T_PLN_MRPLOG come back; unknown ids are dropped, and
                    // the order follows the query, not the input.
                    validComputeIds.Add(Convert.ToString(item["FCOMPUTEID"]));
                }
            }

            return validComputeIds;
        }

        /// <summary>
        /// 获取MRP维护表中已启用主数据信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>已启用主数据信息</returns>
        public MrpCalculatingInfo GetMrpCalculatingInfo(Context ctx)
        {
            MrpCalculatingInfo mrpCalculatingInfo = new MrpCalculatingInfo();
            // Reads every in-use MRP table with its compute bill. When a log row exists, the log
            // join supplies the compute id and the history scheme id; otherwise the bill's FID and
            // 0 are used.
            string sql = @" 
SELECT T1.FID, ISNULL(T3.FCOMPUTEID, T2.FID) AS FCOMPUTEID, T2.FBILLNO AS FCOMPUTENO, T2.FPLANSCHEMAID AS FSCHEMEID, ISNULL(T3.FSCHEMEID,0) AS FHISSCHEMEID
FROM T_MRP_MRPTABLEMANAGE T1 
INNER JOIN T_MRP_COMPUTEBILL T2 ON T2.FID=T1.FCOMPUTEID 
LEFT JOIN T_PLN_MRPLOG T3 ON T3.FCOMPUTEID=T1.FCOMPUTEID 
WHERE T1.FISUSED='1' ";
            DynamicObjectCollection dataInfo = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text);
            // With no in-use tables the object is returned as newly built, with none of its lists
            // or maps assigned here.
            if (dataInfo.IsEmpty())
            {
                return mrpCalculatingInfo;
            }

            List<long> demandOrgIds = new List<long>();
            List<long> supplyOrgIds = new List<long>();
            Dictionary<string, HashSet<string>> demandFormIdBillTypeMaps = new Dictionary<string, HashSet<string>>();
            Dictionary<string, HashSet<string>> supplyFormIdBillTypeMaps = new Dictionary<string, HashSet<string>>();
            List<Tuple<string, string, DynamicObject>> computeInfoSchemeDatas = new List<Tuple<string, string, DynamicObject>>();
            foreach (var item in dataInfo)
            {
                string computeId = item.GetDynamicValue<string>("FCOMPUTEID");
                if (computeId.IsNullOrEmptyOrWhiteSpace())
                {
                    continue;
                }

                // The history scheme form is tried first; when the log gave no history scheme id,
                // the current scheme form and the bill's scheme id are used instead.
                FormMetadata hisMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANSCHEME_HIS", true) as FormMetadata;
                long schemeId = item.GetDynamicValue<long>("FHISSCHEMEID");
                if (schemeId <= 0)
                {
                    hisMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANSCHEME", true) as FormMetadata;
                    schemeId = item.GetDynamicValue<long>("FSCHEMEID");
                }
                // A row with neither a history nor a current scheme id contributes nothing.
                if (schemeId <= 0)
                {
                    continue;
                }

                // Loads the scheme with the metadata chosen above, so the id and the form always
                // belong together.
                DynamicObject planSchemeModel = AppServiceContext.ViewService.LoadSingle(
                    ctx, schemeId, hisMetadata.BusinessInfo.GetDynamicObjectType());
                if (planSchemeModel.IsNullOrEmpty())
                {
                    continue;
                }
                string computeNo = item.GetDynamicValue<string>("FCOMPUTENO");
                // Adds one tuple of bill number, compute id and loaded scheme for each row that
                // reached this point.
                computeInfoSchemeDatas.Add(new Tuple<string, string, DynamicObject>(computeNo, computeId, planSchemeModel));

                DynamicObjectCollection mrpAreaModelCol = planSchemeModel.GetDynamicValue<DynamicObjectCollection>("PlanAreaOption");
                foreach (var s in mrpAreaModelCol)
                {
                    // Org ids of 0 or less are left out; duplicates across schemes are removed
                    // when the result is filled.
                    long demandOrgId = s.GetDynamicValue<long>("DemandOrgId_Id");
                    if (demandOrgId > 0)
                    {
                        demandOrgIds.Add(demandOrgId);
                    }
                    long supplyOrgId = s.GetDynamicValue<long>("SupplyOrgId_Id");
                    if (supplyOrgId > 0)
                    {
                        supplyOrgIds.Add(supplyOrgId);
                    }
                }
                // Selected rows of both DSOption and DemandOption feed the same demand map, from
                // form id to the set of bill type ids, merged across all schemes.
                DynamicObjectCollection demandOptionCol = planSchemeModel.GetDynamicValue<DynamicObjectCollection>("DSOption");
                foreach (var w in demandOptionCol)
                {
                    if (w.GetDynamicValue<bool>("IsSelect"))
                    {
                        string formId = w.GetDynamicValue<string>("FormId_Id");
                        string billTypeId = w.GetDynamicValue<string>("BillTypeId_Id");
                        if (demandFormIdBillTypeMaps.Keys.Contains(formId))
                        {
                            demandFormIdBillTypeMaps[formId].Add(billTypeId);
                        }
                        else
                        {
                            demandFormIdBillTypeMaps.Add(formId, new HashSet<string> { billTypeId });
                        }
                    }
                }
                DynamicObjectCollection demandOptionCol1 = planSchemeModel.GetDynamicValue<DynamicObjectCollection>("DemandOption");
                foreach (var w in demandOptionCol1)
                {
                    if (w.GetDynamicValue<bool>("IsSelect"))
                    {
                        string formId = w.GetDynamicValue<string>("FormId_Id");
                        string billTypeId = w.GetDynamicValue<string>("BillTypeId_Id");
                        if (demandFormIdBillTypeMaps.Keys.Contains(formId))
                        {
                            demandFormIdBillTypeMaps[formId].Add(billTypeId);
                        }
                        else
                        {
                            demandFormIdBillTypeMaps.Add(formId, new HashSet<string> { billTypeId });
                        }
                    }
                }
                // Selected supply rows build the supply map the same way.
                DynamicObjectCollection supplyOptionCol = planSchemeModel.GetDynamicValue<DynamicObjectCollection>("SupplyOption");
                foreach (var id in supplyOptionCol)
                {
                    if (id.GetDynamicValue<bool>("IsSelect"))
                    {
                        string formId = id.GetDynamicValue<string>("FormId_Id");
                        string billTypeId = id.GetDynamicValue<string>("BillTypeId_Id");
                        if (supplyFormIdBillTypeMaps.Keys.Contains(formId))
                        {
                            supplyFormIdBillTypeMaps[formId].Add(billTypeId);
                        }
                        else
                        {
                            supplyFormIdBillTypeMaps.Add(formId, new HashSet<string> { billTypeId });
                        }
                    }
                }
            }

            mrpCalculatingInfo.DemandOrgIds = demandOrgIds.Distinct().ToList();
            mrpCalculatingInfo.SupplyOrgIds = supplyOrgIds.Distinct().ToList();
            mrpCalculatingInfo.DemandFormIdBillTypeMaps = demandFormIdBillTypeMaps;
            mrpCalculatingInfo.SupplyFormIdBillTypeMaps = supplyFormIdBillTypeMaps;
            mrpCalculatingInfo.ComputeInfoSchemeDatas = computeInfoSchemeDatas;
            return mrpCalculatingInfo;
        }

        /// <summary>
        /// Reads the filter form's field list and turns each key-filter value into table rows and
        /// keys: fields starting with FD_ and ending in 0 feed the demand table, FD_ fields ending
        /// in 1 feed the parent table, and FS_ fields ending in 0 feed the supply table; other
        /// fields are ignored.
        /// </summary>
        private void BuildDt(Context ctx, DynamicObject filterObj, DataTable[] dts, List<HashSet<string>> lstKeys)
        {
            DataTable demandDt = dts[0];
            DataTable parentDt = dts[1];
            DataTable relationDt = dts[2];
            HashSet<string> demandKeys = new HashSet<string>();
            HashSet<string> relationKeys = new HashSet<string>();
            HashSet<string> parentKeys = new HashSet<string>();

            // The field list comes from this metadata, so which filter values are read depends on
            // the keys defined on that form.
            FormMetadata filterMetadata = AppServiceContext.MetadataService.Load(ctx, "PLN_MRPLOGFilter", true) as FormMetadata;
            List<Field> filterFields = filterMetadata.BusinessInfo.GetFieldList();
            foreach (Field item in filterFields)
            {
                if (item.Key.StartsWith("FD_"))
                {
                    if (item.Key.EndsWith("0"))
                    {
                        string propValue = filterObj.GetDynamicValue<string>(item.PropertyName);
                        if (!propValue.IsNullOrEmptyOrWhiteSpace())
                        {
                            // The value holds key strings separated by ';', each form|inter|entry.
                            // Example: "A|10|5;B|20|" gives rows (A,10,5) and (B,20," "); a part
                            // with fewer than three pieces is skipped, and pieces after the third
                            // are ignored.
                            string[] tmprows = propValue.Split(';');
                            foreach (string t in tmprows)
                            {
                                string[] ts = t.Split('|');
                                if (ts.Length >= 3)
                                {
                                    string relationentry = Convert.ToString(ts[2]);
                                    // A blank entry becomes a single space in both the row and the
                                    // key, so the two stay identical.
                                    relationentry = relationentry.IsNullOrEmptyOrWhiteSpace() ? " " : relationentry;
                                    var nr1 = demandDt.NewRow();
                                    nr1["FRELATIONFORMID"] = ts[0];
                                    nr1["FRELATIONINTERID"] = ts[1];
                                    nr1["FRELATIONENTRYID"] = relationentry;
                                    demandDt.Rows.Add(nr1);
                                    // Duplicate keys add duplicate table rows but only one set
                                    // entry.
                                    demandKeys.Add($"{ts[0]}|{ts[1]}|{relationentry}");
                                }
                            }
                        }
                    }
                    else if (item.Key.EndsWith("1"))
                    {
                        // Parent keys use the same format and the same blank-entry rule.
                        string propValue = filterObj.GetDynamicValue<string>(item.PropertyName);
                        if (!propValue.IsNullOrEmptyOrWhiteSpace())
                        {
                            string[] tmprows = propValue.Split(';');
                            foreach (string t in tmprows)
                            {
                                string[] ts = t.Split('|');
                                if (ts.Length >= 3)
                                {
                                    string relationentry = Convert.ToString(ts[2]);
                                    relationentry = relationentry.IsNullOrEmptyOrWhiteSpace() ? " " : relationentry;
                                    var nr2 = parentDt.NewRow();
                                    nr2["FPARENTFORMID"] = ts[0];
                                    nr2["FPARENTINTERID"] = ts[1];
                                    nr2["FPARENTENTRYID"] = relationentry;
                                    parentDt.Rows.Add(nr2);
                                    parentKeys.Add($"{ts[0]}|{ts[1]}|{relationentry}");
                                }
                            }
                        }
                    }
                }
                else if (item.Key.StartsWith("FS_"))
                {
                    if (item.Key.EndsWith("0"))
                    {
                        // Supply keys use the same format; FS_ fields ending in any other
                        // character are not read.
                        string propValue = filterObj.GetDynamicValue<string>(item.PropertyName);
                        if (!propValue.IsNullOrEmptyOrWhiteSpace())
                        {
                            string[] tmprows = propValue.Split(';');
                            foreach (string t in tmprows)
                            {
                                string[] ts = t.Split('|');
                                if (ts.Length >= 3)
                                {
                                    string relationentry = Convert.ToString(ts[2]);
                                    relationentry = relationentry.IsNullOrEmptyOrWhiteSpace() ? " " : relationentry;
                                    var nr3 = relationDt.NewRow();
                                    nr3["FRELATIONFORMID"] = ts[0];
                                    nr3["FRELATIONINTERID"] = ts[1];
                                    nr3["FRELATIONENTRYID"] = relationentry;
                                    relationDt.Rows.Add(nr3);
                                    relationKeys.Add($"{ts[0]}|{ts[1]}|{relationentry}");
                                }
                            }
                        }
                    }
                }
            }

            // GetComputeIdsByFilter reads these sets by index, so they must be appended in the
            // order demand, parent, supply.
            lstKeys.Add(demandKeys);
            lstKeys.Add(parentKeys);
            lstKeys.Add(relationKeys);
        }
    }
}
