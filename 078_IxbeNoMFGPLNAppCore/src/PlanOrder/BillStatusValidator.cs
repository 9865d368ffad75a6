/*
 * Lets through only plan orders with document status "C" and release status "2". Each bill gets at
 * most one error. The document-status error takes precedence, and the release status is examined
 * only once the document status is "C".
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    public class BillStatusValidator : AbstractValidator
    {
        /// <summary>
        ///     计划订单状态检查
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        /// <param name="ctx"></param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            foreach (var extendDataEntity in dataEntities)
            {
                //判断FDOCUMENTSTATUS 为C
                var billView = (PlanOrderBillView)extendDataEntity.DataEntity;
                // Status values are compared as exact strings, so a lower-case "c" does not count.
                if (!billView.DocumentStatus.Equals("C"))
                {
                    var error = new ValidationErrorInfo(
                        "",
                        billView.Id.ToString(),
                        extendDataEntity.DataEntityIndex,
                        0,
                        billView.Id.ToString(),
                        ResManager.LoadKDString("只能投放被审核的计划订单",
                            "015094000003145",
                            SubSystemType.MFG),
                        billView.BillNo,
                        ErrorLevel.Error);
                    validateContext.AddError(extendDataEntity, error);
                }
                else if (!billView.ReleaseStatus.Equals("2"))
                {
                    // This is reached only for bills already at document status "C". Example:
                    // status "C" with release status "1" lands here, while status "A" with release
                    // status "1" reports only the first error.
                    var error = new ValidationErrorInfo(
                        "",
                        billView.Id.ToString(),
                        extendDataEntity.DataEntityIndex,
                        0,
                        billView.Id.ToString(),
                        ResManager.LoadKDString("计划订单必须为供应确认状态！",
                            "015094000003146",
                            SubSystemType.MFG),
                        billView.BillNo,
                        ErrorLevel.Error);
                    validateContext.AddError(extendDataEntity, error);
                }
            }
        }
    }
}
