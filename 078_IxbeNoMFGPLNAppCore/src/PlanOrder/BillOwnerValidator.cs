/*
 * Flags plan orders whose owner type is BD_Supplier while the release type is anything other than
 * "3", adding one error for each such bill. Bills with another owner type, or with release type
 * "3", pass.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    public class BillOwnerValidator : AbstractValidator
    {
        /// <summary>
        ///     计划订单货主检查
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        /// <param name="ctx"></param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            foreach (var extendDataEntity in dataEntities)
            {
                //判断OWNERTYPEID 不是供应商
                var billView = (PlanOrderBillView)extendDataEntity.DataEntity;
                // Both comparisons are exact, case-sensitive string equality, and Equals is called
                // on OwnerTypeId and ReleaseType directly.
                var isSupplier = billView.OwnerTypeId.Equals("BD_Supplier");
                var isPurchase = billView.ReleaseType.Equals("3");

                // Example: owner type BD_Supplier with release type "1" fails, while the same
                // owner with release type "3" passes.
                if (isSupplier && !isPurchase)
                {
                    var error = new ValidationErrorInfo(
                        "",
                        billView.Id.ToString(),
                        extendDataEntity.DataEntityIndex,
                        0,
                        billView.Id.ToString(),
                        ResManager.LoadKDString("计划订单的货主不能为空！",
                            "015094000018791",
                            SubSystemType.MFG),
                        billView.BillNo,
                        ErrorLevel.Error);
                    validateContext.AddError(extendDataEntity, error);
                }
            }
        }
    }
}
