/*
 * Supplies forecast-specific field mappings to AbstractOrderDataPolicy so the shared order query
 * can read forecast bills, including a quantity given as the SQL expression
 * FBaseQty-FBaseWriteOffQty and no salesperson field. Before the query runs, it adds two
 * constraints. When bill objects are selected, it joins a table-valued parameter of the selected
 * forecast entry ids onto the entry id key. It also appends a date filter that keeps a row when
 * either its start date or its end date falls inside the option's date window.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using IxbeNo.Core.MFG.EntityHelper;


namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy
{
    /// <summary>
    /// 数据策略
    /// </summary>
    public class FODataPolicy : AbstractOrderDataPolicy
    {
        /// <summary>
        /// 获取目标单据标识
        /// </summary>
        protected override string _TargetFormId => "PLN_FORECAST";

        /// <summary>
        /// 获取目标子表内码字段标识
        /// </summary>
        protected override string _TargetFEntryId => "FEntity_FEntryID";

        /// <summary>
        /// 获取组织字段
        /// </summary>
        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FForeOrgId");

        /// <summary>
        /// 获取客户字段
        /// </summary>
        protected override Field CustField => TargetFormMetadata.BusinessInfo.GetField("FCustID");

        /// <summary>
        /// 获取业务员字段
        /// </summary>
        protected override Field SalerField => null;

        /// <summary>
        /// 获取日期字段
        /// </summary>
        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FStartDate");

        /// <summary>
        /// 获取单据编号字段
        /// </summary>
        protected override Field BillNoField => TargetFormMetadata.BusinessInfo.GetField("FBillNo");

        /// <summary>
        /// 单据行号标识
        /// </summary>
        protected override string BillSeqKey => "FEntity_FSeq";

        /// <summary>
        /// 获取物料字段
        /// </summary>
        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialID");

        /// <summary>
        /// 获取辅助属性字段
        /// </summary>
        protected override Field AuxPropField => TargetFormMetadata.BusinessInfo.GetField("FAuxPropId");

        /// <summary>
        /// 获取计划专用Bom字段
        /// </summary>
        protected override Field BomField => TargetFormMetadata.BusinessInfo.GetField("FBomID");

        /// <summary>
        /// 获取计划跟踪号字段
        /// </summary>
        protected override Field MtoNoField => TargetFormMetadata.BusinessInfo.GetField("FMtoNo");

        /// <summary>
        /// 获取主单位字段
        /// </summary>
        protected override Field BaseUnitField => TargetFormMetadata.BusinessInfo.GetField("FBaseUnitID");

        /// <summary>
        /// 获取计划业务数量字段
        /// </summary>
        protected override string BusinessQtyField => string.Format("{0}-{1}", "FBaseQty", "FBaseWriteOffQty");

        /// <summary>
        /// 获取过滤条件字段
        /// </summary>
        protected override List<string> FilterFields => new List<string>
        {
            "FStartDate",
            "FEndDate"
        };


        protected override string MrpMdlNumber => "MRP_DP_FO_D";

        /// <summary>
        /// 前置条件中附加连接表
        /// </summary>
        /// <param name="qbPara">前置条件</param>
        /// <param name="sqlParams">sql参数集</param>
        protected override void OnPrepareExtJoinTalbes(QueryBuilderParemeter qbPara, List<SqlParam> sqlParams)
        {
            // The base setup runs first, so the joins and parameters it adds come before this
            // join.
            base.OnPrepareExtJoinTalbes(qbPara, sqlParams);
            // An empty selection adds no join, and all forecast rows matching the other filters
            // are queried.
            if (ListUtils.IsEmpty(ODSSOption.SelBillObjs))
                return;

            // Keeps only selected objects whose form is PLN_FORECAST and collects their distinct
            // entry ids. For example, selections with entry ids 5 and 5 on forecasts and 8 on a
            // sales order give rules = [5].
            object[] rules = ODSSOption.SelBillObjs
                                       .Where(w => w.GetDynamicValue<string>("RelationFormId_Id").EqualsIgnoreCase("PLN_FORECAST"))
                                       .Select(s => s.GetDynamicValue<object>("RelationEntryId")).Distinct().ToArray();
            // A selection with no forecast objects adds no join. ClassRegister registers this
            // policy only when such an object exists or nothing is selected.
            if (ListUtils.IsEmpty(rules))
                return;

            // The id list, sized by rules.Length, becomes a derived table aliased TTBO whose FID
            // is linked to the FEntity_FEntryID key of the forecast entries.
            ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription()
            {
                TableNameAs = "TTBO",
                FieldName = "FID",
                TableName = $@"({StringUtils.GetSqlWithCardinality(rules.Length, "@SellBillIds", 1, false)})",
                ScourceKey = _TargetFEntryId,
            };
            // The parameter name must match the one embedded in TableName above, and the ids
            // travel as an integer table type.
            sqlParams.Add(new SqlParam("@SellBillIds", KDDbType.udt_inttable, rules));
            qbPara.ExtJoinTables.Add(extJoinTable);
        }

        /// <summary>
        /// 附加前置条件
        /// </summary>
        /// <param name="queryObj">前置条件</param>
        /// <param name="sqlParams">sql参数集</param>
        protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            base.OnPrepareWhereFilter(queryObj, sqlParams);
            // The map is indexed with upper-case names below, and its value is prepended directly
            // to the column name. A key missing from the map makes the dictionary indexer throw
            // KeyNotFoundException.
            Dictionary<string, string> filedTableMap = GetFiledTableMap(queryObj, FilterFields);
            // A row passes if its start date or its end date lies within [BeginDate, EndDate],
            // bounds included. With a window of the 1st to the 31st, a forecast starting on the
            // 25th and ending on the 10th of the next month passes through its start date.
            string filterSql = $@" ((@BeginDate1 <= {filedTableMap["FSTARTDATE"]}FSTARTDATE AND {filedTableMap["FSTARTDATE"]}FSTARTDATE <= @EndDate1) OR (@BeginDate2 <= {filedTableMap["FENDDATE"]}FENDDATE AND {filedTableMap["FENDDATE"]}FENDDATE <= @EndDate2)) ";

            //外部未定义参数，此处定义
            sqlParams.Add(new SqlParam("@BeginDate1", KDDbType.DateTime, ODSSOption.BeginDate));
            // Each occurrence in the filter has its own parameter name, so each begin and end pair
            // is added twice with the same option values.
            sqlParams.Add(new SqlParam("@EndDate1", KDDbType.DateTime, ODSSOption.EndDate));
            sqlParams.Add(new SqlParam("@BeginDate2", KDDbType.DateTime, ODSSOption.BeginDate));
            sqlParams.Add(new SqlParam("@EndDate2", KDDbType.DateTime, ODSSOption.EndDate));
            // The date condition is ANDed onto whatever WHERE text the base call already produced.
            queryObj.SQLWhere = StringUtils.JoinFilterString(queryObj.SQLWhere, filterSql, "AND");
        }

        /// <summary>
        /// 重新构建数据
        /// </summary>
        protected virtual void ReviseData(IEnumerable<DynamicObject> datas)
        {
            // Passes the data to the base implementation unchanged.
            base.ReviseData(datas);
        }
    }
}
