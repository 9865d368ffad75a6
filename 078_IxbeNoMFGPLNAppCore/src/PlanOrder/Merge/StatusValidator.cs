/*
 * Checks each selected plan order on its own before a merge and adds at most one error per order.
 * The document status must be "A" or "D" and the release status must be "0". Unless the user
 * parameter AuOverduePlanOrder is set, the firm start and firm finish dates must also not fall
 * before the system date. The rules are tried in that order in an else-if chain, so an order that
 * breaks several rules reports only the first. The loop does not stop early, so each failing order
 * gets its own error.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder.Merge
{
    /// <summary>
    /// 计划订单单据状态校验器
    /// 检查状态是否“创建”和“重新审核”
    /// </summary>
    public class StatusValidator : AbstractValidator
    {
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            if (ListUtils.IsEmpty(dataEntities))
            {
                return;
            }

            //获取系统参数，是否允许过期的日期必须大于系统当前日期
            DateTime sysDate = AppServiceContext.GetSysDate(ctx).Date;
            DynamicObject param = AppServiceContext.ParagaldeRo.TryGetUserParam(ctx, "PLN_PLANORDER", "PLN_PlanOrderParam");

            // When the parameter object is missing or empty, auOverdue stays false and both date
            // rules apply. When it is true, overdue firm dates are allowed.
            var auOverdue = !ObjectUtils.IsNullOrEmpty(param) && Convert.ToBoolean(param["AuOverduePlanOrder"]);

            // Dates are compared by calendar day only. With a system date of the 10th, a firm
            // start on the 10th at any hour passes and one on the 9th fails.
            foreach (var item in dataEntities)
            {
                PlanOrderBillView dataEntity = item.DataEntity;
                if (!dataEntity.DocumentStatus.Equals("A") && !dataEntity.DocumentStatus.Equals("D"))
                {
                    // The error names the field, the order id as text and the entity index, and
                    // uses the bill number as its title, so each failing order is reported
                    // separately.
                    ValidationErrorInfo error = new ValidationErrorInfo(
                            "FDocumentStatus",
                            "" + dataEntity.Id,
                            item.DataEntityIndex,
                            0,
                            "E3",
                            ResManager.LoadKDString("只能对单据状态为创建和重新审核的计划订单合并！", "015094000003137", SubSystemType.MFG),
                            dataEntity.BillNo,
                            ErrorLevel.Error);
                    validateContext.AddError(item, error);
                }
                else if (!dataEntity.ReleaseStatus.Equals("0"))
                {
                    // 业务状态为“计划”
                    ValidationErrorInfo error = new ValidationErrorInfo(
                            "FReleaseStatus",
                            "" + dataEntity.Id,
                            item.DataEntityIndex,
                            0,
                            "E3",
                            ResManager.LoadKDString("只能对业务状态为'计划'的单据进行合并！", "015094000003138", SubSystemType.MFG),
                            dataEntity.BillNo,
                            ErrorLevel.Error);
                    validateContext.AddError(item, error);
                }
                else if (!auOverdue && dataEntity.FirmStartDate.Value.Date < sysDate)
                {
                    // 确定开始时间大系统当前日期
                    ValidationErrorInfo error = new ValidationErrorInfo(
                        PlanOrderBillView.FirmStartDateProperty.Name,
                        "" + dataEntity.Id,
                        item.DataEntityIndex,
                        item.RowIndex,
                        "E3",

                        ResManager.LoadKDString("确认采购/生产日期不能小于当前日期！", "015097000002826", SubSystemType.MFG),
                        ResManager.LoadKDString("日期校验", "015097000002824", SubSystemType.MFG),
                        ErrorLevel.Error);

                    // The date errors also carry the row index, and they use a shared date check
                    // title instead of the bill number.
                    validateContext.AddError(item, error);
                }
                else if (!auOverdue && dataEntity.FirmFinishDate.Value.Date < sysDate)
                {
                    // 确定结束日期大系统当前日期
                    ValidationErrorInfo error = new ValidationErrorInfo(
                        PlanOrderBillView.FirmFinishDateProperty.Name,
                        "" + dataEntity.Id,
                        item.DataEntityIndex,
                        item.RowIndex,
                        "E3",

                        ResManager.LoadKDString("确认到货/完工日期不能小于当前日期！", "015097000002827", SubSystemType.MFG),
                        ResManager.LoadKDString("日期校验", "015097000002824", SubSystemType.MFG),
                        ErrorLevel.Error);

                    validateContext.AddError(item, error);
                }
            }
        }
    }
}
