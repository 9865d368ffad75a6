/*
 * Builds the inventory receive, send and balance detail behind one row of the cost report's
 * summary list. The code finds the current summary row, creates a session temp table with the
 * detail column layout, and fills it through the stock-dimension or accounting-dimension routines
 * chosen by the display dimension type. It then adds ending and total rows (an expense variant
 * when chxExpense is set), stamps voucher numbers, and blanks the receive and send figures of
 * opening rows. Finally it copies the rows into the caller's result table with a sort column. A
 * separate routine fills the material list temp table by unioning balance, processing-sequence and
 * adjustment-bill sources. All of these read shared instance state such as Year, Period, FDIMID,
 * FDIMENSIONID, chxExpense, chxNoInOut and the prebuilt filter fragments.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text; 
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using Kingdee.BOS;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System.Data.SqlClient;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.FIN.App.Core;
using Kingdee.BOS.Core.Metadata.FieldElement;
using AnalyzeTableNameUtils = IxbeNo.FIN.App.Core.CommonFunction; 
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.DataEntity; 
using Kingdee.BOS.Core.Enums;
using IxbeNo.FIN.App.Core.SplitTable;
#endregion

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 存货核算报表--存货收发存
    /// </summary>
    public partial class InOutStockDetailService : AbstratCostReport
    {
        /// <summary>
        /// 收发存明细临时表结构
        /// </summary>
        /// <returns></returns> 
        private string CreateStockDetailTableSql()
        { 
            // Returns only the parenthesized column list. DBUtils.CreateSessionTemplateTable
            // supplies the table name, so the string must start with "(" and end with ")".
            StringBuilder strSql = new StringBuilder();
            #region 建表DDL
            strSql.AppendFormat(" ( ");
            strSql.Append(" FNUMBER int, FDIMID int, FACCTGSYSTEMID int, FACCTGORGID int,FACCTPOLICYID int, FYear int,FPeriod int");
            strSql.Append(", FMATERIALID nvarchar(255), FMATERIALNAME nvarchar(255),FMATERIALGROUPID int,FMODEL nvarchar(510),FLOTNO nvarchar(510),FASSIPROPERTYID int ");
            strSql.Append(", FMATERPROPERTY nvarchar(255), FMATERTYPE int,FBOMNO int,FPLANNO nvarchar(255), FSEQUENCENO varchar(255),FPROJECTNO varchar(255) ");
            strSql.Append(", FOWNERID int,FSTOCKORGID int,FSTOCKID int, FSTOCKPLACEID int,FACCTGRANGEID nvarchar(255),FUNITID int,FVALUATION  nvarchar(100) ");
            strSql.Append(", FOWNERNAME nvarchar(255),FSTOCKORGNAME nvarchar(255), FSTOCKNAME nvarchar(255), FSTOCKPLACENAME nvarchar(255), FACCTGRANGENAME nvarchar(255) ");
            strSql.Append(", FEXPENSEID nvarchar(255), FEXPENSENAME nvarchar(255)");
            // FINOUTKEY is the first sort key of the final query. FROWTYPE classifies rows: rows
            // with value 1 have their receive and send columns nulled by CleanInitRecSend.
            strSql.Append(", FINOUTKEY int,FROWTYPE int,  FBILLTYPEID nvarchar(100),FBILLFORMID varchar(100),FBILLID int");
            strSql.Append(", FBILLENTRYID int,FBILLNO varchar(255),FBILLSEQ int null,FOrderSeq int,FBILLDATE datetime null,FVOUCHER varchar(255)");
            // decimal(28,10) keeps ten fractional digits for quantities, amounts and unit prices,
            // so rounding happens only when the report displays them.
            strSql.Append(", FRECEIVEQTY decimal(28,10), FSENDQTY decimal(28,10), FRECEIVEAMOUNT decimal(28,10), FRECEIVEPRICE decimal(28,10), FSENDAMOUNT decimal(28,10), FSENDPRICE decimal(28,10)");
            // FISTOTAL flags total rows and is sorted descending in the output. FVOUCHERBILLNO is
            // filled later by UpdateVoucherGroupNo from FBILLFORMID and FBILLID.
            strSql.Append(", FENDQTY decimal(28,10),FENDAMOUNT decimal(28,10),FENDPRICE decimal(28,10),FISTOTAL int,FASSIPROPNAME nvarchar(510),FSTOCKSTATUSID int,FQtyDigits int,FVOUCHERBILLNO NVARCHAR(60)");
            strSql.Append(" )");
            #endregion

            return strSql.ToString(); 
        }

        /// <summary>
        /// 获取存货收发存明细表数据
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <param name="tableName">结果表名</param>
        private void GetStockDetailReportData(IRptParams filter, string tableName)
        {
            // filter.CurrentPosition indexes either the cached list or a freshly queried list.
            // curDataRow stays null only when the fresh query returns no rows, which sends control
            // to the no-row branch below.
            DataRow curDataRow = null;
            if (CacheDataList == null)
            {
                DataTable curDataTable = this.GetList(filter);
                if (curDataTable.Rows.Count > 0)
                {
                    curDataRow = curDataTable.Rows[filter.CurrentPosition];
                }
            }
            else
            {
                curDataRow = CacheDataList[filter.CurrentPosition];
            }

            #region 创建物料收发结存明细表 
            // The session table created here is dropped at the end of the method in both branches,
            // after its rows have been copied into tableName.
            string sBalanceSql = CreateStockDetailTableSql();
            //物料收发存明细表--
            string StockInOutDetailTable = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_StockInDetailRet", sBalanceSql);
            #endregion 
            DynamicObject paramOBject = null;
            FilterParameter newFilterParam = null; 
            Dictionary<string, object> customParam = null;

            // There are two entry paths. In a drill from the parent report, the parent row and
            // filter come through CustomParams. Otherwise the report's own filter is used, but
            // only when an accounting system is selected (ACCTGSYSTEMID_Id is nonzero). If neither
            // applies, newFilterParam and paramOBject stay null and _dispalyDimType keeps its
            // current value.
            if (filter.CustomParams.ContainsKey("ParentReportCurrentRow"))
            { 
                customParam = filter.CustomParams["ParentReportCurrentRow"] as Dictionary<string, object>; 
                newFilterParam = filter.CustomParams["ParentReportFilter"] as FilterParameter;
                paramOBject = newFilterParam.CustomFilter;
                IsFromParent = true;                
            }
            else if (filter.FilterParameter != null && 
                     filter.FilterParameter.CustomFilter != null && 
                     Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                 newFilterParam = filter.FilterParameter;
                 paramOBject = filter.FilterParameter.CustomFilter;
                 IsFromParent = false;
            }
            if (paramOBject != null)
            {
                if (paramOBject.DynamicObjectType.Properties.ContainsKey("FDimType"))
                {
                    // FDimType is read as text, parsed to an int and cast to the enum; for example
                    // "1" becomes (DisplayDimType)1. A filter without the property falls back to
                    // ByStockDim.
                    _dispalyDimType = (DisplayDimType)(Convert.ToInt32(paramOBject["FDimType"].ToString()));
                }
                else
                {
                    _dispalyDimType = DisplayDimType.ByStockDim;                     
                }                                 
            }

            if (curDataRow != null)
            {
                #region 取个体对象的核算维度，估价方法
                // The parent row's dimension, valuation method and unit are used only for the
                // first position of a drill from the parent. Every other position takes them from
                // the current list row.
                if (customParam != null && customParam["FAcctgDimID"] != null && filter.CurrentPosition == 0)
                {
                    FDIMID = Convert.ToInt64(customParam["FDIMID"]);
                    ValuationMethod = customParam["FVALUATION"].ToString();
                    UnitName = customParam["FUNITNAME"].ToString();
                }
                else
                {
                    FDIMID = Convert.ToInt64(curDataRow["FDIMID"]);
                    ValuationMethod = curDataRow["FVALUATION"].ToString();
                    UnitName = curDataRow["FUNITID"].ToString();
                }
                #endregion

                /* ----------------------------
                 * 获取收发存的列表数据
                 * ----------------------------
                 */
                if (_dispalyDimType == DisplayDimType.ByStockDim)
                {
                    CreateDetailData(newFilterParam, StockInOutDetailTable, FDIMID);
                }
                else
                {
                    CreateDetailDataForAcctgDim(newFilterParam, StockInOutDetailTable, FDIMID);
                }

                // Runs after the detail rows are bulk-inserted, before the ending, total and
                // voucher statements work on the same table.
                CommonFunction.GetAnalyzeTableStat(Context, StockInOutDetailTable); 
                /* ----------------------------
                 * 插入合计、期末的列表数据
                 * ----------------------------
                 */
                if (_dispalyDimType == DisplayDimType.ByStockDim)
                {
                    // With expenses, the steps run in this order: ending rows, then bill-entry
                    // rows, then expense totals. Without expenses, ending rows are followed by
                    // plain totals. The flag passed to InsertEndData equals chxExpense in both
                    // arms.
                    if (chxExpense)
                    {
                        InsertEndData(true, StockInOutDetailTable);
                        InsertBillEntryData(newFilterParam, StockInOutDetailTable);
                        InsertExpenTotalData(StockInOutDetailTable, FDIMID);
                    }
                    else
                    {
                        InsertEndData(false, StockInOutDetailTable);
                        InsertTotalData(StockInOutDetailTable, FDIMID);
                    }
                }
                else
                {
                    // This is the accounting-dimension variant. The step order matches the
                    // stock-dimension arm; only the ending-row routine differs.
                    if (chxExpense)
                    {
                        InsertEndDataForAcctgDim(true, StockInOutDetailTable);
                        InsertBillEntryData(newFilterParam, StockInOutDetailTable);
                        InsertExpenTotalData(StockInOutDetailTable, FDIMID);
                    }
                    else
                    {
                        InsertEndDataForAcctgDim(false, StockInOutDetailTable);
                        InsertTotalData(StockInOutDetailTable, FDIMID);
                    }
                }
                // Periods are passed as year*100+period. Period 12 of a year gives year*100+12,
                // and period 1 of the next year gives year*100+101, so the integer order follows
                // calendar order across year ends.
                HSRptCommonfunction.UpdateVoucherGroupNo(this.Context, AcctgSystemId, AcctgOrgId, AcctPolicyId,
                    Year * 100 + Period, EndYear * 100 + EndPeriod, StockInOutDetailTable,
                    "FBILLFORMID", "FBILLID", "FVOUCHERBILLNO", tempDataCount, "");
                // Runs after totals and voucher stamping. It clears the receive and send values of
                // the earliest rows (FROWTYPE 1) so those rows show balances only.
                CleanInitRecSend(StockInOutDetailTable);
                /* ----------------------------
                 *  最终查询数据 
                 * ----------------------------
                 */

                QueryTempTableData(tableName, chxExpense, StockInOutDetailTable,newFilterParam );   
            }
            else
            {
                // No summary row was found, so the just-created and still empty detail table is
                // projected into tableName. The result table gets its columns but no rows.
                SetStockDetailDataForNoCurDataRow(tableName, StockInOutDetailTable, chxExpense); 
            }
             DBUtils.DropSessionTemplateTable(this.Context, StockInOutDetailTable);
        }

        private void SetStockDetailDataForNoCurDataRow(string tableName, string retTableName, bool chxExpense)
        {
            List<SqlObject> stmList = new List<SqlObject>();

            StringBuilder strSqlInserList = new StringBuilder();
            // KSQL_SEQ is the row-number column built from the ksql format string and this ORDER
            // BY list. The expense variant adds FEXPENSEID as a last tie-breaker so expense rows
            // of one bill entry stay together. FISTOTAL desc puts total rows ahead of detail rows
            // that share the same earlier keys.
            if (chxExpense)
            {
                KSQL_SEQ = string.Format(ksql, "  FINOUTKEY asc,FOrderSeq asc,FBILLDATE asc,FBILLNO asc,FBILLSEQ asc,FISTOTAL desc,FEXPENSEID asc ");
            }
            else
            {
                KSQL_SEQ = string.Format(ksql, "  FINOUTKEY asc,FOrderSeq,FBILLDATE asc,FBILLNO asc,FBILLSEQ asc,FISTOTAL desc ");
            }

            strSqlInserList.Append(" SELECT  ");
            // The period is rendered as "year.period" with no zero padding; for example, year Y
            // and period 3 give "Y.3".
            strSqlInserList.Append("  to_char(FYEAR)||'.'||to_char(FPeriod) as FPeriod,FMATERIALID,FMATERIALNAME,FMODEL, FLOTNO, FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE  ");
            strSqlInserList.Append(" ,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO  ");
            strSqlInserList.Append(" ,FOWNERID,FOWNERNAME,FSTOCKORGID ,FSTOCKORGNAME,FSTOCKID ,FSTOCKNAME,FSTOCKPLACEID, FSTOCKPLACENAME,FACCTGRANGEID,FACCTGRANGENAME  ");
            // Renames columns to the result table's names: FBILLTYPEID becomes FBUSINESSTYPE, and
            // FBILLSEQ is output as FBillSeq.
            strSqlInserList.Append(" ,FBILLTYPEID as FBUSINESSTYPE,FBILLDATE,FBILLNO ,FOrderSeq,FBILLSEQ as FBillSeq, FEXPENSEID, FEXPENSENAME  ");
            strSqlInserList.Append(" ,FRECEIVEQTY,FRECEIVEPRICE,FRECEIVEAMOUNT,FSENDQTY,FSENDPRICE,FSENDAMOUNT ");
            // Quantity and price digits are fixed at 4 in this output.
            strSqlInserList.Append(" ,FENDQTY,FENDPRICE ,FENDAMOUNT,FBILLID, FBILLENTRYID,FSTOCKSTATUSID,4 as FDIGITS,4 as FPRICEDIGITS ");
            // SELECT ... INTO creates tableName from the selected columns, so that table must not
            // exist before this statement runs.
            strSqlInserList.AppendFormat(",{0} into  {1} FROM {2} ", KSQL_SEQ, tableName, retTableName);
            stmList.Add(new SqlObject(strSqlInserList.ToString(), new List<SqlParam>()));
            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, stmList);
        }

        /// <summary>
        /// Sets the six receive and send columns to null rather than zero, so opening rows show
        /// blanks while their ending quantity and amount stay as computed.
        /// </summary>
        private void CleanInitRecSend(string retTableName)
        {
            //删除最早数据中的收发存
            string strSql = string.Format(@" update {0} set FReceiveAmount=null,FReceiveQty=null,
                                             FSendAmount=null,FSendQty=null,FReceivePrice=null,FSendPrice=null   
                                             where frowtype = {1}", retTableName, 1);

            FINDBUtils.ExecuteWithTime(Context, strSql, null);
        }
          
        #region 创建物料档案临时表
        /// <summary>
        /// 创建物料档案临时表SQL
        /// </summary>
        /// <returns>返回物料档案临时表结构</returns>
        private string CreateListTempTableSql()
        {
            StringBuilder strSql = new StringBuilder();
            #region 建表DDL
            strSql.AppendFormat(" ( ");
            strSql.Append("FDIMID int, FACCTGSYSTEMID int, FACCTGORGID int,FACCTPOLICYID int,");
            strSql.Append("FMATERIALID nvarchar(255),FMATERTYPE INT,FOWNERID int,FSTOCKORGID int");
            // FVALUATION here is char(1), while the detail table uses nvarchar(100). FCalDimID
            // carries the calculation dimension of each source row.
            strSql.Append(",FSTOCKID int,  FSTOCKPLACEID int,FACCTGRANGEID nvarchar(255),FUNITID int, FVALUATION char(1),FSTOCKSTATUSID int,FCalDimID int");
            strSql.Append(" )");
            #endregion

            return strSql.ToString();  
        }

        /// <summary>
        /// 创建物料档案临时表
        /// </summary>
        /// <param name="filterObj"></param>
        /// <param name="listTempTable"></param>
        /// <param name="dimeID"></param>
        private void CreateListMaterTempTable(DynamicObject filterObj, string listTempTable, long dimeID = 0)
        {
            StringBuilder itemBuilder = new StringBuilder();
            List<SqlObject> updateList = new List<SqlObject>();
            // dimeID 0 means no restriction. A nonzero value, such as 123, appends " and
            // stockdim.FENTRYID = 123 " to the stock-dimension join of each source.
            string TRStockDimFilter = dimeID == 0 ? string.Empty : string.Format(" and stockdim.FENTRYID = {0} ", dimeID);
            List<SqlParam> para = new List<SqlParam>();
            // A single INSERT ... SELECT combines two or three SELECTs. UNION, not UNION ALL, also
            // removes duplicate dimension rows that appear in more than one source.
            itemBuilder.AppendFormat("INSERT /*+append*/ INTO {0}  ", listTempTable);
            itemBuilder.Append(" (FDIMID,FACCTGSYSTEMID,FACCTGORGID,FACCTPOLICYID,FMATERIALID,FMATERTYPE,FOWNERID,FSTOCKORGID, FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FUNITID,FVALUATION,FSTOCKSTATUSID,FCalDimID)");
            // The balance source is included unless chxNoInOut is set. It takes stock dimensions
            // of Year/Period whose balance or year-to-date quantities or amounts are nonzero, with
            // FEndInitKey '0'.
            if (!chxNoInOut)
            {
                itemBuilder.Append(" select distinct stockdim.FEntryId as FDIMID, cald.FACCTSYSTEMID  as FACCTGSYSTEMID , cald.FFinOrgID  as FACCTGORGID , cald.FACCTPOLICYID as FACCTPOLICYID,mat.FNUMBER as FMATERIALID,");
                itemBuilder.Append(" MAT_T.FCATEGORYID AS FMATERTYPE,stockdim.FCargoOwnerId as FOWNERID , stockdim.FStockOrgId as FSTOCKORGID,stockdim.FStockId as FSTOCKID,stockdim.FStockLocId  as FSTOCKPLACEID,");
                itemBuilder.Append(" rang.FNUMBER as FACCTGRANGEID,mat_T.FBASEUNITID as FUNITID,dim.FVALUATIONMETHOD as FVALUATION,stockdim.FSTOCKSTATUSID,cald.fdimensionId as FCalDimID ");
                itemBuilder.AppendFormat(" from {0} ag inner join {1} iv  on ag.fid=iv.fid  ", "T_HS_OUTACCTG", GetTable("T_HS_InivBalance", false));
                itemBuilder.AppendFormat(" and iv.FEndInitKey='0' and ag.FYEAR = {0} and ag.FPERIOD = {1} and (iv.FYearSumAmount <>0 or iv.FYearOutSumAmount <>0 or iv.FAmount <> 0 or iv.FYearSumQty <>0 or iv.FYearOutSumQty <>0 or iv.FQty <>0 )", Year, Period);
                // Every source is limited to the calculation dimension held in FDIMENSIONID, which
                // is inlined into the SQL text.
                itemBuilder.AppendFormat(" inner join {0} cald  on ag.FDIMENSIONID=cald.FDIMENSIONID and cald.FDIMENSIONID = {1} ", "T_HS_CALDIMENSIONS", FDIMENSIONID);
                itemBuilder.AppendFormat(" inner join {0} stockdim on iv.FDimeEntryId = stockdim.FEntryId {1} ", "T_HS_InivStockDimension", TRStockDimFilter);
                itemBuilder.AppendFormat(" inner join {0} MAT on stockdim.FMATERIALID =mat.FMATERIALID and stockdim.FSTOCKORGID = mat.FUSEORGID ", "t_bd_Material");
                // matTypeTable is appended as a join fragment; it provides the MAT_T alias that
                // the select list reads for category and base unit.
                itemBuilder.Append(matTypeTable);
                itemBuilder.AppendFormat(" inner join {0} dim on iv.FAcctgDimeEntryId = dim.FEntryId  ", "T_HS_StockDimension");
                //核算范围
                itemBuilder.AppendFormat(" inner join {0} rang  on dim.FAcctgRangeId =rang.FAcctgRangeId  ",
                                         "T_HS_ACCTGRANGE");
                itemBuilder.AppendFormat(" where 1=1 ");
                itemBuilder.Append(BindFilterSQL("t", filterObj, "list", false));
                itemBuilder.Append(conditionFilterStr);
                // The trailing UNION joins the balance SELECT to the processing-sequence SELECT
                // that always follows.
                itemBuilder.Append(" UNION ");
            }
            // The second source holds stock dimensions that have accounting-process entries whose
            // out/in sequence rows have document status 'C'.
            itemBuilder.Append(" select distinct stockdim.FEntryId as FDIMID, cald.FACCTSYSTEMID  as FACCTGSYSTEMID , cald.FFinOrgID as FACCTGORGID ,cald.FACCTPOLICYID as FACCTPOLICYID,mat.FNUMBER  as FMATERIALID , ");
            itemBuilder.Append(" MAT_T.FCATEGORYID AS FMATERTYPE,stockdim.FCargoOwnerId as FOWNERID,stockdim.FStockOrgId as FSTOCKORGID,stockdim.FStockId as FSTOCKID ,stockdim.FStockLocId  as FSTOCKPLACEID, ");
            itemBuilder.Append(" rang.FNUMBER as FACCTGRANGEID,mat_T.FBASEUNITID as FUNITID,dim.FVALUATIONMETHOD as FVALUATION,stockdim.FSTOCKSTATUSID,cald.FDimensionID as FCalDimID ");
            itemBuilder.AppendFormat(" from {0} AG inner join {1} t2  on AG.fid=t2.fid ", "T_HS_OUTACCTG", GetTable("T_HS_AcctgProcess"));
            itemBuilder.AppendFormat(" inner join {0} cald  on AG.FDIMENSIONID=cald.FDIMENSIONID and cald.FDIMENSIONID = {1} ", "T_HS_CALDIMENSIONS", FDIMENSIONID);
            itemBuilder.AppendFormat(" inner join {0} t3 on t2.FEntryId =t3.FProcessEntryId and t3.FDocumentstatus = 'C' ", GetTable("T_HS_OutInStockSeq"));
            itemBuilder.AppendFormat(" inner join {0} stockdim on t3.FDimeEntryId = stockdim.FEntryId {1} ", "T_HS_InivStockDimension", TRStockDimFilter);
            itemBuilder.AppendFormat(" inner join {0} mat  on stockdim.FMATERIALID =mat.FMATERIALID and stockdim.FSTOCKORGID = mat.FUSEORGID  ", "t_bd_Material");
            itemBuilder.Append(matTypeTable);
            itemBuilder.AppendFormat(" inner join {0} dim on t2.FDimeEntryID = dim.FEntryId  ", "T_HS_StockDimension");
            itemBuilder.AppendFormat(" inner join {0} rang  on dim.FAcctgRangeId =rang.FAcctgRangeId  ", "T_HS_ACCTGRANGE");
            // The expense table is joined only when both the expense and no-in-out options are
            // set. The left join keeps sequence rows that have no expense record.
            if (chxExpense&&chxNoInOut)
            {
                //如果需要显示费用，则需要关联费用表
                itemBuilder.AppendFormat(" left join {0} ex on ex.fseqentryid = t3.fentryid ", GetTable("T_HS_Expenses"));
            }
            itemBuilder.AppendLine("where 1=1 ");
            // GetSeqFilter adds conditions on the sequence alias t3 and the expense alias ex.
            itemBuilder.AppendLine(GetSeqFilter("t3", "ex"));
            itemBuilder.Append(BindFilterSQL("t", filterObj, "list", true));
            itemBuilder.Append(conditionFilterStr); 
            // 加入调整单库存调整和期初的数据

            itemBuilder.AppendFormat(" UNION ");
            // The third source covers adjustment bills, described in the original remark as stock
            // adjustments and opening data. They join the accounting header directly, without
            // T_HS_CALDIMENSIONS.
            itemBuilder.AppendFormat(" select distinct STOCKDIM.FENTRYID as FDIMID,ADJ.FACCTGSYSTEMID as FACCTGSYSTEMID,ADJ.FACCTORGID as FACCTGORGID,ADJ.FACCTPOLICYID as FACCTPOLICYID,mat.FNUMBER as FMATERIALID,");
            itemBuilder.AppendFormat(" MAT_T.FCATEGORYID AS FMATERTYPE,stockdim.FCargoOwnerId as FOWNERID , stockdim.FStockOrgId as FSTOCKORGID,stockdim.FStockId as FSTOCKID,stockdim.FStockLocId  as FSTOCKPLACEID,");
            // FCALDIMID comes from AG here because this source has no cald alias; the dimension is
            // still constrained to FDIMENSIONID by the AG join.
            itemBuilder.AppendFormat(" rang.FNUMBER as FACCTGRANGEID,mat_T.FBASEUNITID as FUNITID,dim.FVALUATIONMETHOD as FVALUATION,stockdim.FSTOCKSTATUSID,AG.FDIMENSIONID as FCALDIMID ");
            itemBuilder.AppendFormat(" from {0} ADJ ", "T_HS_AdjustmentBill");
            itemBuilder.AppendFormat(" inner join {0} ADJE on ADJ.FID = ADJE.FID ", "T_HS_AdjustmentBillEntry");
            itemBuilder.AppendFormat(" inner join {0} AG on ADJ.FACCTGID=AG.FID and AG.FDIMENSIONID = {1} ", "T_HS_OUTACCTG", FDIMENSIONID);
            itemBuilder.AppendFormat(" inner join {0} stockdim on ADJE.FDimeEntryId = stockdim.FEntryId {1} ", "T_HS_InivStockDimension", (dimeID == 0 ? string.Empty : string.Format(" and stockdim.FENTRYID = {0} ", dimeID)));
            itemBuilder.AppendFormat(" inner join {0} mat on stockdim.FMATERIALID =mat.FMATERIALID and stockdim.FSTOCKORGID = mat.FUSEORGID ", "t_bd_Material");
            itemBuilder.Append(matTypeTable);
            itemBuilder.AppendFormat(" inner join {0} dim on ADJE.FACCTGDIMEENTRYID = dim.FEntryId  ", "T_HS_StockDimension");
            itemBuilder.AppendFormat(" inner join {0} rang  on dim.FAcctgRangeId =rang.FAcctgRangeId  ", "T_HS_ACCTGRANGE");
            // Adjustment bills qualify when their business type is '0' or they were generated by
            // accounting. They must also have status DocumentStatus.C and forbid status
            // ForbidStatus.A.
            itemBuilder.AppendFormat(" where (ADJ.FBUSINESSTYPE = '0' or ADJ.FISACCTGGENERATE = '1') ");
            itemBuilder.AppendFormat(" and ADJ.FDOCUMENTSTATUS = '{0}' and ADJ.FFORBIDSTATUS = '{1}' ", IxbeNo.FIN.Core.DocumentStatus.C, IxbeNo.FIN.Core.ForbidStatus.A);
            itemBuilder.Append(BindFilterSQL("T", filterObj, "list", true));
            itemBuilder.Append(conditionFilterStr); 
            // The parameter list is empty because every value, including Year, Period and the
            // dimension ids, is formatted directly into the SQL text.
            updateList.Add(new SqlObject(itemBuilder.ToString(), para));
            FINDBUtils.ExecuteBatchNoTimeOut(this.Context, updateList);

            // Drops the temp tables named by assiPropTable and assiPropSpliteTable once the insert
            // has run. Blank or whitespace names are skipped.
            if (!string.IsNullOrWhiteSpace(assiPropTable))
            {
                CommonFunction.DropTempTable(Context, assiPropTable, true);
            }
            if (!string.IsNullOrWhiteSpace(assiPropSpliteTable))
            {
                CommonFunction.DropTempTable(Context, assiPropSpliteTable, true);
            }
        }
        #endregion 

    }
}
