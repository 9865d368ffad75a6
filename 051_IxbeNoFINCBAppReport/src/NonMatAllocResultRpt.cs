/*
 * Builds the detail report of expense allocation results: which cost centers sent and received
 * each allocated amount, with work order, product, source bill, cost item and allocation standard,
 * plus optional subtotal rows per grouping mode. ConvertCustomFilterToCondition runs first: it
 * stores the condition, sets the source bill type column flag and may load a temporary table of
 * requested work orders. InsertDataInToTemp then fills a working table through one aggregating
 * insert-select, optional blanking and subtotal statements, and copies it with a sequence number
 * and decimal-digit column into the report table. The header and column-order overrides lay out
 * the columns to match each grouping mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel; 
using System.Linq;
using System.Text; 
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// Report plug-in for the expense allocation result detail; it relies on the base class for
    /// FilterCondition, FilterString, GetFilterSql, GetTable, KSQL_SEQ and LCID.
    /// </summary>
    [Description("费用分配结果明细报表实现")]
    public class NonMatAllocResultRpt : ExpenseAllocResultRptBase
    {
        /// <summary>
        /// 单据类型枚举Id
        /// </summary>
        private string ProOrderTypeEnumId = "0a23f08e-5296-42cd-8051-08c4b540d1c8";

        /// <summary>
        /// 是否显示单据类型
        /// </summary>
        protected bool IsShowFBillType = false;

        /// <summary>
        /// 工单行表名
        /// </summary>
        protected string ProOrderTMP = string.Empty;

        /// <summary>
        /// 处理小数控制字段
        /// </summary>
        public override void GenerateDecimalControlField()
        {
            // FAMOUNT is shown with the number of decimals held in the FAMOUNTDIGITS column of the
            // same row; InsertDataInToTemp fills that column with the decimal count of the
            // filter's currency.
            List<DecimalControlField> DecimalControlFieldList = new List<DecimalControlField>();
            DecimalControlFieldList.Add(new DecimalControlField() { ByDecimalControlFieldName = "FAMOUNT", DecimalControlFieldName = "FAMOUNTDIGITS" });
            this.ReportProperty.DecimalControlFieldList = DecimalControlFieldList;
        }

        /// <summary>
        /// Copies the custom filter into the condition and, when work order rows were entered in
        /// the filter, loads them into a temporary table that InsertDataInToTemp joins against.
        /// </summary>
        public override void ConvertCustomFilterToCondition(IRptParams filter, AbstractFilterCondition condition)
        {
            // Reset first so a table name left over from an earlier query is not joined when this
            // query has no work order rows.
            ProOrderTMP = string.Empty;
            ExpenseAllocResultConditon cond = condition as ExpenseAllocResultConditon;
            // On any missing argument or a condition of another type, the method returns without
            // setting FilterCondition or creating a table, so ProOrderTMP stays empty.
            if (filter == null ||
                filter.FilterParameter == null ||
                filter.FilterParameter.CustomFilter == null ||
                cond == null)
            {
                return;
            }

            base.ConvertCustomFilterToCondition(filter, cond);

            // Always requests detail expense rows, whatever the base conversion set.
            cond.IsShowDetailExpense = true;
            this.FilterCondition = cond;
            // True only when the user's column list contains FSourceBillTypeName;
            // InsertDataInToTemp then adds the bill type joins, the selected name and the matching
            // GROUP BY column, all three gated by this one flag.
            IsShowFBillType = filter.FilterParameter.ColumnInfo.Where(it => it.Key == "FSourceBillTypeName").ToList().Count > 0;
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            DynamicObjectCollection objtCollection = BillExtension.GetValue<DynamicObjectCollection>(customFilter, "ProorderEntity");
            // The temporary table is built only when rows exist and the report was not opened with
            // an "OpenParameter" custom parameter.
            if (objtCollection != null && objtCollection.Count > 0 && filter.CustomParams.ContainsKey("OpenParameter") == false)
            {
                // Asks the database service for one temporary table name; the table is then
                // created with two columns, a work order number and a line number where 0 is the
                // default.
                ProOrderTMP = AppServiceContext.DBService.CreateTemporaryTableName(Context, 1)[0];
                DBUtils.Execute(Context, string.Format(@"CREATE TABLE {0}{1}",
                                 ProOrderTMP,
                                 @"(FPROORDERNO    NVARCHAR(255)    NOT NULL    DEFAULT ' ',FPROORDERSEQ    INT     NOT NULL    DEFAULT 0)"));

                // The in-memory DataTable carries the same name and columns as the database table
                // so BulkInserts can load it in one pass.
                DataTable tmpTbl = new DataTable(ProOrderTMP);
                tmpTbl.Columns.Add(new DataColumn("FPROORDERNO", typeof(string)));
                tmpTbl.Columns.Add(new DataColumn("FPROORDERSEQ", typeof(int)));
                // Tracks keys already added so duplicate filter rows are inserted once.
                Dictionary<string, string> noNumberColeection = new Dictionary<string, string>();
                foreach (DynamicObject dyn in objtCollection)
                {
                    // Rows whose number is null, empty or only whitespace are skipped.
                    if (BillExtension.GetValue<string>(dyn, "PROORDERNO") != null &&
                        !String.IsNullOrWhiteSpace(BillExtension.GetValue<string>(dyn,"PROORDERNO")))
                    {
                        string proorderno = BillExtension.GetValue<string>(dyn, "PROORDERNO");
                        int proordersep = BillExtension.GetValue<int>(dyn, "PROORDERSEQ");
                        string key = proorderno.ToUpperInvariant() + "_ _ _" + proordersep;
                        if (!noNumberColeection.ContainsKey(key))
                        {
                            var row = tmpTbl.NewRow();
                            row["FPROORDERNO"] = proorderno;
                            row["FPROORDERSEQ"] = proordersep;
                            tmpTbl.Rows.Add(row);
                            noNumberColeection.Add(key, key);
                        }
                    }
                }
                // When every filter row was blank, ProOrderTMP is cleared so InsertDataInToTemp
                // adds neither the work order joins nor the matching condition.
                if (tmpTbl.Rows != null && tmpTbl.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(Context, tmpTbl);
                }
                else
                {
                    ProOrderTMP = string.Empty;
                }
            }
        }

        /// <summary>
        /// Appends the sender, receiver and process tables that InsertDataInToTemp reads through
        /// GetTable to the list the base class builds.
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            List<Tuple<string, bool?>> lstTableNames = base.AddNeedSplitTable();

            // The second tuple item is passed as null for each of the three tables.
            lstTableNames.Add(new Tuple<string, bool?>("T_CB_EXPALLORESULTSEND", null));
            lstTableNames.Add(new Tuple<string, bool?>("T_CB_EXPALLORESULTREC", null));
            lstTableNames.Add(new Tuple<string, bool?>("T_CB_EXPALLOPROCESSREC", null));

            return lstTableNames;
        }

        /// <summary>
        /// 制定合计字段，取值已decimal为基准
        /// 金额合计行特殊处理
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Limits the summary to rows whose FRowType is Normal; subtotal rows inserted by
            // InsertSubTotal carry Important, so the FAMOUNT total is not counted twice.
            filter.SumFilter = string.Format(" FRowType = {0} ", (int)ExpenseAllocResult.Normal);

            // FAMOUNT is the only summed column.
            return new List<SummaryField>
            {
                new SummaryField("FAMOUNT", BOSEnums.Enu_SummaryType.SUM)
            };
        }

        /// <summary>
        /// 将数据插入到临时表
        /// </summary>
        /// <param name="paramFilter"></param>
        /// <param name="strTable"></param>
        protected override void InsertDataInToTemp(IRptParams paramFilter, string strTable)
        {
            #region 临时表和金额处理
            // Working table that holds the aggregated rows and subtotals before they are copied,
            // numbered, into strTable; it is dropped at the end of this method.
            string tempTableForTrans = CommonFunction.GetTempTableName(this.Context);
            CreateTransTable(tempTableForTrans);

            // The index follows the sort and grouping keys; in cost center mode only the keys the
            // final GROUP BY and ordering use are indexed.
            var indexTempTableForTrans = CommonFunction.GetTempTableIndexName(string.Empty);
            var createIndexTempTableForTrans = string.Format(@" CREATE INDEX {0} ON {1}(FBILLNO,FBILLSEQ,FRecCostCenterID,FPROORDERTYPE,FPROORDERNO,FPROORDERSEQ,FPRODUCTID,FCostItemId,FEXPENSEITEMID,FTotalType,FRowType); ",
                                                           indexTempTableForTrans,
                                                           tempTableForTrans);
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.CostCenter)
            {
                createIndexTempTableForTrans = string.Format(@" CREATE INDEX {0} ON {1}(FRecCostCenterID,FCostItemId,FEXPENSEITEMID,FTotalType); ",
                                                           indexTempTableForTrans,
                                                           tempTableForTrans);
            }
            AppServiceContext.DBService.Execute(this.Context, createIndexTempTableForTrans);

            // Statements queued here run together, in list order, through ExecuteBatchWithTime.
            List<string> createTemp = new List<string>();
            StringBuilder sql = new StringBuilder();

            // Resolves the three result tables registered in AddNeedSplitTable.
            var table_send = GetTable("T_CB_EXPALLORESULTSEND");
            var table_rec = GetTable("T_CB_EXPALLORESULTREC");
            var table_process = GetTable("T_CB_EXPALLOPROCESSREC");

            #region 构造处理sql
            // Localized labels used by the FALLOCSTANDARDNAME case expression below.
            string strFEEAllocTypeValue = ResManager.LoadKDString("费用归集", "003215000010897", SubSystemType.SCMC, new object[0]);
            string strRateBaseEmpty = ResManager.LoadKDString("作业数量", "003215000021878", SubSystemType.SCMC, new object[0]);
            //插入临时表
            sql.AppendFormat(" insert /*+append*/ into {0} ", tempTableForTrans);
            // When a report filter string exists, the whole select is wrapped as a derived table
            // so FilterString can refer to the output column aliases; the closing part is added
            // after GROUP BY under the same test, so the two must stay paired.
            if (!StringUtils.IsEmpty(this.FilterString))
                sql.AppendFormat(" select * from (");

            // The insert has no column list, so the select must list its columns in exactly the
            // order CreateTransTable declares them, starting with FRecCostCenterID and FAMOUNT.
            // Amounts of the receiving rows are summed per GROUP BY key, and detail rows get
            // Normal for both FRowType and FTotalType.
            sql.AppendFormat(" select t2.FCOSTCENTERID as FRecCostCenterID,SUM(t2.FAMOUNT) AS FAMOUNT,{0} as FRowType,{1} as FTotalType, ", ExpenseAllocResult.Normal.GetHashCode(), ExpenseAllocResult.Normal.GetHashCode());

            sql.AppendLine(" MAX(cc02.FNUMBER) as FRecCostCenterNumber,MAX(cc02l.FNAME) as FRecCostCenterName ");
            //集合子表费用归集
            var consFEEAllocTypeValue = ResManager.LoadKDString("费用归集", "003215000010897", SubSystemType.SCMC, new object[0]);
            // t1 is the sending side, so FSendCostCenterID is the cost center the expense came
            // from, while FRecCostCenterID above is the receiver.
            sql.AppendLine(@" ,t1.FCOSTCENTERID as FSendCostCenterID,");

            sql.AppendLine(" ISNULL(t2_Dim.FPRODUCTID,0) as FPRODUCTID,MAX(mat.FNUMBER) as FProductNumber,MAX(matl.FNAME) as FProductName,MAX(matl.FSPECIFICATION) as FSPECIFICATION,");
            sql.AppendLine(" MAX(org01l.FNAME) as FSendOrgName,MAX(org02l.FNAME) as FRecOrgName,");
            // Rows without a work order dimension get a blank type, number and name. The line
            // number is converted to text, which UpdateTempTableData later blanks when it is '0'.
            sql.AppendLine(" ISNULL(t2_Dim.FPROORDERTYPE,' ') as FPROORDERTYPE,ISNULL(MAX(enumItemL.FCAPTION),' ') AS FPROORDERTYPEName,ISNULL(t2_Dim.FPRODUCTNO,' ') as FPROORDERNO,To_Char(t2_Dim.FBILLSeq) as FPROORDERSEQ,");
            // Every detail row gets the same localized bill type name; COLL.FBILLNO and
            // COLLENTRY.FSEQ identify the collection bill and line.
            sql.AppendFormat(" N'{0}' AS FBILLTYPENAME,COLL.FBILLNO,COLLENTRY.FSEQ AS FBILLSEQ,MAX(COLLENTRY.FDATE) as FBILLDATE",
                consFEEAllocTypeValue);
            sql.AppendLine(@" , isnull(workActiv_L.FNAME,N' ')  as FWORKACTIVENAME  ");

            // Picks the standard name by case: a collection line with a work order dimension shows
            // the collection label, otherwise a row with a work activity shows the activity
            // quantity label, otherwise the name of the allocation criterion or a blank.
            sql.AppendFormat(@" , case when  COLLENTRY.FPRODUCTDIMEID>0 then N'{0}' when isnull(t3.FWORKACTIVEID ,0)>0 then N'{1}' else isnull(AllocCriteria_L.FNAME,N' ')  end  as FALLOCSTANDARDNAME  ", strFEEAllocTypeValue, strRateBaseEmpty);
            // Weight and weight total of the process record, 0 when no process record was joined.
            sql.AppendLine(@" , max(isnull( t3.FWEIGHTQTY,0))  as FALLOCSTANDARDVALUE  ");
            sql.AppendLine(@" ,max(isnull(t3.FWEIGHTTOTAL,0))  as FALLOCSTANDARDVALUES  ");
            sql.AppendLine(@" ,t2.FCostItemId,MAX(cost.FNUMBER) as FCOSTITEMID_FNUMBER,MAX(costl.FNAME) as FCOSTITEMID_FNAME");
            sql.AppendLine(" ,t2.FEXPENSEITEMID,MAX(ex.FNUMBER) as FExpNumber,MAX(exl.FNAME) as FExpName ");
            //来源单据类型
            if (IsShowFBillType)
            {
                // Without the flag a blank is selected so the column count and order still match
                // the working table.
                sql.AppendLine(" ,btype_l.FNAME as FSourceBillTypeName");
            }
            else
            {
                sql.AppendLine(" ,' ' as FSourceBillTypeName");
            }
            sql.AppendFormat(" from {0} t1", table_send);
            // Inner join: only sender rows that have receiver rows appear. The process record is
            // optional, so its columns may be null.
            sql.AppendFormat(" inner join {0} t2 on t2.FSENDID = t1.FSENDID", table_rec);
            sql.AppendFormat(" left join {0} t3 on t3.FRECID = t2.FRECID", table_process);
            sql.AppendFormat(@" LEFT JOIN T_CB_COSTALLOCCRITERIA_L AllocCriteria_L ON AllocCriteria_L.FSTANDARDID = t3.FSTDSETID AND AllocCriteria_L.FLOCALEID={0}", LCID);
            // Work order dimension of the receiving row; a left join keeps rows that have none.
            sql.AppendFormat(" LEFT JOIN {0} t2_Dim on t2_Dim.FProductDimeId = t2.FProductDimeId", "T_CB_PROORDERDIME");
            if (!string.IsNullOrWhiteSpace(ProOrderTMP))
            {
                sql.AppendFormat(" left join {0} tm1 on tm1.FPROORDERNO=t2_Dim.FPRODUCTNO and tm1.FPROORDERSEQ=0", ProOrderTMP);
                sql.AppendFormat(" left join {0} tm2 on tm2.FPROORDERNO=t2_Dim.FPRODUCTNO and tm2.FPROORDERSEQ>0 and tm2.FPROORDERSEQ=t2_Dim.FBILLSeq", ProOrderTMP);
            }
            // Links the sender row to its accounting dimension so the collection bill below can be
            // checked against the same accounting system, finance organization and policy.
            sql.AppendLine(" INNER JOIN T_HS_OUTACCTG ACCTG ON ACCTG.FID = t1.FOUTACCTGID");
            sql.AppendLine(" INNER JOIN T_HS_CALDIMENSIONS DIM ON DIM.FDIMENSIONID = ACCTG.FDIMENSIONID");
            sql.AppendLine(" INNER JOIN T_CB_EXPENSECOLLENTRY COLLENTRY ON COLLENTRY.FENTRYID = t1.FBILLENTRYID");
            // The collection bill must share accounting system, accounting organization and policy
            // with the dimension of the sending row; otherwise the row is dropped.
            sql.AppendLine(" INNER JOIN T_CB_EXPENSECOLLECTION COLL ON COLL.FID = COLLENTRY.FID AND COLL.FACCTGSYSTEMID=DIM.FACCTSYSTEMID AND COLL.FACCTGORGID=DIM.FFINORGID AND COLL.FACCTPOLICYID=DIM.FACCTPOLICYID ");
            sql.AppendLine(" INNER JOIN T_CB_COSTCENTER cc01 ON cc01.FCOSTCENTERID = t1.FCOSTCENTERID");
            sql.AppendLine(" INNER JOIN T_CB_COSTCENTER cc02 ON cc02.FCOSTCENTERID = t2.FCOSTCENTERID");

            // Sending and receiving organizations come from the use organization of each cost
            // center; their names are localized by LCID.
            sql.AppendLine(" INNER JOIN T_ORG_ORGANIZATIONS org01 ON org01.FORGID = cc01.FUSEORGID");
            sql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L org01l ON org01l.FORGID = org01.FORGID AND org01l.FLOCALEID={0}", LCID);

            sql.AppendLine(" INNER JOIN T_ORG_ORGANIZATIONS org02 ON org02.FORGID = cc02.FUSEORGID");
            sql.AppendFormat(" LEFT JOIN T_ORG_ORGANIZATIONS_L org02l ON org02l.FORGID = org02.FORGID AND org02l.FLOCALEID={0}", LCID);

            // Expense item and cost item names are looked up with left joins, so rows without them
            // keep null names.
            sql.AppendLine(" LEFT JOIN T_BD_EXPENSE ex ON EX.FEXPID = t2.FEXPENSEITEMID");
            sql.AppendFormat(" LEFT JOIN T_BD_EXPENSE_L exl ON exl.FEXPID = ex.FEXPID AND exl.FLOCALEID={0}", LCID);
            sql.AppendLine(" LEFT JOIN T_HS_COSTITEM cost ON cost.FCostItemId = t2.FCostItemId");
            sql.AppendFormat(" LEFT JOIN T_HS_COSTITEM_L costl ON costl.FCostItemId = cost.FCostItemId AND costl.FLOCALEID={0}", LCID);

            sql.AppendFormat(" LEFT JOIN T_CB_COSTCENTER_L cc02l ON cc02l.FCOSTCENTERID = cc02.FCOSTCENTERID AND cc02l.FLOCALEID={0}", LCID);
            sql.AppendLine(@" LEFT JOIN T_BD_MATERIAL mat ON mat.FMATERIALID = t2_Dim.FPRODUCTID");
            sql.AppendFormat(" LEFT JOIN T_BD_MATERIAL_L matl ON matl.FMATERIALID = mat.FMATERIALID AND matl.FLOCALEID={0}", LCID);
            // Business type caption: enum items with the fixed id ProOrderTypeEnumId whose value
            // equals the dimension's order type.
            sql.AppendFormat(" LEFT JOIN t_META_FORMENUMITEM enumItem ON enumItem.FID = '{0}' ", ProOrderTypeEnumId);
            sql.AppendLine(" AND enumItem.FVALUE = t2_Dim.FPROORDERTYPE");
            sql.AppendFormat(" LEFT JOIN T_META_FORMENUMITEM_L enumItemL ON enumItemL.FENUMID = enumItem.FENUMID AND enumItemL.FLOCALEID = {0}", LCID);
            sql.AppendFormat(" LEFT JOIN T_CB_WORKACTIVITIES_L workActiv_L ON workActiv_L.FWORKACTIVEID = t3.FWORKACTIVEID AND workActiv_L.FLOCALEID={0}", LCID);
            //来源单据类型
            if (IsShowFBillType)
            {
                // Bill type name is looked up only for manufacture and project manufacture order
                // types, matching number, line, type and form id of the dimension.
                sql.AppendFormat(" LEFT JOIN T_CB_PROORDERTYPE type1 ON type1.FNUMBER=t2_Dim.FPRODUCTNO AND type1.FSEQ=t2_Dim.FBILLSEQ ");
                sql.AppendFormat(" AND type1.FPROORDERTYPE= t2_Dim.FPROORDERTYPE AND type1.FFORMID=t2_Dim.FFORMID AND t2_Dim.FPROORDERTYPE IN ('{0}','{1}')",ProOrderType.ManuFacture,ProOrderType.ProjectManufacture);
                sql.AppendFormat(" LEFT JOIN T_BAS_BILLTYPE_L btype_l ON btype_l.FBILLTYPEID=type1.FBILLTYPEID AND btype_l.FLOCALEID={0}",LCID); 
            }

            //条件
            sql.AppendFormat(" WHERE 1=1 {0} ", this.GetFilterSql());
            // When filter work orders exist, a row is kept only if it matched tm1 or tm2.
            if (!string.IsNullOrWhiteSpace(ProOrderTMP))
            {
                sql.AppendFormat(" and (tm1.FPROORDERNO is not null or tm2.FPROORDERNO is not null)");
            }

            // Each non-aggregated selected column must appear here, which is why the criterion and
            // activity names, the dimension id and the activity id are listed for the
            // FALLOCSTANDARDNAME case.
            sql.AppendLine(" GROUP BY t2.FCOSTCENTERID,t2.FCostItemId,t2.FEXPENSEITEMID ");
            sql.AppendLine(" ,t1.FCOSTCENTERID,t2_Dim.FPROORDERTYPE,t2_Dim.FPRODUCTNO,t2_Dim.FBILLSeq,t2_Dim.FPRODUCTID,COLL.FBILLNO,COLLENTRY.FSEQ");
            sql.AppendLine(" , COLLENTRY.FPRODUCTDIMEID, t3.FWORKACTIVEID,AllocCriteria_L.FNAME ,workActiv_L.FNAME ");
            //来源单据类型
            if (IsShowFBillType)
            {
                // Added under the same flag as the selected bill type name and its joins.
                sql.AppendLine(" ,btype_l.FNAME");
            }
            if (!StringUtils.IsEmpty(this.FilterString))
                sql.AppendFormat(" ) T where {0}", this.FilterString);

            createTemp.Add(sql.ToString());
            #region 小计行处理
            // In cost center mode, the detail columns are blanked before the subtotal insert is
            // queued, so the later GROUP BY into strTable folds rows that differ only in those
            // columns into one row per cost center, cost item and expense item.
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.CostCenter)
            {
                sql.Clear();
                sql.AppendFormat(" update {0} set ", tempTableForTrans);
                sql.AppendLine(" FSendCostCenterID=0 ");
                sql.AppendLine(" ,FPRODUCTID=0");
                sql.AppendLine(" ,FProductNumber=N' '");
                sql.AppendLine(" ,FProductName=N' '");
                sql.AppendLine(" ,FSPECIFICATION=N' '");
                sql.AppendLine(" ,FSendOrgName=N' '");
                sql.AppendLine(" ,FRecOrgName=N' '");
                sql.AppendLine(" ,FPROORDERTYPE=' '");
                sql.AppendLine(" ,FPROORDERTYPEName=N' '");
                sql.AppendLine(" ,FPROORDERNO=N' '");
                // FPROORDERSEQ is a text column, so a blank string is written rather than 0.
                sql.AppendLine(" ,FPROORDERSEQ=' '");
                sql.AppendLine(" ,FBILLTYPENAME=N' '");
                sql.AppendLine(" ,FBILLNO=N' '");
                sql.AppendLine(" ,FBILLSEQ=0");
                sql.AppendLine(" ,FWORKACTIVENAME=N' '");
                sql.AppendLine(" ,FALLOCSTANDARDNAME=N' '");
                sql.AppendLine(" ,FALLOCSTANDARDVALUE=0");
                sql.AppendLine(" ,FALLOCSTANDARDVALUES=0 ");

                createTemp.Add(sql.ToString());
            }

            // Subtotals are added for the cost center, work order and bill modes; in no-group mode
            // only detail rows remain.
            if (this.FilterCondition.GroupBy != (int)ExpenseAllocBilllGroupBy.NoGroup)
            {
                createTemp.Add(InsertSubTotal(tempTableForTrans));
            }

            #endregion
            // Runs the insert, the optional blanking and the subtotal insert in that order.
            FINDBUtils.ExecuteBatchWithTime(this.Context, createTemp, 100);
            // 收集统计结果
            CommonFunction.GetAnalyzeTableStat(this.Context, tempTableForTrans);

            // The work order table is only needed by the insert above, so it is dropped as soon as
            // that insert has run.
            if (!string.IsNullOrWhiteSpace(ProOrderTMP))
            {
                //Session关闭前清除临时表
                CommonFunction.DropTempTable(Context, ProOrderTMP, true);
            }
            #endregion
            #endregion
            #region 更新临时表
            // The same list and builder are reused for the copy into strTable.
            createTemp.Clear();
            sql.Clear();
            //添加小数位处理和分组排序字段
            int decimalCount = CommonFunction.GetCurrencyDecimal(this.Context, this.FilterCondition.CurrencyId);
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.CostCenter)
            {
                // KSQL_SEQ receives the sort columns that number the rows; FTotalType leads, then
                // the group keys, then FRowType, so each group's detail and subtotal rows stay
                // together, ordered by FRowType.
                sql.AppendFormat(" SELECT {0} ", string.Format(KSQL_SEQ, "a.FTotalType,a.FRecCostCenterID,a.FRowType,a.FCOSTITEMID_FNUMBER,a.FExpNumber"));
                // Cost center mode selects an explicit column list and sums FAMOUNT, because rows
                // are grouped again below.
                sql.AppendFormat(" ,a.FTotalType,a.FRecCostCenterID,a.FRecCostCenterNumber,a.FRecCostCenterName,a.FRowType,a.FCostItemId,a.FCOSTITEMID_FNUMBER,a.FCOSTITEMID_FNAME");

                sql.AppendFormat(" ,a.FEXPENSEITEMID,a.FExpNumber,a.FExpName,SUM(a.FAMOUNT) AS FAMOUNT,{0} AS FAMOUNTDIGITS" ,
                    decimalCount);
            }
            else if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.ProOrder || this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.NoGroup)
            {
                // Work order and no-group modes number the rows by receiving cost center, then
                // work order, product, row type and bill.
                sql.AppendFormat(" SELECT {0} ", string.Format(KSQL_SEQ, "a.FTotalType,a.FRecCostCenterID,a.FPROORDERTYPE,a.FPROORDERNO,a.FPROORDERSEQ,a.FPRODUCTID,a.FRowType,a.FBILLNO,a.FBILLSEQ,a.FCOSTITEMID_FNUMBER,a.FExpNumber "));
            }
            else if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.Bill)
            {
                // Bill mode numbers the rows by bill number and line first.
                sql.AppendFormat(" SELECT {0} ", string.Format(KSQL_SEQ, "a.FTotalType,a.FBILLNO,a.FBILLSEQ,a.FRowType,a.FCOSTITEMID_FNUMBER,a.FExpNumber,a.FRecCostCenterID,a.FPROORDERTYPE,a.FPROORDERNO,a.FPROORDERSEQ,a.FPRODUCTID "));
            }

            // Modes other than cost center copy every working column unchanged, plus the decimal
            // column.
            if (this.FilterCondition.GroupBy != (int)ExpenseAllocBilllGroupBy.CostCenter)
            {
                sql.AppendFormat(" ,a.*,{0} AS FAMOUNTDIGITS ",
                                decimalCount);
            }

            // SELECT INTO creates strTable from the query, so its columns are those selected
            // above.
            sql.AppendFormat(" into {0} from {1} a ", strTable, tempTableForTrans);
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.CostCenter)
            {
                // Grouping merges the rows blanked by the cost center update; the subtotal rows,
                // with their different FRowType, stay separate.
                sql.AppendFormat(" group by a.FTotalType,a.FRecCostCenterID,a.FRecCostCenterNumber,a.FRecCostCenterName,a.FRowType,a.FCostItemId,a.FCOSTITEMID_FNUMBER,a.FCOSTITEMID_FNAME,a.FEXPENSEITEMID,a.FExpNumber,a.FExpName");
            }
            
            createTemp.Add(sql.ToString());
            // 清理为空的数据
            createTemp.AddRange(this.UpdateTempTableData(strTable));
            FINDBUtils.ExecuteBatchWithTime(this.Context, createTemp, 100);
            // 收集统计结果
            CommonFunction.GetAnalyzeTableStat(this.Context, strTable);
            // The working table is dropped only after strTable has been filled and analyzed.
            CommonFunction.DropTempTable(this.Context, tempTableForTrans, true);
            #endregion
        }

        /// <summary>
        /// 设置明细表头
        /// </summary>
        /// <returns></returns>
        protected override ReportHeader CreateHeaderByDetail()
        {
            // Columns for the no-group mode, in display order; the bill mode reorders them through
            // SetColumnIndex.
            ReportHeader header = new ReportHeader();

            header.AddChild("FRecCostCenterNumber", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FRecCostCenterName", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FPROORDERTYPEName", new LocaleValue(ResManager.LoadKDString("业务类型", "003215000011616", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FSourceBillTypeName", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FPROORDERNO", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FPROORDERSEQ", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FProductNumber", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FProductName", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.SCMC, new object[0]), this.LCID));

            header.AddChild("FBillTypeName", new LocaleValue(ResManager.LoadKDString("来源单据类型", "003215000024459", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FBillNo", new LocaleValue(ResManager.LoadKDString("来源单据编号", "003215000024458", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FBillSeq", new LocaleValue(ResManager.LoadKDString("来源单据行号", "003215000024460", SubSystemType.SCMC, new object[0]), this.LCID));
            // Date and amount columns are declared with their storage type; the amount and the two
            // standard values use decimal storage.
            header.AddChild("FBillDate", new LocaleValue(ResManager.LoadKDString("单据日期", "003215000009783", SubSystemType.SCMC, new object[0]), this.LCID), SqlStorageType.Sqldatetime, true);

            header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FExpNumber", new LocaleValue(ResManager.LoadKDString("子项费用项目编码", "003215000010895", SubSystemType.SCMC, new object[0])));
            header.AddChild("FExpName", new LocaleValue(ResManager.LoadKDString("子项费用项目名称", "003215000010896", SubSystemType.SCMC, new object[0])));
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.SCMC, new object[0]), this.LCID), SqlStorageType.SqlDecimal, true);

            header.AddChild("FSendOrgName", new LocaleValue(ResManager.LoadKDString("来源组织", "003215000009729", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FRecOrgName", new LocaleValue(ResManager.LoadKDString("承担组织", "003215000009730", SubSystemType.SCMC, new object[0]), this.LCID));

            header.AddChild("FWORKACTIVENAME", new LocaleValue(ResManager.LoadKDString("作业活动", "003215000008932", SubSystemType.SCMC, new object[0])));
            header.AddChild("FALLOCSTANDARDNAME", new LocaleValue(ResManager.LoadKDString("费用分配标准", "003215000021787", SubSystemType.SCMC, new object[0])));
            header.AddChild("FALLOCSTANDARDVALUE", new LocaleValue(ResManager.LoadKDString("分配标准值", "003215000021788", SubSystemType.SCMC, new object[0])), SqlStorageType.SqlDecimal, true);
            header.AddChild("FALLOCSTANDARDVALUES", new LocaleValue(ResManager.LoadKDString("分配标准值总量", "003215000021789", SubSystemType.SCMC, new object[0])), SqlStorageType.SqlDecimal, true);
            return header;
        }

        /// <summary>
        /// 成本中心分组
        /// </summary>
        /// <returns></returns>
        protected override ReportHeader CreateHeaderByCostCenterGroup()
        {
            // Cost center mode shows only the columns left after the detail columns are blanked
            // and grouped away.
            ReportHeader header = new ReportHeader();

            header.AddChild("FRecCostCenterNumber", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FRecCostCenterName", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FExpNumber", new LocaleValue(ResManager.LoadKDString("子项费用项目编码", "003215000010895", SubSystemType.SCMC, new object[0])));
            header.AddChild("FExpName", new LocaleValue(ResManager.LoadKDString("子项费用项目名称", "003215000010896", SubSystemType.SCMC, new object[0])));
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.SCMC, new object[0]), this.LCID), SqlStorageType.SqlDecimal, true);

            return header;
        }

        /// <summary>
        /// 来源单据类型分组
        /// </summary>
        /// <returns></returns>
        protected override ReportHeader CreateHeaderBySrcBillGroup()
        {
            // Bill mode lists the source bill and cost item columns first, in the same order
            // SetColumnIndex applies.
            ReportHeader header = new ReportHeader();
            header.AddChild("FBillTypeName", new LocaleValue(ResManager.LoadKDString("来源单据类型", "003215000024459", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FBillNo", new LocaleValue(ResManager.LoadKDString("来源单据编号", "003215000024458", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FBillSeq", new LocaleValue(ResManager.LoadKDString("来源单据行号", "003215000024460", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FBillDate", new LocaleValue(ResManager.LoadKDString("单据日期", "003215000009783", SubSystemType.SCMC, new object[0]), this.LCID), SqlStorageType.Sqldatetime, true);
            header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FExpNumber", new LocaleValue(ResManager.LoadKDString("子项费用项目编码", "003215000010895", SubSystemType.SCMC, new object[0])));
            header.AddChild("FExpName", new LocaleValue(ResManager.LoadKDString("子项费用项目名称", "003215000010896", SubSystemType.SCMC, new object[0])));
            header.AddChild("FRecCostCenterNumber", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FRecCostCenterName", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.SCMC, new object[0]), this.LCID), SqlStorageType.SqlDecimal, true);

            header.AddChild("FPROORDERTYPEName", new LocaleValue(ResManager.LoadKDString("业务类型", "003215000011616", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FSourceBillTypeName", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FPROORDERNO", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FPROORDERSEQ", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FProductNumber", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FProductName", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FSendOrgName", new LocaleValue(ResManager.LoadKDString("来源组织", "003215000009729", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FRecOrgName", new LocaleValue(ResManager.LoadKDString("承担组织", "003215000009730", SubSystemType.SCMC, new object[0]), this.LCID));
            return header;
        }

        /// <summary>
        /// 忽略工单类型
        /// </summary>
        /// <returns></returns>
        protected override ReportHeader CreateHeaderByProOrderGroup()
        {
            // Work order mode keeps the receiving cost center and work order columns first,
            // followed by the source bill, cost item, amount, organization and allocation standard
            // columns.
            ReportHeader header = new ReportHeader();
            header.AddChild("FRecCostCenterNumber", new LocaleValue(ResManager.LoadKDString("成本中心编码", "003215000008926", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FRecCostCenterName", new LocaleValue(ResManager.LoadKDString("成本中心名称", "003215000008929", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FPROORDERTYPEName", new LocaleValue(ResManager.LoadKDString("业务类型", "003215000011616", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FSourceBillTypeName", new LocaleValue(ResManager.LoadKDString("单据类型", "003215000009046", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FPROORDERNO", new LocaleValue(ResManager.LoadKDString("工单编号", "003215000008938", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FPROORDERSEQ", new LocaleValue(ResManager.LoadKDString("工单行号", "003215000008941", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FProductNumber", new LocaleValue(ResManager.LoadKDString("产品编码", "003215000008944", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FProductName", new LocaleValue(ResManager.LoadKDString("产品名称", "003215000008947", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FSPECIFICATION", new LocaleValue(ResManager.LoadKDString("规格型号", "003215000008950", SubSystemType.SCMC, new object[0]), this.LCID));

            header.AddChild("FBillTypeName", new LocaleValue(ResManager.LoadKDString("来源单据类型", "003215000024459", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FBillNo", new LocaleValue(ResManager.LoadKDString("来源单据编号", "003215000024458", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FBillSeq", new LocaleValue(ResManager.LoadKDString("来源单据行号", "003215000024460", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FBillDate", new LocaleValue(ResManager.LoadKDString("单据日期", "003215000009783", SubSystemType.SCMC, new object[0]), this.LCID), SqlStorageType.Sqldatetime, true);

            header.AddChild("FCOSTITEMID_FNUMBER", new LocaleValue(ResManager.LoadKDString("成本项目编码", "003215000010893", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FCOSTITEMID_FNAME", new LocaleValue(ResManager.LoadKDString("成本项目名称", "003215000010894", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FExpNumber", new LocaleValue(ResManager.LoadKDString("子项费用项目编码", "003215000010895", SubSystemType.SCMC, new object[0])));
            header.AddChild("FExpName", new LocaleValue(ResManager.LoadKDString("子项费用项目名称", "003215000010896", SubSystemType.SCMC, new object[0])));
            header.AddChild("FAMOUNT", new LocaleValue(ResManager.LoadKDString("金额", "003215000009088", SubSystemType.SCMC, new object[0]), this.LCID), SqlStorageType.SqlDecimal, true);

            header.AddChild("FSendOrgName", new LocaleValue(ResManager.LoadKDString("来源组织", "003215000009729", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FRecOrgName", new LocaleValue(ResManager.LoadKDString("承担组织", "003215000009730", SubSystemType.SCMC, new object[0]), this.LCID));

            header.AddChild("FALLOCSTANDARDNAME", new LocaleValue(ResManager.LoadKDString("费用分配标准", "003215000021787", SubSystemType.SCMC, new object[0]), this.LCID));
            header.AddChild("FALLOCSTANDARDVALUE", new LocaleValue(ResManager.LoadKDString("分配标准值", "003215000021788", SubSystemType.SCMC, new object[0]), this.LCID), SqlStorageType.SqlDecimal, true);
            header.AddChild("FALLOCSTANDARDVALUES", new LocaleValue(ResManager.LoadKDString("分配标准总权重", "003215000021688", SubSystemType.SCMC, new object[0]), this.LCID), SqlStorageType.SqlDecimal, true);

            return header;
        }

        /// <summary>
        /// 调整列顺序（为了在界面上查询出来后不影响 ，导出时与界面保持一致，在这时调整 列顺序）
        /// </summary>
        protected override void SetColumnIndex(IRptParams filter)
        {
            // Only bill mode is reordered; each key is passed in the same order as
            // CreateHeaderBySrcBillGroup, from bill type through receiving organization.
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.Bill)
            {
                var cols = filter.FilterParameter.ColumnInfo;
                SetColomnIndexByKey(cols, "FBillTypeName");
                SetColomnIndexByKey(cols, "FBillNo");
                SetColomnIndexByKey(cols, "FBillSeq");
                SetColomnIndexByKey(cols, "FBillDate");
                SetColomnIndexByKey(cols, "FCOSTITEMID_FNUMBER");
                SetColomnIndexByKey(cols, "FCOSTITEMID_FNAME");
                SetColomnIndexByKey(cols, "FExpNumber");
                SetColomnIndexByKey(cols, "FExpName");
                SetColomnIndexByKey(cols, "FRecCostCenterNumber");
                SetColomnIndexByKey(cols, "FRecCostCenterName");
                SetColomnIndexByKey(cols, "FAMOUNT");
                SetColomnIndexByKey(cols, "FPROORDERTYPEName");
                SetColomnIndexByKey(cols, "FSourceBillTypeName");
                SetColomnIndexByKey(cols, "FPROORDERNO");
                SetColomnIndexByKey(cols, "FPROORDERSEQ");
                SetColomnIndexByKey(cols, "FProductNumber");
                SetColomnIndexByKey(cols, "FProductName");
                SetColomnIndexByKey(cols, "FSPECIFICATION");
                SetColomnIndexByKey(cols, "FSendOrgName");
                SetColomnIndexByKey(cols, "FRecOrgName");
            }
        }

        #region 临时表处理
        /// <summary>
        /// 插入小计数据
        /// </summary>
        /// <param name="tempTableForTrans"></param>
        private string InsertSubTotal(string tempTableForTrans)
        {
            // Returns one insert statement for the current grouping mode, or an empty string in
            // no-group mode, although the caller only asks for it when a group mode is set.
            StringBuilder sql = new StringBuilder();
            // Localized subtotal label, placed in a different text column in each mode so it shows
            // beside that mode's group key.
            string subTotal = ResManager.LoadKDString("小计", "003215000009707", SubSystemType.SCMC, new object[0]);
            //成本中心汇总
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.CostCenter)
            {
                // One subtotal row per receiving cost center; the label goes into FExpName, and
                // rows are marked Important with FTotalType Normal. Columns left out of the list
                // stay null.
                sql.AppendFormat(" insert /*+append*/ into {0}(FRecCostCenterID,FRecCostCenterNumber,FRecCostCenterName,FExpName,FAmount,FRowType,FTotalType) ", tempTableForTrans);
                sql.AppendFormat(" select FRecCostCenterID,Max(FRecCostCenterNumber),Max(FRecCostCenterName),N'{0}',sum(FAmount) as FAmount,{1} as FRowType,{2} as FTotalType ",
                                                                                                subTotal,
                                                                                                ExpenseAllocResult.Important.GetHashCode(),
                                                                                                ExpenseAllocResult.Normal.GetHashCode());
                
                sql.AppendFormat(" from {0} ", tempTableForTrans);
                sql.AppendFormat(" Group By FRecCostCenterID ");
            }
            //排除工单
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.ProOrder)
            {
                // One subtotal row per receiving cost center, work order type, number, line,
                // product and source bill type name, with the label in FBILLTYPENAME.
                sql.AppendFormat(" insert /*+append*/ into {0} ", tempTableForTrans);
                sql.AppendLine(" (FRecCostCenterID,FRecCostCenterNumber,FRecCostCenterName,FPROORDERTYPE,FPROORDERTYPEName,FPROORDERNO,FPROORDERSEQ,FPRODUCTID,FProductNumber,");
                sql.AppendLine(" FProductName,FSPECIFICATION,FBILLTYPENAME,FAMOUNT,FRowType,FTotalType,FSourceBillTypeName)");
                sql.AppendLine(" select ");
                sql.AppendLine(" FRecCostCenterID,MAX(FRecCostCenterNumber),MAX(FRecCostCenterName), ");
                sql.AppendLine(" FPROORDERTYPE,MAX(FPROORDERTYPEName),FPROORDERNO,FPROORDERSEQ,");
                sql.AppendLine(" FPRODUCTID,MAX(FProductNumber),MAX(FProductName),MAX(FSPECIFICATION),");
                sql.AppendFormat(" N'{0}' AS FBILLTYPENAME, ",
                    subTotal);
                sql.AppendFormat(" SUM(FAMOUNT) AS FAMOUNT,{0} as FRowType ,{1} as FTotalType ", ExpenseAllocResult.Important.GetHashCode(), ExpenseAllocResult.Normal.GetHashCode());
                sql.AppendFormat(" ,FSourceBillTypeName ");
                sql.AppendFormat(" from {0} ", tempTableForTrans);
                sql.AppendFormat(" Group By FRecCostCenterID,FPROORDERTYPE,FPROORDERNO,FPROORDERSEQ,FPRODUCTID,FSourceBillTypeName ");
            }
            //单据
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.Bill)
            {
                // One subtotal row per source bill number and line, with the label in
                // FRecCostCenterNumber. The inner query takes the largest cost item and expense
                // item ids of the group, and the outer joins look up their numbers and names in
                // the user's locale.
                sql.AppendFormat(" insert /*+append*/ into {0} ", tempTableForTrans);
                sql.AppendLine(" (FBILLTYPENAME,FBILLNO,FBILLSEQ,FBillDate,FCostItemId,FCOSTITEMID_FNUMBER,FCOSTITEMID_FNAME,FEXPENSEITEMID,FExpNumber,FExpName,FRecCostCenterNumber,FAMOUNT,");
                sql.AppendLine(" FRowType,FTotalType)");
                sql.AppendLine(" select tmp.FBILLTYPENAME,tmp.FBILLNO,tmp.FBILLSEQ,tmp.FBillDate, ");
                sql.AppendLine(" tmp.FCostItemId,ci.FNUMBER as FCOSTITEMID_FNUMBER,ci_l.FNAME as FCOSTITEMID_FNAME,");
                sql.AppendLine(" tmp.FEXPENSEITEMID,ex.FNUMBER as FExpNumber,ex_l.FNAME as FExpName,tmp.FRecCostCenterNumber,");
                sql.AppendLine(" tmp.FAMOUNT,tmp.FRowType,tmp.FTotalType ");
                sql.AppendLine(" from ");
                sql.AppendLine(" (");
                sql.AppendLine(" select ");
                sql.AppendLine(" MAX(FBILLTYPENAME) as FBILLTYPENAME,FBILLNO,FBILLSEQ,MAX(FBillDate) as FBillDate, ");
                // Example: a bill line split over cost items 5 and 8 gives a subtotal that carries
                // the number and name of cost item 8.
                sql.AppendFormat(" MAX(FCostItemId) as FCostItemId,MAX(FEXPENSEITEMID) as FEXPENSEITEMID,N'{0}' AS FRecCostCenterNumber, ",
                    subTotal);
                sql.AppendLine(" SUM(FAMOUNT) AS FAMOUNT, ");
                sql.AppendFormat(" {0} as FRowType,{1} as FTotalType ", ExpenseAllocResult.Important.GetHashCode(), ExpenseAllocResult.Normal.GetHashCode());
                sql.AppendFormat(" from {0} ", tempTableForTrans);
                sql.AppendFormat(" Group By FBILLNO,FBILLSEQ ");
                sql.AppendLine(" ) tmp ");
                sql.AppendFormat(" left join {0} ci on ci.FCostItemId=tmp.FCostItemId ", "T_HS_COSTITEM");
                sql.AppendFormat(" left join {0} ci_l on ci_l.FCostItemId=ci.FCostItemId and ci_l.FLOCALEID={1} ", "T_HS_COSTITEM_L", this.Context.UserLocale.LCID);
                sql.AppendFormat(" left join {0} ex on ex.FEXPID=tmp.FEXPENSEITEMID ", "T_BD_EXPENSE");
                sql.AppendFormat(" left join {0} ex_l on ex_l.FEXPID=ex.FEXPID and ex_l.FLOCALEID={1} ", "T_BD_EXPENSE_L", this.Context.UserLocale.LCID);
            }
            // Empty when the group mode matches none of the three branches.
            return sql.ToString();
        }

        /// <summary>
        /// Creates the working table; the main insert in InsertDataInToTemp has no column list, so
        /// adding, removing or moving a column here must be mirrored in that select.
        /// </summary>
        private void CreateTransTable(string tempTableForTrans)
        {
            StringBuilder sql = new StringBuilder();
            //创建临时表
            sql.AppendFormat("CREATE TABLE {0}", tempTableForTrans);
            sql.AppendLine(" (");

            sql.AppendLine(" FRecCostCenterID int ,");
            // Amounts and standard values use decimal(28,10).
            sql.AppendLine(" FAmount decimal(28,10),");
            sql.AppendLine(" FRowType smallint, ");
            sql.AppendLine(" FTotalType smallint, ");
            sql.AppendLine(" FRecCostCenterNumber nvarchar(255),");
            sql.AppendLine(" FRecCostCenterName nvarchar(255) ");

            sql.AppendLine(" ,FSendCostCenterID int, ");
            sql.AppendLine(" FPRODUCTID int ,");
            sql.AppendLine(" FProductNumber nvarchar(255),");
            sql.AppendLine(" FProductName nvarchar(255) ,");
            sql.AppendLine(" FSPECIFICATION nvarchar(510),");
            sql.AppendLine(" FSendOrgName nvarchar(255) ,");
            sql.AppendLine(" FRecOrgName nvarchar(255) ,");
            sql.AppendLine(" FPROORDERTYPE varchar(255),");
            sql.AppendLine(" FPROORDERTYPEName nvarchar(255) ,");
            sql.AppendLine(" FPROORDERNO nvarchar(255),");
            // Work order line is stored as text so blank strings can replace the zero line.
            sql.AppendLine(" FPROORDERSEQ varchar(30), ");
            sql.AppendLine(" FBILLTYPENAME nvarchar(255) ,");
            sql.AppendLine(" FBILLNO nvarchar(255),");
            sql.AppendLine(" FBILLSEQ int, ");
            sql.AppendLine(" FBILLDATE datetime null, ");

            sql.AppendLine(" FWORKACTIVENAME   nvarchar(255),");
            sql.AppendLine(" FALLOCSTANDARDNAME nvarchar(255),   ");
            sql.AppendLine(" FALLOCSTANDARDVALUE decimal(28,10), ");
            sql.AppendLine(" FALLOCSTANDARDVALUES decimal(28,10) ");
            //集合子表品目
            sql.AppendLine(" ,FCostItemId		   int,");
            sql.AppendLine(" FCOSTITEMID_FNUMBER     varchar(255) ,");
            sql.AppendLine(" FCOSTITEMID_FNAME       nvarchar(255),");
            sql.AppendLine(" FEXPENSEITEMID int, ");
            sql.AppendLine(" FExpNumber nvarchar(255),");
            sql.AppendLine(" FExpName nvarchar(255)");
            sql.AppendLine(" ,FSourceBillTypeName nvarchar(255) ");
            sql.AppendLine(")");

            DBUtils.Execute(this.Context, sql.ToString());
        }

        /// <summary>
        /// 清理为空的数据
        /// </summary>
        /// <param name="strTable"></param>
        /// <returns></returns>
        private List<string> UpdateTempTableData(string strTable)
        {
            // Builds the cleanup statements run on strTable after the copy; each mode's blanking
            // touches only Normal rows, so group key values remain on the subtotal rows.
            List<string> UpDateSql = new List<string>();
            StringBuilder sqlUpdate = new StringBuilder();
            // 统一更新工单序列为 0 为 ' ' 类型
            if (this.FilterCondition.GroupBy != (int)ExpenseAllocBilllGroupBy.CostCenter)
            {
                // In every mode except cost center, a line number of '0' (order-level dimension,
                // or subtotal rows copied as text) shows as blank.
                sqlUpdate.AppendFormat(" update {0} set FPROORDERSEQ= ' ' where FPROORDERSEQ='0' ", strTable);
                UpDateSql.Add(sqlUpdate.ToString());
                sqlUpdate.Clear();
            }
            //成本中心汇总
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.CostCenter)
            {
                // Detail rows lose the cost center number and name, which remain only on the
                // subtotal row of each cost center.
                sqlUpdate.AppendFormat(" update {0} set FRecCostCenterNumber= ' ',FRecCostCenterName=' ' ", strTable);
                sqlUpdate.AppendFormat(" where FRowType={0} ", ExpenseAllocResult.Normal.GetHashCode());
                UpDateSql.Add(sqlUpdate.ToString());
                sqlUpdate.Clear();
            }
            //排除工单汇总
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.ProOrder)
            {
                // Detail rows lose the cost center and work order columns, which are kept on the
                // work order subtotal row.
                sqlUpdate.AppendFormat(" update {0} set FRecCostCenterNumber= ' ',FRecCostCenterName=' ',FPROORDERTYPEName=' ',FPROORDERNO=' ',FPROORDERSEQ=' ', ", strTable);
                sqlUpdate.AppendLine(" FProductNumber=' ',FProductName=' ',FSPECIFICATION=' ',FSourceBillTypeName=' ' ");
                sqlUpdate.AppendFormat(" where FRowType={0} ", ExpenseAllocResult.Normal.GetHashCode());
                UpDateSql.Add(sqlUpdate.ToString());
                sqlUpdate.Clear();
            }
            //来源单据类型汇总
            if (this.FilterCondition.GroupBy == (int)ExpenseAllocBilllGroupBy.Bill)
            {
                // Detail rows lose the bill columns and cost item and expense names; FBILLSEQ and
                // FBILLDATE are set to null rather than blank because they are not text columns.
                sqlUpdate.AppendFormat(" update {0} set FBILLTYPENAME= ' ',FBILLNO=' ',FBILLSEQ=null,FBILLDATE=null,FExpNumber=' ',FExpName=' ',FCOSTITEMID_FNUMBER=' ',FCOSTITEMID_FNAME=' ' ", strTable);
                sqlUpdate.AppendFormat(" where FRowType={0} ", ExpenseAllocResult.Normal.GetHashCode());
                UpDateSql.Add(sqlUpdate.ToString());
                sqlUpdate.Clear();
            }
            // Empty list in no-group mode, since none of the three mode branches applies and the
            // line blanking only runs for other modes.
            return UpDateSql;
        }

        #endregion
    }
}
