/*
 * Counts shelf-life warning rows for the inventory workbench. GetWarnDataCount stores the warning
 * arguments and finds the organizations the user may view that also have a stock start date. It
 * intersects them with the toolbar selection, builds an organization filter plus base-data
 * isolation SQL, and runs a count over distinct inventory rows whose expiry falls inside the
 * lead-day window. GetWarnDataCount must run first, because it sets _warnArg and _permitService,
 * which the private helpers read. GetOrgFilter must run before GetShelfLiftWarnData, because it
 * fills sBaseDataIsolationSql.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.Core.Business.Args;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core.Warn
{
    /// <summary>
    /// 保质期预警
    /// </summary>
    public class ShelfLiftWarnDataService
    {

        /// <summary>
        /// Set once by the constructor and passed to every database and service call.
        /// </summary>
        Context _ctx = null;

        /// <summary>
        /// 保质期预警表单标识
        /// </summary>
        private static readonly string PerFormID = "STK_ShelfLiftAlarmRpt";
        /// <summary>
        /// 快捷过滤----预警参数
        /// </summary>
        private static readonly string filterFormID = "SCM_ShelfLiftWarnFilterObject";
        /// <summary>
        /// Filled by GetOrgFilter and appended to the outer WHERE clause by GetShelfLiftWarnData.
        /// Its column prefixes are rewritten there to match the outer query's aliases.
        /// </summary>
        private string sBaseDataIsolationSql = "";
        /// <summary>
        /// 预警参数:包含快捷过滤项和组织参数
        /// </summary>
        private WarnSchemeArgs _warnArg = null;

        /// <summary>
        /// 权限服务
        /// </summary>
        private IPermissionService _permitService;
        //----保质期预警列表界面元数据
        private FormMetadata shelfLiftAlarmRptMeta;
        private FormMetadata flexMetadata = null;
        /// <summary>
        /// 协议用元数据服务接口
        /// </summary>
        private IMetaDataService metaService = null;

        /// <summary>
        /// 协议用视图服务接口
        /// </summary>
        private IViewService iserver = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx"></param>
        public ShelfLiftWarnDataService(Context ctx)
        {
            this._ctx = ctx;
        }

        /// <summary>
        /// 获取保质期预警数据条数
        /// 注：
        /// 1、首先将快捷过滤及工具栏过滤数据传入，加载表单级、基础资料数据隔离
        /// 2、接着再获取有具体查看权限的组织，加载组织隔离
        /// 3、拼接SQL语句查询数据库
        /// </summary>
        /// <returns></returns>
        public long GetWarnDataCount(WarnSchemeArgs warnArg)
        {
            this._warnArg = warnArg;
            // -1 marks "could not query", so callers can tell it apart from a real count of zero.
            long allRows = -1;
            if (this._warnArg == null || this._warnArg.QFilterData == null)
            {
                Kingdee.BOS.Log.Logger.Info("STK", ResManager.LoadKDString("库存工作台保质期预警获取库存数据异常:参数快捷过滤对象为空",
                   "004001000039067", Kingdee.BOS.Resource.SubSystemType.STK, new object[0]));
                return allRows;
            }

            this._permitService = ServiceHelper.GetService<IPermissionService>();

            // An empty intersection is treated as an error and also yields -1.
            List<long> orgIds = this.GetAllowOrgIds();
            if (orgIds == null || orgIds.Count < 1)
            {
                Kingdee.BOS.Log.Logger.Info("STK", ResManager.LoadKDString("库存工作台保质期预警获取库存数据异常:没有选择有效的组织或所选组织都没有保质期预警查看权"
                  , "004001000039068", Kingdee.BOS.Resource.SubSystemType.STK, new object[0]));
                return allRows;
            }
            // 根据元数据id动态加载该业务对象的基元数据，第三个参数表示是否动态加载插件
            shelfLiftAlarmRptMeta = ServiceHelper.GetService<IMetaDataService>().Load(this._ctx, ShelfLiftWarnDataService.PerFormID, true) as FormMetadata;

            List<SqlParam> sqlParas;
            // Returns the org clause and fills sqlParas (non-empty only for 50 or more orgs). It
            // also sets sBaseDataIsolationSql as a side effect.
            string orgFilter = this.GetOrgFilter(orgIds, out sqlParas);
            allRows = this.GetShelfLiftWarnData(orgFilter, sqlParas);

            return allRows;
        }


        /// <summary>
        /// 根据工具栏传入的组织，与所选单据类型有权查看的组织取交集
        /// </summary>
        /// <returns></returns>
        private List<long> GetAllowOrgIds()
        {
            // The permission object targets the shelf-life warning report form, so the org list
            // reflects view rights on that form.
            Kingdee.BOS.Core.Permission.BusinessObject businessObject = new Kingdee.BOS.Core.Permission.BusinessObject
            {
                Id = ShelfLiftWarnDataService.PerFormID,
                PermissionControl = 1,
                SubSystemId = "STK"
            };

            // Permitted orgs are then cut down to those with a stock start date, so orgs without
            // one are never counted.
            List<long> orgIdList = this._permitService.GetPermissionOrg(this._ctx, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            orgIdList = GetBatchStockDateOrgIdlist(orgIdList);
            // Nothing is permitted, so the toolbar selection is not examined.
            if (orgIdList.Count < 1)
            {
                return orgIdList;
            }
            //工具栏传入的组织：为空或“组织”
            string selOrgList = "";
            // FStockOrgId carries the selected org ids as comma-separated text.
            if (this._warnArg.QFilterData["FStockOrgId"] != null)
            {
                selOrgList = this._warnArg.QFilterData["FStockOrgId"].ToString();
            }
            // When FIsAllOrg is true, every permitted org is returned and the toolbar selection is
            // ignored.
            bool allOrg = Convert.ToBoolean(this._warnArg.QFilterData["FIsAllOrg"]);
            if (allOrg == false)
            {
                List<long> newList = new List<long>();
                // Not "all orgs" and nothing selected leaves newList empty, which makes the caller
                // return -1.
                if (!String.IsNullOrWhiteSpace(selOrgList))
                {
                    string[] str = selOrgList.Split(new char[]
                    {
                        ','
                    }, StringSplitOptions.RemoveEmptyEntries);
                    // Intersection example: selection "100,200,300" with permitted [200,400] gives
                    // [200]. The result keeps the order of the permitted list.
                    IEnumerable<long> source = from p in str
                                               select Convert.ToInt64(p);

                    long[] selIds = source.ToArray<long>();
                    //取交集
                    foreach (long orgId in orgIdList)
                    {
                        if (selIds.Any(p => p == orgId))
                        {
                            newList.Add(orgId);
                        }
                    }

                }
                return newList;
            }
            else
            {
                return orgIdList;
            }


        }
        /// <summary>
        /// 存在启用日期的启用初始库存组织
        /// </summary>
        /// <param name="orgIdList"></param>
        /// <returns></returns>
        public List<long> GetBatchStockDateOrgIdlist(List<long> orgIdList)
        {
            // A null or empty input is handed back unchanged, without touching the database.
            if (orgIdList == null || orgIdList.Count() < 1)
            {
                return orgIdList;
            }
            List<Int64> newList = new List<Int64>();
            // Only whether a STARTSTOCKDATE row exists for the org matters; FVALUE is selected but
            // never read.
            string sql = string.Format("SELECT FVALUE,FORGID FROM {0} WHERE FCATEGORY='STK'  AND  FORGID in ({1}) AND  FKEY='STARTSTOCKDATE'",
                        "T_BAS_SYSTEMPROFILE", string.Join(",", orgIdList));
            using (IDataReader reader = DBUtils.ExecuteReader(_ctx, sql))
            {
                while (reader.Read())
                {
                    Int64 orgId = Convert.ToInt64(reader["FORGID"]);
                    // The Contains check on newList keeps each org once, even if the profile table
                    // returns several rows for it.
                    if (orgIdList.Contains(orgId) && !newList.Contains(orgId))
                    {
                        newList.Add(orgId);
                    }
                }
            }
            return newList;
        }

        /// <summary>
        /// 组合SQL语句:库存组织过滤
        /// </summary>
        /// <param name="orgIds"></param>
        /// <param name="sqlParas"></param>
        /// <returns></returns>
        private string GetOrgFilter(List<long> orgIds, out List<SqlParam> sqlParas)
        {
            sqlParas = new List<SqlParam>();
            StringBuilder sBuilder = new StringBuilder();
            // Fewer than 50 orgs are inlined, e.g. [1,2,3] gives " t0.FSTOCKORGID IN (1,2,3) ". At
            // 50 or more, a table-valued parameter is split in SQL, and the org count feeds the
            // cardinality hint. The t0 alias refers to the main table in the SQL that
            // DynamicSqlBuilder generates.
            if (orgIds.Count < 50)
            {
                sBuilder.AppendFormat(" t0.FSTOCKORGID IN ({0}) ", string.Join(",", orgIds));
            }
            else
            {
                sBuilder.AppendLine().AppendFormat(" t0.FSTOCKORGID IN (SELECT /*+ cardinality(TOGS {0})*/ TOGS.FID FROM table(fn_StrSplit(@FSelOrgID, ',', 1)) TOGS ) ", orgIds.Count);
                // Duplicate ids are removed before the array is bound to @FSelOrgID.
                sqlParas.Add(new SqlParam("@FSelOrgID", Kingdee.BOS.KDDbType.udt_inttable, Enumerable.Distinct<long>(orgIds).ToArray<long>()));
            }
            //基础资料数据隔离
            List<BaseDataTempTable> tempTableList = new List<BaseDataTempTable>();
            // Base-data isolation is resolved per org for the report form, then turned into SQL by
            // the common BD service.
            tempTableList = _permitService.GetBaseDataTempTable(_ctx, ShelfLiftWarnDataService.PerFormID, orgIds);
            IBDCommonService service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(_ctx);
            this.sBaseDataIsolationSql = service.GetBaseDataIsolationSql(_ctx, "T_BAS_RptDataRuleConfig", ShelfLiftWarnDataService.PerFormID, tempTableList);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sBaseDataIsolationSql))
            {
                // The outer count query reaches material columns through TM and material-base
                // columns through TB, so the generic T prefix is rewritten to those aliases.
                sBaseDataIsolationSql = sBaseDataIsolationSql.Replace("T.FMATERIALID", "TM.FMATERIALID");
                sBaseDataIsolationSql = sBaseDataIsolationSql.Replace("T.FCATEGORYID", "TB.FCATEGORYID");
            }
            return sBuilder.ToString();
        }
        /// <summary>
        /// 查询 保质期预警数据
        /// </summary>
        /// <param name="orgFilter"></param>
        /// <returns></returns>
        private long GetShelfLiftWarnData(string orgFilter, List<SqlParam> sqlParas)
        {
            StringBuilder sBuilder = new StringBuilder();
            StringBuilder sJoinBuilder = new StringBuilder();
            // The (1=1) seed lets every later clause start with AND.
            sBuilder.Append(" (1=1) ");
            // sJoinBuilder becomes the WHERE clause of the outer query over the joined tables.
            // Only rows with positive base quantity count.
            sJoinBuilder.Append(" T.FBaseQty > 0 ");
            // 关联物料分类&物料组
            List<ExtJoinTableDescription> tables = new List<ExtJoinTableDescription>();
            long leadDay = 0;
            // With no FLeadDay value, no expiry-date restriction is applied at all.
            if (this._warnArg.QFilterData.ContainsKey("FLeadDay") && this._warnArg.QFilterData["FLeadDay"] != null)
            {
                leadDay = Convert.ToInt64(this._warnArg.QFilterData["FLeadDay"]);
                // Expiry comes from the lot master when the material marks expiry as part of the
                // lot, and from the inventory row otherwise. For leadDay 30, a row expiring in 20
                // days passes, as does one already past expiry (negative datediff).
                sJoinBuilder.AppendFormat(@" AND ( (ISNULL(TS.FISEXPPARTOFLOT,'0') = '1' AND datediff(D,GETDATE(),LT.fexpirydate)<={0}) 
                                                    OR ( ISNULL(TS.FISEXPPARTOFLOT,'0') = '0' AND datediff(D,GETDATE(),T.fexpirydate)<={0})) ", leadDay);
            }
            //不显示禁用物料
            if (this._warnArg.QFilterData.ContainsKey("FShowForbidMaterial") && this._warnArg.QFilterData["FShowForbidMaterial"] != null && !Convert.ToBoolean(this._warnArg.QFilterData["FShowForbidMaterial"]))
            {
                sJoinBuilder.AppendFormat(" AND ( TM.FFORBIDSTATUS='A'  ) ");
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sBaseDataIsolationSql))
            {
                sJoinBuilder.Append(sBaseDataIsolationSql);
            }

            if (!string.IsNullOrWhiteSpace(this._warnArg.FilterString))
            {
                // A filter that refers to the material-group number needs a left join to a derived
                // material/group table aliased MATERIALGROUP. References in the filter text are
                // then rewritten to that alias.
                if (this._warnArg.FilterString.Contains("FMaterialGroup_FNumber"))
                {
                    tables.Add(new ExtJoinTableDescription
                    {
                        TableName = @"( SELECT  a.FMATERIALID,b.FNUMBER FROM T_BD_MATERIAL a LEFT JOIN T_BD_MATERIALGROUP b ON a.FMATERIALGROUP = b.FID )",
                        TableNameAs = "MATERIALGROUP",
                        FieldName = "FMATERIALID",
                        ScourceKey = "FMATERIALID",
                        JoinOption = QueryBuilderParemeter.JoinOption.LEFT_JOIN
                    });
                }
                sBuilder.AppendFormat(" AND ( {0} )", this._warnArg.FilterString.Replace("FMaterialGroup_FNumber", "MATERIALGROUP"));
            }

            // The org clause is always added, so the inner query is never unrestricted by
            // organization.
            sBuilder.AppendFormat(" AND {0} ", orgFilter);

            List<string> fieldKeys = new List<string>() { "FID" };
            string sFid = "";

            // "FMATERIAL" counts distinct materials; any other warn field counts distinct
            // inventory rows by FID.
            if (this._warnArg.WarnField.Equals("FMATERIAL"))
            {
                sFid = " T.FMATERIALID ";
            }
            else
            {
                sFid = " T.FID ";
            }
            // The inner query is built from the quick-filter form's metadata, using only its first
            // entity table.
            FormMetadata view = ServiceHelper.GetService<IMetaDataService>().Load(this._ctx, ShelfLiftWarnDataService.filterFormID, true) as FormMetadata;
            List<EntityTable> entityTables = new List<EntityTable>();
            QueryInfo queryInfo = new QueryInfo(view.BusinessInfo);
            entityTables.Add(queryInfo.EntityTables[0]);

            SqlBuilderParameter builderParameter = new SqlBuilderParameter
            {
                SelectedFieldKeys = fieldKeys,
                SelectEntityTables = entityTables,
                FilterClauseWihtKey = sBuilder.ToString(),
                ExtJoinTables = tables,
            };
            // SqlParams is set only when GetOrgFilter produced the table-valued org parameter.
            if (sqlParas.Count > 0)
            {
                builderParameter.SqlParams = sqlParas;
            }
            var builder = new DynamicSqlBuilder(_ctx, queryInfo, builderParameter);

            string sqlfilter = builder.BuildSqlForQuery();
            // This widens the select list so the outer query can read material, lot, expiry and
            // quantity. It depends on the builder emitting exactly "t0.FID As FID".
            sqlfilter = sqlfilter.Replace("t0.FID As FID", "t0.FID, t0.FMATERIALID, t0.FLOT, t0.FEXPIRYDATE, t0.FBaseQty ");
            // Material, material-stock and material-base rows are inner-joined, so inventory
            // without them is excluded. The lot master is left-joined because rows may have no
            // lot. The DISTINCT on the chosen key is what makes the count per material or per row.
            string sqlQuery = string.Format(@"SELECT COUNT(1) FROM ( 
                                               SELECT DISTINCT {1}
                                               FROM  ({0}) T
                                               INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID = T.FMATERIALID 
                                               INNER JOIN T_BD_MATERIALSTOCK TS ON TS.FMATERIALID = TM.FMATERIALID
                                               INNER JOIN T_BD_MATERIALBASE TB ON TB.FMATERIALID = TM.FMATERIALID
                                               LEFT JOIN T_BD_LOTMASTER LT ON T.FLOT=LT.FMASTERID	
                                               WHERE {2}
                                                ) TD
                                  ", sqlfilter, sFid, sJoinBuilder.ToString());
            // The same parameters are supplied again because the wrapped inner SQL still
            // references @FSelOrgID.
            return DBUtils.ExecuteScalar<long>(this._ctx, sqlQuery, 0, sqlParas.ToArray());
        }
        /// <summary>
        /// 根据相关类型和编码获取快捷项表达式
        /// </summary>
        /// <param name="sType"></param>
        /// <param name="sPkId"></param>
        /// <param name="sSymbol"></param>
        /// <returns></returns>
        private string GetBaseItemFilterSql(string sType, long sPkId, string sSymbol)
        {
            DynamicObject dy = null;
            string sql = "";
            switch (sType)
            {
                case "BD_Material":
                    flexMetadata = (FormMetadata)metaService.Load(_ctx, sType, true);
                    if (flexMetadata != null)
                    {
                        dy = iserver.LoadSingle(_ctx, sPkId, flexMetadata.BusinessInfo.GetDynamicObjectType());
                    }
                    if (dy != null)
                    {
                        sql = string.Format(" AND FMaterialId.FNumber {0} '{1}' ", sSymbol, Convert.ToString(dy["Number"]).Replace("'", "''"));
                    }
                    break;
                case "BD_Stock":
                    flexMetadata = (FormMetadata)metaService.Load(_ctx, sType, true);
                    if (flexMetadata != null)
                    {
                        dy = iserver.LoadSingle(_ctx, sPkId, flexMetadata.BusinessInfo.GetDynamicObjectType());
                    }
                    if (dy != null)
                    {
                        sql = string.Format(" AND FStockId.FNumber {0} '{1}' ", sSymbol, Convert.ToString(dy["Number"]).Replace("'", "''"));
                    }
                    break;
                case "BD_BatchMainFile":
                    flexMetadata = (FormMetadata)metaService.Load(_ctx, sType, true);
                    if (flexMetadata != null)
                    {
                        dy = iserver.LoadSingle(_ctx, sPkId, flexMetadata.BusinessInfo.GetDynamicObjectType());
                    }
                    if (dy != null)
                    {
                        sql = string.Format(" AND FLot.FNumber {0} '{1}' ", sSymbol, Convert.ToString(dy["Number"]).Replace("'", "''"));
                    }
                    break;
            }
            return sql;
        }
    }


}
