/*
 * Checks, before an exception-message adjustment is applied to requirement orders, that each
 * selected adjustment entry still agrees with the current requirement order it came from. Unlike a
 * row-level check, each entry is compared with the whole order found in the inherited DicBillData
 * by BillId, with no row lookup. The checks run in a fixed order: material, BOM and tracking
 * number; firm quantity and firm finish date; then the closed flag. An entry that fails one check
 * gets a single error on the adjustment bill and is added to the returned list, and the later
 * checks are not run for it.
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
    /// 需求单例外信息处理校验器
    /// </summary>
    public class RequirementOrderExpMsgValidator : AbstractExpMsgValidator
    {
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="ctx">执行上下文</param>
        /// <param name="formId">业务单标识</param>
        /// <param name="entrykey">表体标识</param>
        public RequirementOrderExpMsgValidator(Context ctx, string formId, string entrykey, OperateOption option) : base(ctx, formId, entrykey, option)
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

            // Despite its name, this list gathers the entries that failed; an empty result means
            // all of them passed.
            List<DynamicObject> passEntry = new List<DynamicObject>();
            // With nothing to check, an empty failure list is returned straight away.
            if (lstAdjustEntry.IsEmpty())
            {
                return passEntry;
            }
            // 单据所有分录数据
            Dictionary<string, DynamicObject> allBillEntryRowDic = GetAllBillEntryRowDic();
            // 校验
            string pkId = adjustBill["Id"].ToString();
            // The entry collection is used only to turn each checked entry into its row index in
            // the error record.
            DynamicObjectCollection adjustEntry = adjustBill["Entity"] as DynamicObjectCollection;
            foreach (var item in lstAdjustEntry)
            { // 根据调整分录的单据id找到对应单据数据
                string billId = item.GetDynamicValue<string>("BillId", null);
                // The indexer throws KeyNotFoundException when BillId is missing, so every entry's
                // requirement order must already be in DicBillData.
                DynamicObject billData = DicBillData[billId];
                // 数据校验 物料、bom、计划跟踪号
                if (!CheckFlexMatch(item, billData))
                {
                    // The else-if chain reports only the first failing check, giving at most one
                    // error per entry; the messages cite only BillNo because no row sequence
                    // applies.
                    passEntry.Add(item);
                    //插入错误提示
                    string msg = string.Format("单据编号为[{0}]单据分录的物料，BOM或计划跟踪号己发生变更!",
                             item.GetDynamicValue<string>("BillNo", null));
                    // The same index fills both index arguments; IndexOf yields -1 when the entry
                    // is not in the Entity collection.
                    ValidationErrorInfo errorInfo = new ValidationErrorInfo("", pkId, adjustEntry.IndexOf(item), adjustEntry.IndexOf(item), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.Error);
                    result.ValidationErrors.Add(errorInfo);
                }
                else if (!IsQtyAndDateMatch(item, billData))
                {
                    passEntry.Add(item);
                    //插入错误提示
                    string msg = string.Format("单据编号为[{0}]的单据的数量或计划完工日期己发生变更!",
                             item.GetDynamicValue<string>("BillNo", null));
                    ValidationErrorInfo errorInfo = new ValidationErrorInfo("", pkId, adjustEntry.IndexOf(item), adjustEntry.IndexOf(item), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.Error);
                    result.ValidationErrors.Add(errorInfo);
                }
                else if (!IsStatusMatch(item, billData))
                {
                    passEntry.Add(item);
                    //插入错误提示
                    string msg = string.Format("单据编号为[{0}]的单据单据需符合关闭状态=未关闭!",
                             item.GetDynamicValue<string>("BillNo", null));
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
            //需求单关键数据：物料版本 bom版本 和计划跟踪号
            long materialId = adjRowData.GetDynamicValue<long>("MaterialId_Id", 0);
            // The entry's material is compared with the order's SupplyMaterialId_Id; missing ids
            // read as 0 on either side.
            if (!materialId.Equals(billRowData.GetDynamicValue<long>("SupplyMaterialId_Id", 0)))
            {
                isMatch = false;
            }
            if (!adjRowData.GetDynamicValue<long>("BomId_Id", 0).Equals(
                            billRowData.GetDynamicValue<long>("BomId_Id", 0)))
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
            // Firm quantity and firm finish date must both match exactly.
            bool isMatch = true;

            decimal baseBusinessQty = adjRowData.GetDynamicValue("BaseBusinessQty", 0M);
            // Comparison is by decimal value: 8.0 equals 8.00, but 8 against 7.5 fails.
            if (!baseBusinessQty.Equals(billRowData.GetDynamicValue("BaseFirmQty", 0M)))
            {
                isMatch = false;
            }
            DateTime planFinishDate = adjRowData.GetDynamicValue("PlanFinishDate", new DateTime());
            // DateTime.Equals compares ticks, so the same day at different times fails; a missing
            // value on either side becomes DateTime.MinValue.
            if (!planFinishDate.Equals(billRowData.GetDynamicValue("FirmFinishDate", new DateTime())))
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
        /// <returns></returns>
        private bool IsStatusMatch(DynamicObject adjRowData, DynamicObject billRowData)
        {
            // This is the only status condition checked for requirement orders.
            bool isMatch = true;
            // IsClosed defaults to false, so an order without the flag passes, and only a set flag
            // fails it.
            if (billRowData.GetDynamicValue("IsClosed", false))
            {
                isMatch = false;
            }
            return isMatch;
        }
    }
}
