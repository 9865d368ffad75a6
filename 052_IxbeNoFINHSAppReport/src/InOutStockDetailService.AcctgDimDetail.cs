/*
 * Fills the session temp tables behind an inventory receipt, issue and balance detail report that
 * is grouped by accounting dimension, by building large INSERT ... SELECT statements as text and
 * running them without a timeout. CreateListMaterTempTableForAcctgDim first collects the distinct
 * stock-dimension rows that have something to show for the current FDIMENSIONID: an opening
 * balance, confirmed in/out sequence rows, or approved adjustment bills.
 * CreateDetailDataForAcctgDim then takes one dimension entry and writes its opening row, each
 * movement and the adjustment rows into the detail table, with each row numbered.
 * CreateSumTableSql only returns a column-definition string. All three read shared base-class
 * state such as Year, Period, FDIMENSIONID, the checkbox flags and the prebuilt filter fragments.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.Core;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.FIN.HS.App.Core;
namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 存货收发存明细表
    /// </summary>
    public partial class InOutStockDetailService : IxbeNo.FIN.App.Core.SplitTable.AbstratCostReport
    {
        #region 创建临时表
       

        #region 核算维度
        /// <summary>
        /// 创建库存初始化所显示的数据，核算维度
        /// </summary>
        private void CreateListMaterTempTableForAcctgDim(DynamicObject filterObj, string listTempTable,long dimeID = 0)
        {
            StringBuilder sb = new StringBuilder();
            List<SqlObject> listSql = new List<SqlObject>();
            // When dimeID is 0 the stock dimension is not restricted. For dimeID 15, " and
            // stockdim.FENTRYID = 15 " is added to the stockdim join in every UNION branch, so
            // only that one entry can be listed.
            string dimeSql = dimeID == 0 ? string.Empty : string.Format(" and stockdim.FENTRYID = {0} ", dimeID);

            List<SqlParam> listParam = new List<SqlParam>();

            // The target column list is fixed. Every UNION branch below must select the same 15
            // columns in this order, so adding a column here means changing all three selects.
            sb.AppendFormat("INSERT /*+append*/ INTO {0}  ", listTempTable);
            sb.Append(" (FDIMID,FACCTGSYSTEMID,FACCTGORGID,FACCTPOLICYID,FMATERIALID,FMATERTYPE,FOWNERID,FSTOCKORGID, FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FUNITID,FVALUATION,FSTOCKSTATUSID,FCalDimID)");
            //期初有 或 期初无，期间有发生时，显示
            if (!chxNoInOut)
            {
                // This opening-balance branch is added only when chxNoInOut is false. It takes
                // dimensions whose balance row for the current Year and Period has FEndInitKey '0'
                // and at least one of the six amount or quantity columns nonzero, so a balance
                // that is all zero adds nothing. Owner, stock organisation and stock status are
                // written as 0 in every branch.
                sb.Append(" select distinct stockdim.FEntryId as FDIMID, cald.FACCTSYSTEMID  as FACCTGSYSTEMID , cald.FFinOrgID  as FACCTGORGID , cald.FACCTPOLICYID as FACCTPOLICYID,mat.FNUMBER as FMATERIALID,");
                sb.Append(" MAT_T.FCATEGORYID AS FMATERTYPE,0 as FOWNERID , 0 as FSTOCKORGID,stockdim.FStockId as FSTOCKID,stockdim.FStockLocId  as FSTOCKPLACEID,");
                sb.Append(" rang.FNUMBER as FACCTGRANGEID,mat_T.FBASEUNITID as FUNITID,stockdim.FVALUATIONMETHOD as FVALUATION,0 as FSTOCKSTATUSID,cald.fdimensionId as FCalDimID ");

                sb.AppendFormat(" from {0} ag inner join {1} iv  on ag.fid=iv.fid  ", "T_HS_OUTACCTG", base.GetTable("T_HS_InivBalance", false));
                sb.AppendFormat(" and iv.FEndInitKey='0' and ag.FYEAR = {0} and ag.FPERIOD = {1} and (iv.FYearSumAmount <>0 or iv.FYearOutSumAmount <>0 or iv.FAmount <> 0 or iv.FYearSumQty <>0 or iv.FYearOutSumQty <>0 or iv.FQty <>0 )",
                    this.Year, this.Period);
                sb.AppendFormat(" inner join {0} cald  on AG.FDIMENSIONID=cald.FDIMENSIONID and cald.FDIMENSIONID = {1} ", "T_HS_CALDIMENSIONS", this.FDIMENSIONID);
                sb.AppendFormat(" inner join {0} stockdim on iv.FAcctgDimeEntryId = stockdim.FEntryId {1} ", "T_HS_StockDimension", dimeSql);
                sb.AppendFormat(" inner join {0} rang  on stockdim.FAcctgRangeId =rang.FAcctgRangeId  ", "T_HS_ACCTGRANGE");
                sb.AppendFormat(" inner join {0} mat  on stockdim.FMasterId =mat.FMATERIALID  ", "t_bd_Material");

                // matTypeTable is pasted in as raw SQL. The select list reads MAT_T.FCATEGORYID
                // and mat_T.FBASEUNITID, and no other join defines that alias, so this fragment
                // has to join it.
                sb.Append(this.matTypeTable);
                sb.AppendFormat(" left join {0} stock  on stockdim.FStockId =stock.FStockId  ", "t_BD_Stock");
                sb.AppendFormat(" left join {0} StockOrgs on StockOrgs.FORGID = stock.FUSEORGID ", "T_ORG_ORGANIZATIONS");

                // "where 1=1" lets each appended filter fragment start with "and" no matter how
                // many fragments are present.
                sb.AppendFormat(" where 1=1 ");
                sb.Append(this.BindFilterSQL("t", filterObj, "list", false));
                sb.Append(this.conditionFilterStr);

                // UNION, unlike UNION ALL, removes duplicate rows across branches. A dimension
                // that has both a balance and movements therefore gets one row, because the
                // selected columns match.
                sb.Append(" UNION ");
            }

            // The movement branch is always included. It lists dimensions that have in/out
            // sequence rows with document status 'C' under the process entries of an accounting
            // record for the current dimension.
            sb.Append(" select distinct stockdim.FEntryId as FDIMID, cald.FACCTSYSTEMID  as FACCTGSYSTEMID , cald.FFinOrgID as FACCTGORGID ,cald.FACCTPOLICYID as FACCTPOLICYID,mat.FNUMBER  as FMATERIALID , ");
            sb.Append(" MAT_T.FCATEGORYID AS FMATERTYPE,0 as FOWNERID,0 as FSTOCKORGID,stockdim.FStockId as FSTOCKID ,stockdim.FStockLocId  as FSTOCKPLACEID, ");
            sb.Append(" rang.FNUMBER as FACCTGRANGEID,mat_T.FBASEUNITID as FUNITID,stockdim.FVALUATIONMETHOD as FVALUATION,0 as FSTOCKSTATUSID,cald.FDimensionID as FCalDimID ");

            sb.AppendFormat(" from {0} AG inner join {1} t2  on AG.fid=t2.fid ", "T_HS_OUTACCTG", base.GetTable("T_HS_AcctgProcess", (bool?)null));
            sb.AppendFormat(" inner join {0} cald  on AG.FDIMENSIONID=cald.FDIMENSIONID and cald.FDIMENSIONID = {1} ", "T_HS_CALDIMENSIONS", this.FDIMENSIONID);
            sb.AppendFormat(" inner join {0} t3 on t2.FEntryId =t3.FProcessEntryId and t3.FDocumentstatus = 'C' ", base.GetTable("T_HS_OutInStockSeq", (bool?)null));
            sb.AppendFormat(" inner join {0} stockdim on t2.FDimeEntryID = stockdim.FEntryId {1} ", "T_HS_StockDimension", dimeSql);
            sb.AppendFormat(" inner join {0} rang  on stockdim.FAcctgRangeId =rang.FAcctgRangeId  ", "T_HS_ACCTGRANGE");
            sb.AppendFormat(" inner join {0} mat  on stockdim.FMasterId =mat.FMATERIALID  ", "t_bd_Material");

            sb.Append(this.matTypeTable);
            sb.AppendFormat(" left  join {0} stock  on stockdim.FStockId =stock.FStockId  ", "t_BD_Stock");
            sb.AppendFormat(" left  join {0} StockOrgs on StockOrgs.FORGID = stock.FUSEORGID ", "T_ORG_ORGANIZATIONS");
            // The expense table is joined through the sequence entry only when both chxExpense and
            // chxNoInOut are set. The alias ex is handed to GetSeqFilter below.
            if (this.chxExpense && this.chxNoInOut)
            {
                //勾选显示费用，如果只是发出的，可能还是显示0的，实际是有费用的，要关联费用表，把发出费用在4s记录上
                sb.AppendFormat(" left join {0} ex on ex.fseqentryid = t3.fentryid ", base.GetTable("T_HS_Expenses", (bool?)null));
            }

            sb.AppendFormat(" where 1=1 ");
            sb.AppendLine(this.GetSeqFilter("t3", "ex"));
            sb.Append(this.BindFilterSQL("t", filterObj, "list", true));
            sb.Append(this.conditionFilterStr);

            // The adjustment branch reads the accounting system, organisation and policy from the
            // adjustment bill header instead of from the dimension table. Through AG it still
            // matches only bills whose accounting record belongs to FDIMENSIONID.
            sb.AppendFormat(" UNION ", new object[0]);
            sb.AppendFormat(" select distinct stockdim.FENTRYID as FDIMID,ADJ.FACCTGSYSTEMID as FACCTGSYSTEMID,ADJ.FACCTORGID as FACCTGORGID,ADJ.FACCTPOLICYID as FACCTPOLICYID,mat.FNUMBER as FMATERIALID,", new object[0]);
            sb.AppendFormat(" MAT_T.FCATEGORYID AS FMATERTYPE,0 as FOWNERID , 0 as FSTOCKORGID,stockdim.FStockId as FSTOCKID,stockdim.FStockLocId  as FSTOCKPLACEID,", new object[0]);
            sb.AppendFormat(" rang.FNUMBER as FACCTGRANGEID,mat_T.FBASEUNITID as FUNITID,stockdim.FVALUATIONMETHOD as FVALUATION,0 as FSTOCKSTATUSID,AG.FDIMENSIONID as FCALDIMID ", new object[0]);
            sb.AppendFormat(" from {0} ADJ ", "T_HS_AdjustmentBill");
            sb.AppendFormat(" inner join {0} ADJE on ADJ.FID = ADJE.FID ", "T_HS_AdjustmentBillEntry");
            sb.AppendFormat(" inner join {0} AG on ADJ.FACCTGID=AG.FID and AG.FDIMENSIONID = {1} ", "T_HS_OUTACCTG", FDIMENSIONID);
            sb.AppendFormat(" inner join {0} stockdim on ADJE.FACCTGDIMEENTRYID = stockdim.FENTRYID {1} ", "T_HS_StockDimension", dimeSql);
            sb.AppendFormat(" inner join {0} rang  on stockdim.FAcctgRangeId =rang.FAcctgRangeId  ", "T_HS_ACCTGRANGE");
            sb.AppendFormat(" inner join {0} mat  on stockdim.FMASTERID =mat.FMATERIALID  ", "t_bd_Material");

            sb.Append(this.matTypeTable);
            sb.AppendFormat(" where 1=1 ");
            // A bill is included when its business type is '0' or when the accounting process
            // generated it. It must also have document status C and forbid status A.
            sb.AppendFormat(" and (ADJ.FBUSINESSTYPE = '0' or ADJ.FISACCTGGENERATE = '1') ");
            sb.AppendFormat(" and ADJ.FDOCUMENTSTATUS = '{0}' and ADJ.FFORBIDSTATUS = '{1}' ", IxbeNo.FIN.Core.DocumentStatus.C, IxbeNo.FIN.Core.ForbidStatus.A);
            sb.Append(this.BindFilterSQL("T", filterObj, "list", true));
            sb.Append(this.conditionFilterStr);
            // The whole UNION is sent as one statement with an empty parameter list. Every value
            // above is formatted directly into the SQL text.
            listSql.Add(new SqlObject(sb.ToString(), listParam));
            // The list table has to be filled before this runs, because the assistant property
            // temp tables are dropped right after it.
            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, listSql);
            //如果当期发了直接计算表的辅助属性信息就删除
            if (!string.IsNullOrWhiteSpace(this.assiPropTable))
            {
                CommonFunction.DropTempTable(this.Context, this.assiPropTable, true);
            }
            //删除分配表数据
            if (!string.IsNullOrWhiteSpace(this.assiPropSpliteTable))
            {
                CommonFunction.DropTempTable(this.Context, this.assiPropSpliteTable, true);
            }
        }
        /// <summary>
        /// 填充存货收发存数据
        /// </summary>
        private void CreateDetailDataForAcctgDim(FilterParameter filter,string materTableName,long dimId)
        {
            List<SqlObject> list = new List<SqlObject>();
            List<SqlParam> listParam = new List<SqlParam>();
            StringBuilder sb = new StringBuilder();
            DynamicObject obj = filter.CustomFilter;
            int lcid = base.Context.UserLocale.LCID;
            // The adjustment work table is created from CreateAdjustTableSql. Its name is passed
            // to GetAdjustDataByPeriod for the third UNION branch, and the table is dropped only
            // after every insert below has run.
            string TableSql = CreateAdjustTableSql();
            string TableName = DBUtils.CreateSessionTemplateTable(base.Context, "TM_HS_StockInDetailAdjReport", TableSql);
            // A clustered index on (FASSIPROPERTYID, FSTOCKPLACEID) is put on the target table
            // before it is filled, and the index name is derived from the table name. sb is
            // cleared afterwards so it can be reused for the insert.
            sb.AppendFormat("  CREATE CLUSTERED INDEX {0} ON {1} (FASSIPROPERTYID,FSTOCKPLACEID) ", IxbeNo.FIN.App.Core.CommonFunction.GetTempTableIndexName(materTableName), materTableName);
            DBUtils.CreateSessionTemplateTableIndex(base.Context, sb.ToString());
            sb.Clear();
            sb.AppendFormat("insert /*+append*/ into {0}  ", materTableName);
            sb.Append(" (FISTOTAL,FNUMBER,FDIMID ,FACCTGSYSTEMID, FACCTGORGID, FACCTPOLICYID,FYEAR,FPERIOD,FMATERIALID,FMATERIALNAME,");
            sb.Append("  FMATERIALGROUPID,FMODEL, FLOTNO, FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,");
            sb.Append("  FPROJECTNO,FOWNERID,FSTOCKORGID, FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FACCTGRANGENAME,FUNITID,FVALUATION,");
            // The two expense columns are added here only when chxExpense is set. Each of the
            // three branches adds its own expense columns under the same flag, and
            // GetAdjustDataByPeriod receives the flag too, so the column counts stay aligned.
            if (this.chxExpense)
            {
                sb.Append(" FEXPENSEID,FEXPENSENAME,");
            }
            sb.Append(" FRECEIVEAMOUNT,FSENDAMOUNT,FENDAMOUNT,FRECEIVEQTY,FRECEIVEPRICE,FSENDQTY,FSENDPRICE,FENDQTY,FENDPRICE,FINOUTKEY,FROWTYPE, FBILLTYPEID,FBILLFORMID,FBILLID,FBILLENTRYID,FBILLNO ,FOrderSeq,FBILLSEQ ,FBILLDATE,FSTOCKSTATUSID,FQTYDIGITS)");
            // Rows are numbered by year, period, FINOUTKEY, FOrderSeq, bill date, bill number and
            // bill sequence. Opening rows carry key 1 and order 0, prior-period adjustments carry
            // key 2, and receipts and issues carry key 4. In one period, for example, the opening
            // row becomes number 1 and is followed by the adjustments and then the movements in
            // document order. The system, organisation and policy come from base properties, not
            // from the rows.
            sb.AppendFormat(" SELECT 0 as FISTOTAL,ROW_NUMBER() OVER(ORDER BY fyear,fperiod,FINOUTKEY,FOrderSeq,FBILLDATE, FBILLNO,FBILLSEQ) as FNUMBER,t.FDIMID ,{0} as FACCTGSYSTEMID,", base.AcctgSystemId);
            sb.AppendFormat(" {0} as FACCTGORGID,{1} as FACCTPOLICYID,t.FYear,t.FPeriod, mat.FNUMBER as FMATERIALID,mat_L.FNAME as FMATERIALNAME,mat.FMATERIALGROUP ,mat_L.FSPECIFICATION as FMODEL, ", base.AcctgOrgId, base.AcctPolicyId);
            // The sequence number column is always a single space.
            sb.Append(" lot.FNumber as FLOTNO,T.FAuxPropId, enumL.FCAPTION  as FMATERPROPERTY,mat_T.FCATEGORYID as FMATERTYPE,t.FBOMNO,t.FPLANNO,N' ' as FSEQUENCENO,t.FPROJECTNO, ");
            sb.Append(" t.FOWNERID,t.FSTOCKORGID, t.FSTOCKID,t.FSTOCKPLACEID,rang.FNUMBER as FACCTGRANGEID,rangl.FNAME as FACCTGRANGENAME,mat_T.FBASEUNITID as FUNITID, enumL1.FCAPTION as FVALUATION,");
            if (this.chxExpense)
            {
                sb.Append("t.FEXPENSEID,t.FEXPENSENAME,");
            }
            sb.Append(" T.FRECEIVEAMOUNT,T.FSENDAMOUNT,T.FENDAMOUNT,T.FRECEIVEQTY,T.FRECEIVEPRICE,T.FSENDQTY,T.FSENDPRICE,T.FENDQTY,T.FENDPRICE,t.FINOUTKEY,t.FROWTYPE,t.FBILLTYPEID,t.FBILLFORMID,t.FBILLID,t.FBILLENTRYID,t.FBILLNO, ");
            sb.Append(" t.FOrderSeq,t.FBILLSEQ ,t.FBILLDATE,T.FSTOCKSTATUSID,unit.FPRECISION as FQtyDigits FROM ( ");
            /*获取期初数据*/
            sb.Append(" select dim.FEntryId as FDIMID,dim.FMASTERID FMATERIALID,ag.FYear,ag.FPeriod,dim.FLOT as FLOT,dim.FAuxPropId,dim.FBOMId as FBOMNO,dim.FMtoNo  as FPLANNO, ");
            sb.Append(" dim.FPROJECTNO as FPROJECTNO,dim.FCargoOwnerId as FOWNERID,dim.FStockOrgId as FSTOCKORGID,dim.FStockId as FSTOCKID,dim.FStockLocId as FSTOCKPLACEID,dim.FACCTGRANGEID,dim.FVALUATIONMETHOD ");
            if (this.chxExpense)
            {
                // When no expense item matches, FEXPENSEID falls back to the marker
                // '#HAVESUMANDNOEXPENSE#', so the opening row still has a non-null expense key.
                sb.Append(" ,isnull(exp.FNUMBER,N'#HAVESUMANDNOEXPENSE#') as FEXPENSEID,exp_L.FNAME as FEXPENSENAME ");
                sb.Append(" ,iexp.FYearSumAmount as FRECEIVEAMOUNT,iexp.FYearOutSumAmount as FSENDAMOUNT,iexp.FExpensesAmount as FENDAMOUNT ");
            }
            else
            {
                sb.Append(" ,iv.FYearSumAmount as FRECEIVEAMOUNT,iv.FYearOutSumAmount as FSENDAMOUNT,iv.FAmount as FENDAMOUNT ");
            }
            // Unit price is the amount divided by the quantity, rounded to 10 decimals. It is 0
            // when either value is zero, which avoids a division by zero. For example, an amount
            // of 100 over a quantity of 3 gives 33.3333333333.
            sb.Append(" ,iv.FYearSumQty as FRECEIVEQTY, case when (iv.FYearSumAmount=0 or iv.FYearSumQty=0) then 0 else round(iv.FYearSumAmount/iv.FYearSumQty,10) end as FRECEIVEPRICE ");
            sb.Append(" ,iv.FYearOutSumQty as FSENDQTY, case when (iv.FYearOutSumAmount =0 or iv.FYearOutSumQty=0) then 0 else round(iv.FYearOutSumAmount/iv.FYearOutSumQty,10) end as FSENDPRICE ");
            sb.Append(" ,iv.FQty as FENDQTY, case when (iv.FAmount =0 or iv.FQty=0) then 0 else round(iv.FAmount/iv.FQty,10) end as FENDPRICE ");
            // Opening rows get FINOUTKEY 1 and FROWTYPE 1, with blank bill type, form and number,
            // and zero bill ids.
            sb.AppendFormat(" ,{0} as FINOUTKEY,{1} as FROWTYPE ,' ' as FBILLTYPEID,' ' as FBILLFORMID,0 as FBILLID,0 as FBILLENTRYID,' ' as FBILLNO, ", 1, 1);
            sb.AppendFormat(" 0 as FOrderSeq,null as FBILLSEQ, null as FBILLDATE,dim.FSTOCKSTATUSID ", new object[0]);
            sb.AppendFormat(" from {0} ag ", "T_HS_OUTACCTG");
            // The same six-column nonzero test as in the list query keeps balance rows that are
            // all zero out of the report.
            sb.AppendFormat(" inner join {0} iv on ag.fid=iv.fid and (iv.FYearSumAmount <>0 or iv.FYearOutSumAmount <>0 or iv.FAmount <> 0 or iv.FYearSumQty <>0 or iv.FYearOutSumQty <>0 or iv.FQty <>0 ) ", base.GetTable("T_HS_Balance", new bool?(false)));
            //不显示核算维度时，取下级表带出的第一条数据
            if (isShowStockDime == false)
            {
                // Lot, stock organisation, owner and stock status default to 0 when the inventory
                // sub-dimension row is missing.
                sb.AppendFormat(" inner join (select top 1 stDim.*,isnull(ivDim.FLOT,0) FLOT,isnull(ivDim.FSTOCKORGID,0) FSTOCKORGID,isnull(ivDim.FCargoOwnerId,0) FCargoOwnerId,isnull(ivDim.FSTOCKSTATUSID,0) FSTOCKSTATUSID ", new object[0]);
                sb.AppendFormat(" from {0} stDim left join {1} ivDim on stDim.FEntryID=ivDim.FDIMEENTRYID where stDim.FEntryID={2}) dim on iv.FDimeEntryId = dim.FEntryId ", "T_HS_StockDimension", "T_HS_InivStockDimension", dimId);
            }
            else
            {
                // When the stock dimension is shown, the lot id is looked up in the lot master by
                // matching both the lot number and the material. A lot that has no match becomes
                // 0.
                sb.AppendFormat(" inner join (select top 1 stDim.*,isnull(lotMaster.FLOTID,0) FLOT,isnull(ivDim.FSTOCKORGID,0) FSTOCKORGID,isnull(ivDim.FCargoOwnerId,0) FCargoOwnerId,isnull(ivDim.FSTOCKSTATUSID,0) FSTOCKSTATUSID ", new object[0]);
                sb.AppendFormat(" from {0} stDim ", "T_HS_StockDimension");
                sb.AppendFormat(" left join {0} ivDim on stDim.FEntryID=ivDim.FDIMEENTRYID", "T_HS_InivStockDimension");
                sb.AppendFormat(" left join {0} lotMaster on stDim.FLOTNUMBER = lotMaster.FNUMBER and stDim.FMASTERID = lotMaster.FMATERIALID ", "T_BD_LOTMASTER");
                sb.AppendFormat(" where stDim.FEntryID={0} ", dimId);
                sb.AppendFormat(" ) dim on iv.FDimeEntryId = dim.FEntryId ", new object[0]);
            }
            if (this.chxExpense)
            {
                //期初
                sb.AppendFormat(" left join {0} iexp  on iv.FEntryId =iexp.FEntryId  ", base.GetTable("T_HS_BalanceExp", new bool?(false)));
                // Both expense tables are left-joined, so balance rows with no expense detail are
                // kept.
                sb.AppendFormat(" left join {0} exp on iexp.FExpensesItemId = exp.FEXPID   ", "T_BD_EXPENSE");  //左连表
                sb.AppendFormat(" left join {0} exp_L on iexp.FExpensesItemId = exp_L.FEXPID and exp_L.FLOCALEID={1}  ", "T_BD_EXPENSE_L", lcid);  //左连表
            }
            // Limits the opening data to the current accounting dimension, the entry dimId, the
            // current Year and Period, and balance rows with FEndInitKey '0'.
            sb.AppendFormat(" where ag.FDIMENSIONID = {0} and iv.FEndInitKey='0' and dim.FENTRYID={1} and ag.fyear={2} and ag.fperiod={3} ", new object[] { FDIMENSIONID, dimId, base.Year, base.Period });
            sb.Append(BindFilterSQL("exp", obj, "", false));

            sb.Append(" UNION ");
            //期初后  获取收发信息
            sb.Append(" select stockdim.FEntryId as FDIMID,dim.FMATERIALID,AG.FYear,AG.FPeriod,dim.FLOT as FLOT,dim.FAuxPropId,dim.FBOMId as FBOMNO ,dim.FMtoNo as FPLANNO,");
            sb.Append(" dim.FPROJECTNO as FPROJECTNO,dim.FCargoOwnerId as FOWNERID,dim.FStockOrgId as FSTOCKORGID,dim.FStockId as FSTOCKID,dim.FStockLocId as FSTOCKPLACEID,stockdim.FACCTGRANGEID,stockdim.FVALUATIONMETHOD ");
            if (this.chxExpense)
            {
                sb.Append(" ,isnull(exp.FNUMBER,N'#HAVESUMANDNOEXPENSE#') as FEXPENSEID,exp_L.FNAME as FEXPENSENAME ");
                // The expense variant uses t4.FAcctgAmount, with a missing expense row counted as
                // 0. Otherwise it follows the same receive and send rules as the plain branch
                // below.
                sb.AppendFormat(" ,case when t3.FInOutIndex ='1' and t3.FINDEXENTRYID <> 32 then isnull(t4.FAcctgAmount,0) else 0 end as FRECEIVEAMOUNT ", new object[0]);
                sb.AppendFormat(" ,case when t3.FInOutIndex ='0' then isnull(t4.FAcctgAmount,0) when t3.FINDEXENTRYID=32 then 0-isnull(t4.FAcctgAmount,0) else 0 end as FSENDAMOUNT,0 as FENDAMOUNT ", new object[0]);
            }
            else
            {
                // A receipt with FINDEXENTRYID 32 adds nothing to the receive amount and is shown
                // as a negative send amount. An index-32 row with FInOutIndex '1' and an amount of
                // 50 gives receive 0 and send -50, while its quantity still counts as received.
                sb.AppendFormat(" ,case when t3.FInOutIndex ='1' and t3.FINDEXENTRYID <> 32 then t3.FAcctgAmount else 0 end as FRECEIVEAMOUNT ", new object[0]);
                sb.AppendFormat(" ,case when t3.FInOutIndex ='0' then t3.FAcctgAmount when t3.FINDEXENTRYID = 32 then 0-t3.FAcctgAmount else 0 end as FSENDAMOUNT,0 as FENDAMOUNT ", new object[0]);
            }
            sb.AppendFormat(" ,case when t3.FInOutIndex ='1' then t3.FQTY else 0 end as FRECEIVEQTY,case when t3.FInOutIndex ='1' then t3.FACCTGPRICE else 0 end as FRECEIVEPRICE ", new object[0]);
            sb.AppendFormat(" ,case when t3.FInOutIndex ='0' then t3.FQTY else 0 end as FSENDQTY,case when t3.FInOutIndex ='0' then t3.FACCTGPRICE else 0 end as FSENDPRICE,0 as FENDQTY,0 as FENDPRICE ", new object[0]);
            // FINOUTKEY is 2 for prior-period adjustment rows and 4 for all other receipts and
            // issues. FRowType is 2 for prior adjustments, 3 for receipts and 4 for issues.
            sb.AppendFormat(" ,case when t3.FProphaseAdjSign ='1' then {2} when t3.FInOutIndex ='1' then {0} else {1} end as FINOUTKEY ", 4, 4, 2);
            sb.AppendFormat(" ,case when t3.FProphaseAdjSign ='1' then {2} when t3.FInOutIndex ='1' then {0} else {1} end as FRowTYpe,t3.FBillTypeId as FBILLTYPEID,t3.FBillFromId as FBILLFORMID,", 3, 4, 2);
            sb.AppendFormat(" t3.FBillId as FBILLID ,t3.FBillEntryId as FBILLENTRYID,isnull(t3.FBillNo,' ') as FBILLNO,", new object[0]);
            // The display order is the largest FORDETBYSEQ among the process entries linked to
            // this sequence row, skipping entries whose data type is '6' or whose sequence id is
            // 0. When there is no such entry, it falls back to t3.FSeq.
            sb.AppendFormat(" isnull((select max(M.FORDETBYSEQ)FORDETBYSEQ from {0} M where M.FSEQENTRYID <> 0 and M.FCALDATATYPE <> '{1}' and M.FSEQENTRYID=t3.FENTRYID),t3.FSeq) as FORDERSEQ,", base.GetTable("T_HS_AcctgProcessEntry", (bool?)null), 6);
            sb.AppendFormat(" t3.FBillSeqId as FBILLSEQ,t3.FBillDate as FBILLDATE,dim.FSTOCKSTATUSID ", new object[0]);
            sb.AppendFormat(" from {0} AG inner join {1} t2  on AG.fid=t2.fid ", "T_HS_OUTACCTG", base.GetTable("T_HS_AcctgProcess", (bool?)null));
            sb.AppendFormat(" inner join {0} t3 on t2.FEntryId =t3.FProcessEntryId and t3.fdocumentstatus = 'C'  ", base.GetTable("T_HS_OutInStockSeq", (bool?)null));
            sb.AppendFormat(" inner join {0} dim on t3.FDimeEntryId = dim.FEntryId ", "T_HS_InivStockDimension");
            sb.AppendFormat(" inner join {0} stockdim on t2.FDimeentryid = stockdim.FEntryId  ", "T_HS_StockDimension");
            if (this.chxExpense)
            {
                sb.AppendFormat(" left join {0} t4 on t3.FEntryId=t4.FSeqEntryId  ", base.GetTable("T_HS_Expenses", (bool?)null));
                sb.AppendFormat(" left join {0} exp on t4.FExpensesItemId = exp.FEXPID   ", "T_BD_EXPENSE");
                sb.AppendFormat(" left join {0} exp_L on t4.FExpensesItemId = exp_L.FEXPID and exp_L.FLOCALEID={1} ", "T_BD_EXPENSE_L", lcid);
            }
            // Movements are limited to the current dimension and the accounting entry dimId.
            // GetSeqFilter receives the t3 and t4 aliases, and t4 is joined only when chxExpense
            // is set.
            sb.AppendFormat(" where AG.FDIMENSIONID = {0} and stockdim.FENTRYID={1} ", this.FDIMENSIONID, dimId);
            sb.AppendLine(this.GetSeqFilter("t3", "t4"));
            sb.Append(this.BindFilterSQL("exp", obj, "", true));
            sb.Append(" UNION ");
            // The third branch comes from GetAdjustDataByPeriod reading the work table. It must
            // return the same columns, in the same order, as the two branches above.
            sb.Append(this.GetAdjustDataByPeriod(TableName, this.chxExpense));//调整单非月初调整数据
            sb.Append(" ) t");
            // The material join and the accounting range join are inner joins, so rows without a
            // material or a range are dropped. The lot and the localized names are left joins in
            // the user's locale.
            sb.AppendFormat(" inner join {0} mat on T.FMATERIALID =mat.FMATERIALID ", "t_bd_Material");
            sb.Append(this.matTypeTable);
            sb.AppendFormat(" left  join {0} mat_L on mat.FMATERIALID =mat_L.FMATERIALID and mat.FUSEORGID = mat_L.FUSEORGID and mat_L.FLOCALEID={1}  ", "t_bd_Material_l", lcid);
            sb.AppendFormat(" left  join {0} lot  on lot.flotid =T.flot", "T_BD_LOTMASTER");
            sb.AppendFormat(" inner join {0} rang  on T.FACCTGRANGEID =rang.FAcctgRangeId  ", "T_HS_ACCTGRANGE");
            sb.AppendFormat(" left  join {0} rangl on T.FACCTGRANGEID = rangl.FACCTGRANGEID and rangl.FLOCALEID={1}", "T_HS_ACCTGRANGE_L", lcid);
            //属性
            sb.AppendFormat(" inner join {0} enum on enum.FID = '{1}' and enum.FValue  = mat_T.FERPCLSID ", "T_META_FORMENUMITEM", "ac14913e-bd72-416d-a50b-2c7432bbff63");
            sb.AppendFormat(" left  join {0} enumL on enum.FENUMID = enumL.FENUMID  and  enumL.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", base.Context.UserLocale.LCID);
            sb.AppendFormat(" inner join {0} enum1 on enum1.FID = '{1}' and enum1.FValue = T.FVALUATIONMETHOD ", "T_META_FORMENUMITEM", "eca675f6-d296-4ba9-b9df-170b7b286a73");
            sb.AppendFormat(" left  join {0} enumL1 on enum1.FENUMID = enumL1.FENUMID  and  enumL1.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", base.Context.UserLocale.LCID);		

            // The base unit's precision is stored as FQtyDigits.
            sb.AppendFormat(" left  join {0} unit on unit.funitid = mat_T.FBASEUNITID ","T_BD_UNIT");	

            list.Add(new SqlObject(sb.ToString(), listParam));
            // The count returned by the insert is kept in tempDataCount and passed on to
            // GetTransOutNotInBalance.
            tempDataCount = FINDBUtils.ExecuteBatchNoTimeOut(base.Context, list);
            // With chxNoCostAllot set, one extra statement may be built. A null result means there
            // is nothing more to run. The list is cleared first so that the main insert does not
            // run again.
            if (chxNoCostAllot)
            {
                SqlObject TransOutNotInBalance = GetTransOutNotInBalance(materTableName, chxExpense, tempDataCount);
                if (TransOutNotInBalance != null)
                {
                    list.Clear();
                    list.Add(TransOutNotInBalance);
                    FINDBUtils.ExecuteBatchNoTimeOut(base.Context, list);
                }
            }
            //删除临时表
            DBUtils.DropSessionTemplateTable(base.Context, TableName);

        }

        #endregion
		
		 /// <summary>
        /// 存货收发存明细表 临时表 公共表汇总临时表 20150414
        /// </summary>
        private string CreateSumTableSql()
        {

            // Only returns a parenthesized column list for a session table and creates nothing
            // itself. Beside the detail columns, it holds the name columns, FVOUCHER and
            // FASSIPROPNAME. Its decimal(28,10) columns match the 10-decimal rounding of the
            // prices.
            StringBuilder tableFields = new StringBuilder();
            tableFields.AppendFormat("( ", new object[0]);
            tableFields.Append(" FNUMBER int, FDIMID int, FACCTGSYSTEMID int, FACCTGORGID int,FACCTPOLICYID int, FYear int,FPeriod int");
            tableFields.Append(", FMATERIALID nvarchar(255), FMATERIALNAME nvarchar(255),FMODEL nvarchar(510),FLOTNO varchar(1020),FASSIPROPERTYID int ");
            tableFields.Append(", FMATERPROPERTY nvarchar(255), FMATERTYPE int,FBOMNO int,FPLANNO nvarchar(255), FSEQUENCENO varchar(255),FPROJECTNO varchar(255) ");
            tableFields.Append(", FOWNERID int,FSTOCKORGID int,FSTOCKID int, FSTOCKPLACEID int,FACCTGRANGEID nvarchar(255),FUNITID int,FVALUATION  nvarchar(255) ");
            tableFields.Append(", FOWNERNAME nvarchar(255),FSTOCKORGNAME nvarchar(255), FSTOCKNAME nvarchar(255), FSTOCKPLACENAME nvarchar(255), FACCTGRANGENAME nvarchar(255) ");
            tableFields.Append(", FEXPENSEID nvarchar(255), FEXPENSENAME nvarchar(255)");
            tableFields.Append(", FINOUTKEY int,FRowType int ,  FBILLTYPEID nvarchar(255),FBILLFORMID varchar(255),FBILLID int");
            tableFields.Append(", FBILLENTRYID int,FBILLNO varchar(255),FOrderSeq int ,FBILLSEQ int,FBILLDATE datetime null,FVOUCHER varchar(255)");
            tableFields.Append(", FRECEIVEQTY decimal(28,10), FSENDQTY decimal(28,10), FRECEIVEAMOUNT decimal(28,10), FRECEIVEPRICE decimal(28,10), FSENDAMOUNT decimal(28,10), FSENDPRICE decimal(28,10)");
            tableFields.Append(", FENDQTY decimal(28,10),FENDAMOUNT decimal(28,10),FENDPRICE decimal(28,10),FISTOTAL int,FASSIPROPNAME varchar(255),FSTOCKSTATUSID int,FQtyDigits int");
            tableFields.Append(" )");
            return tableFields.ToString();
        }

        
      
        #endregion
    }
}
