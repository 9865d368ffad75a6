/*
 * Builds the SQL that adds material and expense-item detail rows to the cost calculation report's
 * temp table. FilterCondition.ShowWay picks whether rows are keyed by cost item or by expense
 * type. No SQL runs here: each method only appends SqlObject statements to the caller's list, so
 * list order is the intended run order. ShowMaterialAndExpenseDetial writes per-material,
 * per-expense-item amount rows tagged FBillNoSeq '111' and then recomputes end quantities, and
 * ShowMaterialDetial writes per-material rows tagged '11'. DeleteIndirectExpenseDetial folds the
 * '111' rows of FEXPTYPE '1' into '11' rows and then removes them.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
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
        /// 删除费用项目明细表中费用项目产生的明细表(单个)
        /// 材料行在下面AdjustExpenseRptHead中删除
        /// </summary>
        /// <param name="sqlobjs"></param>
        /// <param name="strTempTable"></param>
        private void DeleteIndirectExpenseDetial(List<SqlObject> sqlobjs, string strTempTable)
        {
            // Despite its name, strDeleteWhere carries one extra key column with a leading comma.
            // It is spliced after FPRODUCTID in the insert column list, the select list and the
            // group by, so all three stay aligned.
            string strDeleteWhere = "";
            string strTabWhere = "";
            // The same paraTab is bound to all three statements appended by this method, so the
            // delete, the roll-up insert and the final delete all act on the same expense type.
            SqlParam paraTab = null;
            // Both branches issue the same delete. They differ only in the extra key column kept
            // through the roll-up: cost item in cost item mode, expense type otherwise.
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.Item)
            {
                strTabWhere = "FEXPTYPE=@FEXPTYPE";
                // Existing '11' rows of this expense type are removed first, because the roll-up
                // below inserts replacement '11' rows; without it the report would show both the
                // old and the rolled-up rows.
                string strSql = string.Format("delete from {0} where {1} and FBillNoSeq='11'", strTempTable,strTabWhere);
                paraTab = new SqlParam("@FEXPTYPE", KDDbType.String, "1");
                sqlobjs.Add(new SqlObject(strSql, paraTab));
                // In cost item mode the roll-up keeps one row per cost item and expense item.
                strDeleteWhere = ",FCostItemId";
            }
            else
            {
                strTabWhere = "FEXPTYPE=@FEXPTYPE";
                string strSql = string.Format("delete from {0} where {1} and FBillNoSeq='11'", strTempTable, strTabWhere);
                // Binds the same expense type as the cost item branch, given here as the value 1.
                paraTab = new SqlParam("@FEXPTYPE", DbType.String, 1);
                sqlobjs.Add(new SqlObject(strSql, paraTab));
                // Outside cost item mode the expense type itself is the extra key column.
                strDeleteWhere = ",FEXPTYPE";
            }
            //把费用项目行加到上一层
            StringBuilder strSqlInsert = new StringBuilder();
            // The insert column list and the select list below are matched by position. Any column
            // added here needs a matching expression, at the same place, in the select.
            strSqlInsert.AppendFormat(" Insert /*+append*/ into {0} (FID,FYearPeriodSeq,FProductDimeId,FQTYDIGITS,FAMOUNTDIGITS,FCOSTCENTERID,FPRODUCTID", strTempTable);
            // Inserted straight after FPRODUCTID, in step with the select and the group by that
            // use the same fragment.
            strSqlInsert.AppendLine(strDeleteWhere);
            strSqlInsert.AppendLine(" ,FExpensesItemId,FEXPENSEITEMFIELD_FNUMBER,FEXPENSEITEMFIELD_FNAME,FBillNoSeq");
            strSqlInsert.AppendLine(" ,FBeginQty,FBeginAmount,FCurrInputQty,FCurrInputAmount,FAdjCurrInputQty,FAdjCurrInputAmount,FSumCurrInputQty,FSumCurrInputAmount");
            strSqlInsert.AppendLine(" ,FSumInputQty,FSumInputAmount,FEndQty,FEndAmount,FProductUseQty,FProductUseCost,FCompleteQty,FCompleteAmount,FSumQualifiedInQty,FSumQualifiedInAmount");
            strSqlInsert.AppendLine(" ,FSumDysInQty,FSumDysInAmount,FSumWasteInQty,FSumWasteInAmount,FSumProductUseQty,FSumProductUseCost,FSumCompleteQty,FSumCompleteAmount)");
            // The literal '11' retags the summed rows, so they join the other '11' detail rows.
            strSqlInsert.AppendFormat(" select FID,FYearPeriodSeq,FProductDimeId,FQTYDIGITS,FAMOUNTDIGITS,FCOSTCENTERID,FPRODUCTID{0},FExpensesItemId,FEXPENSEITEMFIELD_FNUMBER,FEXPENSEITEMFIELD_FNAME,'11'", strDeleteWhere);
            // Every quantity and amount is summed over the '111' rows that share the group key.
            // For example, two materials with begin amounts 30 and 20 under one expense item
            // become a single row with 50.
            strSqlInsert.AppendLine(" ,sum(FBeginQty),sum(FBeginAmount),sum(FCurrInputQty),sum(FCurrInputAmount)");
            strSqlInsert.AppendLine(" ,sum(FAdjCurrInputQty),sum(FAdjCurrInputAmount),sum(FSumCurrInputQty),sum(FSumCurrInputAmount)");
            strSqlInsert.AppendLine(" ,sum(FSumInputQty),sum(FSumInputAmount),sum(FEndQty),sum(FEndAmount),sum(FProductUseQty),sum(FProductUseCost)");
            strSqlInsert.AppendLine(" ,sum(FCompleteQty),sum(FCompleteAmount),sum(FSumQualifiedInQty),sum(FSumQualifiedInAmount)");
            strSqlInsert.AppendLine(" ,sum(FSumDysInQty),sum(FSumDysInAmount),sum(FSumWasteInQty),sum(FSumWasteInAmount)");
            strSqlInsert.AppendLine(" ,sum(FSumProductUseQty),sum(FSumProductUseCost),sum(FSumCompleteQty),sum(FSumCompleteAmount)");
            strSqlInsert.AppendFormat("   from {0}", strTempTable);
            // Only the '111' rows of the bound expense type are read, so other expense types are
            // left untouched.
            strSqlInsert.AppendFormat("   where {0} and FBillNoSeq='111' ", strTabWhere);
            // FMaterialId is not part of the group key, so each material's rows merge into one row
            // per expense item.
            strSqlInsert.AppendFormat(" group by FID,FYearPeriodSeq,FProductDimeId,FQTYDIGITS,FAMOUNTDIGITS,FCOSTCENTERID,FPRODUCTID{0},FExpensesItemId,FEXPENSEITEMFIELD_FNUMBER,FEXPENSEITEMFIELD_FNAME", strDeleteWhere);
            sqlobjs.Add(new SqlObject(strSqlInsert.ToString(), paraTab));
            //再删除和指定过滤条件不相符的明细行
            string strSqlFilter = string.Format("delete from {0} where {1} and FBillNoSeq='111'", strTempTable, strTabWhere);
            // This delete runs after the insert, so the '111' rows are read before they are
            // removed. Putting it earlier would make the roll-up find nothing.
            sqlobjs.Add(new SqlObject(strSqlFilter, paraTab));
        }

        /// <summary>
        /// 显示材料明细行(单个)
        /// 在BuildOrAppokeBillSql负责
        /// 只有材料行在下面AdjustExpenseRptHead时生成
        /// </summary>
        /// <param name="sqlobjs"></param>
        /// <param name="strTempTable"></param>
        private void ShowMaterialDetial(List<SqlObject> sqlobjs, string strTempTable)
        {
            // Each mode fills these four fragments, which are then spliced into one insert-select.
            // strUnionFields (target columns) and strSelectFields (expressions) must match
            // one-to-one by position.
            string strUnionFields = string.Empty;
            string strSelectFields = string.Empty;
            string strResourcesFromAndWhere = string.Empty;
            string strResourcesOrder = string.Empty;
            //拼接材料
            StringBuilder unionSql = new StringBuilder();
            // Cost item mode splits each material line across the cost items found in the material
            // detail table.
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.Item)
            {
                // Columns are filled by position, not by meaning. FSumCurrInputQty/Amount receive
                // current plus adjusted input, and FSumInputQty/Amount receive the source's
                // FSumCurrInputQty/Amount.
                strUnionFields = @",FCostItemId,FCOSTITEMID_FNUMBER,FEXPTYPE,FBeginQty,FBeginAmount,FCurrInputQty,FCurrInputAmount,FAdjCurrInputQty,FAdjCurrInputAmount,FSumCurrInputQty,FSumCurrInputAmount
                              ,FSumInputQty,FSumInputAmount,FEndQty,FEndAmount,FCompleteQty,FProductUseQty,FProductUseCost,FCompleteAmount,FSumQualifiedInQty,FSumQualifiedInAmount
                              ,FSumDysInQty,FSumDysInAmount,FSumWasteInQty,FSumWasteInAmount,FSumCompleteQty,FSumProductUseQty,FSumProductUseCost,FSumCompleteAmount";
                // A quantity is split in proportion to amount: material quantity times cost-item
                // amount over material amount, or the whole quantity when the material amount is
                // 0. Example: begin qty 10, material amount 200, cost item amount 50 gives
                // 10*50/200 = 2.5. The two product-use columns divide by the product's completed
                // quantity (qualified+defective+waste), are rounded to 10 places, and give 0 when
                // that quantity is 0.
                strSelectFields = @",materDetail.FCostItemId,materDetail.FCOSTITEMID_FNUMBER,masResult.FEXPTYPE,sum(masResult.FBeginQty*(case when masResult.FBeginAmount=0 then 1 else materDetail.FBeginAmount/masResult.FBeginAmount end)),sum(materDetail.FBeginAmount)
                              ,sum(masResult.FCurrInputQty*(case when masResult.FCurrInputAmount=0 then 1 else materDetail.FCurrInputAmount/masResult.FCurrInputAmount end)),sum(materDetail.FCurrInputAmount)
                              ,sum(masResult.FAdjCurrInputQty*(case when masResult.FAdjCurrInputAmount=0 then 1 else materDetail.FAdjCurrInputAmount/masResult.FAdjCurrInputAmount end)),sum(materDetail.FAdjCurrInputAmount)
                              ,sum((masResult.FCurrInputQty+masResult.FAdjCurrInputQty)*(case when masResult.FCurrInputAmount+masResult.FAdjCurrInputAmount=0 then 1 else (materDetail.FCurrInputAmount+materDetail.FAdjCurrInputAmount)/(masResult.FCurrInputAmount+masResult.FAdjCurrInputAmount) end)),sum(materDetail.FCurrInputAmount+materDetail.FAdjCurrInputAmount)
                              ,sum(masResult.FSumCurrInputQty*(case when masResult.FSumCurrInputAmount=0 then 1 else materDetail.FSumCurrInputAmount/masResult.FSumCurrInputAmount end)),sum(materDetail.FSumCurrInputAmount)
                              ,sum(masResult.FEndQty*(case when masResult.FEndAmount=0 then 1 else materDetail.FEndAmount/masResult.FEndAmount end)),sum(materDetail.FEndAmount)
                              ,sum((masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty)*(case when masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount=0 then 1 else (materDetail.FQualifiedInAmount+materDetail.FDysInAmount+materDetail.FWasteInAmount)/(masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount) end))
                              ,sum(case when result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty=0 then 0 else round(((masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty)*(case when masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount=0 then 1 else (materDetail.FQualifiedInAmount+materDetail.FDysInAmount+materDetail.FWasteInAmount)/(masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount) end))/(result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty),10) end)
                              ,sum(case when result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty=0 then 0 else round((materDetail.FQualifiedInAmount+materDetail.FDysInAmount+materDetail.FWasteInAmount)/(result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty),10) end)
                              ,sum(materDetail.FQualifiedInAmount+materDetail.FDysInAmount+materDetail.FWasteInAmount)
                              ,sum(masResult.FSumQualifiedInQty*(case when masResult.FSumQualifiedInAmount=0 then 1 else materDetail.FSumQualifiedInAmount/masResult.FSumQualifiedInAmount end)),sum(materDetail.FSumQualifiedInAmount)
                              ,sum(masResult.FSumDysInQty*(case when masResult.FSumDysInAmount=0 then 1 else materDetail.FSumDysInAmount/masResult.FSumDysInAmount end)),sum(materDetail.FSumDysInAmount)
                              ,sum(masResult.FSumWasteInQty*(case when masResult.FSumWasteInAmount=0 then 1 else materDetail.FSumWasteInAmount/masResult.FSumWasteInAmount end)),sum(materDetail.FSumWasteInAmount)
                              ,sum((masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty)*(case when masResult.FSumQualifiedInAmount+masResult.FSumDysInAmount+masResult.FSumWasteInAmount=0 then 1 else (materDetail.FSumQualifiedInAmount+materDetail.FSumDysInAmount+materDetail.FSumWasteInAmount)/(masResult.FSumQualifiedInAmount+masResult.FSumDysInAmount+masResult.FSumWasteInAmount) end))
                              ,sum(case when result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty=0 then 0 else round(((masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty)*(case when masResult.FSumQualifiedInAmount+masResult.FSumDysInAmount+masResult.FSumWasteInAmount=0 then 1 else (materDetail.FSumQualifiedInAmount+materDetail.FSumDysInAmount+materDetail.FSumWasteInAmount)/(masResult.FSumQualifiedInAmount+masResult.FSumDysInAmount+masResult.FSumWasteInAmount) end))/(result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty),10) end)
                              ,sum(case when result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty=0 then 0 else round((materDetail.FSumQualifiedInAmount+materDetail.FSumDysInAmount+materDetail.FSumWasteInAmount)/(result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty),10) end)
                              ,sum(materDetail.FSumQualifiedInAmount+materDetail.FSumDysInAmount+materDetail.FSumWasteInAmount)";
                //由于金额需要按原币分摊,为了不影响原来的语句,重新拼接语句
                unionSql.AppendLine("left join (select detail.FCostItemId,costitem.FNUMBER as FCOSTITEMID_FNUMBER,detail.FEntryId,sum(detail.FBeginAmount) as FBeginAmount,sum(detail.FCurrInputAmount) as FCurrInputAmount");
                // The subquery sums the detail amounts per cost item and material entry. masResult
                // then joins to one row per cost item.
                unionSql.AppendLine(",sum(detail.FAdjCurrInputAmount) as FAdjCurrInputAmount,sum(detail.FSumCurrInputAmount) as FSumCurrInputAmount,sum(detail.FEndAmount) as FEndAmount");
                unionSql.AppendLine(",sum(detail.FQualifiedInAmount) as FQualifiedInAmount,sum(detail.FDysInAmount) as FDysInAmount,sum(detail.FWasteInAmount) as FWasteInAmount");
                unionSql.AppendLine(",sum(detail.FSumQualifiedInAmount) as FSumQualifiedInAmount,sum(detail.FSumDysInAmount) as FSumDysInAmount,sum(detail.FSumWasteInAmount) as FSumWasteInAmount");
                // Joining the material table lets the EXISTS below match each detail line's order
                // FID against the temp table.
                unionSql.AppendFormat(" from {0} detail INNER JOIN {1} MA ON detail.FENTRYID = MA.FENTRYID", CostCalRptPara.CB_CostMatterialDetail, CostCalRptPara.CB_CostMatterial);
                unionSql.AppendFormat(" inner join {0} costitem on detail.FCOSTITEMID=costitem.FCOSTITEMID \n", "T_HS_COSTITEM");
                unionSql.AppendFormat(" WHERE EXISTS (SELECT 1 FROM {0} T ", strTempTable);
                // Only cost items that already have a '1' row for the same order in the temp table
                // are kept.
                unionSql.AppendLine(" WHERE T.FCostItemId = detail.FCOSTITEMID AND T.FBILLNOSEQ = '1' AND MA.FID = T.FID)");
                // This is a left join, but the outer WHERE compares materDetail.FCostItemId to the
                // temp table. Material lines with no matching detail row still drop out.
                unionSql.AppendLine(" group by detail.FCostItemId,costitem.FNUMBER,detail.FEntryId) materDetail on masResult.FENTRYID =materDetail.FEntryId");
                // The join text is kept here because the builder is cleared before the main insert
                // is assembled.
                strResourcesFromAndWhere = unionSql.ToString();
                strResourcesOrder = ",materDetail.FCostItemId,materDetail.FCOSTITEMID_FNUMBER,masResult.FEXPTYPE,";
            }
            else
            {
                // Expense mode has no cost item columns, so one row is written per material and
                // expense type.
                strUnionFields = @",FEXPTYPE,FBeginQty,FBeginAmount,FCurrInputQty,FCurrInputAmount,FAdjCurrInputQty,FAdjCurrInputAmount,FSumCurrInputQty,FSumCurrInputAmount
                              ,FSumInputQty,FSumInputAmount,FEndQty,FEndAmount,FCompleteQty,FProductUseQty,FProductUseCost,FCompleteAmount,FSumQualifiedInQty,FSumQualifiedInAmount
                              ,FSumDysInQty,FSumDysInAmount,FSumWasteInQty,FSumWasteInAmount,FSumCompleteQty,FSumProductUseQty,FSumProductUseCost,FSumCompleteAmount";
                // No splitting is done here: quantities and amounts come straight from the
                // material lines. The per-unit columns use the same divide-by-completed-quantity
                // rule with the zero guard.
                strSelectFields = @",masResult.FEXPTYPE,sum(masResult.FBeginQty),sum(masResult.FBeginAmount),sum(masResult.FCurrInputQty),sum(masResult.FCurrInputAmount),sum(masResult.FAdjCurrInputQty),sum(masResult.FAdjCurrInputAmount)
                              ,sum(masResult.FCurrInputQty+masResult.FAdjCurrInputQty),sum(masResult.FCurrInputAmount+masResult.FAdjCurrInputAmount)
                              ,sum(masResult.FSumCurrInputQty),sum(masResult.FSumCurrInputAmount),sum(masResult.FEndQty),sum(masResult.FEndAmount)
                              ,sum(masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty)
                              ,sum(case when result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty=0 then 0 else round((masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty)/(result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty),10) end)
                              ,sum(case when result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty=0 then 0 else round((masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount)/(result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty),10) end)
                              ,sum(masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount),sum(masResult.FSumQualifiedInQty),sum(masResult.FSumQualifiedInAmount),sum(masResult.FSumDysInQty)
                              ,sum(masResult.FSumDysInAmount),sum(masResult.FSumWasteInQty),sum(masResult.FSumWasteInAmount),sum(masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty)
                              ,sum(case when result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty=0 then 0 else round((masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty)/(result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty),10) end)
                              ,sum(case when result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty=0 then 0 else round((masResult.FSumQualifiedInAmount+masResult.FSumDysInAmount+masResult.FSumWasteInAmount)/(result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty),10) end)
                              ,sum(masResult.FSumQualifiedInAmount+masResult.FSumDysInAmount+masResult.FSumWasteInAmount)";
                // Ends with a comma so that the material columns appended after it follow directly
                // in the group by.
                strResourcesOrder = ",masResult.FEXPTYPE,";
            }
            //材料
            unionSql.Clear();
            unionSql.AppendFormat(" Insert /*+append*/ into {0} (FID,FYearPeriodSeq,FProductDimeId,FBillNoSeq,FQTYDIGITS,FAMOUNTDIGITS,FCOSTCENTERID,FPRODUCTID", strTempTable);
            unionSql.AppendLine(strUnionFields);
            unionSql.AppendLine(" ,FMaterialId,FMATERIALFIELD_FNUMBER,FMATERIALFIELD_FNAME)");
            // FYearPeriodSeq is year*100+period, so period 3 fills the last two digits as 03 and
            // values sort by period. FQTYDIGITS comes from the material's base unit precision, and
            // FAMOUNTDIGITS from the filter parameter.
            unionSql.AppendLine(" select product.FID,acctg.FYear*100+acctg.FPeriod,product.FPRODUCTDIMEID,'11',unit.FPrecision,@FAMOUNTDIGITS ,tochar(productDime.FCOSTCENTERID),tochar(productDime.FPRODUCTID)");
            unionSql.AppendLine(strSelectFields);
            // A material with no name in the user's locale gets a single space instead of null.
            unionSql.AppendLine(" ,material.FMATERIALID,material.FNUMBER,isnull(material_L.FNAME,' ')");
            unionSql.AppendFormat(" from {0} product \n", CostCalRptPara.CB_PROORDERINFO);
            unionSql.AppendFormat("    inner join {0} productDime on product.FProductDimeId=productDime.FProductDimeId \n", "T_CB_PROORDERDIME");
            unionSql.AppendFormat("    inner join {0} result on product.FID=result.FID  \n", CostCalRptPara.CB_CostCalExpense);
            unionSql.AppendFormat("    inner join {0} masResult on product.FID=masResult.FID \n", CostCalRptPara.CB_CostMatterial);
            unionSql.AppendFormat("    inner join {0} acctg on product.FACCTGID=acctg.FId \n", "T_HS_OUTACCTG");
            unionSql.AppendFormat("    inner join {0} material on masResult.FMATERIALID=material.FMATERIALID  \n", "t_bd_Material");
            // Names are taken in the current user's locale via its LCID.
            unionSql.AppendFormat("    left join {0} material_L on material_L.FMATERIALID=material.FMATERIALID and material_L.FLOCALEID={1} \n", "t_bd_Material_l", this.Context.UserLocale.LCID);
            unionSql.AppendFormat("    inner join {0} baseunit on baseunit.FMaterialId=material.FMATERIALID \n", "T_BD_MATERIALBASE");
            unionSql.AppendFormat("    inner join {0} unit on baseunit.FBaseUnitId=unit.FUNITID \n", "T_BD_UNIT");
            // AppendFormat without arguments treats the text as a format string, so it must hold
            // no braces. In expense mode it is empty.
            unionSql.AppendFormat(strResourcesFromAndWhere);
            unionSql.AppendFormat(" where exists (select 1 from {0} temp  \n", strTempTable);
            // The parameter list is created before the WHERE is finished because the expense-mode
            // filter helper can add its own parameters to it.
            List<SqlParam> para = new List<SqlParam>()
                                       {new SqlParam("@FAMOUNTDIGITS", DbType.Int32, this.FilterCondition.AmountDigits)};
            // The EXISTS is left open above, and each branch closes it with its own condition.
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.Item)
            {
                //上面已经过滤了条目
                unionSql.AppendLine("where product.FID = temp.FID and materDetail.FCostItemId=temp.FCostItemId and temp.FBillNoSeq = '1' )");

            }
            else
            {

                // ExpenseItemExistsMaterualFilter appends to the same builder and parameter list.
                // It has to come after the EXISTS closes and before the group by.
                unionSql.AppendFormat("where product.FID = temp.FID and temp.FBillNoSeq = '{0}' )", this.GetDefaultFBillNoSeq());
                this.ExpenseItemExistsMaterualFilter(unionSql, para);
            }
            // unit.FPrecision is selected without aggregation, so it has to be in the group key.
            unionSql.AppendFormat(" Group by product.FID,acctg.FYear,acctg.FPeriod,product.FPRODUCTDIMEID,unit.FPrecision,productDime.FCOSTCENTERID,productDime.FPRODUCTID ", new object[0]);
            // The mode-specific keys come between the fixed keys and the material keys. The
            // trailing comma on strResourcesOrder joins them.
            unionSql.AppendFormat(strResourcesOrder, new object[0]);
            unionSql.AppendFormat(" material.FMATERIALID,material.FNUMBER,material_L.FNAME", new object[0]);
            sqlobjs.Add(new SqlObject(unionSql.ToString(), para));
        }

        /// <summary>
        /// 显示材料和费用项目明细行，添加到上一个阶段
        /// 负责:材料和最后的间接费用(也要负责这二者的字段)
        /// </summary>
        /// <param name="sqlobjs"></param>
        /// <param name="strTempTable"></param>
        private void ShowMaterialAndExpenseDetial(List<SqlObject> sqlobjs, string strTempTable)
        {
            // strSelectFields names the target columns, strResourcesForm gives the matching select
            // expressions in the same order, and strResourcesOrder repeats them for the group by.
            string strSelectFields = string.Empty;
            string strResourcesForm = string.Empty;
            string strResourcesOrder = string.Empty;
             if (FilterCondition.ShowWay == CBCA_RptCostShowType.Item)
            {
                // In cost item mode the cost item number is read from T_HS_COSTITEM, which is
                // joined only in this mode.
                strSelectFields = @",FCostItemId,FCOSTITEMID_FNUMBER,FEXPTYPE";
                strResourcesForm = @",masDetail.FCostItemId,costitem.FNUMBER as FCOSTITEMID_FNUMBER,masResult.FEXPTYPE";
                strResourcesOrder = @",masDetail.FCostItemId,costitem.FNUMBER,masResult.FEXPTYPE,";
            }
            else
            {
                strSelectFields = @",FEXPTYPE";
                strResourcesForm = @",masResult.FEXPTYPE";
                strResourcesOrder = @",masResult.FEXPTYPE,";
            }
            //材料
            StringBuilder unionSql = new StringBuilder();
            // Only amount columns are written here; quantity columns and FQTYDIGITS are left out
            // of the insert.
            unionSql.AppendFormat(" Insert /*+append*/ into {0} (FID,FYearPeriodSeq,FProductDimeId,FBillNoSeq,FAMOUNTDIGITS,FCOSTCENTERID,FPRODUCTID", strTempTable);
            unionSql.AppendLine(strSelectFields);
            unionSql.AppendLine(" ,FMaterialId,FExpensesItemId,FEXPENSEITEMFIELD_FNUMBER,FEXPENSEITEMFIELD_FNAME,FBeginAmount");
            unionSql.AppendLine(" ,FCurrInputAmount,FAdjCurrInputAmount,FSumCurrInputAmount,FSumInputAmount,FEndAmount,FCompleteAmount,FProductUseCost");
            unionSql.AppendLine(" ,FSumQualifiedInAmount,FSumDysInAmount,FSumWasteInAmount,FSumProductUseCost,FSumCompleteAmount)");
            // The '111' tag marks these rows as the per-material expense detail that
            // DeleteIndirectExpenseDetial rolls up into '11' rows.
            unionSql.AppendLine(" select product.FID,acctg.FYear*100+acctg.FPeriod,product.FPRODUCTDIMEID,'111',@FAMOUNTDIGITS,tochar(productDime.FCOSTCENTERID),tochar(productDime.FPRODUCTID)");
            unionSql.AppendLine(strResourcesForm);
            unionSql.AppendLine(" ,masResult.FMATERIALID,masDetail.FExpensesItemId,exp.FNUMBER,isnull(exp_L.FNAME,' ')");
            // Mapping is by position again: current plus adjusted input goes to
            // FSumCurrInputAmount, and the source FSumCurrInputAmount goes to FSumInputAmount.
            unionSql.AppendLine(" ,sum(masDetail.FBeginAmount),sum(masDetail.FCurrInputAmount),sum(masDetail.FAdjCurrInputAmount)");
            unionSql.AppendLine(" ,sum(masDetail.FCurrInputAmount+masDetail.FAdjCurrInputAmount),sum(masDetail.FSumCurrInputAmount)");
            unionSql.AppendLine(" ,sum(masDetail.FEndAmount),sum(masDetail.FQualifiedInAmount+masDetail.FDysInAmount+masDetail.FWasteInAmount)");
            // FProductUseCost is the completed amount (qualified+defective+waste) divided by the
            // product's completed quantity, rounded to 10 places, or 0 when that quantity is 0.
            // Example: amount 90 over 30 units gives 3.
            unionSql.AppendLine(" ,sum(case when result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty=0 then 0 else round((masDetail.FQualifiedInAmount+masDetail.FDysInAmount+masDetail.FWasteInAmount)/(result.FQualifiedInQty+result.FDysInQty+result.FWasteInQty),10) end)");
            unionSql.AppendLine(" ,sum(masDetail.FSumQualifiedInAmount),sum(masDetail.FSumDysInAmount),sum(masDetail.FSumWasteInAmount)");
            unionSql.AppendLine(" ,sum(case when result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty=0 then 0 else round((masDetail.FSumQualifiedInAmount+masDetail.FSumDysInAmount+masDetail.FSumWasteInAmount)/(result.FSumQualifiedInQty+result.FSumDysInQty+result.FSumWasteInQty),10) end)");
            unionSql.AppendLine(" ,sum(masDetail.FSumQualifiedInAmount+masDetail.FSumDysInAmount+masDetail.FSumWasteInAmount)");
            unionSql.AppendFormat(" from {0} product \n", CostCalRptPara.CB_PROORDERINFO);
            unionSql.AppendFormat("    inner join {0} result on product.FID=result.FID  \n", CostCalRptPara.CB_CostCalExpense);
            unionSql.AppendFormat("    inner join {0} productDime on product.FProductDimeId=productDime.FProductDimeId \n", "T_CB_PROORDERDIME");
            unionSql.AppendFormat(" 	inner join {0} masResult on product.FID=masResult.FID \n", CostCalRptPara.CB_CostMatterial);
            // Each material entry joins to all of its detail lines, which are then summed per
            // expense item.
            unionSql.AppendFormat(" 	inner join {0} masDetail on masResult.FENTRYID=masDetail.FENTRYID \n", CostCalRptPara.CB_CostMatterialDetail);
            unionSql.AppendFormat(" 	inner join {0} acctg on product.FACCTGID=acctg.FId \n", "T_HS_OUTACCTG");
            // These are inner joins, so detail lines whose expense item has no T_BD_EXPENSE row
            // are left out.
            unionSql.AppendFormat(" 	inner join {0} exp on masDetail.FExpensesItemId=exp.FEXPID \n", "T_BD_EXPENSE");
            unionSql.AppendFormat("   left join {0} exp_L on exp_L.FEXPID=exp.FEXPID and exp_L.FLOCALEID={1} \n", "T_BD_EXPENSE_L", this.Context.UserLocale.LCID);
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.Item)
            {
                // This join is needed only in cost item mode, where strResourcesForm and the group
                // by refer to costitem.
                unionSql.AppendFormat("inner join {0} costitem on masDetail.FCOSTITEMID=costitem.FCOSTITEMID \n", "T_HS_COSTITEM");
            }
            unionSql.AppendFormat("   where exists (select 1 from {0} temp \n", strTempTable);
            List<SqlParam> para = new List<SqlParam>
                                      {new SqlParam("@FAMOUNTDIGITS", DbType.Int32, this.FilterCondition.AmountDigits)};
            // In cost item mode, only cost items already present as '1' rows for the same order
            // pass the EXISTS.
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.Item)
            {
                //上面已经过滤了条目
                unionSql.AppendLine("where product.FID = temp.FID and masDetail.FCostItemId=temp.FCostItemId and temp.FBillNoSeq = '1' )");
            }
            else
            {
                // Outside cost item mode, rows are matched against the default sequence, and
                // ExpenseItemFilter then appends its conditions and parameters after the EXISTS
                // closes.
                unionSql.AppendFormat("where product.FID = temp.FID and temp.FBillNoSeq = '{0}' )", this.GetDefaultFBillNoSeq());
                this.ExpenseItemFilter(unionSql, para);
            }
            // The group key has no unit precision here, because FQTYDIGITS is not written by this
            // insert.
            unionSql.AppendFormat(" Group by product.FID,acctg.FYear,acctg.FPeriod,product.FPRODUCTDIMEID,productDime.FCOSTCENTERID,productDime.FPRODUCTID ", new object[0]);
            unionSql.AppendFormat(strResourcesOrder, new object[0]);
            unionSql.AppendFormat(" masResult.FMATERIALID,masDetail.FExpensesItemId,exp.FNUMBER,exp_L.FNAME", new object[0]);
            // The '111' insert is appended before any IndirectMaterialCal statements and before
            // the end-quantity update, so it runs ahead of both.
            sqlobjs.Add(new SqlObject(unionSql.ToString(), para));
            //间接费用中计算材料行
            if (FilterCondition.ShowWay == CBCA_RptCostShowType.Expense && FilterCondition.IsShowMaterial)
            {
                // Only expense mode with materials shown adds these extra statements.
                IndirectMaterialCal(sqlobjs, strTempTable);
            }
            unionSql.Clear();
            // End quantity is recomputed as begin + adjusted + current input − completed, e.g.
            // 10+2+5−8 = 9. This update touches every temp-table row whose sequence differs from
            // the default, including rows written by statements earlier in the list.
            unionSql.AppendFormat("UPDATE {0} SET FENDQTY=FBEGINQTY+FADJCURRINPUTQTY+FCURRINPUTQTY-FCOMPLETEQTY WHERE FBillNoSeq <>'{1}' ", strTempTable, this.GetDefaultFBillNoSeq());
            // The parameter list is passed along unchanged; the statement itself only uses the
            // default sequence, which is formatted into the text.
            sqlobjs.Add(new SqlObject(unionSql.ToString(), para));
        }
    }
}
