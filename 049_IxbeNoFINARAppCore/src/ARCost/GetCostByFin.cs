/*
 * Works out the outbound cost of one receivable bill by tracing it to source entries through one
 * of three rules. In order, these are: link records to receivables of account type '2', the
 * matching log, or the bill's own entries. GetCostData stores the bill rows in BillInfo before
 * calling GetOutStockByFin. Under the first two rules, that method removes rows whose fopenstatus
 * is not "C", so SaveCostData later receives the pruned collection. The mapping table is filled in
 * this class, and the outbound table comes from the inherited GetOutStock. The inherited
 * GetCostDataFromHS then prices the returned rows.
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
    /// 计算应收单成本（销售结算-金额核销模式）
    public class GetCostByFin : GetCost
    {
        //应收单信息集合
        private DynamicObjectCollection BillInfo { get; set; }

        //未关闭行的行ID列表
        private List<long> lstEntrysNoC { get; set; }

        public GetCostByFin()
        {
            // The list starts empty here, and GetOutStockByFin only appends to it before passing
            // the whole list to ClearARCostInfoByEntry.
            this.lstEntrysNoC = new List<long>();
        }

        #region 成本计算（覆盖）
        /// 获取应收单出库成本（销售结算-金额核销模式）
        /// 大致逻辑：
        /// ①根据核销关系表找到来源的销售出库单
        /// ②读取所有符合条件的出库对象，按出库单、单据类型、规格型号拆分行计算成本
        public override IOperationResult GetCostData()
        {
            // The bill rows are kept in BillInfo rather than a local variable because
            // GetOutStockByFin reads and prunes them. That call has to come after this assignment,
            // or BillInfo would be null there.
            IOperationResult oper = new OperationResult();
            oper.IsSuccess = false;

            //①读取应收单数据
            this.BillInfo = this.GetBillInfo();
            if (BillInfo != null && this.BillInfo.Count > 0)
            {
                // The bill number and settlement org are read from the first row only. A bill with
                // no rows returns failure with the number from GetBillNo.
                oper.FuncResult = Convert.ToString(BillInfo[0]["fbillno"]);
                this.SettleOrgID = Convert.ToInt64(this.BillInfo[0]["FSettleOrgID"]);
            }
            else
            {
                oper.FuncResult = this.GetBillNo();
                return oper;
            }

            //②读取应收单关联的出库单和核销额
            DynamicObjectCollection billOuts = this.GetOutStockByFin();
            // Null here also covers the case where no bill row had open status "C".
            // ClearARCostInfo then clears the whole bill, after the per-entry clear already done
            // inside GetOutStockByFin.
            if (billOuts == null || (!billOuts.Any()))
            {
                this.ClearARCostInfo();
                return oper;
            }

            //③获取出库对象的成本
            List<IVCostParamsObject> costData = this.GetCostDataFromHS(billOuts);

            //④保存计算结果
            oper.IsSuccess = this.SaveCostData(this.BillInfo, costData, 1);

            return oper;
        }
        #endregion

        #region 计算出库成本(销售结算-金额核销模式)
        /// 获取出库成本（销售结算-金额核销模式）
        /// 销售结算模式，成本取自月末加权成本，所以在月末加权平均成本未计算前，无法准确计算成本
        /// 大致逻辑：
        /// ①根据已核销日志找到来源的销售出库单（HOOK）；如果没有则根据核销匹配找到源单为销售出库单（日志）
        /// ②读取所有符合条件的出库对象，按出库单、单据类型、规格型号拆分行计算成本
        private DynamicObjectCollection GetOutStockByFin()
        {
            StringBuilder strSQL = new StringBuilder();
            List<long> entryIDs = new List<long>();

            //计算出库成本方式：1销售发货单挂钩；2核销匹配日志；3直接按应收单状态计算
            int GetBillOutRule = 1;

            //①创建指针表
            string sOutTblNameF = this.GetOutStock_CreateFinTempTable();

            //②插入已挂钩数据，如果没有则读取核销日志数据
            this.GetOutStockByHook(sOutTblNameF);

            //③根据①②判断成本计算方式
            strSQL.Clear();
            // Rule 1 holds if the hook insert added any row. Otherwise the log insert runs into
            // the same table and the rule becomes 2. If that also adds nothing, the table stays
            // empty and rule 3 applies.
            strSQL.AppendFormat("select count(1) as ff from {0} ", sOutTblNameF);
            if (DBUtils.ExecuteScalar(this.Ctx, strSQL.ToString(), 0L) <= 0L)
            {
                //③插入应收单与出库单的关联关系数据到临时表（按核销单据）
                this.GetOutStockByLog(sOutTblNameF);
                GetBillOutRule = 2;
                strSQL.Clear();
                strSQL.AppendFormat("select count(1) as ff from {0} ", sOutTblNameF);

                if (DBUtils.ExecuteScalar(this.Ctx, strSQL.ToString(), 0L) <= 0L)
                {
                    GetBillOutRule = 3;
                }
            }

            if (GetBillOutRule == 3)
            {
                // Under rule 3, the bill's own entry IDs go to GetOutStock, and no row is pruned
                // or cleared.
                entryIDs = this.BillInfo.Select(p => Convert.ToInt64(p["FEntryID"])).ToList();
            }
            else
            {
                //删除发货单状态不为关闭的记录，重新整理出不为关闭的状态
                var query = this.BillInfo.Where(p => (!Convert.ToString(p["fopenstatus"]).Equals("C")));
                foreach (var item in query.ToList())
                {
                    this.BillInfo.Remove(item);
                    lstEntrysNoC.Add(Convert.ToInt64(item["FEntryID"]));
                }

                this.ClearARCostInfoByEntry(lstEntrysNoC);

                // If no row with status "C" remains, the method returns null before reading the
                // temp table.
                if (this.BillInfo.Count <= 0)
                {
                    return null;
                }

                //④根据出库记录行，再次响应出当前的应收单信息
                strSQL.Clear();
                // The IDs passed on are the distinct source entries in the temp table. An empty
                // table ends the method with null.
                strSQL.AppendFormat("select distinct FSrcEntryID from {0} ", sOutTblNameF);
                DynamicObjectCollection for_exists = DBUtils.ExecuteDynamicObject(this.Ctx, strSQL.ToString());
                if (for_exists == null || for_exists.Count <= 0)
                {
                    return null;
                }
                entryIDs = for_exists.Select(p => Convert.ToInt64(p["FSrcEntryID"])).ToList();


            }

            // GetOutStock builds the outbound temp table for these IDs. Under rule 3 they are
            // receivable entry IDs; otherwise they are the source entries from the hook or the
            // log.
            string sOutTblNameF2 = this.GetOutStock(entryIDs);

            //⑥根据销售出库单编号和销售发货通知单信息，更新成本字段
            //①判断销售出库对象是否存在发货通知
            strSQL.Clear();
            if (GetBillOutRule == 3)
            {
                // Rule 3 returns the fisrevit='1' outbound rows with their own quantities, without
                // any total check.
                strSQL.AppendFormat("select FEntryID,FSID,FFormID,FOutBillNo,FSSeq,FBASICUNITQTY from {0} where fisrevit='1' ", sOutTblNameF2);
            }
            else
            {
                // For each source entry, compares the mapped quantity with the sum of its
                // fisrevit='1' outbound quantities, with no sign change. Entries absent from
                // either side are not counted, and a single difference switches every entry to the
                // second query. Example: a mapped 4 agrees with outbound rows 1 and 3 but differs
                // from 3 alone.
                strSQL.AppendFormat("select count(1) as ff from ( ");
                strSQL.AppendFormat("select fsrcentryid,sum(fbasicunitqty) as fbasicunitqty from {0} group by fsrcentryid ", sOutTblNameF);
                strSQL.AppendFormat(") t1 inner join ( ");
                strSQL.AppendFormat("select fentryid,sum(fbasicunitqty) as fbasicunitqty from {0} where fisrevit='1' group by fentryid ", sOutTblNameF2);
                strSQL.AppendFormat(") t2 on t1.fsrcentryid=t2.fentryid ");
                strSQL.AppendFormat("where t1.fbasicunitqty<>t2.fbasicunitqty ");
                if (DBUtils.ExecuteScalar(this.Ctx, strSQL.ToString(), 0L) <= 0L)
                {
                    strSQL.Clear();
                    // Totals agree, so the outbound rows are joined and keep their own quantities.
                    // This join takes only rows with fisrevit='1'.
                    strSQL.AppendFormat("select t1.FEntryID,t2.FSID,t2.FFormID,t2.FOutBillNo,t2.FSSeq,t2.FBASICUNITQTY from {0} t1 ", sOutTblNameF);
                    strSQL.AppendFormat("inner join {0} t2 on t1.fsrcentryid=t2.fentryid and t2.fisrevit='1' ", sOutTblNameF2);
                }
                else
                {
                    // On a difference, each entry keeps only the outbound rows with its smallest
                    // fisrevit='1' FSID and takes the mapped quantity instead of the outbound one.
                    // Rows mapped with zero quantity are dropped.
                    strSQL.Clear();
                    strSQL.AppendFormat("select t1.FEntryID,t2.FSID,t2.FFormID,t2.FOutBillNo,t2.FSSeq,t1.FBASICUNITQTY ");
                    strSQL.AppendFormat("from {0} t1 ", sOutTblNameF);
                    strSQL.AppendFormat("inner join (");
                    strSQL.AppendFormat("    select distinct a1.fentryid,a1.fsid,a1.fsseq,a1.foutbillno,a1.fformid,a1.fstablename ");
                    strSQL.AppendFormat("    from {0} a1 ", sOutTblNameF2);
                    strSQL.AppendFormat("    inner join ( ");
                    strSQL.AppendFormat("        select fentryid,min(fsid) as fsid from {0} where fisrevit='1' group by fentryid ", sOutTblNameF2);
                    strSQL.AppendFormat("    ) a2 on a1.fentryid=a2.fentryid and a1.fsid=a2.fsid ");
                    strSQL.AppendFormat(") t2 on t1.FSrcEntryID=t2.FEntryID ");
                    strSQL.AppendLine("where t1.FBASICUNITQTY<>0 ");
                }
            }
            // The FEntryID, FSID, FFormID, FOutBillNo, FSSeq and FBASICUNITQTY columns are what
            // GetCostData passes to GetCostDataFromHS.
            return DBUtils.ExecuteDynamicObject(this.Ctx, strSQL.ToString());
        }

        ///插入初始化出库结果表
        private string GetOutStock_CreateFinTempTable()
        {
            // Creates an empty temp table under a fresh name and returns the name. Each row maps a
            // receivable row to a source entry and a base-unit quantity, and every column defaults
            // to 0.
            StringBuilder strSQL = new StringBuilder();
            //①创建临时表
            string sOutTblNameF = CommonFunction.GetTempTableName(this.Ctx);
            strSQL.AppendFormat("create table {0} (", sOutTblNameF);
            strSQL.AppendLine("FEntryID int not null default 0,");
            strSQL.AppendLine("FSrcEntryID int not null default 0,");
            strSQL.AppendLine("FBASICUNITQTY decimal(23,10) not null default 0  ");
            strSQL.AppendLine(" ) ");
            CommonFunction.CreateTempTable(this.Ctx, strSQL.ToString());

            return sOutTblNameF;
        }

        /// 插入已挂钩的出库数据
        private void GetOutStockByHook(string sOutTblNameFin)
        {
            // Inserts one row per link record that leads from this bill's 'AR_receivable' entries
            // to a receivable entry table. A row is kept only when the linked entry's bill has
            // FSetAccountType '2'. The link's FSID becomes FSrcEntryID and its FBASICUNITQTY the
            // quantity. There is no grouping, so an entry linked twice gives two rows.
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendFormat("insert into {0} (FEntryID,FSrcEntryID,FBASICUNITQTY) ", sOutTblNameFin);
            strSQL.AppendFormat("select t2.FENTRYID,t3.FSID as FSrcEntryID,t3.FBASICUNITQTY from T_AR_RECEIVABLE t1 ");
            strSQL.AppendFormat("inner join T_AR_RECEIVABLEENTRY t2 on t1.FID=t2.FID and t1.FID={0} and t2.FSOURCETYPE='{1}' ", this.BillID, "AR_receivable");
            strSQL.AppendFormat("inner join T_AR_RECEIVABLEENTRY_LK t3 on t2.FENTRYID=t3.FENTRYID and t3.FSTABLENAME like 't_AR_receivableEntry%' ");
            strSQL.AppendFormat("inner join T_AR_RECEIVABLEENTRY t4 on t4.FID=t3.FSBillID and t4.FEntryID=t3.FSID ");
            strSQL.AppendFormat("inner join T_AR_RECEIVABLE t5 on t4.FID=t5.FID and t5.FSetAccountType='2' ");
            DBUtils.Execute(this.Ctx, strSQL.ToString());

            return;
        }

        /// 插入已核销记录的出库单（暂不支持匹配按行核销）
        private void GetOutStockByLog(string sOutTblNameFin)
        {
            // Adds log rows of this bill with source form 'AR_receivable' to the given table,
            // choosing one of two ways by the count below. Either way lstSQLs holds a single
            // statement.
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
                //②插入应收单与出库单的关联关系数据到临时表（按核销单据）
                strSQL.Clear();
                // Within each match FID, this bill's rows on a receivable with FSetAccountType '3'
                // are paired with every row of receivables with FSetAccountType '2'. The type-2
                // row becomes FSrcEntryID, and its summed FCUROPENQTY becomes the quantity, summed
                // again per pair. Example: match 7 holds this bill's row 11 and a type-2 row 21
                // with open quantity 4, so (11, 21, 4) is inserted.
                strSQL.AppendFormat("insert into {0} (FEntryID,FSrcEntryID,FBASICUNITQTY) ", sOutTblNameFin);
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
                // Otherwise the log's target entry is the source entry, with FCUROPENQTY summed
                // per pair of receivable row and target entry.
                strSQL.AppendFormat("insert into {0} (FEntryID,FSrcEntryID,FBASICUNITQTY) ", sOutTblNameFin);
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
