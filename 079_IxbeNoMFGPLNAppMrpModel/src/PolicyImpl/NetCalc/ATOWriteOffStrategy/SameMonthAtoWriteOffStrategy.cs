/*
 * Gives every non-forecast write-off demand a window covering the calendar month of its demand
 * date, written to ForwardDate and BackwardDate.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.ATOWriteOffStrategy
{
    /// <summary>
    /// 同月的扩展
    /// </summary>
    public class SameMonthAtoWriteOffStrategy : AbstractAtoWriteOffStrategy
    {
        public SameMonthAtoWriteOffStrategy(WriteOffArg writeoffArg, IExtendServiceProvider serviceProvider) : base(writeoffArg, serviceProvider)
        {
        }

        protected override void InitWriteOffDateInfo(List<DemandData> lstWtriteOffDemand)
        {
            foreach (DemandData needwriteOffRowInfos in lstWtriteOffDemand)
            {
                if (!needwriteOffRowInfos.RelationFormId_Id.EqualsIgnoreCase("PLN_FORECAST"))
                {
                    DateTime thisTimeDate = needwriteOffRowInfos.DemandDate.Value;
                    // The first day is built at midnight, so any time of day in DemandDate is
                    // dropped.
                    DateTime firstDate = new DateTime(thisTimeDate.Year, thisTimeDate.Month, 1);
                    // Adding a month and then taking off a day yields the true month end whatever
                    // its length. A February demand in a leap year ends on the 29th, and a
                    // December one ends on the 31st without rolling the year.
                    DateTime lastDate = firstDate.AddMonths(1).AddDays(-1);
                    needwriteOffRowInfos.DataEntity["ForwardDate"] = firstDate;
                    needwriteOffRowInfos.DataEntity["BackwardDate"] = lastDate;
                }

            }

        }
    }
}
