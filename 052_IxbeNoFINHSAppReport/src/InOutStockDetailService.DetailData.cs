/*
 * Fills a report's temporary table with the stock receipt/issue detail rows for one stock
 * dimension entry (dimId) and the selected year and period. CreateDetailData builds a single
 * INSERT…SELECT that wraps three blocks joined by UNION: opening balances, sequenced in/out
 * movements for the period, and adjustment-bill rows. GetAdjustDataByPeriod produces the third
 * block, but first it runs its own INSERT into a session table created from CreateAdjustTableSql's
 * column list. That session table therefore has to exist before the statement text is built, and
 * CreateDetailData drops it only after the main insert and the optional second statement have run.
 * When chxExpense is set, every block adds expense columns and takes its amounts from the expense
 * tables.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.FIN.HS.App.Report
{
	/// <summary>
	/// 存货收发存明细表
	/// </summary>
	public partial class InOutStockDetailService : AbstratCostReport
	{
		#region 数据查询
		private void CreateDetailData(FilterParameter filter, string materTableName, long dimId)
		{
			// paramList stays empty, so every value (ids, year, period, locale) is formatted
			// straight into the SQL text.
			List<SqlObject> sqlList = new List<SqlObject>();
			List<SqlParam> paramList = new List<SqlParam>();

			StringBuilder sb = new StringBuilder();

			var customFilter = filter.CustomFilter;
			int localId = Context.UserLocale.LCID;

			// The session table holds adjustment-bill rows only while this report is being built;
			// it is dropped at the end of the method.
			var tempAdjustStockDimTable = CreateAdjustTableSql();
			var sessionAdjustTable = DBUtils.CreateSessionTemplateTable(Context, "TM_HS_StockInDetailAdjReport", tempAdjustStockDimTable);

			// The clustered index is created on the target table before the insert that fills it.
			sb.AppendFormat("  CREATE CLUSTERED INDEX {0} ON {1} (FASSIPROPERTYID,FSTOCKPLACEID) ", CommonFunction.GetTempTableIndexName(materTableName), materTableName);
			DBUtils.CreateSessionTemplateTableIndex(Context, sb.ToString());


			sb.Clear();

			// The column list below is matched to the SELECT by position, so both must change
			// together. The chxExpense checks here, at the outer select and inside each UNION
			// block add FEXPENSEID/FEXPENSENAME in step with each other.
			sb.AppendFormat("insert /*+append*/ into {0}  ", materTableName);

			sb.Append(" (FISTOTAL,FNUMBER,FDIMID ,FACCTGSYSTEMID, FACCTGORGID, FACCTPOLICYID,FYEAR,FPERIOD,FMATERIALID,FMATERIALNAME,");
			sb.Append("  FMATERIALGROUPID,FMODEL, FLOTNO, FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,");
			sb.Append("  FPROJECTNO,FOWNERID,FSTOCKORGID, FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FACCTGRANGENAME,FUNITID,FVALUATION,");
			if (chxExpense)
			{
				sb.Append(" FEXPENSEID,FEXPENSENAME,");
			}
			sb.Append(" FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT,FRECEIVEQTY,FRECEIVEPRICE,FSENDQTY,FSENDPRICE,FENDQTY,FENDPRICE,FINOUTKEY,FROWTYPE, FBILLTYPEID,FBILLFORMID,FBILLID,FBILLENTRYID,FBILLNO ,FOrderSeq,FBILLSEQ ,FBILLDATE,FSTOCKSTATUSID,FQTYDIGITS)");
			// FNUMBER numbers the rows in report order: year, period, FINOUTKEY, FOrderSeq, date,
			// bill number, bill sequence. Opening rows carry FINOUTKEY 1, so within a period they
			// come before movement rows keyed 2 or 4 and before adjustment rows keyed by FType.
			sb.AppendFormat(" SELECT 0 as FISTOTAL,ROW_NUMBER() OVER(ORDER BY fyear,fperiod,FINOUTKEY,FOrderSeq,FBILLDATE, FBILLNO,FBILLSEQ) as FNUMBER,t.FDIMID ,{0} as FACCTGSYSTEMID,", base.AcctgSystemId);
			sb.AppendFormat(" {0} as FACCTGORGID,{1} as FACCTPOLICYID,t.FYear,t.FPeriod, mat.FNUMBER as FMATERIALID,mat_L.FNAME as FMATERIALNAME,mat.FMATERIALGROUP ,mat_L.FSPECIFICATION as FMODEL, ", base.AcctgOrgId, base.AcctPolicyId);
			sb.Append(" lot.FNumber as FLOTNO,T.FAuxPropId, enumL.FCAPTION  as FMATERPROPERTY,mat_T.FCATEGORYID as FMATERTYPE,t.FBOMNO,t.FPLANNO,N' ' as FSEQUENCENO,t.FPROJECTNO, ");
			sb.Append(" t.FOWNERID,t.FSTOCKORGID, t.FSTOCKID,t.FSTOCKPLACEID,rang.FNUMBER as FACCTGRANGEID,rangl.FNAME as FACCTGRANGENAME,mat_T.FBASEUNITID as FUNITID, enumL1.FCAPTION as FVALUATION,");
			if (chxExpense)
			{
				sb.Append("t.FEXPENSEID,t.FEXPENSENAME,");
			}
			sb.Append(" T.FRECEIVEAMOUNT,T.FSENDAMOUNT,T.FENDAMOUNT,T.FRECEIVEQTY,T.FRECEIVEPRICE,T.FSENDQTY,T.FSENDPRICE,T.FENDQTY,T.FENDPRICE,t.FINOUTKEY,t.FROWTYPE,t.FBILLTYPEID,t.FBILLFORMID,t.FBILLID,t.FBILLENTRYID,t.FBILLNO, ");
			// FQtyDigits takes the precision of the material's base unit.
			sb.Append(" t.FOrderSeq,t.FBILLSEQ ,t.FBILLDATE,T.FSTOCKSTATUSID,unit.FPRECISION as FQtyDigits FROM ( ");
			#region 期初余额
			// The UNION column names come from this first block. That is why the outer select can
			// read T.FAuxPropId even though the adjustment block aliases that column
			// FASSIPROPERTYID.
			sb.Append(" select dim.FEntryId as FDIMID,dim.FMATERIALID,ag.FYear,ag.FPeriod,dim.FLOT as FLOT,dim.FAuxPropId,dim.FBOMId as FBOMNO,dim.FMtoNo  as FPLANNO, ");
			sb.Append(" dim.FPROJECTNO as FPROJECTNO,dim.FCargoOwnerId as FOWNERID,dim.FStockOrgId as FSTOCKORGID,dim.FStockId as FSTOCKID,dim.FStockLocId as FSTOCKPLACEID,stockdim.FACCTGRANGEID,stockdim.FVALUATIONMETHOD ");

			if (chxExpense)
			{
				// A balance row with no expense item gets the literal marker here instead of a
				// NULL expense number.
				sb.Append(" ,isnull(exp.FNUMBER,N'#HAVESUMANDNOEXPENSE#') as FEXPENSEID,exp_L.FNAME as FEXPENSENAME ");
				// With expenses on, the amounts come from the per-expense balance, but the
				// quantities and the prices below still come from iv.
				sb.Append(" ,iexp.FYearSumAmount as FRECEIVEAMOUNT,iexp.FYearOutSumAmount as FSENDAMOUNT,iexp.FExpensesAmount as FENDAMOUNT ");
			}
			else
			{
				sb.Append(" ,iv.FYearSumAmount as FRECEIVEAMOUNT,iv.FYearOutSumAmount as FSENDAMOUNT,iv.FAmount as FENDAMOUNT ");
			}
			// Each price is amount divided by quantity, rounded to 10 places, and is forced to 0
			// when either value is zero. Example: 100 / 4 = 25, while an amount of 100 with
			// quantity 0 gives 0 rather than a division error.
			sb.Append(" ,iv.FYearSumQty as FRECEIVEQTY, case when (iv.FYearSumAmount=0 or iv.FYearSumQty=0) then 0 else round(iv.FYearSumAmount/iv.FYearSumQty,10) end as FRECEIVEPRICE ");
			sb.Append(" ,iv.FYearOutSumQty as FSENDQTY, case when (iv.FYearOutSumAmount =0 or iv.FYearOutSumQty=0) then 0 else round(iv.FYearOutSumAmount/iv.FYearOutSumQty,10) end as FSENDPRICE ");
			sb.Append(" ,iv.FQty as FENDQTY, case when (iv.FAmount =0 or iv.FQty=0) then 0 else round(iv.FAmount/iv.FQty,10) end as FENDPRICE ");

			// Opening rows get FINOUTKEY 1 and FROWTYPE 1, blank bill fields and FOrderSeq 0.
			sb.AppendFormat(" ,{0} as FINOUTKEY,{1} as FROWTYPE ,' ' as FBILLTYPEID,' ' as FBILLFORMID,0 as FBILLID,0 as FBILLENTRYID,' ' as FBILLNO, ", 1, 1);
			sb.AppendFormat(" 0 as FOrderSeq,null as FBILLSEQ, null as FBILLDATE,dim.FSTOCKSTATUSID ");

			sb.AppendFormat(" from {0} ag ", "T_HS_OUTACCTG");
			// Balance rows where all six amount and quantity totals are zero are excluded.
			sb.AppendFormat(" inner join {0} iv on ag.fid=iv.fid and (iv.FYearSumAmount <>0 or iv.FYearOutSumAmount <>0 or iv.FAmount <> 0 or iv.FYearSumQty <>0 or iv.FYearOutSumQty <>0 or iv.FQty <>0 ) ", GetTable("T_HS_InivBalance", false));
			sb.AppendFormat(" inner join {0} dim on iv.FDimeEntryId = dim.FEntryId  ", "T_HS_InivStockDimension");
			sb.AppendFormat(" inner join {0} stockdim on iv.FAcctgDimeEntryId = stockdim.FEntryId  ", "T_HS_StockDimension");
			if (chxExpense)
			{
				sb.AppendFormat(" left join {0} iexp  on iv.FEntryId =iexp.FEntryId  ", GetTable("T_HS_InivBalanceExp", false));
				sb.AppendFormat(" left join {0} exp on iexp.FExpensesItemId = exp.FEXPID   ", "T_BD_EXPENSE");
				sb.AppendFormat(" left join {0} exp_L on iexp.FExpensesItemId = exp_L.FEXPID and exp_L.FLOCALEID={1}  ", "T_BD_EXPENSE_L", localId);
			}
			// Restricts the rows to the one dimension entry and to the report's base year and
			// period, where FEndInitKey is '0'.
			sb.AppendFormat(" where ag.FDIMENSIONID = {0} and iv.FEndInitKey='0' and dim.FENTRYID={1} and ag.fyear={2} and ag.fperiod={3} ", FDIMENSIONID, dimId, base.Year, base.Period);
			sb.Append(BindFilterSQL("exp", customFilter, "", false));
			#endregion

			// UNION, not UNION ALL, so fully identical rows across or within the blocks collapse
			// to one.
			sb.Append(" UNION ");
			#region 当期发生发生额 

			sb.Append(" select dim.FEntryId as FDIMID,dim.FMATERIALID,AG.FYear,AG.FPeriod,dim.FLOT as FLOT,dim.FAuxPropId,dim.FBOMId as FBOMNO ,dim.FMtoNo as FPLANNO,");
			sb.Append(" dim.FPROJECTNO as FPROJECTNO,dim.FCargoOwnerId as FOWNERID,dim.FStockOrgId as FSTOCKORGID,dim.FStockId as FSTOCKID,dim.FStockLocId as FSTOCKPLACEID,stockdim.FACCTGRANGEID,stockdim.FVALUATIONMETHOD ");
			if (chxExpense)
			{
				sb.Append(" ,isnull(exp.FNUMBER,N'#HAVESUMANDNOEXPENSE#') as FEXPENSEID,exp_L.FNAME as FEXPENSENAME ");
				// Receipts need FInOutIndex '1' and an index entry other than 32. Issues ('0') are
				// taken as they are, and entry 32 becomes a negative issue. Example: amount 50,
				// index '1', entry 32 gives receive 0 and send -50. With index '0' the first
				// branch wins regardless of the entry.
				sb.AppendFormat(" ,case when t3.FInOutIndex ='1' and t3.FINDEXENTRYID <> 32 then isnull(t4.FAcctgAmount,0) else 0 end as FRECEIVEAMOUNT ");
				sb.AppendFormat(" ,case when t3.FInOutIndex ='0' then isnull(t4.FAcctgAmount,0) when t3.FINDEXENTRYID=32 then 0-isnull(t4.FAcctgAmount,0) else 0 end as FSENDAMOUNT,0 as FENDAMOUNT ");
			}
			else
			{
				sb.AppendFormat(" ,case when t3.FInOutIndex ='1' and t3.FINDEXENTRYID <> 32 then t3.FAcctgAmount else 0 end as FRECEIVEAMOUNT ");
				sb.AppendFormat(" ,case when t3.FInOutIndex ='0' then t3.FAcctgAmount when t3.FINDEXENTRYID = 32 then 0-t3.FAcctgAmount else 0 end as FSENDAMOUNT,0 as FENDAMOUNT ");
			}
			sb.AppendFormat(" ,case when t3.FInOutIndex ='1' then t3.FQTY else 0 end as FRECEIVEQTY,case when t3.FInOutIndex ='1' then t3.FACCTGPRICE else 0 end as FRECEIVEPRICE ");
			sb.AppendFormat(" ,case when t3.FInOutIndex ='0' then t3.FQTY else 0 end as FSENDQTY,case when t3.FInOutIndex ='0' then t3.FACCTGPRICE else 0 end as FSENDPRICE,0 as FENDQTY,0 as FENDPRICE ");
			// The same CASE yields two keys. With FProphaseAdjSign '1', FINOUTKEY and FRowType are
			// both 2. Otherwise receipts get FINOUTKEY 4 and FRowType 3, and issues get FINOUTKEY
			// 4 and FRowType 4.
			sb.AppendFormat(" ,case when t3.FProphaseAdjSign ='1' then {2} when t3.FInOutIndex ='1' then {0} else {1} end as FINOUTKEY ", 4, 4, 2);
			sb.AppendFormat(" ,case when t3.FProphaseAdjSign ='1' then {2} when t3.FInOutIndex ='1' then {0} else {1} end as FRowTYpe,t3.FBillTypeId as FBILLTYPEID,t3.FBillFromId as FBILLFORMID,", 3, 4, 2);
			sb.AppendFormat(" t3.FBillId as FBILLID ,t3.FBillEntryId as FBILLENTRYID,isnull(t3.FBillNo,' ') as FBILLNO,");
			// The order sequence is the highest FORDETBYSEQ among process entries that point at
			// this sequence row, excluding calc type '6'. When there are none, it falls back to
			// the row's own FSeq.
			sb.AppendFormat(" isnull((select max(M.FORDETBYSEQ)FORDETBYSEQ from {0} M where M.FSEQENTRYID <> 0 and M.FCALDATATYPE <> '{1}' and M.FSEQENTRYID=t3.FENTRYID),t3.FSeq) as FORDERSEQ,", GetTable("T_HS_AcctgProcessEntry"), "6");
			sb.AppendFormat(" t3.FBillSeqId as FBILLSEQ,t3.FBillDate as FBILLDATE,dim.FSTOCKSTATUSID ");

			sb.AppendFormat(" from {0} AG inner join {1} t2  on AG.fid=t2.fid ", "T_HS_OUTACCTG", GetTable("T_HS_AcctgProcess"));
			// Only sequence rows with document status 'C' are included.
			sb.AppendFormat(" inner join {0} t3 on t2.FEntryId =t3.FProcessEntryId and t3.fdocumentstatus = 'C'  ", GetTable("T_HS_OutInStockSeq"));
			sb.AppendFormat(" inner join {0} dim on t3.FDimeEntryId = dim.FEntryId ", "T_HS_InivStockDimension");
			sb.AppendFormat(" inner join {0} stockdim on t2.FDimeentryid = stockdim.FEntryId  ", "T_HS_StockDimension");
			if (chxExpense)
			{
				sb.AppendFormat(" left join {0} t4 on t3.FEntryId=t4.FSeqEntryId  ", GetTable("T_HS_Expenses"));
				sb.AppendFormat(" left join {0} exp on t4.FExpensesItemId = exp.FEXPID   ", "T_BD_EXPENSE");
				sb.AppendFormat(" left join {0} exp_L on t4.FExpensesItemId = exp_L.FEXPID and exp_L.FLOCALEID={1} ", "T_BD_EXPENSE_L", localId);
			}
			sb.AppendFormat(" where AG.FDIMENSIONID = {0} and dim.FENTRYID={1} ", FDIMENSIONID, dimId);
			sb.AppendLine(GetSeqFilter("t3", "t4"));
			sb.Append(BindFilterSQL("exp", customFilter, "", true));

			#endregion

			sb.Append(" UNION ");

			#region 暂估调整单//成本调整单

			// Calling this also runs the INSERT into the session table, so the adjustment rows are
			// stored while the string is being built. The returned SELECT then reads them back.
			sb.Append(this.GetAdjustDataByPeriod(sessionAdjustTable, chxExpense));

			#endregion

			sb.Append(" ) t");

			// Inner join: a movement whose material has no record under its stock organisation is
			// dropped from the report.
			sb.AppendFormat(" inner join {0} mat on T.FMATERIALID =mat.FMATERIALID and T.FSTOCKORGID = mat.FUSEORGID ", "t_bd_Material");
			// mat_T is used in the select list and in the enum and unit joins but is not joined
			// anywhere else in this statement, so the text appended here has to supply it.
			sb.Append(matTypeTable);
			sb.AppendFormat(" left  join {0} mat_L  on T.FMaterialId =mat_L.FMATERIALID and T.FSTOCKORGID = mat_L.FUSEORGID and mat_L.FLOCALEID={1}  ", "t_bd_Material_l", localId);
			sb.AppendFormat(" left  join {0} lot  on lot.flotid =T.flot", "T_BD_LOTMASTER");
			// Inner joins on the accounting range and on both enum items drop any row whose range,
			// material ERP class or valuation method has no match.
			sb.AppendFormat(" inner join {0} rang  on T.FACCTGRANGEID =rang.FAcctgRangeId  ", "T_HS_ACCTGRANGE");
			sb.AppendFormat(" left  join {0} rangl on T.FACCTGRANGEID = rangl.FACCTGRANGEID and rangl.FLOCALEID={1}", "T_HS_ACCTGRANGE_L", localId);

			sb.AppendFormat(" inner join {0} enum on enum.FID = '{1}' and enum.FValue  = mat_T.FERPCLSID ", "T_META_FORMENUMITEM", "ac14913e-bd72-416d-a50b-2c7432bbff63");
			sb.AppendFormat(" left  join {0} enumL on enum.FENUMID = enumL.FENUMID  and  enumL.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", Context.UserLocale.LCID);

			sb.AppendFormat(" inner join {0} enum1 on enum1.FID = '{1}' and enum1.FValue = T.FVALUATIONMETHOD ", "T_META_FORMENUMITEM", "eca675f6-d296-4ba9-b9df-170b7b286a73");
			sb.AppendFormat(" left  join {0} enumL1 on enum1.FENUMID = enumL1.FENUMID  and  enumL1.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", Context.UserLocale.LCID);

			sb.AppendFormat(" left  join {0} unit on unit.funitid = mat_T.FBASEUNITID ", "T_BD_UNIT");


			sqlList.Add(new SqlObject(sb.ToString(), paramList));

			// tempDataCount keeps the number of rows inserted, and that count is passed on to the
			// second statement.
			tempDataCount = FINDBUtils.ExecuteBatchNoTimeOut(Context, sqlList);

			if (chxNoCostAllot)
			{//出库业务发生在 入库成本还没分配  
				// The returned statement runs on its own after the main insert has completed. A
				// null result means there is nothing further to execute.
				SqlObject transSql = GetTransOutNotInBalance(materTableName, chxExpense, tempDataCount);
				if (transSql != null)
				{
					sqlList.Clear();
					sqlList.Add(transSql);
					FINDBUtils.ExecuteBatchNoTimeOut(Context, sqlList);
				}
			}
			// Dropped only after both statements have run, because the main insert reads from this
			// table through the adjustment block.
			DBUtils.DropSessionTemplateTable(Context, sessionAdjustTable);


		}

		/// <summary>
		/// 存储暂估调整单、成本调整单的数据格式
		/// </summary>
		/// <returns></returns>
		private string CreateAdjustTableSql()
		{
			// Returns a parenthesised column definition that is used as the session table's
			// layout. Its columns must cover every column that GetAdjustDataByPeriod inserts and
			// reads back.
			StringBuilder strsql = new StringBuilder();
			strsql.AppendFormat("( ");
			strsql.AppendFormat("FDimId int,FYear int, FPeriod int,FBillNo varchar(255) ,FBILLSEQ int,FType int,FRowType int,FDate datetime,FEXPENSEID int,FRECEIVEAMOUNT decimal(28,10),FSENDAMOUNT decimal(28,10),FSTOCKSTATUSID int ");
			strsql.AppendFormat(",FBILLTYPEID varchar(100),FBILLFORMID varchar(255),FBILLID int");
			strsql.AppendFormat(" )");
			return strsql.ToString();
		}


		/// <summary>
		/// 根据所选期间查询暂估调整单& 成本调整单出入库数据
		/// </summary>
		/// <param name="adjustTable"></param>
		/// <param name="chxExpense"></param>
		/// <returns></returns>
		private string GetAdjustDataByPeriod(string adjustTable, bool chxExpense)
		{
			// Runs the adjustment-bill INSERT into adjustTable right away, then returns SELECT
			// text that maps those stored rows onto the report's UNION column order.
			List<SqlObject> sqlList = new List<SqlObject>();
			StringBuilder strSql = new StringBuilder();



			// Chooses which entry column on the adjustment bill entry is matched against FDIMID,
			// depending on whether the report is displayed by stock dimension or by accounting
			// dimension.
			string filterDimField = _dispalyDimType == InOutStockDetailService.DisplayDimType.ByStockDim ? "FDIMEENTRYID" : "FACCTGDIMEENTRYID";
			#region// 期初暂估调整单

			// FEXPENSEID is placed between FSENDAMOUNT and FSTOCKSTATUSID only in expense mode,
			// which matches the select order in the expense branch below.
			strSql.AppendFormat(" insert /*+append*/ into {0}(FDIMID,FDate,FBILLTYPEID,FBILLFORMID,FBILLID,FBillSeq,FYear,FPeriod,FBillNo,FType,FRowType,FRECEIVEAMOUNT,FSENDAMOUNT {1},FSTOCKSTATUSID) ", adjustTable,
				chxExpense ? " ,FEXPENSEID " : "");

			if (chxExpense)
			{
				// Bills with business type '0' get both FType and FROWTYPE set to 6.
				strSql.AppendFormat(" select T1.FDIMEENTRYID,t0.FDate,t0.FBILLTYPEID,'HS_AdjustmentBill' as FBILLFORMID,t0.FID as FBILLID,t1.FSeq,outacct.FYear,outacct.FPeriod,t0.FBillNo, {0} as FType ,{1} as FROWTYPE,", 6, 6);
				// The whole amount goes to receive when FINOUTINDEX is '1' and to send otherwise.
				// It is never split between the two.
				strSql.AppendFormat(" case when t0.FINOUTINDEX  = '1' then t2.FExpenseAmount else 0 end  as FRECEIVEAMOUNT,");
				strSql.AppendFormat(" case when t0.FINOUTINDEX  = '1' then 0 else t2.FExpenseAmount end  as FSENDAMOUNT ,t2.FExpenseID,t1.FSTOCKSTATUSID ");

				strSql.AppendFormat(" from {0} t0 inner join {1} t1 on t0.FID = t1.FID ", "T_HS_AdjustmentBill", "T_HS_AdjustmentBillEntry");
				strSql.AppendFormat(" inner join {0} outacct on outacct.FID = t0.FAcctgID and outacct.FDIMENSIONID = {1} ", "T_HS_OUTACCTG", FDIMENSIONID);
				// Inner join: in expense mode, only entries that have an expense breakdown produce
				// rows, one row per expense line.
				strSql.AppendFormat(" inner join {0} t2 on t1.FENTRYID = t2.FEntryID ", "T_HS_ADJUSTEXPENSEENTRY");
				strSql.AppendFormat(" inner join {0} mat  on t1.FMATERIALID =mat.FMATERIALID and t1.FSTOCKORGID = mat.FUSEORGID ", "t_bd_Material");
				strSql.AppendFormat(" where t1.{1} = {0} and t0.FBUSINESSTYPE='0' ", FDIMID, filterDimField);
				strSql.AppendFormat(" and t0.FDocumentStatus='C' and t0.FFORBIDSTATUS='A' ");
				strSql.Append(this.GetYearPeriodFilter("outacct"));


				strSql.AppendLine(" union all ");
				//成本调整单
				strSql.AppendFormat(" select T1.FDIMEENTRYID,t0.FDate,t0.FBILLTYPEID,'HS_AdjustmentBill' as FBILLFORMID,t0.FID as FBILLID,t1.FSeq,outacct.FYear,outacct.FPeriod,t0.FBillNo,", 6, 6);
				// FFROMTYPE '7' gives FType 5 and any other value gives 2. FROWTYPE is 2 for a
				// cross-period adjustment ('1') and 5 otherwise.
				strSql.AppendFormat(" case when t0.FFROMTYPE='{2}' then {1} else {0} end as FType ,", "2", "5", 7);
				strSql.AppendFormat(" case when t1.FCROSSPERIODADJUST='1' then {0} else {1} end as FROWTYPE ,", "2", "5");
				strSql.AppendFormat(" case when t0.FINOUTINDEX  = '1' then t2.FExpenseAmount else 0 end  as FRECEIVEAMOUNT,");
				strSql.AppendFormat(" case when t0.FINOUTINDEX  = '1' then 0 else t2.FExpenseAmount end  as FSENDAMOUNT ,t2.FExpenseID,t1.FSTOCKSTATUSID  ");

				strSql.AppendFormat(" from {0} t0 inner join {1} t1 on t0.FID = t1.FID ", "T_HS_AdjustmentBill", "T_HS_AdjustmentBillEntry");
				strSql.AppendFormat(" inner join {0} outacct on outacct.FID = t0.FAcctgID and outacct.FDIMENSIONID = {1} ", "T_HS_OUTACCTG", FDIMENSIONID);
				strSql.AppendFormat(" inner join {0} t2 on t1.FENTRYID = t2.FEntryID ", "T_HS_ADJUSTEXPENSEENTRY");
				strSql.AppendFormat(" inner join {0} mat  on t1.FMATERIALID =mat.FMATERIALID and t1.FSTOCKORGID = mat.FUSEORGID  ", "t_bd_Material");
				strSql.AppendFormat(" where t1.{1} = {0} and t0.FBusinessType<>'0' ", FDIMID, filterDimField);
				// Other business types are included only when FISACCTGGENERATE is '1', and in
				// every branch only for document status 'C' and forbid status 'A'.
				strSql.AppendFormat(" and t0.FISACCTGGENERATE = '1' and t0.FDocumentStatus='C' and t0.FFORBIDSTATUS='A' ");
				strSql.Append(this.GetYearPeriodFilter("outacct"));


			}
			else
			{
				// The non-expense branch mirrors the expense one but takes FAdjustmentAmount from
				// the entry and leaves FEXPENSEID empty.
				strSql.AppendFormat(" select T1.FDIMEENTRYID,t0.FDate,t0.FBILLTYPEID,'HS_AdjustmentBill' as FBILLFORMID,t0.FID as FBILLID,t1.FSeq,outacct.FYear,outacct.FPeriod,t0.FBillNo,{0}  as FType ,{1} as FROWTYPE,", 6, 6);
				strSql.AppendFormat(" case when t0.FINOUTINDEX  = '1' then t1.FAdjustmentAmount else 0 end  as FRECEIVEAMOUNT,");
				strSql.AppendFormat(" case when t0.FINOUTINDEX  = '1' then 0 else t1.FAdjustmentAmount end  as FSENDAMOUNT,t1.FSTOCKSTATUSID");

				strSql.AppendFormat(" from {0} t0 inner join {1} t1 on t0.FID = t1.FID ", "T_HS_AdjustmentBill", "T_HS_AdjustmentBillEntry");
				strSql.AppendFormat(" inner join {0} outacct on outacct.FID = t0.FAcctgID and outacct.FDIMENSIONID = {1} ", "T_HS_OUTACCTG", FDIMENSIONID);
				strSql.AppendFormat(" inner join {0} mat  on t1.FMATERIALID =mat.FMATERIALID and t1.FSTOCKORGID = mat.FUSEORGID ", "t_bd_Material");
				strSql.AppendFormat(" where t1.{1} = {0} and t0.FBUSINESSTYPE='0'", FDIMID, filterDimField);
				strSql.AppendFormat(" and t0.FDocumentStatus='C' and t0.FFORBIDSTATUS='A' ");
				strSql.Append(this.GetYearPeriodFilter("outacct"));


				strSql.AppendLine(" union all ");

				//成本调整单
				strSql.AppendFormat(" select T1.FDIMEENTRYID,t0.FDate,t0.FBILLTYPEID,'HS_AdjustmentBill' as FBILLFORMID,t0.FID as FBILLID,t1.FSeq,outacct.FYear,outacct.FPeriod,t0.FBillNo,", 6, 6);
				strSql.AppendFormat(" case when t0.FFROMTYPE='{2}' then {1} else {0} end as FType ,", "2", "5", 7);
				strSql.AppendFormat(" case when t1.FCROSSPERIODADJUST='1' then {0} else {1} end as FROWTYPE ,", "2", "5");
				strSql.AppendFormat(" case when t0.FINOUTINDEX  = '1' then t1.FAdjustmentAmount else 0 end  as FRECEIVEAMOUNT,");
				strSql.AppendFormat(" case when t0.FINOUTINDEX  = '1' then 0 else t1.FAdjustmentAmount end  as FSENDAMOUNT,t1.FSTOCKSTATUSID ");

				strSql.AppendFormat(" from {0} t0 inner join {1} t1 on t0.FID = t1.FID ", "T_HS_AdjustmentBill", "T_HS_AdjustmentBillEntry");
				strSql.AppendFormat(" inner join {0} outacct on outacct.FID = t0.FAcctgID and outacct.FDIMENSIONID = {1} ", "T_HS_OUTACCTG", FDIMENSIONID);
				strSql.AppendFormat(" inner join {0} mat  on t1.FMATERIALID =mat.FMATERIALID and t1.FSTOCKORGID = mat.FUSEORGID ", "t_bd_Material");
				strSql.AppendFormat(" where t1.{1} = {0} and t0.FBusinessType<>'0' ", FDIMID, filterDimField);
				strSql.AppendFormat(" and t0.FISACCTGGENERATE = '1' and t0.FDocumentStatus='C' and t0.FFORBIDSTATUS='A' ");
				strSql.Append(this.GetYearPeriodFilter("outacct"));
			}

			sqlList.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
			strSql.Clear();
			// The count of inserted adjustment rows is formatted into cardinarySql, together with
			// the alias t1, ahead of the first column.
			Int32 affectedAdjustCount = FINDBUtils.ExecuteBatchNoTimeOut(Context, sqlList);

			// Every adjustment row reports the FDIMID value passed in, not the t1.FDIMID stored
			// with it.
			strSql.AppendFormat(" select {1} {0} as FDIMID,STOCKDIME.FMATERIALID,T1.FYEAR,T1.FPERIOD ", FDIMID, string.Format(cardinarySql, "t1", affectedAdjustCount));
			strSql.AppendFormat(" ,STOCKDIME.FLOT as FLOT ,STOCKDIME.FAUXPROPID as FASSIPROPERTYID,STOCKDIME.FBOMID as FBOMNO ,STOCKDIME.FMTONO  as FPLANNO,N' ' as FPROJECTNO");

			strSql.AppendFormat(" ,STOCKDIME.FCARGOOWNERID as FOWNERID , STOCKDIME.FSTOCKORGID as FSTOCKORGID, STOCKDIME.FSTOCKID ,STOCKDIME.FSTOCKLOCID as FSTOCKPLACEID,DIME.FACCTGRANGEID,DIME.FVALUATIONMETHOD ");

			if (chxExpense)
			{
				// Here a missing expense item becomes a single space, not the marker used by the
				// other two blocks.
				strSql.AppendFormat(",isnull(exp.FNUMBER,N' ') as  FEXPENSEID,exp_L.FNAME as FEXPENSENAME");
			}

			strSql.AppendFormat(", t1.FRECEIVEAMOUNT,t1.FSENDAMOUNT,0 as FENDAMOUNT ");
			strSql.AppendFormat(", 0 as FRECEIVEQTY ,0 as  FRECEIVEPRICE, 0 as FSENDQTY , 0 as FSENDPRICE, 0 as FENDQTY ,0 as FENDPRICE ");
			// t1.FType lands in the FINOUTKEY position, and FOrderSeq is set to 9999. Example: a
			// type-6 row sorts after the period's movements keyed 4 and opening rows keyed 1, and
			// after the other movements that share its key.
			strSql.AppendFormat(" ,t1.FType ,t1.FRowType, t1.FBILLTYPEID,t1.FBILLFORMID,t1.FBILLID,0 as FBILLENTRYID,t1.FBillNo,9999 as FOrderSeq,t1.FBillSeq,t1.FDate  as FBILLDATE,t1.FSTOCKSTATUSID ");
			strSql.AppendFormat(" from {0} t1 ", adjustTable);
			strSql.AppendFormat(" inner join {0} STOCKDIME on t1.FDIMID = STOCKDIME.FENTRYID ", "T_HS_InivStockDimension");
			strSql.AppendFormat(" inner join {0} DIME on STOCKDIME.FDIMEENTRYID = DIME.FENTRYID ", "T_HS_StockDimension");

			if (chxExpense)
			{
				strSql.AppendFormat(" left join {0} exp on t1.FEXPENSEID = exp.FEXPID   ", "T_BD_EXPENSE");
				strSql.AppendFormat(" left join {0} exp_L on t1.FEXPENSEID = exp_L.FEXPID and exp_L.FLOCALEID={1} ", "T_BD_EXPENSE_L", Context.UserLocale.LCID);
			}
			// Provides a WHERE clause for the filter text to append to, even when that text is
			// empty.
			strSql.AppendFormat(" where 1=1 ");
			strSql.Append(BindFilterSQL("exp", filterPara.CustomFilter, "", false));
			return strSql.ToString();
			#endregion
		}
		#endregion

	}
}
