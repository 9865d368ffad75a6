/*
 * Builds a cost-related report by staging bill rows in a scratch table, filling in derived columns
 * with SQL, and then copying the rows into the report's result table. BuilderReportSqlAndTempTable
 * fixes the order of work. It first converts the user's custom filter into FilterCondition, then
 * creates the scratch table from the field map and special columns, loads and updates rows, trims
 * them, copies them with SELECT INTO and adds summation rows. FilterCondition is the shared state
 * that nearly every SQL builder reads, so the conversion must run before any table step.
 * Subclasses shape each report through the virtual hooks: default bill forms, extra data loading,
 * totals, row removal, extra update statements, where clause and sort order. The non-virtual
 * helpers for stock-in and outsourcing only return SQL lists for those hooks to run.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 费用相关报表基类
    /// </summary>
    public abstract class AbstractHSRelatedRpt : CBReportBaseService
    {
        /// <summary>
        /// Read from parameter data on each build and used only when the report table is written. A
        /// value of 0 or more is emitted as a literal FPRICEDIGITS column for every row; a negative
        /// value switches that column to the currency's own precision.
        /// </summary>
        protected int PriceDigits { get; set; }

        /// <summary>
        /// Replaced by a fresh instance in the constructor and in InitCBParams, then filled by
        /// ConvertCustomFilterToCondition. Every SQL builder below reads its periods, org, policy,
        /// currency and number ranges from here, so it must be filled before GetBillData runs.
        /// </summary>
        protected HSRelatedRptCondition FilterCondition { get; set; }

        /// <summary>
        /// Set by subclasses; ConvertCustomFilterToCondition copies it into the condition's
        /// HSRelatedRptEnum on every conversion.
        /// </summary>
        protected HSRelatedRpt HSRelatedRptEnum { get; set; }

        /// <summary>
        /// Creating the condition here means GetOrgIdList and the SQL builders never see a null
        /// FilterCondition, even before a filter is converted.
        /// </summary>
        public AbstractHSRelatedRpt()
            : base()
        {
            FilterCondition = new HSRelatedRptCondition();
        }

        protected override void InitCBParams()
        {
            base.InitCBParams();
            // Resetting after the base initialisation drops any ranges, dates or bill forms left
            // by an earlier conversion, so they cannot leak into the next run.
            FilterCondition = new HSRelatedRptCondition();
        }

        /// <summary>
        /// 根据过滤条件构建报表SQL，并把数据加载到结果临时表中
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base work runs first; the conversion on the next line then overwrites
            // FilterCondition, which every later step reads.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            // Passing FilterCondition itself means the conversion fills the same object the later
            // steps use, and it also reassigns the property at its end.
            this.ConvertCustomFilterToCondition(filter, FilterCondition);
            //价格小数位，小于0时取币别的价格小数位
            PriceDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            //获取报表必须要取的字段
            Dictionary<string, KeyAlaises> dataFields = GetDataFieldByCfg();
            // A generated name for the staging table; tableName receives no rows until
            // TransferDataToRptTable.
            string strTempTable = CommonFunction.GetTempTableName(Context);
            try
            {
                // Order matters. The scratch table must exist with every column before GetBillData
                // inserts and updates rows. RemoveNoNeededData trims it before the copy, and
                // summation rows go into the final table only after the copy has created it.
                CreateTempTableByFields(strTempTable, dataFields);

                GetBillData(strTempTable, dataFields);

                RemoveNoNeededData(strTempTable);

                TransferDataToRptTable(strTempTable, tableName, dataFields);

                InsertSummationData(tableName);

                //采集表的统计信息
                CommonFunction.GetAnalyzeTableStat(Context, tableName);
            }
            finally
            {
                // The scratch table is dropped in finally, so it is removed even when a step above
                // throws. The result table is left for the caller.
                CommonFunction.DropTempTable(Context, strTempTable, true);
            }
        }

        public override List<long> GetOrgIdList(IRptParams filter)
        {
            // When the condition fails IsValid the base org list is returned. Otherwise the report
            // is restricted to one org: with AcntOrgId 100 the result is the single-item list
            // {100}.
            if (this.FilterCondition.IsValid() == false)
            {
                return base.GetOrgIdList(filter);
            }
            return new List<long>() { this.FilterCondition.AcntOrgId };
        }

        /// <summary>
        /// 转换客户过滤项至其过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="condition"></param>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            HSRelatedRptCondition con = condition as HSRelatedRptCondition;
            // Without a custom filter the method returns early, and FilterCondition keeps whatever
            // values it already had.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return;
            }
            // The base conversion runs before the fields below are read. AcntPolicyId, used a few
            // lines down for the period dates, is not assigned in this method.
            base.ConvertCustomFilterToCondition(filter, con);
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            con.Year = customFilter.GetValue<int>("Year");
            con.Period = customFilter.GetValue<int>("Period");
            con.HSRelatedRptEnum = this.HSRelatedRptEnum;
            // ISSHOWDETAIL is read with false as the fallback.
            con.IsShowDetailByExpense = customFilter.GetValue<bool>("ISSHOWDETAIL", false);
            // The start and end dates of the chosen year and period come from the accounting
            // policy. When no dates are returned, StartDate and EndDate keep their previous
            // values.
            JSONObject eDate = CommonFunction.GetPeriodDateNext(Context, con.AcntPolicyId, con.Year, con.Period);
            if (eDate != null)
            {
                con.StartDate = Convert.ToDateTime(eDate.Get("startDate"));
                con.EndDate = Convert.ToDateTime(eDate.Get("endDate"));
            }

            // Done through a virtual hook so that a subclass can read its cost center range from
            // other filter fields.
            SetCostCenterRange(customFilter, con);
            // Each range bound is set only when the referenced item's id is positive, and the
            // item's Number is copied rather than its id. Range checks therefore compare code
            // strings, and an unselected side leaves that end of the range open.
            if (customFilter.GetValue<long>("STARTEXPENSEID_Id") > 0)
            {
                con.StartExpenseItemNo = (customFilter["STARTEXPENSEID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("ENDEXPENSEID_Id") > 0)
            {
                con.EndExpenseItemNo = (customFilter["ENDEXPENSEID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("STARTMATERIALID_Id") > 0)
            {
                con.StartProductNumber = (customFilter["STARTMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            if (customFilter.GetValue<long>("ENDMATERIALID_Id") > 0)
            {
                con.EndProductNumber = (customFilter["ENDMATERIALID"] as DynamicObject)["Number"].ToString();
            }
            // Bill number bounds are taken as typed text and may be null or empty; builders test
            // them with IsNullOrEmptyOrWhiteSpace before use.
            con.StartBillNumber = customFilter.GetValue<string>("STARTBILLNO");
            con.EndBillNumber = customFilter.GetValue<string>("ENDBILLNO");
            //生产订单单号
            con.StartBillNo = customFilter.GetValue<string>("STARTPROORDERID");
            // StartBillNo and EndBillNo hold production order numbers. GetTransWhereSqlForStockIn
            // compares them with tmp.FORDERNUMBER.
            con.EndBillNo = customFilter.GetValue<string>("ENDPROORDERID");
            string strMulBillType = customFilter.GetValue<string>("MULBILLTYPE");
            // MULBILLTYPE is a comma-separated selection. When it is blank, the subclass's
            // GetDefaultBillFormIds supplies the list instead.
            con.BillFormIds = GetBillFormIdsBySelected(strMulBillType);
            //完工数量报表取入库单的配置过滤条件
            if (this is CompletionQtyRpt)
            {
                // Only the completion-quantity report receives the stock-in configuration filter;
                // every other report leaves CongfigFilter as it was.
                con.CongfigFilter = CBAppCommFunction.GetStockInConfigFilter(this.Context, string.Empty, false);
            }
            // Stores the converted object as the shared condition for the later steps.
            this.FilterCondition = con;
        }

        /// <summary>
        /// The base version reads STARTCOSTCID and ENDCOSTCID the same way as the other ranges: a
        /// positive id gives a bound, and the bound holds the item's Number. Those numbers are
        /// later compared as strings, for example 'CC01' &lt;= ccenter.FNUMBER &lt;= 'CC10'.
        /// </summary>
        protected virtual void SetCostCenterRange(DynamicObject dynamicObject, HSRelatedRptCondition filterCondition)
        {
            if (dynamicObject.GetValue<long>("STARTCOSTCID_Id") > 0)
            {
                filterCondition.StartCostCenterNo = (dynamicObject["STARTCOSTCID"] as DynamicObject)["Number"].ToString();
            }
            if (dynamicObject.GetValue<long>("ENDCOSTCID_Id") > 0)
            {
                filterCondition.EndCostCenterNo = (dynamicObject["ENDCOSTCID"] as DynamicObject)["Number"].ToString();
            }
        }

        /// <summary>
        /// 获取报表字段,以及建库时的sql
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<string, KeyAlaises> GetDataFieldByCfg()
        {
            // Maps each field key to a group of columns. Every KeyAlais holds a key, the scratch
            // column alias and that column's DDL. CreateTempTableByFields joins all DDL texts, and
            // TransferDataToRptTable selects every alias as tmp.<alias>, so aliases must be unique
            // across all groups and be valid column names. Overrides can call base and add further
            // groups.
            Dictionary<string, KeyAlaises> dictionary = new Dictionary<string, KeyAlaises>();
            string sqlAlias = string.Empty;
            string codeSqlAlias = string.Empty;
            KeyAlaises keyAlaises = new KeyAlaises();
            // Name columns use GetAlias, so this column becomes FCargoOwnerId_FNAME next to the id
            // column FCargoOwnerId.
            sqlAlias = GetAlias("FCargoOwnerId", "FNAME");
            keyAlaises.Add(new KeyAlais("FNAME", sqlAlias, string.Format(" {0} nvarchar(255) null default ''", sqlAlias)));
            keyAlaises.Add(new KeyAlais("FCargoOwnerId", "FCargoOwnerId", string.Format(" {0} int null ", "FCargoOwnerId")));
            dictionary.AddWithoutExists("FCargoOwnerId", keyAlaises);


            //单据类型内码
            keyAlaises = new KeyAlaises();
            // FBillFromId holds form id strings such as PRD_INSTOCK. Later statements filter on
            // these ids, and it is the first default sort key.
            keyAlaises.Add(new KeyAlais("FBillFromId", "FBillFromId", string.Format(" {0} varchar(255) null default ''", "FBillFromId")));
            dictionary.AddWithoutExists("FBillFromId", keyAlaises);


            keyAlaises = new KeyAlaises();
            sqlAlias = GetAlias("FBillTypeId", "FNAME");
            // Declared not null with default '', so rows inserted without a bill type still get an
            // empty string.
            keyAlaises.Add(new KeyAlais("FBillTypeId", "FBillTypeId", string.Format(" {0} varchar(255) not null default ''", "FBillTypeId")));
            keyAlaises.Add(new KeyAlais("FNAME", sqlAlias, string.Format(" {0} nvarchar(255) null default ''", sqlAlias)));
            dictionary.AddWithoutExists("FBillTypeId", keyAlaises);



            keyAlaises = new KeyAlaises();
            // FBillFromId, FBILLIDKEY and FEntryIdKey together identify a source bill row. They
            // are the default ORDER BY keys and the match keys in several merges.
            keyAlaises.Add(new KeyAlais("FBILLIDKEY", "FBILLIDKEY", string.Format(" {0} int not null default 0", "FBILLIDKEY")));
            dictionary.AddWithoutExists("FBILLIDKEY", keyAlaises);

            //分录Id
            keyAlaises = new KeyAlaises();
            // Entry id of the row's own bill. Cost center and product type merges match on it
            // together with FBillFromId.
            keyAlaises.Add(new KeyAlais("FEntryIdKey", "FEntryIdKey", string.Format(" {0} int not null default 0", "FEntryIdKey")));
            dictionary.AddWithoutExists("FEntryIdKey", keyAlaises);

            //单据编号
            keyAlaises = new KeyAlaises();
            keyAlaises.Add(new KeyAlais("FBILLNOKEY", "FBILLNOKEY", string.Format(" {0} nvarchar(255) null default ''", "FBILLNOKEY")));
            dictionary.AddWithoutExists("FBILLNOKEY", keyAlaises);

            //源单号
            keyAlaises = new KeyAlaises();
            // Order number and, below, its line sequence. UpdateCrossOrgBussinessDept matches them
            // against the production order's bill number and line sequence, and the stock-in where
            // clause filters on the number.
            keyAlaises.Add(new KeyAlais("FOrderNumber", "FOrderNumber", string.Format(" {0} nvarchar(255) null default ''", "FOrderNumber")));
            dictionary.AddWithoutExists("FOrderNumber", keyAlaises);

            keyAlaises = new KeyAlaises();
            // Defaults to 0. TransferDataToRptTable shows 0 as an empty string rather than as a
            // number.
            keyAlaises.Add(new KeyAlais("FOrderNumberSeq", "FOrderNumberSeq", string.Format(" {0} int not null default 0", "FOrderNumberSeq")));
            dictionary.AddWithoutExists("FOrderNumberSeq", keyAlaises);

            keyAlaises = new KeyAlaises();
            // UpdateProductType joins this column to T_SUB_REQORDERENTRY.FEntryID.
            keyAlaises.Add(new KeyAlais("FORDERENTRYID", "FORDERENTRYID", string.Format(" {0} int not null default 0", "FORDERENTRYID")));
            dictionary.AddWithoutExists("FORDERENTRYID", keyAlaises);

            //物料信息
            keyAlaises = new KeyAlaises();
            // The material group carries the id plus the name, number and specification columns;
            // the specification gets a wider 1200-character column.
            sqlAlias = GetAlias("FMaterialField", "FNAME");
            codeSqlAlias = GetAlias("FMaterialField", "FNUMBER");
            keyAlaises.Add(new KeyAlais("FMaterialField", "FMaterialField", string.Format(" {0} int not null default 0", "FMaterialField")));
            keyAlaises.Add(new KeyAlais("FNAME", sqlAlias, string.Format(" {0} nvarchar(255) null default ''", sqlAlias)));
            keyAlaises.Add(new KeyAlais("FNUMBER", codeSqlAlias, string.Format(" {0} nvarchar(255) null default ''", codeSqlAlias)));
            keyAlaises.Add(new KeyAlais("FSPECIFICATION", "FSPECIFICATION", string.Format(" {0} nvarchar(1200) null default ''", "FSPECIFICATION")));
            dictionary.AddWithoutExists("FMaterialField", keyAlaises);

            //仓库信息
            keyAlaises = new KeyAlaises();
            // Only a name column is created for the stock, with no id column of its own.
            sqlAlias = GetAlias("FStockField", "FNAME");
            keyAlaises.Add(new KeyAlais("FNAME", sqlAlias, string.Format(" {0} nvarchar(255) null default ''", sqlAlias)));
            dictionary.AddWithoutExists("FStockField", keyAlaises);

            //仓位
            keyAlaises = new KeyAlaises();
            sqlAlias = GetAlias("FStockLocField", "FNAME");
            keyAlaises.Add(new KeyAlais("FStockLocField", "FStockLocField", string.Format(" {0} int not null default 0", "FStockLocField")));
            keyAlaises.Add(new KeyAlais("FNAME", sqlAlias, string.Format(" {0} nvarchar(1024) null default ''", sqlAlias)));
            dictionary.AddWithoutExists("FStockLocField", keyAlaises);
            //车间
            keyAlaises = new KeyAlaises();
            // Workshop department id. UpdateCrossOrgBussinessDept sets it to 0 for certain
            // cross-org production rows before cost centers are derived.
            keyAlaises.Add(new KeyAlais("FDEPTFIELD", "FDEPTFIELD", string.Format(" {0} int not null default 0", "FDEPTFIELD")));
            dictionary.AddWithoutExists("FDEPTFIELD", keyAlaises);

            //BOM信息
            keyAlaises = new KeyAlaises();
            // Unlike most text columns, this one and the batch name below are nullable with no
            // default.
            codeSqlAlias = GetAlias("FBOMNumberField", "FNUMBER");
            keyAlaises.Add(new KeyAlais("FNUMBER", codeSqlAlias, string.Format(" {0} nvarchar(510) null ", codeSqlAlias)));
            dictionary.AddWithoutExists("FBOMNumberField", keyAlaises);

            //批号
            keyAlaises = new KeyAlaises();
            sqlAlias = GetAlias("FBatchField", "FNAME");
            keyAlaises.Add(new KeyAlais("FNAME", sqlAlias, string.Format(" {0} nvarchar(510) null ", sqlAlias)));
            dictionary.AddWithoutExists("FBatchField", keyAlaises);

            //库存状态
            keyAlaises = new KeyAlaises();
            sqlAlias = GetAlias("FSTOCKSTATUSFIELD", "FNAME");
            keyAlaises.Add(new KeyAlais("FNAME", sqlAlias, string.Format(" {0} nvarchar(255) null default ''", sqlAlias)));
            dictionary.AddWithoutExists("FSTOCKSTATUSFIELD", keyAlaises);

            //辅助属性
            keyAlaises = new KeyAlaises();
            sqlAlias = GetAlias("FAidPropertyField", "FNAME");
            keyAlaises.Add(new KeyAlais("FAidPropertyField", "FAidPropertyField", string.Format(" {0} int not null default 0", "FAidPropertyField")));
            keyAlaises.Add(new KeyAlais("FNAME", sqlAlias, string.Format(" {0} nvarchar(1024) null default ''", sqlAlias)));
            dictionary.AddWithoutExists("FAidPropertyField", keyAlaises);

            //基本单位
            keyAlaises = new KeyAlaises();
            sqlAlias = GetAlias("FBASICUNITFIELD", "FNAME");
            // TransferDataToRptTable joins this unit id to T_BD_UNIT to produce FQTYDIGITS, so
            // rows whose unit is 0 or unknown get a null quantity precision.
            keyAlaises.Add(new KeyAlais("FBASICUNITFIELD", "FBASICUNITFIELD", string.Format(" {0} int not null default 0", "FBASICUNITFIELD")));
            keyAlaises.Add(new KeyAlais("FNAME", sqlAlias, string.Format(" {0} nvarchar(255) null default ''", sqlAlias)));
            dictionary.AddWithoutExists("FBASICUNITFIELD", keyAlaises);

            //数量
            keyAlaises = new KeyAlaises();
            // Quantities are stored as decimal(28,10), so up to ten fractional digits survive
            // staging.
            keyAlaises.Add(new KeyAlais("FQtyField", "FQtyField", string.Format(" {0} decimal(28,10) not null default 0", "FQtyField")));
            dictionary.AddWithoutExists("FQtyField", keyAlaises);

            // 增加供应商信息用于委外加工统计中供应商信息需要取委外工单中的供应商列
            keyAlaises = new KeyAlaises();
            codeSqlAlias = GetAlias("FSupplierField", "FNUMBER");
            sqlAlias = GetAlias("FSupplierField", "FNAME");
            // Supplier number and name default to a single space, not ''. UpdateSupplierInfo fills
            // only rows whose FSupplierField is still 0, writing the FSupplierField_FNUMBER and
            // FSupplierField_FNAME aliases built here.
            keyAlaises.Add(new KeyAlais("FNUMBER", codeSqlAlias, string.Format(" {0} nvarchar(255) not null default ' '", codeSqlAlias)));
            keyAlaises.Add(new KeyAlais("FNAME", sqlAlias, string.Format(" {0} nvarchar(255) not null default ' '", sqlAlias)));
            keyAlaises.Add(new KeyAlais("FSupplierField", "FSupplierField", string.Format(" {0} int not null default 0 ", "FSupplierField")));
            dictionary.AddWithoutExists("FSupplierField", keyAlaises);

            // 源单单据类型
            keyAlaises = new KeyAlaises();
            // Filled later by UpdateFBillTypeName for production and outsourced rows; it stays
            // null elsewhere.
            keyAlaises.Add(new KeyAlais("FSourceBillTypeName", "FSourceBillTypeName", string.Format(" {0} nvarchar(255) null", "FSourceBillTypeName")));
            dictionary.AddWithoutExists("FSourceBillTypeName", keyAlaises);

            return dictionary;
        }

        public virtual Dictionary<string, string> CreateSpecialFields()
        {
            // Each DDL entry ends with a comma because CreateTempTableByFields joins these with no
            // separator and places them before the comma-joined field columns. Any override must
            // keep a trailing comma on every entry. FCOSTCENTERID 0 means "no cost center yet",
            // and FLINEDATATYPE defaults to the data-line value used by the update filters.
            Dictionary<string, string> dic = new Dictionary<string, string>() {
                                                    { "FPRODUCTIONTYPE", string.Format(" FPRODUCTIONTYPE nvarchar(80) not null default '',")},
                                                    //过滤条件的成本中心
                                                    { "FCOSTCENTERID", string.Format(" FCOSTCENTERID int not null default 0,")},
                                                    { "FLINEDATATYPE", string.Format(" FLINEDATATYPE int not null default {0},",(int)LineTypeEnum.DataLine)}
                                            };
            return dic;
        }

        public virtual List<string> GetBillFormIdsBySelected(string strMulBillType)
        {
            // Blank input falls back to the defaults. Otherwise the text is split on commas
            // without trimming: "PRD_INSTOCK,SP_InStock" gives two ids, while "a,,b" gives three
            // entries, one of them empty.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strMulBillType))
            {
                return GetDefaultBillFormIds();
            }
            return strMulBillType.Split(',').ToList();
        }

        public virtual List<string> GetDefaultBillFormIds()
        {
            // The base default is an empty list; subclasses override it to name their forms.
            return new List<string>();
        }

        public virtual void GetDataByProOrderCustomFilter(string strTempTable)
        {

        }



        /// <summary>
        /// 插入合计数据
        /// </summary>
        public virtual void InsertTotalByExpenseItem(string strTempTable)
        {

        }

        /// <summary>
        /// 插入合计数据
        /// </summary>
        public virtual void InsertSummationData(string tableName)
        {
        }

        /// <summary>
        /// 获取要更新的sql
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <returns></returns>
        public virtual List<string> GetUpdateTempTableInfos(string strTempTable)
        {
            // The cost center statement comes first in the list and the production type statements
            // second. Building the cost center statement also runs UpdateCrossOrgBussinessDept at
            // once, before any statement in this list executes. Subclasses usually extend the list
            // by overriding this method.
            List<string> lstSql = new List<string>();
            lstSql.Add(UpdateCostCenterByDeptId(strTempTable));
            lstSql.AddRange(UpdateProductionTypeByFormId(strTempTable));
            return lstSql;
        }
        /// <summary>
        /// 更新成本中心，源于生产委外期间调整
        /// </summary>
        /// <param name="strTempTable"></param>
        public virtual void UpdateCostCenterForSrcCenter(string strTempTable)
        {
            // The range starts at the filter's year and period.
            YearPeriod startYP = new YearPeriod() { Year = FilterCondition.Year, Period = FilterCondition.Period };
            YearPeriod endYP = null;
            // If either end year or end period is 0, the range collapses to the start period
            // alone.
            if (FilterCondition.EndYear == 0 || FilterCondition.EndPeriod == 0)
            {
                endYP = startYP;
            }
            else
            {
                endYP = new YearPeriod() { Year = FilterCondition.EndYear, Period = FilterCondition.EndPeriod };
            }
            // The current year and period are passed to ExchangeHistoryTable together with the
            // range. It returns a view name over T_HS_OutInStockSeq and its _H history table, used
            // as seq below.
            YearPeriod curYP = new YearPeriod() { Year = FilterCondition.CurYear, Period = FilterCondition.CurPeriod };
            //构造生产出入库和收退料单的年结表视图
            string seqView = PublicFunction.ExchangeHistoryTable(startYP, endYP, curYP, "T_HS_OutInStockSeq", "T_HS_OutInStockSeq_H", "V_HS_OutInStockSeq");

            // Rows are limited to accounting results of this dimension, which comes from the
            // filter's accounting system, org and policy.
            long dimensionId = AppServiceContext.CommonService.GetDimensionIDByAcctPolicy(
                        Context, this.FilterCondition.AcntSystemId, this.FilterCondition.AcntOrgId, this.FilterCondition.AcntPolicyId);
            StringBuilder sbSql = new StringBuilder();
            // For PRD_INSTOCK and PRD_RetStock rows whose product dimension belongs to an OUTSRC
            // production order, FCOSTCENTERID is overwritten with that dimension's cost center.
            // Matching uses entry id and form id. GetBillData runs this after the update batch, so
            // it replaces cost centers that were derived from departments.
            sbSql.AppendFormat(@" merge into {0} T0 using(", strTempTable);
            sbSql.AppendFormat(@" select distinct dime.FCOSTCENTERID,seq.FBILLENTRYID,seq.FBILLID,tm.FBILLFROMID from  {0} seq ", seqView);
            sbSql.AppendFormat(@" inner join t_hs_outacctg ag on ag.FID=seq.FACCTGID ");
            sbSql.AppendFormat(@" inner join T_CB_PROORDERDIME dime on seq.FPRODUCTDIMEID=dime.FPRODUCTDIMEID ");
            sbSql.AppendFormat(@" inner join {0} tm on tm.FEntryIdKey=seq.FBILLENTRYID and tm.FBILLFROMID=seq.FBILLFROMID where dime.FPROORDERTYPE='{1}' and tm.FBILLFROMID in('{2}','{3}') and ag.FDIMENSIONID={4}) T1",
                strTempTable, ProOrderType.OUTSRC.ToString(), "PRD_INSTOCK", "PRD_RetStock", dimensionId);
            sbSql.AppendFormat(@" on T1.FBILLENTRYID=T0.FEntryIdKey and T0.FBILLFROMID=T1.FBILLFROMID ");
            sbSql.AppendFormat(@" when matched then update set T0.FCOSTCENTERID = T1.FCOSTCENTERID");
            // Runs at once against the scratch table rather than returning SQL like the list
            // builders do.
            DBUtils.Execute(Context, sbSql.ToString());
        }

        public virtual string UpdateCostCenterByDeptId(string strTempTable)
        {
            StringBuilder sbCostWhere = new StringBuilder();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartCostCenterNo))
            {
                // Single quotes are doubled to keep the literal intact, so O'B becomes 'O''B'.
                // Both bounds are inclusive string comparisons on the cost center number.
                sbCostWhere.AppendFormat(" AND ccenter.FNUMBER >= '{0}'", FilterCondition.StartCostCenterNo.Replace("'", "''"));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndCostCenterNo))
            {
                sbCostWhere.AppendFormat(" AND ccenter.FNUMBER <= '{0}'", FilterCondition.EndCostCenterNo.Replace("'", "''"));
            }
            // Runs immediately, so department ids are adjusted before the returned cost center
            // statement is executed later.
            UpdateCrossOrgBussinessDept(strTempTable);//跨组织委托加工生产工单，采用受托方委外车间
            // Only rows that still have no cost center are assigned one; rows that already carry
            // one are left unchanged.
            string strSubWhere = " and t0.FCOSTCENTERID=0";
            return CBAppCommFunction.UpdateCostCenterByDeptIdForSubCostCenter(Context, strTempTable, sbCostWhere.ToString(), strSubWhere);
        }

        public virtual List<string> UpdateProductionTypeByFormId(string strTempTable)
        {
            // The placeholders are table, production type text, form id and line type. Only data
            // lines are touched.
            string strTemp = " update {0} set FPRODUCTIONTYPE = N'{1}' where FBillFromId='{2}' and flinedatatype={3} ";
            // The same template with an extra "no cost center" test. For PRD forms the plain
            // Producted_Comm update is followed by this Producted_WW update. With the list run in
            // order after the cost center step, a PRD_INSTOCK data line with FCOSTCENTERID 12
            // stays Producted_Comm, while one still at 0 ends as Producted_WW.
            string strTemp2 = string.Format("{0} and fcostcenterid=0 ", strTemp);
            List<string> lstSql = new List<string>();
            //完工生产 1、生产入库单 2、生产退库单
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Comm, "PRD_INSTOCK", (int)LineTypeEnum.DataLine));
            // Return bills get the same classification as their receipt counterparts.
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Comm, "PRD_RetStock", (int)LineTypeEnum.DataLine));
            //完工外协 1、生产入库单 2、生产退库单
            lstSql.Add(string.Format(strTemp2, strTempTable, CBInternationalConst.Producted_WW, "PRD_INSTOCK", (int)LineTypeEnum.DataLine));
            lstSql.Add(string.Format(strTemp2, strTempTable, CBInternationalConst.Producted_WW, "PRD_RetStock", (int)LineTypeEnum.DataLine));
            //标准生产 1、完工入库单 2、完工退库单
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Sim, "SP_InStock", (int)LineTypeEnum.DataLine));
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Sim, "SP_OUTSTOCK", (int)LineTypeEnum.DataLine));
            //委外加工 入库单
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_WW, "STK_InStock", (int)LineTypeEnum.DataLine));
            //委外加工 退料单
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_WW, "PUR_MRB", (int)LineTypeEnum.DataLine));

            // Production feed, pick and return bills follow the same two-step pattern: always
            // Producted_Comm first, then Producted_WW where no cost center was found.
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Comm, "PRD_FeedMtrl", (int)LineTypeEnum.DataLine));
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Comm, "PRD_PickMtrl", (int)LineTypeEnum.DataLine));
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Comm, "PRD_ReturnMtrl", (int)LineTypeEnum.DataLine));
            lstSql.Add(string.Format(strTemp2, strTempTable, CBInternationalConst.Producted_WW, "PRD_FeedMtrl", (int)LineTypeEnum.DataLine));
            lstSql.Add(string.Format(strTemp2, strTempTable, CBInternationalConst.Producted_WW, "PRD_PickMtrl", (int)LineTypeEnum.DataLine));
            lstSql.Add(string.Format(strTemp2, strTempTable, CBInternationalConst.Producted_WW, "PRD_ReturnMtrl", (int)LineTypeEnum.DataLine));

            // Simplified-production pick and return bills are always Producted_Sim, regardless of
            // cost center.
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Sim, "SP_PickMtrl", (int)LineTypeEnum.DataLine));
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Sim, "SP_ReturnMtrl", (int)LineTypeEnum.DataLine));
            //委外加工-补料、领料、退料单
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_WW, "SUB_FEEDMTRL", (int)LineTypeEnum.DataLine));
            // Outsourced feed, pick and return bills are set to Producted_WW without any cost
            // center test.
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_WW, "SUB_PickMtrl", (int)LineTypeEnum.DataLine));
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_WW, "SUB_RETURNMTRL", (int)LineTypeEnum.DataLine));

            //返工生产-入库、出库
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Rem, "REM_INSTOCK", (int)LineTypeEnum.DataLine));
            // Rework forms are always Producted_Rem. Any form id missing from this list keeps the
            // '' default in FPRODUCTIONTYPE.
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Rem, "REM_OUTSTOCK", (int)LineTypeEnum.DataLine));
            //返工生产-返工领料单、退料单
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Rem, "REM_PickMtrl", (int)LineTypeEnum.DataLine));
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Rem, "REM_ReturnMtrl", (int)LineTypeEnum.DataLine));
            //返工生产-返工调拨单
            lstSql.Add(string.Format(strTemp, strTempTable, CBInternationalConst.Producted_Rem, "REM_TransferDirect", (int)LineTypeEnum.DataLine));


            // Returns the statements without running them; UpdateTempTableInfos executes them.
            return lstSql;
        }



        /// <summary>
        /// 去除不需要的数据
        /// </summary>
        /// <param name="strTempTable"></param>
        public virtual void RemoveNoNeededData(string strTempTable)
        {
        }

        /// <summary>
        /// 转到报表结果表中
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="tableName"></param>
        /// <param name="dataFields"></param>
        public virtual void TransferDataToRptTable(string strTempTable, string tableName, Dictionary<string, KeyAlaises> dataFields)
        {
            // Every alias of every group becomes a tmp.<alias> column in the select, in the order
            // the groups are enumerated.
            List<KeyAlaises> lstKeyAlaise = dataFields.Select(o => o.Value).ToList();
            List<string> columnNames = new List<string>();
            foreach (var keyAlaises in lstKeyAlaise)
            {
                columnNames.AddRange(keyAlaises.Select(o =>
                {
                    return String.Format("tmp.{0}", o.Alais);
                }));
            }
            // The special columns are selected after the data columns, again prefixed with tmp.
            Dictionary<string, String> specialFields = CreateSpecialFields();
            // 序号为0时显示为空
            string strCode = String.Format("tmp.{0}", "FOrderNumberSeq");
            // The template placeholders are the source expression and the output alias. For
            // example 0 becomes '' and 3 becomes '3', so the result column holds text, not an
            // integer.
            string strQtyToVar = "(case when {0}=0 then '' else CONVERT(VARCHAR(30), {0}) end) AS {1}";
            if (columnNames.Contains(strCode))
            {
                // The plain column is removed and the converted expression is appended, so
                // FOrderNumberSeq moves to the end of the data column list.
                columnNames.Remove(strCode);
                columnNames.Add(string.Format(strQtyToVar, strCode, "FOrderNumberSeq"));
            }
            // Subclasses can rewrite further numeric columns in columnNames with the same
            // template; the base does nothing here.
            GetSpecialColumnsForUpdateToNulls(columnNames, strQtyToVar);

            StringBuilder sbSql = new StringBuilder();
            // SELECT ... INTO creates tableName from this query, so that table must not exist
            // beforehand.
            sbSql.AppendFormat("SELECT {0},", string.Join(",", columnNames));
            sbSql.AppendFormat(" {0},", string.Join(",", specialFields.Select(o => { return String.Format("tmp.{0}", o.Key); })));
            // Cost center number and localized name come from left joins, so rows with
            // FCOSTCENTERID 0 get nulls in both.
            sbSql.AppendLine(" cost.FNUMBER AS FCOSTCENTERNUMBER, cost_L.FNAME AS FCOSTCENTERNAME,");
            //金额小数位
            sbSql.AppendLine(" curr.FAMOUNTDIGITS,");
            //成本小数位
            if (PriceDigits >= 0)
            {
                // With PriceDigits 4, every row gets a literal FPRICEDIGITS of 4.
                sbSql.AppendFormat(" {0} as FPRICEDIGITS, ", this.PriceDigits);
            }
            else
            {
                // With a negative PriceDigits, such as -1, each row takes the precision of the
                // filter's currency instead.
                sbSql.AppendLine(" curr.FPRICEDIGITS, ");
            }
            //数量小数位
            sbSql.AppendLine(" unit.FPRECISION FQTYDIGITS,");
            // KSQL_SEQ is filled with the order fields, by default FBillFromId, FBILLIDKEY,
            // FEntryIdKey ascending, so the row sequence follows that ordering.
            sbSql.AppendFormat(" {0}", string.Format(KSQL_SEQ, this.GetKSqlSeqOrderFields()));
            sbSql.AppendFormat(" INTO {0} FROM {1} tmp", tableName, strTempTable);
            sbSql.AppendFormat(" LEFT JOIN {0} cost ON cost.FCOSTCENTERID=tmp.FCOSTCENTERID ", "T_CB_COSTCENTER");
            sbSql.AppendFormat(" LEFT JOIN {0} cost_L ON cost_L.FCOSTCENTERID=cost.FCOSTCENTERID ", "T_CB_COSTCENTER_L");
            sbSql.AppendFormat(" AND cost_L.FLOCALEID={0} ", LCID);
            // One currency from the filter is joined to every row. If no currency matches,
            // FAMOUNTDIGITS and the currency-based FPRICEDIGITS are null.
            sbSql.AppendFormat(" LEFT JOIN {0} curr ON curr.FCURRENCYID={1} ", "T_BD_CURRENCY", FilterCondition.CurrencyId);
            sbSql.AppendFormat(" LEFT JOIN {0} unit ON tmp.{1}=unit.FUNITID", "T_BD_UNIT", "FBASICUNITFIELD");
            // The base where clause is empty, so every scratch row is copied. A condition such as
            // GetTransWhereSqlForStockIn may use the tmp and cost aliases defined in this query.
            sbSql.AppendFormat(" {0}", GetTransWhereSql());
            FINDBUtils.ExecuteWithTime(Context, sbSql.ToString(), null);
        }

        public virtual void GetSpecialColumnsForUpdateToNulls(List<string> columnNames, string strQtyToVar)
        {
        }
        /// <summary>
        /// 获取报表SQL select中的 order by 语句
        /// </summary>
        /// <returns></returns>
        public virtual string GetKSqlSeqOrderFields()
        {
            // Override this to change the order of the rows the report shows.
            return string.Format("{0} ASC,{1} ASC,{2} ASC", "FBillFromId", "FBILLIDKEY", "FEntryIdKey");
        }

        /// <summary>
        /// 获取 sql 中 where 条件
        /// </summary>
        /// <returns></returns>
        public virtual string GetTransWhereSql()
        {
            // Overrides return a full clause including WHERE, since it is appended directly after
            // the joins.
            return string.Empty;
        }

        /// <summary>
        /// 根据储存的字符串返回单据Id列表
        /// </summary>
        /// <param name="strMulBillType"></param>
        /// <returns></returns>
        public List<string> GetBillFormsForStockIn(string strMulBillType)
        {
            // Maps production-order type codes to stock-in forms; for example "PO,RE" gives
            // PRD_INSTOCK, PRD_RetStock, REM_INSTOCK, REM_OUTSTOCK. Output order is fixed whatever
            // the input order, repeated codes add nothing extra and unknown codes are ignored.
            // Blank input returns the defaults, not an empty list.
            List<string> billFromIdList = new List<string>();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(strMulBillType))
            {
                return GetDefaultBillFormIds();
            }
            string[] strMuls = strMulBillType.Split(',');
            if (strMuls.Any(p => p == ProOrderType.PO.ToString()))
            {
                //生产入库
                billFromIdList.Add("PRD_INSTOCK");
                //生产退库
                billFromIdList.Add("PRD_RetStock");
            }
            if (strMuls.Any(p => p == ProOrderType.SI.ToString()))
            {
                //完工入库
                billFromIdList.Add("SP_InStock");
                //完工退库
                billFromIdList.Add("SP_OUTSTOCK");
            }
            if (strMuls.Any(p => p == ProOrderType.OUTSRC.ToString()))
            {
                //采购委外入库
                billFromIdList.Add("STK_InStock");
                //采购退料
                billFromIdList.Add("PUR_MRB");
            }
            if (strMuls.Any(p => p == ProOrderType.RE.ToString()))
            {
                //返工入库
                billFromIdList.Add("REM_INSTOCK");
                //返工出库
                billFromIdList.Add("REM_OUTSTOCK");
            }
            return billFromIdList;
        }

        /// <summary>
        /// 根据上游单据类型Id，生成产品类型
        /// </summary>
        /// <param name="strTempTable"></param>
        public List<string> UpdateProductType(string strTempTable)
        {
            // Returns one statement for the caller to run. The scratch table must have an
            // FPRODUCTTYPE column, which neither GetDataFieldByCfg nor CreateSpecialFields defines
            // here.
            List<string> lstSql = new List<string>();
            StringBuilder sbSql = new StringBuilder();
            // Oracle gets a correlated UPDATE, while other databases get a MERGE. Both are limited
            // to STK_InStock and PUR_MRB rows and joined through FORDERENTRYID.
            if (base.Context.DatabaseType == DatabaseType.Oracle)
            {
                sbSql.Clear();
                sbSql.AppendFormat(" update {0} as t0 set (FPRODUCTTYPE) =( ", strTempTable);
                // The stored product type is compared as a quoted integer: ParentMaterial gives
                // MainProduct text, JointProduct gives JoinProduct text, and any other value gives
                // SecondaryProduct text.
                sbSql.AppendFormat(" select (case when (t1.FPRODUCTTYPE='{0}') ", (int)MaterialType.ParentMaterial);
                sbSql.AppendFormat(" then N'{0}' ", CBInternationalConst.MainProduct);
                sbSql.AppendFormat(" when (t1.FPRODUCTTYPE='{0}') ", (int)MaterialType.JointProduct);
                sbSql.AppendFormat(" then N'{0}' ", CBInternationalConst.JoinProduct);
                sbSql.AppendFormat(" else N'{0}' end ) AS FPRODUCTTYPE ", CBInternationalConst.SecondaryProduct);
                sbSql.AppendFormat(" from T_SUB_REQORDERENTRY t1 ");
                sbSql.AppendFormat(" where t1.FEntryID = t0.{0} ", "FORDERENTRYID");
                sbSql.AppendLine(" )");
                sbSql.AppendFormat(" where t0.FBillFromId IN ('{0}', '{1}')", "STK_InStock", "PUR_MRB");
            }
            else
            {
                sbSql.Clear();
                // In this branch the form filter sits on WHEN MATCHED, so only matched rows of the
                // two forms are updated.
                sbSql.AppendFormat("/*dialect*/ merge into {0} T0 using( ", strTempTable);
                sbSql.AppendFormat(" select (case when (t1.FPRODUCTTYPE='{0}') ", (int)MaterialType.ParentMaterial);
                sbSql.AppendFormat(" then N'{0}' ", CBInternationalConst.MainProduct);
                sbSql.AppendFormat(" when (t1.FPRODUCTTYPE='{0}') ", (int)MaterialType.JointProduct);
                sbSql.AppendFormat(" then N'{0}' ", CBInternationalConst.JoinProduct);
                sbSql.AppendFormat(" else N'{0}' end ) AS FPRODUCTTYPE,t1.FEntryID ", CBInternationalConst.SecondaryProduct);
                sbSql.AppendFormat(" from T_SUB_REQORDERENTRY t1 ");
                sbSql.AppendFormat(" ) T ");
                sbSql.AppendFormat(" ON (T.FEntryID = T0.{0}) ", "FORDERENTRYID");
                sbSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FPRODUCTTYPE = T.FPRODUCTTYPE ");
                sbSql.AppendFormat(" WHERE T0.FBillFromId IN ('{0}', '{1}')", "STK_InStock", "PUR_MRB");
            }

            lstSql.Add(sbSql.ToString());
            return lstSql;
        }

        /// <summary>
        /// 根据上游单据类型Id，生成产品类型
        /// </summary>
        /// <param name="strTempTable"></param>
        public List<string> UpdatePrdProductType(string strTempTable, string formId)
        {
            // A PRD_RetStock form reads T_PRD_RESTOCKENTRY; any other form id reads
            // T_PRD_INSTOCKENTRY.
            string instocktable = "T_PRD_INSTOCKENTRY";
            if (formId == "PRD_RetStock")
            {
                instocktable = "T_PRD_RESTOCKENTRY";
            }
            List<string> lstSql = new List<string>();
            StringBuilder sbSql = new StringBuilder();
            // Same case mapping as UpdateProductType, but joined on the row's own FEntryIdKey
            // instead of FORDERENTRYID, and restricted to the single formId passed in.
            if (base.Context.DatabaseType == DatabaseType.Oracle)
            {
                sbSql.AppendFormat(" update {0} as t0 set (FPRODUCTTYPE) =( ", strTempTable);
                sbSql.AppendFormat(" select (case when (t1.FPRODUCTTYPE='{0}') ", (int)MaterialType.ParentMaterial);
                sbSql.AppendFormat(" then N'{0}' ", CBInternationalConst.MainProduct);
                sbSql.AppendFormat(" when (t1.FPRODUCTTYPE='{0}') ", (int)MaterialType.JointProduct);
                sbSql.AppendFormat(" then N'{0}' ", CBInternationalConst.JoinProduct);
                sbSql.AppendFormat(" else N'{0}' end ) AS FPRODUCTTYPE ", CBInternationalConst.SecondaryProduct);
                sbSql.AppendFormat(" from {0} t1 ", instocktable);
                sbSql.AppendFormat(" where t1.FEntryID = t0.FEntryIdKey ");
                sbSql.AppendFormat(" ) where t0.FBillFromId = '{0}' ", formId);
                lstSql.Add(sbSql.ToString());
            }
            else
            {
                sbSql.AppendFormat("/*dialect*/ merge into {0} T0 using( ", strTempTable);
                sbSql.AppendFormat(" select (case when (t1.FPRODUCTTYPE='{0}') ", (int)MaterialType.ParentMaterial);
                sbSql.AppendFormat(" then N'{0}' ", CBInternationalConst.MainProduct);
                sbSql.AppendFormat(" when (t1.FPRODUCTTYPE='{0}') ", (int)MaterialType.JointProduct);
                sbSql.AppendFormat(" then N'{0}' ", CBInternationalConst.JoinProduct);
                sbSql.AppendFormat(" else N'{0}' end ) AS FPRODUCTTYPE,t1.FEntryID ", CBInternationalConst.SecondaryProduct);
                sbSql.AppendFormat(" from {0} t1 ", instocktable);
                sbSql.AppendFormat(" )T");
                sbSql.AppendFormat(" ON (T.FEntryID = T0.FEntryIdKey)");
                sbSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FPRODUCTTYPE = T.FPRODUCTTYPE ");
                sbSql.AppendFormat(" WHERE T0.FBillFromId = '{0}' ", formId);
                lstSql.Add(sbSql.ToString());
            }

            return lstSql;
        }

        public List<string> UpdateSrcBillInfoForInstock(string strTempTable)
        {
            // The arguments name the scratch columns for order number, order line, form id, entry
            // id and order entry id.
            return CBAppCommFunction.UpdateSrcBillInfoForInstock(Context, strTempTable, "FOrderNumber", "FOrderNumberSeq", "FBillFromId", "FEntryIdKey", "FORDERENTRYID", "");
        }

        public List<string> UpdateSrcBillInfoForMRB(string strTempTable)
        {
            // Same column names as the stock-in variant, for return-material bills.
            return CBAppCommFunction.UpdateSrcBillInfoForMRB(Context, strTempTable, "FOrderNumber", "FOrderNumberSeq", "FBillFromId", "FEntryIdKey", "FORDERENTRYID", "");
        }

        public string GetTransWhereSqlForStockIn()
        {
            StringBuilder sbSql = new StringBuilder();
            // "WHERE 1=1" lets every optional condition below begin with AND.
            sbSql.Append(" WHERE 1=1");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartBillNo))
            {
                // The production order number range is inclusive and compared as text.
                sbSql.AppendFormat(" AND tmp.FORDERNUMBER >='{0}'", FilterCondition.StartBillNo.Replace("'", "''"));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndBillNo))
            {
                sbSql.AppendFormat(" AND tmp.FORDERNUMBER <='{0}'", FilterCondition.EndBillNo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostCenterNo))
            {
                // ISNULL maps a missing cost center to a single space. That space sorts before
                // ordinary codes, so a start bound excludes such rows while an end bound alone
                // keeps them.
                sbSql.AppendFormat(" AND ISNULL(cost.FNUMBER,' ') >='{0}'", FilterCondition.StartCostCenterNo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostCenterNo))
            {
                sbSql.AppendFormat(" AND ISNULL(cost.FNUMBER,' ') <='{0}'", FilterCondition.EndCostCenterNo.Replace("'", "''"));
            }

            return sbSql.ToString();
        }

        /// <summary>
        /// 获取入库相关单据的id标识
        /// </summary>
        /// <returns></returns>
        public List<string> GetDefaultBillFormIdsForStockIn()
        {
            // The stock-in form list is delegated; subclasses can return it from
            // GetDefaultBillFormIds.
            return CBAppCommFunction.GetStockInBillFormIds(Context);
        }
        /// <summary>
        /// 根据字段列表创建临时表
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="dataFields"></param>
        public void CreateTempTableByFields(string strTempTable, Dictionary<string, KeyAlaises> dataFields)
        {
            // The built DDL looks like "CREATE TABLE t ( FPRODUCTIONTYPE ..., FCOSTCENTERID ...,
            // FLINEDATATYPE ... ," followed by the field columns joined by commas. It relies on
            // the trailing commas of the special fields.
            StringBuilder sbSql = new StringBuilder();
            //特殊字段
            Dictionary<string, String> specialFields = CreateSpecialFields();
            List<KeyAlaises> lstKeyAlaise = dataFields.Select(o => o.Value).ToList();
            List<string> fieldCreates = new List<string>();
            foreach (var keyAlaises in lstKeyAlaise)
            {
                fieldCreates.AddRange(keyAlaises.Select(o => o.Create));
            }
            sbSql.AppendFormat("CREATE TABLE {0}", strTempTable);
            sbSql.AppendLine(" (");
            sbSql.AppendLine(string.Join("", specialFields.Select(o => { return o.Value; })));
            sbSql.AppendLine(string.Join(",", fieldCreates));
            sbSql.AppendLine(")");
            DBUtils.Execute(Context, sbSql.ToString());
        }

        /// <summary>
        /// 获取贴源数据
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <param name="dataFields"></param>
        public void GetBillData(string strTempTable, Dictionary<string, KeyAlaises> dataFields)
        {
            // With an invalid condition nothing is loaded. The empty scratch table is still
            // copied, so the report just has no data rows.
            if (this.FilterCondition.IsValid() == false)
            {
                return;
            }
            AcctgBillData billData = new AcctgBillData();
            // After this load the steps run in a fixed order: subclass data, total rows, table
            // statistics, the update batch, and last the outsourced cost center merge. Running the
            // merge last lets it override cost centers that came from departments.
            billData.GetAcctgBillData(Context, FilterCondition, dataFields, strTempTable);

            //根据自定义字段取不同表中数据
            GetDataByProOrderCustomFilter(strTempTable);

            //插入合计行
            InsertTotalByExpenseItem(strTempTable);
            //采集表的统计信息
            CommonFunction.GetAnalyzeTableStat(Context, strTempTable);
            //更新信息
            UpdateTempTableInfos(strTempTable);
            //更新成本中心，供生产委外期间调整
            UpdateCostCenterForSrcCenter(strTempTable);
        }

        public void UpdateTempTableInfos(string strTempTable)
        {
            List<string> lstSql = GetUpdateTempTableInfos(strTempTable);
            // Runs the statements from the virtual builder in one call against the scratch table.
            DBUtils.ExecuteBatch(Context, lstSql, 1);
        }

        public string GetAlias(string strKey, string strChild)
        {
            // For example, GetAlias("FMaterialField", "FNUMBER") returns "FMaterialField_FNUMBER";
            // UpdateSupplierInfo writes columns named this way.
            return strKey + "_" + strChild;
        }


        /// <summary>
        /// 跨组织委托加工生产工单，采用受托方委外车间
        /// </summary>
        /// <param name="tempTable"></param>
        public void UpdateCrossOrgBussinessDept(string tempTable)
        {
            // Orgs linked to the filter's accounting system and org; they form both IN lists
            // below.
            List<long> orgIdEntrustList = CommonFunction.GetOrgIdsdByAccountOrgId(Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId);
            StringBuilder sbSql = new StringBuilder();
            // Matches production orders flagged as entrusted whose entrusting org is among these
            // orgs but whose production org is not. Their data lines (line type 0) of the listed
            // production forms are found by order number and line sequence, and FDEPTFIELD is set
            // to 0 on them.
            sbSql.AppendFormat(" MERGE INTO {0} T0 USING ( ", tempTable);
            sbSql.AppendFormat(" SELECT DISTINCT MO.FBILLNO,MOENTRY.FSEQ FROM {0} MO", "T_PRD_MO");
            sbSql.AppendFormat(" INNER JOIN {0} MOENTRY ON MO.FID=MOENTRY.FID ", "T_PRD_MOENTRY");
            sbSql.AppendFormat(" INNER JOIN {0} TEMPK ON MO.FBILLNO=TEMPK.FORDERNUMBER AND MOENTRY.FSEQ=TEMPK.FORDERNUMBERSEQ ", tempTable);
            sbSql.AppendFormat(" WHERE MO.FISENTRUST='1' AND MO.FENTRUSTORGID IN ({0}) AND MO.FPRDORGID NOT IN ({0})", string.Join(",", orgIdEntrustList.ToArray()));
            sbSql.AppendFormat(" AND TEMPK.FBILLFROMID IN('{0}','{1}','{2}','{3}') AND TEMPK.FLINEDATATYPE=0 ) T",
                        "PRD_INSTOCK", "PRD_FEEDMTRL", "PRD_PICKMTRL", "PRD_ReturnMtrl");
            sbSql.AppendFormat(" ON(T.FBILLNO=T0.FORDERNUMBER AND T.FSEQ=T0.FORDERNUMBERSEQ)");
            sbSql.AppendFormat(" WHEN MATCHED THEN UPDATE SET T0.FDEPTFIELD=0 ");
            DBUtils.Execute(Context, sbSql.ToString());
        }

        /// <summary>
        /// 更新供应商信息
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <returns></returns>
        public List<string> UpdateSupplierInfo(string strTempTable)
        {
            // When supplier base data is not shared, the supplier must also belong to the
            // entrusting org as its using org.
            bool isSupplierSharable = new CBCommonService().IsBaseDataShare(Context);
            List<string> lstSql = new List<string>();
            StringBuilder sbSql = new StringBuilder();
            // For Producted_WW rows still without a supplier, the supplier whose corresponding org
            // is the order's trustee org and whose status is C is written in. Orders must have
            // both entrusting and trustee orgs set, and rows match on form, entry, order number
            // and order line.
            sbSql.AppendFormat(" merge into {0} T0 using(", strTempTable);
            sbSql.AppendFormat(" select DISTINCT tmp.FBillFromId,tmp.FEntryIdKey,tmp.FOrderNumber,tmp.FOrderNumberSeq,");
            sbSql.AppendFormat(" sup.FSUPPLIERID ,sup.FNUMBER as FSUPPLIERID_FNUMBER ,sup_l.FNAME as FSUPPLIERID_FNAME");
            sbSql.AppendFormat(" FROM {0} tmp ", strTempTable);
            sbSql.AppendFormat(" INNER JOIN {0} type1 ON TYPE1.FNUMBER=tmp.FOrderNumber AND type1.FSEQ=tmp.FOrderNumberSeq ", "T_CB_PROORDERTYPE");
            sbSql.AppendFormat(" AND type1.FENTRUSTORGID!=0 AND type1.FTRUSTEEORGID!=0");
            sbSql.AppendFormat(" INNER JOIN {0} sup ON sup.FCORRESPONDORGID=type1.FTRUSTEEORGID AND sup.FDOCUMENTSTATUS='{1}' {2}",
                "T_BD_SUPPLIER", IxbeNo.FIN.Core.DocumentStatus.C, isSupplierSharable ? "" : " AND sup.FUSEORGID=type1.FENTRUSTORGID");
            sbSql.AppendFormat(" LEFT JOIN {0} sup_l ON sup_l.FSUPPLIERID=sup.FSUPPLIERID AND sup_l.FLOCALEID={1}", "T_BD_SUPPLIER_L", base.Context.UserLocale.LCID);
            sbSql.AppendFormat(" WHERE tmp.FPRODUCTIONTYPE IN ( N'{0}' ) AND tmp.FSupplierField =0) T", CBInternationalConst.Producted_WW);
            sbSql.AppendFormat(" on (T0.FEntryIdKey=T.FEntryIdKey AND T0.FBillFromId=T.FBillFromId AND T0.FOrderNumber = T.FOrderNumber");
            sbSql.AppendFormat(" AND T0.FOrderNumberSeq=T.FOrderNumberSeq)");
            // The target columns are the aliases GetDataFieldByCfg builds for the supplier group.
            sbSql.AppendFormat(" when matched then update set T0.FSupplierField = T.FSUPPLIERID,T0.FSupplierField_FNUMBER=T.FSUPPLIERID_FNUMBER,T0.FSupplierField_FNAME=T.FSUPPLIERID_FNAME");
            lstSql.Add(sbSql.ToString());
            return lstSql;
        }
        /// <summary>
        /// 处理委外加工中源单单据类型名称
        /// </summary>
        /// <param name="strTempTable"></param>
        /// <returns></returns>
        public List<string> UpdateFBillTypeName(string strTempTable)
        {
            List<string> lstSql = new List<string>();
            StringBuilder sbSql1 = new StringBuilder();
            // Three branches are combined: Producted_Comm rows take the bill type of a PO
            // production order, and Producted_WW rows take that of an OUTSRC order from
            // SUB_SUBREQORDER or from PRD_MO. MAX with GROUP BY keeps one name per form, entry and
            // order number.
            sbSql1.AppendFormat(" merge into {0} T0 using(", strTempTable);
            sbSql1.AppendFormat(" select DISTINCT tmp.FBillFromId,tmp.FEntryIdKey,tmp.FOrderNumber,max(btype_l.FNAME) as FBILLTYPENAME");
            sbSql1.AppendFormat(" FROM {0} tmp", strTempTable);
            sbSql1.AppendFormat(" INNER JOIN T_CB_PROORDERTYPE type1 ON TYPE1.FNUMBER=tmp.FOrderNumber AND type1.FSEQ=tmp.FOrderNumberSeq AND type1.FPROORDERTYPE='PO'");
            sbSql1.AppendFormat(" LEFT JOIN T_BAS_BILLTYPE_L btype_l ON btype_l.FBILLTYPEID=type1.FBILLTYPEID AND btype_l.FLOCALEID={0}", base.Context.UserLocale.LCID);
            sbSql1.AppendFormat(" WHERE tmp.FPRODUCTIONTYPE IN ( N'{0}')", CBInternationalConst.Producted_Comm);
            sbSql1.AppendFormat(" GROUP BY tmp.FBillFromId,tmp.FEntryIdKey,tmp.FOrderNumber");
            sbSql1.AppendFormat(" union all");
            sbSql1.AppendFormat(" select DISTINCT tmp.FBillFromId,tmp.FEntryIdKey,tmp.FOrderNumber,max(btype_l.FNAME) as FBILLTYPENAME");
            sbSql1.AppendFormat(" FROM {0} tmp", strTempTable);
            sbSql1.AppendFormat(" INNER JOIN T_CB_PROORDERTYPE type1 ON TYPE1.FNUMBER=tmp.FOrderNumber AND type1.FSEQ=tmp.FOrderNumberSeq AND type1.FPROORDERTYPE='OUTSRC' AND type1.FFORMID = 'SUB_SUBREQORDER'");
            sbSql1.AppendFormat(" LEFT JOIN T_BAS_BILLTYPE_L btype_l ON btype_l.FBILLTYPEID=type1.FBILLTYPEID AND btype_l.FLOCALEID={0}", base.Context.UserLocale.LCID);
            sbSql1.AppendFormat(" WHERE tmp.FPRODUCTIONTYPE IN ( N'{0}')", CBInternationalConst.Producted_WW);
            sbSql1.AppendFormat(" GROUP BY tmp.FBillFromId,tmp.FEntryIdKey,tmp.FOrderNumber");
            sbSql1.AppendFormat(" union all");
            sbSql1.AppendFormat(" select DISTINCT tmp.FBillFromId,tmp.FEntryIdKey,tmp.FOrderNumber,max(btype_l.FNAME) as FBILLTYPENAME");
            sbSql1.AppendFormat(" FROM {0} tmp", strTempTable);
            sbSql1.AppendFormat(" INNER JOIN T_CB_PROORDERTYPE type1 ON TYPE1.FNUMBER=tmp.FOrderNumber AND type1.FSEQ=tmp.FOrderNumberSeq AND type1.FPROORDERTYPE='OUTSRC' AND type1.FFORMID = 'PRD_MO'");
            sbSql1.AppendFormat(" LEFT JOIN T_BAS_BILLTYPE_L btype_l ON btype_l.FBILLTYPEID=type1.FBILLTYPEID AND btype_l.FLOCALEID={0}", base.Context.UserLocale.LCID);
            sbSql1.AppendFormat(" WHERE tmp.FPRODUCTIONTYPE IN ( N'{0}')", CBInternationalConst.Producted_WW);
            sbSql1.AppendFormat(" GROUP BY tmp.FBillFromId,tmp.FEntryIdKey,tmp.FOrderNumber");
            // The match omits the order line, so every line of one entry and order number receives
            // the same name.
            sbSql1.AppendFormat(" ) T on T.FEntryIdKey=T0.FEntryIdKey AND T0.FOrderNumber = T.FOrderNumber AND T0.FBillFromId=T.FBillFromId");
            sbSql1.AppendFormat(" when matched then update set T0.FSourceBillTypeName = T.FBILLTYPENAME");
            lstSql.Add(sbSql1.ToString());
            return lstSql;
        }
    }
}
