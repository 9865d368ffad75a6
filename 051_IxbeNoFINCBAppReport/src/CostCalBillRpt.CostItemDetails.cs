/*
 * Builds the SQL statements that fill a report temp table with product cost calculation rows. The
 * first statement inserts one header row per production order line. When the report shows detail
 * by cost item or by expense, a second statement inserts per-item detail rows and a third
 * overwrites each header's amounts with the sums of its detail rows. The methods only append
 * SqlObject entries to a list the caller owns, so list order is run order. Header rows carry
 * GetDefaultFBillNoSeq() in FBillNoSeq and detail rows carry '1'. The detail insert only selects
 * products whose header row is already in the table, so the header insert must be queued first.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace IxbeNo.FIN.CB.App.Report
{
    public partial class CostCalBillRpt : AbstractCBReportService 
    {
        /// <summary>
        /// 生成产品启用成本计算单SQL
        /// </summary>
        protected virtual void ProductCal(List<SqlObject> sqlobjs, string strTempTable)
        {
            #region 产品
            // Supplies the localized labels used by the production type case expression below.
            CBInternationalConst consts = new CBInternationalConst();
            StringBuilder sb = new StringBuilder();
            // The insert is positional, so each name in this column list must line up with the
            // select expression in the same place; adding a column means adding it in both lists.
            sb.AppendFormat(" Insert /*+append*/ into {0} (FID,FYearPeriod,FYearPeriodSeq,FOrderBillNo,FOrderBillSeq,FPRODUCTEDTYPE,FCOSTCENTERID,FPRODUCTID", strTempTable);
            sb.AppendLine(" ,FProductDimeId,FPRODUCTNO,FBillNoSeq,FBILLSeq,FBILLSTATUS,FPRODUCTID_FNUMBER,FPRODUCTID_FNAME,FSPECIFICATION,FCOSTCENTERNUMBER,FCOSTCENTERNAME");
            sb.AppendLine(" ,FBATCHFIELD_FNAME,FMTONO,FBOMNUMBERFIELD_FNUMBER,FAuxPropId,FBASICUNITFIELD_FNAME,FQTYDIGITS,FAMOUNTDIGITS,FPlanQty");
            sb.AppendLine(" ,FBeginQty,FBeginAmount,FCurrInputQty,FCurrInputAmount,FAdjCurrInputQty,FAdjCurrInputAmount,FSumCurrInputQty,FSumCurrInputAmount");
            sb.AppendLine(" ,FSumInputQty,FSumInputAmount,FEndQty,FEndAmount,FCompleteQty,FProductUseCost,FCompleteAmount,FSumQualifiedInQty,FSumQualifiedInAmount");
            sb.AppendLine(" ,FSumDysInQty,FSumDysInAmount,FSumWasteInQty,FSumWasteInAmount,FSumCompleteQty,FSumProductUseCost,FSumCompleteAmount,FBILLTYPENAME)");
            // FYearPeriod is display text: the year, a localized year label, the period, then a
            // localized period label.
            sb.AppendFormat(" select product.FID,tochar(acctg.FYear) || N'{0}' || tochar(acctg.FPeriod) || N'{1}'", ResManager.LoadKDString("年", "003215000010515", SubSystemType.FIN), ResManager.LoadKDString("期", "003215000010516", SubSystemType.FIN));
            // FYearPeriodSeq is year*100+period, so period 12 of year Y (Y*100+12) sorts before
            // period 1 of Y+1 ((Y+1)*100+1); the range parameters below use the same encoding. An
            // order sequence of 0 is shown as a blank.
            sb.AppendLine(" ,acctg.FYear*100+acctg.FPeriod,product.FORDERBILLNO,case when product.FOrderBillSeq=0 then ' ' else tochar(product.FOrderBillSeq) end");
            // Three order type values get their own labels, and any other value falls through to
            // the fourth label.
            sb.AppendFormat(" ,case when productDime.FPROORDERTYPE='{0}' then N'{1}' when productDime.FPROORDERTYPE='{2}' then N'{3}' when productDime.FPROORDERTYPE='{4}' then N'{5}' else N'{6}' end"
                           , ProOrderType.FGeneral, consts.Producted_Comm, ProOrderType.FEmulation, consts.Producted_Sim, ProOrderType.FUnRemember, consts.Producted_Rem, consts.Producted_WW);
            sb.AppendLine(" ,tochar(productDime.FCOSTCENTERID),tochar(productDime.FPRODUCTID)");
            // This call stamps header rows with the default sequence value, which the detail
            // insert and the amount update later use to find headers. The format string ends in a
            // comma with no newline, so the status column on the next line continues the same
            // select list.
            sb.AppendFormat(" ,product.FPRODUCTDIMEID,productDime.FPRODUCTNO, '{0}',case when productDime.FBILLSeq=0 then ' ' else tochar(productDime.FBILLSeq) end,", GetDefaultFBillNoSeq());
            sb.AppendFormat(" product.FBUSINESSSTATUS AS FBILLSTATUS");
            // The name and number joins are left joins, so a missing translation or cost center
            // gives null, which isnull turns into a blank for the report.
            sb.AppendLine(" ,product_M.FNUMBER,isnull(material_L.FName,' '),isnull(material_L.FSpecification,' '),isnull(center.FNumber,' '),isnull(center_L.FName,' ')");
            // Quantity digits come from the base unit's precision, and amount digits come from the
            // filter through @FAMOUNTDIGITS.
            sb.AppendLine(" ,isnull(lot.FNumber,' '),isnull(productDime.FMTONO,N' '),isnull(bom.FNumber,' '),product.FAuxPropId,isnull(unit_L.FName,' '),unit.FPrecision,@FAMOUNTDIGITS");
            sb.AppendLine(" ,product.FPlanQty,masResult.FBeginQty,masResult.FBeginAmount,masResult.FCurrInputQty,masResult.FCurrInputAmount");
            // FSumCurrInput* receives current plus adjusted input, and FSumInput* receives the
            // result table's cumulative FSumCurrInput* figures; the detail insert keeps the same
            // mapping.
            sb.AppendLine(" ,masResult.FAdjCurrInputQty,masResult.FAdjCurrInputAmount,masResult.FCurrInputQty+masResult.FAdjCurrInputQty");
            sb.AppendLine(" ,masResult.FCurrInputAmount+masResult.FAdjCurrInputAmount,masResult.FSumCurrInputQty,masResult.FSumCurrInputAmount");
            // Completed quantity is qualified plus dys plus waste in-quantity.
            sb.AppendLine(" ,masResult.FEndQty,masResult.FEndAmount,masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty");
            // Unit cost is completed amount over completed quantity, rounded to 10 places, and 0
            // when the quantity is 0. Example: in-quantities 80, 10 and 10 with amounts 400, 50
            // and 50 give 500/100 = 5.
            sb.AppendLine(" ,case when masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty=0 then 0 else round((masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount)/(masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty),10) end");
            sb.AppendLine(" ,masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount,masResult.FSumQualifiedInQty");
            sb.AppendLine(" ,masResult.FSumQualifiedInAmount,masResult.FSumDysInQty,masResult.FSumDysInAmount,masResult.FSumWasteInQty");
            sb.AppendLine(" ,masResult.FSumWasteInAmount,masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty");
            // Same rule on the cumulative figures; a zero cumulative quantity gives 0 instead of a
            // division error.
            sb.AppendLine(" ,case when masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty=0 then 0 else round((masResult.FSumQualifiedInAmount+masResult.FSumDysInAmount+masResult.FSumWasteInAmount)/(masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty),10) end");
            sb.AppendLine(" ,masResult.FSumQualifiedInAmount+masResult.FSumDysInAmount+masResult.FSumWasteInAmount ");
            sb.AppendLine(" ,ISNULL(btype_l.FNAME,N' ') as FBILLTYPENAME");

            // The inner joins keep only products that have an expense result, a dimension row, an
            // accounting period, a material and a base unit; the remaining joins only add text.
            sb.AppendFormat("  from {0} product \n", CostCalRptPara.CB_PROORDERINFO);
            sb.AppendFormat("    inner join {0} masResult on product.FID=masResult.FID  \n", CostCalRptPara.CB_CostCalExpense);
            sb.AppendFormat("    inner join {0} productDime on product.FProductDimeId=productDime.FProductDimeId  \n", "T_CB_PROORDERDIME");
            sb.AppendFormat("    inner join {0} acctg on product.FACCTGID=acctg.FId \n", "T_HS_OUTACCTG");
            sb.AppendFormat("    inner join {0} product_M on productDime.FPRODUCTID=product_M.FMATERIALID  \n", "t_bd_Material");
            // The user's locale id is formatted straight into the SQL text, so each translated
            // name comes from one locale only.
            sb.AppendFormat("    left join {0} material_L on material_L.FMaterialId=product_M.FMATERIALID and material_L.FLOCALEID={1} \n", "t_bd_Material_l", Context.UserLocale.LCID);
            sb.AppendFormat("    inner join {0} baseunit on baseunit.FMaterialId=product_M.FMATERIALID  \n", "T_BD_MATERIALBASE");
            sb.AppendFormat("    inner join {0} unit on baseunit.FBaseUnitId=unit.FUNITID \n", "T_BD_UNIT");
            sb.AppendFormat("    left join {0} unit_L on unit.FUNITID=unit_L.FUNITID and unit_L.FLOCALEID={1} \n", "T_BD_UNIT_L", Context.UserLocale.LCID);
            sb.AppendFormat("    left join {0} center on productDime.FCOSTCENTERID=center.FCOSTCENTERID  \n", "T_CB_COSTCENTER");
            sb.AppendFormat("    left join {0} center_L on center_L.FCOSTCENTERID=center.FCOSTCENTERID and center_L.FLOCALEID={1} \n", "T_CB_COSTCENTER_L", Context.UserLocale.LCID);
            sb.AppendFormat("    left join {0} bom on product.FBOMId=bom.FID \n", "t_eng_bom");
            sb.AppendFormat("    left join {0} lot on product.FLOT=lot.FLOTID \n", "T_BD_LOTMASTER");
            sb.AppendFormat("    left join {0} btype_l on btype_l.FBILLTYPEID=product.FBILLTYPEID and btype_l.FLOCALEID={1} \n", "T_BAS_BILLTYPE_L", Context.UserLocale.LCID);
            // Only rows flagged FENDINITKEY='1' that belong to the filter's accounting dimension
            // are selected.
            sb.AppendLine("  where product.FENDINITKEY='1' and acctg.FDIMENSIONID=@FDIMEID  ");

            // Both ends of the year-period range are inclusive.
            sb.AppendLine("and acctg.FYEAR*100+acctg.FPERIOD >= @FSTARTACCTGID and acctg.FYEAR*100+acctg.FPERIOD <= @FENDACCTGID");

            // With this option on, a product is dropped when all three in-quantities and current
            // input quantity are 0 and the combined current input and in amounts are 0.
            if (FilterCondition.NoInCompNoShow)
            {
                sb.AppendLine(" and  (masResult.FQualifiedInQty<>0 or masResult.FDysInQty<>0 or masResult.FWasteInQty<>0 or masResult.FCurrInputQty <>0  ");
                sb.AppendLine(" or  masResult.FCurrInputAmount+masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount<>0  )");
            }
            // Parameters are bound by name, and @FAMOUNTDIGITS is also read by the select list,
            // not only by the where clause.
            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@FAMOUNTDIGITS", DbType.Int32, FilterCondition.AmountDigits));
            paramList.Add(new SqlParam("@FDIMEID", DbType.Int64, FilterCondition.DimeId));
            paramList.Add(new SqlParam("@FSTARTACCTGID", DbType.Int64, (FilterCondition.Year * 100 + FilterCondition.Period)));
            paramList.Add(new SqlParam("@FENDACCTGID", DbType.Int64, (FilterCondition.EndYear * 100 + FilterCondition.EndPeriod)));
            // These helpers receive the builder and the parameter list after the where clause, so
            // anything they append lands in this statement's conditions and parameters.
            joinFilterSql(sb, paramList);
            CostItemExistsFilter(sb, paramList);
            ExpenseItemExistsFilter(sb, paramList);
            // Each statement goes into the list as its own SqlObject with its own parameter list.
            sqlobjs.Add(new SqlObject(sb.ToString(), paramList));

            #endregion 产品
        }

        /// <summary>
        /// 获取默认变更序列
        /// </summary>
        protected virtual string GetDefaultFBillNoSeq()
        {
            // Header rows are marked with a single space. Detail rows use the literal '1', so an
            // override must return a different value or headers and details can no longer be told
            // apart in the insert filter and the update.
            return " ";
        }

        /// <summary>
        /// 如果需要勾选某个费用项目显示明细则执行此SQL
        /// </summary>
        private void ShowCostItemDetial(List<SqlObject> sqlobjs, string strTempTable)
        {
            // Each mode fills these strings and the rest of the method splices them into one
            // statement. selectalias and selectstr must name the same columns in the same order,
            // and columnstr must list every non-aggregated column that selectstr adds.
            string selectalias = string.Empty;
            string selectstr = string.Empty;
            string joinstr = string.Empty;
            string columnstr = string.Empty;
            string ordercolstr = string.Empty;
            // The mode's filter method; it is invoked after the where clause so it can append
            // conditions and parameters.
            Action<StringBuilder, List<SqlParam>> action = null;
            StringBuilder sb = new StringBuilder();

            // Cost item mode reads the expense result and its detail table; the other branch reads
            // the material tables and splits by expense.
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.FCostItem) 
            {//按费用项目
                selectalias = ",FCostItemId,FCOSTITEMID_FNUMBER,FCOSTITEMID_FNAME,FProductUseCost,FSumProductUseCost,FALLOSTD_FNAME";
                // Per-item unit cost divides that item's summed amounts by the product's completed
                // quantity. max() is used because the same product-level quantity repeats on every
                // joined detail row. Example: items of 300 and 200 on a quantity of 100 give 3 and
                // 2, whose sum 5 matches the header's 500/100.
                selectstr = @",costitem.FCOSTITEMID,costitem.FNUMBER,isnull(costitem_L.FNAME,' ')
                        ,case when max(masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty)=0 then 0 else round(sum(masDetail.FQualifiedInAmount+masDetail.FDysInAmount+masDetail.FWasteInAmount)/max(masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty),10) end
                        ,case when max(masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty)=0 then 0 else round(sum(masDetail.FSumQualifiedInAmount+masDetail.FSumDysInAmount+masDetail.FSumWasteInAmount)/max(masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty),10) end
                        ,isnull(iteml.FCAPTION,N' ') ";
                // Detail rows hang off result entries through FENTRYID, so one product can yield
                // several rows per cost item before grouping.
                sb.AppendFormat("inner join {0} masResult on product.FID=masResult.FID \n", CostCalRptPara.CB_CostCalExpense);
                sb.AppendFormat("inner join {0} masDetail on masResult.FENTRYID=masDetail.FENTRYID \n", CostCalRptPara.CB_CostCalExpenseDetail);
                sb.AppendFormat("inner join {0} costitem on masDetail.FCOSTITEMID=costitem.FCOSTITEMID \n", "T_HS_COSTITEM");
                sb.AppendFormat("left join {0} costitem_L on costitem_L.FCOSTITEMID=costitem.FCOSTITEMID and costitem_L.FLOCALEID={1} \n", "T_HS_COSTITEM_L", Context.UserLocale.LCID);
                // Looks up the entries of one fixed enumeration whose value equals the allocation
                // standard rendered as text; the caption on the next join becomes FALLOSTD_FNAME.
                sb.AppendFormat(" left join {0} item on item.fid='3609c059-e948-435f-8de6-1dfa2fb293a3' and item.FVALUE =tochar(masDetail.FAlloStd) ", "T_META_FORMENUMITEM");
                sb.AppendFormat(" left join {0} iteml on item.FENUMID=iteml.FENUMID and iteml.FLOCALEID={1} ", "T_META_FORMENUMITEM_L", Context.UserLocale.LCID);
                // The join text is copied out here because sb is cleared and reused for the full
                // statement.
                joinstr = sb.ToString();
                action = CostItemFilter;
                columnstr = ",costitem.FCOSTITEMID,costitem.FNUMBER,costitem_L.FNAME,iteml.FCAPTION";
                ordercolstr = ",costitem.FNUMBER";
            }
            else
            {//按费用科目
                selectalias = ",FExpensesItemId,FEXPENSEITEMFIELD_FNUMBER,FEXPENSEITEMFIELD_FNAME,FProductUseCost,FSumProductUseCost";
                // In this mode quantities come from the expense result aliased as result, while
                // amounts come from the material detail rows grouped by expense.
                selectstr = @",exp.FEXPID,exp.FNUMBER,isnull(exp_L.FNAME,' ')
                            ,case when max(result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty)=0 then 0 else round(sum(masDetail.FQualifiedInAmount+masDetail.FDysInAmount+masDetail.FWasteInAmount)/max(result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty),10) end
                            ,case when max(result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty)=0 then 0 else round(sum(masDetail.FSumQualifiedInAmount+masDetail.FSumDysInAmount+masDetail.FSumWasteInAmount)/max(result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty),10) end";
                sb.AppendFormat("inner join {0} result on product.FID=result.FID \n", CostCalRptPara.CB_CostCalExpense);
                sb.AppendFormat("inner join {0} masResult on product.FID=masResult.FID \n", CostCalRptPara.CB_CostMatterial);
                sb.AppendFormat("inner join {0} masDetail on masResult.FENTRYID=masDetail.FENTRYID \n", CostCalRptPara.CB_CostMatterialDetail);
                sb.AppendFormat("inner join {0} exp on masDetail.FExpensesItemId=exp.FEXPID \n", "T_BD_EXPENSE");
                sb.AppendFormat("left join {0} exp_L on exp_L.FEXPID=exp.FEXPID and exp_L.FLOCALEID={1} \n", "T_BD_EXPENSE_L", Context.UserLocale.LCID);
                joinstr = sb.ToString();
                action = ExpenseItemFilter;
                columnstr = ",exp.FEXPID,exp.FNUMBER,exp_L.FNAME";
                ordercolstr = ",exp.FNUMBER";
            }
            // The join text survives in joinstr, so the builder can be emptied for the insert.
            sb.Clear();
            sb.AppendFormat(" Insert /*+append*/ into {0} (FID,FYearPeriodSeq,FProductDimeId,FBillNoSeq,FAMOUNTDIGITS,FCOSTCENTERID,FPRODUCTID", strTempTable);
            sb.AppendLine(selectalias);
            sb.AppendLine(" ,FBeginAmount,FCurrInputAmount,FAdjCurrInputAmount,FSumCurrInputAmount,FSumInputAmount,FEndAmount");
            sb.AppendLine(" ,FCompleteAmount,FSumQualifiedInAmount,FSumDysInAmount,FSumWasteInAmount,FSumCompleteAmount)");
            // Detail rows get the literal '1' as FBillNoSeq and carry no name or number columns
            // for the product.
            sb.AppendLine(" select product.FID,acctg.FYear*100+acctg.FPeriod,product.FPRODUCTDIMEID,'1',@FAMOUNTDIGITS ,tochar(productDime.FCOSTCENTERID),tochar(productDime.FPRODUCTID)");
            sb.AppendLine(selectstr);
            // These sums follow the header insert's mapping: current plus adjusted input goes to
            // FSumCurrInputAmount, and cumulative input goes to FSumInputAmount.
            sb.AppendLine(" ,sum(masDetail.FBEGINAMOUNT),sum(masDetail.FCurrInputAmount),sum(masDetail.FAdjCurrInputAmount)");
            sb.AppendLine(" ,sum(masDetail.FCurrInputAmount+masDetail.FAdjCurrInputAmount),sum(masDetail.FSumCurrInputAmount),sum(masDetail.FEndAmount)");
            sb.AppendLine(" ,sum(masDetail.FQualifiedInAmount+masDetail.FDysInAmount+masDetail.FWasteInAmount)");
            sb.AppendLine(" ,sum(masDetail.FSumQualifiedInAmount),sum(masDetail.FSumDysInAmount),sum(masDetail.FSumWasteInAmount)");
            sb.AppendLine(" ,sum(masDetail.FSumQualifiedInAmount+masDetail.FSumDysInAmount+masDetail.FSumWasteInAmount)");
            sb.AppendFormat(" from {0} product\n", CostCalRptPara.CB_PROORDERINFO);
            sb.AppendFormat("    inner join {0} productDime on product.FProductDimeId=productDime.FProductDimeId \n", "T_CB_PROORDERDIME");
            sb.AppendFormat("    inner join {0} acctg on product.FACCTGID=acctg.FId\n", "T_HS_OUTACCTG");
            sb.AppendLine(joinstr);
            // Only products that already have a header row in the temp table are selected, so the
            // header insert has to run before this one.
            sb.AppendFormat(" where exists (select 1 from {0} temp where product.FID = temp.FID and temp.FBillNoSeq = '{1}')", strTempTable, GetDefaultFBillNoSeq());
            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@FAMOUNTDIGITS", DbType.Int32, FilterCondition.AmountDigits));
            // The mode's filter appends its conditions after the exists clause and may add to
            // paramList.
            action(sb, paramList);
            // Grouping by product and period plus the mode's item columns yields one detail row
            // per product per cost item or expense.
            sb.AppendLine(" group by product.FID,acctg.FYear,acctg.FPeriod,product.FPRODUCTDIMEID,productDime.FCOSTCENTERID,productDime.FPRODUCTID");
            sb.AppendLine(columnstr);
            // Both branches set ordercolstr, so the order by is appended in each mode.
            if (!string.IsNullOrWhiteSpace(ordercolstr))
            {
                sb.AppendFormat(" order by acctg.FYear,acctg.FPeriod,product.FPRODUCTDIMEID,productDime.FCOSTCENTERID,productDime.FPRODUCTID {0}", ordercolstr);
            }
            sqlobjs.Add(new SqlObject(sb.ToString(), paramList));

            sb.Clear();
            // The update that copies detail sums into headers uses a different statement on
            // Oracle.
            if (Context.DatabaseType != DatabaseType.Oracle)
            {
                // Sets each header row's amounts and unit costs from t3, which holds, for each
                // FID, the sums over that product's detail rows.
                sb.AppendFormat("update {0} as t1 set (FBeginAmount,FCurrInputAmount,FAdjCurrInputAmount,FSumCurrInputAmount,FSumInputAmount", strTempTable);
                sb.AppendLine(",FEndAmount,FProductUseCost,FSumProductUseCost,FCompleteAmount,FSumQualifiedInAmount,FSumDysInAmount,FSumWasteInAmount,FSumCompleteAmount)=(");
                sb.AppendLine("select t3.FBeginAmount,t3.FCurrInputAmount,t3.FAdjCurrInputAmount,t3.FSumCurrInputAmount,t3.FSumInputAmount");
                sb.AppendLine(",t3.FEndAmount,t3.FProductUseCost,t3.FSumProductUseCost,t3.FCompleteAmount,t3.FSumQualifiedInAmount,t3.FSumDysInAmount,t3.FSumWasteInAmount,t3.FSumCompleteAmount");
                sb.AppendLine("from (select t2.FID,sum(t2.FBeginAmount) as FBeginAmount,sum(t2.FCurrInputAmount) as FCurrInputAmount");
                sb.AppendLine(",sum(t2.FAdjCurrInputAmount) as FAdjCurrInputAmount,sum(t2.FSumCurrInputAmount) as FSumCurrInputAmount");
                sb.AppendLine(",sum(t2.FSumInputAmount) as FSumInputAmount,sum(t2.FEndAmount) as FEndAmount,sum(t2.FSumDysInAmount) as FSumDysInAmount");
                sb.AppendLine(",sum(t2.FProductUseCost) as FProductUseCost,sum(t2.FSumProductUseCost) as FSumProductUseCost,sum(t2.FCompleteAmount) as FCompleteAmount,sum(t2.FSumQualifiedInAmount) as FSumQualifiedInAmount");
                sb.AppendLine(",sum(t2.FSumWasteInAmount) as FSumWasteInAmount,sum(t2.FSumCompleteAmount) as FSumCompleteAmount");
                sb.AppendFormat(" from {0} t2 ", strTempTable);
                // Only detail rows are summed; the header's own figures are not added in.
                sb.AppendLine("where t2.FBillNoSeq = '1' ");
                sb.AppendLine("group by t2.FID ) t3");
                // The subquery matches header rows only; the outer filter limits the update to
                // header rows that have detail rows, so no other row is set to null.
                sb.AppendFormat(" where t1.FID=t3.FID and t1.FBillNoSeq = '{0}')", GetDefaultFBillNoSeq());
                sb.AppendFormat(" where t1.FBillNoSeq = '{0}' and exists (select 1 from {1} t4 where t4.FID = t1.FID and t4.FBillNoSeq = '1')", GetDefaultFBillNoSeq(), strTempTable);
            }
            else
            {
                // The builder itself receives the merge statement, so the returned string is not
                // needed here.
                UpdateCostItemAmountForOracle(sb, strTempTable);
            }
            // The update is queued after the detail insert so that it sees the rows that insert
            // adds.
            sqlobjs.Add(new SqlObject(sb.ToString(), paramList));
        }

        private string UpdateCostItemAmountForOracle2(StringBuilder sb, string strTempTable)
        {
            sb.AppendFormat("/*dialect*/ merge into {0} t0 using ", strTempTable);
            sb.AppendLine(" ( ");
            sb.AppendLine(" select t1.FID,sum(t1.FBeginAmount) as FBeginAmount,sum(t1.FCurrInputAmount) as FCurrInputAmount, ");
            sb.AppendLine(" sum(t1.FAdjCurrInputAmount) as FAdjCurrInputAmount,sum(t1.FSumCurrInputAmount) as FSumCurrInputAmount, ");
            sb.AppendLine(" sum(t1.FSumInputAmount) as FSumInputAmount,sum(t1.FEndAmount) as FEndAmount,sum(t1.FSumDysInAmount) as FSumDysInAmount, ");
            sb.AppendLine(" sum(t1.FProductUseCost) as FProductUseCost,sum(t1.FSumProductUseCost) as FSumProductUseCost,sum(t1.FCompleteAmount) as FCompleteAmount, ");
            sb.AppendLine(" sum(t1.FSumQualifiedInAmount) as FSumQualifiedInAmount,sum(t1.FSumWasteInAmount) as FSumWasteInAmount,sum(t1.FSumCompleteAmount) as FSumCompleteAmount ");
            sb.AppendFormat(" from {0} t1 ", strTempTable);
            sb.AppendLine(" where t1.FBillNoSeq = '111' ");
            sb.AppendLine(" group by t1.FID ");
            sb.AppendLine("  ) t2 ");
            sb.AppendLine(" on (t0.FID=t2.FID) ");
            sb.AppendLine(" WHEN MATCHED THEN UPDATE SET t0.FBeginAmount=t2.FBeginAmount,t0.FCurrInputAmount=t2.FCurrInputAmount,t0.FAdjCurrInputAmount=t2.FAdjCurrInputAmount, ");
            sb.AppendLine(" t0.FSumCurrInputAmount=t2.FSumCurrInputAmount,t0.FSumInputAmount=t2.FSumInputAmount,t0.FEndAmount=t2.FEndAmount,t0.FProductUseCost=t2.FProductUseCost, ");
            sb.AppendLine(" t0.FSumProductUseCost=t2.FSumProductUseCost,t0.FCompleteAmount=t2.FCompleteAmount,t0.FSumQualifiedInAmount=t2.FSumQualifiedInAmount, ");
            sb.AppendLine(" t0.FSumDysInAmount=t2.FSumDysInAmount,t0.FSumWasteInAmount=t2.FSumWasteInAmount,t0.FSumCompleteAmount=t2.FSumCompleteAmount ");
            sb.AppendFormat(" where t0.FBillNoSeq = '{0}' ", GetDefaultFBillNoSeq());
            return sb.ToString();
        }

        /// <summary>
        /// Oracle form of the header update: a merge whose source sums the detail rows of each FID.
        /// </summary>
        private string UpdateCostItemAmountForOracle(StringBuilder sb, string strTempTable)
        {
            sb.AppendFormat("/*dialect*/ merge into {0} t0 using ", strTempTable);
            sb.AppendLine(" ( ");
            sb.AppendLine(" select t1.FID,sum(t1.FBeginAmount) as FBeginAmount,sum(t1.FCurrInputAmount) as FCurrInputAmount, ");
            sb.AppendLine(" sum(t1.FAdjCurrInputAmount) as FAdjCurrInputAmount,sum(t1.FSumCurrInputAmount) as FSumCurrInputAmount, ");
            sb.AppendLine(" sum(t1.FSumInputAmount) as FSumInputAmount,sum(t1.FEndAmount) as FEndAmount,sum(t1.FSumDysInAmount) as FSumDysInAmount, ");
            sb.AppendLine(" sum(t1.FProductUseCost) as FProductUseCost,sum(t1.FSumProductUseCost) as FSumProductUseCost,sum(t1.FCompleteAmount) as FCompleteAmount, ");
            sb.AppendLine(" sum(t1.FSumQualifiedInAmount) as FSumQualifiedInAmount,sum(t1.FSumWasteInAmount) as FSumWasteInAmount,sum(t1.FSumCompleteAmount) as FSumCompleteAmount ");
            sb.AppendFormat(" from {0} t1 ", strTempTable);
            // Only detail rows feed the sums. Example: if FID 10 has detail rows with FEndAmount
            // 300 and 200, t2 holds 500 for FID 10.
            sb.AppendLine(" where t1.FBillNoSeq = '1' ");
            sb.AppendLine(" group by t1.FID ");
            sb.AppendLine("  ) t2 ");
            // The merge matches every row with that FID, detail rows included; the where clause on
            // the update limits the change to the header row.
            sb.AppendLine(" on (t0.FID=t2.FID) ");
            sb.AppendLine(" WHEN MATCHED THEN UPDATE SET t0.FBeginAmount=t2.FBeginAmount,t0.FCurrInputAmount=t2.FCurrInputAmount,t0.FAdjCurrInputAmount=t2.FAdjCurrInputAmount, ");
            sb.AppendLine(" t0.FSumCurrInputAmount=t2.FSumCurrInputAmount,t0.FSumInputAmount=t2.FSumInputAmount,t0.FEndAmount=t2.FEndAmount,t0.FProductUseCost=t2.FProductUseCost, ");
            sb.AppendLine(" t0.FSumProductUseCost=t2.FSumProductUseCost,t0.FCompleteAmount=t2.FCompleteAmount,t0.FSumQualifiedInAmount=t2.FSumQualifiedInAmount, ");
            sb.AppendLine(" t0.FSumDysInAmount=t2.FSumDysInAmount,t0.FSumWasteInAmount=t2.FSumWasteInAmount,t0.FSumCompleteAmount=t2.FSumCompleteAmount ");
            // Header rows without detail rows have no match in t2 and keep the values from the
            // header insert.
            sb.AppendFormat(" where t0.FBillNoSeq = '{0}' ", GetDefaultFBillNoSeq());
            return sb.ToString();
        }

    }
}
