using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.MFG.PLN.App.Core.MasterPlanApproval;

namespace IxbeNo.MFG.PLN.App.Core
{
    // The report's month periods and period titles: the same slicing and titles as the master plan
    // approval's, which holds them (MasterPlanApprovalService.ProcessMonthZone/BuildTitle).
    public partial class SupplyDemandStateRptService
    {
        private void ProcessMonthZone(List<DateTime> timeInfo, PLNTimeZoneSetting zoneSetting, bool isOverOneYear,
            List<PLNTimeZoneField> frontFileds, PLNTimeZoneSetting frontZoneSetting,
            ref List<PLNTimeZoneField> result, ref int refIndex, bool isCount = true)
        {
            new MasterPlanApprovalService().ProcessMonthZone(timeInfo, zoneSetting, isOverOneYear, frontFileds, frontZoneSetting, ref result, ref refIndex, isCount);
        }

        private void BuildTitle(PLNTimeZoneSetting zoneSetting, PLNTimeZoneField zonField, bool isOverOneYear)
        {
            new MasterPlanApprovalService().BuildTitle(zoneSetting, zonField, isOverOneYear);
        }
    }
}
