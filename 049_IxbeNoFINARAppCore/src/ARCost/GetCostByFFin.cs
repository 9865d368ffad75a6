/*
 * Works out the outbound cost of one receivable bill from the matching log. GetCostData reads the
 * bill rows, and GetOutStockByFFin maps them to source entries and then to outbound rows. The
 * inherited GetCostDataFromHS and SaveCostData then price and store the result. The mapping uses
 * two temp tables: one filled here from the log, and one returned by the inherited GetOutStock.
 * The second can only be built after the first is filled, because its entry IDs come from the
 * first. When no mapping is found, the bill's cost is cleared instead of saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.IV;
using IxbeNo.FIN.App.Core;

using IxbeNo.FIN.AR.App.Core;
using IxbeNo.FIN.AR.Contracts;

namespace IxbeNo.FIN.AR.App.Core.ARCost
{
    /// 计算应收单成本（存货核算反写-费用发票模式）
    public class GetCostByFFin:GetCost
    {
        #region 成本计算（覆盖）
        /// 获取应收单出库成本
        /// 大致逻辑：
        /// ①根据已核销日志找到来源的销售出库单
        /// ②读取所有符合条件的出库对象，按出库单、单据类型、规格型号拆分行计算成本
        /// 存在问题：
        /// ①对发货通知单出库例外情况未处理，例如发货通知单间接关闭
        /// ②普通销售发票开票金额大于出库金额，由于开票金额已核销，无法更新成本
        public override IOperationResult GetCostData()
        {
            // The result starts as a failure, and only the SaveCostData call can turn it into
            // success. Both early returns therefore report failure while still carrying a bill
            // number in FuncResult.
            IOperationResult oper = new OperationResult();
            oper.IsSuccess = false;

            //①读取应收单数据
            DynamicObjectCollection billinfo = this.GetBillInfo();
            if (billinfo != null && billinfo.Count > 0)
            {
                // The bill number and settlement org are read from the first row only, and
                // SettleOrgID is set here, ahead of the cost lookups below.
                oper.FuncResult = Convert.ToString(billinfo[0]["fbillno"]);
                this.SettleOrgID = Convert.ToInt64(billinfo[0]["FSettleOrgID"]);
            }
            else
            {
                // With no bill rows, the number comes from GetBillNo, and nothing is cleared or
                // saved.
                oper.FuncResult = this.GetBillNo();
                return oper;
            }

            //②读取应收单关联的出库单和核销额
            DynamicObjectCollection billOuts = this.GetOutStockByFFin();
            // Null comes back when the log yields no source entries. In that case, and for an
            // empty result, ClearARCostInfo runs and no cost is saved for this bill.
            if (billOuts == null || (!billOuts.Any()))
            {
                this.ClearARCostInfo();
                return oper;
            }

            //③获取出库对象的成本
            List<IVCostParamsObject> costData = this.GetCostDataFromHS(billOuts);

            //④保存计算结果
            oper.IsSuccess = this.SaveCostData(billinfo, costData, 1);

            return oper;
        }
        #endregion

        #region 计算出库成本(存货核算反写-费用发票模式)
        /// 获取出库成本（存货核算反写-费用发票模式）
        /// 反写存货核算的模式，成本取自每张单据实际成本，所以无需按月加权成本就可以计算
        /// 大致逻辑：
        /// ①根据已核销日志找到来源的销售出库单
        /// ②读取所有符合条件的出库对象，按出库单、单据类型、规格型号拆分行计算成本
        private DynamicObjectCollection GetOutStockByFFin()
        {
            List<SqlObject> lstSQLsSel = new List<SqlObject>();
            StringBuilder strSQL = new StringBuilder();
            List<SqlParam> parameter = new List<SqlParam>();

            //①创建指针表
            string sOutTblNameFF = this.GetOutStock_CreateFFinTempTable();

            //②插入已核销日志数据
            this.GetOutStockByLog(sOutTblNameFF);

            //⑤根据销售出库单编号和销售发货通知单信息，更新成本字段
            //①判断销售出库对象是否存在发货通知
            strSQL.Clear();
            // Each distinct source entry found in the log becomes an input to GetOutStock. An
            // empty temp table ends the method with null.
            strSQL.AppendFormat("select distinct FSrcEntryID from {0} ", sOutTblNameFF);
            DynamicObjectCollection for_exists = DBUtils.ExecuteDynamicObject(this.Ctx, strSQL.ToString());
            if (for_exists == null || for_exists.Count <= 0)
            {
                return null;
            }
            List<long> lstEntryId = for_exists.Select(p => Convert.ToInt64(p["FSrcEntryID"])).ToList();
            // The inherited GetOutStock builds a second temp table of outbound rows for these
            // entries. The queries below read its FEntryID, FSID, FFormID, FOutBillNo, FSSeq,
            // FBASICUNITQTY, fisrevit and fstablename columns.
            string sOutTblNameF = this.GetOutStock(lstEntryId);

            //②根据出库单的行ID计算成本
            strSQL.Clear();
            // Counts the source entries whose logged quantity differs from the negated sum of
            // their outbound quantities. Entries missing from either table are not counted, and a
            // single differing entry sends every entry to the second query. Example: entry 101 is
            // logged with 5 and has outbound rows -2 and -3; these sum to -5, which negates to 5
            // and matches. If its only outbound row were -3, then 5<>3 and the count is 1.
            strSQL.AppendFormat("select count(1) as ff from ( ");
            //出库单按销售出库单行汇总
            strSQL.AppendFormat("select FSrcEntryID,sum(fbasicunitqty) as fbasicunitqty from {0} group by FSrcEntryID ", sOutTblNameFF);
            strSQL.AppendFormat(") t1 inner join ( ");
            //核销日志和销售出库单国库单笔数不一致
            strSQL.AppendFormat("select FEntryID,sum(fbasicunitqty)*-1 as fbasicunitqty from {0} group by FEntryID ", sOutTblNameF);
            strSQL.AppendFormat(") t2 on t1.FSrcEntryID=t2.FEntryID ");
            strSQL.AppendFormat("where t1.fbasicunitqty<>t2.fbasicunitqty ");
            // When all totals agree, every outbound row of each entry is returned with its own
            // quantity, negated to the log's sign. An entry with two outbound rows therefore gives
            // two result rows.
            if (DBUtils.ExecuteScalar(this.Ctx,strSQL.ToString(), 0L) == 0)
            {
                strSQL.Clear();
                strSQL.AppendFormat("select t1.FEntryID,t2.FSID,t2.FFormID,t2.FOutBillNo,t2.FSSeq,t2.FBASICUNITQTY*-1 as FBASICUNITQTY ");
                strSQL.AppendFormat("from {0} t1 ", sOutTblNameFF);
                strSQL.AppendFormat("inner join {0} t2 on t1.FSrcEntryID=t2.FEntryID ", sOutTblNameF);
            }
            else
            {
                //核销匹配单笔数更改为取总量最大的一单
                strSQL.Clear();
                // Otherwise each entry keeps only the outbound rows that carry its smallest FSID
                // among rows flagged fisrevit='1', and that row takes the whole logged quantity.
                // In the example above, the -3 row would carry 5. Log rows with zero quantity are
                // dropped.
                strSQL.AppendFormat("select t1.FEntryID,t2.FSID,t2.FFormID,t2.FOutBillNo,t2.FSSeq,t1.FBASICUNITQTY ");
                strSQL.AppendFormat("from {0} t1 ", sOutTblNameFF);
                strSQL.AppendFormat("inner join (");
                strSQL.AppendFormat("    select distinct a1.fentryid,a1.fsid,a1.fsseq,a1.foutbillno,a1.fformid,a1.fstablename ");
                strSQL.AppendFormat("    from {0} a1 ", sOutTblNameF);
                strSQL.AppendFormat("    inner join ( ");
                strSQL.AppendFormat("        select fentryid,min(fsid) as fsid from {0} where fisrevit='1' group by fentryid ", sOutTblNameF);
                strSQL.AppendFormat("    ) a2 on a1.fentryid=a2.fentryid and a1.fsid=a2.fsid ");
                strSQL.AppendFormat(") t2 on t1.FSrcEntryID=t2.FEntryID ");
                strSQL.AppendLine("where t1.FBASICUNITQTY<>0 ");
            }

            return DBUtils.ExecuteDynamicObject(this.Ctx, strSQL.ToString());
        }

        ///插入初始化出库结果表
        private string GetOutStock_CreateFFinTempTable()
        {
            // Creates an empty temp table under a fresh name and returns the name. Each row maps a
            // receivable row (FEntryID) to a source entry (FSrcEntryID) with a base-unit quantity,
            // and every column defaults to 0.
            StringBuilder strSQL = new StringBuilder();
            //①创建临时表
            string sOutTblNameFF = CommonFunction.GetTempTableName(this.Ctx);
            strSQL.AppendFormat("create table {0} (", sOutTblNameFF);
            strSQL.AppendLine("FEntryID int not null default 0,");
            strSQL.AppendLine("FSrcEntryID int not null default 0,");
            strSQL.AppendLine("FBASICUNITQTY decimal(23,10) not null default 0  ");
            strSQL.AppendLine(" ) ");
            CommonFunction.CreateTempTable(this.Ctx, strSQL.ToString());

            return sOutTblNameFF;
        }

        /// 插入已单据核销记录的出库单
        private void GetOutStockByLog(string sOutTblNameFFin)
        {
            // Fills the given temp table from T_AR_BILLINGMATCHLOGENTRY rows of this bill whose
            // source form is 'AR_receivable'. The count below picks one of two ways, and either
            // way lstSQLs holds a single statement.
            List<SqlObject> lstSQLs = new List<SqlObject>();
            StringBuilder strSQL = new StringBuilder();
            List<SqlParam> parameter = new List<SqlParam>();

            //①判断是否是按单据核销匹配
            strSQL.AppendFormat("select count(1) as ff from T_AR_BILLINGMATCHLOGENTRY ");
            // The bill-level way is chosen when at least one log row of this bill has the same
            // source and target bill number.
            strSQL.AppendFormat("where fsrcbillid={0} and fsrcbillno=ftargetbillno and FSOURCEFROMID='{1}' ", this.BillID, "AR_receivable");

            if (DBUtils.ExecuteScalar(this.Ctx, strSQL.ToString(), 0L) > 0L)
            {
                //①插入应收单与出库单的关联关系数据到临时表（按核销单据）
                strSQL.Clear();
                // Pairs log rows within the same match (same FID): this bill's rows on a
                // receivable with FSetAccountType '3' against rows of receivables with
                // FSetAccountType '2'. Each of this bill's rows in a match is paired with every
                // type-2 row in it. The type-2 row becomes FSrcEntryID, and its summed FCUROPENQTY
                // becomes the quantity, summed again per pair. Example: match 7 holds this bill's
                // row 11 and a type-2 row 21 with open quantity 4, so (11, 21, 4) is inserted.
                strSQL.AppendFormat("insert into {0} (FEntryID,FSrcEntryID,FBASICUNITQTY) ", sOutTblNameFFin);
                strSQL.AppendLine("select data.FEntryID,data.FSrcEntryID,sum(data.FBasicUnitQty) as FBasicUnitQty ");
                strSQL.AppendLine(" from (");
                strSQL.Append("select t1.FSRCROWID as FEntryId, t2.FSRCROWID as FSrcEntryID,t2.FCUROPENQTY as FBASICUNITQTY ");
                strSQL.AppendLine("from (select a1.Fid,a1.FSRCBILLID,a1.FSRCROWID,a1.fsourcefromid,a2.fsetaccounttype,sum(a1.FCUROPENQTY) as FCUROPENQTY ");
                strSQL.AppendLine("      from T_AR_BillingMatchLogENTRY a1 ");
                strSQL.AppendLine("      inner join t_AR_receivable a2 on a1.FSRCBILLID=a2.FID and a1.fsrcbillno=a2.fbillno ");
                strSQL.AppendLine("      group by a1.FID,a1.FSRCBILLID,a1.FSRCROWID,a1.fsourcefromid,a2.fsetaccounttype ");
                strSQL.AppendLine("     ) t1,");
                strSQL.AppendLine(" (select b1.FID,b1.FSRCROWID,b1.fsourcefromid,b2.fsetaccounttype,sum(b1.FCUROPENQTY) as FCUROPENQTY ");
                strSQL.AppendLine("  from T_AR_BillingMatchLogENTRY b1 ");
                strSQL.AppendLine("  inner join t_AR_receivable b2 on b1.FSRCBILLID=b2.FID and b1.fsrcbillno=b2.fbillno ");
                strSQL.AppendLine("  group by b1.FID,b1.FSRCROWID,b1.fsourcefromid,b2.fsetaccounttype ");
                strSQL.AppendLine("  ) t2 ");
                strSQL.AppendFormat("where t1.FID=t2.FID and t1.fsrcbillid={0} ", this.BillID);
                strSQL.AppendFormat(" and t1.FSourceFromID='{0}' and t2.FSourceFromID='{0}' and t1.FSetAccountType='3' and t2.FSetAccountType='2' ", "AR_receivable");
                strSQL.AppendLine(") data GROUP BY data.FEntryID,data.FSrcEntryID ");
                lstSQLs.Add(new SqlObject(strSQL.ToString(), parameter));
            }
            else
            {
                //②插入应收单与出库单的关联关系数据到临时表（按核销日志）
                strSQL.Clear();
                // Otherwise the log's own target entry is taken as the source entry, with
                // FCUROPENQTY summed per pair of receivable row and target entry.
                strSQL.AppendFormat("insert into {0} (FEntryID,FSrcEntryID,FBASICUNITQTY) ", sOutTblNameFFin);
                strSQL.AppendFormat("select fsrcrowid as FEntryID,FTARGETENTRYID as FSrcEntryID,sum(FCUROPENQTY) as FBASICUNITQTY ");
                strSQL.AppendFormat("from T_AR_BILLINGMATCHLOGENTRY where fsrcbillid={0} and FSOURCEFROMID='{1}' ", this.BillID, "AR_receivable");
                strSQL.AppendFormat("group by fsrcrowid,FTARGETENTRYID ");
                lstSQLs.Add(new SqlObject(strSQL.ToString(), parameter));
            }

            //批量执行
            DBUtils.ExecuteBatch(this.Ctx, lstSQLs);

            return;
        }
        #endregion
    }
}
