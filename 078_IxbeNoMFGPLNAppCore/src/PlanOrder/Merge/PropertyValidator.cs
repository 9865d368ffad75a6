/*
 * Rejects a plan order merge unless every selected order has the same release type, the same
 * material, the same stock dimension (material, auxiliary property, BOM, owner type and owner,
 * project number, tracking number) and the same in-stock organization. The four checks run in that
 * order, and the method returns after the first one that fails, so at most one error is added for
 * the whole selection. Each check groups the entities by the property and fails when more than one
 * group appears.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.App.ServiceValidator;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Util;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder.Merge
{
    /// <summary>
    /// 计划订单属性校验器
    /// 投放类型必须相同
    /// 物料、库存维度 必须相同
    /// 入库组织相同
    /// </summary>
    public class PropertyValidator : AbstractMfgServiceValidator
    {
        /// <summary>
        /// 暂支持逐项校验
        /// </summary>
        /// <param name="dataEntities"></param>
        /// <param name="validateContext"></param>
        /// <param name="ctx"></param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            if (ListUtils.IsEmpty(dataEntities))
            {
                return;
            }

            //投放类型，计划订单自制、采购、委外
            var releaseTypeGroup = dataEntities.GroupBy(p =>
            {
                PlanOrderBillView item = p.DataEntity;
                return item.ReleaseType;
            });
            // GroupBy is deferred, so Count() and the FirstOrDefault() below each run the grouping
            // again. Example: two purchase orders and one self-made order give two groups, so this
            // error is raised and the material checks never run.
            if (releaseTypeGroup.Count() > 1)
            {
                // The field key and entity id are empty and the indexes are zero, unlike the
                // per-order errors in StatusValidator, because this error covers the whole
                // selection.
                var error = new ValidationErrorInfo(
                    "",
                    "",
                    0,
                    0,
                    "E3",
                    ResManager.LoadKDString("当前所选计划订单投放类型不一致！", "015094000003130", SubSystemType.MFG),
                    ResManager.LoadKDString("投放类型校验", "015094000003131", SubSystemType.MFG),
                    ErrorLevel.Error);

                validateContext.AddError(releaseTypeGroup.FirstOrDefault(), error);
                return;
            }

            //同一个物料
            var materialGroup = dataEntities.GroupBy(p =>
            {
                PlanOrderBillView item = p.DataEntity;
                return item.MaterialId_Id;
            });
            // Material alone is checked before the wider dimension key, so a material mismatch
            // gets its own, more specific message.
            if (materialGroup.Count() > 1)
            {
                var error = new ValidationErrorInfo(
                    "",
                    "",
                    0,
                    0,
                    "E3",
                    ResManager.LoadKDString("当前所选计划订单不是同一个物料！", "015094000003132", SubSystemType.MFG),
                    ResManager.LoadKDString("维度校验", "015094000003133", SubSystemType.MFG),
                    ErrorLevel.Error);

                validateContext.AddError(materialGroup.FirstOrDefault(), error);
                return;
            }

            //同一个辅助属性
            var materialGroup2 = dataEntities.GroupBy(o =>
            {
                PlanOrderBillView item = o.DataEntity;
                // The anonymous type compares by value, field by field, so two orders share a
                // group only when all seven values are equal. Two null project numbers count as
                // equal.
                return new
                {
                    MaterialId = item.MaterialId_Id,
                    AuxPropId = item.AuxPropId_Id,
                    BomId = item.BomId_Id,
                    OwnerTypeId = item.OwnerTypeId,
                    OwnerId = item.OwnerId_Id,
                    ProjectNo = item.ProjectNo,
                    MtoNo = item.MtoNo,
                };
            });

            if (materialGroup2.Count() > 1)
            {
                var error = new ValidationErrorInfo(
                    "",
                    "",
                    0,
                    0,
                    "E3",
                    ResManager.LoadKDString("计划订单的库存维度（物料编码、BOM版本、辅助属性、货主、计划跟踪号、项目号等）不同，不能进行合并操作！", "015094000003323", SubSystemType.MFG),
                    ResManager.LoadKDString("维度校验", "015094000003133", SubSystemType.MFG),
                    ErrorLevel.Error);

                validateContext.AddError(materialGroup.FirstOrDefault(), error);

                return;
            }

            // This check is reached only when the release type and every stock dimension already
            // match.
            var inStockOrgGroup = dataEntities.GroupBy(o =>
            {
                PlanOrderBillView item = o.DataEntity;
                return item.InStockOrgId_Id;
            });
            if (inStockOrgGroup.Count() > 1)
            {
                var error = new ValidationErrorInfo(
                    "",
                    "",
                    0,
                    0,
                    "E3",
                    ResManager.LoadKDString("当前所选单据入库组织不一样，不能合并！", "015094000003135", SubSystemType.MFG),
                    ResManager.LoadKDString("维度校验", "015094000003133", SubSystemType.MFG),
                    ErrorLevel.Error);

                validateContext.AddError(materialGroup.FirstOrDefault(), error);
                return;
            }
        }
    }
}
