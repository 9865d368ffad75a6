/*
 * Adds a target bill type error for every plan order in the batch with no condition tested, so any
 * bill passed to this validator fails.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    public class ReleaseBillTypeValidator : AbstractValidator
    {
        /// <summary>
        ///     投放的目标单据类型检查
        /// </summary>
        /// <param name="dataEntities">投放数据集合</param>
        /// <param name="validateContext">校验上下文</param>
        /// <param name="ctx">操作上下文</param>
        public override void Validate(ExtendedDataEntity[] dataEntities, ValidateContext validateContext, Context ctx)
        {
            // An empty batch adds no errors.
            foreach (var extendDataEntity in dataEntities)
            {
                var billView = (PlanOrderBillView)extendDataEntity.DataEntity;
                // The error carries the entity's RowIndex rather than 0, and uses the bill id as
                // both the id and the name value.
                var error = new ValidationErrorInfo(
                    "",
                    billView.Id.ToString(),
                    extendDataEntity.DataEntityIndex,
                    extendDataEntity.RowIndex,
                    billView.Id.ToString(),
                    ResManager.LoadKDString("投放的目标单据类型不符合条件！",
                        "015094000014532",
                        SubSystemType.MFG),
                    billView.BillNo
                    , ErrorLevel.Error);
                // One error is added per entity, so a batch of three bills yields three errors.
                validateContext.AddError(extendDataEntity, error);
            }
        }
    }
}
