/*
 * Adds planned-order business checks to the shared adjustment validation. Unlike the
 * production-order variant, each surviving row is compared with the bill object itself, fetched
 * from DicBillData by the row's bill Id. Supply material, BOM, tracking number, firm quantity,
 * firm finish date and release status are all read from that object. Checks run as material, BOM
 * and tracking, then quantity and date, then status; the first failure rejects the row with one
 * FatalError naming only the bill number and skips the rest.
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
    /// 计划订单例外清单调整的校验类
    /// </summary>
    public class PlaobroBexpMsgValidator : AbstractExpMsgValidator
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        public PlaobroBexpMsgValidator(Context ctx, string formId, string entrykey, OperateOption option) : base(ctx, formId, entrykey, option)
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

            Dictionary<string, DynamicObject> dicCurDataEntity = GetAllBillEntryRowDic();

            string adjBillId = adjustBill["Id"].ToString();

            DynamicObjectCollection dataRows = adjustBill["Entity"] as DynamicObjectCollection;
            foreach (var row in lstAdjustEntry)
            {
                // 行的单据主档内码
                string billId = DataEntityExtend.GetDynamicValue<string>(row, "BillId");
                //获取被调整行的单据主档对象
                 DynamicObject billrow = this.DicBillData[billId];

                //物料 BOM 计划跟踪的校验
                if (!this.CheckFlexMatch(row, billrow))
                {
                    // Order matters: a row that would fail several checks is reported only for
                    // this first one.
                    lstErrorData.Add(row);
                    // The message carries the bill number only, with no sequence, since the
                    // comparison is against the whole bill.
                    string msg = String.Format("单据编号为[{0}]单据分录的物料，BOM或计划跟踪号己发生变更!", DataEntityExtend.GetDynamicValue<string>(row, "BillNo"));
                    ValidationErrorInfo error = new ValidationErrorInfo("", adjBillId, dataRows.IndexOf(row), dataRows.IndexOf(row), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.FatalError);
                    result.ValidationErrors.Add(error);
                    continue;
                }

                // 数量 计划完工日期的校验
                if (!this.IsQtyAndDateMatch(row, billrow))
                {
                    // Reached only when material, BOM and tracking number all matched.
                    lstErrorData.Add(row);
                    string msg = String.Format("单据编号为[{0}]的单据的数量或计划完工日期己发生变更!", DataEntityExtend.GetDynamicValue<string>(row, "BillNo"));
                    ValidationErrorInfo error = new ValidationErrorInfo("", adjBillId, dataRows.IndexOf(row), dataRows.IndexOf(row), "ExpMsgAdjust", msg, "例外信息调整", ErrorLevel.FatalError);
                    result.ValidationErrors.Add(error);
                    continue;
                }

                // 业务状态的校验   计划订单业务状态  [ ReleaseStatus In ("0","1","2") ]  即计划、需求确认、供应确认
                if (!this.IsStatusMatch(row, billrow))
                {
                    // Reached only when both earlier checks passed; the status is read from the
                    // bill object.
                    lstErrorData.Add(row);
                    string msg = String.Format("单据编号为[{0}]的单据的业务状态不等于计划、需求确应、供应确认!", DataEntityExtend.GetDynamicValue<string>(row, "BillNo"));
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
            // The adjustment row's material is matched against the planned order's supply material
            // field, not a field named MaterialId.
            if (!(value.Equals(DataEntityExtend.GetDynamicValue<long>(billRowData, "SupplyMaterialId_Id"))))
            {
                result = false;
            }
            if (!(DataEntityExtend.GetDynamicValue<long>(adjRowData, "BomId_Id").Equals(DataEntityExtend.GetDynamicValue<long>(billRowData, "BomId_Id"))))
            {
                result = false;
            }
            // A null tracking number on either side is compared without throwing.
            if (!string.Equals(DataEntityExtend.GetDynamicValue<string>(adjRowData, "MTONO"), DataEntityExtend.GetDynamicValue<string>(billRowData, "MtoNo")))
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
            decimal adjQty = DataEntityExtend.GetDynamicValue<decimal>(adjRowData, "BaseBusinessQty");
      
            // Quantity is matched against the firm quantity by decimal value: 100 against a firm
            // quantity of 100.0 passes, against 95 fails.
            if (!(adjQty.Equals(DataEntityExtend.GetDynamicValue<decimal>(billRowData, "BaseFirmQty"))))
            {
                result = false;
            }
            DateTime adjDate = DataEntityExtend.GetDynamicValue<DateTime>(adjRowData, "PlanFinishDate");

            // The adjustment row's planned finish date is matched to the firm finish date by
            // ticks, so a different time of day on the same date fails.
            if (!(adjDate.Equals(DataEntityExtend.GetDynamicValue<DateTime>(billRowData, "FirmFinishDate"))))
            {
                result = false;
            }


            return result;
        }

        /// <summary>
        /// 计划订单业务状态检查  [ ReleaseStatus In ("0","1","2") ]  即计划、需求确认、供应确认
        /// </summary>
        /// <param name="adjRowData"></param>
        /// <param name="billRowData"></param>
        /// <returns></returns>
        private bool IsStatusMatch(DynamicObject adjRowData, DynamicObject billRowData)
        {
            bool result = true;
            // Release statuses are compared as strings; any value outside the set, including null,
            // rejects the row.
            HashSet<string> setValues = new HashSet<string>() { "0", "1", "2" };

            // Only the bill object's release status is read; the adjustment row plays no part in
            // this check.
            string strStatus = DataEntityExtend.GetDynamicValue<string>(billRowData, "ReleaseStatus");
            if (!(setValues.Contains(strStatus)))
            {
                result = false;
            }


            return result;
        }
    }
}
