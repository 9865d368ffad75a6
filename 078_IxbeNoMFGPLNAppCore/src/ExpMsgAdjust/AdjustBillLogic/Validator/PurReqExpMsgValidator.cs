/*
 * Checks, before an exception-message adjustment is applied to purchase requisition rows, that
 * each selected adjustment entry still agrees with the current requisition row it came from.
 * BillDataValidator finds the requisition header in the inherited DicBillData by BillId and the
 * row in the dictionary from GetAllBillEntryRowDic by BillEId. It then runs three checks in a
 * fixed order: material, BOM and tracking number; base quantity and arrival date; then row and
 * header status, including the split and merge cancel flags. An entry that fails a check is
 * recorded as one error on the adjustment bill and added to the returned list, and the later
 * checks are skipped for it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic.Validator
{
    /// <summary>
    /// 采购申请例外信息处理校验器
    /// </summary>
    public class PurReqExpMsgValidator : AbstractExpMsgValidator
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="ctx">执行上下文</param>
        /// <param name="formId">业务单标识</param>
        /// <param name="entrykey">表体标识</param>
        public PurReqExpMsgValidator(Context ctx, string formId, string entrykey, OperateOption option) : base(ctx, formId, entrykey, option)
        {
        }
        /// <summary>
        /// 单据内容验证
        /// </summary>
        /// <param name="adjustBill">例外信息调整单</param>
        /// <param name="lstAdjustEntry">本次参与调整的分录</param>
        /// <param name="result">操作结果</param>
        /// <returns>验证未通过分录</returns>
        public override List<DynamicObject> BillDataValidator(DynamicObject adjustBill, List<DynamicObject> lstAdjustEntry, IOperationResult result)
        {

            // Despite its name, this list holds the entries that failed; an empty result means
            // every entry passed.
            List<DynamicObject> passEntry = new List<DynamicObject>();
            // With no entries, the lookups below are skipped and an empty failure list is
            // returned.
            if (lstAdjustEntry.IsEmpty())
            {
                return passEntry;
            }
            // 单据所有分录数据
            Dictionary<string, DynamicObject> allBillEntryRowDic = GetAllBillEntryRowDic();
            // 校验
            string pkId = adjustBill["Id"].ToString();
            // The adjustment bill's entry collection is used only to find each checked entry's row
            // index for its error record.
            DynamicObjectCollection adjustEntry = adjustBill["Entity"] as DynamicObjectCollection;
            foreach (var item in lstAdjustEntry)
            { // 根据调整分录的单据id找到对应单据数据
                string billId = item.GetDynamicValue<string>("BillId", null);
                // The indexer throws KeyNotFoundException when BillId is absent, so every entry's
                // requisition header must already be in DicBillData.
                DynamicObject billData = DicBillData[billId];
                // 根据分录Id定位分录数据
                string billEntryId = item.GetDynamicValue<string>("BillEId", null);
                // BillEId must likewise be a key of the row dictionary, or the indexer throws.
                DynamicObject billRowData = allBillEntryRowDic[billEntryId];
                // 数据校验 物料、bom、计划跟踪号
                if (!CheckFlexMatch(item, billRowData))
                {
                    // Because of the else-if chain, only the first failing check is reported,
                    // giving at most one error per entry.
                    passEntry.Add(item);
                    //插入错误提示
                    string msg = string.Format("单据编号为[{0}],序号为[{1}]的单据分录的物料，BOM或计划跟踪号己发生变更!",
                             item.GetDynamicValue<string>("BillNo", null), item.GetDynamicValue<string>("BillSeq", null));
                    // The row index is passed twice; IndexOf gives -1 when the entry is not in the
                    // bill's Entity collection.
                    ValidationErrorInfo errorInfo = new ValidationErrorInfo("", pkId, adjustEntry.IndexOf(item), adjustEntry.IndexOf(item), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.Error);
                    result.ValidationErrors.Add(errorInfo);
                }
                else if (!IsQtyAndDateMatch(item, billRowData))
                {
                    passEntry.Add(item);
                    //插入错误提示
                    string msg = string.Format("单据编号为[{0}],序号为[{1}]的单据的数量或计划完工日期己发生变更!",
                             item.GetDynamicValue<string>("BillNo", null), item.GetDynamicValue<string>("BillSeq", null));
                    ValidationErrorInfo errorInfo = new ValidationErrorInfo("", pkId, adjustEntry.IndexOf(item), adjustEntry.IndexOf(item), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.Error);
                    result.ValidationErrors.Add(errorInfo);
                }
                else if (!IsStatusMatch(item, billRowData, billData))
                {
                    passEntry.Add(item);
                    //插入错误提示
                    string msg = string.Format("单据编号为[{0}],序号为[{1}]的单据需符合业务关闭=否、业务终止=否、整单关闭=否、计划确认=是、合并关闭=否、拆分关闭=否!",
                             item.GetDynamicValue<string>("BillNo", null), item.GetDynamicValue<string>("BillSeq", null));
                    ValidationErrorInfo errorInfo = new ValidationErrorInfo("", pkId, adjustEntry.IndexOf(item), adjustEntry.IndexOf(item), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.Error);
                    result.ValidationErrors.Add(errorInfo);
                }
            }
            return passEntry;
        }
        /// <summary>
        /// 校验弹性域字段
        /// </summary>
        /// <param name="adjRowData">单据行数据</param>
        /// <param name="billRowData">单据数据</param>
        /// <returns></returns>
        private bool CheckFlexMatch(DynamicObject adjRowData, DynamicObject billRowData)
        {
            // All three fields are compared without an early return, and any mismatch makes the
            // result false.
            bool isMatch = true;
            //采购申请分录关键数据：物料版本 bom版本 和计划跟踪号
            long materialId = adjRowData.GetDynamicValue<long>("MaterialId_Id", 0);
            if (!materialId.Equals(billRowData.GetDynamicValue<long>("MaterialId_Id", 0)))
            {
                isMatch = false;
            }
            // The entry's BomId_Id is compared with the row's BOMNoId_Id; a missing id reads as 0
            // on either side, so two missing BOMs match.
            if (!adjRowData.GetDynamicValue<long>("BomId_Id", 0).Equals(
                            billRowData.GetDynamicValue<long>("BOMNoId_Id", 0)))
            {
                isMatch = false;
            }
            // A null tracking number on either side is compared without throwing.
            if (!string.Equals(adjRowData.GetDynamicValue<string>("MTONO", null), billRowData.GetDynamicValue<string>("MtoNo", null)))
            {
                isMatch = false;
            }
            return isMatch;
        }

        /// <summary>
        /// 校验订单数量和计划完工日期
        /// </summary>
        /// <param name="adjRowData">单据行数据</param>
        /// <param name="billRowData">单据数据</param>
        /// <returns></returns>
        private bool IsQtyAndDateMatch(DynamicObject adjRowData, DynamicObject billRowData)
        {
            // Quantity and date must both match exactly.
            bool isMatch = true;

            decimal baseBusinessQty = adjRowData.GetDynamicValue("BaseBusinessQty", 0M);
            // The row's FBaseUnitQty is compared by decimal value: 5.0 matches 5.00, but 5 does
            // not match 4.5.
            if (!baseBusinessQty.Equals(billRowData.GetDynamicValue("FBaseUnitQty", 0M)))
            {
                isMatch = false;
            }
            DateTime planFinishDate = adjRowData.GetDynamicValue("PlanFinishDate", new DateTime());
            // The plan finish date is checked against the row's ArrivalDate by ticks, so a time of
            // 00:00 against 12:00 on the same day fails; missing values default to
            // DateTime.MinValue.
            if (!planFinishDate.Equals(billRowData.GetDynamicValue("ArrivalDate", new DateTime())))
            {
                isMatch = false;
            }
            return isMatch;
        }

        /// <summary>
        /// 状态是否满足要求
        /// </summary>
        /// <param name="adjRowData">单据行数据</param>
        /// <param name="billRowData">单据数据</param>
        /// <param name="billData">单据数据</param>
        /// <returns></returns>
        private bool IsStatusMatch(DynamicObject adjRowData, DynamicObject billRowData, DynamicObject billData)
        {
            // Every condition must hold; a single failure makes the row ineligible.
            bool isMatch = true;
            // The row's terminate and close statuses must each equal "A".
            if (!billRowData.GetDynamicValue<string>("MRPTerminateStatus", null).Equals("A"))
            {
                isMatch = false;
            }
            if (!billRowData.GetDynamicValue<string>("MRPCloseStatus", null).Equals("A"))
            {
                isMatch = false;
            }
            // IsSplitCancel defaults to false, so a row without the flag passes this check, while
            // a set flag fails it.
            if (billRowData.GetDynamicValue("IsSplitCancel", false))
            {
                isMatch = false;
            }
            // IsMergeCancel is read from the requisition header, so when it is set, every row of
            // that requisition fails.
            if (billData.GetDynamicValue("IsMergeCancel", false))
            {
                isMatch = false;
            }
            // PlanConfirm defaults to false, so an unconfirmed row or one without the value fails.
            if (!billRowData.GetDynamicValue("PlanConfirm", false))
            {
                isMatch = false;
            }
            // CloseStatus also comes from the header, making the whole requisition ineligible when
            // it is not "A".
            if (!billData.GetDynamicValue<string>("CloseStatus", null).Equals("A"))
            {
                isMatch = false;
            }
            return isMatch;
        }
    }
}
