/*
 * Builds one map for the whole batch, from release bill type id to a flag, using
 * BillReleaseTypeCommonUtil. It then walks each plan order as a PlanOrderBillView. For release
 * type "1", an order with no sub-head row or a false flag is skipped, and the loop adds no errors.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Collections.Generic;
using System.Linq;



namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    public class RouteValidator : AbstractValidator
    {
        public override void Validate(global::Kingdee.BOS.Core.ExtendedDataEntity[] dataEntities, ValidateContext validateContext, global::Kingdee.BOS.Context ctx)
        {
            List<DynamicObject> bills = dataEntities.Select(o => o.DataEntity).ToList();
            Dictionary<string, bool> pushBasicData = BillReleaseTypeCommonUtil.SetReleaseBillTypeToDictionary(ctx, bills);


            foreach (var entity in dataEntities)
            {
                // The cast needs every DataEntity to be a PlanOrderBillView at runtime, or it
                // throws InvalidCastException.
                PlanOrderBillView data = (PlanOrderBillView)entity.DataEntity;

                var PLSubHead = data.PLSubHeadList.FirstOrDefault();

                //投放生产订单
                if (data.ReleaseType == "1")
                {
                    if (PLSubHead == null || pushBasicData[PLSubHead.ReleaseBillType_Id] == false)
                    {
                        continue;
                    }
                }
            }
        }
    }
}
