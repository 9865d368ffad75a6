/*
 * Builds the rows of an in/out stock detail report as SQL text and runs it against the database.
 * QueryTempTableData reads detail, summary, opening and closing rows from an existing temporary
 * table and joins localized names. It relabels and re-dates summary rows, drops the row types the
 * filter does not ask for, and writes the result into a new table with SELECT ... INTO.
 * GetSeqFilter and GetYearPeriodFilter return WHERE fragments that each begin with "and", so a
 * caller must append them after an existing condition. Option flags and the year/period range come
 * from fields of the partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.App.Core;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Core.Parameters;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core;

namespace IxbeNo.FIN.HS.App.Report
{
    public partial class InOutStockDetailService : AbstratCostReport
    {
        /// <summary>
        /// 将费用和数量金额的数据拼接临时表，期初、累计、总计三条数据，然后插入临时表，目的三条数据的排序是优先的
        /// </summary>
        /// <param name="tableName">视图</param>
        /// <param name="isExpense">是否费用</param>
        /// <param name="materTableName">存在的临时表</param>
        private void QueryTempTableData(string tableName, bool isExpense, string materTableName, FilterParameter otherFilter)
        {
            StringBuilder sqlStr = new StringBuilder();
            List<SqlObject> sqlList = new List<SqlObject>();
            //语言
            long langId =
                Convert.ToInt64(this.Context.UserLocale.LCID);
            //辅助属性
            FlexParameters FParameterByAssi = new FlexParameters("", 1);
            // Called on materTableName with the assistant property id and name columns before the
            // query is built, because the SELECT below reads FASSIPROPNAME from that table.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, FParameterByAssi, materTableName, "FASSIPROPERTYID", "FASSIPROPNAME");

            //仓位名称
            FlexParameters FParameterByPosion = new FlexParameters("", 2);
            // Same step for stock places; the SELECT below reads FSTOCKPLACENAME from
            // materTableName.
            CommonFunction.GetFlexShowName(this.Context, FParameterByPosion, materTableName, "FSTOCKPLACEID", "FSTOCKPLACENAME");

            //插入留档
            string ksqlOrderSeq = string.Empty;
            string ksqlSeq = string.Empty;
            //期初、合计、累计、总计 留档号升序
            if (isExpense)
            {
                // Expense ordering: rows sharing year, period, in/out key, order sequence, bill
                // date, bill number and bill line are ordered by FISTOTAL descending, so the
                // higher flag comes first, and then by FEXPENSEID.
                ksqlOrderSeq =
    " T.FYEAR,T.FPERIOD,T.FINOUTKEY ASC,T.FORDERSEQ,T.FBILLDATE ASC,T.FBILLNO ASC,T.FBILLSEQ ASC,T.FISTOTAL DESC,T.FEXPENSEID ASC ";
                // ksql is a format template that takes the ordering clause. The result is placed
                // in the outer select list below, so KSQL_SEQ must be set before that list is
                // built.
                KSQL_SEQ = string.Format(ksql, ksqlOrderSeq);
                // Expense runs add these two columns to both the outer and the inner select lists;
                // the outer query can only name them because the inner one returns them.
                ksqlSeq = ",FEXPENSEID,FEXPENSENAME";
            }
            else
            {
                // Non-expense ordering: the same keys as the expense case, without the expense id.
                ksqlOrderSeq =
   " T.FYEAR,T.FPERIOD,T.FINOUTKEY ASC,T.FORDERSEQ,T.FBILLDATE ASC,T.FBILLNO ASC,T.FBILLSEQ ASC,T.FISTOTAL DESC ";
                KSQL_SEQ = string.Format(ksql, ksqlOrderSeq);
            }

            // In the period column that follows, year 5 with period 3 shows as "5.3", while period
            // 99 shows the year followed by a space.
            sqlStr.AppendFormat(" SELECT {0} ", string.Format(cardinarySql, "m", tempDataCount));

            //会计期间，期间为99时只显示年度
            sqlStr.AppendFormat(" to_char(FYEAR) || case when FPeriod = 99 then ' ' else '.'|| to_char(FPeriod) end as FPeriod,FMATERIALID,FMATERIALNAME, FMATERIALGROUP,FMODEL, FLOTNO,",
                 langId);
            sqlStr.Append(" FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO,FOWNERID,FOWNERNAME,FSTOCKORGID ,FSTOCKORGNAME,FSTOCKID,FSTOCKNAME,");
            sqlStr.Append(" FSTOCKPLACEID, FSTOCKPLACENAME,FACCTGRANGEID,FACCTGRANGENAME,FBUSINESSTYPE, TO_CHAR(FBILLDATE,'YYYY-MM-DD') as FBILLDATE,FBILLNO ,FBillSeq " + ksqlSeq + ",");
            sqlStr.Append(" FRECEIVEQTY,FRECEIVEPRICE ,FSENDQTY , FSENDPRICE, FENDQTY ,FENDPRICE,FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT,FBILLID, FBILLENTRYID,FBILLFORMID, FDIMID,");
            // The amount and price digit settings are written in as literal values, so every row
            // carries the same precision. SELECT ... INTO creates tableName from the result.
            sqlStr.Append(" FASSIPROPNAME,FSTOCKSTATUSID," + base.UserAmountDigit + " as FDIGITS," + base.UserPriceDigit + " as FPRICEDIGITS,FQtyDigits,FInOutKey,FRowType," + KSQL_SEQ + ",FVOUCHERBILLNO into " + tableName + " ");
            // The inner query supplies every column the outer list names, under alias t.
            sqlStr.Append(" FROM(");
            //主查询语句开始
            sqlStr.AppendFormat("select FISTOTAL,FDIMID,m.FACCTGSYSTEMID,m.FACCTGORGID,m.FACCTPOLICYID,case when (FRowType={1} or FRowType={2}) then {0} else m.FYear end as FYear,",
                base.EndYear, (int)EInOutStockRow.EndOfPeriod_amount, (int)EInOutStockRow.Total);
            // Closing-amount and total rows are moved to EndYear/EndPeriod so they sort after the
            // period's detail. Year-to-date rows get period 99, which the outer select turns into
            // a year-only label.
            sqlStr.AppendFormat(" case when (FRowType={0} or FRowType={1}) then {2} when FRowType={3} then 99 else m.FPeriod end as FPeriod,",
                (int)EInOutStockRow.EndOfPeriod_amount, (int)EInOutStockRow.Total, this.EndPeriod, (int)EInOutStockRow.SumCurOfYear);
            //合并科目需求，去掉会计核算体系和会计政策
            sqlStr.AppendFormat(" m.FMATERIALID,m.FMATERIALNAME,GROUPL.FNAME FMATERIALGROUP,m.FMODEL, m.FLOTNO, m.FASSIPROPERTYID, m.FMATERPROPERTY, mt.FNAME as FMATERTYPE,bom.FNumber as FBOMNO, ",
                langId);
            // Unprefixed columns such as FPLANNO are read from materTableName, the only source
            // that has them.
            sqlStr.Append(" FPLANNO,FSEQUENCENO,FPROJECTNO,m.FOWNERID,m.FSTOCKORGID, m.FSTOCKID,m.FSTOCKPLACEID, m.FACCTGRANGEID,unit.FNAME as FUNITID, m.FVALUATION " + ksqlSeq + ",FInOutKey,FRowType,");
            // For summary and adjustment row types, FBUSINESSTYPE is the matching label string
            // written as an N'' literal. Every other row shows its bill type name.
            sqlStr.AppendFormat(" case when FRowType={0} then N'{1}' when FRowType={2} then N'{3}' ",
                (int)EInOutStockRow.BeginOfPeriod_amount, this.strBeginOfPeriodAmount, (int)EInOutStockRow.BeginOfPeriod_adjust, this.strBeginOfPeriodAdjust);
            sqlStr.AppendFormat(" when FRowType={0} then N'{1}' when FRowType={2} then N'{3}' when FRowType={4} then N'{5}' ",
                (int)EInOutStockRow.EndOfPeriod_adjust, this.strEndOfPeriodAdjust, (int)EInOutStockRow.SumCurPeriodByBill, this.strSumCurPeriodByBill, (int)EInOutStockRow.Total, this.strTotal);
            sqlStr.AppendFormat(" when FRowType={0} then N'{1}' when FRowType={2} then N'{3}' ",
                (int)EInOutStockRow.EndOfPeriod_amount, this.strEndOfPeriodAmount, (int)EInOutStockRow.SumCurOfYear, this.strSumOfCurrentYear);
            sqlStr.AppendFormat(" when FRowType={0} then N'{1}' when FRowType={2} then N'{3}' else bt.FNAME end as FBUSINESSTYPE,",//当月累计
                (int)EInOutStockRow.CostAdjust, this.strCostAdjust, (int)EInOutStockRow.SumCurOfMonth, this.strSumOfCurrentPeriod);
            sqlStr.Append(" m.FBILLFORMID,m.FBILLID,m.FBILLENTRYID,m.FBILLNO,m.FOrderSeq,m.FBILLSEQ as FBillSeq,FBILLDATE,FRECEIVEQTY,FRECEIVEPRICE,FSENDQTY,FSENDPRICE,FENDQTY,FENDPRICE, ");
            sqlStr.Append(" FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT,asys.FNAME as FACCTGSYSTEMNAME ,aorg.FNAME as FACCTGORGNAME,sorg.FNAME as FSTOCKORGNAME,own.FNAME as FOWNERNAME ,");
            sqlStr.Append(" stock.FNAME as FSTOCKNAME, m.FSTOCKPLACENAME , m.FACCTGRANGENAME,unit.FNAME as FUNITNAME,FASSIPROPNAME,sts.FNAME as FSTOCKSTATUSID,FQtyDigits,m.FVOUCHERBILLNO");
            // materTableName is the driving table; every join below is a LEFT JOIN, so rows with
            // no matching name record are still kept with a null name.
            sqlStr.AppendFormat(" FROM {0} m ", materTableName);
            // Each name table is filtered on the user's locale id, so a name appears only if it
            // exists in that language.
            sqlStr.AppendFormat(" LEFT JOIN {0} asys on m.FACCTGSYSTEMID = asys.FACCTSYSTEMID and asys.FLOCALEID={1}", "T_ORG_ACCOUNTSYSTEM_L", langId);
            sqlStr.AppendFormat(" LEFT JOIN {0} aorg on m.FACCTGORGID = aorg.FORGID and aorg.FLOCALEID={1}", "T_ORG_ORGANIZATIONS_L", langId);
            sqlStr.AppendFormat(" LEFT JOIN {0} sorg on m.FSTOCKORGID = sorg.FORGID and sorg.FLOCALEID={1}", "T_ORG_ORGANIZATIONS_L", langId);
            sqlStr.AppendFormat(" LEFT JOIN {0} own on m.FOWNERID = own.FORGID and own.FLOCALEID={1}", "T_ORG_ORGANIZATIONS_L", langId);
            sqlStr.AppendFormat(" LEFT JOIN {0} stock  on m.FSTOCKID = stock.FSTOCKID and stock.FLOCALEID={1}", "t_BD_Stock_L", langId);
            sqlStr.AppendFormat(" LEFT JOIN {0} unit on m.FUNITID = unit.FUNITID and unit.FLOCALEID={1}", "T_BD_UNIT_L", langId);
            sqlStr.AppendFormat(" LEFT JOIN {0} bt on m.FBILLTYPEID = bt.FBILLTYPEID and bt.FLOCALEID={1}", "T_BAS_BILLTYPE_L", langId);
            sqlStr.AppendFormat(" LEFT JOIN {0} mt on m.FMATERTYPE = mt.FCATEGORYID and mt.FLOCALEID={1}", "T_BD_MATERIALCATEGORY_L", langId);
            // The BOM join has no locale filter and only supplies the BOM number.
            sqlStr.AppendFormat(" LEFT JOIN {0} bom on bom.FID = m.FBOMNO ", "t_eng_bom");//事务BOM
            sqlStr.AppendFormat(" LEFT JOIN {0} sts on m.FSTOCKSTATUSID = sts.FSTOCKSTATUSID and sts.FLOCALEID={1}", "T_BD_STOCKSTATUS_L", langId);
            //增加物料的组名
            sqlStr.AppendFormat(" left join {0} GROUPL ON m.FMATERIALGROUPID=GROUPL.FID AND GROUPL.FLOCALEID= {1} ", "T_BD_MATERIALGROUP_L", langId);
            //主查询语句结束
            sqlStr.AppendFormat(" ) t where FRowType<>{0} and FRowType <> {1} and FRowType <> {2}", (int)EInOutStockRow.SumCurPeriodByBill,
                (int)EInOutStockRow.CostAllAmount, (int)EInOutStockRow.CostSplit_Mateiral);

            //过程总计、累计、总计
            bool CheckByTotal = false;
            bool CheckByYearTotal = false;
            bool CheckByPeriodTotal = false;
            // When IsFromParent is true, all three flags stay false, so total, year-to-date and
            // period-to-date rows are all excluded below.
            if (!IsFromParent)
            {
                // A missing custom filter value converts to false, which excludes the
                // corresponding summary rows.
                CheckByTotal = Convert.ToBoolean(otherFilter.CustomFilter["CHXTOTAL"]);
                CheckByPeriodTotal = Convert.ToBoolean(otherFilter.CustomFilter["PeriodTotal"]);
            }
            if (!this.IsFromParent)
            {
                CheckByYearTotal = Convert.ToBoolean(otherFilter.CustomFilter["CHXYEARTOTAL"]);
            }

            if (isExpense)
            {
                // Each unticked summary box adds one exclusion, so a summary row type reaches the
                // table only when its box is ticked.
                if (!CheckByTotal)
                {
                    sqlStr.AppendFormat(" and FRowType<>{0} ", (int)EInOutStockRow.Total);
                }
                if (!CheckByYearTotal)
                {
                    sqlStr.AppendFormat(" and FRowType<>{0} ", (int)EInOutStockRow.SumCurOfYear);
                }
                if (!CheckByPeriodTotal)
                {
                    sqlStr.AppendFormat(" and FRowType<>{0} ", (int)EInOutStockRow.SumCurOfMonth);
                }
            }
            else
            {
                // Same three exclusions for the non-expense run.
                if (!CheckByTotal)
                {
                    sqlStr.AppendFormat(" and FRowType<>{0} ", (int)EInOutStockRow.Total);
                }
                if (!CheckByYearTotal)
                {
                    sqlStr.AppendFormat(" and FRowType<>{0} ", (int)EInOutStockRow.SumCurOfYear);
                }
                if (!CheckByPeriodTotal)
                {
                    sqlStr.AppendFormat(" and FRowType<>{0} ", (int)EInOutStockRow.SumCurOfMonth);
                }
            }
            //添加数据
            sqlList.Add(new SqlObject(sqlStr.ToString(), new List<SqlParam>()));
            // The whole report is one SELECT ... INTO statement, run in a batch without a command
            // timeout.
            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, sqlList);
        }

        /// <summary>
        /// 获取单据-条目过滤sql
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private String GetSeqFilter(String tableName, String expTableName)
        {
            // Each ticked option appends one "and" clause on the given aliases. The expTableName
            // alias is only used when chxNoInOut and chxExpense are both set.
            StringBuilder sqlStr = new StringBuilder();
            if (this.chxNoInOut)
            {
                if (chxExpense)
                {
                    // With expense on, a row is kept if the quantity in tableName or the amount in
                    // the expense table is nonzero. A row with zero in both is dropped.
                    sqlStr.AppendFormat(" and ({0}.FQty<>0 or {1}.FAcctgAmount<>0) ", tableName, expTableName);
                }
                else
                {
                    sqlStr.AppendFormat(" and ({0}.FQty<>0 or {0}.FAcctgAmount<>0) ", tableName);
                }
            }
            if (this.chxNoCostAllot)
            {
                // Transfer-in and transfer-out bills stay only when settled, and other bills stay
                // when settled or when FISGENFORIOS is '0'.
                sqlStr.AppendFormat(" and ({0}.FISSETTLE = '1' or ({0}.FBILLFROMID <> 'STK_TRANSFERIN' and {0}.FBILLFROMID <> 'STK_TRANSFEROUT' and {0}.FISGENFORIOS = '0')) ", tableName);
                // The cost-adjust enum value is written as quoted text, so it is compared against
                // FOUTINSTOCKTYPE as a string.
                sqlStr.AppendFormat(" and {0}.FOUTINSTOCKTYPE<>'{1}' ", tableName, (int)EOutInStockType.CostAdjustType);
            }
            if (this.chxNoStockAdj)
            {
                // Drops lot adjustment, stock conversion and status conversion bills.
                sqlStr.AppendFormat(" and {0}.FBILLFROMID not in ('STK_LOTADJUST','STK_StockConvert','STK_StatusConvert') ", tableName);
            }
            // An empty string is returned when no option is ticked, which leaves the caller's
            // WHERE unchanged.
            return sqlStr.ToString();
        }

        /// <summary>
        /// 获得会计年,会计期间过滤条件,tableName为表名
        /// </summary>
        /// <returns></returns>
        private String GetYearPeriodFilter(String tableName = "T0")
        {
            StringBuilder sqlStr = new StringBuilder();
            // Within one year, a single period gives an equality test and a span gives a simple
            // period range.
            if (this.Year == this.EndYear)
            {
                if (this.Period == this.EndPeriod)
                {
                    sqlStr.AppendFormat(" and {0}.FYEAR = {1} and {0}.FPERIOD = {2} ", tableName, this.Year, this.Period);
                }
                else
                {
                    sqlStr.AppendFormat(" and {0}.FYEAR = {1} and {0}.FPERIOD >= {2} ", tableName, this.Year, this.Period);
                    sqlStr.AppendFormat(" and {0}.FPERIOD <= {1} ", tableName, this.EndPeriod);
                }
            }
            else
            {
                // Across years, year and period are folded into one number: year 5 period 11 gives
                // 511 and year 6 period 2 gives 602. Period 12 of year 5 (512) then falls inside
                // the range, and this works because periods stay below 100.
                sqlStr.AppendFormat(" and {0}.FYEAR*100+{0}.FPERIOD>={1} ", tableName, this.Year * 100 + this.Period);
                sqlStr.AppendFormat(" and {0}.FYEAR*100+{0}.FPERIOD<={1} ", tableName, this.EndYear * 100 + this.EndPeriod);
            }
            return sqlStr.ToString();
        }
    }
}
