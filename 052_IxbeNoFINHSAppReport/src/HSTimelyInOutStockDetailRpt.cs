/*
 * Builds a moving-average receive/issue detail report for inventory balance dimensions, where each
 * row shows receipts, issues and the running balance after one accounting record. GetList returns
 * balance FIDs with their units, either from the report's own filter (GetStockDetailList) or from
 * the row a parent report drilled down from (GetStockDetaiFormParent).
 * BuilderReportSqlAndTempTable works on the chosen FID or FIDs. It fills a session temp table with
 * an opening row, the movement rows and a closing row, fills auxiliary-property and location
 * names, rewrites the running end amounts in FACCTGINDEX order, and copies the rows with looked-up
 * names into the framework's report table before dropping the temp table. GetReportHeaders defines
 * the columns and the digit-control pairs, and GetReportTitles fills the titles from whichever
 * filter applies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// Report service captioned as an instant receive/issue detail report. State is kept in
    /// currencyId, DimensionFid and UnitName, which are set while titles and data are built.
    /// </summary>
    [Description("即时收发明细表")]
    public class HSTimelyInOutStockDetailRpt : SysReportBaseService
    {
        /// <summary>
        /// Currency of the selected accounting policy. It is 0 until BuilderReportSqlAndTempTable
        /// sets it, and is read only there to look up decimal places.
        /// </summary>
        private long currencyId = 0;
        /// <summary>
        /// 年月日格式化字符串
        /// </summary>
        private string yyyyMMdd
        {
            get
            {
                // Used by GetReportTitles in the drill-down case to print the parent's start and
                // end dates, joined by a dash.
                var FormatStr = "yyyy/MM/dd";
                return FormatStr;
            }
        }
        /// <summary>
        /// 年月格式化字符串
        /// </summary>
        private string yyyyMM
        {
            get
            {
                var FormatStr = "yyyy/MM";
                return FormatStr;
            }
        }
        /// <summary>
        /// 报表初始化
        /// </summary>
        public override void Initialize()
        {
            CommonFunction.SetReportPropertyDisableQueryContext(this.Context, this.ReportProperty);

            base.Initialize();
            // The report type is set to REPORT_MOVE after base.Initialize has run.
            base.ReportProperty.ReportType = ReportType.REPORT_MOVE;
            //基于成本计算系统：
            ProductModelContainer container = ProductModelContainerFactory.TryGetCurrent(Context);
            // The "JSCBHS" feature check runs only when the current product model exposes a
            // product that is not a demo version. Demo installs skip it.
            if (container.KDProduct != null && !container.KDProduct.BOS.IsDemoVersion)
            {
                FeatureVerifier.CheckFeature(this.Context, "JSCBHS");
            }
        }
        /// <summary>
        /// 获取报表表头信息
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // The trailing boolean is true for the date and the nine quantity/price/amount
            // columns, and false for the two digit columns and the two bill-key columns. Text
            // columns use the shorter overload.
            ReportHeader header = new ReportHeader();
            #region 普通列
            header.AddChild("FBILLDATE", new LocaleValue(ResManager.LoadKDString("业务日期", "003203000001252", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlSmalldatetime, true);
            header.AddChild("FBILLNO", new LocaleValue(ResManager.LoadKDString("单据编号", "003203000001189", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FMATERIALNUMBER", new LocaleValue(ResManager.LoadKDString("物料编号", "003203000020720", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FMATERIALNAME", new LocaleValue(ResManager.LoadKDString("物料名称", "003203000001207", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FMODEL", new LocaleValue(ResManager.LoadKDString("规格型号", "003203000001210", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FBUSINESSTYPE", new LocaleValue(ResManager.LoadKDString("事务类型", "003203000001276", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FLOTNO", new LocaleValue(ResManager.LoadKDString("批号", "003203000001216", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FASSIPROPNAME", new LocaleValue(ResManager.LoadKDString("辅助属性", "003203000001228", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FMATERTYPE", new LocaleValue(ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FBOMNO", new LocaleValue(ResManager.LoadKDString("BOM版本", "003041000010496", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FPLANNO", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003203000001222", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FOWNERNAME", new LocaleValue(ResManager.LoadKDString("货主", "003203000001231", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FSTOCKORGNAME", new LocaleValue(ResManager.LoadKDString("库存组织", "003203000001234", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FSTOCKNAME", new LocaleValue(ResManager.LoadKDString("仓库", "003203000001237", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FSTOCKPLACENAME", new LocaleValue(ResManager.LoadKDString("仓位", "003203000001240", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FSTOCKSTATUSNAME", new LocaleValue(ResManager.LoadKDString("库存状态", "003203000001201", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID));
            header.AddChild("FPRICEDIGITS", new LocaleValue(ResManager.LoadKDString("单价精度", "003203000020721", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, false);
            header.AddChild("FAMOUNTDIGITS", new LocaleValue(ResManager.LoadKDString("金额精度", "003203000020722", SubSystemType.FIN, new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, false);
            #endregion
            #region 收入
            // Each group is an unnamed child whose caption is set afterwards. All three groups
            // reuse the same quantity, price and amount captions, so only the group caption tells
            // receipts, issues and balance apart. The column keys must match the aliases selected
            // in TransferToRptTempTable.
            ListHeader ReceiveParentheader = header.AddChild();
            ReceiveParentheader.Caption = new LocaleValue(ResManager.LoadKDString("收入","003041000000454",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID);
            ReceiveParentheader.AddChild("FRECEIVEQty", new LocaleValue(ResManager.LoadKDString("数量","003041000000457",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            ReceiveParentheader.AddChild("FRECEIVEPrice", new LocaleValue(ResManager.LoadKDString("单价","003041000000460",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            ReceiveParentheader.AddChild("FRECEIVEAmount", new LocaleValue(ResManager.LoadKDString("金额","003041000000463",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            #endregion
            #region 发出
            ListHeader SendParentheader = header.AddChild();
            SendParentheader.Caption = new LocaleValue(ResManager.LoadKDString("发出","003041000000466",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID);
            SendParentheader.AddChild("FSENDQty", new LocaleValue(ResManager.LoadKDString("数量","003041000000457",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            SendParentheader.AddChild("FSENDPrice", new LocaleValue(ResManager.LoadKDString("单价","003041000000460",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            SendParentheader.AddChild("FSENDAmount", new LocaleValue(ResManager.LoadKDString("金额","003041000000463",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            #endregion
            #region 结存
            ListHeader ENDParentheader = header.AddChild();
            ENDParentheader.Caption = new LocaleValue(ResManager.LoadKDString("结存","003041000000469",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID);
            ENDParentheader.AddChild("FENDQty", new LocaleValue(ResManager.LoadKDString("数量","003041000000457",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            ENDParentheader.AddChild("FENDPrice", new LocaleValue(ResManager.LoadKDString("单价","003041000000460",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            ENDParentheader.AddChild("FENDAmount", new LocaleValue(ResManager.LoadKDString("金额","003041000000463",SubSystemType.FIN,new object[0]), base.Context.UserLocale.LCID), SqlStorageType.SqlDecimal, true);
            #endregion


            // FBillId and FBILLFORMID carry the source bill's id and form id on every row. Their
            // captions are the raw keys rather than localized text.
            header.AddChild("FBillId", new LocaleValue("FBillId", base.Context.UserLocale.LCID), SqlStorageType.Sqlvarchar, false);
            header.AddChild("FBILLFORMID", new LocaleValue("FBILLFORMID", base.Context.UserLocale.LCID), SqlStorageType.Sqlvarchar, false);
            // Registers the digit pairs on ReportProperty as a side effect of building the header,
            // so the pairs exist whenever the columns do.
            GenerateDecimalControlField();
            return header;
        }
        /// <summary>
        /// 生成列精度控制字段
        /// </summary>
        private void GenerateDecimalControlField()
        {
            // Each pair names a digit column first and a value column second. The three price
            // columns follow FPRICEDIGITS and the three amount columns follow FAMOUNTDIGITS.
            // TransferToRptTempTable writes both digit columns as one constant on every row.
            List<DecimalControlField> DecimalControlFieldList = new List<DecimalControlField>();
            DecimalControlFieldList.Add(new DecimalControlField("FPRICEDIGITS", "FRECEIVEPrice"));
            DecimalControlFieldList.Add(new DecimalControlField("FPRICEDIGITS", "FSENDPrice"));
            DecimalControlFieldList.Add(new DecimalControlField("FPRICEDIGITS", "FENDPrice"));

            DecimalControlFieldList.Add(new DecimalControlField("FAMOUNTDIGITS", "FRECEIVEAmount"));
            DecimalControlFieldList.Add(new DecimalControlField("FAMOUNTDIGITS", "FSENDAmount"));
            DecimalControlFieldList.Add(new DecimalControlField("FAMOUNTDIGITS", "FENDAmount"));
            this.ReportProperty.DecimalControlFieldList = DecimalControlFieldList;
        }
        /// <summary>
        /// 获取报表标题
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles title = new ReportTitles();
            DynamicObject customFilter = null;
            // Drill-down case: the title period comes from the parent report's filter, not from
            // this report's own filter. The start and end dates are formatted yyyy/MM/dd.
            if (filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                //如果CustomParams集合中包含父报表钻到子报表的参数
                FilterParameter ParentFilterParameter = filter.CustomParams["ParentReportFilter"] as FilterParameter;
                customFilter = ParentFilterParameter.CustomFilter;
                DateTime BeginDate = Convert.ToDateTime(customFilter["FStartDate"]);
                DateTime EndDate = Convert.ToDateTime(customFilter["FEndDate"]);
                title.AddTitle("FHeadPeriod", BeginDate.ToString(yyyyMMdd) + "—" + EndDate.ToString(yyyyMMdd));
            }
            else if (filter != null && filter.FilterParameter.CustomFilter != null
                && Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]) != 0)
            {
                customFilter = filter.FilterParameter.CustomFilter;
                title.AddTitle("FHeadPeriod", GetDateTitle(customFilter));
            }
            if (customFilter != null)
            {
                // The names come from reference objects on the filter chosen above. In drill-down
                // they are therefore the parent report's accounting system, organization and
                // policy.
                title.AddTitle("FACCTGSYSTEMNAME", (customFilter["AcctgSystemId"] as DynamicObject)["Name"].ToString());
                title.AddTitle("FACCTGORGNAME", (customFilter["AcctOrgId"] as DynamicObject)["Name"].ToString());
                title.AddTitle("FACCTPOLICYNAME", (customFilter["AcctgPolicyId"] as DynamicObject)["Name"].ToString());
            }
            // CacheDataList holds the list rows by position. The row at filter.CurrentPosition
            // supplies DimensionFid and the FUNITID that is looked up in T_BD_UNIT_L for the
            // user's locale to give the unit title.
            if (CacheDataList != null && CacheDataList.ContainsKey(filter.CurrentPosition))
            {
                this.DimensionFid = CacheDataList[filter.CurrentPosition]["FID"].ToString();
                string sUnitID = CacheDataList[filter.CurrentPosition]["FUNITID"].ToString();
                this.UnitName = DBUtils.ExecuteScalar(base.Context, string.Format(" SELECT FNAME FROM {0} UNIT WHERE UNIT.FUNITID={1} and UNIT.FLOCALEID={2}", "T_BD_UNIT_L", sUnitID, Context.UserLocale.LCID), "");
                title.AddTitle("FUNITID", this.UnitName);
            }
            // The valuation-method title is always the moving-average caption, whatever the
            // filter.
            title.AddTitle("FValuationMethod", this.FvaluaTionName);
            return title;
        }
        /// <summary>
        /// 生成报表数据
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The base implementation runs first. All later statements run inside one
            // SessionScope, so the session temp table created here is used and dropped within that
            // scope.
            base.BuilderReportSqlAndTempTable(filter, tableName);
            using (new SessionScope())
            {   //生成,表头，表体临时表
                string listTempTableSql = CreateListTempTableSql();
                // The table gets its layout from CreateListTempTableSql. Every later statement
                // uses the returned name, not the literal TM_HS_TimelyInOutDetail.
                string listTempTable = DBUtils.CreateSessionTemplateTable(Context, "TM_HS_TimelyInOutDetail", listTempTableSql);
                //取条件过滤的字段
                DynamicObject _filterPara = filter.FilterParameter.CustomFilter as DynamicObject;
                #region #金额精度#
                // The accounting policy selects the currency whose decimal places drive rounding
                // and display precision.
                long AcctgPolicyId = Convert.ToInt64(_filterPara["AcctgPolicyId_Id"]);
                currencyId = CommonFunction.GetCurrencyIDByAcctPolicy(Context, AcctgPolicyId);
                // 先获取本位币的精度.由于要考虑强制指定之后取到的精度错误，所以先在此处保留本位币精度
                int locDigit = 2;
                var amountDigit = 4;
                int priceDigit = Convert.ToInt32(filter.ParameterData.GetValue<int>("FPRICEDIGITS")); //如果过滤条件中指定精度，则使用过滤条件信息
                // The returned locDigit becomes the amount precision: the ROUND digits in the
                // insert and the FAMOUNTDIGITS column. The out value amountDigit becomes the
                // FPRICEDIGITS column, unless the filter's FPRICEDIGITS is zero or more, in which
                // case that value replaces it. For example, a filter value of 6 gives price
                // precision 6 whatever the currency, while -1 keeps the currency's out value.
                locDigit = CommonFunction.GetCurrencyDecimal(Context, currencyId, out amountDigit); //通过币别Id得到该币别的金额精度
                if (priceDigit >= 0)
                {
                    amountDigit = priceDigit;
                }
                #endregion
                //数据写入临时表
                this.InsertDataToTempTableByDatarowFid(listTempTable, filter, locDigit);
                //进一步处理辅助属性显示、倉位显示
                UpdateFlexItem(listTempTable, filter);
                // By this point the temp table holds the inserted rows and the names filled into
                // FASSIPROPNAME and FSTOCKPLACENAME, which TransferToRptTempTable reads. The
                // running end amounts are rewritten next.
                UpdateEndPeriod(listTempTable);
                //生成显示临时表
                this.TransferToRptTempTable(tableName, listTempTable, filter, locDigit, amountDigit);
                //最后删除临时表
                AppServiceContext.DBService.DropSessionTemplateTable(base.Context, listTempTable);
            }
        }
        /// <summary>
        /// 更新期末余额
        /// </summary>
        private void UpdateEndPeriod(string listTempTable)
        {
            // Trace: a first row ending at 100, then a row with receipt 30 and issue 0, then one
            // with receipt 0 and issue 50, give end amounts 100, 130 and 80. The first row keeps
            // its inserted FENDAMOUNT and each later row is updated by FENTRYID, one UPDATE per
            // row. The total runs over every row in the table, so it crosses FIDs when several
            // were inserted. The closing row has zero receipt and issue, so it takes the running
            // total instead of the balance table's amount.
            decimal PrevEndAmount = new decimal(0);
            // Rows are read in FACCTGINDEX order, so the running total follows accounting order.
            // It is applied after insertion and before the transfer to the display table.
            var sqlStr = String.Format("select FENTRYID, FENDAMOUNT,FRECEIVEAMOUNT,FSENDAMOUNT from {0} ORDER BY FACCTGINDEX ASC", listTempTable);
            DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(Context, sqlStr);
            //从第2行开始 上级记录期末余额 = 下级记录期初余额
            for (int i = 0; i < rows.Count; i++)
            {
                if (i == 0)
                {
                    PrevEndAmount = Convert.ToDecimal(rows[i]["FENDAMOUNT"]);
                }
                else
                {
                    long FEntryID = Convert.ToInt64(rows[i]["FENTRYID"]);
                    decimal currEndAmount = PrevEndAmount
                        + Convert.ToDecimal(rows[i]["FRECEIVEAMOUNT"])
                        -Convert.ToDecimal(rows[i]["FSENDAMOUNT"]);
                    DBUtils.Execute(Context, string.Format("UPDATE {0} SET FENDAMOUNT={1} WHERE  FENTRYID={2} ",
                                listTempTable, currEndAmount, FEntryID));
                    PrevEndAmount = currEndAmount;
                }
            }
        }
        /// <summary>
        /// Returns one row per balance FID, together with its FUNITID. In the drill-down branch the
        /// date range returned through the out parameters is not used here.
        /// </summary>
        public override DataTable GetList(IRptParams filter)
        {
            DataTable returnTable = null;
            using (new SessionScope())
            {
                #region 增加是否从上级报表钻过来的判读
                if (filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
                {
                    //如果CustomParams集合中包含父报表钻到子报表的参数
                    DateTime starTime;
                    DateTime endTime;
                    returnTable = GetStockDetaiFormParent(filter, out starTime, out endTime);
                }
                else //直接打开报表
                {
                    returnTable = GetStockDetailList(filter);
                }
                #endregion
            }
            return returnTable;
        }
        #region 生成两个临时表
        /// <summary>
        /// 辅助表SQL（为空）
        /// </summary>
        private string CreateTempTable()
        {
            var sqlStr = "";
            return sqlStr;
        }
        /// <summary>
        /// Localized caption that TransferToRptTempTable shows as the business type of rows whose
        /// FACCTGBILLNO is 'AcctgInital'.
        /// </summary>
        private String BeginningPeriod //期初结存
        {
            get
            {
                return ResManager.LoadKDString("期初结存", "003203000001348", SubSystemType.FIN, new object[0]);
            }
        }
        /// <summary>
        /// Localized caption shown as the business type of the closing row, whose FACCTGBILLNO is
        /// 'EndPeriod'.
        /// </summary>
        private string EndPeriod //期末结存
        {
            get
            {
                return ResManager.LoadKDString("期末结存", "003203000001357", SubSystemType.FIN, new object[0]);
            }
        }
        /// <summary>
        /// 输出计价方式
        /// </summary>
        private String FvaluaTionName
        {
            // Returned as the FValuationMethod title on every call to GetReportTitles.
            get
            {
                return ResManager.LoadKDString("移动平均法", "003203000020723", SubSystemType.FIN, new object[0]);
            }
        }
        /// <summary>
        /// 更新辅助资料的NAME字段
        /// </summary>
        private void UpdateFlexItem(string tempTableName, IRptParams filter)
        {
            // Flex type 1 is handed FAUXPROPID as the id column and FASSIPROPNAME as the target.
            // Flex type 2 is then handed FSTOCKLOCID and FSTOCKPLACENAME. Both name columns are
            // nullable and are not in BuildInsertField, so they hold nothing until these calls
            // run.
            FlexParameters flexParam = new FlexParameters("", 1); //辅助属性
            CommonFunction.GetAuxPropShowValueUseCache(Context, flexParam, tempTableName, "FAUXPROPID", "FASSIPROPNAME"); //属性更新
            FlexParameters flexParam2 = new FlexParameters("", 2);
            //仓位
            CommonFunction.GetFlexShowName(Context, flexParam2, tempTableName, "FSTOCKLOCID", "FSTOCKPLACENAME");

        }
        /// <summary>
        /// 初始维度Fid分析数据（先将每个维度FID的数据写入，然后批量更新）
        /// </summary>
        private void InsertDataToTempTableByDatarowFid(string listTempTable, IRptParams filter, int FAmountDigits)
        {
           
            // strWhere is built as a format template with {0} where a table alias goes.
            // StringBuilderToString fills it in later, so one condition can serve aliases C and
            // PR.
            DataRow pRentSelectItem = null;
            StringBuilder strWhere = new StringBuilder();
            // Drill-down: the FIDs come from the same query GetList runs. FIDs 5 and 7, for
            // example, give " IN(5,7) " followed by two date bounds: starTime is inclusive and
            // endTime, already moved one second later, is exclusive. Rows with a NULL FBILLDATE
            // pass both bounds. An empty result leaves strWhere empty, and nothing is inserted.
            if (filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            {
                DataTable sourceDetailTable = null;
                DateTime starTime;
                DateTime endTime;
                sourceDetailTable = GetStockDetaiFormParent(filter, out starTime, out endTime);
                if (sourceDetailTable.Rows.Count > 0)
                {
                    string orginFID = string.Empty;
                    foreach (DataRow row in sourceDetailTable.Rows)
                    {
                        orginFID += row["FID"] + ",";
                    }

                    orginFID = orginFID.TrimEnd(new char[] { ',' });
                    strWhere.AppendFormat(" IN({0}) ", orginFID);
                    strWhere.AppendLine(" AND  ({0}.FBILLDATE IS NULL OR  {0}.FBILLDATE");
                    // The date is written as text and parsed with the matching to_date pattern, so
                    // the .NET format and the SQL pattern must keep the same field order.
                    strWhere.AppendFormat(" >=to_date('{0}','YYYY-MM-DD HH24:MI:SS'))",starTime.ToString("yyyy-MM-dd HH:mm:ss"));

                    strWhere.AppendLine(" AND  ( {0}.FBILLDATE IS NULL OR   {0}.FBILLDATE");
                    strWhere.AppendFormat(" <to_date('{0}','YYYY-MM-DD HH24:MI:SS')) ",endTime.ToString("yyyy-MM-dd HH:mm:ss"));
                }


            }
            else
            {
                // Without cached list rows the list is rebuilt through GetList, and its row at
                // filter.CurrentPosition is used. Otherwise the cached row at that position is
                // taken.
                if (CacheDataList == null)
                {
                    DataTable dt = GetList(filter);
                    if (dt.Rows.Count > 0)
                    {
                        pRentSelectItem = dt.Rows[filter.CurrentPosition];
                    }
                }
                else
                {
                    pRentSelectItem = CacheDataList[filter.CurrentPosition];
                }
                // When GetList returns no rows, pRentSelectItem is still null at this point and
                // nothing is inserted.
                if (pRentSelectItem != null)
                {
                    // The direct case filters on one FID. FID 123, for example, gives the template
                    // " =123 ", which contains no alias placeholder.
                    DimensionFid = pRentSelectItem["FID"].ToString();
                    strWhere.AppendFormat(" ={0} ", DimensionFid);
                }
            }
            // All three SELECTs below must produce the columns in the same order as
            // BuildInsertField, because the insert matches them by position.
            if (strWhere.Length > 0)
            {

                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendFormat("  INSERT INTO {0} {1} ", listTempTable, BuildInsertField());
                #region
                // Opening row: FBILLDATE is NULL and FBILLID is 0, so no date or bill shows, and
                // the receipt and issue columns are zero. FENDPRICE is FAMOUNTAFTER divided by
                // FACCTGQTY, with 0 when the quantity is 0 to avoid division by zero. For example,
                // quantity 10 and amount 250 give 25.
                sbSql.Append(" SELECT C.FID,NULL AS FBILLDATE,0 as FBILLID,C.FENTRYID,C.FACCTGINDEX, C.FACCTGBILLNO,C.FBILLDATE AS FACCTGDATE , C.FMATERIALID, C.FSEQFLAG,   ");
                sbSql.Append(" C.FBILLFORMID, B.FLOT, B.FAUXPROPID,B.FBOMID, B.FMTO, B.FCARGOOWNERID, B.FSTOCKORGID,     ");
                sbSql.Append(" B.FSTOCKID ,B.FSTOCKLOCID,B.FSTOCKSTATUSID , ");
                sbSql.Append(" 0  AS FRECEIVEQTY     ,");
                sbSql.Append(" 0  AS FRECEIVEPRICE   ,");
                sbSql.Append(" 0  AS FRECEIVEAMOUNT  ,");
                sbSql.Append(" 0  AS FSENDQTY        ,");
                sbSql.Append(" 0  AS FSENDPRICE      ,");
                sbSql.Append(" 0  AS FSENDAMOUNT     ,");
                sbSql.Append(" ISNULL(C.FACCTGQTY,0) AS FENDQTY ,");
                sbSql.Append(" ISNULL(CASE WHEN C.FACCTGQTY=0 THEN 0 ELSE C.FAMOUNTAFTER/C.FACCTGQTY END,0) AS FENDPRICE   ,");
                sbSql.AppendFormat(" ROUND(ISNULL(C.FAMOUNTAFTER,0),{0}) AS FENDAMOUNT ", FAmountDigits);
                sbSql.Append(" FROM   T_HS_TIMELYBALANCE A ");
                sbSql.Append(" INNER JOIN T_HS_TIMELYSTOCKDIMENSION B  ON A.FINIVDIMEENTRYID = B.FENTRYID ");
                sbSql.Append(" INNER JOIN T_HS_TIMELYPROCESS C ON C.FID = A.FID  ");
                // A.FID{0} expands to, for example, "A.FID =123" or "A.FID IN(5,7) AND
                // (C.FBILLDATE IS NULL OR ...", so in drill-down the date bounds reach the process
                // rows through alias C. This branch keeps only the 'AcctgInital' marker rows.
                sbSql.AppendFormat("  WHERE A.FID{0} AND C.FACCTGBILLNO = 'AcctgInital' ", StringBuilderToString(strWhere, "C"));//取期初
                sbSql.AppendLine(" UNION ALL ");
                sbSql.Append(" SELECT C.FID,C.FBILLDATE AS FBILLDATE,C.FBILLID,C.FENTRYID,C.FACCTGINDEX, C.FACCTGBILLNO,C.FBILLDATE AS FACCTGDATE, C.FMATERIALID, C.FSEQFLAG,   ");
                sbSql.Append(" C.FBILLFORMID, B.FLOT, B.FAUXPROPID,B.FBOMID, B.FMTO, B.FCARGOOWNERID, B.FSTOCKORGID,     ");
                sbSql.Append(" B.FSTOCKID ,B.FSTOCKLOCID,B.FSTOCKSTATUSID , ");
                // A process row counts as an issue when FSEQFLAG is '0', or when it is an
                // HS_AdjustmentBill with FTRANSFERDIRECT 1. Every other movement row counts as a
                // receipt. Issue quantity and amount are multiplied by -1, so a stored quantity of
                // -4 shows as 4 in FSENDQTY, while the issue price is copied unchanged. Receipt
                // and issue amounts are rounded to FAmountDigits.
                sbSql.Append(" CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN 0 ELSE C.FACCTGQTY     END AS FRECEIVEQTY     ,");
                sbSql.Append(" CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN 0 ELSE C.FACCTGPRICE   END AS FRECEIVEPRICE   ,");
                sbSql.AppendFormat(" ROUND(CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN 0 ELSE C.FACCTGAMOUNT  END,{0}) AS FRECEIVEAMOUNT  ,", FAmountDigits);
                sbSql.Append(" CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN C.FACCTGQTY*-1    ELSE 0 END AS FSENDQTY      ,");
                sbSql.Append(" CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN C.FACCTGPRICE  ELSE 0 END AS FSENDPRICE       ,");
                sbSql.AppendFormat("ROUND(CASE WHEN (C.FSEQFLAG='0' OR (C.FBILLFORMID= 'HS_AdjustmentBill' AND C.FTRANSFERDIRECT=1)) THEN C.FACCTGAMOUNT*-1 ELSE 0 END,{0}) AS FSENDAMOUNT   ,", FAmountDigits);
                // Running quantity for a movement row is its own quantity plus the sum of every
                // earlier row's quantity, with earlier meaning a lower FACCTGINDEX, for the same
                // dimension FIDs. The sum is rounded to 10 places to match decimal(28,10). If no
                // earlier row exists the subquery yields NULL, which isnull treats as 0.
                sbSql.AppendFormat(" isnull(C.FACCTGQTY+isnull((SELECT ROUND(SUM(PR.FACCTGQTY),{1}) FROM  T_HS_TIMELYPROCESS PR WHERE PR.FID{0} AND PR.FACCTGINDEX<C.FACCTGINDEX),0),0) AS FENDQTY ,", StringBuilderToString(strWhere, "PR"), 10);
                // FENDPRICE divides FAMOUNTAFTER by the same running quantity and gives 0 when
                // that quantity is 0. For example, earlier quantities 10 and 5 with this row's -3
                // give a running quantity of 12, and with FAMOUNTAFTER 300 the price is 25.
                sbSql.AppendFormat(" isnull(CASE WHEN C.FACCTGQTY+isnull((SELECT ROUND(SUM(PR.FACCTGQTY),{1}) FROM  T_HS_TIMELYPROCESS PR WHERE PR.FID{0} AND PR.FACCTGINDEX<C.FACCTGINDEX),0)=0 THEN 0", StringBuilderToString(strWhere, "PR"), 10);
                sbSql.AppendFormat(" ELSE C.FAMOUNTAFTER/(C.FACCTGQTY+isnull((SELECT ROUND(SUM(PR.FACCTGQTY),{1}) FROM  T_HS_TIMELYPROCESS PR WHERE PR.FID{0} AND PR.FACCTGINDEX<C.FACCTGINDEX),0)) END,0) AS FENDPRICE ,", StringBuilderToString(strWhere, "PR"), 10);
                // This rounded FAMOUNTAFTER is only a starting value: UpdateEndPeriod replaces it
                // for every row after the first in FACCTGINDEX order.
                sbSql.AppendFormat(" ROUND(ISNULL(C.FAMOUNTAFTER,0),{0}) AS FENDAMOUNT ", FAmountDigits);
                sbSql.Append(" FROM   T_HS_TIMELYBALANCE A ");
                sbSql.Append(" INNER JOIN T_HS_TIMELYSTOCKDIMENSION B  ON A.FINIVDIMEENTRYID = B.FENTRYID ");
                sbSql.Append(" INNER JOIN T_HS_TIMELYPROCESS C ON C.FID = A.FID  ");
                // Movement rows are every process row of the selected FIDs except the opening
                // marker. In drill-down they must also pass the date bounds.
                sbSql.AppendFormat("  WHERE A.FID{0}  AND C.FACCTGBILLNO <>'AcctgInital'", StringBuilderToString(strWhere, "C"));//取业务发生记录
                sbSql.AppendLine(" UNION ALL ");
                // Closing row: FID 0, no bill date or bill id, FACCTGBILLNO 'EndPeriod', FSEQFLAG
                // '2' and FBILLFORMID a single space. FENTRYID and FACCTGINDEX are one above the
                // group's maximum over the filtered rows, so the row sorts after its group's
                // movements. Receipt and issue are zero, FACCTGDATE is the database's current
                // time, and the end columns come from balance row A.
                sbSql.AppendLine(" SELECT 0,NULL,0,MAX(C.FENTRYID)+1, MAX(C.FACCTGINDEX)+1,N'EndPeriod',GETDATE() AS FACCTGDATE, C.FMATERIALID, '2', ' ', B.FLOT, B.FAUXPROPID,B.FBOMID, B.FMTO, B.FCARGOOWNERID, B.FSTOCKORGID, B.FSTOCKID ,B.FSTOCKLOCID,B.FSTOCKSTATUSID , 0 ,0,0 ,0 ,0,0 , ");
                sbSql.Append("  ISNULL(A.FQTY,0) AS FENDQTY ,");
                sbSql.Append("  ISNULL(A.FPRICE,0) AS FENDPRICE ,");
                sbSql.AppendFormat(" ROUND(ISNULL(A.FAMOUNT,0),{0}) AS FENDAMOUNT ", FAmountDigits);
                sbSql.Append(" FROM   T_HS_TIMELYBALANCE A ");
                sbSql.Append(" INNER JOIN T_HS_TIMELYSTOCKDIMENSION B  ON A.FINIVDIMEENTRYID = B.FENTRYID ");
                sbSql.Append(" INNER JOIN T_HS_TIMELYPROCESS C ON C.FID = A.FID  ");
                // One closing row is made for each distinct combination of dimension fields and
                // balance quantity, price and amount. The balance columns are in the GROUP BY so
                // that they can be selected.
                sbSql.AppendFormat("  WHERE A.FID{0} GROUP BY C.FMATERIALID,B.FLOT,B.FAUXPROPID,B.FBOMID, B.FMTO, B.FCARGOOWNERID, B.FSTOCKORGID, B.FSTOCKID ,B.FSTOCKLOCID,B.FSTOCKSTATUSID,A.FQTY,A.FPRICE,A.FAMOUNT  ", StringBuilderToString(strWhere, "C"));
                #endregion
                // The three-part UNION ALL runs as one INSERT statement.
                AppServiceContext.DBService.Execute(Context, sbSql.ToString());
            }
        }
        /// <summary>
        /// 组织源分析数据
        /// </summary>
        private string StringBuilderToString(StringBuilder strWhere, string flag)
        {
            // Fills every {0} in the template with the given alias. With "PR", for example,
            // "({0}.FBILLDATE IS NULL" becomes "(PR.FBILLDATE IS NULL". The direct-case " =123 "
            // has no placeholder and passes through unchanged. Because string.Format is used, the
            // template can hold no other braces.
            return string.Format(strWhere.ToString(), flag);
        }
        /// <summary>
        /// 转换至报表显示临时表
        /// </summary>
        private void TransferToRptTempTable(string tableName, string tempTableName, IRptParams filter, int FAmountDigits, int FPriceDigits)
        {
            // Builds the display table with SELECT ... INTO tableName from the temp table, adding
            // localized names for material, category, BOM, owner, stock organization, warehouse,
            // stock status, bill type and lot. FAmountDigits receives locDigit and FPriceDigits
            // receives the price precision chosen in BuilderReportSqlAndTempTable.
            StringBuilder strSql = new StringBuilder();
            #region 插入数据
            strSql.AppendFormat(" SELECT MAT.FNUMBER AS FMATERIALNUMBER ,isnull(MATL.FNAME,' ') AS FMATERIALNAME,isnull(MATL.FSPECIFICATION,' ') AS FMODEL,LOT.FNUMBER AS FLOTNO ,T.FASSIPROPNAME,T.FSTOCKPLACENAME,", new object[0]);
            strSql.AppendFormat(" MATCAT_L.FNAME AS FMATERTYPE,ISNULL(BOM.FNUMBER,' ') AS FBOMNO ,T.FMTO AS FPLANNO ,ISNULL(ORG.FNAME,' ') AS FOWNERNAME ,", new object[0]);
            strSql.AppendFormat(" ISNULL(STORG.FNAME,' ') AS FSTOCKORGNAME,ISNULL(STOCK.FNAME,' ') AS FSTOCKNAME,ISNULL(STSTATU.FNAME,' ') AS FSTOCKSTATUSNAME ,", new object[0]);
            // Opening and closing rows show the localized captions as business type and a blank
            // bill number. Other rows show the bill type's name and their FACCTGBILLNO.
            strSql.AppendFormat(" CASE FACCTGBILLNO WHEN 'AcctgInital' THEN '{0}' WHEN 'EndPeriod' THEN '{1}' ELSE OBTL.FNAME END AS FBUSINESSTYPE ,T.FBILLDATE AS FBILLDATE ,", BeginningPeriod, EndPeriod);
            strSql.AppendFormat(" CASE FACCTGBILLNO WHEN 'AcctgInital' THEN '' WHEN 'EndPeriod' THEN '' ELSE  T.FACCTGBILLNO END AS FBILLNO ,", new object[0]);
            strSql.AppendFormat(" T.FBILLID ,", new object[0]);
            strSql.AppendFormat(" T.FBILLFORMID ,", new object[0]);
            //收入
            strSql.AppendFormat(" T.FRECEIVEQty,", new object[0]);//收入数量
            strSql.AppendFormat(" T.FRECEIVEPrice ,", new object[0]);//收入单价
            strSql.AppendFormat(" T.FRECEIVEAmount ,", new object[0]);//收入金额

            //发出
            strSql.AppendFormat(" T.FSENDQty,", new object[0]);//发出数量
            strSql.AppendFormat(" T.FSENDPrice  ,", new object[0]);//发出单价
            strSql.AppendFormat(" T.FSENDAmount ,", new object[0]);//发出金额
            //结存
            strSql.AppendFormat(" T.FENDQty, ", new object[0]);//结余数量           
            strSql.AppendFormat(" T.FENDPrice ,", new object[0]);//结余单价
            strSql.AppendFormat(" T.FENDAmount,", new object[0]);//结余金额
            // Both digit columns hold the same constant on every row, for the decimal-control
            // pairs. The base class's KSQL_SEQ template is filled with T.FENTRYID and appended as
            // the last select item.
            strSql.AppendFormat(" {0} FPRICEDIGITS,{1} FAMOUNTDIGITS, {2}", FPriceDigits, FAmountDigits, string.Format(KSQL_SEQ, "T.FENTRYID"));
            strSql.AppendFormat(" INTO   {0}", tableName);
            strSql.AppendFormat(" FROM  {0} T ", tempTableName);
            // Only the material join is INNER, so a temp row whose FMATERIALID has no material
            // record is dropped. The LEFT joins keep rows whose names are missing, and most of
            // those names fall back to a single space.
            strSql.AppendFormat(" INNER JOIN {0} MAT ON MAT.FMATERIALID=T.FMATERIALID ", "t_bd_Material");
            strSql.AppendFormat(" LEFT JOIN {0} MATL ON MATL.FMATERIALID=T.FMATERIALID AND MATL.FLOCALEID = {1} ", "t_bd_Material_l", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN {0} BOM  ON BOM.FID = T.FBOMID ", "t_eng_bom");
            strSql.AppendFormat(" LEFT JOIN {0} MATBASE ON MATBASE.FMATERIALID=MAT.FMATERIALID", "t_BD_MaterialBase");
            strSql.AppendFormat(" LEFT JOIN {0} MATCAT_L ON MATCAT_L.FCATEGORYID=MATBASE.FCATEGORYID AND MATCAT_L.FLOCALEID={1}", "T_BD_MATERIALCATEGORY_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN {0} ORG ON ORG.FORGID=T.FCARGOOWNERID AND ORG.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN {0} STORG ON STORG.FORGID=T.FSTOCKORGID AND STORG.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN {0} STOCK ON STOCK.FSTOCKID=T.FSTOCKID AND STOCK.FLOCALEID = {1} ", "t_BD_Stock_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN {0} STSTATU ON STSTATU.FStockStatusId=T.FSTOCKSTATUSID AND STSTATU.FLOCALEID = {1} ", "T_BD_STOCKSTATUS_L", Context.UserLocale.LCID);
            strSql.AppendFormat(" LEFT JOIN {0} OBTL ON OBTL.FID =T.FBILLFORMID AND OBTL.FLOCALEID={1}", "t_meta_objecttype_L", Context.UserLocale.LCID);
            strSql.AppendFormat("LEFT JOIN {0} LOT ON T.FLOT=LOT.FLOTID  ", "T_BD_LOTMASTER");
            // The rows are ordered by FACCTGINDEX, the same order UpdateEndPeriod used for the
            // running amounts.
            strSql.AppendFormat(" ORDER BY T.FACCTGINDEX ASC ", new object[0]);
            AppServiceContext.DBService.Execute(Context, strSql.ToString());
            #endregion
        }
        /// <summary>
        /// 显示报表标题
        /// </summary>
        private string GetDateTitle(DynamicObject filterObject)
        {
            // Year and period are joined without padding: period 5 gives ".../5", not ".../05".
            string dateTitle = string.Empty;
            //年度、期间
            int year = Convert.ToInt32(filterObject["FYear"]);
            int Period = Convert.ToInt32(filterObject["FPeriod"]);

            dateTitle = string.Format("{0}/{1}", year, Period);
            return dateTitle;
        }
        /// <summary>
        /// 其他出入方单据过滤条件
        /// </summary>
        private static void GetOthersInOutFilter(DynamicObject para, StringBuilder insertSql, List<SqlParam> custParam, bool hasAuxprop)
        {
            // Each dimension condition is added only when the filter holds a value, and the id is
            // passed as a typed parameter read from the matching _ID property. The conditions
            // refer to aliases B, MAT, LOT and aux, which GetStockDetailList must already have
            // joined.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(para["FSTOCKID"]))
            {
                insertSql.AppendFormat(" AND B.FSTOCKID=@FSTOCKID ");
                custParam.Add(new SqlParam("@FSTOCKID", KDDbType.Int64, para["FSTOCKID_ID"]));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(para["FOwnerID"]))
            {
                insertSql.AppendFormat(" AND B.FCARGOOWNERID=@FOwnerID ");
                custParam.Add(new SqlParam("@FOwnerID", KDDbType.Int64, para["FOwnerID_ID"]));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(para["FSTOCKSTATUSID"]))
            {
                insertSql.AppendFormat(" AND B.FSTOCKSTATUSID=@FSTOCKSTATUSID ");
                custParam.Add(new SqlParam("@FSTOCKSTATUSID", KDDbType.Int64, para["FSTOCKSTATUSID_ID"]));
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(para["FSTOCKORGID"]))
            {
                insertSql.AppendFormat(" AND B.FSTOCKORGID=@FSTOCKORGID ");
                custParam.Add(new SqlParam("@FSTOCKORGID", KDDbType.Int64, para["FSTOCKORGID_ID"]));
            }
            // Material bounds compare material numbers as strings, and either bound can be used
            // alone. In string order "M10" sorts before "M9".
            if (Convert.ToInt64(para["FMATERIALID_Id"]) != 0)
            {
                //扩展 物料
                custParam.Add(new SqlParam("@MATERIALID", KDDbType.String, (para["FMATERIALID"] as DynamicObject)["Number"]));
                insertSql.AppendLine(" AND MAT.FNUMBER >=@MATERIALID ");
            }
            if (Convert.ToInt64(para["FENDMATERIALID_Id"]) != 0)
            {
                //扩展 物料
                custParam.Add(new SqlParam("@ENDMATERIALID", KDDbType.String, (para["FENDMATERIALID"] as DynamicObject)["Number"]));
                insertSql.AppendLine(" AND MAT.FNUMBER <=@ENDMATERIALID ");
            }
            // The lot matches as a substring: lot number "A1" becomes "%A1%". The LOT alias exists
            // because GetStockDetailList joins T_BD_LOTMASTER under the same non-empty FLot test.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(para["FLot"])){
                insertSql.AppendFormat(" AND LOT.fnumber like @FLOT ");
                custParam.Add(new SqlParam("@FLOT", KDDbType.String, string.Format("%" + Convert.ToString((para["FLot"] as DynamicObject)["Number"]) + "%")));
            }
            // Matches the concatenated FShowName built by GetAuxpropSql. It is skipped when
            // hasAuxprop is false, because the aux join was then never appended.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(para["FASSIPROPNAME"]))
            {
                if (hasAuxprop)
                {
                    insertSql.AppendFormat(" AND aux.fshowname LIKE @FASSIPROPNAME ");
                    custParam.Add(new SqlParam("@FASSIPROPNAME", KDDbType.String, string.Format("%" + Convert.ToString(para["FASSIPROPNAME"] + "%"))));
                }
            }

        }
        /// <summary>
        /// 生成明细临时表结构的SQL
        /// </summary>
        private string CreateListTempTableSql()
        {
            // Defines the 30 temp-table columns. Their names must agree with BuildInsertField and
            // with the columns read by UpdateEndPeriod, UpdateFlexItem and TransferToRptTempTable.
            // Quantities, prices and amounts are decimal(28,10). FBILLDATE, FACCTGDATE,
            // FASSIPROPNAME and FSTOCKPLACENAME are the only nullable columns.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" ( ", new object[0]);
            strSql.Append(" FID               int            NOT NULL DEFAULT(0),   ");//FID
            strSql.Append(" FBILLDATE         DATETIME       NULL         ,          ");//单据日期
            strSql.Append(" FBILLID           int            NOT NULL DEFAULT(0),   ");//单据ID
            strSql.Append(" FENTRYID          int            NOT NULL DEFAULT(0),   ");//FENTRYID
            strSql.Append(" FACCTGINDEX       int            NOT NULL DEFAULT(0),   ");
            strSql.Append(" FACCTGBILLNO      nvarchar(255)  NOT NULL DEFAULT(' '), ");
            strSql.Append(" FACCTGDATE        datetime       NULL,                  ");
            strSql.Append(" FMATERIALID       int            NOT NULL DEFAULT(0),   ");
            strSql.Append(" FSEQFLAG          char(1)        NOT NULL DEFAULT(0),   ");
            strSql.Append(" FBILLFORMID       varchar(36)    NOT NULL DEFAULT(' '), ");
            strSql.Append(" FLOT              int            NOT NULL DEFAULT(0),   ");
            strSql.Append(" FAUXPROPID        int            NOT NULL DEFAULT(0),   ");
            strSql.Append(" FASSIPROPNAME     nvarchar(255)  NULL, ");
            strSql.Append(" FBOMID            int            NOT NULL DEFAULT(0),   ");
            strSql.Append(" FMTO              nvarchar(255)  NOT NULL DEFAULT(' '), ");
            strSql.Append(" FCARGOOWNERID     int            NOT NULL DEFAULT(0),   ");
            strSql.Append(" FSTOCKORGID       int            NOT NULL DEFAULT(0),   ");
            strSql.Append(" FSTOCKID          int            NOT NULL DEFAULT(0),   ");
            strSql.Append(" FSTOCKLOCID       int            NOT NULL DEFAULT(0),   ");
            strSql.Append(" FSTOCKPLACENAME   nvarchar(255)   NULL ,                ");
            strSql.Append(" FSTOCKSTATUSID    int            NOT NULL DEFAULT(0),   ");
            strSql.Append(" FRECEIVEQTY       decimal(28,10)   NOT NULL DEFAULT(0), ");//收入数量
            strSql.Append(" FRECEIVEPRICE     decimal(28,10)   NOT NULL DEFAULT(0), ");//收入单价
            strSql.Append(" FRECEIVEAMOUNT    decimal(28,10)   NOT NULL DEFAULT(0), ");//收入金额
            strSql.Append(" FSENDQTY          decimal(28,10)   NOT NULL DEFAULT(0), ");//发出数量
            strSql.Append(" FSENDPRICE        decimal(28,10)   NOT NULL DEFAULT(0), ");//发出单价
            strSql.Append(" FSENDAMOUNT       decimal(28,10)   NOT NULL DEFAULT(0), ");//发出金额
            strSql.Append(" FENDQTY           decimal(28,10)   NOT NULL DEFAULT(0), ");//结余数量
            strSql.Append(" FENDPRICE         decimal(28,10)   NOT NULL DEFAULT(0), ");//结余单价
            strSql.Append(" FENDAMOUNT        decimal(28,10)   NOT NULL DEFAULT(0)  ");//结余金额
            strSql.Append(" )");
            return strSql.ToString();
        }
        /// <summary>
        /// 导入临时表字段
        /// </summary>
        private string BuildInsertField()
        {
            // Lists 28 target columns, in the order each SELECT of the insert must produce them.
            // FASSIPROPNAME and FSTOCKPLACENAME are left out and stay NULL until UpdateFlexItem
            // fills them.
            StringBuilder sb_sql = new StringBuilder();
            sb_sql.Append(" ( ");
            sb_sql.Append(" FID           ,  ");
            sb_sql.Append(" FBILLDATE     ,  ");
            sb_sql.Append(" FBILLID       ,  ");
            sb_sql.Append(" FENTRYID      ,  ");
            sb_sql.Append(" FACCTGINDEX   ,  ");
            sb_sql.Append(" FACCTGBILLNO   , ");
            sb_sql.Append(" FACCTGDATE     , ");
            sb_sql.Append(" FMATERIALID    , ");
            sb_sql.Append(" FSEQFLAG       , ");
            sb_sql.Append(" FBILLFORMID    , ");
            sb_sql.Append(" FLOT           , ");
            sb_sql.Append(" FAUXPROPID     , ");
            sb_sql.Append(" FBOMID         , ");
            sb_sql.Append(" FMTO           , ");
            sb_sql.Append(" FCARGOOWNERID  , ");
            sb_sql.Append(" FSTOCKORGID    , ");
            sb_sql.Append(" FSTOCKID       , ");
            sb_sql.Append(" FSTOCKLOCID    , ");
            sb_sql.Append(" FSTOCKSTATUSID , ");
            sb_sql.Append(" FRECEIVEQTY    , ");//收入数量
            sb_sql.Append(" FRECEIVEPRICE  , ");//收入单价
            sb_sql.Append(" FRECEIVEAMOUNT , ");//收入金额
            sb_sql.Append(" FSENDQTY       , ");//发出数量
            sb_sql.Append(" FSENDPRICE     , ");//发出单价
            sb_sql.Append(" FSENDAMOUNT    , ");//发出金额
            sb_sql.Append(" FENDQTY        , ");//结存数量
            sb_sql.Append(" FENDPRICE      , ");//结存单价
            sb_sql.Append(" FENDAMOUNT       ");//结存金额
            sb_sql.Append(" )");
            return sb_sql.ToString();
        }

        #endregion
        #region 钻取下级功能区
        /// <summary>
        /// Reads the parent report's selected row and its filter from CustomParams and returns the
        /// matching balance FIDs with FUNITID. The out times are the range
        /// InsertDataToTempTableByDatarowFid reuses for its date bounds.
        /// </summary>
        private DataTable GetStockDetaiFormParent(IRptParams filter, out DateTime starTime, out DateTime endTime)
        {
            DataTable returnTable = new DataTable();
            StringBuilder sbSQL = new StringBuilder();
            Dictionary<string,object> pRentSelectItem = filter.CustomParams["ParentReportCurrentRow"] as Dictionary<string, object>;
            FilterParameter ParentFilterParameter = filter.CustomParams["ParentReportFilter"] as FilterParameter;
            DynamicObject customFilter = ParentFilterParameter.CustomFilter;
            if (customFilter != null && pRentSelectItem != null)
            {
                //调用源报表
                long acctgSystemId = Convert.ToInt64(customFilter["AcctgSystemId_Id"]);
                long acctOrgId = Convert.ToInt64(customFilter["AcctOrgId_Id"]);
                long acctPolicyId = Convert.ToInt64(customFilter["AcctgPolicyId_Id"]);
                object FMATERIALID = pRentSelectItem["FMATERIALID"];
                // The warehouse id is taken from the parent row's FSTOCKPKID key, not from an
                // FSTOCKID key.
                object FSTOCKID = pRentSelectItem["FSTOCKPKID"];
                object FAUXPROPID = pRentSelectItem["FAUXPROPID"];
                object FLOT = pRentSelectItem["FLOT"];
                object FBOMID = pRentSelectItem["FBOMID"];
                object FPLANNO = pRentSelectItem["FPLANNO"];//计划跟踪号
                object FCARGOOWNERID = pRentSelectItem["FCARGOOWNERID"];
                object FSTOCKORGID = pRentSelectItem["FSTOCKORGID"];
                object FSTOCKSTATUSID = pRentSelectItem["FSTOCKSTATUSID"];
                object FSTOCKLOCID = pRentSelectItem["FSTOCKLOCID"];//仓位
                starTime = Convert.ToDateTime((customFilter["FStartDate"]).ToString());
                endTime = Convert.ToDateTime((customFilter["FEndDate"]).ToString());
                // Non-blank MINBILLDATE and MAXBILLDATE in the parent row replace the filter's
                // range. endTime then moves one second later so that the "<" test includes records
                // at the end moment; an end of 23:59:59, for example, becomes the following
                // midnight.
                if (pRentSelectItem["MINBILLDATE"] != null && !string.IsNullOrWhiteSpace(pRentSelectItem["MINBILLDATE"].ToString()))
                {
                    starTime = Convert.ToDateTime(pRentSelectItem["MINBILLDATE"].ToString());
                }
                if (pRentSelectItem["MAXBILLDATE"] != null && !string.IsNullOrWhiteSpace(pRentSelectItem["MAXBILLDATE"].ToString()))
                {
                    endTime = Convert.ToDateTime(pRentSelectItem["MAXBILLDATE"].ToString());
                }
                endTime = endTime.AddSeconds(1);
                List<SqlParam> sqlParams = new List<SqlParam>();
                // 查询父报表所选维度对应的核算余额FID
                sbSQL.AppendLine(" SELECT A.FID,A.FUNITID  FROM   T_HS_TIMELYBALANCE A");
                sbSQL.AppendLine(" INNER JOIN T_HS_TIMELYSTOCKDIMENSION B  ON A.FINIVDIMEENTRYID = B.FENTRYID ");
                sbSQL.AppendLine(" INNER JOIN T_HS_TIMELYPROCESS C ON C.FID = A.FID  ");
                sbSQL.AppendFormat(" INNER JOIN {0} MAT ON MAT.FMASTERID=B.FMASTERID ", "t_bd_Material");
                sbSQL.Append(" WHERE  B.FMASTERID=@FMATERIALID");
                // Every dimension field must match exactly. A null value in the parent row
                // converts to 0, or to an empty string for FMTO, and then only matches balance
                // rows that hold that value.
                sqlParams.Add(new SqlParam("@FMATERIALID", KDDbType.Int64, Convert.ToInt64(FMATERIALID)));
                sbSQL.Append(" AND   B.FSTOCKID=@FSTOCKID ");
                sqlParams.Add(new SqlParam("@FSTOCKID", KDDbType.Int64, Convert.ToInt64(FSTOCKID)));
                sbSQL.Append(" AND   B.FAUXPROPID=@FAUXPROPID ");
                sqlParams.Add(new SqlParam("@FAUXPROPID", KDDbType.Int64, Convert.ToInt64(FAUXPROPID)));
                sbSQL.Append(" AND   B.FLOT=@FLOT");
                sqlParams.Add(new SqlParam("@FLOT", KDDbType.Int64, Convert.ToInt64(FLOT)));
                sbSQL.Append(" AND   B.FBOMID=@FBOMID");
                sqlParams.Add(new SqlParam("@FBOMID", KDDbType.Int64, Convert.ToInt64(FBOMID)));
                sbSQL.Append(" AND   B.FMTO=@FMTO");
                sqlParams.Add(new SqlParam("@FMTO", KDDbType.String, Convert.ToString(FPLANNO)));
                sbSQL.Append(" AND   B.FCARGOOWNERID=@FCARGOOWNERID");
                sqlParams.Add(new SqlParam("@FCARGOOWNERID", KDDbType.Int64, Convert.ToInt64(FCARGOOWNERID)));
                sbSQL.Append(" AND   B.FSTOCKORGID=@FSTOCKORGID");
                sqlParams.Add(new SqlParam("@FSTOCKORGID", KDDbType.Int64, Convert.ToInt64(FSTOCKORGID)));
                sbSQL.Append(" AND   B.FSTOCKSTATUSID=@FSTOCKSTATUSID");
                sqlParams.Add(new SqlParam("@FSTOCKSTATUSID", KDDbType.Int64, Convert.ToInt64(FSTOCKSTATUSID)));
                sbSQL.Append(" AND   B.FSTOCKLOCID=@FSTOCKLOCID");
                sqlParams.Add(new SqlParam("@FSTOCKLOCID", KDDbType.Int64, Convert.ToInt64(FSTOCKLOCID)));
                // The accounting system, organization and policy ids are formatted into the SQL
                // text as numbers, while the dimension values above go in as parameters.
                sbSQL.AppendFormat(" AND   A.FACCTGSYSTEMID={0} ", acctgSystemId);
                sbSQL.AppendFormat(" AND   A.FACCTGORGID={0} ", acctOrgId);
                sbSQL.AppendFormat(" AND   A.FACCTGPOLICYID={0} ", acctPolicyId);
                // The date bounds are the same as in the insert: the start is inclusive, the
                // shifted end is exclusive, and a NULL FBILLDATE passes both.
                sbSQL.AppendFormat(" AND    (C.FBILLDATE>=to_date('{0}','YYYY-MM-DD HH24:MI:SS') OR  C.FBILLDATE IS NULL) ", starTime.ToString("yyyy-MM-dd HH:mm:ss"));
                sbSQL.AppendFormat(" AND    (C.FBILLDATE<to_date('{0}','YYYY-MM-DD HH24:MI:SS') OR  C.FBILLDATE IS NULL ) ", endTime.ToString("yyyy-MM-dd HH:mm:ss"));
                // Grouping gives one row per balance FID, ordered by FID, so a list position maps
                // to the same FID each time.
                sbSQL.AppendLine(" GROUP BY A.FID,A.FUNITID ORDER BY  A.FID ASC");
                returnTable = DBUtils.ExecuteDataSet(base.Context, sbSQL.ToString(), sqlParams).Tables[0];
            }
            else
            {
                // With no parent filter or row, both times are DateTime's default and the table is
                // empty, so InsertDataToTempTableByDatarowFid inserts nothing.
                starTime = new DateTime();
                endTime = new DateTime();
            }
            return returnTable;
        }
        #endregion
        #region 报表初始界面 取得的即时库存库龄分析数据
        /// <summary>
        /// 获取初次打开界面的报表数据
        /// </summary>
        private DataTable GetStockDetailList(IRptParams filter)
        {
            string OrginFID = string.Empty;
            DataTable returnTable = new DataTable();
            StringBuilder sbSQL = new StringBuilder();
            List<SqlParam> p = new List<SqlParam>();//过滤条件参数列表
            DynamicObject _filterPara = null;
            //取条件过滤的字段  这边有可能会返回null.
            _filterPara = filter.FilterParameter.CustomFilter as DynamicObject;

            // Without a custom filter the result is an empty table with no columns, and in the
            // direct case nothing is inserted.
            if (_filterPara == null)
            {
                return returnTable;
            }
            long BdgPosition = Convert.ToInt64(_filterPara["AcctgSystemId_Id"]);
            long BdgMarketGroup = Convert.ToInt64(_filterPara["AcctOrgId_Id"]);
            long AcctPolicyId = Convert.ToInt64(_filterPara["AcctgPolicyId_Id"]);
            int Year = Convert.ToInt32((_filterPara["FYear"]).ToString());
            int Period = Convert.ToInt32((_filterPara["FPeriod"]).ToString());
            // The start defaults to the system date. It is replaced by the startDate of the object
            // GetPeriodDateNext returns for the policy, year and period, when one is returned.
            DateTime StarsTime = AppServiceContext.GetSysDate(Context);
            CommonService comgaldeRo = new CommonService();
            JSONObject PeriodDatenext = comgaldeRo.GetPeriodDateNext(Context, AcctPolicyId, Year, Period);
            if (PeriodDatenext != null)
            {
                StarsTime = Convert.ToDateTime(PeriodDatenext["startDate"]);
            }
            sbSQL.AppendLine(" SELECT A.FID,A.FUNITID  FROM   T_HS_TIMELYBALANCE A");
            sbSQL.AppendLine(" INNER JOIN T_HS_TIMELYSTOCKDIMENSION B  ON A.FINIVDIMEENTRYID = B.FENTRYID ");
            sbSQL.AppendFormat(" INNER JOIN {0} MAT ON MAT.FMASTERID=B.FMASTERID ", "t_bd_Material");
            sbSQL.Append(" INNER JOIN T_HS_TIMELYPROCESS C ON C.FID = A.FID  ");
            #region 辅助属性处理
            // Joins that the filter conditions refer to must come before WHERE. The aux subquery
            // is added only when an auxiliary name is entered and GetAuxpropSql can build it. The
            // lot master is joined only when a lot is chosen.
            bool hasAuxprop = false;
            if (!string.IsNullOrEmpty(Convert.ToString(_filterPara["FASSIPROPNAME"])))
            {
                hasAuxprop = GetAuxpropSql(sbSQL);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_filterPara["FLot"])){
                sbSQL.AppendFormat("inner JOIN {0} LOT ON B.FLOT=LOT.FLOTID  ", "T_BD_LOTMASTER");
            }
            #endregion
            sbSQL.AppendFormat(" WHERE A.FACCTGSYSTEMID={0} ", BdgPosition);
            sbSQL.AppendFormat(" AND   A.FACCTGORGID={0} ", BdgMarketGroup);
            sbSQL.AppendFormat(" AND   A.FACCTGPOLICYID={0} ", AcctPolicyId);
            // Only balances with a process row dated at or after the start are listed. A NULL
            // FBILLDATE fails this test, unlike in the drill-down query.
            sbSQL.AppendFormat(" AND   C.FBILLDATE>=to_date('{0}','YYYY-MM-DD HH24:MI:SS')  ", StarsTime.ToString("yyyy-MM-dd HH:mm:ss"));
            GetOthersInOutFilter(_filterPara, sbSQL, p, hasAuxprop);
            // One row per FID, ordered by FID. InsertDataToTempTableByDatarowFid picks from this
            // order with filter.CurrentPosition when no cached rows exist.
            sbSQL.AppendLine(" GROUP BY A.FID,A.FUNITID ORDER BY  A.FID ASC");
            returnTable = DBUtils.ExecuteDataSet(base.Context, sbSQL.ToString(), p).Tables[0];
            return returnTable;
        }
        /// <summary>
        /// 处理辅助属性 返回是否有辅助属性 true or false
        /// </summary>
        private bool GetAuxpropSql(StringBuilder strSQL)
        {
            // Builds a LEFT JOIN to a subquery that gives each auxiliary property record's FID and
            // a concatenated FShowName, joined on B.FAUXPROPID. The form must have at least two
            // fields; otherwise nothing is appended and false is returned.
            bool returnFlag = false;
            FlexParameters flexParam = new FlexParameters("", 1); //辅助属性
            IMetaDataService serService = ServiceHelper.GetService<IMetaDataService>();
            FormMetadata formMetadata = (FormMetadata)serService.Load(base.Context, flexParam.FromId, true);
            List<Field> filedList = formMetadata.BusinessInfo.GetFieldList();
            if (filedList.Count >= 2)
            {
                foreach (Field f in formMetadata.BusinessInfo.GetFieldList())
                {
                    string fieldQuryName = "";
                    // Assistant fields are read through their FDataValue, base data fields through
                    // their FName, and every other field by its key. Checkbox keys are also
                    // recorded in ComboFieldKeys so they are rendered differently below.
                    if (f is AssistantField)//辅助资料字段
                    {
                        fieldQuryName = f.Key + ".FDataValue";
                    }
                    else if (f is BaseDataField)//基础资料字段
                    {
                        fieldQuryName = f.Key + ".FName";
                    }
                    else
                    {
                        fieldQuryName = f.Key;
                        if (f is CheckBoxField)//复选框字段
                        {
                            flexParam.ComboFieldKeys.Add(fieldQuryName);
                        }
                    }
                    flexParam.FieldAsNames.Add(fieldQuryName);
                }
                strSQL.AppendLine(" LEFT JOIN ");

                // FID is put first in the select items so that the query object can resolve its
                // select name for the subquery's FID column.
                string strFields = string.Join(",", flexParam.FieldAsNames);
                strFields = "FID" + "," + strFields;
                QueryBuilderParemeter qbp = new QueryBuilderParemeter()
                {
                    FormId = flexParam.FromId,
                    SelectItems = SelectorItemInfo.CreateItems(strFields)
                };

                IQueryService queryService = ServiceHelper.GetService<IQueryService>();
                QueryObject qoOption = queryService.GetQueryObject(this.Context, qbp);
                strSQL.AppendFormat(" (select {0} as FID, ", qoOption.GetSelectFieldName("FID"));
                foreach (string fieldQuryName in flexParam.FieldAsNames)
                {
                    if (flexParam.ComboFieldKeys.Any(o => o == fieldQuryName))
                    {
                        // A checkbox value of '0' contributes nothing. Any other value, NULL
                        // included, contributes "true;".
                        strSQL.AppendFormat(" case when isnull({0},'')='0' then tochar('') else tochar('true')|| tochar(';') end ", qoOption.GetSelectFieldName(fieldQuryName));
                    }
                    else
                    {
                        // Other fields contribute their text followed by ";", or nothing when NULL
                        // or empty. For example, values "Red" and "" give "Red;".
                        strSQL.AppendFormat(" case when isnull({0},'')='' then tochar('') else CONVERT(NVARCHAR(4000),{0})|| tochar(';') end ", qoOption.GetSelectFieldName(fieldQuryName));
                    }
                    // Each part is followed by "||", and a final tochar('') closes the chain. Two
                    // fields give "partA || partB || tochar('') as FShowName".
                    strSQL.AppendLine("||");
                }
                strSQL.AppendLine("tochar('') as FShowName ");
                strSQL.AppendLine(" from ");
                strSQL.AppendLine(qoOption.SQLFrom);
                // The subquery reads from the query object's FROM clause and is joined to the
                // stock dimension's auxiliary property id.
                strSQL.AppendLine(" ) aux on (aux.FID=B.FAUXPROPID)");
                returnFlag = true;
            }
            return returnFlag;
        }
        #endregion
        #region 字段定义

        /// <summary>
        /// Holds, as text, the FID of the row being handled. It is set by GetReportTitles from
        /// cached rows and by InsertDataToTempTableByDatarowFid in the direct case.
        /// </summary>
        private string DimensionFid = string.Empty;//源单维度Fid
        /// <summary>
        /// Localized unit name of the current cached row. GetReportTitles writes it and shows it as
        /// the FUNITID title.
        /// </summary>
        private string UnitName = string.Empty;//批量处理时的单位名称
        #endregion
    }
}
