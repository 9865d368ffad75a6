/*
 * Adds production-order business checks to the shared adjustment validation by comparing each
 * surviving adjustment row with the current entry row it refers to. The override looks the entry
 * row up by the row's entry Id in the map from GetAllBillEntryRowDic. It then checks material, BOM
 * and tracking number, then base quantity and planned finish date, then order status. The first
 * check that fails rejects the row with one FatalError that names bill number and sequence, and
 * skips the rest, so a row gets at most one message.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.ExpMsgAdjust.AdjustBillLogic.Validator
{
    /// <summary>
    /// 生产订单例外清单调整的校验类
    /// </summary>
    public class MOExpMsgValidator : AbstractExpMsgValidator
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        public MOExpMsgValidator(Context ctx, string formId, string entrykey, OperateOption option) : base(ctx, formId, entrykey, option)
        {
        }

       

        /// <summary>
        /// 单据据业务数据校验
        /// </summary>
        /// <param name="adjustBill">调整单</param>
        /// <param name="lstAdjustEntry">调整单分录对象</param>
        /// <param name="result">记录错误信息到此对象中</param>
        /// <returns></returns>
        public override List<DynamicObject> BillDataValidator(DynamicObject adjustBill, List<DynamicObject> lstAdjustEntry, IOperationResult result)
        {
            List<DynamicObject> lstErrorData = new List<DynamicObject>();
            // 无调整行时，直接返回
            if (ListUtils.IsEmpty(lstAdjustEntry))
            {
                return lstErrorData;
            }

            // Built once per call from DicBillData, which Validator has already filled; keyed by
            // entry-row Id.
            Dictionary<string, DynamicObject> dicCurDataEntity = GetAllBillEntryRowDic();

            string adjBillId = adjustBill["Id"].ToString();

            DynamicObjectCollection dataRows = adjustBill["Entity"] as DynamicObjectCollection;
            foreach (var row in lstAdjustEntry)
            {
                // 行的单据主档内码
                string billId = DataEntityExtend.GetDynamicValue<string>(row, "BillId");
                DynamicObject billrow = this.DicBillData[billId];

                //行的单据分录内码
                string adjBillEntryId = DataEntityExtend.GetDynamicValue<string>(row, "BillEId");
                // The comparison target is the entry row, not the bill header; the indexer throws
                // KeyNotFoundException if no loaded entry has this Id.
                DynamicObject curRow = dicCurDataEntity[adjBillEntryId];

                //物料 BOM 计划跟踪的校验
                if (!this.CheckFlexMatch(row, curRow))
                {
                    // Order matters: a row that would fail several checks is reported only for the
                    // first, here the material, BOM or tracking one.
                    lstErrorData.Add(row);
                    string msg = String.Format("单据编号为[{0}],序号为[{1}]的单据分录的物料，BOM或计划跟踪号己发生变更!", DataEntityExtend.GetDynamicValue<string>(row, "BillNo"), DataEntityExtend.GetDynamicValue<string>(row, "BillSeq"));
                    ValidationErrorInfo error = new ValidationErrorInfo("", adjBillId, dataRows.IndexOf(row), dataRows.IndexOf(row), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.FatalError);
                    result.ValidationErrors.Add(error);
                    continue;

                }

                // 数量 计划完工日期的校验
                if (!this.IsQtyAndDateMatch(row, curRow))
                {
                    // Reached only when material, BOM and tracking number all matched.
                    lstErrorData.Add(row);
                    string msg = String.Format("单据编号为[{0}],序号为[{1}]的单据的数量或计划完工日期己发生变更!", DataEntityExtend.GetDynamicValue<string>(row, "BillNo"), DataEntityExtend.GetDynamicValue<string>(row, "BillSeq"));
                    ValidationErrorInfo error = new ValidationErrorInfo("", adjBillId, dataRows.IndexOf(row), dataRows.IndexOf(row), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.FatalError);
                    result.ValidationErrors.Add(error);
                    continue;
                }

                // 业务状态的校验 生产订单业务状态  [ Status In ("2","3","4") ] 即计划确认、下达、开工
                if (!this.IsStatusMatch(row, curRow))
                {
                    // Reached only when the earlier two checks passed; the status comes from the
                    // current entry row.
                    lstErrorData.Add(row);
                    string msg = String.Format("单据编号为[{0}],序号为[{1}]的单据的业务状态不等于计划确认、下达、开工!", DataEntityExtend.GetDynamicValue<string>(row, "BillNo"), DataEntityExtend.GetDynamicValue<string>(row, "BillSeq"));
                    ValidationErrorInfo error = new ValidationErrorInfo("", adjBillId, dataRows.IndexOf(row), dataRows.IndexOf(row), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.FatalError);
                    result.ValidationErrors.Add(error);
                    continue;
                }

            }


            return lstErrorData;
        }

        /// <summary>
        /// 检查调整行数据与单据行数据物料 BOM 计划跟踪号是否相同
        /// </summary>
        /// <param name="adjRowData">调整行数据</param>
        /// <param name="billRowData">单据行数据</param>
        /// <returns>如果相同，则为True,否则为False</returns>
        private bool CheckFlexMatch(DynamicObject adjRowData, DynamicObject billRowData)
        {
            // All three comparisons run without stopping early; any single mismatch makes the
            // result false.
            bool result = true;
            long value = DataEntityExtend.GetDynamicValue<long>(adjRowData, "MaterialId_Id");
            if (!(value.Equals(DataEntityExtend.GetDynamicValue<long>(billRowData, "MaterialId_Id"))))
            {
                result = false;
            }
            // BOM Ids are compared as long values from both rows under the same property name.
            if (!(DataEntityExtend.GetDynamicValue<long>(adjRowData, "BomId_Id").Equals(DataEntityExtend.GetDynamicValue<long>(billRowData, "BomId_Id"))))
            {
                result = false;
            }
            // The two sides use different property spellings for the tracking number, and a null
            // tracking number on either side is compared without throwing.
            if (!string.Equals(DataEntityExtend.GetDynamicValue<string>(adjRowData, "MTONO"), DataEntityExtend.GetDynamicValue<string>(billRowData, "MTONo")))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 基本数量 计划完工日期 两项是否相同
        /// </summary>
        /// <param name="adjRowData"></param>
        /// <param name="billRowData"></param>
        /// <returns></returns>
        private bool IsQtyAndDateMatch(DynamicObject adjRowData, DynamicObject billRowData)
        {
            bool result = true;
            // decimal.Equals compares value, not scale: 10.00 on the adjustment row equals 10 on
            // the entry row, but 10.01 does not.
            decimal adjQty = DataEntityExtend.GetDynamicValue<decimal>(adjRowData, "BaseBusinessQty");

            if (!(adjQty.Equals(DataEntityExtend.GetDynamicValue<decimal>(billRowData, "BaseUnitQty"))))
            {
                result = false;
            }
            DateTime adjDate = DataEntityExtend.GetDynamicValue<DateTime>(adjRowData, "PlanFinishDate");

            // DateTime.Equals compares ticks, so the same day with a different time of day counts
            // as a change.
            if (!(adjDate.Equals(DataEntityExtend.GetDynamicValue<DateTime>(billRowData, "PlanFinishDate"))))
            {
                result = false;
            }


            return result;
        }

        /// <summary>
        /// 生产订单业务状态检查  [ Status In ("2","3","4") ] 即计划确认、下达、开工
        /// </summary>
        /// <param name="adjRowData"></param>
        /// <param name="billRowData"></param>
        /// <returns></returns>
        private bool IsStatusMatch(DynamicObject adjRowData, DynamicObject billRowData)
        {
            bool result = true;
            // Statuses are compared as strings; any value outside the set, including null, fails
            // the check.
            HashSet<string> setValues = new HashSet<string>() { "2", "3", "4" };

            // Only the current entry row's status is read; the adjustment row plays no part in
            // this check.
            string strStatus = DataEntityExtend.GetDynamicValue<string>(billRowData, "Status");
            if (!(setValues.Contains(strStatus)))
            {
                result = false;
            }


            return result;
        }
    }
}
