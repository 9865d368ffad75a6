/*
 * Computes outbound-stock cost for receivable bill rows (记应付-记出库成本). GetCost first collects
 * business rows for the bills' entry IDs, from the billing match log plus hooked receivable
 * chains. It then loads the outbound-stock entries those rows point to and pairs the two per bill.
 * The pairs go to the base class's whole-bill check, cost lookup and save, in that order. The base
 * class holds the shared state: BillID, BillEntryID, BillInfo and ReturnData, and every exit of
 * GetCost returns ReturnData.
 */
#region

using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.IV;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

#endregion

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    //记应付-记出库成本
    public class GrabByFFin : Grab
    {
        public GrabByFFin(Context ctx, List<long> lstBillID, Dictionary<long, List<DynamicObject>> dctBillInfo)
            : base(ctx, dctBillInfo, 1)
        {
        }
        public override Dictionary<long, Dictionary<long, GetCostResult>> GetCost()
        {
            // Only a BillInfo that exists but is empty exits here; a null BillInfo falls through
            // to the queries.
            if (this.BillInfo != null && this.BillInfo.Count <= 0)
            {
                return this.ReturnData;
            }
            List<CostData> lstOutBill = GetOutStockByFFin();
            // With no paired outbound rows there is nothing to cost, so ReturnData comes back as
            // already filled by the base class.
            if (lstOutBill == null || !lstOutBill.Any())
            {
                return this.ReturnData;
            }
            //部份退 单据上的金额需要多退一分
            GetIsWholeBill(lstOutBill);
            #region 正常出库单
            //获取到含税单价
            List<IVCostParamsObject> lstResultParams = GetCostDataFromHS(lstOutBill);

            //保存成本数据到记应付单成本字段中
            SaveCostData(lstResultParams, lstOutBill, 1);
            #endregion
            // The result is the shared ReturnData dictionary, filled by the base-class steps above
            // rather than by a local value.
            return this.ReturnData;
        }

        /// <summary>
        /// Builds one list of CostData rows across all bills, each row tying a receivable entry to
        /// the outbound entry whose cost it takes.
        /// </summary>
        private List<CostData> GetOutStockByFFin()
        {
            //45371结算、44595开票单据实体行ID集合（按行获取成本）
            List<CostDataBusiness> lstBusBill = GetBusinessBill();
            //获取关联出库单实体行ID集合
            List<long> lstOutBillFEntryID = lstBusBill.Select(p => p.FSrcEntryID).Distinct().ToList();

            //获取出库单数据
            List<CostData> lstOutBill = GetOutStock(lstOutBillFEntryID);
            #region 清理数据，设置一些结果数据 增加类型1，多张业务单引用同张出库单。

            SetMsgType3(lstBusBill, lstOutBill);

            #endregion

            #region 把业务单与出库单合并,以业务单行为单位的数据集（出库、业务确定了对应关系）

            List<CostData> lstResult = new List<CostData>();
            // Groups business rows by bill ID so each bill in BillID can be paired on its own.
            Dictionary<long, List<CostDataBusiness>> dctBusBill = lstBusBill.GroupBy(x => x.FID).ToDictionary(x => x.Key, y => y.ToList());
            // Output order follows BillID; IDs with no business rows add nothing to the result.
            foreach (long ID in this.BillID)
            {
                //取出当前单据的单据体行的总数量
                if (dctBusBill.ContainsKey(ID))
                {
                    List<CostDataBusiness> bus = dctBusBill[ID];
                    // Keeps the outbound rows whose FEntryID is one of this bill's FSrcEntryID
                    // values.
                    List<CostData> outs = lstOutBill.Where(p => bus.Select(q => q.FSrcEntryID).ToList().Contains(p.FEntryID)).ToList();
                    lstResult.AddRange(GetOutStockUnionOutAndBus(bus, outs));//T_AR_RECEIVABLEENTRY 关联 T_SAL_OUTSTOCKENTRY
                }
                else if (this.ReturnData.ContainsKey(ID))
                {
                    #region 将无法计算的单据设置为无法计算
                    // A bill with no business rows cannot be costed: any of its entries still at
                    // message type 0 become 3, and other message types are left as they are.
                    foreach (KeyValuePair<long, GetCostResult> entry in this.ReturnData[ID])
                    {
                        if (entry.Value.MsgType == 0)
                        {
                            entry.Value.MsgType = 3;
                        }
                    }
                    #endregion
                }
            }

            #endregion
            return lstResult;
        }

        /// <summary>
        /// Chooses between two mappings. When IsSumQtyEqual holds, the result is one row per
        /// outbound entry. Otherwise it is one row per business entry. Only rows with FIsRevit set
        /// are returned.
        /// </summary>
        protected override List<CostData> GetOutStockUnionOutAndBus(List<CostDataBusiness> lstBusBill, List<CostData> lstOutBill)
        {
            List<CostData> lstResult = new List<CostData>();
            if (IsSumQtyEqual(lstBusBill, lstOutBill))
            {
                                              
                //附加信息：业务ID 需要替换 出库单ID信息
                Dictionary<long, CostDataBusiness> dctBusBill = lstBusBill.GroupBy(x => x.FSrcEntryID).ToDictionary(x => x.Key, y => y.FirstOrDefault());
                // Outbound-based mapping: business fields come from the first business row that
                // points at the outbound entry, or 0 if none does. The quantity is the outbound
                // quantity negated, e.g. 5 becomes -5. FIsWholeBill compares the outbound and
                // business quantities by absolute value.
                lstResult = lstOutBill.Select(p => new CostData
                {
                    FID = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FID : 0,
                    FEntryID = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FEntryID : 0,
                    FSID = p.FSID,
                    FFormID = p.FFormID,
                    FOutBillId = p.FOutBillId,
                    FOutBillNo = p.FOutBillNo,
                    FSSEQ = p.FSSEQ,
                    FIsRevit = p.FIsRevit,
                    FBASICUNITQTY = p.FBASICUNITQTY * (decimal)-1,
                    //增加结算组织信息 销售没有业务范围 只有库存组织 故在此进行取值
                    SettleOrg = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FSettleOrgID : 0,
                    FSTABLENAME = p.FSTABLENAME,
                    FSrcBillDate = p.FSrcBillDate,
                    FOutBASICUNITQTY = p.FOutBASICUNITQTY,
                    FIsWholeBill = Math.Abs(p.FOutBASICUNITQTY) == Math.Abs(dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].FBASICUNITQTY : (decimal)0),
                    ParentRow0ZF = dctBusBill.ContainsKey(p.FEntryID) ? dctBusBill[p.FEntryID].ParentRow0ZF : p.ParentRow0ZF
                }).ToList();
            }
            else    //出库单以外的单据处理
            {
                // Business-based mapping, keyed by the first outbound row per FEntryID. A business
                // row with no matching outbound entry gets FSID 0, empty strings, 1900-01-01 and
                // FIsRevit false, so the final filter drops it.
                Dictionary<long, CostData> dctOutBill = lstOutBill.GroupBy(x => x.FEntryID).ToDictionary(x => x.Key, y => y.FirstOrDefault());
                //通过关联单据实体行ID获取出库ID 传递委外出库FID&业务FID
                lstResult = lstBusBill.Select(p => new CostData
                {
                    FID = p.FID,
                    FEntryID = p.FEntryID,
                    FSID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0,
                    FFormID = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FFormID : string.Empty,
                    FOutBillId = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillId : 0,
                    FOutBillNo = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBillNo : string.Empty,
                    FSSEQ = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSSEQ : 0,
                    FIsRevit = (dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSID : 0) != 0,
                    FBASICUNITQTY = p.FBASICUNITQTY,
                    //增加结算组织信息 销售没有业务范围 只有库存组织 故在此进行取值
                    SettleOrg = p.FSettleOrgID,
                    FSTABLENAME = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSTABLENAME : string.Empty,
                    FSrcBillDate = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FSrcBillDate : new DateTime(1900, 1, 1),
                    FOutBASICUNITQTY = dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : (decimal)0,
                    FIsWholeBill = Math.Abs(p.FBASICUNITQTY) == Math.Abs(dctOutBill.ContainsKey(p.FSrcEntryID) ? dctOutBill[p.FSrcEntryID].FOutBASICUNITQTY : (decimal)0),
                    ParentRow0ZF = p.ParentRow0ZF
                }).ToList();
            }
            // Rows that are not FIsRevit are dropped in both branches.
            return lstResult.Where(p => p.FIsRevit).ToList();
        }

        /// <summary>
        /// True when each outbound entry is referenced by exactly one receivable entry and
        /// quantities agree in absolute value. Example: outbound entry 100 with quantity -10, and
        /// entry 7 pointing at it with 10, gives true. If entries 7 (4) and 8 (6) both point at
        /// 100, there are two pairs but one group, so the result is false.
        /// </summary>
        private bool IsSumQtyEqual(List<CostDataBusiness> lstBusBill, List<CostData> lstOutBill)
        {
            bool isFlag = true;
            // Distinct pairs of receivable entry and outbound entry.
            List<CostDataBusiness> distinctBusBill = lstBusBill.GroupBy(p => new { p.FEntryID, p.FSrcEntryID })
                .Select(g => new CostDataBusiness { FEntryID = g.Key.FEntryID, FSrcEntryID = g.Key.FSrcEntryID })
                .ToList();
            // Business quantity summed per outbound entry; the summed rows reuse FEntryID to hold
            // the outbound entry ID.
            List<CostDataBusiness> sumDistionctBusBill = lstBusBill.GroupBy(p => new { FEntryID = p.FSrcEntryID })
                .Select(g => new CostDataBusiness
                {
                    FEntryID = g.Key.FEntryID,
                    FBASICUNITQTY = g.Sum(x => x.FBASICUNITQTY)
                })
                .ToList();
            // More pairs than outbound entries means some outbound entry is shared by several
            // receivable entries.
            if (distinctBusBill.Count != sumDistionctBusBill.Count)
            {
                isFlag = false;
                return isFlag;
            }
            // Only FIsRevit outbound rows are checked; if none exist the loop does not run and the
            // result stays true.
            List<CostData> sumRevitOut = lstOutBill.Where(p => p.FIsRevit)
                .GroupBy(p => new { p.FEntryID })
                .Select(g => new CostData { FEntryID = g.Key.FEntryID, FBASICUNITQTY = g.Sum(x => x.FBASICUNITQTY) })
                .ToList();
            foreach (CostData outQty in sumRevitOut)
            {
                // An outbound entry with no business rows sums to 0 here, so it fails the check
                // unless its own quantity is 0.
                decimal busQty = sumDistionctBusBill.Where(p => p.FEntryID == outQty.FEntryID).Sum(x => x.FBASICUNITQTY);
                if (Math.Abs(outQty.FBASICUNITQTY) != Math.Abs(busQty))
                {
                    isFlag = false;
                    break;
                }
            }

            return isFlag;
        }

        /// <summary>
        /// Reads the billing match log for the entries in BillEntryID. FSRCBILLID becomes FID,
        /// fsrcrowid becomes FEntryID and FTARGETENTRYID becomes FSrcEntryID, with FCUROPENQTY
        /// summed per group. Hooked receivable rows are then appended.
        /// </summary>
        private List<CostDataBusiness> GetBusinessBill()
        {
            List<CostDataBusiness> lstBusBill = new List<CostDataBusiness>();
            if (this.BillEntryID != null && this.BillEntryID.Count > 0)
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.AppendFormat("select t1.FSRCBILLID as FID,t1.fsrcrowid as FEntryID,t1.fsettleorgId,t1.FTARGETENTRYID as FSrcEntryID,sum(t1.FCUROPENQTY) as FBASICUNITQTY ");
                strSQL.AppendFormat("from T_AR_BILLINGMATCHLOGENTRY t1 ");
                // The entry IDs are sent as one table parameter and split on the server; the
                // cardinality hint is given the list size.
                strSQL.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t1.fsrcrowid=tid.FID ", this.BillEntryID.Count);
                // Only log rows whose source form is AR_receivable are read.
                strSQL.AppendFormat("where t1.FSOURCEFROMID='{0}' ", "AR_receivable");
                strSQL.AppendFormat("group by t1.FSRCBILLID,t1.fsrcrowid,t1.fsettleorgId,t1.FTARGETENTRYID ");
                List<SqlParam> lstSqlParam = new List<SqlParam>();
                lstSqlParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, this.BillEntryID.ToArray()));
                DynamicObjectCollection dyc = DBUtils.ExecuteDynamicObject(this.Ctx, strSQL.ToString(), null, null, System.Data.CommandType.Text, lstSqlParam.ToArray());
                if (dyc != null && dyc.Count > 0)
                {
                    #region 添加初始化出库单BeginBalance的判断
                    //初始化单据在记应付里存储的是下游单据ID
                    List<long> lstEntryId = dyc.Select(p => Convert.ToInt64(p["FSrcEntryID"])).Distinct().ToList();
                    // Target entries found in this list are treated as linked to initial outbound
                    // stock when their quantity is zero.
                    List<long> lstThEntryId = GetIniTHEntryIds(lstEntryId);
                    #endregion
                    foreach (DynamicObject dynamicObject in dyc)
                    {
                        CostDataBusiness costDataBusiness = new CostDataBusiness();
                        costDataBusiness.FID = Convert.ToInt64(dynamicObject["FID"]);
                        costDataBusiness.FEntryID = Convert.ToInt64(dynamicObject["FENTRYID"]);
                        costDataBusiness.FSrcEntryID = Convert.ToInt64(dynamicObject["FSrcEntryID"]);
                        costDataBusiness.FBASICUNITQTY = Convert.ToDecimal(dynamicObject["FBASICUNITQTY"]);
                        costDataBusiness.FSettleOrgID = Convert.ToInt64(dynamicObject["fsettleorgId"]);
                        // Zero-quantity rows are flagged: 1 when the target entry is in the
                        // initial-stock list, otherwise -1. Nonzero rows keep the default
                        // ParentRow0ZF.
                        if (costDataBusiness.FBASICUNITQTY == 0)//记录0数量的是否是期初对应
                        {
                            if (lstThEntryId.Contains(costDataBusiness.FSrcEntryID))
                            {
                                costDataBusiness.ParentRow0ZF = 1;
                            }
                            else
                            {
                                costDataBusiness.ParentRow0ZF = -1;
                            }
                        }
                        lstBusBill.Add(costDataBusiness);
                    }
                }
                //对销售挂钩单据的支持
                lstBusBill.AddRange(GetBusinessBillByHook(lstBusBill.Select(p => p.FEntryID).Distinct().ToList()));
            }
            // Hook rows come after the match-log rows and are passed the match-log FEntryIDs, so a
            // receivable entry already found in the log is not added twice.
            return lstBusBill;
        }

        /// <summary>
        /// Follows a receivable link chain from each selected entry. It goes to an upstream
        /// receivable entry whose header has FSetAccountType '3' and FREDBLUE '0', and then from
        /// there to a further receivable entry whose header has FSETACCOUNTTYPE '2'. That last
        /// entry's ID becomes FSrcEntryID.
        /// </summary>
        private List<CostDataBusiness> GetBusinessBillByHook(List<long> lstEntryId)
        {
            List<CostDataBusiness> lstBusBill = new List<CostDataBusiness>();
            if (BillEntryID != null && BillEntryID.Count > 0)
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.AppendFormat("select t7.FSOURCETYPE,t2.FID,t2.FENTRYID,t6.FSID as FSrcEntryID,t3.FBASICUNITQTY,t1.FSETTLEORGID from T_AR_RECEIVABLE t1 ");
                // Starting entries must have source type AR_receivable and be in BillEntryID.
                strSQL.AppendFormat("inner join T_AR_RECEIVABLEENTRY t2 on t1.FID=t2.FID and t2.FSOURCETYPE='{0}' ", "AR_receivable");
                strSQL.AppendFormat("inner join (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid on t2.FEntryID=tid.FID ", this.BillEntryID.Count);
                //退货方向
                strSQL.AppendFormat("inner join T_AR_RECEIVABLEENTRY_LK t3 on t2.FENTRYID=t3.FENTRYID and t3.FSTABLENAME like 't_AR_receivableEntry%' ");
                // Both link steps accept only source tables whose name starts with
                // t_AR_receivableEntry.
                strSQL.AppendFormat("inner join T_AR_RECEIVABLEENTRY t4 on t4.FID=t3.FSBillID and t4.FEntryID=t3.FSID ");
                strSQL.AppendFormat("inner join T_AR_RECEIVABLE t5 on t4.FID=t5.FID and t5.FSetAccountType='3' and t5.FREDBLUE='0' ");
                strSQL.AppendFormat("inner join T_AR_RECEIVABLEENTRY_LK t6 on t4.FENTRYID=t6.FENTRYID and t6.FSTABLENAME like 't_AR_receivableEntry%' ");
                //出库类型 销售出库
                strSQL.AppendFormat("inner join T_AR_RECEIVABLEENTRY t7 on t6.FSBILLID=t7.FID and t6.FSID=t7.FENTRYID ");
                // FSOURCETYPE is read from this last entry and drives the zero-quantity flag
                // below.
                strSQL.AppendFormat("inner join T_AR_RECEIVABLE t8 on t7.FID=t8.FID and t8.FSETACCOUNTTYPE='2' ");
                List<SqlParam> lstSqlParam = new List<SqlParam>();
                lstSqlParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, this.BillEntryID.ToArray()));
                DynamicObjectCollection dyc = DBUtils.ExecuteDynamicObject(this.Ctx, strSQL.ToString(), null, null, System.Data.CommandType.Text, lstSqlParam.ToArray());
                if (dyc != null && dyc.Count > 0)
                {
                    #region 添加初始化的判断

                    //初始化出库单需要从上游销售订单取数
                    List<long> lstIniEntryId = dyc.Where(p => Convert.ToString(p["FSOURCETYPE"]) == "SAL_INITOUTSTOCK").Select(p => Convert.ToInt64(p["FSrcEntryID"])).Distinct().ToList();
                    // Only chain ends whose source type is SAL_INITOUTSTOCK are checked against
                    // initial-stock entries.
                    List<long> lstThEntryId = GetIniTHEntryIds(lstIniEntryId);

                    #endregion
                    foreach (DynamicObject dynamicObject in dyc)
                    {
                        CostDataBusiness costDataBusiness = new CostDataBusiness();

                        costDataBusiness.FEntryID = Convert.ToInt64(dynamicObject["FENTRYID"]);
                        // Receivable entries already returned by the match-log query are skipped.
                        // Rows within this result are not deduplicated against each other.
                        if (!lstEntryId.Contains(costDataBusiness.FEntryID))//去重
                        {
                            costDataBusiness.FID = Convert.ToInt64(dynamicObject["FID"]);
                            costDataBusiness.FSrcEntryID = Convert.ToInt64(dynamicObject["FSrcEntryID"]);
                            costDataBusiness.FBASICUNITQTY = Convert.ToDecimal(dynamicObject["FBASICUNITQTY"]);
                            costDataBusiness.FSettleOrgID = Convert.ToInt64(dynamicObject["fsettleorgId"]);
                            if (costDataBusiness.FBASICUNITQTY == 0)
                            {
                                // For zero quantities, an initial-stock link gives 1. Otherwise a
                                // SAL_RETURNSTOCK source gives 1 and any other source gives -1.
                                if (lstThEntryId.Contains(costDataBusiness.FSrcEntryID))
                                {
                                    costDataBusiness.ParentRow0ZF = 1;
                                }
                                else
                                {
                                    //非初始化出库单的退货数量为0的数据，判断下游单据是否为销售退货单，若是需要退回对应明细的成本，若不是需要补成本
                                    costDataBusiness.ParentRow0ZF = Convert.ToString(dynamicObject["FSOURCETYPE"]) == "SAL_RETURNSTOCK" ? 1 : -1;
                                }
                            }
                            lstBusBill.Add(costDataBusiness);
                        }
                    }
                }
            }
            return lstBusBill;
        }
    }
}
