/*
 * Counts negative-inventory data for a warning scheme against the STK_Inventory form.
 * GetWarnDataCount stores the scheme arguments and gets the permission service. It then narrows
 * the permitted organizations to those chosen in the quick filter, loads the inventory metadata,
 * builds an organization and data-rule filter, and runs a COUNT query. The private helpers share
 * state through fields: _warnArg, _permitService and invMeta are set in GetWarnDataCount before
 * GetAllowOrgIds, GetOrgFilter and GetMinusData read them, in that order. The result is -1 when no
 * count could be computed; otherwise it is the count of matching rows, or of distinct materials
 * when the warn field is FMATERIAL.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.SCM.Core;
using IxbeNo.SCM.Core.Business.Args;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;


namespace IxbeNo.SCM.App.Core.Warn
{
    /// <summary>
    /// 负库存预警方案数据服务类
    /// </summary>
    public class MinusInvWarnDataService
    {
        /// <summary>
        /// This context is passed to every metadata, permission and database call.
        /// </summary>
        private Context _ctx;

        /// <summary>
        /// 预警参数
        /// </summary>
        private WarnSchemeArgs _warnArg;

        /// <summary>
        /// It is assigned in GetWarnDataCount before GetAllowOrgIds and GetOrgFilter call it.
        /// </summary>
        private IPermissionService _permitService;

        /// <summary>
        /// It is loaded in GetWarnDataCount, and both GetOrgFilter and GetMinusData read its
        /// BusinessInfo.
        /// </summary>
        private FormMetadata invMeta;

        /// <summary>
        /// 即时库存标识
        /// </summary>
        private static readonly string INVFORMID = "STK_Inventory";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx">上下文</param>
        public MinusInvWarnDataService(Context ctx)
        {
            _ctx = ctx;
        }

        /// <summary>
        /// 获取负库存数据条数
        /// </summary>
        /// <param name="warnArg">预警参数</param>
        /// <returns>负库存数据条数</returns>
        public long GetWarnDataCount(WarnSchemeArgs warnArg)
        {
            _warnArg = warnArg;
            // -1 marks "no count computed", which keeps it apart from a real count of zero.
            long minusCount = -1;
            
            // QFilterData is later cast to Dictionary<string, object> and indexed. A missing
            // filter therefore stops here with a log entry.
            if (_warnArg == null || _warnArg.QFilterData == null)
            {
                Logger.Info("STK", ResManager.LoadKDString("库存工作台负库存预警获取负库存数据异常:参数快捷过滤对象为空", "004001000039063",                    SubSystemType.SCM));
                return minusCount;
            }

            _permitService = ServiceHelper.GetService<IPermissionService>();

            List<long> allowOrgIds = GetAllowOrgIds();

            // The list is empty when the user may view inventory in no organization, or when "all
            // organizations" is off and no permitted organization was selected.
            if (allowOrgIds == null || allowOrgIds.Count < 1)
            {
                Logger.Info("STK", ResManager.LoadKDString("库存工作台负库存预警获取负库存数据异常:没有选择有效的组织或所选组织都没有即时库存查看权", "004001000039064", SubSystemType.SCM));
                return minusCount;
            }
           

            // Loading must precede GetOrgFilter and GetMinusData, which both use
            // invMeta.BusinessInfo.
            invMeta = ServiceHelper.GetService<IMetaDataService>().Load(_ctx, INVFORMID, true) as FormMetadata;


            List<SqlParam> sqlParas;

            // sqlParas comes back holding the organization parameter, if any, plus any data-rule
            // parameters. GetMinusData uses it both for building and for executing the query.
            string orgFilter = GetOrgFilter(allowOrgIds, out sqlParas);

            minusCount = GetMinusData(orgFilter, sqlParas);

            return minusCount;

        }
        /// <summary>
        /// 获取允许的组织
        /// </summary>
        /// <returns></returns>
        private List<long> GetAllowOrgIds()
        {
            // The permission lookup describes the inventory form in subsystem STK with
            // PermissionControl 1. It returns the organizations granted the given permission item
            // on that form.
            BusinessObject permInfo = new BusinessObject()
            {
                Id = INVFORMID,
                PermissionControl = 1,
                SubSystemId = "STK"
            };

            //获取有库存查看权限的组织
            List<long> permitOrgIds = _permitService.GetPermissionOrg(_ctx, permInfo, "6e44119a58cb4a8e86f6c385e14a17ad");

            if (permitOrgIds.Count < 1)
            {
                return permitOrgIds;
            }

            string stkOrgId = "";

            // The keys FStockOrgId and FIsAllOrg are read with the dictionary indexer, so the
            // quick filter must contain them; only a null FStockOrgId value is handled.
            if (((Dictionary<string, object>)(_warnArg.QFilterData))["FStockOrgId"] != null)
            {
                stkOrgId = ((Dictionary<string, object>)(_warnArg.QFilterData))["FStockOrgId"].ToString();
            }

            // Convert.ToBoolean gives false for a null value, so a null FIsAllOrg behaves like
            // "not all organizations".
            bool IsAllOrg = Convert.ToBoolean(((Dictionary<string, object>)(_warnArg.QFilterData))["FIsAllOrg"]);

            //如果不勾选全部组织 ,则求出选择的组织并都有查看权的组织
            if (IsAllOrg == false)
            {
                List<long> allowOrgId = new List<long>();

                if (string.IsNullOrWhiteSpace(stkOrgId) == false)
                {
                    //选择的库存组织
                    string[] orgs = stkOrgId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // FStockOrgId is a comma-separated id list. For example, "1,5,9" with
                    // permitted organizations {5,7,9} yields [5,9], kept in permitOrgIds order.
                    long[] selOrgId = orgs.Select(p => Convert.ToInt64(p)).ToArray();

                    foreach (var orgId in permitOrgIds)
                    {
                        //在有有库存参看权限的组织中筛选选择的
                        if (selOrgId.Any(p => p == orgId))
                        {
                            allowOrgId.Add(orgId);
                        }

                    }
                }
                // With no selection this list is empty, and the caller logs the case and returns
                // -1.
                return allowOrgId;
            }

            return permitOrgIds;
        }

        /// <summary>
        /// 构建组织及即时库存数据规则过滤条件
        /// </summary>
        /// <param name="orgIds">组织</param>
        /// <param name="sqlParas">参数</param>
        /// <returns>过滤条件</returns>
        private string GetOrgFilter(List<long> orgIds, out List<SqlParam> sqlParas)
        {

            sqlParas = new List<SqlParam>();
            

            // The V2 data rule for the inventory form uses the same permission item as the
            // organization lookup. It needs invMeta.BusinessInfo, so the metadata must already be
            // loaded.
            DataRuleFilterParamenter dataRuleParam = new DataRuleFilterParamenter(INVFORMID, DataRuleFilterVersion.V2) { PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad", BusinessInfo = invMeta.BusinessInfo, IsLookUp = false };

            DataRuleFilterObject dataRuleFilter = _permitService.LoadDataRuleFilter(_ctx, dataRuleParam);

            StringBuilder whereFilter = new StringBuilder();


            // Fewer than 50 ids are written inline, so [1,5,9] gives " FSTOCKORGID IN (1,5,9) ".
            // Fifty or more are passed as one int-table parameter, which fn_StrSplit expands, with
            // the cardinality hint set to the id count.
            if (orgIds.Count < 50)
            {
                whereFilter.AppendFormat(" FSTOCKORGID IN ({0}) ", string.Join(",", orgIds));
            }
            else
            {
                whereFilter.AppendLine()
                    .AppendFormat(" FSTOCKORGID IN (SELECT /*+ cardinality(TOGS {0})*/ TOGS.FID " +
                    "FROM table(fn_StrSplit(@FSelOrgID, ',', 1)) TOGS ) ", orgIds.Count);
                // The parameter name must match @FSelOrgID in the SQL text above.
                sqlParas.Add(new SqlParam("@FSelOrgID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            }

            //加入过滤条件
            if (string.IsNullOrWhiteSpace(dataRuleFilter.FilterString) == false)
            {
                // The data rule is joined with AND. Its SQL parameters are added only when a rule
                // string exists.
                whereFilter.AppendFormat("{0}", " AND " + dataRuleFilter.FilterString);
                if (dataRuleFilter.SQLFilterParams.Count > 0)
                {
                    sqlParas.AddRange(dataRuleFilter.SQLFilterParams);
                }
            }
            return whereFilter.ToString();

        }

        /// <summary>
        /// 根据条件查询负库存数据
        /// </summary>
        /// <param name="orgFilter">组织过滤条件</param>
        /// <param name="sqlParas">参数</param>
        /// <returns></returns>
        private long GetMinusData(string orgFilter, List<SqlParam> sqlParas)
        {
            #region 业务过滤条件
            string filter = "";

            // When FWarnDataRange is "2", secondary quantity is compared with FSecQty; any other
            // non-null value compares base quantity with FBaseQty. For example, FBaseQty 0 gives "
            // FBASEQTY < 0 ". A null range adds no quantity condition.
            if (((Dictionary<string, object>)(_warnArg.QFilterData))["FWarnDataRange"] != null)
            {
                if (((Dictionary<string, object>)(_warnArg.QFilterData))["FWarnDataRange"].ToString() == "2")
                {
                    //辅助数量
                    filter = string.Format(" FSECQTY < {0} ", Convert.ToDecimal(((Dictionary<string, object>)(_warnArg.QFilterData))["FSecQty"]));
                }
                else
                {
                    //基本数量
                    filter = string.Format(" FBASEQTY < {0} ", Convert.ToDecimal(((Dictionary<string, object>)(_warnArg.QFilterData))["FBaseQty"]));
                }
            }

            if (string.IsNullOrWhiteSpace(_warnArg.FilterString) == false)
            {
                //预警方案的过滤条件
                filter = string.IsNullOrWhiteSpace(filter) ? string.Format(" ( {0} )", _warnArg.FilterString) : string.Format(" ({0}) AND ( {1} )", filter, _warnArg.FilterString);
            }

            // The organization filter always comes first, giving org AND quantity/scheme, or just
            // the organization filter when no other condition exists.
            filter = string.IsNullOrWhiteSpace(filter) ? orgFilter : string.Format(" {0} AND {1} ", orgFilter, filter);
            #endregion

            List<string> selFiels = new List<string>();

            bool IsGroupByMaterial = false;

            // Warning per material selects FMATERIALID; otherwise each inventory row's FID is
            // selected, so the count is of rows.
            if (_warnArg.WarnField.Equals("FMATERIAL"))
            {
                selFiels.Add("FMATERIALID");
                IsGroupByMaterial = true;
            }
            else
            {
                selFiels.Add("FID");
            }

            List<EntityTable> selEntityTables = new List<EntityTable>();

            QueryInfo queryInfo = new QueryInfo(invMeta.BusinessInfo);
            // Only the query's first entity table is selected.
            selEntityTables.Add(queryInfo.EntityTables[0]);

            SqlBuilderParameter parameter = new SqlBuilderParameter()
            {
                SelectedFieldKeys = selFiels,
                SelectEntityTables = selEntityTables,
                FilterClauseWihtKey = filter
            };

            // Parameters are attached to the builder only when there are any.
            if (sqlParas.Count > 0)
            {
                parameter.SqlParams = sqlParas;
            }

            DynamicSqlBuilder dynamicSqlBuilder = new DynamicSqlBuilder(_ctx, queryInfo, parameter);
            string sqlStr = dynamicSqlBuilder.BuildSqlForQuery();

            if (IsGroupByMaterial)
            {
                // Adding DISTINCT to the built query makes the outer COUNT count distinct material
                // ids rather than inventory rows.
                sqlStr = sqlStr.Replace("SELECT", "SELECT DISTINCT");
            }

            // The built query is wrapped as the subquery TD so that a single scalar count comes
            // back.
            sqlStr = string.Format("SELECT COUNT(1) FROM ({0}) TD ", sqlStr);


            // The same parameters used to build the query are passed to its execution. A null
            // scalar yields the default 0L.
            return DBUtils.ExecuteScalar(_ctx, sqlStr, 0L, sqlParas.ToArray());
        }

    }
}
