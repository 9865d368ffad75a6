/*
 * Rejects plan orders whose supply organization's OrgFunctions text lacks the substring "104",
 * adding one localized error per such order that names its bill number. Orders with no supply
 * organization are skipped, and an empty or null input array ends the check at once.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
	/// <summary>
	/// 目标生产组织须具有工厂职能
	/// </summary>
	public class ReleaseOrgFunValidator : AbstractValidator
	{
		public override void Validate(global::Kingdee.BOS.Core.ExtendedDataEntity[] dataEntities, ValidateContext validateContext, global::Kingdee.BOS.Context ctx)
		{
            if (ListUtils.IsEmpty(dataEntities))
            {
                return;
            }
            foreach (var entity in dataEntities)
            {
                // 供应组织
                var stockOrgInfo = entity.DataEntity.GetDynamicValue<DynamicObject>("SupplyOrgId");
                if (ObjectUtils.IsNullOrEmpty(stockOrgInfo))
                {
                    continue;
                }
                var orgFuncsInfo = stockOrgInfo.GetDynamicValue<string>("OrgFunctions");
                // 不具备工厂职能
                if (orgFuncsInfo.IndexOf("104", 0) < 0)
                {
                    var fpkId = entity.DataEntity.GetDynamicValue<string>("Id");
                    var billNo = entity.DataEntity.GetDynamicValue<string>("BillNo");
                    var message = string.Format(ResManager.LoadKDString("{0}投放的目标生产组织不具备工厂职能！", "0151515153517000017263", Kingdee.BOS.Resource.SubSystemType.PLN), billNo);

                    // The order's Id serves as both the primary key and the id argument, and the
                    // bill number doubles as the error title.
                    var error = new ValidationErrorInfo(string.Empty, fpkId, entity.DataEntityIndex, entity.RowIndex, fpkId, message, billNo);
                    validateContext.AddError(entity, error);
                }
            }
        }
	}
}
