/*
 * Marks a stock bill's lot-tracking rows as cancelled or restored when the bill is voided or
 * un-voided, and brings the lot master's cancel status in line with them. DoAction checks that the
 * bill is a saved stock bill and reads the direction from the operation parameters. It then
 * creates a temporary table and queues statements that first copy into it the lot Ids traced to
 * this bill, then update the bill's trace rows, then update the matching lot master rows. The
 * queued statements run as one batch, in list order, so the later updates read an already filled
 * temporary table. A failed batch is reported on the OperateResult in the custom parameters rather
 * than thrown, and the temporary table is released afterwards.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// 批号跟踪记录作废、反作废
    /// </summary>
    public class CancelLotBillFlow : AbstractAppBusinessService
    {
        /// <summary>
        /// 处理批号跟踪登记作废、反作废操作
        /// </summary>
        public override void DoAction(AppBusinessServiceArgs e)
        {
            // Without form metadata or the bill's data object there is no form Id or bill Id to
            // work from.
            if (e.BusinessInfo == null || e.DataEntity == null)
            {
                return;
            }
            // 获取当前FormId
            string currFormId = e.BusinessInfo.GetForm().Id;
            // 获取上下文
            Context ctx = e.Context;
            // 获取单据Id
            long currBillId = Convert.ToInt64(e.DataEntity["Id"]);
            // 单据必须为库存类单据
            if (string.IsNullOrWhiteSpace(currFormId) || currBillId < 1 || !IsStockBill(e.Context, e.BusinessInfo))
            {
                // Skips bills with a blank form Id, an Id below 1 (for example 0) or a form that
                // is not a stock bill.
                return;
            }
            // 是否作废操作：默认为作废
            bool isCancel = true;
            // 若首个参数为1，则为反作废操作
            string[] args = e.FormBusinessService.GetParameters();
            // With no parameters the operation is a void; only an exact "1" in the first parameter
            // makes it an un-void, and any other value such as "0" keeps it a void.
            if (args.Length > 0)
            {
                isCancel = !args[0].Equals("1");
            }
            IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            // 创建批号临时表
            string tmpLotDbName = dbService.CreateTemporaryTableName(base.Context);
            string tmpLotSql = string.Format("CREATE TABLE {0} (FID INT) ", tmpLotDbName);
            CommonService.ExecuteDDLSqlInTrans(ctx, tmpLotSql);
            // The fill statement must stay first in this list, because both update statements
            // filter on the temporary table's contents.
            List<SqlObject> updateSqls = new List<SqlObject>();
            // 保存作废的批号到临时表
            updateSqls.Add(FillBillLotIds(ctx, tmpLotDbName, currFormId, currBillId));
            // 更新批号跟踪信息明细、批号主档
            updateSqls.AddRange(GetBillTraceCancelSqls(ctx, tmpLotDbName, isCancel, currFormId, currBillId));
            // 执行更新
            if (updateSqls.Count > 0)
            {
                try
                {
                    // Runs the fill and update statements together in the order they were added.
                    DBUtils.ExecuteBatch(ctx, updateSqls);
                }
                catch (Exception ex)
                {
                    // A failed batch is turned into a failure message here instead of being
                    // rethrown.
                    OperateResult dealResult = e.CustParams["OperateResult"] as OperateResult;
                    if (dealResult == null)
                    {
                        dealResult = new OperateResult();
                    }
                    // The operation name in the message follows the same direction flag that chose
                    // the status values.
                    string opStr = "";
                    if (isCancel)
                    {
                        opStr = ResManager.LoadKDString("作废", "004001030001585", SubSystemType.SCM);
                    }
                    else
                    {
                        opStr = ResManager.LoadKDString("反作废", "004001030001588", SubSystemType.SCM);
                    }
                    dealResult.SuccessStatus = false;
                    dealResult.MessageType = MessageType.Normal;
                    dealResult.Message = string.Format(ResManager.LoadKDString("{0}批号跟踪信息失败,原因：{1}", "004001030001582", SubSystemType.SCM), opStr, ex.Message);
                }
            }
            // Reached after both a successful batch and a caught failure.
            dbService.DeleteTemporaryTableName(base.Context, new string[] { tmpLotDbName });
        }

        /// <summary>
        /// 根据操作单据，获取待更新批号跟踪单的批号对应的批号Id
        /// </summary>
        private SqlObject FillBillLotIds(Context context, string tmpDbName, string billFormId, long billId)
        {
            // DISTINCT keeps one row per lot; for example, trace rows on lots 10, 10 and 12 leave
            // 10 and 12 in the table.
            string sql = string.Format(@"INSERT INTO {0} (FID) 
SELECT DISTINCT FLOTID FROM T_BD_LOTMASTERBILLTRACE WHERE FBILLID = @BillId AND FBILLFORMID = @BillFormId", tmpDbName);
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@BillId", KDDbType.Int64, billId));
            parameters.Add(new SqlParam("@BillFormId", KDDbType.AnsiString, billFormId));
            return new SqlObject(sql, parameters);
        }

        /// <summary>
        /// 获取到更新批号跟踪及批号主档的SQL集合
        /// </summary>
        private IEnumerable<SqlObject> GetBillTraceCancelSqls(Context ctx, string tmpDbName, bool isCancel, string billFormId, long billId)
        {
            List<SqlObject> updateSqls = new List<SqlObject>();

            // 更新明细跟踪信息
            StringBuilder sbUpdateTrace = new StringBuilder();
            // Sets this bill's trace rows to "1" on void and "0" on un-void, limited to lots
            // listed in the temporary table.
            sbUpdateTrace.AppendFormat("UPDATE {0} SET FBILLCANCELSTATUS = @CancelStatus ", "T_BD_LOTMASTERBILLTRACE");
            sbUpdateTrace.AppendLine(" WHERE FBILLID = @BillId AND FBILLFORMID = @BillFormId ");
            sbUpdateTrace.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} T0 ", tmpDbName);
            sbUpdateTrace.AppendFormat(" WHERE T0.FID = {0}.FLOTID) ", "T_BD_LOTMASTERBILLTRACE");
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@CancelStatus", System.Data.DbType.AnsiString, (object)(isCancel ? "1" : "0")));
            pars.Add(new SqlParam("@BillId", System.Data.DbType.Int64, (object)billId));
            pars.Add(new SqlParam("@BillFormId", System.Data.DbType.AnsiString, (object)billFormId));
            updateSqls.Add(new SqlObject(sbUpdateTrace.ToString(), pars));

            // The builder is reused, and pars is replaced below with a new list, so the first
            // SqlObject keeps its own parameter list.
            sbUpdateTrace.Clear();
            // On void, a lot with FBIZTYPE '1' becomes B only if no trace row from any bill still
            // has status '0'. Example: lot 10 traced by bills X and Y; voiding X leaves Y's row at
            // '0', so lot 10 is unchanged, and a later void of Y turns it to B.
            if (isCancel)
            {
                // 若为作废，且批号已无未作废的跟踪信息，更新批号主档的作废状态为 B
                sbUpdateTrace.AppendFormat("UPDATE {0} SET FCANCELSTATUS = @CancelStatus ", "T_BD_LOTMASTER");
                sbUpdateTrace.AppendLine(" WHERE FBIZTYPE = '1' AND EXISTS (SELECT 1 FROM ( ");
                sbUpdateTrace.AppendLine(" SELECT T1.FLOTID AS FLOTID ");
                sbUpdateTrace.AppendFormat(" FROM {0} T1 INNER JOIN {1} T2 ON T1.FLOTID = T2.FID ", "T_BD_LOTMASTER", tmpDbName);
                // 不存在一条未作废的跟踪信息
                sbUpdateTrace.AppendFormat(" WHERE NOT EXISTS(SELECT 1 FROM {0} T3 ", "T_BD_LOTMASTERBILLTRACE");
                sbUpdateTrace.AppendLine(" WHERE T1.FLOTID=T3.FLOTID ");
                sbUpdateTrace.AppendLine(" AND T3.FBILLCANCELSTATUS = '0')) T4 ");
                sbUpdateTrace.AppendFormat(" WHERE {0}.FLOTID = T4.FLOTID ) ", "T_BD_LOTMASTER");
                pars = new List<SqlParam>();
                pars.Add(new SqlParam("@CancelStatus", System.Data.DbType.AnsiString, (object)"B"));
                updateSqls.Add(new SqlObject(sbUpdateTrace.ToString(), pars));
            }
            else
            {
                // 更新批号主档的作废状态为 A
                sbUpdateTrace.AppendFormat("UPDATE {0} SET FCANCELSTATUS = @CancelStatus ", "T_BD_LOTMASTER");
                // On un-void, every listed lot with FBIZTYPE '1' returns to A without further
                // checks, because this bill's own trace rows are back at '0'.
                sbUpdateTrace.AppendFormat(" WHERE FBIZTYPE = '1' AND EXISTS (SELECT 1 FROM {0} T1 ", tmpDbName);
                sbUpdateTrace.AppendFormat(" WHERE {0}.FLOTID = T1.FID ) ", "T_BD_LOTMASTER");
                pars = new List<SqlParam>();
                pars.Add(new SqlParam("@CancelStatus", System.Data.DbType.AnsiString, (object)"A"));
                updateSqls.Add(new SqlObject(sbUpdateTrace.ToString(), pars));
            }
            // Holds the trace update followed by one lot master update.
            return updateSqls;
        }

        /// <summary>
        /// 是否库存类单据
        /// </summary>
        private bool IsStockBill(Context ctx, BusinessInfo billInfo)
        {
            // 初始化采购入库和初始化销售出库直接通过FormId判断
            String formId = billInfo.GetForm().Id;
            // The two initial stock bills are accepted by form Id alone, and any other form is
            // left to CommonService.IsStockBill.
            if (formId == "STK_InitInStock" || formId == "SAL_INITOUTSTOCK")
            {
                return true;
            }
            // 其他单据由公共服务判断
            return CommonService.IsStockBill(ctx, formId);
        }
    }
}
