/*
 * Requires a production department on plan orders whose release type is the Mo value of
 * Enu_ReleaseType, adding one error for each such bill left without one.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    public class MoMustInputValidator : AbstractValidator
    {

        /// <summary>
        ///     投放类型为 生产 时，生产车间是否必录项检测.
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        /// <param name="ctx"></param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            foreach (var extendDataEntity in dataEntities)
            {
                var billView = (PlanOrderBillView)extendDataEntity.DataEntity;
                // A PrdDeptId_Id of 0 is treated as no department set. ToString("D") turns the
                // enum into its numeric text, so ReleaseType is matched against that number and
                // not against the member name.
                if (billView.PrdDeptId_Id == 0 &&
                    billView.ReleaseType.Equals(Enu_ReleaseType.Mo.ToString("D")))
                {
                    // Unlike the other plan order validators, the fifth argument here is the fixed
                    // text "E3" rather than the bill id.
                    var error = new ValidationErrorInfo(
                        "",
                        billView.Id.ToString(),
                        extendDataEntity.DataEntityIndex,
                        0,
                        "E3",
                        ResManager.LoadKDString("投放类型为生产订单时，生产车间是必录！",
                            "015094000003147",
                            SubSystemType.MFG),
                        billView.BillNo,
                        ErrorLevel.Error);
                    validateContext.AddError(extendDataEntity, error);
                }
            }
        }
    }
}
