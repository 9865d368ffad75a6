/*
 * Gives every write-off demand except forecast rows (RelationFormId PLN_FORECAST) a matching
 * window that opens on its own demand date and closes WriteOffArg.BackwardDays later. The bounds
 * are written into the ForwardDate and BackwardDate fields of the row's data entity.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using System.Collections.Generic;
using IxbeNo.Core.MFG;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.ATOWriteOffStrategy
{
    /// <summary>
    /// 向后扩展天数
    /// </summary>
    public class BackwardAtoWriteOffStrategy : AbstractAtoWriteOffStrategy
    {
        public BackwardAtoWriteOffStrategy(WriteOffArg writeoffArg, IExtendServiceProvider serviceProvider) : base(writeoffArg, serviceProvider)
        {
        }

        protected override void InitWriteOffDateInfo(List<DemandData> lstWtriteOffDemand)
        {
            /*
             * 向后扩展天数
             */
            foreach (DemandData needwriteOffRowInfos in lstWtriteOffDemand)
            {
                if (!needwriteOffRowInfos.RelationFormId_Id.EqualsIgnoreCase("PLN_FORECAST"))
                {
                    needwriteOffRowInfos.DataEntity["ForwardDate"] = needwriteOffRowInfos.DemandDate.Value;
                    // A demand date on the 10th with BackwardDays 5 gives a window from the 10th
                    // to the 15th, and the time of day of DemandDate is kept.
                    needwriteOffRowInfos.DataEntity["BackwardDate"] = needwriteOffRowInfos.DemandDate.Value.AddDays(WriteOffArg.BackwardDays);
                }
            }

        }
    }
}
