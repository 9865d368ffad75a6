/*
 * Gives every non-forecast write-off demand a window that opens WriteOffArg.ForwardDays before its
 * demand date and closes on the demand date itself. The bounds are stored in the ForwardDate and
 * BackwardDate fields of its data entity.
 */
using System.Collections.Generic;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.ATOWriteOffStrategy
{
    /// <summary>
    /// 向前扩展天数
    /// </summary>
    public class ForwardAtoWriteOffStrategy : AbstractAtoWriteOffStrategy
    {
        public ForwardAtoWriteOffStrategy(WriteOffArg writeoffArg, IExtendServiceProvider serviceProvider) : base(writeoffArg, serviceProvider)
        {
        }
        protected override void InitWriteOffDateInfo(List<DemandData> lstWtriteOffDemand)
        {
            foreach (DemandData needwriteOffRowInfos in lstWtriteOffDemand)
            {
                if (!needwriteOffRowInfos.RelationFormId_Id.EqualsIgnoreCase("PLN_FORECAST"))
                { 
                    // ForwardDays is negated to move back in time: a demand date on the 20th with
                    // ForwardDays 3 gives a window from the 17th to the 20th.
                    needwriteOffRowInfos.DataEntity["ForwardDate"] = needwriteOffRowInfos.DemandDate.Value.AddDays(-WriteOffArg.ForwardDays);
                    needwriteOffRowInfos.DataEntity["BackwardDate"] = needwriteOffRowInfos.DemandDate.Value;
                }
            }
        }
    }
}
