/*
 * Rewrites the reservation link rows produced when one bill is pushed down to another, so that
 * each row points at the bill that should own the reservation and carries the right inventory
 * record. ChangeSrcBillInfo and ChangeSrcBillInfoByOutStock sort the rows into buckets by their
 * source and target form pair. Each bucket goes to a helper that replaces row.SrcBillInfo in place
 * with the production order behind an operation plan, the purchase order linked to a sales order
 * entry, the sales order behind a direct transfer entry, or the target bill itself.
 * RemoveZeroRowAndDistinct and DistinctAndSumQty drop zero-quantity rows and merge duplicate rows
 * into a new ConvertRows list. ChangeRoToTransInStockInvInfo copies an inventory ID from the
 * current operation's inventory update records onto the matching rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// 预留关联关系维护服务
    /// </summary>
    public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
    {
        /// <summary>
        /// 转入调拨单更新实际入库数时，需要携带库存主键
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convertRows"></param>
        /// <param name="option"></param>
        private void ChangeRoToTransInStockInvInfo(Context ctx, List<ConvertRowInfo> convertRows, OperateOption option)
        {
            // Nothing to match when there are no rows, so the method exits before reading the
            // option or querying the database.
            if (ListUtils.IsEmpty(convertRows)) return;
            string operationId = "";
            // The operation ID chooses which inventory update records are read, so rows are only
            // matched against records from the current operation.
            option.TryGetVariableValue<string>("OperationId", out operationId);
            var dataService = new ReserveDataService(ctx);
            DynamicObjectCollection updateInfo = dataService.GetInventoryUpdateInfo(operationId);//获取更新库存信息
            if (ListUtils.IsEmpty(updateInfo))
            {
                return;
            }
            foreach (var convertRow in convertRows)
            {
                // The row's target entry is turned into a key that is compared with each record's
                // source entry. For example, target PRD_INSTOCK, 100, 200 gives
                // "PRD_INSTOCK_100_200", and only a record whose FSOURFORMID, FSOURBILLID and
                // FSOURENTRYID are the same values matches.
                string srcKey = $"{convertRow.TargetBillInfo.FormID}_{convertRow.TargetBillInfo.InterID}_{convertRow.TargetBillInfo.EntryID}";//是否存在对应的库存信息
                foreach (DynamicObject sourceInventory in updateInfo)
                {
                    OriBillInfo targetOriBillInfo = new OriBillInfo(sourceInventory["FSOURFORMID"].ToString(), sourceInventory["FSOURBILLID"].ToString(), Convert.ToString(sourceInventory["FSOURENTRYID"]));
                    string targetKey = $"{targetOriBillInfo.FormID}_{targetOriBillInfo.InterID}_{targetOriBillInfo.EntryID}";
                    if (targetKey.Equals(srcKey))
                    {
                        // Only a matching record with a negative FUPDATEBASEQTY supplies the
                        // inventory ID; records with zero or positive values are passed over.
                        decimal optype = Convert.ToDecimal(sourceInventory["FUPDATEBASEQTY"]);
                        if (optype < 0)
                        {
                            // The ID is written onto the row's existing InventoryInfo object. The
                            // break keeps the first qualifying record, so later records for the
                            // same entry are ignored.
                            convertRow.InventoryInfo.InterID = Convert.ToString(sourceInventory["FINVENTORYID"]);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 去掉数量为0的行
        /// </summary>
        /// <param name="businessFlowReserveArgs"></param>
        private void RemoveZeroRowAndDistinct(BusinessFlowReserveArgs businessFlowReserveArgs)
        {
            // Zero-quantity rows are gathered first and removed afterwards, because removing items
            // from a List while a foreach runs over it throws InvalidOperationException.
            List<BusinessFlowConvertInfo> tobeRemove = new List<BusinessFlowConvertInfo>();
            foreach (var convertRow in businessFlowReserveArgs.ConvertRows)
            {
                if (convertRow.BaseConvertQty == 0)
                {
                    tobeRemove.Add(convertRow);
                }
            }
            if (!ListUtils.IsEmpty(tobeRemove))
            {
                foreach (var item in tobeRemove)
                {
                    businessFlowReserveArgs.ConvertRows.Remove(item);
                }
            }

            // With fewer than two rows left there is nothing to merge, and the list object is kept
            // as it is.
            if (businessFlowReserveArgs.ConvertRows.Count < 2)
            {
                return;
            }

            // The grouping key joins the primary keys of the source, target and inventory with
            // "||" and adds the quantity. Because the quantity is part of the key, only rows with
            // the same quantity are merged; rows of 5 and 3 for the same bills stay separate.
            var distinctRows = businessFlowReserveArgs.ConvertRows.GroupBy(d => d.SrcBillInfo.GetPkKey() + "||" + d.TargetBillInfo.GetPkKey() + "||" + d.InventoryInfo.GetPkKey() + "||" + d.BaseConvertQty.ToString());

            List<BusinessFlowConvertInfo> newRows = new List<BusinessFlowConvertInfo>();
            foreach (var item in distinctRows)
            {
                // The first row of each group is kept and changed in place, and the other rows are
                // dropped. For example, two rows with BaseConvertQty 5 and SecInvQty 1 become one
                // row with 10 and 2.
                var info = item.FirstOrDefault();
                if (item.Count() > 1)
                {
                    info.BaseConvertQty = item.Sum(p => p.BaseConvertQty);
                    info.SecInvQty = item.Sum(p => p.SecInvQty);
                }
                newRows.Add(info);
            }
            // The list is replaced, not edited, so any reference to the old ConvertRows list still
            // holds the rows from before the merge.
            businessFlowReserveArgs.ConvertRows = newRows;
        }
        /// <summary>
        /// Does the same merge as the second half of RemoveZeroRowAndDistinct but keeps
        /// zero-quantity rows, which are merged the same way, by summing their quantities.
        /// </summary>
        private void DistinctAndSumQty(BusinessFlowReserveArgs businessFlowReserveArgs)
        {
            if (businessFlowReserveArgs.ConvertRows.Count < 2)
            {
                return;
            }

            var distinctRows = businessFlowReserveArgs.ConvertRows.GroupBy(d => d.SrcBillInfo.GetPkKey() + "||" + d.TargetBillInfo.GetPkKey() + "||" + d.InventoryInfo.GetPkKey() + "||" + d.BaseConvertQty.ToString());

            List<BusinessFlowConvertInfo> newRows = new List<BusinessFlowConvertInfo>();
            foreach (var item in distinctRows)
            {
                var info = item.FirstOrDefault();
                if (item.Count() > 1)
                {
                    info.BaseConvertQty = item.Sum(p => p.BaseConvertQty);
                    info.SecInvQty = item.Sum(p => p.SecInvQty);
                }
                newRows.Add(info);
            }
            businessFlowReserveArgs.ConvertRows = newRows;
        }
        /// <summary>
        /// 根据上下游单据类型，将关联关系转换到对应的单据上
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convertRowInfo"></param>
        /// <param name="option"></param>
        private void ChangeSrcBillInfo(Context ctx, List<BusinessFlowConvertInfo> convertRowInfo, OperateOption option)
        {
            var changeToOpRows = new List<BusinessFlowConvertInfo>();
            var changePoInStockRows = new List<BusinessFlowConvertInfo>();
            var changTransferRows = new List<BusinessFlowConvertInfo>();
            var changeSrcBillToSelfRows = new List<BusinessFlowConvertInfo>();
            // Each row goes into at most one bucket, the first branch that matches. The
            // PRD_INSTOCK / SFC_OperationPlanning check is case-sensitive, while the other checks
            // ignore case.
            foreach (var row in convertRowInfo)
            {
                // A direct transfer row is bucketed only when it goes to a sales outbound or
                // another direct transfer and has an inventory form ID; rows with a blank
                // inventory form are left as they are.
                if (row.TargetBillInfo.FormID == "PRD_INSTOCK" && row.SrcBillInfo.FormID == "SFC_OperationPlanning")
                {
                    changeToOpRows.Add(row);
                }
                else if (row.SrcBillInfo.FormID.EqualsIgnoreCase("STK_TransferDirect") &&
                    (row.TargetBillInfo.FormID.EqualsIgnoreCase("SAL_OUTSTOCK") || row.TargetBillInfo.FormID.EqualsIgnoreCase("STK_TransferDirect"))
                    && !string.IsNullOrWhiteSpace(row.InventoryInfo.FormID))
                {
                    changTransferRows.Add(row);
                }
                else if (row.TargetBillInfo.FormID.EqualsIgnoreCase("STK_TRANSFERIN") && row.SrcBillInfo.FormID.EqualsIgnoreCase("STK_TRANSFEROUT"))
                {
                    // A transfer-in row from a transfer-out is redirected to itself only when its
                    // entry has a parent DynamicObject whose VESTONWAY value is not "A". Rows
                    // without such a parent are left unchanged.
                    var selfInfo = row.TargetEntryRowData.Parent as DynamicObject;
                    if (selfInfo != null && !selfInfo.GetDynamicValue<string>("VESTONWAY", null).EqualsIgnoreCase("A") )
                    {
                        changeSrcBillToSelfRows.Add(row);
                    }
                }
                else if (row.TargetBillInfo.FormID.EqualsIgnoreCase("STK_InStock") && row.SrcBillInfo.FormID.EqualsIgnoreCase("SAL_SaleOrder")
                    && row.TargetEntryRowData != null && row.TargetEntryRowData.GetDynamicValue<string>("SRCBILLTYPEID", null).EqualsIgnoreCase("SAL_OUTSTOCK"))
                {
                    // Only receipts from a sales order whose entry SRCBILLTYPEID is SAL_OUTSTOCK
                    // get here. A receipt without entry data is skipped by the null check.
                    changePoInStockRows.Add(row);
                }
            }
            // The buckets never share a row and each helper changes only the rows it is given, so
            // the order of these four calls does not change the result.
            if (!changeToOpRows.IsEmpty())
            {
                //工序计划的关联关系转换到生产订单上
                ChangeOpSrcBillInfo(ctx, changeToOpRows);
            }
            if (!changePoInStockRows.IsEmpty())
            {
                //销售订单的关联关系转换到采购订单上
                ChangePoInStockSrcBillInfo(ctx, changePoInStockRows);
            }
            if (!changTransferRows.IsEmpty())
            {
                //直接调拨单的关联关系转换到销售订单上
                ChangeTransBillInfo(ctx, changTransferRows);
            }
            if (!changeSrcBillToSelfRows.IsEmpty())
            {
                //下推转入调拨单反写调出库存分配信息-计划转实时
                ChangeSrcBillInfoToSelf(ctx, changeSrcBillToSelfRows);
            }
        }

        /// <summary>
        /// 出库申请单、调拨申请单下推时，关联关系转换到目标单据自身上
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convertRowInfo"></param>
        /// <param name="option"></param>
        private void ChangeSrcBillInfoByOutStock(Context ctx, List<BusinessFlowConvertInfo> convertRowInfo, OperateOption option)
        {
            // The three form pairs all lead to the same step: the row's source becomes the target
            // bill itself. Other rows are not touched.
            var changeSrcBillToSelfRows = new List<BusinessFlowConvertInfo>();
            foreach (var row in convertRowInfo)
            {
                if (row.TargetBillInfo.FormID.EqualsIgnoreCase("STK_MisDelivery") && row.SrcBillInfo.FormID.EqualsIgnoreCase("STK_OutStockApply"))
                {
                    changeSrcBillToSelfRows.Add(row);
                }
                else if (row.TargetBillInfo.FormID.EqualsIgnoreCase("STK_TRANSFEROUT") && row.SrcBillInfo.FormID.EqualsIgnoreCase("STK_TRANSFERAPPLY"))
                {
                    changeSrcBillToSelfRows.Add(row);
                }
                else if (row.TargetBillInfo.FormID.EqualsIgnoreCase("STK_TransferDirect") && row.SrcBillInfo.FormID.EqualsIgnoreCase("STK_TRANSFERAPPLY"))
                {
                    changeSrcBillToSelfRows.Add(row);
                }
            }
            if (!changeSrcBillToSelfRows.IsEmpty())
            {
                //关联关系转换到目标单据自身上
                ChangeSrcBillInfoToSelf(ctx, changeSrcBillToSelfRows);
            }
        }

        /// <summary>
        /// 工序计划下推生产入库单，工序计划的关联关系转换到对应的生产订单上
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convertRowInfo"></param>
        private void ChangeOpSrcBillInfo(Context ctx, IEnumerable<BusinessFlowConvertInfo> convertRowInfo)
        {
            // Holds the distinct source InterID values, which the query compares with the
            // operation plan header FID.
            string[] convertOpEntryIds = convertRowInfo.Select(p => p.SrcBillInfo.InterID).Distinct().ToArray();
            if (convertOpEntryIds.Length == 0)
            {
                return;
            }
            Dictionary<string, string> convertToOpInfoDic = new Dictionary<string, string>();
            Dictionary<string, string> convertToOpEntryIds = new Dictionary<string, string>();
            Dictionary<string, string> convertToOpNo = new Dictionary<string, string>();
            // Turns the @OPBillIds integer table parameter into a set that can be joined, with a
            // column FID, so any number of IDs can go in one query.
            string sqlCardinality = StringUtils.GetSqlWithCardinality(convertOpEntryIds.Length, "@OPBillIds", 1, true);
            string sqlText = string.Format("SELECT B.FID, B.FMOID, B.FMOENTRYID, B.FMONUMBER FROM T_SFC_OPERPLANNING B JOIN {0} V ON V.FID = B.FID", sqlCardinality);
            List<SqlParam> sqlParams = new List<SqlParam> {
                    new SqlParam("@OPBillIds", KDDbType.udt_inttable, convertOpEntryIds)
                   };
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sqlText, sqlParams))
            {
                while (dataReader.Read())
                {
                    object opBillId = dataReader.GetValue(0);
                    if (!ObjectUtils.IsNullOrEmpty(opBillId))
                    {
                        // The three dictionaries share the plan FID as their key. Dictionary.Add
                        // throws ArgumentException if the query returns the same FID twice.
                        convertToOpInfoDic.Add(opBillId.ToString(), dataReader.GetValue(1).ToString());
                        convertToOpEntryIds.Add(opBillId.ToString(), dataReader.GetValue(2).ToString());
                        convertToOpNo.Add(opBillId.ToString(), dataReader.GetValue(3).ToString());
                    }
                }
            }
            string srcInterId = string.Empty;
            string srcEntryId = string.Empty;
            string srcBillNo = string.Empty;
            foreach (var row in convertRowInfo)
            {
                // The form pair is checked again, and all three lookups must succeed. A row whose
                // plan is not found in the table keeps its old source.
                if (row.TargetBillInfo.FormID == "PRD_INSTOCK" && row.SrcBillInfo.FormID == "SFC_OperationPlanning" &&
                    convertToOpInfoDic.TryGetValue(row.SrcBillInfo.InterID, out srcInterId) &&
                    convertToOpEntryIds.TryGetValue(row.SrcBillInfo.InterID, out srcEntryId) &&
                    convertToOpNo.TryGetValue(row.SrcBillInfo.InterID, out srcBillNo))
                {
                    // The new source is the production order entry: the plan's FMOID becomes the
                    // InterID, FMOENTRYID the EntryID and FMONUMBER the bill number, under the
                    // entry key FTreeEntity.
                    var oriBillTobe = new OriBillInfo("PRD_MO", srcInterId, srcEntryId, "FTreeEntity")
                    {
                        BillNo = srcBillNo
                    };
                    row.SrcBillInfo = oriBillTobe;
                }
            }
        }

        /// <summary>
        /// 源单为销售出库单的入库单，销售订单的关联关系转换到采购订单上
        /// 因为采购订单关系链存在多种情况，不适合使用原先的BOSORM抽象方式获取上游单据的分录ID以及所属父票据的ID。
        /// 会导致Sonar告警率过高（按每种情况都需编写对应逻辑的方式处理）。
        /// 因此这里直接用SQL获取采购订单ID以及分录ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convertRowInfo"></param>
        private void ChangePoInStockSrcBillInfo(Context ctx, IEnumerable<BusinessFlowConvertInfo> convertRowInfo)
        {
            if (ListUtils.IsEmpty(convertRowInfo))
            {
                return;
            }

            // The sales order entry IDs from the rows are looked up in t_sal_orderentry_lk. Only
            // link rows whose FSTABLENAME is t_PUR_POOrderEntry are kept, and their FSBILLID and
            // FSID become the purchase order InterID and EntryID.
            string[] srcEntryIds = convertRowInfo.Select(p => p.SrcBillInfo.EntryID).Distinct().ToArray();
            string sqlCardinality = StringUtils.GetSqlWithCardinality(srcEntryIds.Length, "@FID", 1, true);

            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine(" select A.FENTRYID,A.fsbillid,A.fsid from t_sal_orderentry_lk  A   ");
            sqlText.AppendFormat(" INNER JOIN {0} C ON A.FENTRYID = C.FID  AND A.FSTABLENAME='t_PUR_POOrderEntry'  ", sqlCardinality);
            List<SqlParam> sqlParams = new List<SqlParam> {
                    new SqlParam("@FID", KDDbType.udt_inttable, srcEntryIds)
                };

            var dic = new Dictionary<string, OriBillInfo>();
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sqlText.ToString(), sqlParams))
            {
                while (dataReader.Read())
                {
                    var srcEntryId = dataReader[0].ToString();
                    // The indexer overwrites, so if an entry has several purchase order links, the
                    // last row read decides the new source.
                    dic[srcEntryId] = new OriBillInfo("PUR_PurchaseOrder", dataReader[1].ToString(), dataReader[2].ToString());
                }
            }
            //当查不到分录ID视为正常情况，直接返回
            if (ListUtils.IsEmpty(dic))
            {
                // If no link is found, every row keeps its sales order source.
                return;
            }

            foreach (var row in convertRowInfo)
            {
                if (dic.Keys.Contains(row.SrcBillInfo.EntryID))
                {
                    //替换掉原先上游单据
                    var tmpSrcBillInfo = dic[row.SrcBillInfo.EntryID];
                    // Each row gets its own new OriBillInfo copied from the dictionary value, so
                    // rows that share a source entry do not share one object.
                    var oriBillTobe = new OriBillInfo(
                        tmpSrcBillInfo.FormID,
                        tmpSrcBillInfo.InterID,
                        tmpSrcBillInfo.EntryID,
                        tmpSrcBillInfo.Entrykey
                    )
                    {
                        BillNo = tmpSrcBillInfo.BillNo
                    };
                    row.SrcBillInfo = oriBillTobe;
                }
            }
        }

        /// <summary>
        /// 修改转换行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convertRowInfo"></param>
        private void ChangeTransBillInfo(Context ctx, IEnumerable<BusinessFlowConvertInfo> convertRowInfo)
        {
            if (ListUtils.IsEmpty(convertRowInfo))
            {
                return;
            }
            // The direct transfer entry IDs are looked up in T_STK_STKTRANSFERINENTRY_R and joined
            // to the sales order entry through FSOENTRYID. Only rows whose FORDERTYPE is
            // SAL_SaleOrder are kept, which gives the sales order FID and entry ID.
            string[] srcEntryIds = convertRowInfo.Select(p => p.SrcBillInfo.EntryID).Distinct().ToArray();
            string sqlCardinality = StringUtils.GetSqlWithCardinality(srcEntryIds.Length, "@FID", 1, true);

            StringBuilder sqlText = new StringBuilder();
            sqlText.AppendLine(" select A.FENTRYID,B.FID,A.FSOENTRYID from T_STK_STKTRANSFERINENTRY_R  A INNER JOIN  T_SAL_ORDERENTRY B ON  A.FSOENTRYID=B.FENTRYID AND A.FORDERTYPE='SAL_SaleOrder' ");
            sqlText.AppendFormat(" JOIN {0} C ON A.FENTRYID = C.FID", sqlCardinality);
            List<SqlParam> sqlParams = new List<SqlParam> {
                    new SqlParam("@FID", KDDbType.udt_inttable, srcEntryIds)
                };

            var dic = new Dictionary<string, OriBillInfo>();
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sqlText.ToString(), sqlParams))
            {
                while (dataReader.Read())
                {
                    var srcEntryId = dataReader[0].ToString();
                    // The indexer overwrites, so if an entry has several rows, the last one read
                    // decides the new source.
                    dic[srcEntryId] = new OriBillInfo("SAL_SaleOrder", dataReader[1].ToString(), dataReader[2].ToString());
                }
            }
            //当查不到分录ID视为正常情况，直接返回
            if (ListUtils.IsEmpty(dic))
            {
                return;
            }

            foreach (var row in convertRowInfo)
            {
                if (dic.Keys.Contains(row.SrcBillInfo.EntryID))
                {
                    //替换掉原先上游单据
                    var tmpSrcBillInfo = dic[row.SrcBillInfo.EntryID];
                    // A new object is built for each row from the dictionary value, so a row can
                    // be changed later without affecting the others.
                    var oriBillTobe = new OriBillInfo(
                        tmpSrcBillInfo.FormID,
                        tmpSrcBillInfo.InterID,
                        tmpSrcBillInfo.EntryID,
                        tmpSrcBillInfo.Entrykey
                    )
                    {
                        BillNo = tmpSrcBillInfo.BillNo
                    };
                    row.SrcBillInfo = oriBillTobe;
                }
            }
        }

        /// <summary>
        /// 转入调拨单反写调出库存分配信息-计划转实时
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convertRowInfo"></param>
        private void ChangeSrcBillInfoToSelf(Context ctx, IEnumerable<BusinessFlowConvertInfo> convertRowInfo)
        {
            if (ListUtils.IsEmpty(convertRowInfo))
            {
                return;
            }
            foreach (var row in convertRowInfo)
            {
                // The source becomes a copy of the row's own target bill, with form, InterID,
                // EntryID, entry key and bill number taken from TargetBillInfo. The link then
                // points from the target back to itself, not to the upstream bill.
                var oriBillTobe = new OriBillInfo(
                    row.TargetBillInfo.FormID,
                    row.TargetBillInfo.InterID,
                    row.TargetBillInfo.EntryID,
                    row.TargetBillInfo.Entrykey
                )
                {
                    BillNo = row.TargetBillInfo.BillNo
                };
                row.SrcBillInfo = oriBillTobe;
            }
        }
    }
}
