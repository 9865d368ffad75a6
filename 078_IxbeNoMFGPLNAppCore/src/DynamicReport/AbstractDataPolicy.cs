/*
 * Queries one target business form for one data policy and appends the matching rows to the result
 * list held by a shared DataPolicyContext. Subclasses name the form and its material,
 * organization, date, bill type and stock fields; the base class turns them into a select list
 * whose columns are renamed to ResultStandar names, so rows from different forms share one layout.
 * OnExcute builds a query object from the form metadata and a filter taken from a saved MRP model.
 * It then lets the join and where hooks extend the FROM and WHERE text and collect SQL parameters,
 * and stores the rows in RawResult. AfterExcute reads RawResult, so it must run after OnExcute;
 * for sales orders it first removes some rows before copying the rest into the shared result.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using ORM = Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport
{
    /// <summary>
    /// A subclass supplies TargetFormId, the field descriptors and the bill type list; a null field
    /// turns off both its select column and its filter.
    /// </summary>
    public abstract class AbstractDataPolicy
    {
        #region 字段定义
        /// <summary>
        /// 上下文
        /// </summary>
        protected DataPolicyContext DataPolicyContext { get; set; }
        /// <summary>
        /// 获取查询数据
        /// </summary>
        protected ORM.DynamicObjectCollection RawResult;
        /// <summary>
        /// 目标单据元数据
        /// </summary>
        private FormMetadata _targetformMetadata;
        /// <summary>
        /// 选择字段项
        /// </summary>
        private List<string> _selectedItem;
        /// <summary>
        /// 物料字段
        /// </summary>
        protected abstract Field MaterialField { get; }
        /// <summary>
        /// 业务组织
        /// </summary>
        protected abstract Field OrgField { get; }
        /// <summary>
        /// 单过滤日期字段
        /// </summary>
        protected abstract Field DateField { get; }
        /// <summary>
        /// 单据类型
        /// </summary>
        protected abstract Field BillTypeField { get; }
        /// <summary>
        /// 库存字段
        /// </summary>
        protected virtual Field StockField
        {
            get
            {
                // Null is the default, so the stock filter in OnPrepareWhereFilter is skipped
                // unless a subclass overrides this.
                return null;
            }
        }
        #endregion

        #region 定制属性列表
        /// <summary>
        /// 单据类型
        /// </summary>
        protected abstract List<string> BillTypeId { get; }
        /// <summary>
        /// 获取需要修正的单据列表
        /// 用于修正决策而非事实数据,如销售订单的行终止、预测的审核状态
        /// </summary>
        protected abstract List<ORM.DynamicObject> DSBillInfos { get; }
        /// <summary>
        /// 需要筛选的字段
        /// 如预测,预留类型，订单类型，上级预测订单
        /// </summary>
        protected abstract List<string> FilterFields { get; }
        /// <summary>
        /// 自定义需要筛选的字段
        /// 如计量单位，本位币
        /// </summary>
        protected abstract List<string> NeedSelectFilterFields { get; }
        /// <summary>
        /// 目标单据标识
        /// </summary>
        public virtual string GetTargetFormId { get { return TargetFormId; } }
        /// <summary>
        /// 目标单据标识
        /// </summary>
        protected abstract string TargetFormId { get; }
        /// <summary>
        /// 获取选择列表
        /// </summary>
        public virtual List<string> GetSelectItems { get { return SelectedItems; } }
        /// <summary>
        /// 获取内码
        /// </summary>
        public virtual string GetInterId { get { return "FID"; } }
        /// <summary>
        /// 获取分录内码
        /// </summary>
        public virtual string GetEntryId { get { return null; } }
        /// <summary>
        /// 工作方案保存单据标识
        /// </summary>
        protected virtual string MrpMdlNumber { get { return String.Empty; } }
        /// <summary>
        /// 选择字段
        /// </summary>
        protected virtual List<string> SelectedItems
        {
            get
            {
                // The list is built on the first read and cached, so later changes to the abstract
                // properties are not reflected in it.
                if (_selectedItem == null)
                {
                    _selectedItem = new List<string>();
                    if (BillTypeField != null)
                    {
                        // Each field key is aliased to a ResultStandar column name so that every
                        // policy returns the same column names.
                        _selectedItem.Add(string.Format("{0} AS {1}", BillTypeField.Key, ResultStandar.BillType));
                    }
                    if (MaterialField != null)
                    {
                        // A material field adds two columns. For a key "FMaterialId" it adds
                        // "FMaterialId AS" the Material name and "FMaterialId.FMasterId AS" the
                        // MtrlMastId name.
                        _selectedItem.Add(string.Format("{0} AS {1}", MaterialField.Key, ResultStandar.Material));
                        _selectedItem.Add(string.Format("{0}.FMasterId AS {1}", MaterialField.Key, ResultStandar.MtrlMastId));
                    }
                    if (OrgField != null)
                    {
                        _selectedItem.Add(string.Format("{0} AS {1}", OrgField.Key, ResultStandar.OrgId));
                    }
                    if (DateField != null)
                    {
                        _selectedItem.Add(string.Format("{0} AS {1}", DateField.Key, ResultStandar.Date));
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(TargetFormId))
                    {
                        // The form id is written as a quoted literal, so every returned row
                        // carries the form it came from.
                        _selectedItem.Add(string.Format("'{0}' AS {1}", TargetFormId, ResultStandar.FormId));
                    }
                    if (NeedSelectFilterFields != null)
                    {
                        foreach (var item in NeedSelectFilterFields)
                        {
                            // Extra items are added verbatim, so they must already be valid select
                            // expressions for this form.
                            _selectedItem.Add(item);
                        }
                    }
                }
                return _selectedItem;
            }
        }
        /// <summary>
        /// 目标单据元数据
        /// </summary>
        protected virtual FormMetadata TargetFormMetadata
        {
            get
            {
                if (_targetformMetadata == null)
                {
                    // Loaded once on first use; it depends on DataPolicyContext, which the
                    // constructor sets.
                    _targetformMetadata = AppMetadataContext.LoadWithNoVerCheck(this.DataPolicyContext.Context, TargetFormId);
                }
                return _targetformMetadata;
            }
        }
        #endregion

        public AbstractDataPolicy(DataPolicyContext dataPolicyContext)
        {
            // The select list and metadata are built later from this context, so the context must
            // be set before any query method runs.
            this.DataPolicyContext = dataPolicyContext;
        }
        #region 定制方法列表
        /// <summary>
        /// 获取单据的QueryTable
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        protected EntityTable GetQueryTableInfo(QueryInfo queryInfo, Field field)
        {
            // The entity key plus an optional suffix gives the entity table name; for example
            // EntityKey "FEntity" with Suffix "Ref" looks up "FEntity_Ref".
            var key = field.EntityKey;
            if (!String.IsNullOrWhiteSpace(field.Suffix))
            {
                key = key + "_" + field.Suffix;
            }
            return queryInfo.GetEntityTable(key);
        }
        /// <summary>
        /// 组合SQL语句
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        protected string SQLWhereAppend(string item1, string item2)
        {
            // Joins two where fragments. Two blanks give an empty string, a single non-blank
            // fragment is returned as is, and two non-blank fragments give " a AND b ".
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item1) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(item2))
            {
                return String.Empty;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item1) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(item2))
            {
                return item1;
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item1) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(item2))
            {
                return item2;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item1) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(item2))
            {
                return String.Format(" {0} AND {1} ", item1, item2);
            }
            return string.Empty;
        }
        /// <summary>
        /// 获取字段所在表的别名列表
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        protected Dictionary<string, string> GetFiledTableMap(QueryObject queryObj, List<string> fields)
        {
            // The key is the upper-cased column name, and the value is the table alias with a
            // trailing dot, or empty when the query has no alias for that table. Callers can
            // therefore put the value straight in front of the column name. Two fields with the
            // same column name make Dictionary.Add throw.
            var dictionary = new Dictionary<string, string>();
            foreach (var fid in fields)
            {
                var field = TargetFormMetadata.BusinessInfo.GetField(fid);
                var value = String.Empty;
                if (!queryObj.DicTableAlias.TryGetValue(field.TableName, out value))
                {
                    dictionary.Add(field.FieldName.ToUpperInvariant(), string.Empty);
                    continue;
                }
                dictionary.Add(field.FieldName.ToUpperInvariant(), String.Format("{0}.", value));
            }
            return dictionary;
        }

        /// <summary>
        /// 执行前，加载查询结果
        /// </summary>
        public virtual void BeforeExcute()
        {
        }
        /// <summary>
        /// 执行查询语句
        /// </summary>
        public virtual void OnExcute()
        {
            // The saved MRP filter and the cached select list form the base query; the hooks below
            // only append to its FROM and WHERE text.
            var param = new QueryBuilderParemeter()
            {
                FormId = TargetFormId,
                BusinessInfo = TargetFormMetadata.BusinessInfo,
                FilterClauseWihtKey = PrepareMrpFilter(this.MrpMdlNumber),
                SelectItems = SelectorItemInfo.CreateItems(this.SelectedItems.ToArray())
            };
            var sqlParams = new List<SqlParam>();
            // The SQL parameters are gathered in one list across both hooks, so parameter names
            // such as @FMATERIALID and @FORGID must stay distinct.
            var queryObj = AppServiceContext.QueryService.GetQueryObject(this.DataPolicyContext.Context, param);
            // This runs before the join and where hooks, so a subclass can reshape the query
            // object before the filters read its table aliases.
            OnPrepareQueryObject(queryObj, TargetFormMetadata.BusinessInfo.GetQueryInfo());
            OnPrepareJoinFilter(queryObj, sqlParams);
            OnPrepareWhereFilter(queryObj, sqlParams);
            // The final SQL text runs with every collected parameter, and RawResult is replaced by
            // the returned rows.
            this.RawResult = AppServiceContext.DbUtils.ExecuteDynamicObject(this.DataPolicyContext.Context, queryObj.ToSqlQueryString(), sqlParams.ToArray());
        }
        /// <summary>
        /// 对获取的信息进行逻辑处理
        /// </summary>
        public virtual void AfterExcute()
        {
            // Pruning runs before AddRange, so removed rows never reach the shared result.
            this.RepairRawResult();
            this.DataPolicyContext.Result.AddRange(this.RawResult.ToList());
        }
        /// <summary>
        /// 准备QueryObject
        /// </summary>
        /// <param name="queryObj"></param>
        protected virtual void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {

        }
        /// <summary>
        /// 准备连接过滤字段
        /// </summary>
        protected virtual void OnPrepareJoinFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            StringBuilder builder = new StringBuilder();
            // A material filter is applied only when master ids were requested and the form has a
            // material field. The field is joined to T_BD_MATERIAL and then to the split list of
            // distinct master ids, which keeps only rows whose material master is in that list. If
            // the field's table has no alias in the query, no material filter is added.
            if (this.DataPolicyContext.QueryParameter.MtrlMastIds.Keys.Count > 0 && MaterialField != null)
            {
                string materialKey = string.Empty;
                if (queryObj.DicTableAlias.TryGetValue(MaterialField.TableName, out materialKey))
                {
                    builder.AppendFormat(" INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID={0}.{1} ", materialKey, MaterialField.FieldName).AppendLine();
                    builder.AppendFormat(" INNER JOIN TABLE(fn_StrSplit(@FMATERIALID,',',1)) MTRLT ON MTRLT.FID=TM.FMasterId ");
                    sqlParams.Add(new SqlParam("@FMATERIALID", KDDbType.udt_inttable, this.DataPolicyContext.QueryParameter.MtrlMastIds.Values.Distinct().ToArray()));
                }
            }
            // Ten or more organizations are joined through a table-valued parameter, while fewer
            // go into the where clause. For example, 12 ids become this join and 3 ids become an
            // IN list there.
            if (this.DataPolicyContext.QueryParameter.OrgIds.Count >= 10 && OrgField != null)
            {
                string orgKey = string.Empty;
                if (queryObj.DicTableAlias.TryGetValue(OrgField.TableName, out orgKey))
                {
                    builder.Append(string.Format(" INNER JOIN TABLE(fn_StrSplit(@FORGID,',',1)) ORGT ON {0}.{1}=ORGT.FID ", orgKey, OrgField.FieldName));
                    sqlParams.Add(new SqlParam("@FORGID", KDDbType.udt_inttable, this.DataPolicyContext.QueryParameter.OrgIds.ToArray()));
                }
            }
            // The joins are appended after the FROM text the query builder already produced, so
            // they can refer to its aliases.
            queryObj.SQLFrom = string.Format("{0} {1}", queryObj.SQLFrom, builder.ToString());
        }
        /// <summary>
        /// 准备过滤字段
        /// </summary>
        protected virtual void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            StringBuilder builder = new StringBuilder();
            // " 1=1 " lets every later condition begin with AND, whichever of them are added.
            builder.AppendLine(" 1=1 ");
            #region 过滤组织
            // This covers 1 to 9 organizations and matches the join case above. One id gives an
            // equality test, 2 to 9 ids are written inline as an IN list, and zero ids add no
            // organization filter.
            if (this.DataPolicyContext.QueryParameter.OrgIds.Count < 10 && this.DataPolicyContext.QueryParameter.OrgIds.Count > 0 && OrgField != null)
            {
                string orgKey = string.Empty;
                if (queryObj.DicTableAlias.TryGetValue(OrgField.TableName, out orgKey))
                {
                    if (this.DataPolicyContext.QueryParameter.OrgIds.Count == 1)
                    {
                        builder.AppendFormat(" AND {0}.{1}={2} ", orgKey, OrgField.FieldName, this.DataPolicyContext.QueryParameter.OrgIds.First());

                    }
                    else
                    {
                        builder.AppendLine(string.Format(" AND {0}.{1} IN ({2}) ", orgKey, OrgField.FieldName, String.Join(",", this.DataPolicyContext.QueryParameter.OrgIds)));
                    }
                }
            }
            #endregion
            #region 过滤日期
            string dateKey = string.Empty;
            // The PLN_FORECAST form is never filtered by date here, even when it has a date field.
            if (this.DateField != null && !StringUtils.EqualsIgnoreCase(TargetFormId, "PLN_FORECAST"))
            {
                if (queryObj.DicTableAlias.TryGetValue(DateField.TableName, out dateKey))
                {
                    string sqlDateFormat = string.Empty;
                    string beginDateFormat = string.Empty;
                    String endDateFormat = string.Empty;
                    // SQL Server compares the parameter strings directly, while other databases
                    // convert them with TO_DATE. In both cases the begin date is cut to 00:00:00
                    // of its day and the end date keeps its own time, so an EndDate at midnight
                    // covers only that instant of its day.
                    if (this.DataPolicyContext.Context.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        sqlDateFormat = (string.Format(" AND {0}.{1} >= @BEGINDATE AND {0}.{1}<= @ENDDATE", dateKey, DateField.FieldName));
                        beginDateFormat = "yyyy-MM-dd 00:00:00.000";
                        endDateFormat = "yyyy-MM-dd HH:mm:ss.fff";
                    }
                    else
                    {
                        sqlDateFormat = (string.Format(" AND {0}.{1} >= TO_DATE(@BEGINDATE,'yyyy-MM-dd HH24:mi:ss') AND {0}.{1}<= TO_DATE(@ENDDATE,'yyyy-MM-dd HH24:mi:ss')", dateKey, DateField.FieldName));
                        beginDateFormat = "yyyy-MM-dd 00:00:00";
                        endDateFormat = "yyyy-MM-dd HH:mm:ss";
                    }
                    builder.AppendLine(sqlDateFormat);
                    sqlParams.Add(new SqlParam("@BEGINDATE", KDDbType.String, this.DataPolicyContext.QueryParameter.BeginDate.ToString(beginDateFormat)));
                    sqlParams.Add(new SqlParam("@ENDDATE", KDDbType.String, this.DataPolicyContext.QueryParameter.EndDate.ToString(endDateFormat)));
                }
            }
            #endregion
            #region 过滤单据类型
            string billTypeKey = string.Empty;
            // The ids are quoted and joined with "','"; for example ["a","b"] gives IN ('a','b').
            // An empty BillTypeId list adds no bill type filter.
            if (BillTypeField != null && BillTypeId.Count > 0)
            {
                if (queryObj.DicTableAlias.TryGetValue(BillTypeField.TableName, out billTypeKey))
                {
                    builder.AppendLine(string.Format(" AND {0}.{1} IN ('{2}')", billTypeKey, BillTypeField.FieldName, String.Join("','", BillTypeId)));
                }
            }
            #endregion
            #region 过滤仓库
            if (!ListUtils.IsEmpty(this.DataPolicyContext.QueryParameter.StockId) && !ObjectUtils.IsNullOrEmpty(this.StockField))
            {
                // The alias from GetFiledTableMap already ends with a dot, which is why the format
                // below puts no dot between alias and column. If the table has no alias, the
                // column is left unqualified.
                var fieldDictionary = this.GetFiledTableMap(queryObj, new List<string> { this.StockField.Key });
                string key = string.Empty;
                if (fieldDictionary.TryGetValue(this.StockField.FieldName.ToUpperInvariant(), out key))
                {
                    builder.AppendFormat(" AND {0}{1} IN({2}) ", key, this.StockField.FieldName, String.Join(",", this.DataPolicyContext.QueryParameter.StockId)).AppendLine();
                }
            }
            #endregion
            #region 补充查询条件
            // The new conditions are ANDed with any where text that the query builder derived from
            // FilterClauseWihtKey.
            queryObj.SQLWhere = SQLWhereAppend(queryObj.SQLWhere, builder.ToString());
            #endregion
        }
        /// <summary>
        /// 准备MRP的过滤条件
        /// </summary>
        protected virtual string PrepareMrpFilter(string mrpMdlNumber)
        {
            string filter = string.Empty;
            // DstFilter of the MRP_DATAPOLICY record found under this number is the base filter;
            // when no record is found, the base is empty.
            ORM.DynamicObject mrpModel = MFGBillFieldLinkUtil.LoadDataMapObject(this.DataPolicyContext.Context, "MRP_DATAPOLICY", mrpMdlNumber);
            if (mrpModel != null)
            {
                filter = mrpModel.GetDynamicValue<string>("DstFilter");
            }
            if (TargetFormMetadata != null)
            {
                // When the form has an FCancelStatus bill status field, only rows whose value is
                // 'A' are kept. "AND" is added only when a filter already exists, so an empty base
                // gives " <key>='A' ".
                BillStatusField billStatus = TargetFormMetadata.BusinessInfo.GetField("FCancelStatus") as BillStatusField;
                if (billStatus != null)
                {
                    filter += String.Format(" {0} {1}='A' ", (String.IsNullOrWhiteSpace(filter) ? "" : "AND"), billStatus.Key);
                }
            }
            return filter;
        }

        #region 修正SQL返回的单据完整约束,方便后面获取关联单据的之类的
        /// <summary>
        /// 修正返回结果集的完成约束
        /// </summary>
        private void RepairRawResult()
        {
            // Only sales order results are pruned; every other form keeps all of its queried rows.
            if (!StringUtils.EqualsIgnoreCase(TargetFormId, "SAL_SaleOrder"))
                return;

            // Only bill infos whose CsdNoApprove reads false are used; with none of them, nothing
            // is removed.
            var csdBill = DSBillInfos.Where(w => !w.GetDynamicObjectItemValue<bool>("CsdNoApprove", true)).ToList();//已审核CSD销售订单
            if (ListUtils.IsEmpty(csdBill))
                return;
            // Rows are matched on the bill type column chosen in SelectedItems, so it relies on
            // BillTypeField being set.
            HashSet<string> typeIds = new HashSet<string>(csdBill.Select(s => s.GetDynamicValue<string>("BillTypeId_Id")));

            // The loop walks backward so that RemoveAt does not shift rows that have not been
            // checked yet.
            for (int index = this.RawResult.Count - 1; index >= 0; index--)
            {
                string rawTypeID = this.RawResult[index].GetDynamicObjectItemValue<string>(ResultStandar.BillType);
                if (typeIds.Contains(rawTypeID))
                {
                    string rawCloseStatus = this.RawResult[index].GetDynamicObjectItemValue<string>(ResultStandar.DocumentStatus);

                    // Among rows with a matching bill type, any row whose DocumentStatus column is
                    // not "C" (compared ignoring case) is dropped.
                    if (!StringUtils.EqualsIgnoreCase(rawCloseStatus, "C"))
                    {
                        this.RawResult.RemoveAt(index);//SQL获取的数据未关闭,则移除
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 把时间转换为Sql格式的日期输出
        /// </summary>
        /// <param name="dateTime">时间格式</param>
        /// <returns>sql的时间格式</returns>
        protected string GetKsqlDatetime(DateTime dateTime)
        {
            // Writes a KSQL timestamp literal such as {ts'yyyy-MM-dd HH:mm:ss'}; any milliseconds
            // are dropped.
            return "{ts " + "\'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "\'" + "}";
        }
        #endregion

    }
}
