/*
 * Builds an inventory receive, issue and balance detail report across dimensions. Opening
 * balances, audited in/out movements and adjustment bills are gathered into a session working
 * table, one end row per material and one grand-total row are added, running balances are computed
 * in code, and the named, sorted result is written into the report table.
 * BuilderReportSqlAndTempTable drives the work through GetStockDetailReportData, which runs
 * CreateDetailData, InsertTotalData, the optional no-movement delete, CalEndBalance and
 * QueryTempTableData in that order, because each step reads rows the previous one wrote. FNUMBER,
 * FMATERIALID and FROWTYPE together key each working row to its balance row. Instance fields carry
 * the accounting ids, the material category join fragment and the name temp tables between these
 * steps.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    ///  存货收发存明细表（跨维度）
    /// </summary>
    [Description("存货收发存明细表（跨维度）报表")]
    public class NoDimensionInOutStockDetail : AbstratCostReport
    {


        /// <summary>
        /// 物料显示以哪种属性展示，存货核算维度还是库存维度
        /// </summary>
        private enum DisplayDimType
        {
            /// <summary>
            /// 存货核算维度
            /// </summary>
            ByAcctgDim,
            /// <summary>
            /// 库存维度
            /// </summary>
            ByStockDim
        }

        #region 类业务动作枚举，表对比的类型

        /// <summary>
        /// 业务联动行类型
        /// </summary>
        private enum rowType
        {
            /// <summary>
            /// 年初
            /// </summary>
            YearInit = 0,
            /// <summary>
            /// 期初
            /// </summary>
            Init = 1,
            /// <summary>
            /// 期初调整
            /// </summary>
            InitAdj = 2,
            /// <summary>
            /// 入库
            /// </summary>
            SeqIn = 3,
            /// <summary>
            /// 出库
            /// </summary>
            SeqOut = 4,
            /// <summary>
            /// 业务调整
            /// </summary>
            SeqAdj = 5,
            /// <summary>
            /// 期末调整
            /// </summary>
            EndAdj = 6,
            /// <summary>
            /// 本期合计
            /// </summary>
            PeriodTotal = 7,
            /// <summary>
            /// 按单本期合计
            /// </summary>
            InOutTotalByBill = 8,
            /// <summary>
            /// 期末
            /// </summary>
            InOutEnd = 9,
            /// <summary>
            /// 累计
            /// </summary>
            AllTotal = 99
        }

        #endregion

        #region 类业务动作枚举，收发存的类型

        /// <summary>
        /// 序时排序类型
        /// </summary>
        private enum Seq
        {
            /// <summary>
            /// 期初
            /// </summary>
            Init = 1,
            /// <summary>
            /// 业务序列
            /// </summary>
            SeqInOut = 4,
            /// <summary>
            /// 期末
            /// </summary>
            InOutEnd = 8,
            /// <summary>
            /// 累计
            /// </summary>
            AllTotal = 99
        }

        #endregion

        #region 中间变量
        //物料ID
        private string MaterialId = string.Empty;

        //计价方法
        private string ValuationMethod = string.Empty;

        //计量单位
        private string UnitName = string.Empty;

        // 开始年度
        private string Year = string.Empty;

        //开始期间
        private string Period = string.Empty;

        //结束年度
        private string EndYear = string.Empty;

        //结束期间
        private string EndPeriod = string.Empty;

        /// <summary>
        /// Accounting system, organization and policy ids for the current build. GetReportTitles
        /// fills them from the filter's reference objects, and GetStockDetailReportData overwrites
        /// them from FilterModel before CreateDetailData runs. The adjustment part of that insert
        /// prints them as literal FACCTGSYSTEMID, FACCTGORGID and FACCTPOLICYID values instead of
        /// reading them from the bills, and GetAdjustDataByPeriod limits adjustment bills to these
        /// three ids.
        /// </summary>
        private long AcctSystemId;
        private long AcctOrgId;
        private long AcctPolicyId;

        /// <summary>
        /// Unformatted copy of KSQL_SEQ taken in Initialize. QueryTempTableData overwrites KSQL_SEQ
        /// with the template formatted by the current sort string, so formatting from this copy
        /// each time keeps a later build from reformatting an earlier build's finished text.
        /// </summary>
        private string ksql = string.Empty;
        /// <summary>
        /// Chosen display dimension. GetStockDetailReportData replaces this initial ByAcctgDim with
        /// the FDimType filter value cast to the enum (0 gives ByAcctgDim, 1 gives ByStockDim).
        /// When the filter object has no FDimType property at all, ByStockDim is used.
        /// </summary>
        private DisplayDimType _dispalyDimType = DisplayDimType.ByAcctgDim;

        /// <summary>
        /// Holds a SQL join fragment, not a table name. It comes from
        /// CommonFunction.GetMatertypeSqlByAcctgOrgId for the accounting organization and is
        /// appended right after a join aliased mat, exposing alias mat_T with FCATEGORYID and
        /// FBASEUNITID. Any query that selects, groups or filters on mat_T must append it.
        /// </summary>
        private string matTypeTable;//材料类别缓存表
        /// <summary>
        /// Name of the temp table of auxiliary property and stock location names that
        /// BuildConditionTabFilter creates on first need. It is reset to empty at the start of
        /// every GetStockDetailReportData, so each build creates its own, and QueryTempTableData
        /// drops it at the end when it is set.
        /// </summary>
        private string assiPropTable;//辅助属性缓存表
        /// <summary>
        /// Name of the auxiliary-property split-column table produced by the flex service for
        /// $$FASSIPROPERTYID filters. It follows the same lifecycle as assiPropTable: reset per
        /// build, created once on demand, dropped at the end of QueryTempTableData.
        /// </summary>
        private string assiPropSpliteTable;//辅助属性分列表

        #endregion

        #region 名称缓存
        /// <summary>
        /// Captions loaded once per instance through the resource manager in the current language.
        /// The row-type captions below are passed as value and caption pairs to GetResManagerName,
        /// which turns them into the FBUSINESSTYPE column for opening, adjustment, end and total
        /// rows.
        /// </summary>
        private string strSum = ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FIN);

        //期初、期末、本期确认、本期合计
        private string strBeginOfPeriodAmount = ResManager.LoadKDString("期初结存", "003203000001348", SubSystemType.FIN);
        private string strBeginOfPeriodAdjust = ResManager.LoadKDString("期初调整", "003203000001750", SubSystemType.FIN);
        private string strEndOfPeriodAdjust = ResManager.LoadKDString("期末调整", "003203000001753", SubSystemType.FIN);
        private string strEndOfPeriodAmount = ResManager.LoadKDString("期末结存", "003203000001357", SubSystemType.FIN);
        /// <summary>
        /// Caption for InOutTotalByBill rows. QueryTempTableData always filters that row type out,
        /// so this caption never reaches the grid.
        /// </summary>
        private string strSumCurPeriodByBill = ResManager.LoadKDString("按单本期合计", "003203000001756", SubSystemType.FIN);
        /// <summary>
        /// Caption for PeriodTotal rows, which appear only when the PeriodTotal option in the
        /// filter is set.
        /// </summary>
        private string strSumOfCurrentPeriod = ResManager.LoadKDString("本期小计", "003203000001768", SubSystemType.FIN);
        private string strCostAdjust = ResManager.LoadKDString("成本调整", "003203000001762", SubSystemType.FIN);
        /// <summary>
        /// Caption for the single AllTotal row that InsertTotalData adds with FMASTERID set to
        /// int.MaxValue.
        /// </summary>
        private string strTotal = ResManager.LoadKDString("合计", "003203000001765", SubSystemType.FIN);

        #endregion


        /// <summary>
        /// 报表初始化
        /// </summary>
        public override void Initialize()
        {
            // Base initialization runs first, so the copy of KSQL_SEQ taken next and the
            // ReportProperty changes act on the base's values.
            base.Initialize();
            this.ksql = KSQL_SEQ;
            // Turns on grouped summaries for the report grid.
            this.ReportProperty.IsGroupSummary = true;

            // The grid shows the material number where FMATERIALID would appear and the lot number
            // in place of FLOTNO. QueryTempTableData produces both FMATERIALNUMBER and FLOTNUMBER
            // for this.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FLOTNO", "FLOTNUMBER");
        }

        #region 需要分表的表格

        /// <summary>
        /// 添加需要分表计算的表格
        /// </summary>
        /// <returns></returns>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            //第二个入参，为true表格往上分，false表格往下分
            return new List<Tuple<string, bool?>>()
            {
                new Tuple<string,bool?>("T_HS_OutInStockSeq",null),
                new Tuple<string,bool?>("T_HS_Expenses",null),
                new Tuple<string,bool?>("T_HS_InivBalance",false),
                new Tuple<string,bool?>("T_HS_AcctgProcess",null),
                new Tuple<string,bool?>("T_HS_AcctgProcessEntry",null)
            };
        }

        #endregion
        /// <summary>
        /// Hook that receives the name of a created report temp table. After the base work it
        /// blanks location and sequence on the per-material opening rows (row type 1) and end rows
        /// (row type 9), which aggregate a whole material and have no single location or bill line.
        /// </summary>
        protected override void AfterCreateTempTable(string tablename)
        {
            base.AfterCreateTempTable(tablename);
            // CaseWhenFRowType returns NULL dimension columns for the same two row types, so both
            // places treat these rows as material-level summaries.
            DBUtils.Execute(Context, string.Format("update {0} set FSTOCKPLACEID=null,FSEQ=null where FRowType in ({1},{2}) ", tablename, (int)rowType.Init, (int)rowType.InOutEnd));
        }

        /// <summary>
        /// 获取报表表头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles stay empty and are returned unchanged when the guard below fails.
            ReportTitles titles = new ReportTitles();
            var customFilter = filter.CustomParams;
            // Titles are built only when a custom filter exists and its accounting system id is
            // nonzero. Convert.ToInt64 turns a null value into 0, so a missing system also skips
            // every title.
            if (filter.FilterParameter != null && filter.FilterParameter.CustomFilter != null && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {

                var reportObj = filter.FilterParameter.CustomFilter;
                DynamicObject AcctSystem = reportObj["ACCTGSYSTEMID"] as DynamicObject;
                DynamicObject AcctgOrg = reportObj["ACCTGORGID"] as DynamicObject;
                DynamicObject AcctPolicy = reportObj["ACCTPOLICYID"] as DynamicObject;
                // The start material number becomes MaterialId, but a cached grid row below may
                // replace it with that row's material id.
                DynamicObject material = reportObj["STARTMATERIALID"] as DynamicObject;
                if (material != null)
                {
                    MaterialId = material["Number"].ToString();
                }
                // Period bounds are kept as the filter's text and reused verbatim in the
                // FHeadPeriod title.
                Year = reportObj["Year"].ToString();
                Period = reportObj["Period"].ToString();
                EndYear = reportObj["EndYear"].ToString();
                EndPeriod = reportObj["EndPeriod"].ToString();

                // The three ids are updated only when all three reference objects are present;
                // otherwise the values from an earlier call remain.
                if (AcctSystem != null && AcctgOrg != null && AcctPolicy != null)
                {
                    AcctSystemId = Convert.ToInt64(AcctSystem["Id"]);
                    AcctOrgId = Convert.ToInt64(AcctgOrg["Id"]);
                    AcctPolicyId = Convert.ToInt64(AcctPolicy["Id"]);
                }

                // When CacheDataList has a row at the grid's current position, that row's material
                // and unit override the filter values, and the unit becomes an extra title.
                if (this.CacheDataList != null && this.CacheDataList.ContainsKey(filter.CurrentPosition))
                {
                    MaterialId = this.CacheDataList[filter.CurrentPosition]["FMATERIALID"].ToString();
                    UnitName = this.CacheDataList[filter.CurrentPosition]["FUNITID"].ToString();
                    titles.AddTitle("FUNITID", UnitName);
                }

                //只显示核算组织本位币
                var currencyID = CommonFunction.GetCurrencyIDByAcctPolicy(this.Context, AcctPolicyId);
                // Only the accounting policy's currency is shown. Its id comes from the policy and
                // its name from a dictionary lookup; no title is added when the dictionary is
                // empty or lacks the id.
                var currencyDic = CommonFunction.GetCurrentyNameDic(this.Context, currencyID.ToString());
                string currencyName = string.Empty;
                if (!currencyDic.IsEmpty() && currencyDic.TryGetValue(currencyID, out currencyName))
                {
                    titles.AddTitle("FCURRENCYID", currencyName);
                }

                // These Name reads run inside the guard and expect the filter to carry all three
                // reference objects.
                titles.AddTitle("FACCTGSYSTEMNAME", AcctSystem["Name"].ToString());
                titles.AddTitle("FACCTGORGNAME", AcctgOrg["Name"].ToString());
                titles.AddTitle("FACCTPOLICYNAME", AcctPolicy["Name"].ToString());
                // Period range title. With Year 2024, Period 1, EndYear 2024 and EndPeriod 3, the
                // localized pattern receives those four values in that order.
                titles.AddTitle("FHeadPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期-{2}年第{3}期", "003203000001321", SubSystemType.FIN), Year, Period, EndYear, EndPeriod));
            }
            return titles;
        }

        /// <summary>
        /// 头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // Registers, for each quantity, price and amount column, the companion column holding
            // its decimal places. Quantities use FQTYDIGITS, which QueryTempTableData fills from
            // the unit precision. Prices use FPRICEDIGITS and amounts use FDIGITS, both filled
            // there from the user's price and amount digit settings.
            List<DecimalControlField> fields = new List<DecimalControlField>();
            DecimalControlField DecimalControlFields1 = new DecimalControlField();
            DecimalControlFields1.ByDecimalControlFieldName = "FRECEIVEQTY";
            DecimalControlFields1.DecimalControlFieldName = "FQTYDIGITS";
            DecimalControlField DecimalControlFields2 = new DecimalControlField();
            DecimalControlFields2.ByDecimalControlFieldName = "FRECEIVEPRICE";
            DecimalControlFields2.DecimalControlFieldName = "FPRICEDIGITS";
            DecimalControlField DecimalControlFields3 = new DecimalControlField();
            DecimalControlFields3.ByDecimalControlFieldName = "FRECEIVEAMOUNT";
            DecimalControlFields3.DecimalControlFieldName = "FDIGITS";

            // The same three digit columns for the issue side.
            DecimalControlField DecimalControlFields4 = new DecimalControlField();
            DecimalControlFields4.ByDecimalControlFieldName = "FSENDQTY";
            DecimalControlFields4.DecimalControlFieldName = "FQTYDIGITS";
            DecimalControlField DecimalControlFields5 = new DecimalControlField();
            DecimalControlFields5.ByDecimalControlFieldName = "FSENDPRICE";
            DecimalControlFields5.DecimalControlFieldName = "FPRICEDIGITS";
            DecimalControlField DecimalControlFields6 = new DecimalControlField();
            DecimalControlFields6.ByDecimalControlFieldName = "FSENDAMOUNT";
            DecimalControlFields6.DecimalControlFieldName = "FDIGITS";

            // The same again for the running end balance columns, whose values come from the
            // balance table.
            DecimalControlField DecimalControlFields7 = new DecimalControlField();
            DecimalControlFields7.ByDecimalControlFieldName = "FENDQTY";
            DecimalControlFields7.DecimalControlFieldName = "FQTYDIGITS";
            DecimalControlField DecimalControlFields8 = new DecimalControlField();
            DecimalControlFields8.ByDecimalControlFieldName = "FENDPRICE";
            DecimalControlFields8.DecimalControlFieldName = "FPRICEDIGITS";
            DecimalControlField DecimalControlFields9 = new DecimalControlField();
            DecimalControlFields9.ByDecimalControlFieldName = "FENDAMOUNT";
            DecimalControlFields9.DecimalControlFieldName = "FDIGITS";

            fields.Add(DecimalControlFields1);
            fields.Add(DecimalControlFields2);
            fields.Add(DecimalControlFields3);
            fields.Add(DecimalControlFields4);
            fields.Add(DecimalControlFields5);
            fields.Add(DecimalControlFields6);
            fields.Add(DecimalControlFields7);
            fields.Add(DecimalControlFields8);
            fields.Add(DecimalControlFields9);

            // The list replaces any earlier one on ReportProperty before the base builds the
            // header.
            this.ReportProperty.DecimalControlFieldList = fields;
            return base.GetReportHeaders(filter);
        }


        /// <summary>
        /// 构建临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Base work runs even when the guard below returns, so a call without a custom filter
            // leaves only what the base created.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return;
            }
            // The whole data build runs inside one SessionScope using-block, which is disposed
            // when the build ends or throws.
            using (new SessionScope())
            {
                GetStockDetailReportData(filter, tableName);
            }
        }

        /// <summary>
        /// Column definitions for the working detail table. FROWTYPE holds rowType values and
        /// FINOUTKEY holds Seq values. FISTOTAL is 0 for detail rows, 2 for the grand-total row and
        /// 3 for per-material end rows. FNUMBER is a row number that, with FMATERIALID and
        /// FROWTYPE, keys the balance rows. FASSIPROPNAME and FSTOCKPLACENAME start empty and are
        /// filled by name helpers in QueryTempTableData.
        /// </summary>
        private string CreateStockDetailTableSql()
        {
            StringBuilder fieldSql = new StringBuilder();
            fieldSql.AppendFormat(" ( ");
            fieldSql.Append(" FNUMBER int,FACCTGSYSTEMID int, FACCTGORGID int,FACCTPOLICYID int, FYear int,FPeriod int");
            fieldSql.Append(", FMATERIALID int,FMASTERID int,FDeptId int,FLOTID int,FASSIPROPERTYID int null");
            fieldSql.Append(", FMATERTYPE int,FBOMNO int,FPLANNO nvarchar(255), FSEQUENCENO varchar(255),FPROJECTNO varchar(255) ");
            fieldSql.Append(", FOWNERID int,FSTOCKORGID int,FSTOCKID int, FSTOCKPLACEID int null,FACCTGRANGEID int,FUNITID int ");
            fieldSql.Append(", FSTOCKPLACENAME nvarchar(255) ");
            fieldSql.Append(", FEXPENSEID nvarchar(255), FEXPENSENAME nvarchar(255)");
            fieldSql.Append(", FINOUTKEY int,FROWTYPE int,  FBILLTYPEID nvarchar(100),FBILLFORMID varchar(100),FBILLID int");
            fieldSql.Append(", FBILLENTRYID int,FBILLNO varchar(255),FBILLSEQ int null,FOrderSeq int,FBILLDATE datetime null");
            // Money, quantity and price columns keep 10 decimals, matching the rounding to 10
            // places in CalEndBalance and InsertTotalData.
            fieldSql.Append(", FRECEIVEQTY decimal(28,10), FSENDQTY decimal(28,10), FRECEIVEAMOUNT decimal(28,10), FRECEIVEPRICE decimal(28,10), FSENDAMOUNT decimal(28,10), FSENDPRICE decimal(28,10)");
            fieldSql.Append(", FENDQTY decimal(28,10),FENDAMOUNT decimal(28,10),FENDPRICE decimal(28,10),FISTOTAL int,FASSIPROPNAME nvarchar(510),FSTOCKSTATUSID int");
            fieldSql.Append(" )");
            return fieldSql.ToString();
        }

        /// <summary>
        /// Drives one build. It creates the working table, fills it through CreateDetailData and
        /// adds end and total rows through InsertTotalData. It then builds the balance table,
        /// optionally deletes rows without movement, computes running balances with CalEndBalance
        /// and writes the report table through QueryTempTableData. Finally it drops its helper
        /// indexes and tables. Each step reads what the previous one wrote, so the order must be
        /// kept.
        /// </summary>
        private void GetStockDetailReportData(IRptParams filter, string tableName)
        {
            StringBuilder sbSql = new StringBuilder();
            FilterModel fm = new FilterModel(filter.FilterParameter.CustomFilter);
            List<SqlObject> sqlList = new List<SqlObject>();
            // Cleared here so BuildConditionTabFilter builds fresh name tables for this build
            // instead of reusing names dropped at the end of the previous one.
            this.assiPropTable = string.Empty;
            this.assiPropSpliteTable = string.Empty;
            //准备一个临时表
            string materialTableSql = CreateStockDetailTableSql();
            // Creates a session temp table with this prefix and returns the actual name, which
            // every later step uses.
            string materTableName = DBUtils.CreateSessionTemplateTable(Context, "TM_HS_NoDimenStockInDetailRpt", materialTableSql);

            DynamicObject filterObj = null;
            FilterParameter filterParam = null;
            filterParam = filter.FilterParameter;

            filterObj = filter.FilterParameter.CustomFilter;
            if (filterObj != null)
            {
                //默认存货核算维度
                if (filterObj.DynamicObjectType.Properties.ContainsKey("FDimType"))
                {
                    // FDimType is read through its text and cast to the enum: 0 gives ByAcctgDim,
                    // 1 gives ByStockDim.
                    _dispalyDimType = (DisplayDimType)Convert.ToInt32(filterObj["FDimType"].ToString());
                }
                else
                {
                    // A filter without the FDimType property falls back to the stock dimension.
                    _dispalyDimType = DisplayDimType.ByStockDim;
                }
            }

            // These ids are set before CreateDetailData, whose adjustment rows print them as
            // constants.
            this.AcctSystemId = fm.AcctSystemId;
            this.AcctOrgId = fm.AcctOrgId;
            this.AcctPolicyId = fm.AcctPolicyId;
            // Requests the join fragment with aliases MAT and MAT_T and the extra material base
            // columns FBASEUNITID and FERPCLSID.
            this.matTypeTable = CommonFunction.GetMatertypeSqlByAcctgOrgId(this.Context,
                fm.AcctOrgId, "MAT", "MAT_T"
                , new List<string>() { "FBASEUNITID", "FERPCLSID" });//组织物料缓存表，物料基本信息缓存表，ERP类别缓存表

            // Fills the working table with opening, movement and adjustment rows.
            CreateDetailData(filterParam, materTableName, fm);
            var idxName = CommonFunction.GetTempTableIndexName(materTableName);
            // Clustered index on the key QueryTempTableData uses to join the balance table.
            // InsertTotalData runs right after this and must precede CalEndBalance, because the
            // end and total rows it adds are where CalEndBalance closes each material and reports
            // the grand total.
            DBUtils.CreateSessionTemplateTableIndex(Context, $"  CREATE clustered INDEX {idxName} ON {materTableName}(FMATERIALID,FNUMBER,FROWTYPE)");

            //插入汇总数据
            InsertTotalData(materTableName);

            //创建结存数据临时表
            string endBalanceTable;
            string endBalanceTableIndex;
            // Creates the balance table under a fresh temporary name and returns the index name to
            // use for it.
            CreateTempTable(out endBalanceTable, out endBalanceTableIndex);
            sbSql.AppendFormat("  CREATE INDEX {0} ON {1}", endBalanceTableIndex, endBalanceTable);
            sbSql.Append(" (FMATERIALID,FNUMBER,FROWTYPE)");
            // Indexes the balance table on the same three-column key as the working table.
            DBUtils.CreateSessionTemplateTableIndex(Context, sbSql.ToString());

            // CHXNOINOUT is the show-only-with-movement option; Convert.ToBoolean treats a null
            // value as false.
            var hideNoInOut = Convert.ToBoolean(filterObj["CHXNOINOUT"]); //只显示有收发的数据
            // When set, one DELETE removes rows whose receive and issue quantities and amounts add
            // up to 0, except opening and end rows. It also removes every row of a material whose
            // row types sum to 1, 9 or 1+9, that is, a material with only opening and/or end rows.
            // Example: opening 1 plus end 9 gives 10, so the material disappears; opening, a zero
            // receipt (3) and end give 13, so only the receipt goes. This runs before
            // CalEndBalance, so removed materials add nothing to the grand-total balance.
            if (hideNoInOut)
                //将收发金额数量均为0的数据直接删除，可以避免出现3笔0的分录，并且删除完后，
                //明细表格将不再会出现无收发的信息，与汇总表保持一致
                //下面的SQL用于保留真实存在的0数据，仅删除无收发的0数据.
                DBUtils.Execute(Context, $"delete {materTableName} where ((FRECEIVEQTY+FSENDQTY+FRECEIVEAMOUNT+FSENDAMOUNT)=0 and FRowType not in({(int) rowType.Init},{(int) rowType.InOutEnd})) or (FMASTERID in (select FMASTERID from {materTableName} has group by  has.FMASTERID having sum(FRowType)={(int) rowType.Init}+{(int) rowType.InOutEnd} or sum(FRowType)={(int) rowType.Init} or sum(FRowType)={(int) rowType.InOutEnd}))  ");
            //计算结存数据
            CalEndBalance(materTableName, endBalanceTable);

            //查询数据到临时表
            QueryTempTableData(tableName, materTableName, filter, fm, endBalanceTable);

            // After CalEndBalance and QueryTempTableData have written the report table, each
            // working index is dropped only if KSQL_INDEXES lists it, and then the working table
            // itself is dropped.
            string dropSql = string.Format("IF EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') DROP INDEX {1}.{0}", idxName, materTableName);
            DBUtils.Execute(Context, dropSql);
            dropSql = string.Format("IF EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') DROP INDEX {1}.{0}", endBalanceTableIndex, endBalanceTable);
            DBUtils.Execute(Context, dropSql);
            DBUtils.DropSessionTemplateTable(Context, materTableName);

            //删除辅助表
            ITemporaryTableService service = ServiceHelper.GetService<ITemporaryTableService>();
            // The balance table was created under a temporary name, so it is dropped through the
            // temporary table service rather than as a session table.
            service.DropTable(Context, new HashSet<string> { endBalanceTable });
        }


        #region 创建临时表，结存临时表
        /// <summary>
        /// 创建临时表
        /// </summary>
        private void CreateTempTable(out string endBalanceTable, out string endBalanceTableIndex)
        {
            // Asks the database service for one temporary table name and derives its index name;
            // the caller creates the index.
            string[] tableName = AppServiceContext.DBService.CreateTemporaryTableName(this.Context, 1);
            endBalanceTable = tableName[0];
            endBalanceTableIndex = CommonFunction.GetTempTableIndexName(endBalanceTable);

            //创建结存临时表
            StringBuilder balanceSql = new StringBuilder();
            // Balance table columns: the FNUMBER, FROWTYPE and FMATERIALID key of the working
            // table plus the computed end quantity, price and amount. CalEndBalance builds a
            // DataTable with these names and types for its bulk insert.
            balanceSql.AppendFormat(" CREATE TABLE {0}(", endBalanceTable);
            balanceSql.AppendFormat(" FNUMBER BIGINT,", endBalanceTable);
            balanceSql.AppendFormat(" FROWTYPE BIGINT,", endBalanceTable);
            balanceSql.AppendFormat(" FMATERIALID BIGINT,", endBalanceTable);
            balanceSql.AppendFormat(" FENDQTY DECIMAL(28,10),", endBalanceTable);
            balanceSql.AppendFormat(" FENDPRICE DECIMAL(28,10),", endBalanceTable);
            balanceSql.AppendFormat(" FENDAMOUNT DECIMAL(28,10)", endBalanceTable);
            balanceSql.AppendFormat(" )", endBalanceTable);
            // Executed at once so the table exists before the caller indexes it.
            DBUtils.Execute(Context, balanceSql.ToString());
            balanceSql.Clear();
        }

        #endregion

        #region 计算结存数据
        /// <summary>
        /// 计算结存临时表
        /// </summary>
        /// <param name="retTableName"></param>
        /// <returns></returns>
        private void CalEndBalance(string retTableName, string endBalanceTable)
        {
            // Computes running balances in code. It reads every working row in report order and
            // carries quantity and amount forward per material. For each row it writes one balance
            // row into an in-memory DataTable, then bulk inserts them all. Opening rows restart
            // the balance, movement and adjustment rows add receipts minus issues, and end rows
            // close a material and feed the total reported on the AllTotal row.
            StringBuilder strSQL = new StringBuilder();
            List<KeyValuePair<string, DbType>> type = new List<KeyValuePair<string, DbType>>();
            type.Add(new KeyValuePair<string, DbType>("FNUMBER", DbType.Int64));
            type.Add(new KeyValuePair<string, DbType>("FROWTYPE", DbType.Int64));
            type.Add(new KeyValuePair<string, DbType>("FMATERIALID", DbType.Int64));
            type.Add(new KeyValuePair<string, DbType>("FENDQTY", DbType.Decimal));
            type.Add(new KeyValuePair<string, DbType>("FENDPRICE", DbType.Decimal));
            type.Add(new KeyValuePair<string, DbType>("FENDAMOUNT", DbType.Decimal));
            // DataTable shaped like the balance table, so it can be bulk inserted in one call.
            DataTable treeTable = CommonFunction.GenerateMatchDataTable(endBalanceTable, type);
            // This order must match the ROW_NUMBER order in CreateDetailData and the default
            // report sort, so balances build up in the order rows are shown. Within a material,
            // FINOUTKEY 1 (opening) comes first, then 4 (movements and adjustments, by date and
            // sequence), then 8 (end). The AllTotal row sorts after every material because its
            // FMASTERID is int.MaxValue.
            string sqlWhereSort = " A.FMASTERID asc, A.FINOUTKEY asc,A.FBILLDATE asc, A.FOrderSeq,A.FBILLNO asc,A.FBILLSEQ asc";
            // remainingQty and remainingAmount hold the current material's balance and reset at
            // each end row. The Sum values collect every material's closing balance for the
            // AllTotal row.
            decimal remainingQty = 0.0M, remainingAmount = 0.0M, SumRemainingQty = 0.0M, SumRemainingAmount = 0.0M;
            using (IDataReader reader = DBUtils.ExecuteReader(Context, string.Format("select A.FNUMBER,A.FMASTERID,A.FROWTYPE,A.fmaterialid, A.FRECEIVEQTY,A.FRECEIVEAMOUNT,A.FSENDQTY,A.FSENDAMOUNT,A.FENDQTY,A.FENDAMOUNT  FROM {0} A order by {1} ", retTableName, sqlWhereSort)))
            {
                while (reader.Read())
                {
                    DataRow newRow = treeTable.NewRow();
                    // Rows without a row type are skipped and get no balance row, so the inner
                    // join in QueryTempTableData leaves them out of the report.
                    if (reader["FROWTYPE"] == null || reader["FROWTYPE"].ToString() == "")
                        continue;
                    int currentRowType = int.Parse(reader["FROWTYPE"].ToString());
                    // A DBNull value converts to an empty string, so NULL reads as 0. End and
                    // total rows from InsertTotalData have NULL quantities and amounts and rely on
                    // this.
                    decimal FENDQTY = reader["FENDQTY"] == null || reader["FENDQTY"].ToString() == "" ? 0 : Convert.ToDecimal(reader["FENDQTY"]);
                    decimal FENDAMOUNT = reader["FENDAMOUNT"] == null || reader["FENDAMOUNT"].ToString() == "" ? 0 : Convert.ToDecimal(reader["FENDAMOUNT"]);
                    //期初，期初调整，期末调整，生成结存数据
                    decimal FRECEIVEQTY = reader["FRECEIVEQTY"] == null || reader["FRECEIVEQTY"].ToString() == "" ? 0 : Convert.ToDecimal(reader["FRECEIVEQTY"]);
                    decimal FSENDQTY = reader["FSENDQTY"] == null || reader["FSENDQTY"].ToString() == "" ? 0 : Convert.ToDecimal(reader["FSENDQTY"]);
                    decimal FRECEIVEAMOUNT = reader["FRECEIVEAMOUNT"] == null || reader["FRECEIVEAMOUNT"].ToString() == "" ? 0 : Convert.ToDecimal(reader["FRECEIVEAMOUNT"]);
                    decimal FSENDAMOUNT = reader["FSENDAMOUNT"] == null || reader["FSENDAMOUNT"].ToString() == "" ? 0 : Convert.ToDecimal(reader["FSENDAMOUNT"]);

                    switch (currentRowType)
                    {
                        // An opening row replaces the balance instead of adding to it. Example:
                        // FENDQTY 10 and FENDAMOUNT 100 give 10 units, amount 100 and price 10. A
                        // zero quantity gives price 0 instead of dividing by zero.
                        case (int)rowType.Init://1期初
                            {
                                remainingQty = FENDQTY;
                                remainingAmount = FENDAMOUNT;
                                newRow["FENDQTY"] = remainingQty;
                                newRow["FENDAMOUNT"] = remainingAmount;
                                newRow["FENDPRICE"] = remainingQty == 0 ? 0 : Math.Round(remainingAmount / remainingQty, 10);
                            }
                            break;
                        case (int)rowType.InitAdj://2期初调整
                            {
                                // An opening adjustment adds receipts minus issues. Adjustment
                                // rows carry zero quantities, so only the amount moves: starting
                                // from 10 units and 100, a receive amount of 20 gives 10 units,
                                // 120 and price 12.
                                newRow["FENDQTY"] = remainingQty = remainingQty + FRECEIVEQTY - FSENDQTY;
                                newRow["FENDAMOUNT"] = remainingAmount = remainingAmount + FRECEIVEAMOUNT - FSENDAMOUNT;
                                newRow["FENDPRICE"] = remainingQty == 0 ? 0 : Math.Round(remainingAmount / remainingQty, 10);
                            }
                            break;
                        case (int)rowType.AllTotal://99累计
                            {
                                // The grand-total row only reports the sums gathered at end rows;
                                // it neither reads nor changes the running balance.
                                newRow["FENDQTY"] = SumRemainingQty;
                                newRow["FENDAMOUNT"] = SumRemainingAmount;
                                newRow["FENDPRICE"] = SumRemainingQty == 0 ? 0 : Math.Round(SumRemainingAmount / SumRemainingQty, 10);
                            }
                            break;

                        // Receipts, issues, adjustments and period totals all roll the balance
                        // forward in the same way.
                        case (int)rowType.SeqIn://3入库
                        case (int)rowType.SeqOut://4出库
                        case (int)rowType.SeqAdj://5业务调整
                        case (int)rowType.EndAdj://6期末调整
                        case (int)rowType.PeriodTotal://7本期合计
                        case (int)rowType.InOutTotalByBill://8按单本期合计
                            {
                                // Example continuing from 10 units and 100: a receipt of 5 units
                                // for 60 gives 15 and 160, price 160/15 rounded to 10.6666666667.
                                // An issue of 3 units for 30 then gives 12 and 130, price
                                // 10.8333333333.
                                newRow["FENDQTY"] = remainingQty = remainingQty + FRECEIVEQTY - FSENDQTY;
                                newRow["FENDAMOUNT"] = remainingAmount = remainingAmount + FRECEIVEAMOUNT - FSENDAMOUNT;
                                newRow["FENDPRICE"] = remainingQty == 0 ? 0 : Math.Round(remainingAmount / remainingQty, 10);
                            }
                            break;
                        case (int)rowType.InOutEnd://9期末
                            {
                                // End rows have NULL quantities, so this repeats the last running
                                // balance as the material's closing figures, for example 12 units
                                // and 130.
                                newRow["FENDQTY"] = remainingQty = remainingQty + FRECEIVEQTY - FSENDQTY;
                                newRow["FENDAMOUNT"] = remainingAmount = remainingAmount + FRECEIVEAMOUNT - FSENDAMOUNT;
                                newRow["FENDPRICE"] = remainingQty == 0 ? 0 : Math.Round(remainingAmount / remainingQty, 10);

                                // The closing balance joins the grand total and the running values
                                // reset, so the next material starts from 0 even when it has no
                                // opening row.
                                SumRemainingQty += remainingQty;
                                SumRemainingAmount += remainingAmount;
                                remainingQty = 0.0M;
                                remainingAmount = 0.0M;
                            }
                            break;
                        default:
                            break;
                    }
                    // Detail rows carry their row number. End and total rows were inserted with
                    // FNUMBER 0, so their balance rows match them through material and row type.
                    if (reader["FNUMBER"] != null && reader["FNUMBER"].ToString() != "")
                    {
                        newRow["FNUMBER"] = Convert.ToInt64(reader["FNUMBER"]);
                    }
                    // A NULL material id becomes 0, which is also the material id of the AllTotal
                    // row.
                    if (reader["fmaterialid"] != null && reader["fmaterialid"].ToString() != "")
                    {
                        newRow["fmaterialid"] = Convert.ToInt64(reader["fmaterialid"]);
                    }
                    else
                    {
                        newRow["fmaterialid"] = 0;
                    }

                    newRow["FROWTYPE"] = Convert.ToInt64(reader["FROWTYPE"]);
                    treeTable.Rows.Add(newRow);
                }
            }

            // All balance rows are held in memory until this single bulk insert.
            DBUtils.BulkInserts(this.Context, treeTable);
            treeTable.Dispose();
        }
        #endregion

        #region 创建收发存明细临时表
        /// <summary>
        /// 创建收发存明细临时表
        /// </summary>
        /// <param name="filter"></param>
        private void CreateDetailData(FilterParameter filter, string materTableName, FilterModel fm)
        {
            // Fills the working table in one INSERT ... SELECT built from three UNION ALL parts.
            // The first gives one opening row per material from the inventory balance at the start
            // period. The second gives every audited in/out movement inside the period range. The
            // third gives the adjustment bill rows gathered by GetAdjustDataByPeriod. The outer
            // select numbers all rows into FNUMBER in the order CalEndBalance later walks them.
            List<SqlObject> sqlList = new List<SqlObject>();
            List<SqlParam> oParams = new List<SqlParam>();
            StringBuilder sbDetailFirstSql = new StringBuilder();

            DynamicObject filterObj = filter.CustomFilter;
            // Builds year-period text with a two-digit period: year 2024 with period 3 gives
            // 202403, and period 12 gives 202412. StrPeriod and StrEndperiod must be non-null
            // here, because their Length is read.
            string strStartYearPeriod = fm.StrYear + (fm.StrPeriod.Length == 1 ? "0" + fm.StrPeriod : fm.StrPeriod);
            string strEndYearPeriod = fm.StrEndyear + (fm.StrEndperiod.Length == 1 ? "0" + fm.StrEndperiod : fm.StrEndperiod);

            int LocalID = Convert.ToInt32(this.Context.UserLocale.LCID);

            // CHXNOCOSTALLOT adds history transfer amounts to the opening balance and limits
            // movements through GetNoStatistical.
            bool hideHistoryInitTran = Convert.ToBoolean(filterObj["CHXNOCOSTALLOT"]);
            // CHXNOSTOCKADJ drops lot adjustment, stock conversion and status conversion bills
            // from the movements.
            bool notShowStockAdjust = Convert.ToBoolean(filterObj["CHXNOSTOCKADJ"]);//仅报表生效

            //调整数据临时表
            var tempTable = CreateAdjustTableSql();
            // Adjustment temp table. GetAdjustDataByPeriod inserts into it while this SQL is being
            // built, the big insert below reads it, and it is dropped only after that insert has
            // executed.
            var adjustTable = DBUtils.CreateSessionTemplateTable(Context, "TM_HS_NoDimStockInDataAdjRpt", tempTable);

            // Secondary index on the auxiliary property and stock location columns of the working
            // table.
            sbDetailFirstSql.AppendFormat("  CREATE INDEX {0} ON {1}", CommonFunction.GetTempTableIndexName(materTableName), materTableName);
            sbDetailFirstSql.Append(" (FASSIPROPERTYID,FSTOCKPLACEID)");
            DBUtils.CreateSessionTemplateTableIndex(Context, sbDetailFirstSql.ToString());
            sbDetailFirstSql.Clear();

            // This column list must match the outer select list below position by position.
            sbDetailFirstSql.AppendFormat("insert /*+append*/ into {0}  ", materTableName);//插入临时表
            sbDetailFirstSql.Append(" (");
            sbDetailFirstSql.Append(" FISTOTAL,FNUMBER ,FACCTGSYSTEMID, FACCTGORGID, FACCTPOLICYID,FYear,FPeriod, FMATERIALID,FMASTERID,FDeptId");
            sbDetailFirstSql.Append(" , FLOTID, FASSIPROPERTYID,FMATERTYPE ");
            sbDetailFirstSql.Append(" ,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO");
            sbDetailFirstSql.Append(" ,FOWNERID,FSTOCKORGID, FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FUNITID");
            sbDetailFirstSql.Append(", FINOUTKEY,FROWTYPE, FBILLTYPEID,FBILLFORMID,FBILLID");
            sbDetailFirstSql.Append(", FBILLENTRYID,FBILLNO ,FOrderSeq,FBILLSEQ ,FBILLDATE ");
            sbDetailFirstSql.Append(", FRECEIVEQTY , FRECEIVEPRICE ,FSENDQTY , FSENDPRICE, FENDQTY ,FENDPRICE ");
            sbDetailFirstSql.Append(", FRECEIVEAMOUNT ,  FSENDAMOUNT , FENDAMOUNT,FSTOCKSTATUSID ");
            sbDetailFirstSql.Append(" )");

            // FISTOTAL 0 marks detail rows. FNUMBER numbers all rows by material master, in/out
            // key, bill date, order sequence, bill number and bill line. This is the same order
            // CalEndBalance reads, and it makes FNUMBER unique per detail row.
            sbDetailFirstSql.Append(" SELECT 0 as FISTOTAL,ROW_NUMBER() OVER(ORDER BY FMASTERID,FINOUTKEY,FBILLDATE,FOrderSeq, FBILLNO,FBILLSEQ) as FNUMBER ");
            sbDetailFirstSql.Append(" ,t.FACCTGSYSTEMID, t.FACCTGORGID,t.FACCTPOLICYID, t.FYear,t.FPeriod, t.FMATERIALID,t.FMASTERID,t.FDeptId ");
            sbDetailFirstSql.Append(" , t.flot as FLOTID, t.FASSIPROPERTYID,t.FMATERTYPE ");
            sbDetailFirstSql.Append(" ,t.FBOMNO,t.FPLANNO,t.FSEQUENCENO,t.FPROJECTNO");
            sbDetailFirstSql.Append(" ,t.FOWNERID,t.FSTOCKORGID, t.FSTOCKID,t.FSTOCKPLACEID,FACCTGRANGEID,t.FUNITID");
            sbDetailFirstSql.Append(", t.FINOUTKEY,t.FROWTYPE, t.FBILLTYPEID,t.FBILLFORMID,t.FBILLID");
            sbDetailFirstSql.Append(", t.FBILLENTRYID,t.FBILLNO ,t.FOrderSeq,t.FBILLSEQ ,t.FBILLDATE ");
            sbDetailFirstSql.Append(", FRECEIVEQTY , FRECEIVEPRICE, FSENDQTY , FSENDPRICE, FENDQTY ,FENDPRICE ");
            sbDetailFirstSql.Append(", FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT,FSTOCKSTATUSID ");
            sbDetailFirstSql.Append(" FROM ( ");

            // Opening part: FDeptId and FOrderSeq are 0, and the other columns come from the
            // per-material grouping inside.
            sbDetailFirstSql.Append(" select init.FACCTGSYSTEMID, init.FACCTGORGID,init.FACCTPOLICYID, init.FYear,init.FPeriod, init.FMATERIALID,init.FMASTERID, 0 as FDeptId ");
            sbDetailFirstSql.Append(" , init.FLOT, init.FASSIPROPERTYID,init.FMATERTYPE ");
            sbDetailFirstSql.Append(" ,init.FBOMNO,init.FPLANNO,init.FSEQUENCENO,init.FPROJECTNO");
            sbDetailFirstSql.Append(" ,init.FOWNERID,init.FSTOCKORGID, init.FSTOCKID,init.FSTOCKPLACEID,init.FUNITID");
            sbDetailFirstSql.Append(", init.FINOUTKEY ,init.FROWTYPE, init.FBILLTYPEID,init.FBILLFORMID,init.FBILLID");
            sbDetailFirstSql.Append(", init.FBILLENTRYID,init.FBILLNO ,0 as FOrderSeq,init.FBILLSEQ ,init.FBILLDATE ");
            sbDetailFirstSql.Append(", FRECEIVEQTY , FRECEIVEPRICE, FSENDQTY , FSENDPRICE, FENDQTY ,FENDPRICE ");
            sbDetailFirstSql.Append(", FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT,FSTOCKSTATUSID ");
            sbDetailFirstSql.Append(" ,init.FACCTGRANGEID");
            sbDetailFirstSql.Append(" from (  ");
            // Collapses each material master to one opening row. Dimension columns are forced to 0
            // or blank, FINOUTKEY and FROWTYPE are 1, and FYear and FPeriod come from the smallest
            // numeric year-period: 202403/100 gives 2024 and 202403%100 gives 3.
            sbDetailFirstSql.Append(" select N' ' as FEndInitKey,0 as FACCTGSYSTEMID ,0 as FACCTGORGID ,0 as FACCTPOLICYID,min(FYearPeriod1)/100 as FYear,min(FYearPeriod1)%100 as FPeriod,min(FMATERIALID) as FMATERIALID,FMASTERID,0  as FLOT,0 as FASSIPROPERTYID,0 as FMATERTYPE ");
            sbDetailFirstSql.Append(" ,0  as FBOMNO , N' '  as FPLANNO, N' ' as FSEQUENCENO , N' ' as FPROJECTNO ");
            sbDetailFirstSql.Append(" ,0 as FOWNERID , 0 as FSTOCKORGID,0 as FSTOCKSTATUSID,0 as FSTOCKID,0  as FSTOCKPLACEID ,0 as FUNITID, N' ' as FACCTGRANGENO, 0 as FACCTGRANGEID ");
            sbDetailFirstSql.AppendFormat(" ,{0} as FINOUTKEY,{1} as FROWTYPE ,' ' as FBILLTYPEID,' ' as FBILLFORMID,0 as FBILLID ", (int)Seq.Init, (int)rowType.Init);
            sbDetailFirstSql.Append(" ,0 as FBILLENTRYID,' ' as FBILLNO,null as FBILLSEQ, null as FBILLDATE ");
            // The opening row has no receipts or issues; its quantity and amount sit only in
            // FENDQTY and FENDAMOUNT.
            sbDetailFirstSql.Append(" ,0 as FRECEIVEQTY,0 as FSENDQTY,0 as FRECEIVEAMOUNT,0 as FRECEIVEPRICE,0 as FSENDAMOUNT,0 as FSENDPRICE ");
            sbDetailFirstSql.Append("  ,sum(FENDQTY) as FENDQTY ");
            // Price is 0 when either sum is 0; otherwise it is amount over quantity rounded to 10
            // places, so 100 over 8 units gives 12.5.
            sbDetailFirstSql.Append(" ,sum(FENDAMOUNT) as FENDAMOUNT, case when (sum(FENDAMOUNT) =0 or sum(FENDQTY)=0) then 0 else round(sum(FENDAMOUNT)/sum(FENDQTY),10) end as FENDPRICE ");
            // FYearPeriod is text built like the filter's start and end strings, so BindFilterSQL
            // can compare them as text. FYearPeriod1 is the numeric year*100+period used for FYear
            // and FPeriod.
            sbDetailFirstSql.Append("from ( select TO_CHAR(ag.fyear)||(case when LEN(ag.fperiod)=1 then '0'||TO_CHAR(ag.fperiod) else TO_CHAR(ag.fperiod) end) as FYearPeriod,iv.FEndInitKey, ");
            sbDetailFirstSql.Append("  ag.fyear*100 + ag.fperiod  as FYearPeriod1 ");
            sbDetailFirstSql.Append(" , cald.FACCTSYSTEMID  as FACCTGSYSTEMID , cald.FFinOrgID  as FACCTGORGID , cald.FACCTPOLICYID as FACCTPOLICYID,ag.FYear as FYear,ag.FPeriod  as FPeriod");
            sbDetailFirstSql.Append(" ,min(mat.FMATERIALID) as FMATERIALID,mat.FMASTERID,mat.fnumber ,rang.FNUMBER as FACCTGRANGENO,mat_T.FCATEGORYID as FMATERTYPE,dim.FSTOCKSTATUSID,dim.FStockId as FSTOCKID, dim.FCargoOwnerId as FOWNERID,dim.FStockOrgId as FSTOCKORGID   ");
            
            if (hideHistoryInitTran)
            {
                // With the option on, history transfer quantities and amounts are added to the
                // balance. isnull makes balances without a matching transfer add 0.
                sbDetailFirstSql.Append(" ,sum(iv.FQty)+sum(isnull(tra.FQty,0)) as FENDQTY ");
                sbDetailFirstSql.Append(" ,sum(iv.FAmount)+sum(isnull(tra.FAmount,0)) as FENDAMOUNT");
            }
            else
            {
                sbDetailFirstSql.Append(" ,sum(iv.FQty) as FENDQTY ");
                sbDetailFirstSql.Append(" ,sum(iv.FAmount) as FENDAMOUNT");
            }

            // The balance table is resolved through GetTable with false, the same flag
            // AddNeedSplitTable gives T_HS_InivBalance.
            sbDetailFirstSql.AppendFormat(" from {0} ag inner join {1} iv  on ag.fid=iv.fid ", "T_HS_OUTACCTG", GetTable("T_HS_InivBalance", false));//核算维度下的FID

            //核算维度表
            sbDetailFirstSql.AppendFormat(" inner join {0} cald  on ag.FDIMENSIONID=cald.FDIMENSIONID ", "T_HS_CALDIMENSIONS");//核算维度下的会计期间和组织策略

            // Joins the stock dimension for warehouse, owner, stock organization and status, and
            // the accounting dimension for the accounting range.
            sbDetailFirstSql.AppendFormat(" inner join {0} dim on iv.FDimeEntryId = dim.FEntryId  ", "T_HS_InivStockDimension");//库存维度
            sbDetailFirstSql.AppendFormat(" inner join {0} stockdim on iv.FAcctgDimeEntryId = stockdim.FEntryId  ", "T_HS_StockDimension");//收发存维度
            sbDetailFirstSql.AppendFormat(" inner join {0} rang  on stockdim.FACCTGRANGEID =rang.FAcctgRangeId  ", "T_HS_ACCTGRANGE");//收发存维度
            sbDetailFirstSql.AppendFormat(" inner join {0} mat  on dim.FMATERIALID =mat.FMATERIALID  ", "t_bd_Material");
            // Appends the material category join so mat_T is available for FMATERTYPE and the
            // grouping.
            sbDetailFirstSql.Append(matTypeTable); 

            //是否排除历史移库单
            if (hideHistoryInitTran)
            {
                // Left join, so balances without history transfers still appear.
                sbDetailFirstSql.AppendFormat("  left join {0} tra  on ag.fid=tra.FNEXTACCTGID and tra.FDIMEENTRYID = DIM.FENTRYID   ", "T_HS_TRANSOUTNOTINBALANCE");
            }
            

            sbDetailFirstSql.AppendFormat(" where 1=1 ", "");
            // Grid filter conditions become an exists check on the stock dimension entry.
            sbDetailFirstSql.Append(BuildConditionTabFilter(filter, matTypeTable, "T_HS_InivStockDimension", "dim.FEntryId"));
            // The first grouping is at dimension level, so the outer filter can test stock status,
            // warehouse, owner, organization, range and category before the second grouping per
            // master.
            sbDetailFirstSql.Append("group by mat.FMASTERID,mat.fnumber, cald.FFinOrgID, cald.FACCTPOLICYID ,ag.FYear,ag.FPeriod ,iv.FEndInitKey,cald.FACCTSYSTEMID,rang.FNUMBER,mat_T.FCATEGORYID,dim.FSTOCKSTATUSID,dim.FStockId, dim.FCargoOwnerId,dim.FStockOrgId  ");
            sbDetailFirstSql.Append(") init0  ");
            // Only balance rows with FEndInitKey '0' are taken for the opening figures.
            sbDetailFirstSql.Append(" where FEndInitKey = '0' ");      //打标记   是否期初余额导入
            // For alias init0, BindFilterSQL compares the period for equality with the start
            // period, so only the start period's balances form the opening row.
            sbDetailFirstSql.Append(BindFilterSQL("init0", filterObj, "", fm));
            // Second grouping: one opening row per material master.
            sbDetailFirstSql.Append(" group by init0.FMASTERID");
            sbDetailFirstSql.Append(") init ");               // 本期合计与过滤条件要分开，因为取本期合计的时候，过滤条件要按版本查

            sbDetailFirstSql.Append(" UNION ALL");

            #region
            // 本期发生业务部分
            sbDetailFirstSql.Append(" select rt.FACCTGSYSTEMID, rt.FACCTGORGID,rt.FACCTPOLICYID, rt.FYear,rt.FPeriod, rt.FMATERIALID,rt.FMASTERID,rt.FDeptId ");
            // Movement part: every audited in/out sequence row in the period range, with its bill
            // identity, dimensions and direction.
            sbDetailFirstSql.Append(" , rt.FLOT, rt.FASSIPROPERTYID,rt.FMATERTYPE ");
            sbDetailFirstSql.Append(" ,rt.FBOMNO,rt.FPLANNO,rt.FSEQUENCENO,rt.FPROJECTNO");
            sbDetailFirstSql.Append(" ,rt.FOWNERID,rt.FSTOCKORGID, rt.FSTOCKID,rt.FSTOCKPLACEID,rt.FUNITID");
            sbDetailFirstSql.Append(", rt.FINOUTKEY,rt.FRowType , rt.FBILLTYPEID,rt.FBILLFORMID,rt.FBILLID");
            sbDetailFirstSql.Append(", rt.FBILLENTRYID,rt.FBILLNO ,rt.FOrderSeq,rt.FBILLSEQ ,rt.FBILLDATE ");
            sbDetailFirstSql.Append(", FRECEIVEQTY , FRECEIVEPRICE, FSENDQTY , FSENDPRICE, FENDQTY ,FENDPRICE ");
            sbDetailFirstSql.Append(", FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT,FSTOCKSTATUSID ");
            sbDetailFirstSql.Append(" ,rt.FACCTGRANGEID ");
            sbDetailFirstSql.Append(" from ( ");
            // FYearPeriod text is built the same way as in the opening part, and FEndInitKey is a
            // fixed '2' for these rows.
            sbDetailFirstSql.Append(" select TO_CHAR(t1.fyear)||(case when LEN(t1.fperiod)=1 then '0'||TO_CHAR(t1.fperiod) else TO_CHAR(t1.fperiod) end) as FYearPeriod,'2' as FEndInitKey ");
            sbDetailFirstSql.Append(" , cald.FACCTSYSTEMID  as FACCTGSYSTEMID , cald.FFinOrgID as FACCTGORGID ,cald.FACCTPOLICYID as FACCTPOLICYID,t1.FYear as FYear,t1.FPeriod  as FPeriod");
            sbDetailFirstSql.Append(" , mat.FMATERIALID  as FMATERIALID,mat.FMASTERID,t3.FDeptId,mat.fnumber  ");
            sbDetailFirstSql.Append(" , dim.FLOT  as FLOT  , dim.FAuxPropId as FASSIPROPERTYID, mat_T.FCATEGORYID as FMATERTYPE  ");
            sbDetailFirstSql.Append(" , dim.FBOMId as FBOMNO , dim.FMtoNo as FPLANNO , N' ' as FSEQUENCENO , dim.FPROJECTNO as FPROJECTNO ");
            sbDetailFirstSql.Append(" , dim.FCargoOwnerId as FOWNERID   ,dim.FStockOrgId as FSTOCKORGID,dim.FSTOCKSTATUSID ");
            sbDetailFirstSql.Append(" , dim.FStockId as FSTOCKID ,dim.FStockLocId  as FSTOCKPLACEID,mat_T.FBASEUNITID as FUNITID,rang.FNUMBER as FACCTGRANGENO,rang.FACCTGRANGEID  ");
            // All three branches give 4, so every movement sorts between the opening row (1) and
            // the end row (8) of its material.
            sbDetailFirstSql.AppendFormat(" ,case when t3.FProphaseAdjSign ='1' then {2} when t3.FInOutIndex ='1' then {0} else {1} end as FINOUTKEY ", (int)Seq.SeqInOut, (int)Seq.SeqInOut, (int)Seq.SeqInOut);
            // Row type: prior-period adjustment rows become InitAdj (2). Otherwise FInOutIndex '1'
            // gives SeqIn (3), and anything else gives SeqOut (4).
            sbDetailFirstSql.AppendFormat(" ,case when t3.FProphaseAdjSign ='1' then {2} when t3.FInOutIndex ='1' then {0} else {1} end as FRowTYpe,t3.FBillTypeId as FBILLTYPEID,t3.FBillFromId as FBILLFORMID,t3.FBillId as FBILLID ", (int)rowType.SeqIn, (int)rowType.SeqOut, (int)rowType.InitAdj);
            // The order sequence comes from the accounting process entry when one exists, else
            // from the sequence row's own FSeq; a missing bill number becomes a blank.
            sbDetailFirstSql.Append(" ,t3.FBillEntryId as FBILLENTRYID, isnull(t3.FBillNo,' ') as FBILLNO,isnull(t3_seq.FOrderSeq,t3.FSeq) as FORDERSEQ,t3.FBillSeqId as FBILLSEQ,t3.FBillDate as FBILLDATE ");
            // Quantity goes to the receive side for FInOutIndex '1' and to the issue side for '0';
            // any other value gives 0 on both sides.
            sbDetailFirstSql.Append(" ,case when t3.FInOutIndex ='1' then t3.FQty else 0  end as FRECEIVEQTY, case when t3.FInOutIndex ='0' then t3.FQty else 0 end as FSENDQTY,0 as FENDQTY  ");
            // Receipt amounts exclude one fixed bill type id; the amount for that type is placed
            // on the issue side below.
            sbDetailFirstSql.AppendFormat(" ,case when t3.FInOutIndex ='1' and t3.fbilltypeid <> '{0}' then t3.FAcctgAmount else 0 end as FRECEIVEAMOUNT ", "d040f688e69b406186aecfb5d9a86101");//借方本币金额
            sbDetailFirstSql.AppendFormat(" ,case when t3.FInOutIndex ='1' then t3.FACCTGPRICE else 0 end as FRECEIVEPRICE ", (int)rowType.SeqIn);
            // Issues carry their amount. A row of the fixed bill type that is not an issue goes to
            // the issue side negated. Example: amount 50 gives receive 0 and issue -50, and
            // CalEndBalance's receipts minus issues still adds 50.
            sbDetailFirstSql.AppendFormat(" ,case when t3.FInOutIndex ='0' then t3.FAcctgAmount when t3.fbilltypeid = '{0}' then 0-t3.FAcctgAmount else 0 end as FSENDAMOUNT ", "d040f688e69b406186aecfb5d9a86101");
            sbDetailFirstSql.AppendFormat(" ,case when t3.FInOutIndex ='0' then t3.FACCTGPRICE else 0 end as FSENDPRICE ", (int)rowType.SeqIn);
            sbDetailFirstSql.Append(" ,0 as FENDAMOUNT ,0 as FENDPRICE ");
            sbDetailFirstSql.AppendFormat(" from {0} t1 inner join {1} t2  on t1.fid=t2.fid ", "T_HS_OUTACCTG", GetTable("T_HS_AcctgProcess", null));
            sbDetailFirstSql.AppendFormat(" inner join {0} cald  on t1.FDIMENSIONID=cald.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            // Only sequence rows with document status 'C' are joined.
            sbDetailFirstSql.AppendFormat(" inner join {0} t3 on t2.FEntryId =t3.FProcessEntryId and t3.fdocumentstatus = 'C'  ", GetTable("T_HS_OutInStockSeq", null));
            //若不统计辅助核算调整则要将辅助核算调整的数据排除
            if (notShowStockAdjust)
            {
                // This is appended inside the join condition, so rows from the excluded bill forms
                // never join.
                sbDetailFirstSql.Append(" and t3.FBILLFROMID not in ('STK_LOTADJUST','STK_StockConvert','STK_StatusConvert') ");
            }
            // The subquery takes the largest FORDETBYSEQ per sequence entry, skipping entry id 0
            // and calculation data type 6.
            sbDetailFirstSql.AppendFormat("  left join ( select g.FSEQENTRYID,max(g.FORDETBYSEQ) FORDERSEQ from {0} g ", GetTable("T_HS_AcctgProcessEntry", null));
            sbDetailFirstSql.AppendFormat("  where g.FSEQENTRYID<>0 and g.FCALDATATYPE <> '{0}' group by g.FSEQENTRYID) t3_seq on t3.FENTRYID=t3_seq.FSEQENTRYID ", 6);
            sbDetailFirstSql.AppendFormat(" inner join {0} dim on t3.FDimeEntryId = dim.FEntryId   ", "T_HS_InivStockDimension");
            sbDetailFirstSql.AppendFormat(" inner join {0} stockdim on t2.FDimeentryid = stockdim.FEntryId  ", "T_HS_StockDimension");
            sbDetailFirstSql.AppendFormat(" inner join {0} rang  on stockdim.FACCTGRANGEID =rang.FAcctgRangeId  ", "T_HS_ACCTGRANGE");
            sbDetailFirstSql.AppendFormat(" inner join {0} mat  on dim.FMATERIALID =mat.FMATERIALID  ", "t_bd_Material");
            sbDetailFirstSql.Append(matTypeTable);

            sbDetailFirstSql.Append(" where 1=1 ");
            sbDetailFirstSql.Append(BuildConditionTabFilter(filter, matTypeTable, "T_HS_InivStockDimension", "dim.FEntryId"));
            if (hideHistoryInitTran)
            {
                // Adds GetNoStatistical's conditions on the sequence row.
                sbDetailFirstSql.AppendLine(GetNoStatistical("t3"));
            }
            sbDetailFirstSql.Append(" )  rt ");
            sbDetailFirstSql.Append(" where   1=1 ");
            // The period range is bound by the two parameters and again by BindFilterSQL's range
            // on rt.
            sbDetailFirstSql.Append(" and rt.FYearPeriod>=@FStartYearPeriod and rt.FYearPeriod<=@FEndYearPeriod ");
            sbDetailFirstSql.Append(BindFilterSQL("rt", filterObj, "", fm));

            sbDetailFirstSql.Append(" UNION ALL"); //调整数据

            //期初调整、会计期调整
            sbDetailFirstSql.AppendFormat(" select  {0}  as FACCTGSYSTEMID , {1} as FACCTGORGID , {2} as FACCTPOLICYID,adj.FYear as FYear,adj.FPeriod  as FPeriod", this.AcctSystemId, this.AcctOrgId, this.AcctPolicyId);
            // Adjustment part. The accounting ids above come from the instance fields, quantities
            // are 0, and only receive and issue amounts are taken.
            sbDetailFirstSql.AppendFormat(" ,adj.FMATERIALID,adj.FMASTERID,adj.FDEPARTMENTID as FDeptId ", "");
            sbDetailFirstSql.Append(" ,adj.FLOT  as FLOT ,adj.FAuxPropId as FASSIPROPERTYID, adj.FMATERTYPE as FMATERTYPE ");
            sbDetailFirstSql.Append(" ,adj.FBOMId  as FBOMNO ,adj.FMtoNo  as FPLANNO, N' ' as FSEQUENCENO ,adj.FPROJECTNO as FPROJECTNO");
            sbDetailFirstSql.Append(" ,adj.FOWNERID as FOWNERID , adj.FStockOrgID as FSTOCKORGID, adj.FSTOCKID as FSTOCKID,adj.FSTOCKLOCID as FSTOCKPLACEID , adj.FUNITID as FUNITID");
            sbDetailFirstSql.Append(", adj.FType as FINOUTKEY,adj.FRowTYpe as FRowType , adj.FBILLTYPEID,adj.FBILLFORMID,adj.FBILLID");
            sbDetailFirstSql.Append(" ,0 as FBILLENTRYID,adj.FBILLNO,0 as FOrderSeq,adj.FBillSeq as FBILLSEQ, adj.FDate as FBILLDATE ");
            sbDetailFirstSql.Append(", 0 as FRECEIVEQTY ,0 as  FRECEIVEPRICE, 0 as FSENDQTY , 0 as FSENDPRICE, 0 as FENDQTY ,0 as FENDPRICE ");
            sbDetailFirstSql.Append(", FRECEIVEAMOUNT,FSENDAMOUNT,0 as FENDAMOUNT,adj.FSTOCKSTATUSID ");
            sbDetailFirstSql.Append(",adj.FACCTGRANGEID as FACCTGRANGEID ");
            sbDetailFirstSql.Append(" from ( ");


            #region 按序时进行统计

            // GetAdjustDataByPeriod executes its insert into the adjustment table now and returns
            // a select over it, so that table is already filled when the insert below runs.
            sbDetailFirstSql.Append(GetAdjustDataByPeriod(materTableName, adjustTable, this.AcctSystemId, this.AcctOrgId, this.AcctPolicyId, fm.StrYear, fm.StrPeriod, fm.StrEndyear, fm.StrEndperiod, filter));

            #endregion
            sbDetailFirstSql.Append(" ) adj  ");

            // 考虑本期合计与过滤条件要分开，因为取本期合计的时候，不能按过滤条件进行过滤
            sbDetailFirstSql.Append(" ) t");

            // The outer query adds no conditions; all filtering happens inside the three parts.
            sbDetailFirstSql.Append(" where 1=1 ");

            // The parameters carry the padded year-period texts, which are compared as strings
            // with FYearPeriod.
            oParams.Add(new SqlParam("@FStartYearPeriod", KDDbType.String, strStartYearPeriod));
            oParams.Add(new SqlParam("@FEndYearPeriod", KDDbType.String, strEndYearPeriod));

            #endregion
            sqlList.Add(new SqlObject(sbDetailFirstSql.ToString(), oParams));
            // Runs the whole insert as one batch without a command timeout.
            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, sqlList);

            DBUtils.DropSessionTemplateTable(Context, adjustTable);
        }
        #endregion

        #region 按序时先统计各业务类别的期初数、予以调整和入库出库数及其总计
        /// <summary>
        /// 调整数据临时表的表结构
        /// 业务动作 A：期初余额B：期初调整H：会计期调整
        /// </summary>
        private string CreateAdjustTableSql()
        {
            // Columns of the adjustment temp table. FType later becomes FINOUTKEY and FRowType
            // becomes FROWTYPE; only amounts are kept, no quantities.
            StringBuilder strTab = new StringBuilder();
            strTab.AppendFormat("( ", "");
            strTab.AppendFormat(" FENTRYID int , FMATERIALID int,FMASTERID int,FYear int, FPeriod int,FBillNo varchar(255) ,FBILLSEQ int,FType int,FRowType int,FDate datetime,FEXPENSEID int,FRECEIVEAMOUNT decimal(28,10),FSENDAMOUNT decimal(28,10),FSTOCKSTATUSID int ", "");
            strTab.AppendFormat(",FBILLTYPEID varchar(100),FBILLFORMID varchar(255),FBILLID int", ""); //业务动作 A：期初余额B：期初调整H：会计期调整
            strTab.AppendFormat(" )", "");
            return strTab.ToString();
        }


        /// <summary>
        /// 按序时计算调整数据
        /// </summary>
        /// <param name="materTableName"></param>
        /// <param name="adjustTable"></param>
        /// <param name="acctSysId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="acctPolicyId"></param>
        /// <param name="startYear"></param>
        /// <param name="startPeriod"></param>
        /// <param name="endYear"></param>
        /// <param name="endPeriod"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string GetAdjustDataByPeriod(string materTableName, string adjustTable, long acctSysId, long acctOrgId, long acctPolicyId, string startYear, string startPeriod, string endYear, string endPeriod, FilterParameter filter)
        {
            // Collects adjustment bill entries from the start of the start period to the end of
            // the end period into the adjustment table, and executes that insert at once. It then
            // returns a select that sums the stored amounts per bill entry and adds the entry's
            // dimensions, ready for the union in CreateDetailData.
            List<SqlObject> sqlList = new List<SqlObject>();
            StringBuilder strSQL = new StringBuilder();
            int intStartYear = Convert.ToInt32(startYear);
            int intStartPeriod = Convert.ToInt32(startPeriod);
            int intEndYear = Convert.ToInt32(endYear);
            int intEndPeriod = Convert.ToInt32(endPeriod);
            //从期初开始计算期初调整
            JSONObject startDic = CommonFunction.GetPeriodDate(this.Context, acctPolicyId, intStartYear, intStartPeriod);
            // Period dates come from CommonFunction.GetPeriodDate for the accounting policy and
            // are parsed from their text.
            DateTime startDate = DateTime.Parse(startDic["startDate"].ToString());  //该期开始日期
            //到指定期间末
            JSONObject endDic = CommonFunction.GetPeriodDate(this.Context, acctPolicyId, intEndYear, intEndPeriod);
            DateTime endDate = DateTime.Parse(endDic["endDate"].ToString());   //该期截止日期

            var strStockStatus = string.Empty;
            DynamicObject filterObj = filter.CustomFilter;
            DynamicObjectCollection stockStatus = filterObj["STOCKSTATUSID"] as DynamicObjectCollection;
            DynamicObject tree = filterObj.GetValue<DynamicObject>("MATERTYPE");
            // Stock statuses become a comma list: ids 10 and 20 give '10,20,', and the last comma
            // is removed to leave '10,20'.
            if (stockStatus != null && stockStatus.Count > 0)
            {
                foreach (DynamicObject item in stockStatus)
                {
                    strStockStatus += item["STOCKSTATUSID_Id"].ToString() + ",";
                }
                strStockStatus = strStockStatus.Remove(strStockStatus.Length - 1);
            }
            // Insert columns; both selects below list their values in this order.
            strSQL.AppendFormat(" insert /*+append*/ into {0}(FENTRYID,FMATERIALID,FMASTERID,FDate,FBILLTYPEID,FBILLFORMID,FBILLID,FBillSeq,FYear,FPeriod,FBillNo,FType,FRowType,FRECEIVEAMOUNT,FSENDAMOUNT", adjustTable);
            strSQL.Append("  ,FSTOCKSTATUSID ) ");

            #region 按序时进行统计
            #region  按业务类型取【存货核算 模块 销售出库的调整】
            // 01.T_HS_AdjustmentBill 存货期初调整从销售出库取数需要先生成客户的销售出库单
            strSQL.AppendFormat(" select t1.FENTRYID, mat.FMATERIALID ,mat.FMASTERID,t0.FDate,t0.FBILLTYPEID,'HS_AdjustmentBill' as FBILLFORMID,t0.FID as FBILLID,t1.FSeq,outacct.FYear,outacct.FPeriod,t0.FBillNo,{0}  as FType ,{1} as FROWTYPE,", (int)Seq.SeqInOut, (int)rowType.EndAdj);
            // First select: bills of business type '0' get FType 4 and row type EndAdj (6). One
            // fixed bill type id puts the amount on the receive side; every other type puts it on
            // the issue side.
            strSQL.AppendFormat(" case when t0.FBillTypeID  = '{0}' then t1.FAdjustmentAmount else 0 end  as FRECEIVEAMOUNT,", "4d20243e32b14834aae8a96525354bcd");//借方本币金额
            strSQL.AppendFormat(" case when t0.FBillTypeID  = '{0}' then 0 else t1.FAdjustmentAmount end  as FSENDAMOUNT", "4d20243e32b14834aae8a96525354bcd");//贷方本币金额
            strSQL.Append(" ,t1.FSTOCKSTATUSID  ");
            strSQL.AppendFormat(" from {0} t0 inner join {1} t1 on t0.FID = t1.FID ", "T_HS_AdjustmentBill", "T_HS_AdjustmentBillEntry");
            strSQL.AppendFormat(" inner join {0} outacct on outacct.FID = t0.FAcctgID ", "T_HS_OUTACCTG");
            strSQL.AppendFormat(" inner join {0} mat  on t1.FMATERIALID =mat.FMATERIALID  ", "t_bd_Material");
            // 若有物料类型过滤，联物料类型
            if (tree != null)
            {
                strSQL.Append(matTypeTable);
            }
            // Bills are limited to the current accounting system, organization and policy, printed
            // as numbers.
            strSQL.AppendFormat(" where t0.FACCTGSYSTEMID={0} and t0.FAcctOrgID={1} and t0.FACCTPOLICYID={2}  ", acctSysId, acctOrgId, acctPolicyId);
            strSQL.Append(" and  (t0.FBUSINESSTYPE='0' ) ");//期初&&本期
            // The bill date must fall inside the range, both ends inclusive, with document status
            // 'C' and forbid status 'A'.
            strSQL.AppendFormat(" and t0.FDate>={0} and t0.FDate<={1} and t0.FDocumentStatus='C' and t0.FFORBIDSTATUS='A' ", DateTimeFormatUtils.ToKSQlFormat(startDate), DateTimeFormatUtils.ToKSQlFormat(endDate));
            QueryParam(filterObj, strSQL, strStockStatus, stockStatus);
            strSQL.AppendLine(" union all ");
            #endregion
            #region 是否期初  期初余额
            strSQL.AppendFormat(" select t1.FENTRYID,t1.FMATERIALID ,mat.FMASTERID, t0.FDate,t0.FBILLTYPEID,'HS_AdjustmentBill' as FBILLFORMID,t0.FID as FBILLID,t1.FSeq,outacct.FYear,outacct.FPeriod,t0.FBillNo,", "");
            // Second select: bills of any other business type that accounting generated. FType is
            // 4 either way; cross-period adjustments become InitAdj (2) and all others SeqAdj (5).
            strSQL.AppendFormat(" case when t1.FCROSSPERIODADJUST='1' then {0} else {1} end as FType ,", (int)Seq.SeqInOut, (int)Seq.SeqInOut);
            strSQL.AppendFormat(" case when t1.FCROSSPERIODADJUST='1' then {0} else {1} end as FROWTYPE ,", (int)rowType.InitAdj, (int)rowType.SeqAdj);
            strSQL.AppendFormat(" case when t0.FBillTypeID  = '{0}' then t1.FAdjustmentAmount else 0 end  as FRECEIVEAMOUNT,", "4d20243e32b14834aae8a96525354bcd");//借方本币金额
            strSQL.AppendFormat(" case when t0.FBillTypeID  = '{0}' then 0 else t1.FAdjustmentAmount end  as FSENDAMOUNT", "4d20243e32b14834aae8a96525354bcd");//贷方本币金额
            strSQL.Append(" ,t1.FSTOCKSTATUSID  ");
            strSQL.AppendFormat(" from {0} t0 inner join {1} t1 on t0.FID = t1.FID ", "T_HS_AdjustmentBill", "T_HS_AdjustmentBillEntry");
            strSQL.AppendFormat(" inner join {0} outacct on outacct.FID = t0.FAcctgID ", "T_HS_OUTACCTG");
            strSQL.AppendFormat(" inner join {0} mat  on t1.FMATERIALID =mat.FMATERIALID  ", "t_bd_Material");
            // 若有物料类型过滤，联物料类型
            if (tree != null)
            {
                strSQL.Append(matTypeTable);
            }
            strSQL.AppendFormat(" where t0.FACCTGSYSTEMID={0} and t0.FAcctOrgID={1} and t0.FACCTPOLICYID={2}  ", acctSysId, acctOrgId, acctPolicyId);
            strSQL.Append(" and  t0.FBusinessType<>'0' and t0.FISACCTGGENERATE = '1' ");//   不为期初
            strSQL.AppendFormat(" and t0.FDate>={0} and t0.FDate<={1} and t0.FDocumentStatus='C' and t0.FFORBIDSTATUS='A' ", DateTimeFormatUtils.ToKSQlFormat(startDate), DateTimeFormatUtils.ToKSQlFormat(endDate));
            QueryParam(filterObj, strSQL, strStockStatus, stockStatus);
            #endregion

            sqlList.Add(new SqlObject(strSQL.ToString(), new List<SqlParam>()));
            strSQL.Clear();
            // Executes the insert before the caller's SQL runs. The builder is cleared first, so
            // the returned text holds only the select that follows.
            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, sqlList);
            #endregion

            #region  adj
            //单据类型，单据ID，【期】等取值与N张调整单表中的1101单据上的信息的取值一样，相应字段可在审核调整单时获取。
            strSQL.Append(" select  t1.FMATERIALID ,t1.FMASTERID, t1.FDate,t1.FBILLTYPEID,t1.FBILLFORMID,t1.FBILLID,t1.FBillSeq,t1.FBillNo,t1.fyear,t1.fperiod, t1.FType ,t1.FRowType, sum(FRECEIVEAMOUNT) as FRECEIVEAMOUNT ,sum(FSENDAMOUNT) as FSENDAMOUNT");
            // The returned select sums the stored amounts per bill entry and dimension
            // combination. Lot, department, BOM, plan number, auxiliary property, project, owner,
            // stock organization, warehouse, location and accounting range come from the
            // adjustment entry; category and base unit come from mat_T.
            strSQL.Append(" ,t1.FSTOCKSTATUSID,adjen.FLOT,adjen.FDEPARTMENTID,adjen.FBOMId,adjen.FMtoNo,adjen.FAuxPropId,adjen.FPROJECTNO ,adjen.FOWNERID,adjen.FStockOrgID,adjen.FSTOCKID,adjen.FSTOCKLOCID");
            strSQL.AppendLine(",adjen.FACCTGRANGEID, mat_T.FCATEGORYID as FMATERTYPE ,mat_T.FBASEUNITID as FUNITID");

            strSQL.AppendFormat(" from {0} t1 ", adjustTable);
            strSQL.AppendFormat(" inner join {0} adjen on adjen.FENTRYID = t1.FENTRYID ", "T_HS_AdjustmentBillEntry");
            strSQL.AppendFormat(" inner join {0} mat on adjen.FMATERIALID =mat.FMATERIALID  ", "t_bd_Material");
            strSQL.Append(matTypeTable);

            strSQL.AppendFormat(" where 1=1 ", "");
            // Grid filter conditions are checked against the adjustment entry, with the owner
            // taken from its FOWNERID.
            strSQL.Append(BuildConditionTabFilter(filter, matTypeTable, "T_HS_AdjustmentBillEntry", "adjen.FEntryId"));

            strSQL.Append(" group by t1.FMATERIALID ,t1.FMASTERID, t1.FDate,t1.FBILLTYPEID,t1.FBILLFORMID,t1.FBILLID,t1.FBillSeq,t1.FType,t1.FRowType,t1.FBillNo,t1.fyear,t1.fperiod");
            strSQL.Append(" ,t1.FSTOCKSTATUSID,adjen.FLOT,adjen.FDEPARTMENTID,adjen.FBOMId,adjen.FMtoNo,adjen.FAuxPropId,adjen.FPROJECTNO ,adjen.FOWNERID,adjen.FStockOrgID,adjen.FSTOCKID,adjen.FSTOCKLOCID");
            strSQL.AppendLine(",adjen.FACCTGRANGEID,mat_T.FCATEGORYID,mat_T.FBASEUNITID");
            #endregion
            return strSQL.ToString();
        }

        /// <summary>
        /// 调整单查询的过滤条件：物料范围、核算范围、库存组织、货主、仓库、库存状态、物料类别
        /// </summary>
        private static void QueryParam(DynamicObject filterObj, StringBuilder strSQL, string sids, DynamicObjectCollection stockStatus)
        {
            // Appends adjustment bill conditions to the insert select. The aliases mat, t1 and
            // mat_T are fixed, so the caller's query must use them. Material numbers are compared
            // as text with quotes doubled, so A'B becomes A''B; either bound alone gives a
            // one-sided range.
            DynamicObject StartMaterial = filterObj["STARTMATERIALID"] as DynamicObject;
            DynamicObject EndMaterial = filterObj["ENDMATERIALID"] as DynamicObject;
            string StartMaterialNumber, EndMaterialNumber;
            if (StartMaterial != null)
            {
                StartMaterialNumber = StartMaterial["Number"].ToString().Replace("'", "''");
                if (EndMaterial != null)
                {
                    EndMaterialNumber = EndMaterial["Number"].ToString().Replace("'", "''");
                    strSQL.AppendFormat(" and mat.fnumber >= '{0}' and mat.fnumber<='{1}'", StartMaterialNumber, EndMaterialNumber);
                }
                else
                {
                    strSQL.AppendFormat(" and mat.fnumber >= '{0}'", StartMaterialNumber);
                }
            }
            else
            {
                if (EndMaterial != null)
                {
                    strSQL.AppendFormat(" and mat.fnumber <= '{0}'", EndMaterial["Number"].ToString().Replace("'", "''"));
                }
            }

            DynamicObject acctrange = filterObj["ACCTGRANGEID"] as DynamicObject;
            if (acctrange != null)
            {
                // Here the accounting range is matched by id on the entry, while BindFilterSQL
                // matches it by number.
                strSQL.AppendFormat(" and t1.FACCTGRANGEID = {0} ", Convert.ToInt64(acctrange["Id"]));
            }

            DynamicObject stockorg = filterObj["STOCKORGID"] as DynamicObject;
            if (stockorg != null)
            {
                strSQL.AppendFormat(" and t1.FStockOrgID = {0}", Convert.ToInt64(stockorg["Id"]));
            }

            DynamicObject owner = filterObj["OWNERID"] as DynamicObject;
            if (owner != null)
            {
                strSQL.AppendFormat(" and t1.FOWNERID = {0}", Convert.ToInt64(owner["Id"]));
            }

            DynamicObject stock = filterObj["STOCKID"] as DynamicObject;
            if (stock != null)
            {
                strSQL.AppendFormat(" and t1.FSTOCKID = {0}", Convert.ToInt64(stock["Id"]));
            }
            if (stockStatus != null && stockStatus.Count > 0)
            {
                // Uses the comma list the caller built from the same stockStatus collection.
                strSQL.AppendFormat(" and t1.FSTOCKSTATUSID in ({0})", sids);
            }
            DynamicObject tree = filterObj.GetValue<DynamicObject>("MATERTYPE");
            if (tree != null)
            {
                // The category condition needs mat_T, which the caller joins only when this filter
                // is set.
                strSQL.AppendFormat(" and mat_T.FCATEGORYID ={0}", tree.GetValue<long>("Id"));
            }
        }
        #endregion

        #region 插入汇总数据到临时表
        /// <summary>
        /// 构造期次总计、本期合计数据
        /// </summary>
        private string GetSum(string qty, string price, string amount)
        {
            // Returns a select fragment. Given FRECEIVEQTY, FRECEIVEPRICE and FRECEIVEAMOUNT, it
            // sums quantity and amount under their own names and takes price as the amount sum
            // over the quantity sum, or 0 when the quantity sum is 0.
            return string.Format(",sum({0}) as {0},case when sum({0})=0 then 0 else sum({2})/sum({0}) end as {1},sum({2}) as {2} ", qty, price, amount);
        }
        //插入本期合计，期间汇总数据
        private void InsertTotalData(string materTableName)
        {
            // Adds the summary rows in one batch: one AllTotal row with receive and issue totals
            // over all current working rows, then one end row per material master. It runs after
            // CreateDetailData and before CalEndBalance, which needs these rows to close each
            // material and report the grand total.
            List<SqlObject> sqlList = new List<SqlObject>();
            StringBuilder sbInsert = new StringBuilder();

            sbInsert.AppendFormat(" insert /*+append*/ into {0}", materTableName);
            sbInsert.Append(" ( ");
            sbInsert.Append("  FNUMBER,FMATERIALID, FMASTERID, FISTOTAL,FINOUTKEY,FRowType,FRECEIVEQTY,FRECEIVEAMOUNT,FSENDQTY,FSENDAMOUNT,FRECEIVEPRICE,FSENDPRICE ");
            sbInsert.Append(" )");
            // The grand-total row gets FMASTERID int.MaxValue so it sorts after every material,
            // plus FMATERIALID 0, FNUMBER 0 and FISTOTAL 2.
            sbInsert.AppendFormat(" select 0 AS FNUMBER,0, {0} as FMASTERID,2 as FISTOTAL,FINOUTKEY,FRowType,AllReceiveQty,AllReceiveAmt,AllSendQty,AllSendAmt ", int.MaxValue);
            // Average receive price rounded to 10 places, or 0 when the total quantity is 0: 165
            // over 15 units gives 11.
            sbInsert.Append(" ,case when AllReceiveQty= 0 then 0 else ROUND(TO_DECIMAL(AllReceiveAmt ,28,10)/AllReceiveQty,10)  end as AllReceivePrice ");
            sbInsert.Append(" ,case when AllSendQty= 0 then 0 else ROUND(TO_DECIMAL(AllSendAmt,28,10)/AllSendQty,10)  end as AllSendPrice ");
            // The sums cover every row present at this moment. Opening rows hold 0 receipts and
            // issues, so the totals are those of the movements and adjustments.
            sbInsert.AppendFormat(" from( select {0} as FINOUTKEY,{1} as FROWTYPE, sum(FRECEIVEQTY) as AllReceiveQty,sum(FRECEIVEAMOUNT) as AllReceiveAmt,sum(FSENDQTY) as AllSendQty,sum(FSENDAMOUNT) as AllSendAmt", (int)Seq.AllTotal, (int)Seq.AllTotal);
            sbInsert.AppendFormat(" From {0}", materTableName);
            sbInsert.AppendFormat(" where 1=1 ", "");
            sbInsert.Append("  ");
            sbInsert.Append(" ) t ");
            sqlList.Add(new SqlObject(sbInsert.ToString(), new List<SqlParam>()));
            sbInsert.Clear();
            sbInsert.AppendFormat(" insert /*+append*/ into {0}", materTableName);//暂时不需要分录数据，置位空
            sbInsert.Append(" ( ");
            sbInsert.Append(" FNUMBER, FISTOTAL,FMATERIALID,FMASTERID,FINOUTKEY,FRowType,fyear, FPeriod");
            sbInsert.Append(" )");
            // One end row per master with FISTOTAL 3, FINOUTKEY 8 and FROWTYPE 9, dated with the
            // base class's EndYear and EndPeriod. Quantities and amounts stay NULL; the report
            // shows them through CalEndBalance and the balance join.
            sbInsert.AppendFormat(" select  distinct 0 AS FNUMBER, 3 as FISTOTAL, FMATERIALID,FMASTERID, {0} as FINOUTKEY,{1} as FROWTYPE, {2} as fyear,{3} as FPeriod ", (int)Seq.InOutEnd, (int)rowType.InOutEnd, base.EndYear, base.EndPeriod);
            sbInsert.Append(" from (");
            // Takes the largest material id per master; the inner join with t_bd_Material keeps
            // only working rows whose material exists there.
            sbInsert.Append(" select max(tmp.FMATERIALID) as FMATERIALID,mat.FMASTERID ");
            sbInsert.AppendFormat(" from {0} tmp", materTableName);
            sbInsert.AppendFormat(" inner JOIN {0} mat ON tmp.FMATERIALID =mat.FMATERIALID  ", "t_bd_Material");
            sbInsert.Append(" group by mat.FMASTERID ");
            sbInsert.AppendFormat(" ) t ", "");
            sqlList.Add(new SqlObject(sbInsert.ToString(), new List<SqlParam>()));
            sbInsert.Clear();
            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, sqlList);
        }
        #endregion

        #region 绑定条件过滤查询数据，循环表格
        /// <summary>
        /// 绑定条件过滤查询数据，循环表格
        /// </summary>
        /// <param name="asTableName">临时表</param>
        /// <param name="filterDyo">过滤对象</param>
        /// <param name="filetrKey">过滤条件区分，明细过滤</param>
        /// <param name="fm">过滤模型</param>
        /// <returns></returns>
        private string BindFilterSQL(string asTableName, DynamicObject filterDyo, string filetrKey, FilterModel fm)
        {
            // Builds " and alias.column ..." conditions on the given alias from the filter. They
            // cover accounting ids, period, material number range, accounting range number, stock
            // organization, owner, warehouse, expense range, stock statuses and material category.
            // A condition is left out when its filter value is missing or zero.
            StringBuilder strSQL = new StringBuilder();
            // Both bounds become year plus two-digit period text, so 2024 with period 3 gives
            // 202403.
            string theStrYear = fm.StrYear + (fm.StrPeriod.Length == 1 ? "0" + fm.StrPeriod : fm.StrPeriod);
            string theStrEndyear = fm.StrEndyear + (fm.StrEndperiod.Length == 1 ? "0" + fm.StrEndperiod : fm.StrEndperiod);

            // Zero ids add no condition.
            if (fm.AcctSystemId != 0)
                strSQL.AppendFormat(" and {0}.FACCTGSYSTEMID={1}", asTableName, fm.AcctSystemId);
            if (fm.AcctOrgId != 0)
                strSQL.AppendFormat(" and {0}.FACCTGORGID={1}", asTableName, fm.AcctOrgId);
            if (fm.AcctPolicyId != 0)
                strSQL.AppendFormat(" and {0}.FACCTPOLICYID={1}", asTableName, fm.AcctPolicyId);
            // For the opening part (alias init0) only the start period matches, exactly; other
            // aliases take the whole range.
            if (asTableName == "init0")
            {
                if (!string.IsNullOrWhiteSpace(fm.StrYear) && !string.IsNullOrWhiteSpace(fm.StrPeriod))
                    strSQL.AppendFormat(" and {0}.FYearPeriod ='{1}'", asTableName, theStrYear);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(fm.StrYear) && !string.IsNullOrWhiteSpace(fm.StrPeriod))
                    strSQL.AppendFormat(" and {0}.FYearPeriod>='{1}'", asTableName, theStrYear);
                if (!string.IsNullOrWhiteSpace(fm.StrEndyear) && !string.IsNullOrWhiteSpace(fm.StrEndperiod))
                    strSQL.AppendFormat(" and {0}.FYearPeriod<='{1}'", asTableName, theStrEndyear);
            }
            DynamicObject StartMaterial = filterDyo["STARTMATERIALID"] as DynamicObject;
            DynamicObject EndMaterial = filterDyo["ENDMATERIALID"] as DynamicObject;
            string StartMaterialNumber, EndMaterialNumber;
            if (StartMaterial != null)
            {
                // Material numbers are compared as text with quotes doubled; either bound alone
                // gives a one-sided range.
                StartMaterialNumber = StartMaterial["Number"].ToString().Replace("'", "''");
                if (EndMaterial != null)
                {
                    EndMaterialNumber = EndMaterial["Number"].ToString().Replace("'", "''");
                    strSQL.AppendFormat(" and {0}.fnumber >= '{1}' and {0}.fnumber<='{2}'", asTableName, StartMaterialNumber, EndMaterialNumber);
                }
                else
                {
                    strSQL.AppendFormat(" and {0}.fnumber >= '{1}'", asTableName, StartMaterialNumber);
                }
            }
            else
            {
                if (EndMaterial != null)
                {
                    strSQL.AppendFormat(" and {0}.fnumber <= '{1}'", asTableName, EndMaterial["Number"].ToString().Replace("'", "''"));
                }
            }

            // The accounting range is matched by its number against FACCTGRANGENO.
            DynamicObject acctrange = filterDyo["ACCTGRANGEID"] as DynamicObject;
            if (acctrange != null)
            {
                var acctrangeNumber = acctrange["Number"].ToString().Replace("'", "''");
                strSQL.AppendFormat(" and {0}.FACCTGRANGENO = '{1}' ", asTableName, acctrangeNumber);
            }

            DynamicObject stockorg = filterDyo["STOCKORGID"] as DynamicObject;
            if (stockorg != null)
            {
                strSQL.AppendFormat(" and {0}.FSTOCKORGID = {1}", asTableName, Convert.ToInt64(stockorg["Id"]));
            }

            DynamicObject owner = filterDyo["OWNERID"] as DynamicObject;
            if (owner != null)
            {
                strSQL.AppendFormat(" and {0}.FOWNERID = {1}", asTableName, Convert.ToInt64(owner["Id"]));
            }

            DynamicObject stock = filterDyo["STOCKID"] as DynamicObject;
            if (stock != null)
            {
                strSQL.AppendFormat(" and {0}.FSTOCKID = {1}", asTableName, Convert.ToInt64(stock["Id"]));
            }

            // The expense range applies unless the key is "list"; the calls in this class pass an
            // empty key.
            if (filetrKey != "list")
            {
                DynamicObject EXPENID = filterDyo["EXPENID"] as DynamicObject;
                DynamicObject ENDEXPENID = filterDyo["ENDEXPENID"] as DynamicObject;
                string EXPENIDNumber, ENDEXPENIDNumber;
                if (EXPENID != null)
                {
                    EXPENIDNumber = EXPENID["Number"].ToString().Replace("'", "''");
                    if (ENDEXPENID != null)
                    {
                        ENDEXPENIDNumber = ENDEXPENID["Number"].ToString().Replace("'", "''");
                        strSQL.AppendFormat(" and {0}.FEXPENSEID >= '{1}' and {0}.FEXPENSEID<='{2}'", asTableName, EXPENIDNumber, ENDEXPENIDNumber);
                    }
                    else
                    {
                        strSQL.AppendFormat(" and {0}.FEXPENSEID >= '{1}'", asTableName, EXPENIDNumber);
                    }
                }
                else
                {
                    if (ENDEXPENID != null)
                    {
                        strSQL.AppendFormat(" and {0}.FEXPENSEID <= '{1}'", asTableName, ENDEXPENID["Number"].ToString().Replace("'", "''"));
                    }
                }
            }

            DynamicObjectCollection stockStatus = filterDyo["STOCKSTATUSID"] as DynamicObjectCollection;
            if (stockStatus != null && stockStatus.Count > 0)
            {
                string sids = string.Empty;
                foreach (DynamicObject item in stockStatus)
                {
                    sids += item["STOCKSTATUSID_Id"].ToString() + ",";
                }
                // The ids become a comma list with the trailing comma removed, for example
                // "10,20".
                sids = sids.Remove(sids.Length - 1);
                strSQL.AppendFormat(" and {0}.FSTOCKSTATUSID in ({1})", asTableName, sids);
            }
            DynamicObject tree = filterDyo.GetValue<DynamicObject>("MATERTYPE");
            if (tree != null)
            {
                strSQL.AppendFormat(" and {0}.FMATERTYPE ={1}", asTableName, tree.GetValue<long>("Id"));
            }
            return strSQL.ToString();
        }

        #endregion

        #region 构建维度过滤条件
        /// <summary>
        /// 根据过滤行及过滤字符串，构建按维度分录过滤的exists条件
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <param name="matTypeTable">物料类别关联SQL</param>
        /// <param name="hsDimeTable">维度表</param>
        /// <param name="entryid">外层维度分录字段</param>
        /// <returns></returns>
        protected virtual string BuildConditionTabFilter(FilterParameter filter, string matTypeTable, string hsDimeTable = "T_HS_InivStockDimension", string entryid = "dim.FEntryId")
        {
            // Turns the grid's filter rows and filter string into an exists clause on a dimension
            // entry. It builds a subquery over the dimension table that selects the entry id plus
            // only the columns the filter mentions, joining the tables each of them needs. The
            // filter string is then tested against that subquery. An empty string comes back when
            // there is nothing to filter or no known column is mentioned.
            if (filter.FilterRows.IsEmpty() && string.IsNullOrWhiteSpace(filter.FilterString))
            {
                return string.Empty;
            }
            string filterString = filter.FilterString;
            StringBuilder selectFields = new StringBuilder();
            StringBuilder selectSql = new StringBuilder();
            StringBuilder joinSql = new StringBuilder();
            // {0} is filled with the chosen columns once they are known.
            selectSql.AppendLine(" select  dime.FENTRYID FDIMEENTRYID {0} ");
            selectSql.AppendFormat(" from {0} dime ", hsDimeTable);
            // Distinct field names are keyed by themselves, so a field used in several rows
            // becomes one key.
            Dictionary<string, string> filterFields = filter.FilterRows.Select(row => row.FilterField.FieldName).Distinct().ToDictionary(key => key, value => value);

            // Each column is needed when it is a filter row field or appears anywhere in the
            // filter string, which is tested as a substring.
            if (filterFields.ContainsKey("FMATERIALNUMBER") || filter.FilterString.Contains("FMATERIALNUMBER"))
            {
                selectFields.Append(",mat.FNUMBER FMATERIALNUMBER");
                joinSql.AppendFormat(" inner join {0} mat on dime.FMATERIALID = mat.FMATERIALID ", "t_bd_Material");
            }
            if (filterFields.ContainsKey("FMATERIALNAME") || filterFields.ContainsKey("FMODEL") || filter.FilterString.Contains("FMATERIALNAME") || filter.FilterString.Contains("FMODEL"))
            {
                if (filterFields.ContainsKey("FMATERIALNAME") || filter.FilterString.Contains("FMATERIALNAME"))
                {
                    selectFields.Append(",isnull(matL.FNAME,N' ')FMATERIALNAME");
                }
                if (filterFields.ContainsKey("FMODEL") || filter.FilterString.Contains("FMODEL"))
                {
                    selectFields.Append(",isnull(matL.FSPECIFICATION,N' ') FMODEL");
                }
                // One name-table join serves both the material name and the specification, in the
                // login locale.
                joinSql.AppendFormat(" left join {0} matL on dime.FMATERIALID = matL.FMATERIALID and matL.FLOCALEID={1} ", "t_bd_Material_l", this.Context.LogLocale.LCID);
            }
            if (filterFields.ContainsKey("FMaterialGroup") || filter.FilterString.Contains("FMaterialGroup"))
            {
                selectFields.Append(",isnull (matGL.FNAME ,N' ') FMaterialGroup");
                // The material table is joined here only if the material number block has not
                // already joined it under the same alias.
                if (!filterFields.ContainsKey("FMATERIALNUMBER") && !filter.FilterString.Contains("FMATERIALNUMBER"))
                {
                    joinSql.AppendFormat(" inner join {0} mat on dime.FMATERIALID = mat.FMATERIALID ", "t_bd_Material");
                }
                joinSql.AppendFormat(" left join {0} matGL on mat.FMaterialGroup = matGL.FID and matGL.FLOCALEID={1} ", "T_BD_MATERIALGROUP_L", this.Context.LogLocale.LCID);
            }
            if (filterFields.ContainsKey("FMATERTYPENAME") || filter.FilterString.Contains("FMATERTYPENAME"))
            {
                // The same guard keeps mat from being joined twice for the category name; the
                // category join fragment needs mat to be present.
                if (!filterFields.ContainsKey("FMATERIALNUMBER") && !filter.FilterString.Contains("FMATERIALNUMBER") && !filterFields.ContainsKey("FMaterialGroup") && !filter.FilterString.Contains("FMaterialGroup"))
                {
                    joinSql.AppendFormat(" inner join {0} mat on dime.FMATERIALID = mat.FMATERIALID ", "t_bd_Material");
                }
                selectFields.Append(",isnull (cateL.FNAME,N' ') FMATERTYPENAME");
                joinSql.Append(matTypeTable);
                joinSql.AppendFormat(" left join {0} cateL on cateL.FCATEGORYID = MAT_T.FCATEGORYID and cateL.FLOCALEID={1} ", "T_BD_MATERIALCATEGORY_L", this.Context.LogLocale.LCID);
            }
            if (filterFields.ContainsKey("FLOTNUMBER") || filter.FilterString.Contains("FLOTNUMBER"))
            {
                selectFields.Append(",isnull(lot.fnumber,N' ') FLOTNUMBER");
                joinSql.AppendFormat(" left join {0} lot on dime.FLOT = lot.FLOTID ", "T_BD_LOTMASTER");
            }
            if (filterFields.ContainsKey("FSTOCKNO") || filter.FilterString.Contains("FSTOCKNO"))
            {
                selectFields.Append(",isnull(STOCK.FNUMBER,N' ') FSTOCKNO");
                joinSql.AppendFormat(" left join {0} STOCK on dime.FSTOCKID = stock.FSTOCKID ", "t_BD_Stock");
            }
            if (filterFields.ContainsKey("FSTOCKNAME") || filter.FilterString.Contains("FSTOCKNAME"))
            {
                selectFields.Append(",isnull(STOCKL.FNAME,N' ') FSTOCKNAME");
                joinSql.AppendFormat(" left join {0} STOCKL on dime.FSTOCKID = stockl.FSTOCKID and STOCKL.FLOCALEID= {1} ", "t_BD_Stock_L", this.Context.UserLocale.LCID);
            }
            if (filterFields.ContainsKey("FPLANNO") || filter.FilterString.Contains("FPLANNO"))
            {
                selectFields.Append(",dime.FMtoNo as FPLANNO");
            }
            if (filterFields.ContainsKey("FBOMNO") || filter.FilterString.Contains("FBOMNO"))
            {
                selectFields.Append(",isnull(bom.FNUMBER,N' ') FBOMNO");
                joinSql.AppendFormat(" left join {0}  bom on dime.FBOMID = bom.FID ", "t_eng_bom");
            }
            if (filterFields.ContainsKey("FOWNERNAME") || filter.FilterString.Contains("FOWNERNAME"))
            {
                selectFields.Append(",isnull(orgL.FNAME,N' ' ) FOWNERNAME");
                // The owner is FCARGOOWNERID on the stock dimension table and FOWNERID on other
                // tables, such as the adjustment entry.
                string ownerField = hsDimeTable == "T_HS_InivStockDimension" ? "dime.FCARGOOWNERID" : "dime.FOWNERID";
                joinSql.AppendFormat(" left join {0} orgL on {2} = orgL.FORGID and  orgL.FLOCALEID={1} ", "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID, ownerField);
            }
            if (filterFields.ContainsKey("FSTOCKORGNO") || filter.FilterString.Contains("FSTOCKORGNO"))
            {
                selectFields.Append(",isnull(orgnb.FNUMBER,N' ' ) FSTOCKORGNO");
                joinSql.AppendFormat(" LEFT JOIN {0} orgnb on dime.FSTOCKORGID = orgnb.FORGID ", "T_ORG_ORGANIZATIONS");
            }
            if (filterFields.ContainsKey("FSTOCKORGNAME") || filter.FilterString.Contains("FSTOCKORGNAME"))
            {
                selectFields.Append(",isnull(orgL1.FNAME,N' ' ) FSTOCKORGNAME");
                joinSql.AppendFormat(" left join {0} orgL1 on dime.FSTOCKORGID = orgL1.FORGID and  orgL1.FLOCALEID={1} ", "T_ORG_ORGANIZATIONS_L", this.Context.UserLocale.LCID);
            }
            if (filterFields.ContainsKey("FSTOCKSTATUSNAME") || filter.FilterString.Contains("FSTOCKSTATUSNAME"))
            {
                selectFields.Append(",isnull(staL.FNAME,N' ') FSTOCKSTATUSNAME");
                joinSql.AppendFormat(" left join {0} staL on dime.FSTOCKSTATUSID = staL.FSTOCKSTATUSID and staL.FLOCALEID={1} ", "T_BD_STOCKSTATUS_L", this.Context.UserLocale.LCID);
            }
            if (filterFields.ContainsKey("FACCTGRANGENUMBER") || filter.FilterString.Contains("FACCTGRANGENUMBER"))
            {
                selectFields.Append(",isnull(rang.FNUMBER,N' ') FACCTGRANGENUMBER");
                // The accounting range number is reached through the accounting dimension entry.
                joinSql.AppendFormat(" left join {0} HSDime on dime.FDIMEENTRYID=hsdime.FENTRYID ", "T_HS_StockDimension");
                joinSql.AppendFormat(" left join {0} rang on rang.FACCTGRANGEID = HSDime.FACCTGRANGEID ", "T_HS_ACCTGRANGE");
            }
            if (filterFields.ContainsKey("FACCTGRANGENAME") || filter.FilterString.Contains("FACCTGRANGENAME"))
            {
                selectFields.Append(",isnull(rangL.FNAME,N' ') FACCTGRANGENAME");
                // HSDime is joined only once when both the range number and the range name are
                // needed.
                if (!filterFields.ContainsKey("FACCTGRANGENUMBER") && !filter.FilterString.Contains("FACCTGRANGENUMBER"))
                {
                    joinSql.AppendFormat(" left join {0} HSDime on dime.FDIMEENTRYID=hsdime.FENTRYID ", "T_HS_StockDimension");
                }
                joinSql.AppendFormat(" left join {0} rangL on hsdime.FACCTGRANGEID = rangL.FACCTGRANGEID and rangL.FLOCALEID={1} ", "T_HS_ACCTGRANGE_L", this.Context.UserLocale.LCID);
            }

            //辅助属性缓存表：Item1 是否已有缓存，Item2 缓存表名
            Tuple<bool, string> auxPropCache = AppServiceContext.GetService<IAuxPropCacheService>().GetAuxPropCacheTable(this.Context);
            // Auxiliary property names and stock location names come from a temp table.
            // auxPropCache.Item1 says whether a shared cache exists, and Item2 names it.
            if (filterFields.ContainsKey("FASSIPROPNAME") || filterFields.ContainsKey("FSTOCKPLACENAME") || filter.FilterString.Contains("FASSIPROPNAME") || filter.FilterString.Contains("FSTOCKPLACENAME"))
            {
                StringBuilder tempSql = new StringBuilder();
                // The name table is created once per build and reused by later calls, because the
                // field keeps its name.
                if (string.IsNullOrWhiteSpace(assiPropTable))
                {
                    assiPropTable = CommonFunction.GetTempTableName(this.Context);
                    tempSql.AppendFormat(" create table {0}  ", assiPropTable);
                    tempSql.Append("( FASSIPROPID     INT           NOT NULL DEFAULT 0 ,");
                    tempSql.Append("  FASSIPROPNAME   NVARCHAR(510) NOT NULL DEFAULT ' ' ,");
                    tempSql.Append("  FSTOCKPLACEID   INT           NOT NULL DEFAULT 0 ,");
                    tempSql.Append("  FSTOCKPLACENAME NVARCHAR(510) NOT NULL DEFAULT ' ' )");
                    DBUtils.Execute(this.Context, tempSql.ToString());
                    tempSql.Clear();
                    // Auxiliary names are written into this table only when no shared cache
                    // exists; when one does, the cache is joined instead.
                    if (!auxPropCache.Item1)
                    {
                        if (filterFields.ContainsKey("FASSIPROPNAME") || filter.FilterString.Contains("FASSIPROPNAME"))
                        {
                            // Loads every nonzero auxiliary property id of the stock dimension,
                            // indexes them, and lets the helper write display names into
                            // FASSIPROPNAME.
                            tempSql.AppendFormat(" insert /*+append*/ into {0} (FASSIPROPID) ", assiPropTable);
                            tempSql.AppendFormat(" select distinct FAUXPROPID from {0} where FAUXPROPID<>0 ", "T_HS_InivStockDimension");
                            DBUtils.Execute(this.Context, tempSql.ToString());
                            tempSql.Clear();
                            tempSql.AppendFormat(" create clustered index {0} ON {1} (FASSIPROPID) ", CommonFunction.GetTempTableIndexName(""), assiPropTable);
                            DBUtils.Execute(this.Context, tempSql.ToString());
                            tempSql.Clear();
                            FlexParameters assParam = new FlexParameters("", 1);
                            CommonFunction.GetAuxPropShowValueUseCache(this.Context, assParam, assiPropTable, "FASSIPROPID", "FASSIPROPNAME");
                        }
                    }
                    // Stock location names always come from this table: distinct nonzero location
                    // ids are loaded, indexed and named through the flex helper.
                    if (filterFields.ContainsKey("FSTOCKPLACENAME") || filter.FilterString.Contains("FSTOCKPLACENAME"))
                    {
                        tempSql.AppendFormat(" insert /*+append*/ into {0} (FSTOCKPLACEID) ", assiPropTable);
                        tempSql.AppendFormat(" select distinct FSTOCKLOCID from {0} where FSTOCKLOCID<>0 ", "T_HS_InivStockDimension");
                        DBUtils.Execute(this.Context, tempSql.ToString());
                        tempSql.Clear();
                        tempSql.AppendFormat(" create index {0} ON {1} (FSTOCKPLACEID) ", CommonFunction.GetTempTableIndexName(""), assiPropTable);
                        DBUtils.Execute(this.Context, tempSql.ToString());
                        tempSql.Clear();
                        FlexParameters stockPlaceParam = new FlexParameters("", 2);
                        CommonFunction.GetFlexShowName(this.Context, stockPlaceParam, assiPropTable, "FSTOCKPLACEID", "FSTOCKPLACENAME");
                    }
                }
                if (filterFields.ContainsKey("FASSIPROPNAME") || filter.FilterString.Contains("FASSIPROPNAME"))
                {
                    selectFields.Append(",isnull(ASSIT.FASSIPROPNAME,N' ') FASSIPROPNAME");
                    // Joins the shared cache when it exists, else the table built above.
                    joinSql.AppendFormat(" left join {0} ASSIT on dime.FAUXPROPID = ASSIT.FASSIPROPID and dime.FAUXPROPID<>0 ", auxPropCache.Item1 ? auxPropCache.Item2 : assiPropTable);
                }
                if (filterFields.ContainsKey("FSTOCKPLACENAME") || filter.FilterString.Contains("FSTOCKPLACENAME"))
                {
                    selectFields.Append(",isnull(ASSIT1.FSTOCKPLACENAME,N' ') FSTOCKPLACENAME");
                    joinSql.AppendFormat(" left join {0} ASSIT1 on dime.FSTOCKLOCID = ASSIT1.FSTOCKPLACEID and dime.FSTOCKLOCID<>0 ", assiPropTable);
                }
            }

            //辅助属性分列过滤
            if (filterFields.Any(field => field.Key.StartsWith("$$FASSIPROPERTYID")) || filter.FilterString.Contains("$$FASSIPROPERTYID"))
            {
                // Split columns for $$FASSIPROPERTYID filters need the split table. Without a
                // shared cache it is built once, through the flex service, from every nonzero
                // auxiliary id.
                if (string.IsNullOrWhiteSpace(assiPropSpliteTable) && !auxPropCache.Item1)
                {
                    string dimeTable = "T_HS_InivStockDimension";
                    string auxPropSql = string.Format("select distinct FAUXPROPID from {0} where FAUXPROPID <> 0 ", dimeTable);
                    List<long> auxPropIds = new List<long>();
                    DynamicObjectCollection auxPropDatas = DBUtils.ExecuteDynamicObject(this.Context, auxPropSql);
                    if (!auxPropDatas.IsEmpty())
                    {
                        auxPropIds = auxPropDatas.Select(item => Convert.ToInt64(item["FAUXPROPID"])).ToList();
                    }
                    IBDFlexService flexService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(this.Context);
                    auxPropIds = auxPropDatas.Select(item => Convert.ToInt64(item["FAUXPROPID"])).ToList();
                    Dictionary<long, DynamicObject> auxPropObjects = new Dictionary<long, DynamicObject>();
                    assiPropSpliteTable = flexService.CreateAuxPropData(this.Context, auxPropObjects, auxPropIds, "FASSIPROPID", 1);
                }
                if (!string.IsNullOrWhiteSpace(assiPropSpliteTable) || auxPropCache.Item1)
                {
                    // Column names from filter rows get the prefix replaced, so
                    // $$FASSIPROPERTYID1001 becomes FASSIPROPID1001.
                    List<string> auxPropColumns = filterFields.Where(field => field.Key.StartsWith("$$FASSIPROPERTYID"))
                        .Select(field => field.Key.Replace("$$FASSIPROPERTYID", "FASSIPROPID")).ToList();
                    // Scans the filter string for more tokens. Each token ends at the next space,
                    // or at an earlier comma, and a token followed by neither stops the scan.
                    int startIndex = filter.FilterString.IndexOf("$$FASSIPROPERTYID");
                    while (startIndex > -1)
                    {
                        int endIndex = filter.FilterString.IndexOf(" ", startIndex);
                        int commaIndex = filter.FilterString.IndexOf(",", startIndex);
                        if (commaIndex < endIndex && commaIndex > -1)
                        {
                            endIndex = commaIndex;
                        }
                        if (endIndex <= -1)
                        {
                            break;
                        }
                        string columnName = filter.FilterString.Substring(startIndex, endIndex - startIndex);
                        auxPropColumns.Add(columnName.Replace("$$FASSIPROPERTYID", "FASSIPROPID"));
                        startIndex = filter.FilterString.IndexOf("$$FASSIPROPERTYID", endIndex);
                    }
                    // Duplicates between the rows and the string are dropped before the columns
                    // are added.
                    auxPropColumns = auxPropColumns.Distinct().ToList();
                    StringBuilder auxPropFields = new StringBuilder();
                    foreach (string column in auxPropColumns)
                    {
                        auxPropFields.AppendFormat(",isnull(ASSITS.{0},N' ') {0} ", column);
                    }
                    selectFields.Append(auxPropFields.ToString());
                    joinSql.AppendFormat("  LEFT JOIN {0} ASSITS ON ASSITS.FASSIPROPID = dime.FAUXPROPID ", auxPropCache.Item1 ? auxPropCache.Item2 : assiPropSpliteTable);
                    // The filter string is rewritten with the same prefix, so it matches the
                    // selected column names.
                    filterString = filter.FilterString.Replace("$$FASSIPROPERTYID", "FASSIPROPID");
                }
            }

            // No recognized column means no subquery, so the filter is not applied here.
            if (selectFields.Length == 0)
            {
                return string.Empty;
            }
            string subQuery = string.Format(selectSql.ToString(), selectFields.ToString()) + joinSql.ToString();
            // The clause ties the subquery row to the outer query through the given entry id
            // column.
            return string.Format(" and exists (select 1 from ({0}) EXT where {1} and EXT.FDIMEENTRYID ={2}   ) ", subQuery, filterString, entryid);
        }
        #endregion

        #region 获取业务联动名称
        /// <summary>
        /// 根据业务联动行枚举值构建名称取值
        /// </summary>
        /// <param name="objlist"></param>
        /// <returns></returns>
        public string GetResManagerName(List<object> objlist)
        {
            // Builds a CASE on m.FRowType from a flat list of value and caption pairs; an
            // odd-length list makes objlist[i + 1] throw. Example: value 1 with a caption gives "
            // when m.FRowType=1 then N'caption' ". Rows whose type is not listed show the bill
            // type name from alias bt, which QueryTempTableData joins.
            StringBuilder caseThenEnd = new StringBuilder();
            caseThenEnd.Append(" case ");
            for (int i = 0; i < objlist.Count; i += 2)
            {
                caseThenEnd.AppendFormat(" when m.FRowType={0} then N'{1}' ", objlist[i], objlist[i + 1]);
            }
            caseThenEnd.Append(" else bt.FNAME end");
            return caseThenEnd.ToString();
        }
        #endregion

        #region 查询数据到临时表
        /// <summary>
        /// Writes the report table. It fills name columns in the working table, selects every
        /// working row with its names, and joins the running balance from the balance table.
        /// By-bill total rows are always hidden and period total rows optionally. The rows are
        /// sorted and inserted into tableName in one SELECT ... INTO; voucher and remark columns
        /// are then filled and the name tables dropped.
        /// </summary>
        private void QueryTempTableData(string tableName, string materTableName, IRptParams filter, FilterModel fm, string endBalanceTable)
        {
            StringBuilder strSQL = new StringBuilder();
            List<SqlObject> sqlList = new List<SqlObject>();

            long LocalID = Convert.ToInt64(this.Context.UserLocale.LCID);
            FilterParameter otherFilter = filter.FilterParameter;
            FlexParameters hsAssParam = new FlexParameters("", 1);
            // These helpers write auxiliary property names and location names into the working
            // table's own columns, which the select below reads as FASSIPROPNAME and
            // m.FSTOCKPLACENAME.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, hsAssParam, materTableName, "FASSIPROPERTYID", "FASSIPROPNAME");
            FlexParameters hsStockPlaceParam = new FlexParameters("", 2);
            CommonFunction.GetFlexShowName(this.Context, hsStockPlaceParam, materTableName, "FSTOCKPLACEID", "FSTOCKPLACENAME");
            // FREMARK and FVOUCHER start as blank text and are widened and filled later by
            // UpdateRemark and UpdateVoucherVchGroupNo.
            strSQL.Append(@" SELECT N' ' as FREMARK,N'          '  as FVOUCHER, ");
            // The period shows as year.period, for example 2024.3, and is blank on the grand-total
            // row.
            strSQL.AppendFormat(@" case FRowType   when {0} then N' ' else to_char(FYEAR) ||'.'|| to_char(FPeriod) end  as FPeriod,", (int)rowType.AllTotal);
            strSQL.AppendLine(@"FMATERIALID,FMASTERID, FMATERIALNUMBER, FMATERIALNAME,");
            // Dimension and bill columns come back NULL on opening and end rows.
            strSQL.AppendLine(CaseWhenFRowType(new List<string>() {
                "FASSIPROPERTYID", "FPLANNO", "FSEQUENCENO", "FPROJECTNO", "FBillFormName", "FLOTNO"
                , "FBOMNO", "FLOTNUMBER", "FMATERPROPERTY", "FMATERTYPENAME", "FMODEL", "FMaterialGroup"
                , "FSTOCKNO" , "FOWNERID", "FSTOCKORGNO", "FSTOCKORGNAME", "FOWNERNAME", "FSTOCKNAME"
                , "FSTOCKPLACEID", "FSTOCKPLACENAME", "FACCTGRANGENUMBER", "FACCTGRANGENAME", "FUNITNAME"
                , "FdepatName" , "FBILLNO" ,"FSEQ", "FBILLID", "FBILLENTRYID" ,"FBILLFORMID","FASSIPROPNAME","FSTOCKSTATUSNAME" }));
            strSQL.Append("" + @" FBUSINESSTYPE,FBILLDATE");
            strSQL.Append(@", FRECEIVEQTY , FRECEIVEPRICE ,FSENDQTY , FSENDPRICE, FENDQTY ,FENDPRICE,FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT ");
            // Amount and price digits come from the user's settings; quantity digits come from the
            // unit precision.
            strSQL.AppendFormat(" ,{0} as FDIGITS,{1} as FPRICEDIGITS,FQtyDigits ", this.UserAmountDigit, this.UserPriceDigit);
            strSQL.Append(@" ,FInOutKey,FRowType ,FOrderSeq ");
            // {0} receives the sequence expression from KSQL_SEQ and {1} the report table name
            // when the text is formatted below.
            strSQL.Append(@",{0} into  {1} ");
            strSQL.Append("FROM(  ");
            strSQL.Append(" select  ");
            strSQL.Append("  FISTOTAL,m.FACCTGSYSTEMID, m.FACCTGORGID,m.FACCTPOLICYID ");
            strSQL.Append(" , m.FYear,m.FPeriod ");
            strSQL.Append(" , m.FMATERIALID,m.FMASTERID,mat.FNUMBER AS FMATERIALNUMBER,MATL.FNAME AS FMATERIALNAME,MATL.FSPECIFICATION as FMODEL, m.FLOTID as FLOTNO,lot.FNUMBER AS FLOTNUMBER,enumL.FCAPTION  as FMATERPROPERTY, m.FASSIPROPERTYID, mt.FNAME as FMATERTYPENAME ");
            strSQL.Append(" ,bom.FNumber as FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO,ISNULL(META.FNAME,N' ') as FBillFormName,ISNULL(T1G.FNAME,N' ') AS FMaterialGroup ");
            // A stock location of 0 is shown as NULL.
            strSQL.Append(" ,m.FOWNERID,m.FSTOCKORGID,case when m.FSTOCKPLACEID=0 then null else m.FSTOCKPLACEID end as FSTOCKPLACEID, rang.FNUMBER AS FACCTGRANGENUMBER,rangl.FNAME AS FACCTGRANGENAME,stocknb.fnumber AS FSTOCKNO,orgnb.Fnumber AS FSTOCKORGNO ");
            strSQL.AppendFormat(",FInOutKey, m.FRowType ", "");
            // Business type column: captions for opening, adjustment, end and total rows, and the
            // bill type name otherwise.
            strSQL.Append("," + GetResManagerName(new List<object> {
                     (int)rowType.Init, this.strBeginOfPeriodAmount,//期初余额
                     (int)rowType.InitAdj,this.strBeginOfPeriodAdjust,//期初调整
                     (int)rowType.SeqAdj,this.strCostAdjust,
                     (int)rowType.EndAdj, this.strEndOfPeriodAdjust,//期末调整
                     (int)rowType.InOutTotalByBill,this.strSumCurPeriodByBill,
                     (int)rowType.InOutEnd,this.strEndOfPeriodAmount,
                     (int)rowType.AllTotal,this.strTotal,//期间合计
                     (int)rowType.PeriodTotal  ,this.strSumOfCurrentPeriod})
                     + " as FBUSINESSTYPE");

            strSQL.Append(",m.FBILLFORMID,m.FBILLID, m.FBILLENTRYID,m.FBILLNO ,m.FOrderSeq,m.FBILLSEQ as FSEQ  , FBILLDATE ");
            strSQL.Append(", FRECEIVEQTY , FRECEIVEPRICE ,FSENDQTY , FSENDPRICE,ba.FENDQTY as  FENDQTY ,ba.FENDPRICE as FENDPRICE ");
            strSQL.Append(", FRECEIVEAMOUNT , FSENDAMOUNT, ba.FENDAMOUNT as FENDAMOUNT ");
            strSQL.Append(",asys.FNAME as FACCTGSYSTEMNAME ,aorg.FNAME as FACCTGORGNAME,sorg.FNAME as FSTOCKORGNAME");
            strSQL.Append(",own.FNAME as FOWNERNAME , stock.FNAME as FSTOCKNAME, m.FSTOCKPLACENAME , unitL.FNAME as FUNITNAME,DEP_L.fname as FdepatName ,FASSIPROPNAME,sts.FNAME as FSTOCKSTATUSNAME,unit.FPRECISION AS FQtyDigits ");
            strSQL.AppendFormat(" FROM {0} m ", materTableName);
            // Inner join, so working rows without a balance row, such as those CalEndBalance
            // skipped, are dropped from the report.
            strSQL.AppendFormat(" inner join  {0} ba on (M.fmaterialid=ba.fmaterialid and ba.FNUMBER=M.FNUMBER AND m.FROWTYPE=ba.FROWTYPE) ", endBalanceTable);
            strSQL.AppendFormat(" LEFT JOIN {0} mat ON M.FMATERIALID =mat.FMATERIALID  ", "t_bd_Material");
            strSQL.AppendFormat(@"Left join {0} mat_T on MAT_T.FMATERIALID = MAT.FMATERIALID", "T_BD_MATERIALBASE");

            // The material property caption is found through a fixed enum id matched with the
            // material's FERPCLSID.
            strSQL.AppendFormat(" LEFT join {0} enum on enum.FID = '{1}' and enum.FValue  = mat_T.FERPCLSID ", "T_META_FORMENUMITEM", "ac14913e-bd72-416d-a50b-2c7432bbff63");
            strSQL.AppendFormat(" LEFT join {0} rang  on m.FACCTGRANGEID =rang.FAcctgRangeId  ", "T_HS_ACCTGRANGE");
            strSQL.AppendFormat(" LEFT join {0} rangl on m.FACCTGRANGEID = rangl.FACCTGRANGEID and rangl.FLOCALEID={1}", "T_HS_ACCTGRANGE_L", LocalID);
            strSQL.AppendFormat(" LEFT join {0} enumL on enum.FENUMID = enumL.FENUMID  and  enumL.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", LocalID);
            strSQL.AppendFormat(" LEFT join {0} lot on lot.flotid = m.FLOTID  ", "T_BD_LOTMASTER");
            strSQL.AppendFormat(" LEFT JOIN {0} MATL ON MATL.FMATERIALID=mat.FMATERIALID AND MATL.FLOCALEID={1}", "t_bd_Material_l", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} asys on m.FACCTGSYSTEMID = asys.FACCTSYSTEMID and asys.FLOCALEID={1}", "T_ORG_ACCOUNTSYSTEM_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} aorg on m.FACCTGORGID = aorg.FORGID and aorg.FLOCALEID={1}", "T_ORG_ORGANIZATIONS_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} orgnb on m.FSTOCKORGID = orgnb.FORGID ", "T_ORG_ORGANIZATIONS");
            strSQL.AppendFormat(" LEFT JOIN {0} sorg on m.FSTOCKORGID = sorg.FORGID and sorg.FLOCALEID={1}", "T_ORG_ORGANIZATIONS_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} own on m.FOWNERID = own.FORGID and own.FLOCALEID={1}", "T_ORG_ORGANIZATIONS_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} stocknb  on m.FSTOCKID = stocknb.FSTOCKID ", "t_BD_Stock");
            strSQL.AppendFormat(" LEFT JOIN {0} stock  on m.FSTOCKID = stock.FSTOCKID and stock.FLOCALEID={1}", "t_BD_Stock_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} unit on m.FUNITID = unit.FUNITID ", "T_BD_UNIT");
            strSQL.AppendFormat(" LEFT JOIN {0} unitL on m.FUNITID = unitL.FUNITID and unitL.FLOCALEID={1}", "T_BD_UNIT_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} bt on m.FBILLTYPEID = bt.FBILLTYPEID and bt.FLOCALEID={1}", "T_BAS_BILLTYPE_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} mt on m.FMATERTYPE = mt.FCATEGORYID and mt.FLOCALEID={1}", "T_BD_MATERIALCATEGORY_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} bom on bom.FID = m.FBOMNO ", "t_eng_bom");
            strSQL.AppendFormat(" LEFT JOIN {0} META ON META.FID = m.FBILLFORMID AND META.FLOCALEID = {1} ", "T_META_OBJECTTYPE_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} T1G ON T1G.FID = mat.FMATERIALGROUP AND T1G.FLOCALEID = {1} ", "T_BD_MATERIALGROUP_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} sts on m.FSTOCKSTATUSID = sts.FSTOCKSTATUSID and sts.FLOCALEID={1}", "T_BD_STOCKSTATUS_L", LocalID);
            strSQL.AppendFormat(" LEFT JOIN {0} DEP_L ON DEP_L.FDEPTID=m.FDeptId AND DEP_L.FLOCALEID={1}", "T_BD_DEPARTMENT_L", this.Context.UserLocale.LCID);
            strSQL.AppendFormat(" ) t ", "");
            strSQL.AppendFormat("   where 1=1 ", "");
            // By-bill total rows never appear.
            strSQL.AppendFormat(" and  FRowType<>{0}", (int)rowType.InOutTotalByBill);//不显示按单本期合计行
            bool isNeedPeriodTotal = false;
            // Period total rows appear only when the PeriodTotal filter option is set.
            isNeedPeriodTotal = Convert.ToBoolean(otherFilter.CustomFilter["PeriodTotal"]);
            if (!isNeedPeriodTotal)
            {
                strSQL.AppendFormat(" and FRowType<>{0}  ", (int)rowType.PeriodTotal);
            }
            string sortString = string.Empty;
            if (!string.IsNullOrEmpty(otherFilter.SortString))
            {
                sortString = otherFilter.SortString;
            }
            else
            {
                // The default sort follows the same order as the running balance, so end balances
                // read top to bottom.
                sortString = " t.FMASTERID asc, t.FINOUTKEY asc,t.FBILLDATE asc,t.FOrderSeq, t.FBILLNO asc,t.FSEQ asc";
            }
            strSQL.AppendFormat(" ORDER BY {0} ", sortString);
            // Formats the saved template with the sort string.
            this.KSQL_SEQ = string.Format(ksql, sortString);
            // Formats the whole SQL text, so it must contain no braces other than {0} and {1}.
            string strExeSQL = string.Format(strSQL.ToString(), this.KSQL_SEQ, tableName);
            sqlList.Add(new SqlObject(strExeSQL, new List<SqlParam>()));
            FINDBUtils.ExecuteBatchNoTimeOut(Context, sqlList);
            // The voucher and remark updates run on the finished report table.
            UpdateVoucherVchGroupNo(otherFilter, tableName, fm);

            UpdateRemark(tableName, otherFilter, fm);

            // Drops the name tables created while building filters.
            if (!string.IsNullOrWhiteSpace(assiPropTable))
                CommonFunction.DropTempTable(this.Context, assiPropTable, true);
            if (!string.IsNullOrWhiteSpace(assiPropSpliteTable))
                CommonFunction.DropTempTable(this.Context, assiPropSpliteTable, true);
        }

        /// <summary>
        /// Fills FREMARK from the source bills when the remark column is visible. Bill forms
        /// configured in T_HS_OutStockIndexEntry with remark, date and material fields, and present
        /// in the report, are handled one by one. For each, the bills dated in the report period
        /// are queried and their remark merged into rows with the same form, bill id, entry id,
        /// bill number and line number.
        /// </summary>
        private void UpdateRemark(string tableName, FilterParameter otherFilter, FilterModel fm)
        {
            if (otherFilter.ColumnInfo.Any(t => t.Key == "FREMARK" && t.Visible == true))
            {
                DateTime startDate = new DateTime();
                DateTime endDate = new DateTime();

                var service = new CommonService();
                // Period dates come from the accounting policy on the filter; when a bound is
                // missing, its date stays the default DateTime.
                long acctPolicyId = Convert.ToInt64(otherFilter.CustomFilter["ACCTPOLICYID_Id"]);
                if (!string.IsNullOrEmpty(fm.StrYear) && !string.IsNullOrEmpty(fm.StrPeriod))
                {
                    JSONObject startDic = service.GetPeriodDateNext(Context, acctPolicyId, fm.Year, fm.Period);
                    if (startDic != null)
                    {
                        startDate = Convert.ToDateTime(startDic["startDate"]);  //该期开始日期
                    }
                }

                if (!string.IsNullOrEmpty(fm.StrEndyear) && !string.IsNullOrEmpty(fm.StrEndperiod))
                {
                    JSONObject endDic = service.GetPeriodDateNext(Context, acctPolicyId, fm.Endyear, fm.Endperiod);
                    if (endDic != null)
                    {
                        endDate = Convert.ToDateTime(endDic["endDate"]);   //该期截止日期
                    }
                }
                // FREMARK was created from a short blank literal, so it is widened before longer
                // remarks are written.
                DBUtils.Execute(Context, string.Format("alter table {0} alter column FREMARK nvarchar(1024) not null ", tableName));

                var metaService = ServiceHelper.GetService<IMetaDataService>();
                var queryService = ServiceHelper.GetService<IQueryService>();
                // Only forms present in the report with a non-blank remark field and a non-blank
                // date field are read.
                DynamicObjectCollection remarkDatas = DBUtils.ExecuteDynamicObject(Context, string.Format(@"select distinct   cnf.FREMARKFIELD,cnf.FBillFromId,cnf.FBillDateField,cnf.FMATERIALFIELD 
                                                                                                         from {0} t inner join {1} cnf on cnf.FBillFromId=t.FBILLFORMID 
                                                                                                          where FREMARKFIELD is not null and FREMARKFIELD<>' ' and cnf.FBillDateField<>' ' ", tableName, "T_HS_OutStockIndexEntry"));
                foreach (DynamicObject remarkData in remarkDatas)
                {
                    // Rows with any of the four settings blank are skipped.
                    if (!checkNull(remarkData["FREMARKFIELD"]) && !checkNull(remarkData["FBillDateField"]) && !checkNull(remarkData["FBillFromId"]) && !checkNull(remarkData["FMATERIALFIELD"]))
                    {
                        FormMetadata formMeta = (FormMetadata)metaService.Load(Context, remarkData["FBillFromId"].ToString(), true);
                        var materialField = formMeta.BusinessInfo.GetField(remarkData["FMATERIALFIELD"].ToString());
                        var materialEntity = formMeta.BusinessInfo.GetEntity(materialField.EntityKey);
                        // Entry-level keys are built as entity key, underscore, field name, for
                        // the entry id and the line number.
                        var materialFieldKey = materialEntity.Key + "_" + materialEntity.EntryPkFieldName;
                        var seqField = materialEntity.Key + "_" + materialEntity.SeqFieldKey;

                        // The head entity supplies the bill id field, and its bill number field is
                        // required; forms without one are skipped.
                        materialEntity = formMeta.BusinessInfo.Entrys.Where(r => r is HeadEntity).FirstOrDefault();
                        string masterEntryId = materialEntity.EntryPkFieldName;

                        Field billNoField = materialEntity.Fields.Where(r => r is BillNoField).FirstOrDefault();

                        if (billNoField != null)
                        {
                            string fieldKey = billNoField.Key;

                            // Bill dates run from the start date inclusive to the end date
                            // exclusive.
                            string strFilter = string.Format(" {0}>=@FStartDate  AND  {0}<@FEndDate", remarkData["FBillDateField"]);
                            QueryBuilderParemeter para = new QueryBuilderParemeter();
                            para.FormId = remarkData["FBillFromId"].ToString();
                            para.FilterClauseWihtKey = strFilter;
                            para.SelectItems = new List<SelectorItemInfo>();
                            para.SelectItems.Add(new SelectorItemInfo(string.Format("{0}", remarkData["FREMARKFIELD"].ToString())));
                            para.SelectItems.Add(new SelectorItemInfo(string.Format("{0}", masterEntryId)));
                            para.SelectItems.Add(new SelectorItemInfo(string.Format("{0}", materialFieldKey)));
                            para.SelectItems.Add(new SelectorItemInfo(string.Format("{0}", fieldKey)));
                            para.SelectItems.Add(new SelectorItemInfo(string.Format("{0}", seqField)));
                            // Reads without permission filtering.
                            para.DefaultJoinOption = Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter.JoinOption.NotUsePermission;
                            List<SqlParam> paramLst = new List<SqlParam>();
                            paramLst.Add(new SqlParam("@FStartDate", KDDbType.DateTime, startDate));
                            paramLst.Add(new SqlParam("@FEndDate", KDDbType.DateTime, endDate));

                            para.SqlParams.AddRange(paramLst);
                            // Any failure for this form is caught and ignored, so its rows keep a
                            // blank remark and the other forms still run.
                            try
                            {
                                var queryObj = queryService.GetQueryObject(this.Context, para);

                                // The merge reads column names by position, relying on SQLFields
                                // listing them in SelectItems order: remark, bill id, entry id,
                                // bill number, line number.
                                string[] fields = queryObj.SQLFields.Split(',');
                                if (queryObj != null)
                                {
                                    string selectSql = Kingdee.BOS.Core.SqlBuilder.QueryUtilExtend.ToSqlQueryString(queryObj);

                                    StringBuilder strUpdateSnSql = new StringBuilder();
                                    strUpdateSnSql.AppendFormat("   MERGE INTO {0} T ", tableName);
                                    strUpdateSnSql.AppendFormat(" USING ({0}) SEQ ", selectSql);
                                    // Matches on form, bill id, entry id, bill number and line
                                    // number, and only for non-blank remarks.
                                    strUpdateSnSql.AppendFormat(" ON (SEQ.{0}<>' ' AND SEQ.{0} IS NOT NULL AND T.FBILLFORMID ='{1}' AND T.FBILLID = SEQ.{2} AND T.FBILLENTRYID = SEQ.{3} AND T.FBILLNO = SEQ.{4} AND T.FSEQ=SEQ.{5}) ", fields[0], para.FormId, fields[1], fields[2], fields[3], fields[4]);

                                    strUpdateSnSql.Append(" WHEN MATCHED THEN");
                                    strUpdateSnSql.Append("                 UPDATE");
                                    strUpdateSnSql.AppendFormat("                    SET T.FREMARK   = SEQ.{0} ;", fields[0]);
                                    DBUtils.Execute(this.Context, strUpdateSnSql.ToString(), para.SqlParams);
                                }
                            }catch(Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        private bool checkNull(object obj)
        {
            // True for null, empty or whitespace text.
            return obj == null || string.IsNullOrWhiteSpace(obj.ToString());
        }

        /// <summary>
        /// Fills FVOUCHER with voucher group numbers when that column is visible, after widening it
        /// from its blank literal.
        /// </summary>
        protected void UpdateVoucherVchGroupNo(FilterParameter otherFilter, string seqTableName, FilterModel fm)
        {
            if (otherFilter.ColumnInfo.Any(t => t.Key == "FVOUCHER" && t.Visible == true))
            {
                DBUtils.Execute(Context, string.Format("alter table {0} alter column FVOUCHER nvarchar(1024) not null ", seqTableName));
                // Periods are passed as year*100+period, so 2024 with period 3 gives 202403.
                HSRptCommonfunction.UpdateVoucherGroupNo(this.Context, fm.AcctSystemId, fm.AcctOrgId, fm.AcctPolicyId, fm.Year * 100 + fm.Period, fm.Endyear * 100 + fm.Endperiod
                    , seqTableName, "FBILLFORMID", "FBILLID", "FVOUCHER");
            }
        }

        /// <summary>
        /// 期初行及期末行不显示维度列，拼出各列的取值
        /// </summary>
        /// <returns></returns>
        private string CaseWhenFRowType(List<string> colunmNames)
        {
            StringBuilder caseThenEnd = new StringBuilder();
            // Each column becomes a CASE that yields NULL for opening (1) and end (9) rows and the
            // column itself otherwise, followed by a comma for the next item.
            foreach (string columnName in colunmNames)
                caseThenEnd.AppendLine(string.Format(" case when FRowType={0} then NULL when FRowType={1} then NULL else  {2} end as {2} , "
                    , (int)rowType.Init, (int)rowType.InOutEnd, columnName));

            return caseThenEnd.ToString();
        }
        #endregion

        /// <summary>
        /// 按会计期间范围取当前表或历史表
        /// </summary>
        /// <param name="fm"></param>
        /// <param name="curTable"></param>
        /// <param name="hisTable"></param>
        /// <param name="view"></param>
        /// <param name="isEnd"></param>
        /// <returns></returns>
        private string ExchangeHistoryTable(FilterModel fm, string curTable, string hisTable, string view, bool? isEnd = null)
        {
            // Wraps the filter's period range as YearPeriod values and lets ReportCommonFunction
            // pick current or history table names for that range. GetSplitTable then resolves the
            // split table in the given direction.
            var begin = new YearPeriod { Year = fm.Year, Period = fm.Period };
            var end = new YearPeriod { Year = fm.Endyear, Period = fm.Endperiod };
            var result = ReportCommonFunction.ExchangeHistoryTable(this.Context, fm.AcctSystemId, fm.AcctOrgId, fm.AcctPolicyId, begin, end, new Tuple<string, string, string>(curTable, hisTable, view));
            return GetSplitTable(result, isEnd);
        }
        /// <summary>
        /// Conditions for the movement part when history transfers are excluded. A row is kept if
        /// it is settled, or if it is neither a transfer-in nor a transfer-out bill and has
        /// FISGENFORIOS '0'. Rows with FOUTINSTOCKTYPE 12 are dropped.
        /// </summary>
        private string GetNoStatistical(string tableName)
        {
            StringBuilder strWhere = new StringBuilder();

            strWhere.AppendFormat(" and ({0}.FISSETTLE = '1' or ({0}.FBILLFROMID <> 'STK_TRANSFERIN' and {0}.FBILLFROMID <> 'STK_TRANSFEROUT' and {0}.FISGENFORIOS = '0')) ", tableName);
            strWhere.AppendFormat(" and {0}.FOUTINSTOCKTYPE<>'{1}' ", tableName, 12);
            return strWhere.ToString();
        }

        /// <summary>
        /// Snapshot of the filter's accounting ids and period bounds, with each bound held both as
        /// a number and as the original text; missing values leave 0 and null.
        /// </summary>
        public class FilterModel
        {
            private int _year = 0;//开始年度
            private int _period = 0;//开始期间
            private int _endyear = 0;//截至年度
            private int _endperiod = 0;//截至期间
            private string _stryear = null;//开始年度
            private string _strperiod = null;//开始期间
            private string _strendyear = null;//截至年度
            private string _strendperiod = null;//截至期间

            private long _acctSystemId = 0;
            private long _acctOrgId = 0;
            private long _acctPolicyId = 0;
            public FilterModel(DynamicObject filter)
            {
                var AcctSystem = filter["ACCTGSYSTEMID"] as DynamicObject;
                var AcctgOrg = filter["ACCTGORGID"] as DynamicObject;
                var AcctPolicy = filter["ACCTPOLICYID"] as DynamicObject;
                if (AcctSystem != null)
                {
                    // Ids are read from the _Id values, and only when the matching reference
                    // object is present; otherwise they stay 0, and BindFilterSQL adds no
                    // condition for them.
                    _acctSystemId = Convert.ToInt64(filter["ACCTGSYSTEMID_Id"]);
                }

                if (AcctgOrg != null)
                {
                    _acctOrgId = Convert.ToInt64(filter["ACCTGORGID_Id"]);
                }
                if (AcctPolicy != null)
                {
                    _acctPolicyId = Convert.ToInt64(filter["ACCTPOLICYID_Id"]);
                }
                _year = 0;
                _period = 0;
                _endyear = 0;
                _endperiod = 0;
                // The numbers serve period arithmetic and the texts serve year-period strings. A
                // null filter value leaves 0 and null, and the text forms must be non-null before
                // CreateDetailData pads them.
                if (filter["Year"] != null)
                {
                    _year = Convert.ToInt32(filter["Year"]);
                    _stryear = filter["Year"].ToString();
                }

                if (filter["Period"] != null)
                {
                    _period = Convert.ToInt32(filter["Period"]);
                    _strperiod = filter["Period"].ToString();
                }

                if (filter["EndYear"] != null)
                {
                    _endyear = Convert.ToInt32(filter["EndYear"]);
                    _strendyear = filter["EndYear"].ToString();
                }

                if (filter["EndPeriod"] != null)
                {
                    _endperiod = Convert.ToInt32(filter["EndPeriod"]);
                    _strendperiod = filter["EndPeriod"].ToString();
                }
            }

            /// <summary>
            /// 开始年度
            /// </summary>
            public int Year
            {
                get { return _year; }
                set { _year = value; }
            }
            /// <summary>
            /// 开始期间
            /// </summary>
            public int Period
            {
                get { return _period; }
                set { _period = value; }
            }

            /// <summary>
            /// 截至年度
            /// </summary>
            public int Endyear
            {
                get { return _endyear; }
                set { _endyear = value; }
            }

            /// <summary>
            /// 截至期间
            /// </summary>
            public int Endperiod
            {
                get { return _endperiod; }
                set { _endperiod = value; }
            }

            /// <summary>
            /// 开始年度
            /// </summary>
            public string StrYear
            {
                get { return _stryear; }
                set { _stryear = value; }
            }
            /// <summary>
            /// 开始期间
            /// </summary>
            public string StrPeriod
            {
                get { return _strperiod; }
                set { _strperiod = value; }
            }

            /// <summary>
            /// 截至年度
            /// </summary>
            public string StrEndyear
            {
                get { return _strendyear; }
                set { _strendyear = value; }
            }

            /// <summary>
            /// 截至期间
            /// </summary>
            public string StrEndperiod
            {
                get { return _strendperiod; }
                set { _strendperiod = value; }
            }

            /// <summary>
            /// 账簿类型
            /// </summary>
            public long AcctSystemId
            {
                get { return _acctSystemId; }
                set { _acctSystemId = value; }
            }
            /// <summary>
            /// 核算组织
            /// </summary>
            public long AcctOrgId
            {
                get { return _acctOrgId; }
                set { _acctOrgId = value; }
            }

            /// <summary>
            /// 财务组织策略ID
            /// </summary>
            public long AcctPolicyId
            {
                get { return _acctPolicyId; }
                set { _acctPolicyId = value; }
            }
        }
    }
}
