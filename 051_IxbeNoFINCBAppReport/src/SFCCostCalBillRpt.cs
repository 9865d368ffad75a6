/*
 * Builds the workshop cost calculation report for production orders tracked by process, staging
 * rows in a session temp table and then selecting them into the report table.
 * BuilderReportSqlAndTempTable checks the filter, resolves price digits and sets FilterCondition
 * and CostCalRptPara. It also fills a physical temp table with the lowest operation key per order
 * line and cost center before the session block runs. ProductCal and ShowProOrderTotal add SQL to
 * the shared sqlobjs list: the first writes per-order rows tagged with FBillNoSeq '01', the second
 * rolls those into summary rows tagged '0' and then queues UpdateProOrderTotal.
 * TransferDataToRptTable fills status, sort key and operation number on the staged rows, reading
 * the physical table, and copies them to the report table in the order given by GetOrderFielde.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Report;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.CostItemMatchSet;
using IxbeNo.FIN.CB.Contracts;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 车间成本计算表
    /// </summary>
    [Description("车间成本计算单报表")]
    public class SFCCostCalBillRpt : CostCalBillRpt
    {
        /// <summary>
        /// 临时物理表，用于生成操作工序
        /// </summary>
        private string physicTmpTable = string.Empty;

        #region 生成产品资料数据
        /// <summary>
        /// 生产取数sql
        /// </summary>
        /// <param name="sqlobjs"></param>
        protected override void ProductCal(List<SqlObject> sqlobjs, string strTempTable)
        {
            // Builds one INSERT…SELECT into the staging table with one row per production order
            // info record of type PO whose order type entry is process-tracked, inside the
            // filter's dimension and period range; the statement is only added to sqlobjs with its
            // parameters, not executed here.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" Insert /*+append*/ into {0} (FID,FYearPeriod,FYearPeriodSeq,FOrderBillNo,FOrderBillSeq,FCOSTCENTERID,FPRODUCTID", strTempTable);
            sbSql.AppendLine(" ,FProductDimeId,FPRODUCTNO,FBillNoSeq,FBILLSeq,FCOSTCENTERNUMBER,FCOSTCENTERNAME ");
            sbSql.AppendLine(" ,FQTYDIGITS,FAMOUNTDIGITS,FPlanQty");
            sbSql.AppendLine(" ,FBeginQty,FBeginAmount,FCurrInputQty,FCurrInputAmount,FAdjCurrInputQty,FAdjCurrInputAmount,FSumCurrInputQty,FSumCurrInputAmount");
            sbSql.AppendLine(" ,FSumInputQty,FSumInputAmount,FEndQty,FEndAmount,FCompleteQty,FProductUseCost,FCompleteAmount,FSumQualifiedInQty,FSumQualifiedInAmount");
            sbSql.AppendLine(" ,FSumDysInQty,FSumDysInAmount,FSumWasteInQty,FSumWasteInAmount,FSumCompleteQty,FSumProductUseCost,FSumCompleteAmount)");
            // FYearPeriod is display text: year, localized year label, period, localized period
            // label. FYearPeriodSeq below is year*100+period, so period 3 of a year (Y*100+3)
            // sorts after period 12 of the year before (Y*100-88).
            sbSql.AppendFormat(" select product.FID,tochar(acctg.FYear) || N'{0}' || tochar(acctg.FPeriod) || N'{1}'", ResManager.LoadKDString("年", "003215000010515", SubSystemType.FIN),
                ResManager.LoadKDString("期", "003215000010516", SubSystemType.FIN));
            // A zero order line number becomes a single space so it shows blank instead of 0.
            sbSql.AppendLine(" ,acctg.FYear*100+acctg.FPeriod,product.FORDERBILLNO,case when product.FOrderBillSeq=0 then ' ' else tochar(product.FOrderBillSeq) end");
            sbSql.AppendLine(" , tochar(productDime.FCOSTCENTERID),tochar(productDime.FPRODUCTID)");
            // FBillNoSeq is stamped with GetDefaultFBillNoSeq ('01' here); ShowProOrderTotal and
            // UpdateProOrderTotal later pick these rows out by that value.
            sbSql.AppendFormat(" ,product.FPRODUCTDIMEID,productDime.FPRODUCTNO, '{0}',case when productDime.FBILLSeq=0 then ' ' else tochar(productDime.FBILLSeq) end", GetDefaultFBillNoSeq());
            sbSql.AppendLine(" ,isnull(center.FNumber,' '),isnull(center_L.FName,' ')");
            // Quantity digits come from the precision of the product's base unit; amount digits
            // come from the @FAMOUNTDIGITS parameter.
            sbSql.AppendLine(" ,unit.FPrecision,@FAMOUNTDIGITS");
            sbSql.AppendLine(" ,product.FPlanQty,masResult.FBeginQty,masResult.FBeginAmount,masResult.FCurrInputQty,masResult.FCurrInputAmount");
            // Summed current input is the plain input plus the adjustment, for both quantity and
            // amount.
            sbSql.AppendLine(" ,masResult.FAdjCurrInputQty,masResult.FAdjCurrInputAmount,masResult.FCurrInputQty+masResult.FAdjCurrInputQty");
            sbSql.AppendLine(" ,masResult.FCurrInputAmount+masResult.FAdjCurrInputAmount,masResult.FSumCurrInputQty,masResult.FSumCurrInputAmount");
            // Completed quantity is FQualifiedInQty + FDysInQty + FWasteInQty, e.g. 8 + 1 + 1
            // gives 10, and the completed amount further down adds the matching amounts.
            sbSql.AppendLine(" ,masResult.FEndQty,masResult.FEndAmount,masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty");
            // Unit cost is completed amount over completed quantity rounded to 10 places, e.g. 150
            // over 4 gives 37.5; a zero quantity yields 0 instead of a division by zero.
            sbSql.AppendLine(" ,case when masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty=0 then 0 else round((masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount)/(masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty),10) end");
            sbSql.AppendLine(" ,masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount,masResult.FSumQualifiedInQty");
            sbSql.AppendLine(" ,masResult.FSumQualifiedInAmount,masResult.FSumDysInQty,masResult.FSumDysInAmount,masResult.FSumWasteInQty");
            sbSql.AppendLine(" ,masResult.FSumWasteInAmount,masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty");
            // Same rule for the cumulative figures: zero cumulative completed quantity gives a
            // cumulative unit cost of 0.
            sbSql.AppendLine(" ,case when masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty=0 then 0 else round((masResult.FSumQualifiedInAmount+masResult.FSumDysInAmount+masResult.FSumWasteInAmount)/(masResult.FSumQualifiedInQty+masResult.FSumDysInQty+masResult.FSumWasteInQty),10) end");
            sbSql.AppendLine(" ,masResult.FSumQualifiedInAmount+masResult.FSumDysInAmount+masResult.FSumWasteInAmount ");


            sbSql.AppendFormat("  from {0} product \n", CostCalRptPara.CB_PROORDERINFO);
            sbSql.AppendFormat("    inner join {0} masResult on product.FID=masResult.FID  \n", CostCalRptPara.CB_CostCalExpense);
            // Only product dimensions of order type PO with a matching order type entry are kept;
            // the WHERE clause further requires FPROCESSTRACK '1' on that entry.
            sbSql.AppendFormat(" inner join {0} productDime on product.FProductDimeId=productDime.FProductDimeId  and productDime.FPROORDERTYPE='PO' \n", "T_CB_PROORDERDIME");
            sbSql.AppendFormat(" inner join  T_CB_PROORDERTYPE   Type on  productDime.FBILLENTRYID=Type.FPROORDERENTRYID and Type.FPROORDERTYPE='PO' ");
            sbSql.AppendFormat(" inner join {0} acctg on product.FACCTGID=acctg.FId \n", "T_HS_OUTACCTG");
            sbSql.AppendFormat(" inner join {0} product_M on productDime.FPRODUCTID=product_M.FMATERIALID  \n", "t_bd_Material");
            sbSql.AppendFormat(" inner join {0} baseunit on baseunit.FMaterialId=product_M.FMATERIALID  \n", "T_BD_MATERIALBASE");
            sbSql.AppendFormat(" inner join {0} unit on baseunit.FBaseUnitId=unit.FUNITID \n", "T_BD_UNIT");
            sbSql.AppendFormat(" left join {0} center on productDime.FCOSTCENTERID=center.FCOSTCENTERID  \n", "T_CB_COSTCENTER");
            // Cost center names are read in the user's locale; the left joins keep rows without a
            // center, which then show a single space.
            sbSql.AppendFormat(" left join {0} center_L on center_L.FCOSTCENTERID=center.FCOSTCENTERID and center_L.FLOCALEID={1} \n", "T_CB_COSTCENTER_L", this.Context.UserLocale.LCID);
            // FENDINITKEY '1' limits source records to those flagged that way, and both bounds
            // compare year*100+period with the parameters built below.
            sbSql.AppendLine("   where product.FENDINITKEY='1' and acctg.FDIMENSIONID=@FDIMEID  and  Type.FPROCESSTRACK='1' ");
            sbSql.AppendLine("   and acctg.FYEAR*100+acctg.FPERIOD>=@FSTARTACCTGID and acctg.FYEAR*100+acctg.FPERIOD<=@FENDACCTGID");

            // Parameter names must match the @ names in the SQL text above.
            List<SqlParam> filter = new List<SqlParam>();
            filter.Add(new SqlParam("@FAMOUNTDIGITS", DbType.Int32, FilterCondition.AmountDigits));
            filter.Add(new SqlParam("@FDIMEID", DbType.Int64, FilterCondition.DimeId));
            filter.Add(new SqlParam("@FSTARTACCTGID", DbType.Int64, FilterCondition.Year * 100 + FilterCondition.Period));
            filter.Add(new SqlParam("@FENDACCTGID", DbType.Int64, FilterCondition.EndYear * 100 + FilterCondition.EndPeriod));
            // The three helpers receive the same builder and parameter list, so any conditions
            // they add become part of this statement before it is queued.
            joinFilterSql(sbSql, filter);
            CostItemExistsFilter(sbSql, filter);
            ExpenseItemExistsFilter(sbSql, filter);
            sqlobjs.Add(new SqlObject(sbSql.ToString(), filter));
        }

        #endregion

        #region 车间成本计算单

        /// <summary>
        /// 用于汇总行显示产品的基本信息``工序``成本项目``物料等
        /// </summary>
        /// <param name="sqlobjs"></param>
        protected override void ShowProOrderTotal(List<SqlObject> sqlobjs, string strTempTable)
        {
            // cbiconst supplies the product type text written into FPRODUCTEDTYPE for the summary
            // rows.
            CBInternationalConst cbiconst = new CBInternationalConst();
            StringBuilder strGroup = new StringBuilder();
            // Grouping keys: one summary row per period, order entry, product number and line,
            // product, source order number and line, and auxiliary property.
            strGroup.AppendFormat("trm.FYearPeriod,trm.FYearPeriodSeq,productDime.FBILLENTRYID,productDime.FPRODUCTNO,productDime.FBILLSeq,trm.FPRODUCTID,trm.FORDERBILLNO,trm.FOrderBillSeq,trm.FAuxPropId");
            StringBuilder sbSql = new StringBuilder();
            // Inserts summary rows back into the same staging table with FBillNoSeq '0' and
            // FBILLSTATUS '0', which is how GetSummaryColumnInfo and TransferDataToRptTable tell
            // them apart from detail rows.
            sbSql.AppendFormat(" Insert /*+append*/ into {0} (FID,FYearPeriod,FYearPeriodSeq,FOrderBillNo,FOrderBillSeq,FPRODUCTEDTYPE,FCOSTCENTERID,FPRODUCTID", strTempTable);
            sbSql.AppendLine("   ,FProductDimeId,FPRODUCTNO,FBillNoSeq,FBILLSeq,FBILLSTATUS,FPRODUCTID_FNUMBER,FPRODUCTID_FNAME,FSPECIFICATION,FCOSTCENTERNUMBER,FCOSTCENTERNAME");
            sbSql.AppendLine("   ,FBATCHFIELD_FNAME,FMTONO,FBOMNUMBERFIELD_FNUMBER,FAuxPropId,FBASICUNITFIELD_FNAME,FQTYDIGITS,FAMOUNTDIGITS,FPlanQty");
            sbSql.AppendLine("   ,FBeginQty,FBeginAmount,FCurrInputQty,FCurrInputAmount,FAdjCurrInputQty,FAdjCurrInputAmount,FSumCurrInputQty,FSumCurrInputAmount");
            sbSql.AppendLine("   ,FSumInputQty,FSumInputAmount,FEndQty,FEndAmount,FCompleteQty,FProductUseCost,FCompleteAmount,FSumQualifiedInQty,FSumQualifiedInAmount");
            sbSql.AppendLine("   ,FSumDysInQty,FSumDysInAmount,FSumWasteInQty,FSumWasteInAmount,FSumCompleteQty,FSumProductUseCost,FSumCompleteAmount,FBILLTYPENAME)");
            sbSql.AppendFormat(" select T1.FID,T1.FYearPeriod,T1.FYearPeriodSeq, T1.FORDERBILLNO,T1.FOrderBillSeq  ,T1.FPRODUCTEDTYPE,isnull(center.FCOSTCENTERID,0),T1.FPRODUCTID ", cbiconst);
            sbSql.AppendLine("   ,T1.FProductDimeId,productDime1.FPRODUCTNO,'0',case when productDime1.FBILLSeq=0 then ' ' else tochar(productDime1.FBILLSeq) end,");
            sbSql.AppendFormat(" '0' AS FBILLSTATUS,", cbiconst);
            sbSql.AppendFormat(" product_M.FNUMBER,isnull(material_L.FName,' '),isnull(material_L.FSpecification,' '),isnull(center.FNumber,' '),isnull(center_L.FName,' '), ", cbiconst);
            sbSql.AppendFormat(" isnull(lot.FNumber,' '),isnull(productDime1.FMTONO,N' '),isnull(bom.FNumber,' '),T1.FAuxPropId,isnull(unit_L.FName,' '),unit.FPrecision,@FAMOUNTDIGITS, ", cbiconst);
            sbSql.AppendLine("   T1.FPlanQty,T1.FBeginQty,T1.FBeginAmount,T1.FCurrInputQty,T1.FCurrInputAmount,T1.FAdjCurrInputQty,T1.FAdjCurrInputAmount,T1.FSumCurrInputQty,T1.FSumCurrInputAmount");
            sbSql.AppendLine("   ,T1.FSumInputQty,T1.FSumInputAmount,T1.FEndQty,T1.FEndAmount,T1.FCompleteQty,T1.FProductUseCost,T1.FCompleteAmount,T1.FSumQualifiedInQty,T1.FSumQualifiedInAmount");
            sbSql.AppendLine("   ,T1.FSumDysInQty,T1.FSumDysInAmount,T1.FSumWasteInQty,T1.FSumWasteInAmount,T1.FSumCompleteQty,T1.FSumProductUseCost,T1.FSumCompleteAmount");
            sbSql.AppendLine("   ,isnull(btype_l.FNAME,N' ') as FBILLTYPENAME");
            sbSql.AppendFormat("  from  ( ", cbiconst);
            // The inner query reads only rows tagged with the default sequence '01'; min of FID
            // and FProductDimeId picks one representative per group, and the outer joins use it to
            // fetch product, unit, BOM, lot and bill type data.
            sbSql.AppendFormat(" select trm.FPRODUCTID,  min(trm.FID) as fid, trm.FYearPeriod as FYearPeriod,trm.FYearPeriodSeq as FYearPeriodSeq,min(trm.FProductDimeId) as FProductDimeId,N'{0}' as FPRODUCTEDTYPE,trm.FORDERBILLNO,trm.FOrderBillSeq ,trm.FAuxPropId", cbiconst.Producted_Comm);
            // Quantities take max or min so each group keeps one value instead of adding rows
            // together, while amounts are summed across the group.
            sbSql.AppendLine("   ,max(trm.FPlanQty) as FPlanQty,max(trm.FBeginQty) as FBeginQty,sum(trm.FBeginAmount) as FBeginAmount,max(trm.FCurrInputQty) as FCurrInputQty,sum(trm.FCurrInputAmount) as FCurrInputAmount");
            sbSql.AppendLine("   ,max(trm.FAdjCurrInputQty) as FAdjCurrInputQty,sum(trm.FAdjCurrInputAmount) as FAdjCurrInputAmount,max(trm.FSumCurrInputQty) as FSumCurrInputQty,sum(trm.FSumCurrInputAmount) as FSumCurrInputAmount");
            sbSql.AppendLine("   ,max(trm.FSumInputQty) as FSumInputQty,sum(trm.FSumInputAmount) as FSumInputAmount,max(trm.FEndQty) as FEndQty,sum(trm.FEndAmount) as FEndAmount,min(trm.FCompleteQty) as FCompleteQty");
            sbSql.AppendLine("   ,sum(trm.FCompleteAmount) as FCompleteAmount,min(trm.FSumQualifiedInQty) as FSumQualifiedInQty,sum(trm.FSumQualifiedInAmount) as FSumQualifiedInAmount");
            // Summary unit cost is the summed completed amount over the smallest completed
            // quantity, rounded to 10 places, or 0 when that quantity is 0.
            sbSql.AppendLine("   ,min(trm.FSumDysInQty) as FSumDysInQty,sum(trm.FSumDysInAmount) as FSumDysInAmount,min(trm.FSumWasteInQty) as FSumWasteInQty,sum(trm.FProductUseQty) as FProductUseQty,case when min(trm.FCompleteQty)=0 then 0 else round(sum(trm.FCompleteAmount)/min(trm.FCompleteQty),10) end as FProductUseCost ");
            sbSql.AppendLine("    ,sum(trm.FSumWasteInAmount) as FSumWasteInAmount,min(trm.FSumCompleteQty) as FSumCompleteQty,sum(trm.FSumProductUseQty) as FSumProductUseQty,case when min(trm.FSumCompleteQty)=0 then 0 else round(sum(trm.FSumCompleteAmount)/min(trm.FSumCompleteQty),10) end as FSumProductUseCost,sum(trm.FSumCompleteAmount) as FSumCompleteAmount");
            sbSql.AppendFormat("  from {0} trm ", strTempTable);
            sbSql.AppendFormat("  inner join {0} productDime on trm.FProductDimeId=productDime.FProductDimeId     \n", "T_CB_PROORDERDIME");
            sbSql.AppendFormat("  where   trm.FBillNoSeq = '{0}'", GetDefaultFBillNoSeq());
            sbSql.AppendFormat("  group by {0}", strGroup.ToString());
            sbSql.AppendFormat("    ) T1", cbiconst);
            sbSql.AppendFormat("    inner join {0} productDime1 on T1.FProductDimeId=productDime1.FProductDimeId     \n", "T_CB_PROORDERDIME");
            sbSql.AppendFormat("    inner join  T_CB_PROORDERTYPE   Type on productDime1.FPROORDERTYPE=Type.FPROORDERTYPE  and  productDime1.FBILLENTRYID=Type.FPROORDERENTRYID ", cbiconst);
            // The summary row's cost center is the one whose FRELATION equals the order type's
            // workshop; the select writes 0 when none is found.
            sbSql.AppendFormat("    left join {0} center on type.FWORKSHOPID=center.FRELATION  \n", "T_CB_COSTCENTER");
            sbSql.AppendFormat("    left join {0} center_L on center_L.FCOSTCENTERID=center.FCOSTCENTERID and center_L.FLOCALEID={1} \n", "T_CB_COSTCENTER_L", this.Context.UserLocale.LCID);
            sbSql.AppendFormat("    inner join {0} product_M on productDime1.FPRODUCTID=product_M.FMATERIALID  \n", "t_bd_Material");
            sbSql.AppendFormat("    left join {0} material_L on material_L.FMaterialId=product_M.FMATERIALID and material_L.FLOCALEID={1} \n", "t_bd_Material_l", this.Context.UserLocale.LCID);
            sbSql.AppendFormat("    inner join {0} baseunit on baseunit.FMaterialId=product_M.FMATERIALID  \n", "T_BD_MATERIALBASE");
            sbSql.AppendFormat("    inner join {0} unit on baseunit.FBaseUnitId=unit.FUNITID \n", "T_BD_UNIT");
            sbSql.AppendFormat("    left join {0} unit_L on unit.FUNITID=unit_L.FUNITID and unit_L.FLOCALEID={1} \n", "T_BD_UNIT_L", this.Context.UserLocale.LCID);
            sbSql.AppendFormat("    left join {0} bom on Type.FBomId=bom.FID \n", "t_eng_bom");
            sbSql.AppendFormat("    left join {0} lot on Type.FLOT=lot.FLOTID \n", "T_BD_LOTMASTER");
            sbSql.AppendFormat("    left join {0} btype_l on btype_l.FBILLTYPEID=Type.FBillTypeId and btype_l.FLOCALEID={1} ", "T_BAS_BILLTYPE_L", this.Context.UserLocale.LCID);

            List<SqlParam> filter = new List<SqlParam>();
            filter.Add(new SqlParam("@FAMOUNTDIGITS", DbType.Int32, FilterCondition.AmountDigits));

            // Only @FAMOUNTDIGITS is bound; every other value is a literal or table name formatted
            // into the text.
            sqlobjs.Add(new SqlObject(sbSql.ToString(), filter));

            //更新明细行的生产订单号及行号
            UpdateProOrderTotal(sqlobjs, strTempTable);

        }

        /// <summary>
        /// 车间固定明细投入行号显示为0
        /// </summary>
        /// <returns></returns>
        protected override string GetDefaultFBillNoSeq()
        {
            // '01' marks the fixed detail input rows written by ProductCal; summary rows use '0',
            // and UpdateProOrderTotal leaves rows with either value unchanged.
            return "01";
        }
        #endregion

        #region 取消物化需求与产品查询关系
        /// <summary>
        /// 车间成本计算单的查询需要扩展不查询成本对象,控制填充树型报表的父级数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            List<SummaryField> summaryFields = base.GetSummaryColumnInfo(filter);
            // After the base builds the summary fields, SumFilter limits summary handling to rows
            // with FBillNoSeq '0', the rows ShowProOrderTotal inserts as parents in the tree
            // report.
            filter.SumFilter = " FBillNoSeq = '0' ";
            return summaryFields;
        }
        #endregion

        #region  生产成本计算单数据传入临时物理表
        /// <summary>
        /// 构造SQL，计算报表数据，添加到临时表中。
        /// 初始化CostCalRptPara参数
        /// 临时生成工序号信息
        /// </summary>
        /// <param name="filter">报表过滤参数</param>
        /// <param name="tableName">报表表名</param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Throws a business exception with a localized message when the filter or its custom
            // filter is null or the accounting system id converts to 0.
            if (null == filter || null == filter.FilterParameter.CustomFilter || Convert.ToInt64(filter.FilterParameter.CustomFilter["AcctgSystemId_Id"]) == 0)
            {
                throw new KDBusinessException("CBReport", ResManager.LoadKDString("缺少必要参数，请先在过滤界面中设置参数！", "003217000022320", SubSystemType.FIN));
            }

            // A negative FPRICEDIGITS counts as unset: price digits then come from the decimal
            // setting of the currency tied to the chosen accounting policy.
            this.PriceDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            if (this.PriceDigits < 0)
            {
                int stdDigits = 0;
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                long CurrencyID = CommonFunction.GetCurrencyIDByAcctPolicy(this.Context, customFilter.GetValue<long>("ACCTPOLICYID_Id"));
                CommonFunction.GetCurrencyDecimal(this.Context, CurrencyID, out stdDigits);
                this.PriceDigits = stdDigits;
            }

            // Drill-through from this report opens the material cost report.
            ReportProperty.DetailReportId = "CB_MATERIALCOSTRPT";
            //处理报表穿透的情况
            if (null == filter.FilterParameter.CustomFilter || null == filter.FilterParameter.CustomFilter["ACCTGSYSTEMID"])
            {
                // Without an ACCTGSYSTEMID object the base class builds the whole report and
                // returns, so no physical temp table is created or dropped on this path.
                base.BuilderReportSqlAndTempTable(filter, tableName);
                return;
            }
            GetParentFilterParameter(filter);
            //初始化查询条件对象
            FilterCondition = new CostCalBillFilterCondition();
            //将过滤面板的条件，封装到查询条件对象中。
            ConvertCustomFilterToCondition(filter, FilterCondition);
            //初始化报表查询条件对象
            CostCalRptPara = new CostCalBillRptPara(this.Context, FilterCondition);

            //间接费用对应的成本项目
            List<CostItemMatchSetForCB> costItemMatchSets = CommonFunction.GetCostItemMatchSetForCB(this.Context, ((AbstractFilterCondition)FilterCondition).AcntOrgId);
            // Takes the cost item of the first workshop indirect-expense match with a positive
            // cost item id; when nothing matches FirstOrDefault yields 0.
            IndirectExpenseCostItemId = costItemMatchSets
                .Where(r => r.CostCenterAttribute == CostCenterBizType.Workshop && r.ExpenseType == ExpenseType.IndirectExpense && ((CostItemMatchSetForHS)r).CostItemId > 0)
                .Select(r => ((CostItemMatchSetForHS)r).CostItemId)
                .FirstOrDefault();

            // The physical table is filled only after FilterCondition is set, because
            // BuildFilterStr reads its start and end period; TransferDataToRptTable reads it
            // through physicTmpTable, so it lives until the drop at the end of this method.
            this.physicTmpTable = CommonFunction.GetTempTableName(this.Context);
            this.CreatePhysicalTmpTable(physicTmpTable);
            this.InsertDataToPhysicalTmpTable(filter, physicTmpTable);

            using (new SessionScope())
            {
                // The staging table takes its columns from CreateTempTableByFields, and
                // MaterialExpSql and SumGist both work on this table name inside the session
                // scope.
                string tempTable = DBUtils.CreateSessionTemplateTable(this.Context, "TM_CB_COSTCALBILLRPT", CreateTempTableByFields());
                // The FPRODUCTDIMEID index serves the many joins and merges keyed on product
                // dimension; the second index covers cost item, id and bill sequence.
                string strSql = string.Format(" CREATE INDEX {0} ON {1} (FPRODUCTDIMEID)", CommonFunction.GetTempTableIndexName(""), tempTable);
                DBUtils.CreateSessionTemplateTableIndex(this.Context, strSql);

                strSql = string.Format(" CREATE INDEX {0} ON {1} (FCOSTITEMID ,FID ,FBILLNOSEQ)", CommonFunction.GetTempTableIndexName(""), tempTable);
                DBUtils.CreateSessionTemplateTableIndex(this.Context, strSql);

                //生成产品用料信息表

                MaterialExpSql(tempTable);

                SumGist(tempTable, tableName);
            }

            // Dropped after the session block; DropTempTable skips an empty name.
            this.DropTempTable(this.physicTmpTable);
        }

        /// <summary>
        /// 获取报表头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            //为判断成本计算单按计算状态过滤
            IsSFCostCalBill = true;

            // The flag is already true when the base builds the headers.
            return base.GetReportHeaders(filter);
        }


        /// <summary>
        /// Post-processes the staging table with three merges and two updates, then selects every
        /// row into tableName with display rules that depend on FBillNoSeq.
        /// </summary>
        protected override void TransferDataToRptTable(string strTempTable, string tableName)
        {
            StringBuilder sbSql = new StringBuilder();
            // Step 1: rows with a non-blank FBILLSTATUS get the localized caption of their product
            // dimension's business status, taken from the info record whose accounting period
            // equals the row's FYearPeriodSeq.
            sbSql.AppendFormat("  merge into {0} T0 using", strTempTable);
            sbSql.AppendFormat(" (  select DISTINCT t0.fid,t0.FYearPeriodSeq,t0.FProductDimeId,t0.FBillNoSeq,ISNULL(ENUM_L2.FCAPTION,N' ') AS FBILLSTATUS_NAME ");
            sbSql.AppendFormat("     from {0} t0 ", strTempTable);
            sbSql.AppendFormat("     INNER JOIN {0} INFO ON INFO.FProductDimeId=T0.FProductDimeId AND INFO.FENDINITKEY='{1}' ", CostCalRptPara.CB_PROORDERINFO, 1);
            sbSql.AppendFormat("     INNER JOIN {0} acctg on INFO.FACCTGID=acctg.FId AND acctg.FYEAR*100+acctg.FPERIOD = T0.FYearPeriodSeq \n", "T_HS_OUTACCTG");
            // The enum lookup is tied to one form enum id and the caption to the user's locale;
            // with no match the caption is a single space.
            sbSql.AppendFormat("     LEFT JOIN {0} ENUM2 ON ENUM2.FVALUE=INFO.FBUSINESSSTATUS AND ENUM2.FID='{1}' ", "T_META_FORMENUMITEM", "07795099-e00d-4ef1-a8b1-7c07ba12e4ec");
            sbSql.AppendFormat("     LEFT JOIN {0} ENUM_L2 ON ENUM2.FENUMID=ENUM_L2.FENUMID AND ENUM_L2.FLOCALEID={1} ", "T_META_FORMENUMITEM_L", Context.UserLocale.LCID);
            sbSql.AppendFormat("     where t0.FBILLSTATUS <> N' ' ", FilterCondition);
            sbSql.AppendFormat("     AND acctg.FYEAR*100+acctg.FPERIOD >= {0} and acctg.FYEAR*100+acctg.FPERIOD <= {1} and acctg.FDIMENSIONID={2} ", FilterCondition.Year * 100 + FilterCondition.Period,
                FilterCondition.EndYear * 100 + FilterCondition.EndPeriod, FilterCondition.DimeId);
            // DISTINCT collapses identical source rows from the joins, and the four-column match
            // updates each row only from its own key.
            sbSql.AppendFormat("  ) T1  on (T0.fid=T1.fid and T0.FYearPeriodSeq=T1.FYearPeriodSeq and T0.FProductDimeId=T1.FProductDimeId  and T0.FBillNoSeq =T1.FBillNoSeq)");
            sbSql.AppendFormat(" when matched then update set ");
            sbSql.AppendFormat(" T0.FBILLSTATUS=T1.FBILLSTATUS_NAME");
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString(), null);
            sbSql.Clear();

            #region 更新fbillnoseq (生产订单+行号)和订单类型
            sbSql.AppendFormat(" MERGE INTO {0} A USING", strTempTable);
            sbSql.AppendLine(" (");
            sbSql.AppendFormat("   SELECT DISTINCT T0.FPRODUCTDIMEID,T1.FPROORDERTYPE,tochar(T1.FPRODUCTNO) || RIGHT('00000' || tochar(T1.FBILLSEQ),5) AS FBILLNOSEQLK FROM {0} T0", strTempTable);
            sbSql.AppendLine("   INNER JOIN T_CB_PROORDERDIME T1 ON T1.FPRODUCTDIMEID=T0.FPRODUCTDIMEID");
            sbSql.AppendLine(" )B ON(B.FPRODUCTDIMEID=A.FPRODUCTDIMEID)");
            sbSql.AppendLine(" WHEN MATCHED THEN UPDATE SET A.FBILLNOSEQLK=B.FBILLNOSEQLK,A.FPROORDERTYPE=B.FPROORDERTYPE ");
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString(), null);
            sbSql.Clear();
            #endregion
            #region 更新操作工序字段

            // Step 3: each row gets the operation key stored for its cost center, product number
            // and line in the physical table; rows without a match keep their current value.
            sbSql.AppendFormat(" MERGE INTO {0} T0 USING", strTempTable);
            sbSql.AppendLine(" (");

            sbSql.AppendFormat(" select FPRODUCTNO,FBILLSEQ,FCOSTCENTERID,FSEQOPERNUMBER from {0}  ", physicTmpTable);
            sbSql.AppendFormat(") T1 on T0.FCOSTCENTERID = T1.FCOSTCENTERID and T1.FPRODUCTNO = T0.FPRODUCTNO and to_char(T1.FBILLSEQ)=T0.FBILLSEQ");
            sbSql.AppendFormat(" when matched then update set T0.FSEQOPERNUMBER=T1.FSEQOPERNUMBER");

            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString(), null);
            sbSql.Clear();
            #endregion
            #region 操作工序默认值修改为0
            DBUtils.Execute(this.Context, string.Format("update {0} Set  FSEQOPERNUMBER='0' where FSEQOPERNUMBER = ' ' ", strTempTable));
            // Step 4: blank operation numbers become '0', and so does every row whose product
            // number field is filled, so within one order key those rows sort before rows holding
            // a longer operation key.
            DBUtils.Execute(this.Context, string.Format("update {0} Set  FSEQOPERNUMBER='0' where Fproductid_fnumber <> N' ' ", strTempTable));
            #endregion


            // Step 5: copies all rows into tableName, adding the accounting system, organization
            // and policy ids from FilterCondition as constant columns.
            sbSql.AppendFormat("select FYearPeriodSeq,FProductDimeId,{0} as FAcctgSysId,{1} as FAcctgOrgId,{2} as FAcctPolicyId",
                ((AbstractFilterCondition)FilterCondition).AcntSystemId, ((AbstractFilterCondition)FilterCondition).AcntOrgId, ((AbstractFilterCondition)FilterCondition).AcntPolicyId);
            // Period, product number and line show only on summary rows (FBillNoSeq '0'); all
            // other rows get a blank.
            sbSql.AppendLine(",FOrderBillNo, case when FBillNoSeq='0' then FYearPeriod else N' ' end  FYearPeriod,FOrderBillSeq,FPRODUCTEDTYPE, case when FBillNoSeq='0' then FPRODUCTNO else N' ' end  as  FPRODUCTNO, case when FBillNoSeq='0' then FBILLSeq else N' ' end  as  FBILLSeq,FPRODUCTID_FNUMBER,FPRODUCTID_FNAME");
            // Cost center number and name do the reverse: blank on summary rows, shown on the
            // rest.
            sbSql.AppendLine(",FSPECIFICATION,case when FBillNoSeq='0' then N' ' else FCOSTCENTERNUMBER end as FCOSTCENTERNUMBER, case when FBillNoSeq='0' then N'' else FCOSTCENTERNAME end as FCOSTCENTERNAME,FBOMNUMBERFIELD_FNUMBER,FBATCHFIELD_FNAME,isnull(FMTONO,N' ') FMTONO ");
            // The cost item number shows only on rows with FBillNoSeq '1'.
            sbSql.AppendLine(",FBASICUNITFIELD_FNAME,FPlanQty,FBillNoSeq,FBILLSTATUS,case FBillNoSeq when '1' then FCOSTITEMID_FNUMBER else ' ' end  as FCOSTITEMID_FNUMBER,FCOSTITEMID_FNAME");
            sbSql.AppendLine(",FMATERIALFIELD_FNUMBER,FMATERIALFIELD_FNAME,FEXPENSEITEMFIELD_FNUMBER,FEXPENSEITEMFIELD_FNAME");
            sbSql.AppendLine(",FQTYDIGITS,FAMOUNTDIGITS,FBeginQty,FBeginAmount");
            sbSql.AppendLine(",FCurrInputQty,FCurrInputAmount,FAdjCurrInputQty,FAdjCurrInputAmount,FSumCurrInputQty,FSumCurrInputAmount");
            sbSql.AppendLine(",FSumInputQty,FSumInputAmount,FEndQty,FEndAmount,FCompleteQty,FProductUseQty,FProductUseCost,FCompleteAmount,FSumQualifiedInQty");
            // FPRICEDIGITS carries the value resolved in BuilderReportSqlAndTempTable, and the
            // KSQL_SEQ template receives GetOrderFielde to number rows in that order.
            sbSql.AppendFormat(",FSumQualifiedInAmount,FSumDysInQty,FSumDysInAmount,FSumWasteInQty,FSumWasteInAmount,FSumCompleteQty,FSumProductUseQty,FSumProductUseCost,FSumCompleteAmount,{0} as FPRICEDIGITS ", PriceDigits)
                .AppendFormat(" ,FAIDPROPERTYFIELD_FNAME,FBILLTYPENAME,{0} ", string.Format(KSQL_SEQ, GetOrderFielde()));
            sbSql.AppendFormat(" into {0} from {1}", tableName, strTempTable);
            FINDBUtils.ExecuteWithTime(this.Context, sbSql.ToString(),null);
        }
        /// <summary>
        /// 车间排序公式
        /// </summary>
        /// <returns></returns>
        protected override string GetOrderFielde()
        {
            // Rows sort by period, order type, the padded order key from TransferDataToRptTable
            // and then operation key, with the product name descending; the later keys fix the
            // order inside one product dimension.
            return "FYearPeriodSeq, FPROORDERTYPE,FBILLNOSEQLK,FSEQOPERNUMBER,Fproductid_fname desc, FProductDimeId,FPRODUCTID,FCOSTCENTERID,FCOSTITEMID_FNUMBER,FExpType,FMaterialId,FEXPENSEITEMFIELD_FNUMBER";

        }

        /// <summary>
        ///更新汇总行数据
        /// </summary>
        /// <param name="sqlobjs"></param>
        /// <param name="strTempTable"></param>
        private void UpdateProOrderTotal(List<SqlObject> sqlobjs, string strTempTable)
        {
            // Queues a merge that copies product number and line from each '01' row to the other
            // rows of the same period and product dimension; rows with FBillNoSeq '0' or '01' are
            // not updated.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" MERGE INTO {0} tm using ", strTempTable);
            sbSql.AppendLine("    (select  FYearPeriodSeq,FBillNoSeq,FProductDimeId,FPRODUCTNO,FBILLSeq ");
            sbSql.AppendFormat("  from {0}  where FBillNoSeq='{1}' )T", strTempTable, GetDefaultFBillNoSeq());
            sbSql.AppendFormat("  on (T.FYearPeriodSeq=tm.FYearPeriodSeq and T.FProductDimeId=tm.FProductDimeId and tm.FBillNoSeq  !='0' and tm.FBillNoSeq !='{0}') ", GetDefaultFBillNoSeq());
            sbSql.AppendFormat("  WHEN MATCHED THEN UPDATE SET  tm.FPRODUCTNO=T.FPRODUCTNO ,tm.FBILLSeq=T.FBILLSeq ");
            List<SqlParam> filter = new List<SqlParam>();
            // No parameters are needed, since the only values are the formatted table name and
            // sequence.
            sqlobjs.Add(new SqlObject(sbSql.ToString(), filter));
        }
        /// <summary>
        /// 创建存放操作工序号的临时物理表。
        /// </summary>
        /// <param name="physicalTmpTable">临时物理表名</param>
        private void CreatePhysicalTmpTable(string physicalTmpTable)
        {
            // Columns default to a single space or 0 so inserts never leave nulls; FBILLSEQ is
            // text and is matched with to_char in TransferDataToRptTable.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" create table {0} (", physicalTmpTable);
            strSql.AppendFormat(" FPRODUCTNO                   nvarchar(255)         not null default ' ',");
            strSql.AppendFormat(" FBILLSEQ                     nvarchar(160)         not null default ' ',");
            strSql.AppendFormat(" FCOSTCENTERID                int                   not null default  0,");
            strSql.AppendFormat(" FSEQOPERNUMBER               nvarchar(255)         not null default ' '");
            strSql.AppendFormat(" )");
            DBUtils.Execute(this.Context, strSql.ToString());

        }

        /// <summary>
        /// 根据过滤参数，计算操作工序号并写入临时物理表。
        /// </summary>
        /// <param name="filter">报表过滤参数</param>
        /// <param name="physicalTmpTable">临时物理表名</param>
        private void InsertDataToPhysicalTmpTable(IRptParams filter, string physicalTmpTable)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("INSERT /*+append*/ INTO {0}", physicalTmpTable);
            strSql.AppendFormat(" (FPRODUCTNO,FBILLSEQ,FCOSTCENTERID,FSEQOPERNUMBER) ");
            // For each order number, line and cost center the smallest key is kept; the key is the
            // sequence number padded to 8 plus the operation number padded to 5, e.g. sequence 2
            // and operation 10 give 0000000200010, so the lowest sequence wins before the lowest
            // operation.
            strSql.AppendFormat(" select  T1.FMOBILLNO,T1.FMOSEQ,T1.FCOSTCENTERID,min(RIGHT('00000000'||T1.FSEQNUMBER,8)||RIGHT('00000'||to_char(T1.FOPERNUMBER),5)) ");
            strSql.AppendFormat(" from T_CB_SFCINOUTPUT T0 inner join T_CB_SFCINOUTPUTENTRY T1  ");
            strSql.AppendFormat(" on T0.FID=T1.FID ");

            List<SqlParam> sqlParams = new List<SqlParam>();

            // BuildFilterStr adds its parameters to sqlParams while building the condition, so the
            // same list is passed to the execute call.
            string strWhere = this.BuildFilterStr(filter, sqlParams);

            strSql.AppendFormat(" WHERE {0}", strWhere);
            strSql.AppendFormat(" group by T1.FMOBILLNO,T1.FMOSEQ,T1.FCOSTCENTERID");

            // Runs at once, unlike the statements queued as SqlObject.
            FINDBUtils.ExecuteWithTime(this.Context, strSql.ToString(), sqlParams);

        }

        /// <summary>
        /// 根据过滤参数，构造操作工序取数的过滤条件。
        /// </summary>
        /// <param name="filter">报表过滤参数</param>
        /// <param name="sqlParams">SQL参数</param>
        /// <returns></returns>
        private string BuildFilterStr(IRptParams filter, List<SqlParam> sqlParams)
        {
            StringBuilder strWhere = new StringBuilder();
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            //账簿信息
            long acctgSystemId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id", 0);
            long acctgOrgId = customFilter.GetValue<long>("ACCTGORGID_Id", 0);
            long acctPolicyId = customFilter.GetValue<long>("ACCTPOLICYID_Id", 0);
            long year = customFilter.GetValue<long>("Year", 0);
            long period = customFilter.GetValue<long>("Period", 0);

            strWhere.AppendFormat(" T0.FACCTGSYSTEMID = @FACCTGSYSTEMID AND T0.FACCTGORGID = @FACCTGORGID");
            strWhere.AppendFormat(" AND T0.FACCTPOLICYID = @FACCTPOLICYID AND T0.FYEAR*100+T0.FPERIOD >= @FSTARTACCTGID AND T0.FYEAR*100+T0.FPERIOD <= @FENDACCTGID");
            sqlParams.Add(new SqlParam("@FACCTGSYSTEMID", DbType.Int64, acctgSystemId));
            sqlParams.Add(new SqlParam("@FACCTGORGID", DbType.Int64, acctgOrgId));
            sqlParams.Add(new SqlParam("@FACCTPOLICYID", DbType.Int64, acctPolicyId));
            // The period range comes from FilterCondition, not the custom filter, so
            // FilterCondition must be set before this is called.
            sqlParams.Add(new SqlParam("@FSTARTACCTGID", DbType.Int64, FilterCondition.Year * 100 + FilterCondition.Period));
            sqlParams.Add(new SqlParam("@FENDACCTGID", DbType.Int64, FilterCondition.EndYear * 100 + FilterCondition.EndPeriod));

            return strWhere.ToString();
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        /// <param name="tempTable"></param>
        public virtual void DropTempTable(string tempTable)
        {
            // A null or empty name is skipped, so calling this before a table exists does nothing.
            if (!string.IsNullOrEmpty(tempTable))
            {
                ITemporaryTableService sevice = ServiceHelper.GetService<ITemporaryTableService>();
                sevice.DropTable(this.Context, new HashSet<string>() { tempTable });
            }
        }
        #endregion

    }

}
