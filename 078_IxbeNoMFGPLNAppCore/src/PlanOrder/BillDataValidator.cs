/*
 * Rejects plan orders whose firm start or firm finish date falls before the system date, unless
 * the plan order user parameter AuOverduePlanOrder is on. The parameter and the system date are
 * read once, and then each bill is checked. Each failing date adds its own error to the validation
 * context.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    public class BillDataValidator : AbstractValidator
    {
        /// <summary>
        ///     计划订单数据检查
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        /// <param name="ctx"></param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // The user parameter lookup runs once per call, so every bill in the batch is judged
            // by the same setting.
            var userParam = AppServiceContext.ParagaldeRo.TryGetUserParam(ctx, "PLN_PLANORDER",
                "PLN_PlanOrderParam");
            // A missing or empty parameter set counts as false, so the date checks apply unless
            // the setting is stored and true.
            var allowOverdueIsFreeze = !ObjectUtils.IsNullOrEmpty(userParam) &&
                                       Convert.ToBoolean(userParam["AuOverduePlanOrder"]);
            // Only the date part is compared: a firm date of today at any time of day passes,
            // while one dated the day before fails.
            var sysDate = AppServiceContext.GetSysDate(Context).Date;
            foreach (var extendDataEntity in dataEntities)
            {
                //判断FIRSTDATE 不能小于当前时间 
                var billView = (PlanOrderBillView)extendDataEntity.DataEntity;
                // Because && short-circuits, FirmStartDate.Value is only read when overdue dates
                // are not allowed.
                if (!allowOverdueIsFreeze && billView.FirmStartDate.Value.Date < sysDate)
                {
                    var error = new ValidationErrorInfo(
                        "",
                        billView.Id.ToString(),
                        extendDataEntity.DataEntityIndex,
                        0,
                        billView.Id.ToString(),
                        ResManager.LoadKDString("确认开始日期不得早于当前日期",
                            "015094000003143",
                            SubSystemType.MFG),
                        billView.BillNo,
                        ErrorLevel.Error);
                    // The two checks are independent, so a bill with both dates overdue gets two
                    // errors.
                    validateContext.AddError(extendDataEntity, error);
                }
                //判断FIRSTFINISHDATE 不能小于当前时间
                if (!allowOverdueIsFreeze && billView.FirmFinishDate.Value.Date < sysDate)
                {
                    var error = new ValidationErrorInfo(
                        "",
                        billView.Id.ToString(),
                        extendDataEntity.DataEntityIndex,
                        0,
                        billView.Id.ToString(),
                        ResManager.LoadKDString("确认完工日期不得早于当前日期",
                            "015094000003144",
                            SubSystemType.MFG),
                        billView.BillNo,
                        ErrorLevel.Error);
                    validateContext.AddError(extendDataEntity, error);
                }
            }
        }
    }
}
