/*
 * Works out the cost of a sales invoice bill from the stock entries recorded against it in the
 * billing match log. GetCostData loads the approved bill's entries. It drops entries whose open
 * status is not 'C' and clears their cost. It rejects bills built from a receivable with
 * set-account type '3'. It then builds rows through GetOutStockByIV and hands them to
 * GetCostDataFromHS and SaveCostData. BillInfo, lstEntrysNoC and strIVBillNo are filled in
 * GetCostData and read by later helpers, so GetCostData has to run before those helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.AR.Common.Core;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core.Object.IV;
using System.Data;

namespace IxbeNo.FIN.AR.App.Core.ARCost
{
    /// <summary>
    /// 成本类
    /// </summary>
    public class GetCostByIV : GetCost
    {
        /// <summary>
        /// Entries of the current bill as loaded by GetBillInfo, narrowed in GetCostData to open
        /// status 'C'; this narrowed set is what SaveCostData receives.
        /// </summary>
        DynamicObjectCollection BillInfo { get; set; }
        /// <summary>
        /// Ids of the entries removed from BillInfo for not having open status 'C';
        /// ClearIVCostInfoByEntry clears cost for exactly these.
        /// </summary>
        List<long> lstEntrysNoC { get; set; }

        /// <summary>
        /// Set in GetCostData from the loaded bill; GetOutStockByLog matches log rows by this
        /// number, so while it is empty no rows are found.
        /// </summary>
        string strIVBillNo = string.Empty;

        /// <summary>
        /// Created here so ClearIVCostInfoByEntry can run even when no entry was removed.
        /// </summary>
        public GetCostByIV()
        {
            this.lstEntrysNoC = new List<long>();
        }
        /// <summary>
        /// Returns one row per bill entry, with header fields repeated and the amount precision of
        /// the main book currency; a bill whose document status is not 'C' gives no rows, which
        /// GetCostData treats as not found.
        /// </summary>
        protected override DynamicObjectCollection GetBillInfo()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(
@"select t1.fid,t1.fbillno,t1.fdocumentstatus,t3.fopenstatus,t1.FSETTLEORGID, cur.FAMOUNTDIGITS, 
       t3.FENTRYID,t3.FMaterialID,t3.FPRICEUNITID,t3.FPRICEQTY,t3.FBASICUNITID ");
            strSql.AppendFormat(
                @"from T_IV_SALESIC t1 ");
            strSql.AppendFormat(
                @"inner join T_IV_SALESICENTRY t3 on t1.fid=t3.fid and t1.fid ={0} ", BillID);
            strSql.AppendFormat(
                @"inner join T_BD_CURRENCY cur on t1.FMAINBOOKSTDCURRID=cur.FCURRENCYID ");
            strSql.AppendFormat(
                 @"where t1.fdocumentstatus='C' ");

            return DBUtils.ExecuteDynamicObject(Ctx, strSql.ToString());
        }

        protected override string GetBillNo()
        {
            // An empty string comes back when no bill has this id.
            return DBUtils.ExecuteScalar<string>(Ctx, string.Format("select fbillno from T_IV_SALESIC where fid={0} ", BillID), "");
        }

        /// <summary>
        /// 获取当前单据的成本
        /// </summary>
        /// <returns></returns>
        public override IOperationResult GetCostData()
        {
            // IsSuccess stays false on every early return; only SaveCostData can set it true.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            //取单据信息
            BillInfo = this.GetBillInfo();
            if (BillInfo != null && BillInfo.Count > 0)
            {
                result.FuncResult = Convert.ToString(BillInfo[0]["fbillno"]);
                strIVBillNo = Convert.ToString(BillInfo[0]["fbillno"]);
                SettleOrgID = Convert.ToInt64(BillInfo[0]["FSettleOrgID"]);
                //当前开立状态不是C 的，不参与取数
                List<DynamicObject> noC = BillInfo.Where(p => !Convert.ToString(p["fopenstatus"]).Equals("C")).ToList();
                foreach (var noCitem in noC)
                {
                    BillInfo.Remove(noCitem);
                    this.lstEntrysNoC.Add(Convert.ToInt64(noCitem["FEntryID"]));
                }
                // Runs every time, before the all-removed check, so excluded entries lose their
                // cost even when nothing is left to cost.
                this.ClearIVCostInfoByEntry();
                if (BillInfo.Count <= 0)
                {
                    // Every entry was excluded; the result carries the bill number and stays
                    // unsuccessful.
                    result.FuncResult = GetBillNo();
                    //全部过行后，直接返回
                    return result;
                }
            }
            else
            {
                result.FuncResult = GetBillNo();
                return result;
            }

            #region 检验是否为应收单生的安出库单
            if (this.IsFromFinAr())
            {
                // The error carries only the bill id and bill number, with an empty message, and
                // the method stops before any cost is read.
                ValidationErrorInfo err = new ValidationErrorInfo(string.Empty, Convert.ToString(BillID), 0, 0, Convert.ToString(BillID), Convert.ToString(result.FuncResult), string.Empty, ErrorLevel.Error);
                result.ValidationErrors.Add(err);
                return result;
            }
            #endregion 

            //出库单信息
            DynamicObjectCollection outStockInfo = this.GetOutStockByIV();
            if (outStockInfo == null || !outStockInfo.Any())
            {
                #region 0418 清空应收单成本信息
                // With no outbound rows, cost rows and entry cost totals for the whole bill are
                // cleared.
                ClearIVCostInfo();
                #endregion 0418
                return result;
            }
            //取成本
            List<IVCostParamsObject> costList = this.GetCostDataFromHS(outStockInfo);
            //更新单据成本
            result.IsSuccess = this.SaveCostData(BillInfo, costList, 2);
            return result;

        }

        /// <summary>
        /// Clears cost only for the entries in lstEntrysNoC, always limited to the current bill.
        /// </summary>
        protected void ClearIVCostInfoByEntry()
        {
            List<SqlObject> preSqlList = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();

            if (lstEntrysNoC != null && lstEntrysNoC.Count > 0)
            {
                // One integer-table parameter holds all excluded ids and is shared by both
                // statements; fn_StrSplit turns it into rows, and the cardinality hint is given
                // the list size.
                SqlParam fids = new SqlParam("@FID", KDDbType.udt_inttable, lstEntrysNoC.ToArray());
                #region 更新其他应收单的直接成本
                strSql.AppendFormat(
                    @"delete from T_IV_SOCCOSTENTRY where fid = {0} and exists (", BillID);
                strSql.AppendFormat(
                    @"select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where T_IV_SOCCOSTENTRY.FDEntryID=tid.FID ) ", lstEntrysNoC.Count);
                #endregion 
                preSqlList.Add(new SqlObject(strSql.ToString(), fids));

                #region 更新应收单分录成本金额
                strSql.Clear();
                strSql.AppendFormat(
                         @"update T_IV_SALESICENTRY set fcostamtsum=0 where fid = {0} and exists ( ", BillID);
                strSql.AppendFormat(
                    @"select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where T_IV_SALESICENTRY.FEntryID=tid.FID ) ", lstEntrysNoC.Count);
                #endregion 
                preSqlList.Add(new SqlObject(strSql.ToString(), fids));
            }
            // When the list is empty, this is handed a batch with no statements.
            DBUtils.ExecuteBatch(this.Ctx, preSqlList);

        }

        /// <summary>
        /// 清除其他应收单成本信息
        /// </summary>
        private void ClearIVCostInfo()
        {
            // Clears cost for every entry of the bill whatever its open status: it deletes the
            // cost rows and zeroes each entry's cost total, sent together in one batch.
            List<SqlObject> preSqlList = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            #region 更新其他应收单的直接成本
            strSql.AppendFormat(
                @"delete from T_IV_SOCCOSTENTRY where fid = {0} ", BillID);
            #endregion 
            preSqlList.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            #region 更新应收单分录成本金额
            strSql.Clear();
            strSql.AppendFormat(
                     @"update T_IV_SALESICENTRY set fcostamtsum=0 where fid = {0} ", BillID);
            #endregion 
            preSqlList.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            DBUtils.ExecuteBatch(this.Ctx, preSqlList);
        }
        #region 获取出库单视图的是否从应收单生成的出库单
        /// <summary>
        /// Counts entries whose source bill type is AR_receivable and that are linked through the
        /// link table to a receivable entry. The receivable's id and number must also equal the
        /// entry's source fields, and its set-account type must be '3'. The count is read back as
        /// bool, with false as the default.
        /// </summary>
        private bool IsFromFinAr()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(@"select count(1) as ff from t_iv_salesic t1 ");
            strSql.AppendFormat(@"inner join t_iv_salesicentry t2 on t1.fid=t2.fid and t1.fid={0} and t2.fsrcbilltypeid='{1}' ", BillID, "AR_receivable");
            strSql.AppendFormat(@"inner join t_iv_salesicentry_lk t3 on t2.fentryid=t3.fentryid and t3.fstablename like 't_AR_receivableEntry%' ");
            strSql.AppendFormat(@"inner join t_ar_receivable t4 on t4.fid=t3.fsbillid and t4.fid=t2.fsrcbillid and t4.fbillno=t2.fsrcbillno and t4.fsetaccounttype='3' ");
            return DBUtils.ExecuteScalar<bool>(Ctx, strSql.ToString(), false);
        }
        #endregion
        /// <summary>
        /// 其他出库
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection GetOutStockByIV()
        {
            List<SqlObject> preSqlList = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> parameterList = new List<SqlParam>();

            // The temp table is filled from the match log before its target entry ids are read;
            // when it stays empty the method returns null, which GetCostData treats as no outbound
            // stock.
            string sOutTblName = this.GetOutStock_CreateIVTempTable();
            this.GetOutStockByLog(sOutTblName);

            strSql.Clear();
            strSql.AppendFormat("select distinct FSrcEntryID from {0} ", sOutTblName);

            DynamicObjectCollection ts = DBUtils.ExecuteDynamicObject(this.Ctx, strSql.ToString());
            if (ts == null || ts.Count <= 0)
            {
                return null;
            }
            // Here FSrcEntryID holds the log's target entry id, so for log rows pointing at
            // entries 501 and 502 the list passed to GetOutStock is [501, 502].
            List<long> retornEntryID = ts.Select(p => Convert.ToInt64(p["FSrcEntryID"])).ToList();

            //获取出库成本信息
            string outTblName = this.GetOutStock(retornEntryID);

            #region  获取出库单关联信息

            strSql.Clear();
            // Each target entry keeps only its row with fisrevit '1' and the smallest FSID. One
            // invoice row matched to one target entry therefore gives one result row, carrying the
            // summed log quantity. Target entries without such a row drop out of the join.
            strSql.AppendFormat("select t1.FEntryID,t2.FSID,t2.FFormID,t2.FOutBillNo,t2.FSSeq,t1.FBASICUNITQTY ");
            strSql.AppendFormat("from {0} t1 ", sOutTblName);
            strSql.AppendFormat("inner join (");
            strSql.AppendFormat("    select distinct a1.fentryid,a1.fsid,a1.fsseq,a1.foutbillno,a1.fformid,a1.fstablename ");
            strSql.AppendFormat("    from {0} a1 ", outTblName);
            strSql.AppendFormat("    inner join ( ");
            strSql.AppendFormat("        select fentryid,min(fsid) as fsid from {0} where fisrevit='1' group by fentryid ", outTblName);
            strSql.AppendFormat("    ) a2 on a1.fentryid=a2.fentryid and a1.fsid=a2.fsid ");
            strSql.AppendFormat(") t2 on t1.FSrcEntryID=t2.FEntryID ");
            // Pairs whose summed open quantity is zero give no row and so no cost line.
            strSql.AppendLine("where t1.FBASICUNITQTY<>0 ");
            return DBUtils.ExecuteDynamicObject(Ctx, strSql.ToString());
            #endregion  获取出库单关联信息
        }

        #region 出库单
        /// <summary>
        /// Holds invoice entry id, target entry id and quantity, each defaulting to 0.
        /// </summary>
        private string GetOutStock_CreateIVTempTable()
        {
            StringBuilder strSql = new StringBuilder();
            string sOutTblName = CommonFunction.GetTempTableName(Ctx);
            strSql.AppendFormat("create table {0} (", sOutTblName);
            strSql.AppendLine("FEntryID int not null default 0,");
            strSql.AppendLine("FSrcEntryID int not null default 0,");
            strSql.AppendLine("FBASICUNITQTY decimal(23,10) not null default 0  ");
            strSql.AppendLine(" ) ");

            CommonFunction.CreateTempTable(Ctx, strSql.ToString());

            return sOutTblName;
        }
        private void GetOutStockByLog(string sOutTblNameIV)
        {
            List<SqlObject> preSqlList = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> parameterList = new List<SqlParam>();

            // The bill number goes in as a parameter, while the bill id is formatted into the
            // text.
            parameterList.Add(new SqlParam("@FBillNo", KDDbType.String, strIVBillNo));

            strSql.Clear();
            strSql.AppendFormat("insert into {0} (FEntryID,FSrcEntryID,FBASICUNITQTY) ", sOutTblNameIV);
            // Log rows for the same invoice row and target entry are summed, so rows of 3 and 2
            // become one row of 5.
            strSql.AppendFormat("select fsrcrowid as FEntryID,FTARGETENTRYID as FSrcEntryID,sum(FCUROPENQTY) as FBASICUNITQTY ");
            strSql.AppendFormat("from T_AR_BILLINGMATCHLOGENTRY where fsrcbillid={0} and fsrcbillno=@FBillNo ", BillID);
            // Only log rows whose source form is IV_SALESIC or IV_SALESOC are taken.
            strSql.AppendFormat("and FSOURCEFROMID in ('{0}','{1}') ", "IV_SALESIC", "IV_SALESOC");
            strSql.AppendFormat("group by fsrcrowid,FTARGETENTRYID ");
            preSqlList.Add(new SqlObject(strSql.ToString(), parameterList));

            DBUtils.ExecuteBatch(Ctx, preSqlList);
        }
        #endregion 出库单
    }
}
