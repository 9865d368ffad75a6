/*
 * Sets the customer-or-organization factor and weight on the shared option. It reads organization
 * parameters through the common service and caches each result per organization in the option's
 * dictionaries, so later orders of the same organization skip the lookup.
 */
using Kingdee.BOS;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Msg;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.PriorityCalc.CalAction
{
    public class CalcCustomerOrOrgAction : AbstractCalAction
    {
        public CalcCustomerOrOrgAction(Context ctx, PriorityCalcOption option) : base(ctx, option)
        {
        }

        public override void Do()
        {
            base.Do();
            #region 客户优先级
            // Both are reset first, so an early return for a disabled organization leaves this
            // factor contributing zero to Cal.
            Option.CustomerOrOrgFactor = 0;
            Option.CustomerOrOrgWeight = 0;
            //方案-是否计算客户，参数MFG_PLNParam.IsCalcCustomer
            bool isCalcOrgPress = true;
            // A cached flag is used as is; only on a cache miss is the parameter read and then
            // stored for the organization.
            if (!Option.DctIsCalcOrgPress.TryGetValue(Option.OrgId, out isCalcOrgPress))
            {
                isCalcOrgPress = AppServiceContext.GetMFGService<MFG.Contracts.ICommonService>().GetSystemProfile<bool>(Context, Option.OrgId, "MFG_PLNParam", "IsCalcCustomer");
                Option.DctIsCalcOrgPress[Option.OrgId] = isCalcOrgPress;
            }
            if (!isCalcOrgPress)
                return;
            //取客户权重：MFG_PLNPARAM.CustomerWeight
            decimal orgWeight = 0;
            if (Option.DctOrgWeight.TryGetValue(Option.OrgId, out orgWeight))
            {
                Option.CustomerOrOrgWeight = orgWeight;
            }
            else
            {
                Option.CustomerOrOrgWeight = AppServiceContext.GetMFGService<MFG.Contracts.ICommonService>().GetSystemProfile<decimal>(Context, Option.OrgId, "MFG_PLNParam", "CustomerWeight");
                Option.DctOrgWeight[Option.OrgId] = Option.CustomerOrOrgWeight;
            }
            //取客户优先级：临客户属性“优先级”；取不到则取--> 取方案默认优先客户优先级：MFG_PLNPARAM.OrgPriority
            int orgFactorTmp = 0;
            // A customer-specific priority applies only to a positive CustomerId found in
            // DctCustPriority; otherwise the organization default is used, e.g. CustomerId 0
            // always falls through to the organization value.
            if (Option.CustomerId > 0 && Option.DctCustPriority.TryGetValue(Option.CustomerId, out orgFactorTmp))
            {
                Option.CustomerOrOrgFactor = orgFactorTmp;
            }
            else
            {
                if (Option.DctOrgFactor.TryGetValue(Option.OrgId, out orgFactorTmp))
                {
                    Option.CustomerOrOrgFactor = orgFactorTmp;
                }
                else
                {
                    // The default organization priority is read once per organization and then
                    // served from DctOrgFactor.
                    Option.CustomerOrOrgFactor = AppServiceContext.GetMFGService<MFG.Contracts.ICommonService>().GetSystemProfile<int>(Context, Option.OrgId, "MFG_PLNParam", "OrgPriority");
                    Option.DctOrgFactor[Option.OrgId] = Option.CustomerOrOrgFactor;
                }
            }

            #endregion
        }
    }
}
