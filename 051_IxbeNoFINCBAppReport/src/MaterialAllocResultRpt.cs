/*
 * Builds a material-cost allocation result report in three temp-table stages.
 * ConvertCustomFilterToCondition reads the filter and may load picked production orders into a
 * temporary table. InsertDataInToTemp then runs three steps: InsertTempTableDataByFilter
 * aggregates send, receive and expense records into a raw table; GetSelectData turns that into
 * display rows plus subtotal and total rows; a final select-into adds the sequence column, and
 * UpdateTempTableData blanks repeated grouping fields. Every stage branches on
 * FilterCondition.GroupBy and IsShowDetailExpense. FRowType and FGroupBySumType tell data,
 * subtotal and total rows apart, and the summary filter, the total queries and the blanking
 * updates all depend on them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 材料费用分配结果明细报表实现
    /// </summary>
    [Description("材料费用分配结果明细报表实现")]
    public class MaterialAllocResultRpt : ExpenseAllocResultRptBase
    {
        #region 报表列头 及 报表主体列
        /// <summary>
        /// 是否显示原始单据类型
        /// </summary>
        protected bool IsShowFBillType = false;

        /// <summary>
        /// 工单临时表名
        /// </summary>
        protected string ProOrderTMP = string.Empty;

        /// <summary>
        /// 动态添加多个字段处理
        /// </summary>
        public override void GenerateDecimalControlField()
        {
            // Each entry pairs a value column with the column that holds its decimal places. This
            // class fills all three digit columns itself: FAMOUNTDIGITS with the amount precision
            // in InsertDataInToTemp, and FQTYDIGITS with the unit precision and FPRICEDIGITS with
            // the price precision in GetSelectData. Renaming either side of a pair here means
            // renaming the matching SQL alias too.
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            decimalControlFieldList.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FAMOUNT",//需要控制精度的字段
                DecimalControlFieldName = "FAMOUNTDIGITS"//精度引用字段
            });

            decimalControlFieldList.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FQTY",//需要控制精度的字段
                DecimalControlFieldName = "FQTYDIGITS"//精度引用字段
            });

            decimalControlFieldList.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FPRICE",//需要控制精度的字段
                DecimalControlFieldName = "FPRICEDIGITS"//精度引用字段
            });

            // The new list is assigned, not merged, so any decimal-control entries already on
            // ReportProperty are replaced by these three pairs.
            this.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }

        /// <summary>
        /// 添加需要拆分的表
        /// </summary>
        /// <returns></returns>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            // Starts from the base class list and adds the send, receive, receive-expense and
            // in/out-stock sequence tables. InsertTempTableDataByFilter reads these same names
            // through GetTable when it builds the raw query.
            List<Tuple<string, bool?>> listTables = base.AddNeedSplitTable();
            listTables.Add(new Tuple<string, bool?>("T_CB_COSTALLORESULTSEND", null));
            listTables.Add(new Tuple<string, bool?>("T_CB_COSTALLORESULTREC", null));
            listTables.Add(new Tuple<string, bool?>("T_CB_COSTALLORESULTRECEXP", null));
            listTables.Add(new Tuple<string, bool?>("T_HS_OUTINSTOCKSEQ", null));
            return listTables;
        }
        #endregion

        #region 数据初始化
        /// <summary>
        /// 过滤参数解析
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="condition"></param>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            // 重设
            this.ProOrderTMP = string.Empty;

            ExpenseAllocResultConditon filterCondtion = condition as ExpenseAllocResultConditon;
            // The cast gives null for any other condition type. That case, like a missing custom
            // filter, returns before the base parse runs. ProOrderTMP then stays empty from the
            // reset above, so InsertTempTableDataByFilter adds no production-order join or
            // condition.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null || filterCondtion == null)
            {
                return;
            }

            // The base parse runs before the custom fields below are read. Because of the early
            // return above, it is skipped entirely when the custom filter or the condition is
            // missing.
            base.ConvertCustomFilterToCondition(filter, filterCondtion);
            //解析自定义字段
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;

            // These values drive most later branching. IsShowDetailExpense chooses between one row
            // per expense item and collapsed rows. The StartMat and EndMat numbers become a
            // parameterised material-number range in GetSelectData. A MaterType id above zero
            // becomes a category condition there.
            filterCondtion.IsShowDetailExpense = customFilter.GetValue<bool>("ISSHOWDETAIL");//是否按费用项目分述
            FilterCondition.BillTypes = customFilter.GetValue<string>("BILLTYPES");//单据类型
            filterCondtion.StartMat = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTMASTERID"));//起始物料
            filterCondtion.EndMat = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDMASTERID"));//截止物料
            filterCondtion.MaterType = new NumberNameId(customFilter.GetValue<DynamicObject>("MATERTYPEID"));//物料类别

            this.FilterCondition = filterCondtion;
            // True only when the caller's column list contains FSourceBillTypeName. GetSelectData
            // then adds the order-type and bill-type joins that look up that name; otherwise it
            // writes a blank into the column so the positional insert keeps its shape.
            this.IsShowFBillType = filter.FilterParameter.ColumnInfo.Where(it => it.Key == "FSourceBillTypeName").ToList().Count > 0;

            // 工单
            var proOrderEntitys = customFilter.GetValue<DynamicObjectCollection>("ProorderEntity");
            // The order table is built only when order rows were entered and the request carries
            // no OpenParameter custom parameter. Otherwise ProOrderTMP keeps the empty value from
            // the reset, and the report is not limited by order.
            if (proOrderEntitys != null && proOrderEntitys.Count > 0
                && !filter.CustomParams.ContainsKey("OpenParameter"))
            {
                // 生成工单临时表
                this.ProOrderTMP = AppServiceContext.DBService.CreateTemporaryTableName(this.Context, 1)[0];
                DBUtils.Execute(this.Context,
                    string.Format("CREATE TABLE {0}{1}", this.ProOrderTMP, "(FPROORDERNO    NVARCHAR(255)    NOT NULL    DEFAULT ' ',FPROORDERSEQ    INT     NOT NULL    DEFAULT 0)"));

                // The in-memory table carries the temp table's name and its two column names, so
                // the bulk insert below can load it into the table just created.
                var tableTmp = new DataTable(this.ProOrderTMP);
                tableTmp.Columns.Add(new DataColumn("FPROORDERNO", typeof(string)));
                tableTmp.Columns.Add(new DataColumn("FPROORDERSEQ", typeof(int)));
                // Records the keys already added, so each order and line pair is loaded once.
                var tempRow = new Dictionary<string, string>();
                foreach (var itemRow in proOrderEntitys)
                {
                    // Rows with a null or blank order number are skipped, so an entry holding only
                    // a line number never reaches the table.
                    if (itemRow.GetValue<string>("PROORDERNO") != null
                        && !string.IsNullOrWhiteSpace(itemRow.GetValue<string>("PROORDERNO")))
                    {
                        // 工单号
                        var proOrderNo = itemRow.GetValue<string>("PROORDERNO");
                        var proOrderSeq = itemRow.GetValue<int>("PROORDERSEQ");
                        var keyRow = string.Concat(proOrderNo.ToUpperInvariant(), "_ _ _", proOrderSeq);
                        if (!tempRow.ContainsKey(keyRow))
                        {
                            var newRow = tableTmp.NewRow();
                            newRow["FPROORDERNO"] = proOrderNo;
                            newRow["FPROORDERSEQ"] = proOrderSeq;
                            tableTmp.Rows.Add(newRow);
                            tempRow.Add(keyRow, keyRow);
                        }
                    }
                }

                // Loads the collected rows in one bulk insert when there is at least one.
                if (tableTmp.Rows != null && tableTmp.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(this.Context, tableTmp);
                }
                else
                {
                    // When every entry was blank, the name is cleared. The later query then skips
                    // both the order joins and the order condition, rather than joining an empty
                    // table whose condition would reject every row.
                    this.ProOrderTMP = string.Empty;
                }
            }
        }

        /// <summary>
        /// 获取简单汇总字段信息
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Restricts the platform's own summing to data rows, so the subtotal and total rows
            // this class inserts are not counted twice. For example, data rows of 30 and 20 plus
            // their subtotal of 50 sum to 50, not 100.
            filter.SumFilter = string.Format(" FRowType = {0} ", (int)RptRowType.Data);

            // With one row per expense item, a record's quantity is repeated on each of its
            // expense-item rows after the join in InsertTempTableDataByFilter. Only the amount is
            // summed, and quantity and price get no platform summary.
            if (this.FilterCondition.IsShowDetailExpense)
            {
                // 数量不汇总，用自算汇总
                return new List<SummaryField>()
                {
                    new SummaryField("FAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.EMPTY),
                    new SummaryField("FPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.EMPTY)
                };
            }
            else
            {
                // Collapsed rows carry each quantity once, so quantity is summed too. Price is
                // never summed here because GetSummaryColumsSQL derives it from the two sums.
                return new List<SummaryField>()
                {
                    new SummaryField("FAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPRICE", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.EMPTY)
                };
            }
        }

        /// <summary>
        /// 自算列
        /// </summary>
        /// <param name="summaryFields"></param>
        /// <returns></returns>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            StringBuilder strSql = new StringBuilder();
            // Builds the price column that the summary query computes itself; the fragment is
            // appended after the base columns.
            if (this.FilterCondition.IsShowDetailExpense)
            {
                // 不汇总数量和单价 
                strSql.Append(" , 0 as FPRICE , 0 as FQty ");
            }
            else
            {
                // Weighted price of a summary group: total amount over total quantity, rounded to
                // the largest FPRICEDIGITS in the group, and 0 when the quantity sum is 0. For
                // example, amounts 100 and 50 over quantities 3 and 3 give 150/6 = 25.
                strSql.Append(" ,case Sum(FQty) when 0 then 0 else Round(Sum(FAMOUNT)/Sum(FQty),MAX(FPRICEDIGITS)) end as FPRICE   ");
            }

            // The base columns come first, which is why both fragments above start with a comma.
            return base.GetSummaryColumsSQL(summaryFields) + strSql.ToString();
        }
        #endregion

        #region 取数&整理数据
        /// <summary>
        /// 取数并插入报表临时表
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="strTable"></param>
        protected override void InsertDataInToTemp(IRptParams filter, string strTable)
        {
            // 执行SQL集合
            List<string> sqls = new List<string>();

            // 报价精度
            int priceDecimal = 2; // 单位不是必录项，因此默认2位小数
            // The returned value is the amount precision, written into every report row as the
            // constant FAMOUNTDIGITS column. The out argument overwrites priceDecimal with the
            // precision the helper supplies for the filter's currency.
            int curDecimal = CommonFunction.GetCurrencyDecimal(this.Context, this.FilterCondition.CurrencyId, out priceDecimal);
            int rePriceDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            // A report parameter FPRICEDIGITS of 0 or more overrides the looked-up price
            // precision; a negative value keeps it. For example, 4 makes subtotal and total prices
            // round to 4 places and sets FPriceDIGITS to 4 on every row, while -1 leaves the
            // currency value in place.
            if (rePriceDigits >= 0)
            {
                priceDecimal = rePriceDigits;
            }
            StringBuilder strSql = new StringBuilder();

            // 原始数据临时表
            var tempTable = CommonFunction.GetTempTableName(this.Context);  //创建临时表

            // Two work tables are used. tempTable holds the raw aggregated allocation rows, and
            // tempTableForTrans holds the display rows with their subtotals and totals. Both are
            // dropped at the end of this method, after the final select has read them.
            var tempTableForTrans = CommonFunction.GetTempTableName(this.Context);// 用于计算的临时表

            // The order of these two calls is required. The raw table must be filled before
            // GetSelectData reads it, and GetSelectData creates and fills tempTableForTrans
            // itself, so the select-into below can read that table only after both calls.
            this.InsertTempTableDataByFilter(tempTable); // 取原始数据保存到临时表
            this.GetSelectData(tempTable, tempTableForTrans, priceDecimal); // 取报表数据并保存到tempTableForTrans表

            StringBuilder strOrderBy = new StringBuilder();
            StringBuilder selectField = new StringBuilder();
            StringBuilder groupBy = new StringBuilder();

            // 根据过滤条件进行分组
            if (this.FilterCondition.GroupBy == 0)
            {
                // GroupBy 0 aggregates once more in the final select, summing amount and quantity
                // over all rows that share the listed keys. Display-table columns not listed here,
                // such as product, bill and organisation fields, are not carried into the report
                // table in this layout.
                selectField.AppendFormat(" a.FRowType,a.FTotalType,a.FGroupBySumType,a.FRecCostCenterID,sum(a.FAmount) as FAmount", ""); // 行类型，合计类型，小计类型
                // 明细控制 费用项目
                selectField.AppendFormat(" ,a.FRecCostCenterNumber,a.FRecCostCenterName,a.FMATERIALID,a.FMaterialNumber,a.FMaterialName,a.FMaterialSPECIFICATION,a.FLotNum,a.FBOMNum,a.FAUXPROPID,a.FAuxPropertyName,a.FSTOCKLOCID,a.FStockLocName", "");
                // Price is recomputed from the regrouped sums at 10 places, with 0 for a zero
                // quantity. The decimal-control pairing of FPRICE with FPriceDIGITS governs how
                // many places are shown.
                selectField.AppendFormat(" ,sum(a.FQty) as FQty,case when sum(a.FQty)=0 then 0 else round(sum(a.FAmount)/sum(a.FQty),10) end as FPrice,a.FUnitName,a.FPriceDIGITS,a.FQTYDIGITS", "");
                selectField.AppendFormat(" ,a.FCostItemId,a.FCOSTITEMID_FNUMBER,a.FCOSTITEMID_FNAME,a.FCategoryID", "");
                // Expense-item columns are selected, and grouped further down, only when rows are
                // kept per expense item. Otherwise the report table for this layout has no expense
                // columns.
                if (FilterCondition.IsShowDetailExpense)
                {
                    selectField.AppendFormat(" ,a.FEXPENSEITEMID,a.FExpNumber,a.FExpName", "");
                }

                // 控制新SEQ
                strOrderBy.AppendFormat(" a.FTotalType,a.FRecCostCenterNumber,a.FMATERIALID desc,a.FMaterialNumber,a.FLotNum desc,a.FBOMNum desc,a.FAuxPropertyName desc,a.FRowType", "");
                // 这个分组逻辑有点缺陷， 汇总表的明细行没有按费用分组，因此，用费用分组无法区分明细和汇总行
                groupBy.AppendFormat(" group by a.FRowType,a.FTotalType,a.FGroupBySumType,a.FRecCostCenterID,a.FRecCostCenterNumber,a.FRecCostCenterName,a.FMATERIALID,a.FMaterialNumber,a.FMaterialName,a.FMaterialSPECIFICATION,a.FLotNum,a.FBOMNum,a.FAUXPROPID,a.FAuxPropertyName,a.FSTOCKLOCID,a.FStockLocName", "");
                // Every non-aggregated column in selectField must also appear in this group-by,
                // including the expense-item columns added under the same condition just below.
                groupBy.AppendFormat(" ,a.FUnitName,a.FPriceDIGITS,a.FQTYDIGITS,a.FCostItemId,a.FCOSTITEMID_FNUMBER,a.FCOSTITEMID_FNAME,a.FCategoryID", "");

                if (FilterCondition.IsShowDetailExpense)
                {
                    groupBy.AppendFormat(",a.FEXPENSEITEMID,a.FExpNumber,a.FExpName", "");
                }
            }
            else
            {
                // 分组，为保持与正式版字段一致，增加多个统一字段填充
                selectField.AppendFormat(" a.* ", "");
                // Other layouts copy every display column unchanged and only choose the row order.
                // GroupBy 2 and -1 share the production-order ordering: rows sort by cost center,
                // order type, number and line first, and by the row-kind columns within them.
                if (this.FilterCondition.GroupBy == 2 || this.FilterCondition.GroupBy == -1)
                {//按工单分组时，工单相同的列
                    strOrderBy.AppendLine(" a.FTotalType,a.FRecCostCenterNumber,a.FPROORDERTYPE,a.FPROORDERNO,a.FPROORDERSEQ,a.FGroupBySumType,a.FProductNumber,a.FBillTypeName, ");
                    strOrderBy.AppendLine(" a.FBILLNO,a.FBILLSEQ,a.FMATERIALID desc,a.FMaterialNumber,a.FRowType ");
                }

                // GroupBy 3 sorts by category, then by material descending with lot, BOM and
                // auxiliary property. The two variants differ only in whether FRowType or
                // FGroupBySumType is compared first.
                if (this.FilterCondition.GroupBy == 3 && this.FilterCondition.IsShowDetailExpense)
                {
                    strOrderBy.AppendLine(" a.FTotalType,a.FCategoryID ,a.FMATERIALID desc,a.FMaterialNumber desc,a.FLotNum desc,a.FBOMNum desc,a.FAuxPropertyName desc,a.FRowType, a.FGroupBySumType ");
                }
                else if (this.FilterCondition.GroupBy == 3)
                {
                    strOrderBy.AppendLine(" a.FTotalType,a.FCategoryID ,a.FMATERIALID desc,a.FMaterialNumber desc,a.FLotNum desc,a.FBOMNum desc,a.FAuxPropertyName desc,a.FGroupBySumType,a.FRowType ");
                }
                // GroupBy 1 sorts by source bill type, number and line first, then material, with
                // cost center and production-order fields after them.
                if (this.FilterCondition.GroupBy == 1)
                {// 按单据分类
                    strOrderBy.AppendLine(" a.FTotalType,a.FBillTypeName,a.FBILLNO,a.FBILLSEQ,a.FGroupBySumType,a.FMATERIALID desc,a.FMaterialNumber ");
                    strOrderBy.AppendLine(" ,a.FRecCostCenterNumber,a.FPROORDERTYPE,a.FPROORDERNO,a.FPROORDERSEQ,a.FProductNumber,a.FRowType ");
                }
            }

            // The cost item number is appended after whichever list a branch built, followed by
            // the expense number when rows are kept per expense item. This keeps expense lines of
            // one group in a stable order.
            strOrderBy.AppendFormat(",a.FCOSTITEMID_FNUMBER ", "");
            if (this.FilterCondition.IsShowDetailExpense)
            {
                strOrderBy.AppendFormat(",a.FExpNumber", "");
            }

            // The base KSQL_SEQ template receives the order list, so the ordering built above sets
            // the row sequence of the report table. The amount precision is written as a constant
            // FAMOUNTDIGITS column next to the selected fields.
            strSql.AppendFormat(" select {0},{1},{2} AS FAMOUNTDIGITS ",
                string.Format(KSQL_SEQ, strOrderBy.ToString()), selectField.ToString(), curDecimal);
            // Select-into creates strTable from the result, so its columns are exactly the ones
            // selected. In particular, GroupBy 0 yields a narrower table than the a.* layouts.
            strSql.AppendFormat(" into {0}", strTable);  // 得到物理表
            strSql.AppendFormat(" from {0} a {1}", tempTableForTrans, groupBy.ToString());
            // The blanking updates are queued after this statement because they modify strTable,
            // which exists only once the select-into has run in the same batch.
            sqls.Add(strSql.ToString());
            strSql.Clear();

            // 更新数据
            sqls.AddRange(this.UpdateTempTableData(strTable));

            // 执行sql
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqls, 100);
            strSql.Clear();

            // 处理完数据后就可以删除临时表
            CommonFunction.DropTempTable(this.Context, tempTable, true);
            // Both work tables are dropped only after the batch has executed, since the
            // select-into reads tempTableForTrans.
            CommonFunction.DropTempTable(this.Context, tempTableForTrans, true);
        }

        /// <summary>
        /// 组织明细报表的列头
        /// </summary>
        protected override ReportHeader CreateHeaderByDetail()
        {
            // Column list for the detail layout; each key is a column name of the report table.
            // The expense columns are added only when rows are kept per expense item, matching
            // when InsertDataInToTemp selects and groups them.
            ReportHeader header = new ReportHeader();

            header.AddChild("FRecCostCenterNumber", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.FINA), LCID)); //成本中心编码
            header.AddChild("FRecCostCenterName", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.FINA), LCID)); //成本中心名称
            header.AddChild("FPROORDERTYPEName", new LocaleValue(ResManager.LoadKDString("业务类型", "003215000011616", SubSystemType.FINA), LCID));
            header.AddChild("FSourceBillTypeName", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046", SubSystemType.FINA), LCID));
            header.AddChild("FPROORDERNO", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", SubSystemType.FINA), LCID));
            header.AddChild("FPROORDERSEQ", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", SubSystemType.FINA), LCID));
            header.AddChild("FProductNumber", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FINA), LCID));
            header.AddChild("FProductName", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FINA), LCID));
            header.AddChild("FProductSPECIFICATION", new LocaleValue(ResManager.LoadKDString("产品规格型号", "003215000009728", SubSystemType.FINA), LCID));
            header.AddChild("FCategoryID", new LocaleValue(ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FINA), LCID));
            header.AddChild("FBillTypeName", new LocaleValue(ResManager.LoadKDString("来源单据类型", "003215000024459", SubSystemType.FINA), LCID)); //原始单据类型
            header.AddChild("FBillNo", new LocaleValue(ResManager.LoadKDString("来源单据编号", "003215000024458", SubSystemType.FINA), LCID)); //原始单据号
            header.AddChild("FBillSeq", new LocaleValue(ResManager.LoadKDString("来源单据行号", "003215000024460", SubSystemType.FINA), LCID)); //原始单据行号
            // Within this method, the bill date and the quantity, price and amount columns below
            // are the only ones declared with an explicit storage type.
            header.AddChild("FBillDate", new LocaleValue(ResManager.LoadKDString("单据日期", "003215000009783", SubSystemType.FINA), LCID), SqlStorageType.SqlDatetime, true); //单据日期
            header.AddChild("FMaterialNumber", new LocaleValue(ResManager.LoadKDString("物料编码", "003215000009076", SubSystemType.FINA), LCID)); //物料代码
            header.AddChild("FMaterialName", new LocaleValue(ResManager.LoadKDString("物料名称", "003215000009079", SubSystemType.FINA), LCID)); //物料名称
            header.AddChild("FMaterialSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FINA), LCID)); //规格型号
            header.AddChild("FLotNum", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FINA), LCID)); //批号
            header.AddChild("FBOMNum", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497", SubSystemType.FINA), LCID)); //BOM版本
            header.AddChild("FAuxPropertyName", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FINA), LCID)); //辅助属性
            header.AddChild("FStockName", new LocaleValue(ResManager.LoadKDString("仓库", "003215000009067", SubSystemType.FINA), LCID)); //仓库
            header.AddChild("FStockLocName", new LocaleValue(ResManager.LoadKDString("仓位", "003215000009070", SubSystemType.FINA), LCID)); //仓位
            header.AddChild("FUnitName", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FINA), LCID)); //基本单位
            header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.FINA), LCID)); //成本项目编码
            header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.FINA), LCID));
            // The expense-item columns sit right after the cost item, so switching detail off
            // removes them without shifting the order of the others.
            if (FilterCondition.IsShowDetailExpense)
            {
                header.AddChild("FExpNumber", new LocaleValue(ResManager.LoadKDString("子项费用项目编码", "003215000010895", SubSystemType.FINA))); //费用项目编码
                header.AddChild("FExpName", new LocaleValue(ResManager.LoadKDString("子项费用项目名称", "003215000010896", SubSystemType.FINA))); //费用项目名称
            }
            header.AddChild("FQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //数量
            header.AddChild("FPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003215000009106", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //单价
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //金额
            header.AddChild("FSendOrgName", new LocaleValue(ResManager.LoadKDString("来源组织", "003215000009729", SubSystemType.FINA), LCID)); //来源组织
            header.AddChild("FRecOrgName", new LocaleValue(ResManager.LoadKDString("承担组织", "003215000009730", SubSystemType.FINA), LCID)); //承担组织

            return header;
        }

        /// <summary>
        /// 按成本中心分组的头
        /// </summary>
        /// <returns></returns>
        protected override ReportHeader CreateHeaderByCostCenterGroup()
        {
            // Cost-center layout: it has no bill, production-order, product, stock or organisation
            // columns, which fits the GroupBy 0 final select that carries none of the bill,
            // product or organisation fields.
            ReportHeader header = new ReportHeader();

            header.AddChild("FRecCostCenterNumber", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.FINA), LCID)); //成本中心编码
            header.AddChild("FRecCostCenterName", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.FINA), LCID)); //成本中心名称
            header.AddChild("FMaterialNumber", new LocaleValue(ResManager.LoadKDString("物料编码", "003215000009076", SubSystemType.FINA), LCID)); //物料代码
            header.AddChild("FMaterialName", new LocaleValue(ResManager.LoadKDString("物料名称", "003215000009079", SubSystemType.FINA), LCID)); //物料名称
            header.AddChild("FMaterialSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FINA), LCID)); //规格型号
            header.AddChild("FCategoryID", new LocaleValue(ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FINA), LCID));
            header.AddChild("FLotNum", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FINA), LCID)); //批号
            header.AddChild("FBOMNum", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497", SubSystemType.FINA), LCID)); //BOM版本
            header.AddChild("FAuxPropertyName", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FINA), LCID)); //辅助属性
            header.AddChild("FUnitName", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FINA), LCID)); //基本单位
            header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.FINA), LCID)); //成本项目编码
            header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.FINA), LCID));
            if (FilterCondition.IsShowDetailExpense)
            {
                header.AddChild("FExpNumber", new LocaleValue(ResManager.LoadKDString("子项费用项目编码", "003215000010895", SubSystemType.FINA))); //费用项目编码
                header.AddChild("FExpName", new LocaleValue(ResManager.LoadKDString("子项费用项目名称", "003215000010896", SubSystemType.FINA))); //费用项目名称
            }
            header.AddChild("FQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //数量
            header.AddChild("FPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003215000009106", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //单价
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //金额

            return header;
        }

        /// <summary>
        /// 按物料类别分组的表头
        /// </summary>
        /// <returns></returns>
        protected override ReportHeader CreateHeaderByCategoryGroup()
        {
            // The category layout starts with the category column. UpdateTempTableData blanks that
            // column on data rows, and on subtotal rows in the per-expense case, so it remains on
            // the total rows.
            ReportHeader header = new ReportHeader();
            header.AddChild("FCategoryID", new LocaleValue(ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FINA), LCID));
            header.AddChild("FMaterialNumber", new LocaleValue(ResManager.LoadKDString("物料编码", "003215000009076", SubSystemType.FINA), LCID)); //物料代码
            header.AddChild("FMaterialName", new LocaleValue(ResManager.LoadKDString("物料名称", "003215000009079", SubSystemType.FINA), LCID)); //物料名称
            header.AddChild("FMaterialSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FINA), LCID)); //规格型号
            header.AddChild("FLotNum", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FINA), LCID)); //批号
            header.AddChild("FBOMNum", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497", SubSystemType.FINA), LCID)); //BOM版本
            header.AddChild("FAuxPropertyName", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FINA), LCID)); //辅助属性
            header.AddChild("FUnitName", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FINA), LCID)); //基本单位
            header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.FINA), LCID)); //成本项目编码
            header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.FINA), LCID));
            if (FilterCondition.IsShowDetailExpense)
            {
                header.AddChild("FExpNumber", new LocaleValue(ResManager.LoadKDString("子项费用项目编码", "003215000010895", SubSystemType.FINA))); //费用项目编码
                header.AddChild("FExpName", new LocaleValue(ResManager.LoadKDString("子项费用项目名称", "003215000010896", SubSystemType.FINA))); //费用项目名称
            }
            header.AddChild("FQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //数量
            header.AddChild("FPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003215000009106", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //单价
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //金额

            return header;
        }

        /// <summary>
        /// 按原始单据分组
        /// </summary>
        /// <returns></returns>
        protected override ReportHeader CreateHeaderBySrcBillGroup()
        {
            // Source-bill layout. For GroupBy 1, SetColumnIndex repeats this order key by key,
            // with the generated auxiliary-property columns handled right after FAuxPropertyName.
            ReportHeader header = new ReportHeader();

            header.AddChild("FBillTypeName", new LocaleValue(ResManager.LoadKDString("来源单据类型", "003215000024459", SubSystemType.FINA), LCID)); //原始单据类型
            header.AddChild("FBillNo", new LocaleValue(ResManager.LoadKDString("来源单据编号", "003215000024458", SubSystemType.FINA), LCID)); //原始单据号
            header.AddChild("FBillSeq", new LocaleValue(ResManager.LoadKDString("来源单据行号", "003215000024460", SubSystemType.FINA), LCID)); //原始单据行号
            header.AddChild("FBillDate", new LocaleValue(ResManager.LoadKDString("单据日期", "003215000009783", SubSystemType.FINA), LCID), SqlStorageType.SqlDatetime, true); //单据日期
            header.AddChild("FMaterialNumber", new LocaleValue(ResManager.LoadKDString("物料编码", "003215000009076", SubSystemType.FINA), LCID)); //物料代码
            header.AddChild("FMaterialName", new LocaleValue(ResManager.LoadKDString("物料名称", "003215000009079", SubSystemType.FINA), LCID)); //物料名称
            header.AddChild("FMaterialSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FINA), LCID)); //规格型号
            header.AddChild("FCategoryID", new LocaleValue(ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FINA), LCID));
            header.AddChild("FLotNum", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FINA), LCID)); //批号
            header.AddChild("FBOMNum", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497", SubSystemType.FINA), LCID)); //BOM版本
            header.AddChild("FAuxPropertyName", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FINA), LCID)); //辅助属性
            header.AddChild("FStockName", new LocaleValue(ResManager.LoadKDString("仓库", "003215000009067", SubSystemType.FINA), LCID)); //仓库
            header.AddChild("FStockLocName", new LocaleValue(ResManager.LoadKDString("仓位", "003215000009070", SubSystemType.FINA), LCID)); //仓位
            header.AddChild("FRecCostCenterNumber", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.FINA), LCID)); //成本中心编码
            header.AddChild("FRecCostCenterName", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.FINA), LCID)); //成本中心名称
            header.AddChild("FPROORDERTYPEName", new LocaleValue(ResManager.LoadKDString("业务类型", "003215000011616", SubSystemType.FINA), LCID));
            header.AddChild("FSourceBillTypeName", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046", SubSystemType.FINA), LCID));
            header.AddChild("FPROORDERNO", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", SubSystemType.FINA), LCID));
            header.AddChild("FPROORDERSEQ", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", SubSystemType.FINA), LCID));
            header.AddChild("FProductNumber", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FINA), LCID));
            header.AddChild("FProductName", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FINA), LCID));
            header.AddChild("FProductSPECIFICATION", new LocaleValue(ResManager.LoadKDString("产品规格型号", "003215000009728", SubSystemType.FINA), LCID));
            header.AddChild("FUnitName", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FINA), LCID)); //基本单位
            header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.FINA), LCID)); //成本项目编码
            header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.FINA), LCID));
            if (FilterCondition.IsShowDetailExpense)
            {
                header.AddChild("FExpNumber", new LocaleValue(ResManager.LoadKDString("子项费用项目编码", "003215000010895", SubSystemType.FINA))); //费用项目编码
                header.AddChild("FExpName", new LocaleValue(ResManager.LoadKDString("子项费用项目名称", "003215000010896", SubSystemType.FINA))); //费用项目名称
            }
            header.AddChild("FQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //数量
            header.AddChild("FPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003215000009106", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //单价
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //金额
            header.AddChild("FSendOrgName", new LocaleValue(ResManager.LoadKDString("来源组织", "003215000009729", SubSystemType.FINA), LCID)); //来源组织
            header.AddChild("FRecOrgName", new LocaleValue(ResManager.LoadKDString("承担组织", "003215000009730", SubSystemType.FINA), LCID)); //承担组织
            return header;
        }

        /// <summary>
        /// 按工单分组的表头
        /// </summary>
        /// <returns></returns>
        protected override ReportHeader CreateHeaderByProOrderGroup()
        {
            // Production-order layout: cost center, business type and order identity come first,
            // then product, source bill, material and stock columns, followed by cost item,
            // expense, figures and organisations.
            ReportHeader header = new ReportHeader();

            header.AddChild("FRecCostCenterNumber", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.FINA), LCID));
            header.AddChild("FRecCostCenterName", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.FINA), LCID));
            header.AddChild("FPROORDERTYPEName", new LocaleValue(ResManager.LoadKDString("业务类型", "003215000011616", SubSystemType.FINA), LCID));
            header.AddChild("FSourceBillTypeName", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046", SubSystemType.FINA), LCID));
            header.AddChild("FPROORDERNO", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", SubSystemType.FINA), LCID)); //工单编码
            header.AddChild("FPROORDERSEQ", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", SubSystemType.FINA), LCID)); //工单行号
            header.AddChild("FProductNumber", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.FINA), LCID)); //产品代码
            header.AddChild("FProductName", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.FINA), LCID)); //产品名称
            header.AddChild("FProductSPECIFICATION", new LocaleValue(ResManager.LoadKDString("产品规格型号", "003215000009728", SubSystemType.FINA), LCID)); //产品规格
            header.AddChild("FBillTypeName", new LocaleValue(ResManager.LoadKDString("来源单据类型", "003215000024459", SubSystemType.FINA), LCID));
            header.AddChild("FBillNo", new LocaleValue(ResManager.LoadKDString("来源单据编号", "003215000024458", SubSystemType.FINA), LCID));
            header.AddChild("FBillSeq", new LocaleValue(ResManager.LoadKDString("来源单据行号", "003215000024460", SubSystemType.FINA), LCID));
            header.AddChild("FBillDate", new LocaleValue(ResManager.LoadKDString("单据日期", "003215000009783", SubSystemType.FINA), LCID), SqlStorageType.SqlDatetime, true);
            header.AddChild("FMaterialNumber", new LocaleValue(ResManager.LoadKDString("物料编码", "003215000009076", SubSystemType.FINA), LCID)); //物料代码
            header.AddChild("FMaterialName", new LocaleValue(ResManager.LoadKDString("物料名称", "003215000009079", SubSystemType.FINA), LCID)); //物料名称
            header.AddChild("FMaterialSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.FINA), LCID)); //规格型号
            header.AddChild("FCategoryID", new LocaleValue(ResManager.LoadKDString("存货类别", "003041000011023", SubSystemType.FINA), LCID));
            header.AddChild("FLotNum", new LocaleValue(ResManager.LoadKDString("批号", "003215000009061", SubSystemType.FINA), LCID)); //批号
            header.AddChild("FBOMNum", new LocaleValue(ResManager.LoadKDString("BOM版本", "003215000010497", SubSystemType.FINA), LCID)); //BOM版本
            header.AddChild("FAuxPropertyName", new LocaleValue(ResManager.LoadKDString("辅助属性", "003215000008992", SubSystemType.FINA), LCID)); //辅助属性
            header.AddChild("FStockName", new LocaleValue(ResManager.LoadKDString("仓库", "003215000009067", SubSystemType.FINA), LCID)); //仓库
            header.AddChild("FStockLocName", new LocaleValue(ResManager.LoadKDString("仓位", "003215000009070", SubSystemType.FINA), LCID)); //仓位
            header.AddChild("FUnitName", new LocaleValue(ResManager.LoadKDString("基本单位", "003215000009073", SubSystemType.FINA), LCID)); //基本单位
            header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.FINA), LCID)); //成本项目编码
            header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.FINA), LCID));
            if (FilterCondition.IsShowDetailExpense)
            {
                header.AddChild("FExpNumber", new LocaleValue(ResManager.LoadKDString("子项费用项目编码", "003215000010895", SubSystemType.FINA))); //费用项目编码
                header.AddChild("FExpName", new LocaleValue(ResManager.LoadKDString("子项费用项目名称", "003215000010896", SubSystemType.FINA))); //费用项目名称
            }
            header.AddChild("FQty", new LocaleValue(ResManager.LoadKDString("数量", "003215000008956", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //数量
            header.AddChild("FPRICE", new LocaleValue(ResManager.LoadKDString("单价", "003215000009106", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //单价
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.FINA), LCID), SqlStorageType.SqlDecimal, true); //金额
            header.AddChild("FSendOrgName", new LocaleValue(ResManager.LoadKDString("来源组织", "003215000009729", SubSystemType.FINA), LCID)); //来源组织
            header.AddChild("FRecOrgName", new LocaleValue(ResManager.LoadKDString("承担组织", "003215000009730", SubSystemType.FINA), LCID)); //承担组织
            return header;
        }
        #endregion

        #region 表列的调整
        /// <summary>
        /// 调整列
        /// </summary>
        protected override void SetColumnIndex(IRptParams filter)
        {
            // 调整列的显示顺序  部分类别
            if (FilterCondition.GroupBy == 1)
            {// 按原始单据分组，需要专条显示的字段
                // Only GroupBy 1 reorders columns. The calls follow the same sequence as the keys
                // in CreateHeaderBySrcBillGroup.
                List<ColumnField> columnFields = filter.FilterParameter.ColumnInfo;

                SetColomnIndexByKey(columnFields, "FBillTypeName");
                SetColomnIndexByKey(columnFields, "FBillNo");
                SetColomnIndexByKey(columnFields, "FBillSeq");
                SetColomnIndexByKey(columnFields, "FBillDate");
                SetColomnIndexByKey(columnFields, "FMaterialNumber");
                SetColomnIndexByKey(columnFields, "FMaterialName");
                SetColomnIndexByKey(columnFields, "FMaterialSPECIFICATION");
                SetColomnIndexByKey(columnFields, "FCategoryID");
                SetColomnIndexByKey(columnFields, "FLotNum");
                SetColomnIndexByKey(columnFields, "FBOMNum");
                SetColomnIndexByKey(columnFields, "FAuxPropertyName");
                // Generated auxiliary-property columns, whose keys contain $$FAUXPROPID, are
                // handled right after FAuxPropertyName, in the order they already have in the
                // column list.
                var allAuxCols = columnFields.Where(o => o.Key.Contains("$$FAUXPROPID"))
                 .ToList();
                if (allAuxCols != null && allAuxCols.Count > 0)
                {
                    foreach (var keyRow in allAuxCols)
                    {
                        SetColomnIndexByKey(columnFields, keyRow.Key);
                    }
                }
                SetColomnIndexByKey(columnFields, "FStockName");
                SetColomnIndexByKey(columnFields, "FStockLocName");
                SetColomnIndexByKey(columnFields, "FRecCostCenterNumber");
                SetColomnIndexByKey(columnFields, "FRecCostCenterName");
                SetColomnIndexByKey(columnFields, "FPROORDERTYPEName");
                SetColomnIndexByKey(columnFields, "FSourceBillTypeName");
                SetColomnIndexByKey(columnFields, "FPROORDERNO");
                SetColomnIndexByKey(columnFields, "FPROORDERSEQ");
                SetColomnIndexByKey(columnFields, "FProductNumber");
                SetColomnIndexByKey(columnFields, "FProductName");
                SetColomnIndexByKey(columnFields, "FProductSPECIFICATION");
                SetColomnIndexByKey(columnFields, "FUnitName");
                SetColomnIndexByKey(columnFields, "FCOSTITEMID_FNUMBER");
                SetColomnIndexByKey(columnFields, "FCOSTITEMID_FNAME");

                // The expense columns exist in the header only when rows are kept per expense
                // item, so they are positioned only in that case.
                if (FilterCondition.IsShowDetailExpense)
                {
                    SetColomnIndexByKey(columnFields, "FExpNumber");
                    SetColomnIndexByKey(columnFields, "FExpName");
                }
                SetColomnIndexByKey(columnFields, "FQty");
                SetColomnIndexByKey(columnFields, "FPRICE");
                SetColomnIndexByKey(columnFields, "FAMOUNT");
                SetColomnIndexByKey(columnFields, "FSendOrgName");
                SetColomnIndexByKey(columnFields, "FRecOrgName");
            }
        }
        #endregion

        #region 自定义的方法
        /// <summary>
        /// 查询原始数据并插入临时表
        /// </summary>
        /// <param name="tempTable"></param>
        private void InsertTempTableDataByFilter(string tempTable)
        {
            // GetTable resolves the names registered in AddNeedSplitTable to the actual tables
            // this query reads.
            string tableSend = GetTable("T_CB_COSTALLORESULTSEND");    // 费用发送
            string tableRec = GetTable("T_CB_COSTALLORESULTREC");   // 消耗记录
            string tableRecExp = GetTable("T_CB_COSTALLORESULTRECEXP");  // 费用消耗记录 

            string outInstockSEQ = GetTable("T_HS_OutInStockSeq");
            StringBuilder strSql = new StringBuilder();

            // 查询原始数据并插入临时表
            strSql.AppendLine(" select isnull( t2_DIM.FCOSTCENTERID,0) as FRecCostCenterID,t1.FDIMEENTRYID,t1.FBASEUNITID,Sum(t2.FQty) as FQty ");
            // The receiving cost center comes from the left-joined order dimension and falls back
            // to 0 when no dimension row exists. Quantity is summed from the receive rows, which
            // the expense join below repeats once per expense row.
            CBInternationalConst internationalConst = new CBInternationalConst();
            // The sending cost center is taken from the send record itself and is also a grouping
            // key, so sends from different cost centers stay apart.
            strSql.AppendLine(" ,t1.FCOSTCENTERID as FSendCostCenterID ");
            // MAX picks one bill date per group from the in/out-stock sequence rows, because the
            // date is not one of the grouping keys.
            strSql.AppendLine(" ,t1.FSRCBIILLTYPEID,t1.FBILLNO,t1.FBillSeq,MAX(SEQ.FBILLDATE) as FBILLDATE ");
            // A missing order dimension gives a blank type and number, product 0 and a null line.
            // An order line of 0 turns into the text '0', which UpdateTempTableData blanks for the
            // grouped layouts.
            strSql.AppendLine(" ,ISNULL(t2_Dim.FPROORDERTYPE,' ') AS FPROORDERTYPE ,ISNULL(t2_Dim.FPRODUCTNO,' ') as FPROORDERNO,To_Char(t2_Dim.FBILLSeq) as FPROORDERSEQ,ISNULL(t2_Dim.FPRODUCTID,0) AS FPRODUCTID ");
            // 工单类型列的值在这里根据工单类型来取的
            strSql.AppendFormat(" ,(case when t2_Dim.FPROORDERTYPE='{0}' then N'{1}' ", ProOrderType.FMO, internationalConst.Producted_Comm);// 通用工单
            // Each known order-type code maps to a localized business-type name; the labels come
            // from CBInternationalConst or from resources. Any other code, including a missing
            // dimension, falls to the ELSE label.
            strSql.AppendFormat("        when t2_Dim.FPROORDERTYPE='{0}' then N'{1}' ", ProOrderType.FMO_PRD_PPBOM, internationalConst.Producted_Sim);// 简单生产
            strSql.AppendFormat("        when t2_Dim.FPROORDERTYPE='{0}' then N'{1}' ", ProOrderType.MTO, internationalConst.Producted_WW);// 委外生产
            strSql.AppendFormat("        when t2_Dim.FPROORDERTYPE='{0}' then N'{1}' ", ProOrderType.REM, internationalConst.Producted_Rem);// 重工类型
            strSql.AppendFormat("        when t2_Dim.FPROORDERTYPE='{0}' then N'{1}' ", ProOrderType.SaleOut, ResManager.LoadKDString("费用追踪至出库单", "003215000011617", SubSystemType.FINA));// 出库单追踪
            strSql.AppendFormat("        when t2_Dim.FPROORDERTYPE='{0}' then N'{1}' ", ProOrderType.SaleReturn, ResManager.LoadKDString("费用追踪至退货单", "003215000011618", SubSystemType.FINA));// 退货单追踪
            strSql.AppendFormat("else N'{0}' end) AS FPROORDERTYPEName", ResManager.LoadKDString("费用追踪至产品", "003215000011619", SubSystemType.FINA));// 非工单为分摊对象
            strSql.AppendLine(" ,t2_Exp.FCostItemId ");
            // Amount comes from the expense rows. Because FEXPENSEITEMID is a grouping key, each
            // send yields one row per cost item and expense item, each carrying the full summed
            // quantity.
            strSql.AppendLine(" ,t2_Exp.FEXPENSEITEMID,SUM(t2_Exp.FAMOUNT) as FAMOUNT ");
            strSql.AppendFormat(" into {0} ", tempTable);
            strSql.AppendFormat(" from {0} t1", tableSend);
            // The inner joins keep only receive rows linked to a send record that also have
            // expense rows, an out-accounting header, an in/out-stock sequence entry and a
            // calculation dimension. Any missing link drops the row.
            strSql.AppendFormat(" INNER JOIN {0} t2 on t2.FSENDID = t1.FSENDID", tableRec);
            // The order dimension is a left join, so receipts without a production-order dimension
            // stay in the result with the fallback values above.
            strSql.AppendFormat(" LEFT JOIN {0} t2_Dim on t2_Dim.FProductDimeId = t2.FProductDimeId", "T_CB_PROORDERDIME");

            if (!string.IsNullOrWhiteSpace(this.ProOrderTMP))
            {
                strSql.AppendFormat(" left join {0} tm1 on tm1.FPROORDERNO=t2_Dim.FPRODUCTNO and tm1.FPROORDERSEQ=0", this.ProOrderTMP);
                strSql.AppendFormat(" left join {0} tm2 on tm2.FPROORDERNO=t2_Dim.FPRODUCTNO and tm2.FPROORDERSEQ>0 and tm2.FPROORDERSEQ=t2_Dim.FBILLSeq", this.ProOrderTMP);
            }
            strSql.AppendFormat(" INNER JOIN {0} t2_Exp on t2_Exp.FRECID = t2.FRECID", tableRecExp);
            strSql.AppendLine(" INNER JOIN T_HS_OUTACCTG ACCTG ON ACCTG.FID = t1.FOUTACCTGID");
            strSql.AppendFormat(" INNER JOIN {0} SEQ ON SEQ.FENTRYID = T1.FOUTINSTOCKID ", outInstockSEQ);
            strSql.AppendLine(" INNER JOIN T_HS_CALDIMENSIONS DIM ON DIM.FDIMENSIONID = ACCTG.FDIMENSIONID");
            
            // 关联显示字段
            strSql.AppendLine(" LEFT JOIN T_CB_COSTCENTER cc01 ON cc01.FCOSTCENTERID = t1.FCOSTCENTERID");
            strSql.AppendLine(" LEFT JOIN T_CB_COSTCENTER cc02 ON cc02.FCOSTCENTERID = t2_Dim.FCOSTCENTERID");
            strSql.AppendLine(" LEFT JOIN T_HS_COSTITEM cost ON cost.FCostItemId = t2_Exp.FCostItemId");
            strSql.AppendLine(" LEFT JOIN T_BD_EXPENSE ex ON ex.FEXPID = t2_Exp.FEXPENSEITEMID");
            strSql.AppendLine(" LEFT JOIN T_BD_MATERIAL mat ON mat.FMATERIALID = t2_Dim.FPRODUCTID");
            // The conditions from GetFilterSql are appended after WHERE 1=1; those built in this
            // class refer to t1, the send table.
            strSql.AppendFormat(" WHERE 1=1 {0} ", this.GetFilterSql());

            if (!string.IsNullOrWhiteSpace(this.ProOrderTMP))
            {
                // A row survives only if at least one of the two order joins found a match, which
                // turns the left joins into the order filter.
                strSql.AppendFormat(" and (tm1.FPROORDERNO is not null or tm2.FPROORDERNO is not null)", "");
            }

            // Grouping uses the raw dimension cost center, so all rows without a dimension fall
            // into one group with receiving cost center 0.
            strSql.AppendLine(" GROUP BY t2_DIM.FCOSTCENTERID,t1.FBASEUNITID,t1.FDIMEENTRYID ");  // 成本中心和实体库存
            strSql.AppendLine(" ,t1.FCOSTCENTERID,t1.FSRCBIILLTYPEID,t1.FBILLNO,t1.FBillSeq ");   // 发送方成本中心和来源单据
            strSql.AppendLine(" ,t2_Dim.FPROORDERTYPE,t2_Dim.FPRODUCTNO,t2_Dim.FBILLSeq,t2_Dim.FPRODUCTID ");   // 费用分摊类型，工单编码，工单行号,分摊产品
            strSql.AppendLine(" ,t2_Exp.FCostItemId ");// 成本项目
            strSql.AppendLine(" ,t2_Exp.FEXPENSEITEMID ");// 费用项目

            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString());
            // Table statistics are refreshed right after the insert, before GetSelectData reads
            // the raw table.
            CommonFunction.GetAnalyzeTableStat(this.Context, tempTable);

            // 处理完数据后就可以删除工单临时表
            if (!string.IsNullOrWhiteSpace(this.ProOrderTMP))
            {
                // The order list is not needed once the raw table is filled, so it is dropped here
                // rather than in InsertDataInToTemp.
                CommonFunction.DropTempTable(this.Context, this.ProOrderTMP, true);
            }
        }

        /// <summary>
        /// 查询数据显示
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="tempTableForTrans">车间临时表名</param>
        private void GetSelectData(string tempTable, string tempTableForTrans, int priceDecimal)
        {
            // 创建最终数据显示表
            CreateTransTable(tempTableForTrans);

            StringBuilder strSql = new StringBuilder();

            // CreateTransTable has just created this table. The insert names no columns, so the
            // select below must produce its columns in the table's declared order.
            strSql.AppendFormat(" insert /*+append*/ into {0} ",tempTableForTrans);

            // 库存计料显示过滤
            if (!Kingdee.BOS.Util.StringUtils.IsEmpty(FilterString))
            {
                // When a FilterString is present, the whole select is wrapped as derived table T.
                // The condition can then use output column names such as FMaterialNumber instead
                // of the source aliases.
                strSql.AppendFormat(" select * from (");
            }

            // 获取select数据
            strSql.AppendFormat(" select {0} as FRowType,{1} as FTotalType,{2} as FGroupBySumType,t1.FRecCostCenterID,t1.FAmount ", (int)RptRowType.Data, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Normal);
            // 明细控制 成本中心
            strSql.AppendLine(" ,cc02.FNUMBER as FRecCostCenterNumber,cc02l.FNAME as FRecCostCenterName ");
            // The material and its display data come from the stock dimension entry, not from the
            // order product, which appears further down as FPRODUCTID.
            strSql.AppendLine(" ,stockDim.FMATERIALID,mat02.FNUMBER as FMaterialNumber,mat02l.FNAME as FMaterialName,mat02l.FSPECIFICATION as FMaterialSPECIFICATION ");
            strSql.AppendLine(" ,lot.FNUMBER as FLotNum ");
            strSql.AppendLine(" ,bom.FNUMBER as FBOMNum ");
            // The auxiliary property and stock location names start as blank VARCHAR(255)
            // placeholders. The helpers called after the insert fill them from FAUXPROPID and
            // FSTOCKLOCID.
            strSql.AppendLine(" ,stockDim.FAUXPROPID,CONVERT(VARCHAR(255),' ') as FAuxPropertyName,stockDim.FSTOCKLOCID,CONVERT(VARCHAR(255),' ') as FStockLocName ");
            // Row price at 10 places, or 0 when the quantity is 0; for example, amount 50 over
            // quantity 4 gives 12.5.
            strSql.AppendLine(" ,t1.FQty,case when t1.FQty=0 then 0 else round(t1.FAmount/t1.FQty,10) end as FPrice ");
            // FPriceDIGITS is the same constant on every row, while FQTYDIGITS comes from the base
            // unit's precision.
            strSql.AppendFormat(" ,unitL.FName as FUnitName,{0} as FPriceDIGITS,unit.FPRECISION AS FQTYDIGITS ", priceDecimal);
            strSql.AppendLine(" ,t1.FPRODUCTID,mat.FNUMBER as FProductNumber,matl.FNAME as FProductName,matl.FSPECIFICATION as FProductSPECIFICATION ");
            strSql.AppendLine(" ,t1.FSRCBIILLTYPEID,billType_L.FName as FBillTypeName ");
            strSql.AppendLine(" ,t1.FBILLNO,t1.FBillSeq,t1.FBillDate ");
            strSql.AppendLine(" ,stockL.FName as FStockName ");
            strSql.AppendLine(" ,org01l.FNAME as FSendOrgName,org02l.FNAME as FRecOrgName ");
            strSql.AppendLine(" ,t1.FPROORDERTYPE,t1.FPROORDERTYPEName,t1.FPROORDERNO,t1.FPROORDERSEQ ");
            strSql.AppendLine(" ,t1.FCostItemId,cost.FNUMBER as FCOSTITEMID_FNUMBER,costl.FNAME as FCOSTITEMID_FNAME ");
            strSql.AppendLine(" ,t1.FEXPENSEITEMID,ex.FNUMBER as FExpNumber,exl.FNAME as FExpName ");

            // The category name is read through the mat02Base alias that the material-type join
            // below provides.
            strSql.AppendLine(" , gory_L.FNAME as FCategoryID ");
            // The source bill type name is looked up only when that column is displayed. Otherwise
            // a blank is written, so the positional insert still supplies the last column.
            if (this.IsShowFBillType)
            {
                strSql.AppendLine(" ,btype_l.FNAME as FSourceBillTypeName ");
            }
            else
            {
                strSql.AppendLine(" ,' ' as FSourceBillTypeName ");
            }

            // 数据来源于以下表
            strSql.AppendFormat(" from {0} t1 ", tempTable);
            strSql.AppendLine(" LEFT JOIN T_CB_COSTCENTER cc02 ON cc02.FCOSTCENTERID = t1.FRecCostCenterID");
            // This is an inner join, so a raw row whose stock dimension entry is missing never
            // becomes a display row.
            strSql.AppendLine(" INNER JOIN T_HS_InivStockDimension stockDim ON stockDim.FEntryID = t1.FDIMEENTRYID");
            strSql.AppendLine(" LEFT JOIN T_BD_MATERIAL mat02 ON mat02.FMATERIALID = stockDim.FMATERIALID");
            // Adds the joins that define alias mat02Base, which the category name join and the
            // category condition below depend on.
            strSql.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(Context, this.FilterCondition.AcntOrgId, "mat02", "mat02Base"));
            strSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L mat02l ON mat02l.FMATERIALID = mat02.FMATERIALID AND mat02l.FLOCALEID={0}", LCID);
            strSql.AppendLine(" LEFT JOIN T_BD_LOTMASTER lot ON lot.FLotID = stockDim.FLOT");
            strSql.AppendLine(" LEFT JOIN t_eng_bom bom ON bom.FID = stockDim.FBOMID");
            strSql.AppendLine(" LEFT JOIN T_BD_STOCK stock ON stock.FSTOCKID = stockDim.FSTOCKID");
            strSql.AppendFormat(" LEFT JOIN T_BD_STOCK_L stockL ON stockL.FSTOCKID = stock.FSTOCKID AND stockL.FLOCALEID={0}", LCID);
            strSql.AppendLine(" LEFT JOIN T_BD_UNIT unit ON unit.FUnitID = t1.FBASEUNITID");
            strSql.AppendFormat(" LEFT JOIN T_BD_UNIT_L unitL ON unitL.FUnitID = unit.FUnitID AND unitL.FLOCALEID={0}", LCID);
            // The category name uses the user locale's LCID, while the other name joins use LCID.
            strSql.AppendFormat(" left join {0} gory_L on mat02Base.FCATEGORYID = gory_L.FCATEGORYID and gory_L.FLOCALEID = {1}", "T_BD_MATERIALCATEGORY_L", Context.UserLocale.LCID.ToString());

            strSql.AppendLine(" LEFT JOIN T_CB_COSTCENTER cc01 ON cc01.FCOSTCENTERID = t1.FSendCostCenterID");
            strSql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS org01 ON org01.FORGID = cc01.FUSEORGID");
            strSql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L org01l ON org01l.FORGID = org01.FORGID AND org01l.FLOCALEID={0}", LCID);
            strSql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS org02 ON org02.FORGID = cc02.FUSEORGID");
            strSql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L org02l ON org02l.FORGID = org02.FORGID AND org02l.FLOCALEID={0}", LCID);

            strSql.AppendLine(" LEFT JOIN T_BD_MATERIAL mat ON mat.FMATERIALID = t1.FPRODUCTID");
            strSql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L matl ON matl.FMATERIALID = mat.FMATERIALID AND matl.FLOCALEID={0}", LCID);
            strSql.AppendFormat(" LEFT JOIN T_BAS_BILLTYPE_L billType_L ON billType_L.FBillTypeID = t1.FSRCBIILLTYPEID AND billType_L.FLOCALEID={0}", LCID);

            strSql.AppendFormat(" LEFT JOIN T_CB_COSTCENTER_L cc02l ON cc02l.FCOSTCENTERID = cc02.FCOSTCENTERID AND cc02l.FLOCALEID={0}", LCID);
            strSql.AppendLine(" LEFT JOIN T_HS_COSTITEM cost ON cost.FCostItemId = t1.FCostItemId");
            strSql.AppendFormat(" LEFT JOIN T_HS_COSTITEM_L costl ON costl.FCostItemId = cost.FCostItemId AND costl.FLOCALEID={0}", LCID);
            strSql.AppendLine(" LEFT JOIN T_BD_EXPENSE ex ON EX.FEXPID = t1.FEXPENSEITEMID");
            strSql.AppendFormat(" LEFT JOIN T_BD_EXPENSE_L exl ON exl.FEXPID = ex.FEXPID AND exl.FLOCALEID={0}", LCID);
            if (this.IsShowFBillType)
            {
                // The source bill type is looked up through the order type table only for FMO and
                // MTO orders, matched on number, line and type. Other rows get a null name.
                strSql.AppendFormat(" LEFT JOIN T_CB_PROORDERTYPE type1 ON type1.FNUMBER=t1.FPROORDERNO AND type1.FSEQ=t1.FPROORDERSEQ ");
                strSql.AppendFormat(" AND type1.FPROORDERTYPE= t1.FPROORDERTYPE AND t1.FPROORDERTYPE IN ('{0}','{1}')", ProOrderType.FMO.ToString(), ProOrderType.MTO.ToString());
                strSql.AppendFormat(" LEFT JOIN T_BAS_BILLTYPE_L btype_l ON btype_l.FBILLTYPEID=type1.FBILLTYPEID AND btype_l.FLOCALEID={0}", LCID);
            }
            strSql.AppendFormat(" where 1=1 ");

            // The material range bounds are passed as parameters and compared as strings on the
            // material number. Either bound may be left empty, which leaves that side of the range
            // open.
            List<SqlParam> parameters = new List<SqlParam>();
            // 过滤物料区间
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartMat.Number))
            {
                strSql.AppendFormat(" and mat02.FNumber>=@StartMat");
                parameters.Add(new SqlParam("@StartMat", System.Data.DbType.String, this.FilterCondition.StartMat.Number));
            }

            if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndMat.Number))
            {
                strSql.AppendFormat(" and mat02.FNumber<=@EndMat ");
                parameters.Add(new SqlParam("@EndMat", System.Data.DbType.String, this.FilterCondition.EndMat.Number));
            }

            // 过滤物料类别
            if (this.FilterCondition.MaterType.Id > 0)
            {
                // The category id is an integer written directly into the text, and only when it
                // is above zero.
                strSql.AppendFormat(" and mat02Base.FCATEGORYID={0}", this.FilterCondition.MaterType.Id);
            }

            // 库存计料显示 重新组织过滤条件 
            if (!Kingdee.BOS.Util.StringUtils.IsEmpty(FilterString))
            {
                // 重新过滤
                strSql.AppendFormat(" ) T where {0} ", FilterString);
            }

            // 将数据插入转换成最终数据的临时表,这里只返回明细数据
            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString(), parameters);
            // Statistics are refreshed before the auxiliary-property and stock-location helpers
            // update this table.
            CommonFunction.GetAnalyzeTableStat(this.Context, tempTableForTrans);
            // 获取辅助属性和仓位的显示值
            FlexParameters flexParameters = new FlexParameters("", 1);

            // Fills FAuxPropertyName from FAUXPROPID and then FStockLocName from FSTOCKLOCID
            // across the display table, replacing the blank placeholders.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, flexParameters, tempTableForTrans, "FAUXPROPID", "FAuxPropertyName");
            FlexParameters flexParameters1 = new FlexParameters("", 2);

            CommonFunction.GetFlexShowName(this.Context, flexParameters1, tempTableForTrans, "FSTOCKLOCID", "FStockLocName");

            // 执行SQL集合
            List<string> sqls = new List<string>();

            // Without per-expense-item rows, three queued statements collapse the data. The first
            // inserts one row per group with FEXPENSEITEMID -1, the second deletes every row whose
            // id is not -1, and the third sets the id to 0. This order is required, because the -1
            // marker is the only thing that tells new rows from old ones.
            if (!this.FilterCondition.IsShowDetailExpense)
            {
                strSql.Clear();
                strSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableForTrans);
                strSql.AppendFormat(" select t0.FRowType,t0.FTotalType,t0.FGroupBySumType,t0.FRecCostCenterID,sum(t0.FAmount) as FAmount");
                strSql.AppendFormat(" ,t0.FRecCostCenterNumber,t0.FRecCostCenterName,t0.FMATERIALID,t0.FMaterialNumber,t0.FMaterialName,t0.FMaterialSPECIFICATION");
                strSql.AppendFormat(" ,t0.FLotNum,t0.FBOMNum,t0.FAUXPROPID,t0.FAuxPropertyName,t0.FSTOCKLOCID,t0.FStockLocName");
                // MAX is used for quantity instead of SUM because the same quantity is repeated on
                // each expense-item row of a record. For example, rows of 30 and 20 with quantity
                // 10 each collapse to amount 50, quantity 10 and price 5; SUM would give quantity
                // 20 and price 2.5.
                strSql.AppendFormat(" ,max(t0.FQty) as FQty,case when max(t0.FQty)=0 then 0 else round(sum(t0.FAmount)/max(t0.FQty),10) end as FPrice");
                strSql.AppendFormat(" ,t0.FUnitName,t0.FPriceDIGITS,t0.FQTYDIGITS,t0.FPRODUCTID,t0.FProductNumber,t0.FProductName,t0.FProductSPECIFICATION");
                strSql.AppendFormat(" ,t0.FSRCBIILLTYPEID,t0.FBillTypeName,t0.FBILLNO,t0.FBillSeq,t0.FBillDate,t0.FStockName ,t0.FSendOrgName,t0.FRecOrgName");
                strSql.AppendFormat(" ,t0.FPROORDERTYPE,t0.FPROORDERTYPEName,t0.FPROORDERNO,t0.FPROORDERSEQ,t0.FCostItemId,t0.FCOSTITEMID_FNUMBER,t0.FCOSTITEMID_FNAME");
                // The column order here must match CreateTransTable, since this insert also names
                // no columns.
                strSql.AppendFormat(" ,-1 as FEXPENSEITEMID,N' ' as FExpNumber,N' ' as FExpName,t0.FCategoryID,t0.FSourceBillTypeName ");
                strSql.AppendFormat(" from {0} t0", tempTableForTrans);
                strSql.AppendFormat(" group by t0.FRowType,t0.FTotalType,t0.FGroupBySumType,t0.FRecCostCenterID,t0.FRecCostCenterNumber,t0.FRecCostCenterName");
                strSql.AppendFormat(" ,t0.FMATERIALID,t0.FMaterialNumber,t0.FMaterialName,t0.FMaterialSPECIFICATION,t0.FLotNum,t0.FBOMNum,t0.FAUXPROPID,t0.FAuxPropertyName,t0.FSTOCKLOCID,t0.FStockLocName");
                strSql.AppendFormat(" ,t0.FUnitName,t0.FPriceDIGITS,t0.FQTYDIGITS,t0.FPRODUCTID,t0.FProductNumber,t0.FProductName,t0.FProductSPECIFICATION");
                strSql.AppendFormat(" ,t0.FSRCBIILLTYPEID,t0.FBillTypeName,t0.FBILLNO,t0.FBillSeq,t0.FBillDate");
                strSql.AppendFormat(" ,t0.FStockName,t0.FSendOrgName,t0.FRecOrgName,t0.FPROORDERTYPE,t0.FPROORDERTYPEName,t0.FPROORDERNO,t0.FPROORDERSEQ");
                strSql.AppendFormat(" ,t0.FCostItemId,t0.FCOSTITEMID_FNUMBER,t0.FCOSTITEMID_FNAME,t0.FCategoryID,t0.FSourceBillTypeName");
                // Queued only; nothing runs until the batch at the end of this method executes
                // every statement in the order it was added.
                sqls.Add(strSql.ToString());

                // 更新
                sqls.Add(string.Format(" delete from {0} where FEXPENSEITEMID <> -1", tempTableForTrans));

                // 费用项目
                sqls.Add(string.Format(" update {0} set FEXPENSEITEMID =0", tempTableForTrans));
            }

            // For GroupBy 0, the product, bill, stock, organisation and order columns are blanked
            // on every row present when this runs. Subtotal and total rows are queued later, so
            // this update does not touch them.
            if (this.FilterCondition.GroupBy == 0)
            {
                // 明细控制费用项目，小计更新为空
                strSql.Clear();
                strSql.AppendFormat(" UPDATE {0} SET ", tempTableForTrans);
                strSql.AppendLine(" FPRODUCTID =0");
                strSql.AppendLine(" ,FProductNumber =N' '");
                strSql.AppendLine(" ,FProductName =N' ' ");
                strSql.AppendLine(" ,FProductSPECIFICATION =N' '");
                strSql.AppendLine(" ,FSRCBIILLTYPEID =' '");
                strSql.AppendLine(" ,FBillTypeName =N' '");
                strSql.AppendLine(" ,FBILLNO =N' '");
                strSql.AppendLine(" ,FBillSeq =' '");
                strSql.AppendLine(" ,FStockName =N' '");
                strSql.AppendLine(" ,FSendOrgName =N' '");
                strSql.AppendLine(" ,FRecOrgName =N' '");
                strSql.AppendLine(" ,FPROORDERTYPE =' '");
                strSql.AppendLine(" ,FPROORDERTYPEName =N' '");
                strSql.AppendLine(" ,FPROORDERNO =N' '");
                strSql.AppendLine(" ,FPROORDERSEQ =' '");
                sqls.Add(strSql.ToString());
            }

            // 插入小计
            if(this.FilterCondition.GroupBy != -1 && this.FilterCondition.IsShowDetailExpense)// 如果分组则明细展开的时候才有小计
            { 
                // Subtotals are built only with per-expense-item rows and when GroupBy is not -1.
                // They are queued before the totals and read the whole table, which at that point
                // holds only data rows.
                sqls.Add(InsertSubTotal(tempTableForTrans, priceDecimal)); 
            }

            // 插入合计
            sqls.AddRange(this.InsertTotalData(tempTableForTrans, priceDecimal));

            // 执行sql
            FINDBUtils.ExecuteBatchWithTime(this.Context, sqls, 100);
            strSql.Clear();
        }

        /// <summary>
        /// 插入小计
        /// </summary>
        /// <param name="tempTableForTrans">车间临时表名</param>
        /// <param name="priceDecimal">单价精度</param>
        private string InsertSubTotal(string tempTableForTrans, int priceDecimal)
        {
            // Builds at most one INSERT ... SELECT, chosen by GroupBy and IsShowDetailExpense; the
            // branch conditions exclude each other. Any other GroupBy value returns an empty
            // string.
            StringBuilder strSql = new StringBuilder();
            // The subtotal label is written into FExpName, the column that names the expense item
            // on data rows.
            string subTotalName = ResManager.LoadKDString("小计", "003215000009707", SubSystemType.FINA);  // "小计";
            // Cost-center subtotal: one row per receiving cost center, material and auxiliary
            // property. Price is recomputed from the summed amount and quantity at priceDecimal
            // places, so 100 over 8 at 2 places gives 12.5.
            if (this.FilterCondition.GroupBy == 0 && !this.FilterCondition.IsShowDetailExpense)
            {
                // 按成本中心分组
                strSql.AppendFormat(" insert /*+append*/ into {0}(FRecCostCenterID,FRecCostCenterNumber,FRecCostCenterName, ", tempTableForTrans);
                strSql.AppendLine(" FMATERIALID,FMaterialNumber,FMaterialName,FMaterialSPECIFICATION,FLotNum,FBOMNum,FAUXPROPID,FAuxPropertyName,FCategoryID, ");
                strSql.AppendLine(" FUnitName,FQty,FPrice,FAmount,FExpName,FRowType,FTotalType,FGroupBySumType) ");
                strSql.AppendFormat(" select FRecCostCenterID,Max(FRecCostCenterNumber),Max(FRecCostCenterName), ", "");
                strSql.AppendFormat(" FMATERIALID,Max(FMaterialNumber),Max(FMaterialName),Max(FMaterialSPECIFICATION),Max(FLotNum),MAX(FBOMNum),FAUXPROPID, ", "");
                strSql.AppendFormat(" Max(FAuxPropertyName),max(FCategoryID) as FCategoryID,Max(FUnitName),SUM(FQty),CASE WHEN (SUM(FQty)=0) then 0 else ROUND(sum(FAmount)/SUM(FQty),{0}) end, ", priceDecimal);
                // Row kind SubTotal with group-sum kind Normal marks a subtotal. Totals use the
                // same row kind with Total, and UpdateTempTableData and the sort orders use this
                // to tell the two apart.
                strSql.AppendFormat(" sum(FAmount) as FAmount,N'{0}',{1} as FRowType,{2} as FTotalType,{3} ", subTotalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Normal);
                strSql.AppendFormat(" from {0} ",  tempTableForTrans);
                strSql.AppendFormat(" Group By FRecCostCenterID,FMATERIALID,FAUXPROPID ");
            }

            // The per-expense variant leaves quantity and price null, since summing a quantity
            // repeated on every expense row would overstate it.
            if (this.FilterCondition.GroupBy == 0 && this.FilterCondition.IsShowDetailExpense)
            {
                // 按成本中心分组 明细控制费用项目
                strSql.AppendFormat(" insert /*+append*/ into {0}(FRecCostCenterID,FRecCostCenterNumber,FRecCostCenterName, ", tempTableForTrans);
                strSql.AppendLine(" FMATERIALID,FMaterialNumber,FMaterialName,FMaterialSPECIFICATION,FLotNum,FBOMNum,FAUXPROPID,FAuxPropertyName,");
                strSql.AppendLine(" FUnitName,FCategoryID,FAmount,FExpName,FRowType,FTotalType,FGroupBySumType) ");
                strSql.AppendFormat(" select FRecCostCenterID,Max(FRecCostCenterNumber),Max(FRecCostCenterName), ", "");
                strSql.AppendFormat(" FMATERIALID,Max(FMaterialNumber),Max(FMaterialName),Max(FMaterialSPECIFICATION),Max(FLotNum),MAX(FBOMNum),FAUXPROPID, ", "");
                strSql.AppendFormat(" Max(FAuxPropertyName),Max(FUnitName),max(FCategoryID) as FCategoryID, ");
                strSql.AppendFormat(" sum(FAmount) as FAmount,N'{0}',{1} as FRowType,{2} as FTotalType,{3} ", subTotalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Normal);
                strSql.AppendFormat(" from {0} ",  tempTableForTrans);
                strSql.AppendFormat(" Group By FRecCostCenterID,FMATERIALID,FAUXPROPID ");
            }

            // The category subtotal also keys on lot and BOM, so each lot and BOM version gets its
            // own subtotal. The cost-center variant instead takes MAX of those two fields.
            if (this.FilterCondition.GroupBy == 3 && !this.FilterCondition.IsShowDetailExpense)
            {
                // 按物料类别分组
                strSql.AppendFormat(" insert /*+append*/ into {0}( ", tempTableForTrans);
                strSql.AppendLine(" FCategoryID, FMATERIALID,FMaterialNumber,FMaterialName,FMaterialSPECIFICATION,FLotNum,FBOMNum,FAUXPROPID,FAuxPropertyName, ");
                strSql.AppendLine("   FQty,FPrice,FAmount,FExpName,FRowType,FTotalType,FGroupBySumType) ");
                strSql.AppendFormat(" select FCategoryID,  FMATERIALID,Max(FMaterialNumber),Max(FMaterialName),Max(FMaterialSPECIFICATION),FLotNum,FBOMNum,FAUXPROPID,Max(FAuxPropertyName),", "");
                strSql.AppendFormat(" SUM(FQty),CASE WHEN (SUM(FQty)=0) then 0 else ROUND(sum(FAmount)/SUM(FQty),{0}) end, ", priceDecimal);
                strSql.AppendFormat(" sum(FAmount) as FAmount,N'{0}',{1} as FRowType,{2} as FTotalType,{3} ", subTotalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Normal);
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" Group By FCategoryID,FMATERIALID,FLotNum,FBOMNum,FAUXPROPID  ");
            }

            if (this.FilterCondition.GroupBy == 3 && this.FilterCondition.IsShowDetailExpense)
            {
                // 按物料类别分组 明细控制费用项目
                strSql.AppendFormat(" insert /*+append*/ into {0}(  ", tempTableForTrans);
                strSql.AppendLine(" FCategoryID, FMATERIALID,FMaterialNumber,FMaterialName,FMaterialSPECIFICATION,FLotNum,FBOMNum,FAUXPROPID,FAuxPropertyName, FAmount,FExpName,FRowType,FTotalType,FGroupBySumType) ");
                strSql.AppendFormat(" select   ", "");
                strSql.AppendFormat(" FCategoryID , FMATERIALID,Max(FMaterialNumber),Max(FMaterialName),Max(FMaterialSPECIFICATION),FLotNum,FBOMNum,FAUXPROPID,Max(FAuxPropertyName), ", "");
                strSql.AppendFormat(" sum(FAmount) as FAmount,N'{0}',{1} as FRowType,{2} as FTotalType,{3} ", subTotalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Normal);
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" Group By FCategoryID ,FMATERIALID,FLotNum,FBOMNum,FAUXPROPID ");
            }

            // The production-order subtotal keys on cost center, order, product, source bill,
            // material, auxiliary property and stock, so each bill line of an order has its own
            // subtotal.
            if (this.FilterCondition.GroupBy == 2 && !this.FilterCondition.IsShowDetailExpense)
            {
                // 按工单分组
                strSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableForTrans);
                strSql.AppendLine(" (FRecCostCenterID,FRecCostCenterNumber,FRecCostCenterName,FPROORDERTYPE,FPROORDERTYPEName,FPROORDERNO,FPROORDERSEQ,FPRODUCTID,");
                strSql.AppendLine(" FProductNumber,FProductName,FProductSPECIFICATION,FBILLTYPENAME,FBILLNO,FBILLSEQ,FBillDate,FMATERIALID,FMaterialNumber,FMaterialName,");
                strSql.AppendLine(" FMaterialSPECIFICATION,FCategoryID,FLotNum,FBOMNum,FAUXPROPID,FAuxPropertyName,FStockName,FSTOCKLOCID,FStockLocName,");
                strSql.AppendLine(" FUnitName,FQty,FPrice,FAmount,FExpName,FSendOrgName,FRecOrgName,FRowType,FTotalType,FGroupBySumType) ");
                strSql.AppendLine(" select FRecCostCenterID,Max(FRecCostCenterNumber),Max(FRecCostCenterName),FPROORDERTYPE,Max(FPROORDERTYPEName), ");
                strSql.AppendLine(" FPROORDERNO,FPROORDERSEQ,FPRODUCTID,Max(FProductNumber),Max(FProductName),Max(FProductSPECIFICATION),FBILLTYPENAME,");
                strSql.AppendLine(" FBILLNO,FBILLSEQ,Max(FBillDate),FMATERIALID,Max(FMaterialNumber),Max(FMaterialName),Max(FMaterialSPECIFICATION),max(FCategoryID) as FCategoryID,");
                strSql.AppendFormat(" Max(FLotNum),MAX(FBOMNum),FAUXPROPID, ", "");
                strSql.AppendFormat(" Max(FAuxPropertyName),FStockName,FSTOCKLOCID,Max(FStockLocName),Max(FUnitName),SUM(FQty),CASE WHEN (SUM(FQty)=0) then 0 else ROUND(sum(FAmount)/SUM(FQty),{0}) end, ", priceDecimal);
                strSql.AppendFormat(" sum(FAmount) as FAmount,N'{0}',MAX(FSendOrgName),MAX(FRecOrgName),{1} as FRowType,{2} as FTotalType,{3} ", subTotalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Normal);
                strSql.AppendFormat(" from {0} ",  tempTableForTrans);
                strSql.AppendFormat(" Group By FRecCostCenterID,FPROORDERTYPE,FPROORDERNO,FPROORDERSEQ,FPRODUCTID,FBILLTYPENAME,FBILLNO,FBILLSEQ,FMATERIALID,FAUXPROPID,FStockName,FSTOCKLOCID ");
            }
            // This variant also groups by and inserts FSourceBillTypeName, which the branch
            // without expense detail leaves null.
            if (this.FilterCondition.GroupBy == 2 && this.FilterCondition.IsShowDetailExpense)
            {
                // 按工单分组 明细控制费用项目
                strSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableForTrans);
                strSql.AppendLine(" (FRecCostCenterID,FRecCostCenterNumber,FRecCostCenterName,FPROORDERTYPE,FPROORDERTYPEName,FPROORDERNO,FPROORDERSEQ,FPRODUCTID,");
                strSql.AppendLine(" FProductNumber,FProductName,FProductSPECIFICATION,FBILLTYPENAME,FBILLNO,FBILLSEQ,FBillDate,FMATERIALID,FMaterialNumber,FMaterialName,");
                strSql.AppendLine(" FMaterialSPECIFICATION,FCategoryID,FLotNum,FBOMNum,FAUXPROPID,FAuxPropertyName,FStockName,FSTOCKLOCID,FStockLocName,");
                strSql.AppendLine(" FUnitName,FAmount,FExpName,FSendOrgName,FRecOrgName,FRowType,FTotalType,FGroupBySumType,FSourceBillTypeName) ");
                strSql.AppendLine(" select FRecCostCenterID,Max(FRecCostCenterNumber),Max(FRecCostCenterName),FPROORDERTYPE,Max(FPROORDERTYPEName), ");
                strSql.AppendLine(" FPROORDERNO,FPROORDERSEQ,FPRODUCTID,Max(FProductNumber),Max(FProductName),Max(FProductSPECIFICATION),FBILLTYPENAME,");
                strSql.AppendLine(" FBILLNO,FBILLSEQ,Max(FBillDate),FMATERIALID,Max(FMaterialNumber),Max(FMaterialName),Max(FMaterialSPECIFICATION),max(FCategoryID) as FCategoryID,");
                strSql.AppendFormat(" Max(FLotNum),MAX(FBOMNum),FAUXPROPID, ", "");
                strSql.AppendFormat(" Max(FAuxPropertyName),FStockName,FSTOCKLOCID,Max(FStockLocName),Max(FUnitName), ", "");
                strSql.AppendFormat(" sum(FAmount) as FAmount,N'{0}',MAX(FSendOrgName),MAX(FRecOrgName),{1} as FRowType,{2} as FTotalType,{3} ", subTotalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Normal);
                strSql.AppendFormat(",FSourceBillTypeName ");
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" Group By FRecCostCenterID,FPROORDERTYPE,FPROORDERNO,FPROORDERSEQ,FPRODUCTID,FBILLTYPENAME,FBILLNO,FBILLSEQ,FMATERIALID,FAUXPROPID,FStockName,FSTOCKLOCID,FSourceBillTypeName ");
            }
            // The source-bill subtotal uses the same keys as the order subtotal, listed with the
            // bill first.
            if (this.FilterCondition.GroupBy == 1 && !this.FilterCondition.IsShowDetailExpense)
            {
                // 按原始单据分组
                strSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableForTrans);
                strSql.AppendLine(" (FBILLTYPENAME,FBILLNO,FBILLSEQ,FBillDate,FMATERIALID,FMaterialNumber,FMaterialName,FMaterialSPECIFICATION,FCategoryID,FLotNum,FBOMNum,");
                strSql.AppendLine(" FAUXPROPID,FAuxPropertyName,FStockName,FSTOCKLOCID,FStockLocName,FRecCostCenterID,FRecCostCenterNumber,FRecCostCenterName,");
                strSql.AppendLine(" FPROORDERTYPE,FPROORDERTYPEName,FPROORDERNO,FPROORDERSEQ,FPRODUCTID,FProductNumber,FProductName,FProductSPECIFICATION,");
                strSql.AppendLine(" FUnitName,FQty,FPrice,FAmount,FExpName,FSendOrgName,FRecOrgName,FRowType,FTotalType,FGroupBySumType) ");
                strSql.AppendLine(" select FBILLTYPENAME,FBILLNO,FBILLSEQ,Max(FBillDate),FMATERIALID,Max(FMaterialNumber),Max(FMaterialName),Max(FMaterialSPECIFICATION),max(FCategoryID) as FCategoryID, ");
                strSql.AppendLine(" Max(FLotNum),MAX(FBOMNum),FAUXPROPID,Max(FAuxPropertyName),FStockName,FSTOCKLOCID,Max(FStockLocName),");
                strSql.AppendLine(" FRecCostCenterID,Max(FRecCostCenterNumber),Max(FRecCostCenterName),FPROORDERTYPE,Max(FPROORDERTYPEName),");
                strSql.AppendLine(" FPROORDERNO,FPROORDERSEQ,FPRODUCTID,Max(FProductNumber),Max(FProductName),Max(FProductSPECIFICATION),");
                strSql.AppendFormat(" Max(FUnitName),SUM(FQty),CASE WHEN (SUM(FQty)=0) then 0 else ROUND(sum(FAmount)/SUM(FQty),{0}) end, ", priceDecimal);
                strSql.AppendFormat(" sum(FAmount) as FAmount,N'{0}',MAX(FSendOrgName),MAX(FRecOrgName),{1} as FRowType,{2} as FTotalType,{3} ", subTotalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Normal);
                strSql.AppendFormat(" from {0} ",  tempTableForTrans);
                strSql.AppendFormat(" Group By FBILLTYPENAME,FBILLNO,FBILLSEQ,FMATERIALID,FAUXPROPID,FStockName,FSTOCKLOCID,FRecCostCenterID,FPROORDERTYPE,FPROORDERNO,FPROORDERSEQ,FPRODUCTID ");
            }
            // The same source-bill subtotal without quantity and price, and with
            // FSourceBillTypeName carried through.
            if (this.FilterCondition.GroupBy == 1 && this.FilterCondition.IsShowDetailExpense)
            {
                // 按原始单据分组
                strSql.AppendFormat(" insert /*+append*/ into {0} ", tempTableForTrans);
                strSql.AppendLine(" (FBILLTYPENAME,FBILLNO,FBILLSEQ,FBillDate,FMATERIALID,FMaterialNumber,FMaterialName,FMaterialSPECIFICATION,FCategoryID,FLotNum,FBOMNum,");
                strSql.AppendLine(" FAUXPROPID,FAuxPropertyName,FStockName,FSTOCKLOCID,FStockLocName,FRecCostCenterID,FRecCostCenterNumber,FRecCostCenterName,");
                strSql.AppendLine(" FPROORDERTYPE,FPROORDERTYPEName,FPROORDERNO,FPROORDERSEQ,FPRODUCTID,FProductNumber,FProductName,FProductSPECIFICATION,");
                strSql.AppendLine(" FUnitName,FAmount,FExpName,FSendOrgName,FRecOrgName,FRowType,FTotalType,FGroupBySumType,FSourceBillTypeName) ");
                strSql.AppendLine(" select FBILLTYPENAME,FBILLNO,FBILLSEQ,Max(FBillDate),FMATERIALID,Max(FMaterialNumber),Max(FMaterialName),Max(FMaterialSPECIFICATION), max(FCategoryID) as FCategoryID,");
                strSql.AppendLine(" Max(FLotNum),MAX(FBOMNum),FAUXPROPID,Max(FAuxPropertyName),FStockName,FSTOCKLOCID,Max(FStockLocName),");
                strSql.AppendLine(" FRecCostCenterID,Max(FRecCostCenterNumber),Max(FRecCostCenterName),FPROORDERTYPE,Max(FPROORDERTYPEName),");
                strSql.AppendLine(" FPROORDERNO,FPROORDERSEQ,FPRODUCTID,Max(FProductNumber),Max(FProductName),Max(FProductSPECIFICATION),");
                strSql.AppendFormat(" Max(FUnitName),", "");
                strSql.AppendFormat(" sum(FAmount) as FAmount,N'{0}',MAX(FSendOrgName),MAX(FRecOrgName),{1} as FRowType,{2} as FTotalType,{3} ", subTotalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Normal);
                strSql.AppendFormat(" ,FSourceBillTypeName ");
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" Group By FBILLTYPENAME,FBILLNO,FBILLSEQ,FMATERIALID,FAUXPROPID,FStockName,FSTOCKLOCID,FRecCostCenterID,FPROORDERTYPE,FPROORDERNO,FPROORDERSEQ,FPRODUCTID,FSourceBillTypeName ");
            }

            return strSql.ToString();
        }

        /// <summary>
        /// 插入合计
        /// </summary>
        /// <param name="tempTableForTrans">车间临时表名</param>
        /// <param name="priceDecimal"></param>
        private List<string> InsertTotalData(string tempTableForTrans, int priceDecimal)
        {
            // Calls all four total builders. Each returns statements only for its own GroupBy
            // value, so at most one kind of total is produced, and none for GroupBy -1.
            List<string> sqls = new List<string>();

            // 成本中心合计
            sqls.AddRange(this.InsertTotalDataByCostCenter(tempTableForTrans, priceDecimal));

            // 工单合计
            sqls.AddRange(this.InsertTotalDataByProOrder(tempTableForTrans, priceDecimal));

            // 按原始单据合计
            sqls.AddRange(this.InsertTotalDataBySrcBill(tempTableForTrans, priceDecimal));

            // 按物料类别合计
            sqls.AddRange(this.InsertTotalDataByCategory(tempTableForTrans, priceDecimal));
            return sqls;
        }
        
        /// <summary>
        /// 按成本中心进行合计
        /// </summary>
        /// <param name="tempTableForTrans"></param>
        /// <param name="priceDecimal"></param>
        private List<string> InsertTotalDataByCostCenter(string tempTableForTrans,int priceDecimal)
        {
            List<string> sqls = new List<string>();

            StringBuilder strSql = new StringBuilder();
            // The total label goes into FMaterialName here; the other total builders put it in
            // other columns.
            string totalName = ResManager.LoadKDString("合计", "003215000009731", SubSystemType.FINA); // "合计"

            // 按成本中心分组
            if (this.FilterCondition.GroupBy == 0 && !this.FilterCondition.IsShowDetailExpense)
            {
                strSql.AppendFormat(" insert /*+append*/ into {0}(FRecCostCenterNumber,FRecCostCenterName,FMATERIALID,FMaterialName,FQty,FAmount,FRowType,FTotalType,FGroupBySumType,FPrice) ", tempTableForTrans);
                // One total per receiving cost center, counting data rows only, so subtotal rows
                // queued earlier are left out. Price is again amount over quantity at priceDecimal
                // places, and 0 for zero quantity.
                strSql.AppendFormat(" select MAX(FRecCostCenterNumber),MAX(FRecCostCenterName),max(FMATERIALID) as FMATERIALID,N'{0}', sum(FQty) as FQty,sum(FAmount) as FAmount,{1} as FRowType,{2} as FTotalType,{3},CASE WHEN (SUM(FQty)=0) then 0 else ROUND(sum(FAmount)/SUM(FQty),{4}) end  ", totalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Total, priceDecimal);
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                strSql.AppendLine(" GROUP BY FRecCostCenterID ");
                sqls.Add(strSql.ToString());

                strSql.Clear();
            }

            // 按成本中心分组 明细控制费用项目
            if (this.FilterCondition.GroupBy == 0 && this.FilterCondition.IsShowDetailExpense)
            {
                // Amount-only total for per-expense rows; quantity and price stay null, as in the
                // matching subtotal.
                strSql.AppendFormat(" insert /*+append*/ into {0}(FRecCostCenterNumber,FRecCostCenterName,FMATERIALID,FMaterialName,FAmount,FRowType,FTotalType,FGroupBySumType) ", tempTableForTrans);
                strSql.AppendFormat(" select MAX(FRecCostCenterNumber),MAX(FRecCostCenterName),max(FMATERIALID) as FMATERIALID,N'{0}',sum(FAmount) as FAmount,{1} as FRowType,{2} as FTotalType,{3}  ", totalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Total);
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                strSql.AppendLine(" GROUP BY FRecCostCenterID ");
                sqls.Add(strSql.ToString());

                strSql.Clear();
            }

            return sqls;
        }

        /// <summary>
        /// 按工单进行合计
        /// </summary>
        /// <param name="tempTableForTrans"></param>
        /// <param name="priceDecimal"></param>
        private List<string> InsertTotalDataByProOrder(string tempTableForTrans, int priceDecimal)
        {
            List<string> sqls = new List<string>();

            StringBuilder strSql = new StringBuilder();
            string totalName = ResManager.LoadKDString("合计", "003215000009731", SubSystemType.FINA); // "合计"

            // 按工单分组
            if (this.FilterCondition.GroupBy == 2 && !this.FilterCondition.IsShowDetailExpense)
            {
                // Order total per cost center, order type, number and line, with its label in
                // FBillTypeName. Product and source-bill-type columns take the group's MAX.
                strSql.AppendFormat(" insert /*+append*/ into {0}(FRecCostCenterNumber,FRecCostCenterName,FPROORDERTYPE,FPROORDERTYPEName,FPROORDERNO,FPROORDERSEQ,", tempTableForTrans);
                strSql.AppendLine(" FProductNumber,FProductName,FProductSPECIFICATION,FMATERIALID,FBillTypeName,FQty,FPrice,FAmount,FRowType,FTotalType,FGroupBySumType,FSourceBillTypeName) ");
                strSql.AppendLine(" select MAX(FRecCostCenterNumber),MAX(FRecCostCenterName),FPROORDERTYPE,MAX(FPROORDERTYPEName),FPROORDERNO,FPROORDERSEQ,");
                strSql.AppendLine(" MAX(FProductNumber),MAX(FProductName),MAX(FProductSPECIFICATION),max(FMATERIALID) as FMATERIALID,");
                strSql.AppendFormat(" N'{0}',sum(FQty) as FQty,CASE WHEN (SUM(FQty)=0) then 0 else ROUND(sum(FAmount)/SUM(FQty),{4}) end,sum(FAmount) as FAmount,{1} as FRowType,{2} as FTotalType,{3} ", totalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Total, priceDecimal);
                strSql.AppendLine(",MAX(FSourceBillTypeName)");
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                // Grouping uses the raw FRecCostCenterID, so the same order line under two cost
                // centers gives two totals.
                strSql.AppendLine(" GROUP BY FRecCostCenterID,FPROORDERTYPE,FPROORDERNO,FPROORDERSEQ ");
                sqls.Add(strSql.ToString());

                strSql.Clear();
            }

            // 按工单分组 明细控制费用项目
            if (this.FilterCondition.GroupBy == 2 && this.FilterCondition.IsShowDetailExpense)
            {
                // Per-expense variant of the order total; it carries only the amount.
                strSql.AppendFormat(" insert /*+append*/ into {0}(FRecCostCenterNumber,FRecCostCenterName,FPROORDERTYPE,FPROORDERTYPEName,FPROORDERNO,FPROORDERSEQ,", tempTableForTrans);
                strSql.AppendLine(" FProductNumber,FProductName,FProductSPECIFICATION,FMATERIALID, FBillTypeName,FAmount,FRowType,FTotalType,FGroupBySumType,FSourceBillTypeName) ");
                strSql.AppendLine(" select MAX(FRecCostCenterNumber),MAX(FRecCostCenterName),FPROORDERTYPE,MAX(FPROORDERTYPEName),FPROORDERNO,FPROORDERSEQ,");
                strSql.AppendLine(" MAX(FProductNumber),MAX(FProductName),MAX(FProductSPECIFICATION),max(FMATERIALID) as FMATERIALID,");
                strSql.AppendFormat(" N'{0}',sum(FAmount) as FAmount,{1} as FRowType,{2} as FTotalType,{3} ", totalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Total);
                strSql.AppendLine(",MAX(FSourceBillTypeName)");
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                strSql.AppendLine(" GROUP BY FRecCostCenterID,FPROORDERTYPE,FPROORDERNO,FPROORDERSEQ ");
                sqls.Add(strSql.ToString());

                strSql.Clear();
            }

            return sqls;
        }

        /// <summary>
        /// 按原始单据进行合计
        /// </summary>
        /// <param name="tempTableForTrans"></param>
        /// <param name="priceDecimal"></param>
        private List<string> InsertTotalDataBySrcBill(string tempTableForTrans, int priceDecimal)
        {
            List<string> sqls = new List<string>();
            StringBuilder strSql = new StringBuilder();
            string totalName = ResManager.LoadKDString("合计", "003215000009731", SubSystemType.FINA); // "合计"

            // 按原始单据分组
            if (this.FilterCondition.GroupBy == 1 && !this.FilterCondition.IsShowDetailExpense)
            {
                // Source-bill total per bill type, number and line, with its label in
                // FPROORDERTYPEName. Material and stock details take MAX values because one bill
                // line may cover several.
                strSql.AppendFormat(" insert /*+append*/ into {0}(FBillTypeName,FBILLNO,FBillSeq,FBillDate,FMATERIALID,FMaterialNumber,FMaterialName, ", tempTableForTrans);
                strSql.AppendLine(" FMaterialSPECIFICATION,FLotNum,FBOMNum,FAUXPROPID,FAuxPropertyName,FStockName,FStockLocName,FCategoryID,");
                strSql.AppendLine(" FPROORDERTYPEName,FQty,FPrice,FAmount,FRowType,FTotalType,FGroupBySumType) ");
                strSql.AppendLine(" select FBillTypeName,FBILLNO,FBillSeq,Max(FBillDate),max(FMATERIALID) as FMATERIALID,MAX(FMaterialNumber),MAX(FMaterialName), ");
                strSql.AppendLine(" MAX(FMaterialSPECIFICATION),MAX(FLotNum),MAX(FBOMNum),MAX(FAUXPROPID),MAX(FAuxPropertyName),MAX(FStockName),MAX(FStockLocName), MAX(FCategoryID),  ");
                strSql.AppendFormat(" N'{0}',sum(FQty) as FQty,CASE WHEN (SUM(FQty)=0) then 0 else ROUND(sum(FAmount)/SUM(FQty),{4}) end,sum(FAmount) as FAmount,{1} as FRowType,{2} as FTotalType,{3}  ", totalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Total, priceDecimal);
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                strSql.AppendLine(" GROUP BY FBillTypeName,FBILLNO,FBillSeq ");
                sqls.Add(strSql.ToString());

                strSql.Clear();
            }

            // 按原始单据分组 明细控制费用项目
            if (this.FilterCondition.GroupBy == 1 && this.FilterCondition.IsShowDetailExpense)
            {
                // Per-expense variant of the source-bill total; it carries only the amount.
                strSql.AppendFormat(" insert /*+append*/ into {0}(FBillTypeName,FBILLNO,FBillSeq,FBillDate,FMATERIALID,FMaterialNumber,FMaterialName, ", tempTableForTrans);
                strSql.AppendLine(" FMaterialSPECIFICATION,FLotNum,FBOMNum,FAUXPROPID,FAuxPropertyName,FStockName,FStockLocName,FCategoryID,");
                strSql.AppendLine(" FPROORDERTYPEName,FAmount,FRowType,FTotalType,FGroupBySumType) ");
                strSql.AppendLine(" select FBillTypeName,FBILLNO,FBillSeq,Max(FBillDate),max(FMATERIALID) as FMATERIALID,MAX(FMaterialNumber),MAX(FMaterialName), ");
                strSql.AppendLine(" MAX(FMaterialSPECIFICATION),MAX(FLotNum),MAX(FBOMNum),MAX(FAUXPROPID),MAX(FAuxPropertyName),MAX(FStockName),MAX(FStockLocName),  MAX(FCategoryID),  ");
                strSql.AppendFormat(" N'{0}',sum(FAmount) as FAmount,{1} as FRowType,{2} as FTotalType,{3}  ", totalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Total);
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                strSql.AppendLine(" GROUP BY FBillTypeName,FBILLNO,FBillSeq ");
                sqls.Add(strSql.ToString());

                strSql.Clear();
            }

            return sqls;
        }

        /// <summary>
        /// 按物料类别进行合计
        /// </summary>
        /// <param name="tempTableForTrans"></param>
        /// <param name="priceDecimal"></param>
        private List<string> InsertTotalDataByCategory(string tempTableForTrans, int priceDecimal)
        {
            List<string> sqls = new List<string>();

            StringBuilder strSql = new StringBuilder();
            string totalName = ResManager.LoadKDString("合计", "003215000009731", SubSystemType.FINA); // "合计"
            
            // 按物料类别分组
            if (this.FilterCondition.GroupBy == 3 && !this.FilterCondition.IsShowDetailExpense)
            {
                // Category total with its label in FMaterialNumber. Quantity and amount are
                // converted to decimal(28,10) before summing and dividing.
                strSql.AppendFormat(" insert /*+append*/ into {0}(FMATERIALID,FCategoryID,FMaterialNumber,FQty,FAmount,FRowType,FTotalType,FGroupBySumType,FPrice) ", tempTableForTrans);
                strSql.AppendFormat(" select max(FMATERIALID) as FMATERIALID, MAX(FCategoryID),N'{0}',sum(Convert(decimal(28,10),FQty)) as FQty,sum(Convert(decimal(28,10),FAmount)) as FAmount,{1} as FRowType,{2} as FTotalType,{3},CASE WHEN (SUM(Convert(decimal(28,10),FQty))=0) then 0 else ROUND(sum(Convert(decimal(28,10),FAmount))/SUM(Convert(decimal(28,10),FQty)),{4}) end  ", totalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Total, priceDecimal);
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                strSql.AppendLine(" GROUP BY FCategoryID ");
                sqls.Add(strSql.ToString());

                strSql.Clear();
            }

            // 按物料类别分组 明细控制费用项目
            if (this.FilterCondition.GroupBy == 3 && this.FilterCondition.IsShowDetailExpense)
            {
                // Per-expense variant of the category total; it carries only the amount.
                strSql.AppendFormat(" insert /*+append*/ into {0}(FMATERIALID,FCategoryID,FMaterialNumber,FAmount,FRowType,FTotalType,FGroupBySumType) ", tempTableForTrans);
                strSql.AppendFormat(" select max(FMATERIALID) as FMATERIALID, MAX(FCategoryID),N'{0}',sum(Convert(decimal(28,10),FAmount)) as FAmount,{1} as FRowType,{2} as FTotalType,{3}  ", totalName, (int)RptRowType.SubTotal, (int)TotalTypeRow.Normal, (int)SmallTypeRow.Total);
                strSql.AppendFormat(" from {0} ", tempTableForTrans);
                strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                strSql.AppendLine(" GROUP BY FCategoryID ");
                sqls.Add(strSql.ToString());

                strSql.Clear();
            }

            return sqls;
        }

        /// <summary>
        /// 创建显示表
        /// </summary>
        private void CreateTransTable(string tempTableForTrans)
        {
            StringBuilder strSql = new StringBuilder();
            // The column order is fixed by the positional inserts in GetSelectData, which name no
            // columns. A new column has to appear at the same position in both of those selects.
            strSql.AppendFormat("CREATE TABLE {0}",tempTableForTrans);
            strSql.AppendLine(" (");
            strSql.AppendLine(" FRowType smallint, ");
            strSql.AppendLine(" FTotalType smallint, ");
            strSql.AppendLine(" FGroupBySumType smallint,");
            strSql.AppendLine(" FRecCostCenterID int ,");
            // Amount, quantity and price are stored with 10 decimal places, the same precision the
            // row price expressions round to.
            strSql.AppendLine(" FAmount decimal(28,10),");
            strSql.AppendLine(" FRecCostCenterNumber nvarchar(255),");
            strSql.AppendLine(" FRecCostCenterName nvarchar(255), ");

            strSql.AppendLine(" FMATERIALID int ,");
            // FMaterialNumber is the only column with a NOT NULL default, so subtotal and total
            // inserts that omit it get a blank instead of null.
            strSql.AppendLine(" FMaterialNumber nvarchar(255) not null default ' ',");
            strSql.AppendLine(" FMaterialName nvarchar(255) ,");
            strSql.AppendLine(" FMaterialSPECIFICATION nvarchar(510),");
            strSql.AppendLine(" FLotNum nvarchar(510),");
            strSql.AppendLine(" FBOMNum nvarchar(510),");
            strSql.AppendLine(" FAUXPROPID int,");
            strSql.AppendLine(" FAuxPropertyName nvarchar(1024) ,");
            strSql.AppendLine(" FSTOCKLOCID int,");
            strSql.AppendLine(" FStockLocName nvarchar(1024), ");

            strSql.AppendLine(" FQty decimal(28,10),");
            strSql.AppendLine(" FPRICE decimal(28,10),");
            strSql.AppendLine(" FUnitName nvarchar(255) ,");
            strSql.AppendLine(" FPRICEDIGITS smallint, ");
            strSql.AppendLine(" FQTYDIGITS smallint, ");

            strSql.AppendLine(" FPRODUCTID int, ");
            strSql.AppendLine(" FProductNumber nvarchar(255),");
            strSql.AppendLine(" FProductName nvarchar(255) ,");
            strSql.AppendLine(" FProductSPECIFICATION nvarchar(510),");

            strSql.AppendLine(" FSRCBIILLTYPEID varchar(255),");
            strSql.AppendLine(" FBillTypeName nvarchar(255) ,");
            strSql.AppendLine(" FBILLNO nvarchar(255),");
            // Bill and order line numbers are stored as text, which is why UpdateTempTableData
            // compares them with '0'.
            strSql.AppendLine(" FBillSeq varchar(30),");
            strSql.AppendLine(" FBillDate datetime,");
            
            strSql.AppendLine(" FStockName nvarchar(255) ,");
            strSql.AppendLine(" FSendOrgName nvarchar(255) ,");
            strSql.AppendLine(" FRecOrgName nvarchar(255) ,");

            strSql.AppendLine(" FPROORDERTYPE varchar(255),");
            strSql.AppendLine(" FPROORDERTYPEName nvarchar(255) ,");
            strSql.AppendLine(" FPROORDERNO nvarchar(255),");
            strSql.AppendLine(" FPROORDERSEQ varchar(30),");

            strSql.AppendLine(" FCostItemId\t\t   int, ");
            strSql.AppendLine(" FCOSTITEMID_FNUMBER     varchar(80) ,");
            strSql.AppendLine(" FCOSTITEMID_FNAME       nvarchar(255),");
            strSql.AppendLine(" FEXPENSEITEMID int, ");
            strSql.AppendLine(" FExpNumber nvarchar(80),");
            strSql.AppendLine(" FExpName nvarchar(255),");
            strSql.AppendLine(" FCategoryID nvarchar(255)");
            strSql.AppendLine(" ,FSourceBillTypeName nvarchar(255)");
            strSql.AppendLine(")");

            DBUtils.Execute(this.Context, strSql.ToString());
        }

        /// <summary>
        /// 更新临时表数据
        /// </summary>
        /// <param name="strTable"></param>
        /// <returns></returns>
        private List<string> UpdateTempTableData(string strTable)
        {
            // 执行SQL集合
            List<string> lstSql = new List<string>();

            StringBuilder strSql = new StringBuilder();
            // For every layout except GroupBy 0, a line value of '0' on the order or source bill
            // is blanked. GroupBy 0 does not carry these columns into the report table at all.
            if (this.FilterCondition.GroupBy != 0)
            {// 汇总类别为汇总的时候

                // 工单行号为0的改为空
                strSql.AppendFormat(" update {0} set FPROORDERSEQ= ' ' where FPROORDERSEQ='0' ", strTable);
                lstSql.Add(strSql.ToString());
                strSql.Clear();

                // 原始单据行号为0的改为空
                strSql.AppendFormat(" update {0} set FBillSeq= ' ' where FBillSeq='0' ", strTable);
                lstSql.Add(strSql.ToString());
                strSql.Clear();
            }

            if (this.FilterCondition.GroupBy == 0)
            {
                //按照成本中心分组

                //明细控制 费用项目
                if (FilterCondition.IsShowDetailExpense)
                {
                    // In the per-expense cost-center layout, data rows lose cost center, material,
                    // unit, quantity and price fields. Subtotal rows lose only the cost center,
                    // and total rows keep it. As a result, the cost center shows on totals, the
                    // material on subtotals and the expense item on data rows.
                    strSql.AppendFormat(" update {0} set FRecCostCenterNumber= ' ',FRecCostCenterName=' ', ", strTable);
                    strSql.AppendLine(" FMaterialNumber=' ',FMaterialName=' ',FMaterialSPECIFICATION=' ',FLotNum=' ',FBOMNum=' ',FAuxPropertyName=' ',FAUXPROPID=0,FUnitName=' ',FCategoryID= ' ' ,");
                    strSql.AppendLine(" FQty=0,FPrice=0");
                    strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();

                    // 小计行的分组字段更新为空
                    strSql.AppendFormat(" update {0} set FRecCostCenterNumber= ' ',FRecCostCenterName=' ' ", strTable);
                    // Matches subtotal rows only; total rows carry group-sum kind Total and keep
                    // their cost center.
                    strSql.AppendFormat(" where FRowType={0} and FGroupBySumType={1} ", (int)RptRowType.SubTotal, (int)SmallTypeRow.Normal);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();
                }
                else
                {
                    // Without expense detail, only the cost center is blanked on data rows; the
                    // material columns stay visible.
                    strSql.AppendFormat(" update {0} set FRecCostCenterNumber= ' ',FRecCostCenterName=' ' ", strTable);
                    strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();
                }
            }
            if (this.FilterCondition.GroupBy == 3)
            {
                //按物料类别分组

                //明细控制 费用项目
                if (FilterCondition.IsShowDetailExpense)
                {
                    // The per-expense category layout follows the same pattern: data rows lose
                    // category, material, cost center, order, product, bill and stock fields, and
                    // quantity and price become 0.
                    strSql.AppendFormat(" update {0} set FCategoryID= ' ' , ", strTable);
                    strSql.AppendLine(" FMaterialNumber=' ',FMaterialName=' ',FMaterialSPECIFICATION=' ',FLotNum=' ',FBOMNum=' ' ");
                    strSql.AppendLine("   ,FAuxPropertyName=' ',FAUXPROPID=0,FUnitName=' ', FRecCostCenterNumber= ' ' ");
                    strSql.AppendLine("      ,FRecCostCenterName=' ',FPROORDERTYPEName=' ',FPROORDERNO=' ',FPROORDERSEQ=' ',FStockName=' ',FStockLocName=' ',  ");
                    strSql.AppendLine(" FProductNumber=' ',FProductName=' ',FProductSPECIFICATION=' ', ");
                    strSql.AppendLine(" FBillTypeName=' ',FBILLNO=' ',FBillSeq=' ',FBillDate=null, ");
                    strSql.AppendLine(" FQty=0,FPrice=0");
                    strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();

                    // 小计行的分组字段更新为空
                    strSql.AppendFormat(" update {0} set FCategoryID= ' '  ", strTable);
                    // Subtotal rows lose only the category, so it remains on the total rows.
                    strSql.AppendFormat(" where FRowType={0} and FGroupBySumType={1} ", (int)RptRowType.SubTotal, (int)SmallTypeRow.Normal);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();
                }
                else
                {
                    // Without expense detail, only the category is blanked on data rows.
                    strSql.AppendFormat(" update {0} set FCategoryID= ' '  ", strTable);
                    strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();
                }
            }

            if (this.FilterCondition.GroupBy == 2)
            {
                // 按工单分组
                if (FilterCondition.IsShowDetailExpense)
                {
                    // In the per-expense order layout, data rows keep only the cost item, expense
                    // and amount among the displayed columns. Quantity and price become 0, and the
                    // bill date becomes null.
                    strSql.AppendFormat(" update {0} set FRecCostCenterNumber= ' ',FRecCostCenterName=' ',FPROORDERTYPEName=' ',FPROORDERNO=' ',FPROORDERSEQ=' ', ", strTable);
                    strSql.AppendLine(" FProductNumber=' ',FProductName=' ',FProductSPECIFICATION=' ', ");
                    strSql.AppendLine(" FBillTypeName=' ',FBILLNO=' ',FBillSeq=' ',FBillDate=null,");
                    strSql.AppendLine(" FMaterialNumber=' ',FMaterialName=' ',FMaterialSPECIFICATION=' ',FLotNum=' ',FBOMNum=' ',FAuxPropertyName=' ',FAUXPROPID=0,FStockName=' ',FStockLocName=' ',FUnitName=' ',FCategoryID= ' ' ,");
                    strSql.AppendLine(" FQty=0,FPrice=0,");
                    strSql.AppendLine(" FSendOrgName=' ',FRecOrgName=' ' ");
                    strSql.AppendLine(" ,FSourceBillTypeName=' '");
                    strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();

                    // Subtotal rows lose the cost center, order identity, product and source bill
                    // type, but keep their bill and material fields. Total rows are untouched.
                    strSql.AppendFormat(" update {0} set FRecCostCenterNumber= ' ',FRecCostCenterName=' ',FPROORDERTYPEName=' ',FPROORDERNO=' ',FPROORDERSEQ=' ', ", strTable);
                    strSql.AppendLine(" FProductNumber=' ',FProductName=' ',FProductSPECIFICATION=' ' ");
                    strSql.AppendLine(" ,FSourceBillTypeName=' '");
                    strSql.AppendFormat(" where FRowType={0} and FGroupBySumType={1} ", (int)RptRowType.SubTotal, (int)SmallTypeRow.Normal);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();
                }
                else
                {
                    // Without expense detail, data rows lose only the cost center, order identity,
                    // product and source bill type.
                    strSql.AppendFormat(" update {0} set FRecCostCenterNumber= ' ',FRecCostCenterName=' ',FPROORDERTYPEName=' ',FPROORDERNO=' ',FPROORDERSEQ=' ', ", strTable);
                    strSql.AppendLine(" FProductNumber=' ',FProductName=' ',FProductSPECIFICATION=' ' ");
                    strSql.AppendLine(" ,FSourceBillTypeName=' '");
                    strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();
                }
            }

            if (this.FilterCondition.GroupBy == 1)
            {
                // 按原始单据分组
                if (FilterCondition.IsShowDetailExpense)
                {
                    // In the per-expense source-bill layout, data rows are cleared of every
                    // identifying field except cost item and expense, and quantity and price
                    // become 0.
                    strSql.AppendFormat(" update {0} set FBillTypeName=' ',FBILLNO=' ',FBillSeq=' ',FBillDate=null, ", strTable);
                    strSql.AppendLine(" FMaterialNumber=' ',FMaterialName=' ',FMaterialSPECIFICATION=' ',FLotNum=' ',FBOMNum=' ',FAuxPropertyName=' ',FAUXPROPID=0,FStockName=' ',FStockLocName=' ',FCategoryID= ' ' , ");
                    strSql.AppendLine(" FRecCostCenterNumber= ' ',FRecCostCenterName=' ',FPROORDERTYPEName=' ',FPROORDERNO=' ',FPROORDERSEQ=' ',");
                    strSql.AppendLine(" FProductNumber=' ',FProductName=' ',FProductSPECIFICATION=' ',FUnitName=' ',");
                    strSql.AppendLine(" FQty=0,FPrice=0,");
                    strSql.AppendLine(" FSendOrgName=' ',FRecOrgName=' ' ");
                    strSql.AppendLine(" ,FSourceBillTypeName=' '");
                    strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();

                    // Subtotal rows lose the bill, material and stock fields but keep the cost
                    // center and order, which the subtotal insert grouped by.
                    strSql.AppendFormat(" update {0} set FBillTypeName=' ',FBILLNO=' ',FBillSeq=' ',FBillDate=null, ", strTable);
                    strSql.AppendLine(" FMaterialNumber=' ',FMaterialName=' ',FMaterialSPECIFICATION=' ',FLotNum=' ',FBOMNum=' ',FAuxPropertyName=' ',FAUXPROPID=0,FCategoryID= ' ' ,FStockName=' ',FStockLocName=' ' ");
                    strSql.AppendFormat(" where FRowType={0} and FGroupBySumType={1} ", (int)RptRowType.SubTotal, (int)SmallTypeRow.Normal);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();
                }
                else
                {
                    // Without expense detail, data rows lose the bill, material and stock fields,
                    // while cost center and order fields stay.
                    strSql.AppendFormat(" update {0} set FBillTypeName=' ',FBILLNO=' ',FBillSeq=' ',FBillDate=null, ", strTable);
                    strSql.AppendLine(" FMaterialNumber=' ',FMaterialName=' ',FMaterialSPECIFICATION=' ',FLotNum=' ',FBOMNum=' ',FCategoryID= ' ' ,FAuxPropertyName=' ',FAUXPROPID=0,FStockName=' ',FStockLocName=' ' ");
                    strSql.AppendFormat(" where FRowType={0} ", (int)RptRowType.Data);
                    lstSql.Add(strSql.ToString());
                    strSql.Clear();
                }
            }

            return lstSql;
        }
        #endregion

        #region 参数条件过滤
        /// <summary>
        /// 查询条件过滤
        /// </summary>
        /// <returns></returns>
        protected override string GetFilterSql()
        {
            StringBuilder strSql = new StringBuilder();

            // 费用类型
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.ExpenseType))
            {
                // ExpenseType 1 excludes step 6 and ExpenseType 2 keeps only step 6; any other
                // non-blank value adds no condition.
                if (this.FilterCondition.ExpenseType == "1")
                {// 是费用分摊
                    strSql.AppendFormat(" and t1.FSTEP<>6 ");
                }

                if (this.FilterCondition.ExpenseType == "2")
                {// 是退料成本分摊
                    strSql.AppendFormat(" and t1.FSTEP=6 ");
                }

            }

            // Bill types are applied here only when GroupBy is not 0.
            if (!string.IsNullOrWhiteSpace(FilterCondition.BillTypes)
                && this.FilterCondition.GroupBy != 0)// 分摊按照成本中心分组为0，是按照SQL字段替换方式处理
            {
                // 单据类型
                string[] vs = FilterCondition.BillTypes.Split(',');
                for (int i = 0; i < vs.Length; i++)
                {
                    // Each entry is wrapped in single quotes with any inner quotes doubled, so
                    // A,B'C becomes 'A','B''C'. Entries are not trimmed, so a space after a comma
                    // stays part of the value.
                    vs[i] = string.Format("'{0}'", vs[i].Replace("'", "''"));
                }

                // Keeps sends whose source bill type belongs to one of the listed form ids.
                strSql.AppendFormat(" and t1.FSRCBIILLTYPEID in (select FBILLTYPEID from T_BAS_BILLTYPE where FBILLFORMID IN ({0})) ", string.Join(",", vs));
            }

            // The conditions from this class follow the base conditions, and each one starts with
            // " and" so it can follow WHERE 1=1 in InsertTempTableDataByFilter.
            return base.GetFilterSql() + strSql.ToString();
        }
        #endregion
    }
}
