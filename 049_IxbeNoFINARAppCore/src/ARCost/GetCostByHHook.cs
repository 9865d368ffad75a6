/*
 * Works out the cost of the current receivable bill from the outbound stock rows its entries come
 * from. GetCostData loads the bill first, which also sets SettleOrgID. GetOutStockByHHook then
 * fills a temp table with the bill's entries and their source rows. It fetches the matching
 * outbound rows through the inherited GetOutStock and returns cost-lookup rows. Those rows go to
 * GetCostDataFromHS and then SaveCostData. If no outbound rows are found, the bill's cost is
 * cleared and the result stays unsuccessful.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.AR.Common.Core;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core.Object.IV;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.AR.App.Core.ARCost
{
    public class GetCostByHHook : GetCost
    {
        public override IOperationResult GetCostData()
        {
            // IsSuccess starts false, so every early return reports failure; only SaveCostData's
            // outcome can turn it true.
            IOperationResult result = new OperationResult();
            result.IsSuccess = false;
            //取单据信息
            DynamicObjectCollection dataInfo = GetBillInfo();
            if (dataInfo != null && dataInfo.Count > 0)
            {
                result.FuncResult = Convert.ToString(dataInfo[0]["fbillno"]);
                SettleOrgID = Convert.ToInt64(dataInfo[0]["FSettleOrgID"]);
            }
            else
            {
                // With no bill row, the bill number is still read on its own so the failed result
                // can name the bill.
                result.FuncResult = GetBillNo();
                return result;
            }

            DynamicObjectCollection outStockInfo = GetOutStockByHHook();
            if (outStockInfo == null || !outStockInfo.Any())
            {
                #region 0418 清空应收单成本信息
                // With no linked outbound rows, cost saved earlier for the bill is cleared so
                // stale amounts do not remain.
                ClearARCostInfo();
                #endregion 0418
                return result;
            }
            
            //取成本
            List<IVCostParamsObject> costList = GetCostDataFromHS(outStockInfo);
            //更新单据成本
            result.IsSuccess = SaveCostData(dataInfo, costList, 1);
            return result;
        }

        private DynamicObjectCollection GetOutStockByHHook()
        {
            List<SqlObject> preSqlList = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> parameterList = new List<SqlParam>();

            // The temp table must be created and filled before its source entry ids are read
            // below.
            string sOutTblName = this.GetOutStock_CreateHHookTempTable();
            this.GetOutStockByHookRec(sOutTblName);

            strSql.Clear();
            strSql.AppendFormat("select distinct FSrcEntryID from {0} ", sOutTblName);

            DynamicObjectCollection ts = DBUtils.ExecuteDynamicObject(this.Ctx, strSql.ToString(), null, null, CommandType.Text, new SqlParam[0]);
            if (ts == null || ts.Count <= 0)
            {
                return null;
            }
            // For example, receivable rows pointing to source entries 101 and 102 give the list
            // [101, 102], and GetOutStock builds the outbound table that is joined on FEntryID.
            List<long> retornEntryID = ts.Select(p => Convert.ToInt64(p["FSrcEntryID"])).ToList();

            //获取出库成本信息
            string outTblName = this.GetOutStock(retornEntryID);

            #region  校验应收单退货与退货单的基本数量是否相同

            // Counts source entries whose absolute summed quantity differs between the receivable
            // side and the outbound side; entries found on only one side are not counted because
            // of the inner join.
            strSql.Clear();
            strSql.AppendFormat("select count(1) as ff from ( ");
            strSql.AppendFormat("select FSrcEntryID,abs(sum(fbasicunitqty)) as fbasicunitqty from {0} group by FSrcEntryID ", sOutTblName);
            strSql.AppendFormat(") t1 inner join ( ");
            strSql.AppendFormat("select FEntryID,abs(sum(fbasicunitqty)) as fbasicunitqty from {0} group by FEntryID ", outTblName);
            strSql.AppendFormat(") t2 on t1.FSrcEntryID=t2.FEntryID ");
            strSql.AppendFormat("where t1.fbasicunitqty<>t2.fbasicunitqty ");

            if (DBUtils.ExecuteScalar<long>(Ctx, strSql.ToString(), 0) == 0)
            {
                strSql.Clear();
                // The sign factor is -1 when the two sums cancel, so the outbound quantity takes
                // the receivable's sign: receivable -5 and outbound 5 sum to 0, so 5 is returned
                // as -5, while 5 and 5 sum to 10 and stay 5.
                strSql.AppendFormat("select t1.FEntryID,t2.FSID,t2.FFormID,t2.FOutBillNo,t2.FSSeq,t2.FBASICUNITQTY*case when t3.fbasicunitqty_s+t3.fbasicunitqty_h=0 then -1 else 1 end as FBASICUNITQTY ");
                strSql.AppendFormat("from {0} t1 ", sOutTblName);
                strSql.AppendFormat("inner join {0} t2 on t1.FSrcEntryID=t2.FEntryID ", outTblName);
                strSql.AppendFormat("inner join ( ");
                strSql.AppendFormat("select a1.FSrcEntryID,a1.fbasicunitqty as fbasicunitqty_h,a2.fbasicunitqty as fbasicunitqty_s from ( ");
                strSql.AppendFormat("  select fsrcentryid,sum(fbasicunitqty) as fbasicunitqty from {0} group by fsrcentryid ", sOutTblName);
                strSql.AppendFormat(") a1 inner join ( ");
                strSql.AppendFormat("  select fentryid,sum(fbasicunitqty) as fbasicunitqty from {0} group by fentryid ", outTblName);
                strSql.AppendFormat(") a2 on a1.FSrcEntryID=a2.FEntryID ) t3 on t3.FSrcEntryID=t1.fsrcentryid ");
            }
            else
            {
                // On any mismatch, each outbound entry is cut to its row with fisrevit '1' and the
                // smallest FSID, and the receivable row's own quantity is used; entries with no
                // such row drop out of the join.
                strSql.Clear();
                strSql.AppendFormat("select t1.FEntryID,t2.FSID,t2.FFormID,t2.FOutBillNo,t2.FSSeq,t1.FBASICUNITQTY ");
                strSql.AppendFormat("from {0} t1 ", sOutTblName);
                strSql.AppendFormat("inner join (");
                strSql.AppendFormat("    select distinct a1.fentryid,a1.fsid,a1.fsseq,a1.foutbillno,a1.fformid,a1.fstablename ");
                strSql.AppendFormat("    from {0} a1 ", outTblName);
                strSql.AppendFormat("    inner join ( ");
                strSql.AppendFormat("        select fentryid,min(fsid) as fsid from {0} where fisrevit='1' group by fentryid ", outTblName);
                strSql.AppendFormat("    ) a2 on a1.fentryid=a2.fentryid and a1.fsid=a2.fsid ");
                strSql.AppendFormat(") t2 on t1.FSrcEntryID=t2.FEntryID ");
                // Receivable rows with zero quantity are dropped so they add no cost line.
                strSql.AppendLine("where t1.FBASICUNITQTY<>0 ");
            }
            #endregion  校验应收单退货与退货单的基本数量是否相同

            return DBUtils.ExecuteDynamicObject(Ctx, strSql.ToString(), null, null, CommandType.Text, new SqlParam[0]);
        }

        /// <summary>
        /// Holds receivable entry id, source entry id and base quantity, each defaulting to 0.
        /// </summary>
        private string GetOutStock_CreateHHookTempTable()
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
        /// <summary>
        /// Copies the current bill's entries, taking FSRCROWID as the source entry; only a bill
        /// with FBYVERIFY '2' and FSETACCOUNTTYPE '2' yields rows, otherwise the table stays empty
        /// and GetOutStockByHHook returns null.
        /// </summary>
        private void GetOutStockByHookRec(string sOutTblName)
        {
            List<SqlObject> preSqlList = new List<SqlObject>();
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> parameterList = new List<SqlParam>();

            strSql.Clear();
            strSql.AppendFormat("insert into {0} (FEntryID,FSrcEntryID,FBASICUNITQTY) ", sOutTblName);
            strSql.AppendFormat("select a2.FENTRYID,a2.FSRCROWID as FSrcEntryID,a2.FBASICUNITQTY ");
            strSql.AppendFormat("from T_AR_RECEIVABLE a1 ");
            strSql.AppendFormat("inner join T_AR_RECEIVABLEENTRY a2 on a1.fid=a2.fid and a1.fid ={0} and a1.FBYVERIFY='2' and a1.FSETACCOUNTTYPE='2' ", BillID);
            preSqlList.Add(new SqlObject(strSql.ToString(), parameterList));

            DBUtils.ExecuteBatch(Ctx, preSqlList);
        }
    }
}
