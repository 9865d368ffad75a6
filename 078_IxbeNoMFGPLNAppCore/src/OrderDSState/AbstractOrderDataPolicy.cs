/*
 * Base class for policies that read order or demand rows of one target form into the shared option
 * object. Subclasses name the form and the fields for org, customer, date, bill number, material
 * and so on. GetSelectItems aliases these fields to a fixed set of column names, so rows from
 * every form have the same shape. OnExecute runs only when the option's RLDatas hold rows for this
 * form. It builds a query limited to the ids those rows reference, then adds join and where
 * conditions from the org, customer, date and saler options. It runs the SQL, passes the rows to
 * ReviseData and appends them to OrderDatas.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState
{
    /// <summary>
    /// 订单数据抓取策略
    /// </summary>
    public abstract class AbstractOrderDataPolicy : AbstractDataPolicy
    {
        #region 业务特性属性
        /// <summary>
        /// 分析目标单据ID
        /// </summary>
        protected abstract string _TargetFormId { get; }

        /// <summary>
        /// 组织字段
        /// </summary>
        protected abstract Field OrgField { get; }

        /// <summary>
        /// 客户字段
        /// </summary>
        protected abstract Field CustField { get; }

        /// <summary>
        /// 业务员字段
        /// </summary>
        protected abstract Field SalerField { get; }

        /// <summary>
        /// 日期字段：单据行级日期，明细日期
        /// </summary>
        protected abstract Field DateField { get; }

        /// <summary>
        /// 单据编号
        /// </summary>
        protected abstract Field BillNoField { get; }

        /// <summary>
        /// 单据行号字段
        /// </summary>
        protected abstract string BillSeqKey { get; }

        /// <summary>
        /// 产品字段
        /// </summary>
        protected abstract Field MaterialField { get; }

        /// <summary>
        /// 产品属性字段
        /// </summary>
        protected abstract Field AuxPropField { get; }

        /// <summary>
        /// BOM版本字段
        /// </summary>
        protected abstract Field BomField { get; }

        /// <summary>
        /// 关联订单号
        /// </summary>
        protected abstract Field MtoNoField { get; }

        /// <summary>
        /// 主基本单位编码
        /// </summary>
        protected abstract Field BaseUnitField { get; }
        /// <summary>
        /// 业务数量
        /// </summary>
        protected abstract string BusinessQtyField { get; }
        #endregion

        #region 公共属性
        /// <summary>
        /// 订单id
        /// </summary>
        protected virtual string _TargetFId { get { return "FID"; } }

        /// <summary>
        /// 订单分录Id
        /// </summary>
        protected virtual string _TargetFEntryId { get { return "FEntity_FEntryID"; } }

        /// <summary>
        /// 查询表选择字段
        /// </summary>
        protected virtual List<string> _SelectedItems { get; set; }

        /// <summary>
        /// 过滤字段
        /// </summary>
        protected virtual List<string> FilterFields { get; set; }

        /// <summary>
        /// Cache behind TargetFormMetadata; it is filled on first read.
        /// </summary>
        private FormMetadata _TargetFormMetadata;
        /// <summary>
        /// 当前单据元数据
        /// </summary>
        protected virtual FormMetadata TargetFormMetadata
        {
            get
            {
                // The metadata is loaded once per instance without a version check; later reads
                // reuse the same object.
                if (object.ReferenceEquals(this._TargetFormMetadata, null))
                {
                    this._TargetFormMetadata = AppMetadataContext.LoadWithNoVerCheck(this.Context, this._TargetFormId);
                }

                return this._TargetFormMetadata;
            }
        }

        /// <summary>
        /// 唯一标识(编号)
        /// </summary>
        protected virtual string MrpMdlNumber { get { return string.Empty; } }
        #endregion

        #region 接口实现
        /// <summary>
        /// 表单ID
        /// </summary>
        public virtual string GetTargetFormId { get { return this._TargetFormId; } }
        #endregion

        #region 自定义操作

        /// <summary>
        /// 获取查询字段(动态取值，查询字段由实体重写的字段决定)
        /// </summary>
        protected virtual List<string> GetSelectItems
        {
            get
            {
                // The list is built once and reused, because only an empty or null list triggers a
                // rebuild. Each subclass field maps to a fixed alias, and a missing field becomes
                // a constant, so the row layout does not depend on the form.
                if (ListUtils.IsEmpty(this._SelectedItems))
                {
                    this._SelectedItems = new List<string>();
                    // The form id goes in as a quoted literal, so each row records the form it
                    // came from.
                    this._SelectedItems.Add(string.Format("'{0}' AS ObjectTypeId_Id", this._TargetFormId));

                    this._SelectedItems.Add(string.Format("{0} AS BillId", this._TargetFId));
                    // With no entry-id key, BillEId is the constant 0, so header-only forms still
                    // produce the column.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._TargetFEntryId))
                        this._SelectedItems.Add(string.Format("{0} AS BillEId", this._TargetFEntryId));
                    else
                        this._SelectedItems.Add("0 AS BillEId");

                    if (!Object.ReferenceEquals(this.OrgField, null))
                        this._SelectedItems.Add(string.Format("{0} AS OrgId_Id", this.OrgField.Key));
                    else
                        this._SelectedItems.Add("0 AS OrgId_Id");

                    if (!Object.ReferenceEquals(this.CustField, null))
                        this._SelectedItems.Add(string.Format("{0} AS CustId_Id", this.CustField.Key));
                    else
                        this._SelectedItems.Add("0 AS CustId_Id");

                    // Without a date field every row gets the database's current time as NeedDate.
                    if (!Object.ReferenceEquals(this.DateField, null))
                        this._SelectedItems.Add(string.Format("{0} AS NeedDate", this.DateField.Key));
                    else
                        this._SelectedItems.Add("GETDATE() AS NeedDate");

                    // A missing bill number becomes a single-space Unicode literal rather than
                    // NULL.
                    if (!Object.ReferenceEquals(this.BillNoField, null))
                        this._SelectedItems.Add(string.Format("{0} AS BillNo", this.BillNoField.Key));
                    else
                        this._SelectedItems.Add("N' ' AS BillNo");

                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.BillSeqKey))
                        this._SelectedItems.Add(string.Format("{0} AS BillSeq", this.BillSeqKey));
                    else
                        this._SelectedItems.Add("0 AS BillSeq");

                    if (!Object.ReferenceEquals(this.MaterialField, null))
                        this._SelectedItems.Add(string.Format("{0} AS MaterialId_Id", this.MaterialField.Key));
                    else
                        this._SelectedItems.Add("0 AS MaterialId_Id");

                    if (!Object.ReferenceEquals(this.AuxPropField, null))
                        this._SelectedItems.Add(string.Format("{0} AS AuxPropId_Id", this.AuxPropField.Key));
                    else
                        this._SelectedItems.Add("0 AS AuxPropId_Id");

                    if (!Object.ReferenceEquals(this.BomField, null))
                        this._SelectedItems.Add(string.Format("{0} AS BomId_Id", this.BomField.Key));
                    else
                        this._SelectedItems.Add("0 AS BomId_Id");

                    if (!Object.ReferenceEquals(this.MtoNoField, null))
                        this._SelectedItems.Add(string.Format("{0} AS MTONO", this.MtoNoField.Key));
                    else
                        this._SelectedItems.Add("N' ' AS MTONO");

                    // The fallback here is written as 0.0, while the other id fallbacks are 0.
                    if (!Object.ReferenceEquals(this.BaseUnitField, null))
                        this._SelectedItems.Add(string.Format("{0} AS BaseUnitId_Id", this.BaseUnitField.Key));
                    else
                        this._SelectedItems.Add("0.0 AS BaseUnitId_Id");

                    // BusinessQty has no fallback: when the key is blank the column is left out of
                    // the rows entirely.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.BusinessQtyField))
                        this._SelectedItems.Add(string.Format("{0} AS BusinessQty", this.BusinessQtyField));
                }
                return this._SelectedItems;
            }
        }

        /// <summary>
        /// 获取字段所属表对应的别名
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        protected Dictionary<string, string> GetFiledTableMap(QueryObject queryObj, List<string> fields)
        {
            // Maps each field's upper-cased column name to its table alias followed by a dot, for
            // example "t1." when the field's table is aliased t1 in the query. The value is an
            // empty string when the table has no alias in queryObj.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // A null or empty field list gives an empty map.
            if (ListUtils.IsEmpty(fields)) { return dic; }

            foreach (string field in fields)
            {
                // A key that the form does not define makes GetField return nothing, and the next
                // line then fails; two keys with the same column name make Add throw.
                Field fieldObj = this.TargetFormMetadata.BusinessInfo.GetField(field);
                string tableAlias = string.Empty;
                if (!queryObj.DicTableAlias.TryGetValue(fieldObj.TableName, out tableAlias))
                {
                    dic.Add(fieldObj.FieldName.ToUpperInvariant(), string.Empty);
                    continue;
                }
                else
                {
                    dic.Add(fieldObj.FieldName.ToUpperInvariant(), string.Format("{0}.", tableAlias));
                    continue;
                }
            }

            return dic;
        }

        /// <summary>
        /// 获取数据并暂存
        /// </summary>
        public override void OnExecute()
        {
            // Returns without querying when RLDatas hold no row that demands this form.
            bool cancelQuery = this.GetIsCancelQuery();
            if (cancelQuery) { return; }

            DynamicObjectCollection newData = null;

            // The form's own filter text, built from the data map and the cancel status, goes in
            // as the keyed filter clause. Connection-dependent conditions are added later as raw
            // SQL.
            QueryBuilderParemeter queryPara = new QueryBuilderParemeter
            {
                FormId = this._TargetFormId,
                BusinessInfo = this.TargetFormMetadata.BusinessInfo,
                SelectItems = SelectorItemInfo.CreateItems(GetSelectItems.ToArray()),
                FilterClauseWihtKey = this.PrepareMrpFilter(this.MrpMdlNumber)
            };

            List<SqlParam> sqlParams = new List<SqlParam>();
            // The extra join table must be on queryPara before GetQueryObject builds the query
            // from it. The two steps after need the built object's table aliases, so they come
            // after it.
            this.OnPrepareExtJoinTalbes(queryPara, sqlParams);

            // 构造Query参数
            QueryObject queryObj = AppServiceContext.QueryService.GetQueryObject(this.Context, queryPara);

            this.OnPrepareJoinFilter(queryObj, sqlParams);
            this.OnPrepareWhereFilter(queryObj, sqlParams);

            // 执行查询语句
            newData = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, QueryUtilExtend.ToSqlQueryString(queryObj), sqlParams.ToArray());
            if (!ListUtils.IsEmpty(newData))
            {
                // ReviseData may change the rows before they are merged; it does nothing unless a
                // subclass overrides it.
                this.ReviseData(newData);
                // OrderDatas gathers rows from every policy that runs, in policy order.
                this.ODSSOption.OrderDatas.AddRange(newData);
            }
        }

        /// <summary>
        /// 是否取消订单的查询
        /// </summary>
        protected virtual bool GetIsCancelQuery()
        {
            // Comparison ignores case, and a row with no DemandFormId never matches, so such rows
            // alone cancel the query.
            return !this.ODSSOption.RLDatas.Any(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue("DemandFormId", (string)null), this._TargetFormId));
        }

        /// <summary>
        /// 构造额外的连接表集合
        /// </summary>
        /// <returns></returns>
        protected virtual void OnPrepareExtJoinTalbes(QueryBuilderParemeter qbPara, List<SqlParam> sqlParams)
        {
            // The id list becomes a derived table named TT, joined on its FID column, so only
            // bills or entries referenced by RLDatas are read.
            var extJoinTalbe = new ExtJoinTableDescription();
            extJoinTalbe.TableNameAs = "TT";
            extJoinTalbe.FieldName = "FID";

            // For inventory the ids are strings from DemandInterId, passed as a varchar table
            // parameter and matched on the bill id. Requirement orders use DemandInterId as a
            // number on the bill id. Every other form uses DemandEntryId on the entry id. Distinct
            // keeps one copy of each id.
            if (StringUtils.EqualsIgnoreCase(_TargetFormId, "STK_Inventory"))
            {
                var orderIds = this.ODSSOption.RLDatas.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue("DemandFormId", (string)null), _TargetFormId)).Select(s => s.GetDynamicValue("DemandInterId", (string)null)).Distinct().ToArray();
                extJoinTalbe.TableName = String.Format("({0})", StringUtils.GetSqlWithCardinality(orderIds.Length, "@OrderIds", 2, false));
                extJoinTalbe.ScourceKey = this._TargetFId;
                sqlParams.Add(new SqlParam("@OrderIds", KDDbType.udt_varchartable, orderIds));
            }
            else if (StringUtils.EqualsIgnoreCase(_TargetFormId, "PLN_REQUIREMENTORDER"))
            {
                var orderIds = this.ODSSOption.RLDatas.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue("DemandFormId", (string)null), _TargetFormId)).Select(s => s.GetDynamicValue("DemandInterId", 0L)).Distinct().ToArray();
                extJoinTalbe.TableName = String.Format("({0})", StringUtils.GetSqlWithCardinality(orderIds.Length, "@OrderIds", 1, false));
                extJoinTalbe.ScourceKey = this._TargetFId;
                sqlParams.Add(new SqlParam("@OrderIds", KDDbType.udt_inttable, orderIds));
            }
            else
            {
                // If no RL row gives a DemandEntryId, GetDynamicValue yields 0 for that row, so 0
                // can appear among the ids.
                var orderIds = this.ODSSOption.RLDatas.Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue("DemandFormId", (string)null), _TargetFormId)).Select(s => s.GetDynamicValue("DemandEntryId", 0L)).Distinct().ToArray();
                extJoinTalbe.TableName = String.Format("({0})", StringUtils.GetSqlWithCardinality(orderIds.Length, "@OrderIds", 1, false));
                extJoinTalbe.ScourceKey = this._TargetFEntryId;
                sqlParams.Add(new SqlParam("@OrderIds", KDDbType.udt_inttable, orderIds));
            }

            qbPara.ExtJoinTables.Add(extJoinTalbe);
        }

        /// <summary>
        /// 构造连接查询过滤条件，通用的部分
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="sqlParams"></param>
        protected virtual void OnPrepareJoinFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            StringBuilder sb = new StringBuilder();

            string orgTableAs = string.Empty;
            // Ten or more orgs are matched by joining a table parameter named TT0. Fewer orgs are
            // handled as a where condition in OnPrepareWhereFilter, so each count takes one of the
            // two paths.
            if (this.ODSSOption.OrgIds.Count >= 10 && !object.ReferenceEquals(this.OrgField, null))
            {
                // When the org field's table has no alias in the query, no org join is added.
                if (queryObj.DicTableAlias.TryGetValue(this.OrgField.TableName, out orgTableAs))
                {
                    var orgIds = this.ODSSOption.OrgIds.Distinct().ToArray();
                    var orgSql = StringUtils.GetSqlWithCardinality(orgIds.Length, "@OrgIds", 1, true);
                    sb.AppendFormat(" INNER JOIN {0} TT0 ON TT0.FID={1}.{2} ", orgSql, orgTableAs, this.OrgField.FieldName).AppendLine();
                    sqlParams.Add(new SqlParam("@OrgIds", KDDbType.udt_inttable, orgIds));
                }
            }

            string custTableAs = string.Empty;
            if (!object.ReferenceEquals(this.CustField, null) && queryObj.DicTableAlias.TryGetValue(this.CustField.TableName, out custTableAs))
            {
                // The customer filter applies only for a master id above 0. It keeps rows whose
                // customer record has that master id, so every customer sharing the master
                // matches.
                if (this.ODSSOption.CustMasterId > 0)
                {
                    // 销售订单主客户自关联
                    sb.AppendFormat(" INNER JOIN T_BD_CUSTOMER TCUS ON TCUS.FCUSTID={0}.{1} AND TCUS.FMASTERID=@CustomerId ", custTableAs, this.CustField.FieldName).AppendLine();
                    sqlParams.Add(new SqlParam("@CustomerId", KDDbType.Int64, this.ODSSOption.CustMasterId));
                }
            }
            // The join text is appended after the existing FROM clause, so it can refer to aliases
            // the query already defines.
            queryObj.SQLFrom = string.Format("{0} {1}", queryObj.SQLFrom, sb.ToString());
        }

        /// <summary>
        /// 构造查询过滤条件，通用的部分
        /// </summary>
        protected virtual void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            StringBuilder sb = new StringBuilder();
            // The constant true condition lets every later condition start with AND, whether or
            // not any earlier one was added.
            sb.AppendLine(" 1=1 ");

            string orgTableAs = string.Empty;
            if (!object.ReferenceEquals(this.OrgField, null) && queryObj.DicTableAlias.TryGetValue(this.OrgField.TableName, out orgTableAs))
            {
                // For one org the filter is an equality with a parameter; 2 to 9 orgs are written
                // inline as an IN list. With no orgs no org condition is added.
                if (this.ODSSOption.OrgIds.Count == 1)
                {
                    sb.AppendFormat(" AND {0}.{1}=@OrgId ", orgTableAs, this.OrgField.FieldName).AppendLine();
                    sqlParams.Add(new SqlParam("@OrgId", KDDbType.Int64, this.ODSSOption.OrgIds[0]));
                }
                else if (this.ODSSOption.OrgIds.Count < 10 && this.ODSSOption.OrgIds.Count > 1)
                {
                    sb.AppendFormat(" AND {0}.{1} IN ({2}) ", orgTableAs, this.OrgField.FieldName, string.Join(",", this.ODSSOption.OrgIds)).AppendLine();
                }
            }

            string dateTableAs = string.Empty;
            if (!object.ReferenceEquals(this.DateField, null) && queryObj.DicTableAlias.TryGetValue(this.DateField.TableName, out dateTableAs))
            {
                // Forecast forms are not limited by the date range; for others both bounds are
                // inclusive, with BeginDate and EndDate from the option.
                if (!StringUtils.EqualsIgnoreCase(_TargetFormId, "PLN_FORECAST"))
                {
                    sb.AppendFormat(" AND ({0}.{1}>=@BeginDate AND {0}.{1}<=@EndDate) ", dateTableAs, this.DateField.FieldName).AppendLine();
                    sqlParams.Add(new SqlParam("@BeginDate", KDDbType.DateTime, this.ODSSOption.BeginDate));
                    sqlParams.Add(new SqlParam("@EndDate", KDDbType.DateTime, this.ODSSOption.EndDate));
                }
            }

            string salerTableAs = string.Empty;
            if (!object.ReferenceEquals(this.SalerField, null) && queryObj.DicTableAlias.TryGetValue(this.SalerField.TableName, out salerTableAs))
            {
                // A saler id of 0 or less adds no saler condition.
                if (this.ODSSOption.SalerId > 0)
                {
                    sb.AppendFormat(" AND {0}.{1}=@SalerId ", salerTableAs, this.SalerField.FieldName).AppendLine();
                    sqlParams.Add(new SqlParam("@SalerId", KDDbType.Int64, this.ODSSOption.SalerId));
                }
            }

            // The built conditions are joined with AND to any WHERE text the query already has.
            queryObj.SQLWhere = StringUtils.JoinFilterString(queryObj.SQLWhere, sb.ToString(), "AND");
        }

        /// <summary>
        /// 构造查询过滤条件，业务特殊的部分
        /// </summary>
        /// <returns></returns>
        protected virtual string PrepareMrpFilter(string mrpMdlNumber)
        {
            string where = string.Empty;
            // The data map is looked up under "MRP_DATAPOLICY" by the given number, which is an
            // empty string unless a subclass overrides MrpMdlNumber.
            DynamicObject dataMap = MFGBillFieldLinkUtil.LoadDataMapObject(this.Context, "MRP_DATAPOLICY", mrpMdlNumber);
            if (!object.ReferenceEquals(dataMap, null))
            {
                where = dataMap.GetDynamicValue<string>("DstFilter", (string)null);
            }

            // When the form has a cancel-status field of the bill-status type, the filter keeps
            // rows whose value is 'A'. AND is added only when there is already some filter text. A
            // null DstFilter counts as blank, and appending to it yields just the new condition.
            if (!object.ReferenceEquals(this.TargetFormMetadata, null))
            {
                BillStatusField bsField = this.TargetFormMetadata.BusinessInfo.GetField("FCancelStatus") as BillStatusField;
                if (!object.ReferenceEquals(bsField, null))
                {
                    where += string.Format(" {0} {1}='A' ", (string.IsNullOrWhiteSpace(where) ? "" : "AND"), bsField.Key);
                }
            }

            // The result may be an empty string when there is no data map and no cancel-status
            // field.
            return where;
        }

        /// <summary>
        /// 修订查询得到的订单数据
        /// </summary>
        /// <param name="datas"></param>
        protected virtual void ReviseData(IEnumerable<DynamicObject> datas)
        { }
        #endregion
    }
}
