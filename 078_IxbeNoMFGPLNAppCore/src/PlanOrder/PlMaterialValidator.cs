/*
 * Checks the material referenced by each plan order before release. A bill fails when the
 * material's DocumentStatus is not "C" or its ForbidStatus is not "A". Bills with no material
 * object are not checked, and each failing bill gets one error.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    public class PlMaterialValidator : AbstractValidator
    {

        /// <summary>
        ///     计划订单下推的物料状态/禁用状态检测
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        /// <param name="ctx"></param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // An empty batch returns at once with no errors.
            if (ListUtils.IsEmpty(dataEntities))
            {
                return;
            }

            foreach (var extendDataEntity in dataEntities)
            {
                var billView = (PlanOrderBillView)extendDataEntity.DataEntity;
                var materialViwe = (DynamicObject)billView.MaterialId;
                // A null or empty material object skips the bill, so a plan order without a
                // material raises no error here.
                if (!ObjectUtils.IsNullOrEmpty(materialViwe))
                {
                    // Both comparisons ignore case, so "c" and "a" also pass.
                    var isAudit = StringUtils.EqualsIgnoreCase("C",
                        DataEntityExtend.GetDynamicValue<string>(materialViwe, "DocumentStatus"));
                    var isBanned = StringUtils.EqualsIgnoreCase("A",
                        DataEntityExtend.GetDynamicValue<string>(materialViwe, "ForbidStatus"));
                    // Either condition alone is enough. For example, DocumentStatus "C" with
                    // ForbidStatus "B" fails, and so does DocumentStatus "A" with ForbidStatus
                    // "A".
                    if (!isAudit || !isBanned)
                    {
                        var error = new ValidationErrorInfo(
                            "",
                            billView.Id.ToString(),
                            extendDataEntity.DataEntityIndex,
                            0,
                            billView.Id.ToString(),
                            ResManager.LoadKDString("物料未审核或已禁用，不能被投放！",
                                "0151515153517030031736",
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
