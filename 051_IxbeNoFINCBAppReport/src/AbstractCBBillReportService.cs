/*
 * Builds cost-accounting bill reports on the easy-report plugin. It turns the user's filter into a
 * condition, builds the row filter and lets the base class fill the temporary table. It then
 * reworks that table with SQL. BuilderReportSqlAndTempTable fixes the order: InitCBParams,
 * ConvertCustomFilterToCondition, GetCustomerFilter, the base build, deletion of outsourced
 * production-order rows, then a grand-total row. Subclasses supply the filter text, the fields to
 * sum and the extra columns for the total row. The stored FilterCondition is read later by
 * GetReportTitles and the deletion step, and AuthorOrgIds, when a subclass fills it, replaces the
 * default permission org list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.ServicePlugIn.EasyReport;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 成本单据报表基类
    /// </summary>
    public abstract class AbstractCBBillReportService : EasyReportDataServicePlugIn
    {
        /// <summary>
        /// 合计
        /// </summary>
        protected string Summation = ResManager.LoadKDString("合计", "003218000008803", SubSystemType.FIN);

        /// <summary>
        /// Field keys parsed from NeedSumFields; it is null until AddTotalFieldRowData fills it
        /// just before GetSumFieldSql reads it.
        /// </summary>
        List<string> _fieldKeysNeedSum;


        /// <summary>
        /// 插入合计sql中，用到的必录项。如合计行插入核算组织为0，后续处理时增加过滤条件，以便排除合计行
        /// </summary>
        protected string MustInsertValue { get; set; }

        /// <summary>
        /// 插入合计sql中，用到的必录项字段
        /// </summary>
        protected string MustInsertFields { get; set; }

        /// <summary>
        /// 【这个字段很重要】
        /// 需要合计的字段，用逗号分隔开, 此项为必填项！！！
        /// 
        ///  合计行的处理，详见方法 AbstractCBBillReportService.AddTotalFieldRowData；
        /// </summary>
        protected string NeedSumFields { get; set; }

        /// <summary>
        /// 授权类型的组织id（客制化情况，权限组织不完全以核算组织为准）
        /// </summary>
        protected List<long> AuthorOrgIds { get; set; }

        /// <summary>
        /// 表示存储小数精度的字段；请确保此字段在表格中
        /// 此值对合计行的插入、和尾差冗余的处理有很重要的影响，请根据实际情况初始化
        /// </summary>
        protected string DecimalField { get; set; }


        /// <summary>
        /// 过滤条件(指 核算系统 、 核算组织、 账簿)
        /// </summary>
        CommonBillHeadCondition FilterCondition { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            CommonFunction.SetReportPropertyDisableQueryContext(this.Context, this.ReportProperty);

            base.Initialize();
        }

        /// <summary>
        /// Order matters here: DecimalField must be set before the total row is built, the
        /// condition must exist before GetCustomerFilter and the deletion step read it, and the
        /// filter string must be replaced before the base class builds the temp table.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            this.InitCBParams();

            // Kept in a field because GetReportTitles and DeleteOrgOutSrcProcessingData read it
            // after this call; the as cast gives null when an override returns a condition of
            // another type.
            FilterCondition = this.ConvertCustomFilterToCondition(filter) as CommonBillHeadCondition;

            //根据实际授权组织过滤数据
            filter.FilterParameter.FilterString = this.GetCustomerFilter(filter);
            // The base class fills tableName using the replaced filter string; with the default
            // "1=2" no row matches and the table stays empty.
            base.BuilderReportSqlAndTempTable(filter, tableName);

            //删除不是本组织的数据
            this.DeleteOrgOutSrcProcessingData(filter, tableName);

            //合计行
            this.AddTotalFieldRowData(tableName);
        }

        /// <summary>
        /// 设置账簿信息
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitle = new ReportTitles();

            // No titles are shown until BuilderReportSqlAndTempTable has stored a valid condition.
            if (FilterCondition == null || !FilterCondition.IsValid())
            {
                return reportTitle;
            }

            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;

            // Each title takes the NAME of the base-data object selected in the custom filter, so
            // all three selections must be filled when the condition is valid.
            reportTitle.AddTitle("FACCTGSYSTEMNAME", dyFilter.GetValue<DynamicObject>("ACCTGSYSTEMID")["NAME"].ToString());
            reportTitle.AddTitle("FACCTGORGNAME", dyFilter.GetValue<DynamicObject>("ACCTGORGID")["NAME"].ToString());
            reportTitle.AddTitle("FACCTPOLICYNAME", dyFilter.GetValue<DynamicObject>("ACCTPOLICYID")["NAME"].ToString());

            return reportTitle;
        }

        /// <summary>
        /// 因生产报表默认权限过滤是以 运营组织 ，而成本核算以 核算组织过滤数据，默认权限不够准确，需要重写以核算组织控制
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<long> GetOrgIdList(IRptParams filter)
        {
            // Falls back to the platform's default org list when no subclass has set AuthorOrgIds;
            // a non-empty list is returned as it is.
            if (AuthorOrgIds == null || AuthorOrgIds.Count == 0)
            {
                return base.GetOrgIdList(filter);
            }

            return AuthorOrgIds;
        }



        #region 过滤条件

        /// <summary>
        /// 初始化小数精度字段
        /// 
        /// 不同的报表可能需要修改DecimalField含义，因此通常需要重写此方法；
        /// </summary>
        protected virtual void InitCBParams()
        {
            // Default precision field; an override should call this or set DecimalField itself,
            // because the total-row precision update writes to this column.
            this.DecimalField = "FUnitID_FPrecision";
        }


        /// <summary>
        /// 获取自定义过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected virtual string GetCustomerFilter(IRptParams filter)
        {
            // Always-false predicate: a report that does not override this, or whose condition is
            // invalid, gets no rows.
            return "1=2";
        }

        /// <summary>
        /// 把用户，填写的报表过滤条件，转换对象子
        /// <para>报表需要特别处理时，应该重写</para>
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected virtual AbstractFilterCondition ConvertCustomFilterToCondition(IRptParams filter)
        {
            AbstractFilterCondition condition = new CommonBillHeadCondition();

            // With no custom filter an empty condition comes back, which callers check through
            // IsValid.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return condition;
            }

            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            {
                condition.AcntSystemId = dyFilter.GetValue<long>("ACCTGSYSTEMID_Id");
                condition.AcntOrgId = dyFilter.GetValue<long>("ACCTGORGID_Id");
                condition.AcntPolicyId = dyFilter.GetValue<long>("ACCTPOLICYID_Id");
            }

            return condition;
        }

        #endregion

        #region 处理报表临时表数据

        /// <summary>
        /// 删除已经外协工序委外数据(仅在查看本核算组织的生产订单时处理该问题)
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tempTable"></param>
        private void DeleteOrgOutSrcProcessingData(IRptParams filter, string tempTable)
        {
            // Only the report with form id CB_INPUTINFOPRT is trimmed; every other report skips
            // this step.
            if (filter.FormId != "CB_INPUTINFOPRT")
                return;

            //根据核算体系、核算组织，取对应的OrgId(不管是否是成本中心)
            List<long> myOrg = CommonFunction.GetOrgIdsdByAccountOrgId(this.Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId);
            // No orgs under the selected accounting org means nothing to delete, and returning
            // here also keeps an empty IN() list out of the SQL.
            if (myOrg.Count == 0)
                return;

            if (myOrg != null && myOrg.Count > 0)
            {
                //删除其它核算组织的外工序。不能直接判断来源单据类型=‘PRD_PPBOM' And FROMORDERTYPE 为外工序，因为这样，外协工序模式下的生产订单数据会被抛弃掉。
                StringBuilder strSql = new StringBuilder();
                // Removes rows from production orders whose order type is outsourcing and whose
                // trustee org is one of myOrg; the org ids are longs joined into the text, while
                // the form id and order type go in as parameters.
                strSql.AppendFormat(" DELETE FROM {0} WHERE FSRCBILLFORMID=@PRD_MO", tempTable);
                strSql.AppendFormat(" AND FPROORDERTYPE=@OUTSRC AND FTRUSTEEORGID IN({0})", string.Join<long>(",", myOrg));
                List<SqlParam> parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@PRD_MO", DbType.String, "PRD_MO"));
                parameters.Add(new SqlParam("@OUTSRC", DbType.String, ProOrderType.OutSrc));
                DBUtils.Execute(this.Context, strSql.ToString(), parameters);
            }
        }
        /// <summary>
        /// 合计行数据添加，如果没有需要合计字段，将不做处理； 需求此方法SQL，请保证表结构字段顺序一致性；
        ///  合计行，业务上尾差冗余的处理；
        /// </summary>
        /// <param name="tableName"></param>
        private void AddTotalFieldRowData(string tableName)
        {
            string colSql = string.Empty;

            // Parses the subclass's NeedSumFields into the list that GetSumFieldSql reads next.
            _fieldKeysNeedSum = CBCommonCoreFunction.GetNeedSumFieldsList(this.NeedSumFields);
            {
                colSql = this.GetSumFieldSql();
            }

            // No fields to sum means no total row.
            if (string.IsNullOrWhiteSpace(colSql))
            {
                return;
            }

            StringBuilder strSql = new StringBuilder();
            {
                // MAX over an empty table is NULL, which comes back as the 0 passed as default
                // below, so identityId is 1 only when the table has no rows; rows numbered 1 to 5
                // give the total row id 6.
                strSql.AppendFormat("select max(FIDENTITYID) as FIDENTITYID from {0}", tableName);
            }
            //先获取最大顺序ID,后续递增1
            long identityId = DBUtils.ExecuteScalar<long>(this.Context, strSql.ToString(), 0) + 1;
            strSql.Clear();

            //如果查询值为：1=2，则为0
            if (identityId == 1)
                return;

            List<string> colSqlList = new List<string>();
            {

                // The insert column list and the select list must line up: FIDENTITYID, then one
                // column per summed field in _fieldKeysNeedSum order, then MustInsertFields
                // matched value for value by MustInsertValue, whose marker values let later steps
                // tell the total row apart.
                strSql.AppendFormat(" insert /*+append*/ into {0} (FIDENTITYID,{1},{2}) ", tableName, String.Join(",", _fieldKeysNeedSum), MustInsertFields);
                strSql.AppendFormat(" select {0},{1},{2} from {3} ", identityId, colSql, this.MustInsertValue, tableName);
                colSqlList.Add(strSql.ToString());
                strSql.Clear();
            }
            //处理合计小数精度，当数据记录行合计出现的是空的话，就会出问题，那么此时使用全部记录集中的最大的精度作为合计行的精度
            strSql.AppendFormat(" update {0} as t0 set {1}=(", tableName, this.DecimalField);
            // The subquery's max FIDENTITYID is now the new total row, so only that row is
            // updated, and only when its precision is null; it takes the highest precision in the
            // table, so data rows with precision 2 and 4 give the total row 4.
            strSql.AppendFormat(" select a.FPrecision from (", tableName);
            strSql.AppendFormat(" select max({0}) as FPrecision,max(FIDENTITYID) as FIDENTITYID from {1} ", this.DecimalField, tableName);
            strSql.AppendFormat(" )a where a.FIDENTITYID=t0.FIDENTITYID ", tableName);
            strSql.AppendFormat(" )", tableName);
            strSql.AppendFormat(" where t0.{0} is null ", this.DecimalField);
            colSqlList.Add(strSql.ToString());
            strSql.Clear();

            // Both statements go in one batch with the insert first, so the update finds the new
            // row.
            DBUtils.ExecuteBatch(this.Context, colSqlList, 10);




        }


        /// <summary>
        /// 添加合计行的合计SQL
        /// </summary>
        /// <returns></returns>
        private string GetSumFieldSql()
        {

            // An empty list gives an empty string, which AddTotalFieldRowData treats as nothing to
            // sum.
            if (_fieldKeysNeedSum.Count == 0)
            {
                return string.Empty;
            }

            List<string> resultSql = new List<string>();
            foreach (var fieldKey in this._fieldKeysNeedSum)
            {
                // Field keys go into the SQL text unchanged, so each must be a column of the temp
                // table; FQTY,FAMOUNT gives sum(FQTY),sum(FAMOUNT).
                var fieldSql = string.Format("sum({0})", fieldKey);
                resultSql.Add(fieldSql);
            }

            return string.Join(",", resultSql);

        }

        #endregion
    }
}
