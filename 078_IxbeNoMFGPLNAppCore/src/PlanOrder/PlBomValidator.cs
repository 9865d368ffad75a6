/*
 * Requires a planned BOM entry on every plan order whose release type is not "3", unless the plan
 * order user parameter BomIsNull is on. Only bills with an empty PLBOMENTRYList reach the
 * parameter check. Each such bill gets one error when the setting is off.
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
    public class PlBomValidator : AbstractValidator
    {
        /// <summary>
        ///     BOM是否允许为空校验
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        /// <param name="ctx"></param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            foreach (var extendDataEntity in dataEntities)
            {
                //有值时，不进入循环
                var billView = (PlanOrderBillView)extendDataEntity.DataEntity;
                var isPurchase = billView.ReleaseType.Equals("3");
                // Bills with release type "3" skip the check entirely, whatever their BOM entries.
                if (!isPurchase && billView.PLBOMENTRYList.Count <= 0)
                {
                    // The parameter is looked up inside the loop, once for each bill lacking BOM
                    // entries, so a batch with no such bills makes no lookup.
                    var userParam = AppServiceContext.ParagaldeRo.TryGetUserParam(ctx, "PLN_PLANORDER",
                        "PLN_PlanOrderParam");
                    // A missing or empty parameter set counts as false, which keeps the BOM
                    // requirement in force.
                    var isBomIsNull = !ObjectUtils.IsNullOrEmpty(userParam) &&
                                      Convert.ToBoolean(userParam["BomIsNull"]);
                    if (!isBomIsNull)
                    {
                        var error = new ValidationErrorInfo(
                            "",
                            billView.Id.ToString(),
                            extendDataEntity.DataEntityIndex,
                            0,
                            billView.Id.ToString(),
                            ResManager.LoadKDString("生产或者委外类型的计划订单一定要有计划BOM",
                                "015094000003521",
                                SubSystemType.MFG),
                            billView.BillNo,
                            ErrorLevel.Error);
                        validateContext.AddError(extendDataEntity, error);
                    }
                }
            }
        }
    }
}
