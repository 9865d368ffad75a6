/*
 * Gives every non-forecast write-off demand a Monday-to-Sunday window around its demand date,
 * written to ForwardDate and BackwardDate. GetWeekFirstDay finds the Monday, and six days are
 * added to reach the Sunday.
 */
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
    /// 同周的匹配
    /// </summary>
    public class SameWeekAtoWriteOffStrategy : AbstractAtoWriteOffStrategy
    {
        public SameWeekAtoWriteOffStrategy(WriteOffArg writeoffArg, IExtendServiceProvider serviceProvider) : base(writeoffArg, serviceProvider)
        {
        }

        protected override void InitWriteOffDateInfo(List<DemandData> lstWtriteOffDemand)
        {
            foreach (DemandData needwriteOffRowInfos in lstWtriteOffDemand)
            {
                if (!needwriteOffRowInfos.RelationFormId_Id.EqualsIgnoreCase("PLN_FORECAST"))
                {
                    DateTime thisTimeDate = needwriteOffRowInfos.DemandDate.Value;
                    // Unlike the monthly strategy, the time of day in DemandDate carries into both
                    // bounds, since only whole days are added or taken off.
                    DateTime firstDate = this.GetWeekFirstDay(thisTimeDate);
                    DateTime lastDate = firstDate.AddDays(6);
                    needwriteOffRowInfos.DataEntity["ForwardDate"] = firstDate;
                    needwriteOffRowInfos.DataEntity["BackwardDate"] = lastDate;
                }
            }
        }

        /// <summary>
        /// Steps back to the Monday of the week, treating Monday as the first day and Sunday as the
        /// last: a Wednesday moves back two days and a Sunday moves back six. The week rule is
        /// fixed in this switch and does not follow any culture setting.
        /// </summary>
        private DateTime GetWeekFirstDay(DateTime datetime)
        {
            DateTime firstDateTime = datetime;
            switch (datetime.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    firstDateTime = datetime;
                    break;
                case DayOfWeek.Tuesday:
                    firstDateTime = datetime.AddDays(-1);
                    break;
                case DayOfWeek.Wednesday:
                    firstDateTime = datetime.AddDays(-2);
                    break;
                case DayOfWeek.Thursday:
                    firstDateTime = datetime.AddDays(-3);
                    break;
                case DayOfWeek.Friday:
                    firstDateTime = datetime.AddDays(-4);
                    break;
                case DayOfWeek.Saturday:
                    firstDateTime = datetime.AddDays(-5);
                    break;
                // Sunday closes the week rather than opening it, so a Sunday demand belongs to the
                // week that began the previous Monday.
                case DayOfWeek.Sunday:
                    firstDateTime = datetime.AddDays(-6);
                    break;
            }
            return firstDateTime;
        }
    }
}
