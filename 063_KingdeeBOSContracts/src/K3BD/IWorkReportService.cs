/*
 * Declares reads for a user's work reports: overall work, form, business process, personal
 * process, monthly and yearly reports, plus online durations as a JSONArray. Five of these reads
 * also have an overload taking a DateTime month. The yearly report and the online durations have
 * no such overload.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.K3BD;
using Kingdee.BOS.BusinessEntity.K3BD.Report;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Contracts.K3BD
{
    public interface IWorkReportService
    {
        void SetReportInvisible(Context ctx);

        bool IsNotPushReport(Context ctx);

        WorkReport QueryWorkReport(Context ctx);

        List<FormReportItem> QueryFormReport(Context ctx);

        BusinessProcessReport QueryBusinessProcessReport(Context ctx);

        MyProcessReport QueryMyProcessReport(Context ctx);

        MonthReport QueryMonthReport(Context ctx);

        YearlyReport QueryYearlyReport(Context ctx);

        JSONArray QueryUserOnlineDurations(Context ctx);

        /// <summary>
        /// The overloads from here on repeat the earlier reads but take a DateTime month argument.
        /// </summary>
        WorkReport QueryWorkReport(Context ctx, System.DateTime month);

        List<FormReportItem> QueryFormReport(Context ctx, System.DateTime month); 

        BusinessProcessReport QueryBusinessProcessReport(Context ctx, System.DateTime month); 

        MyProcessReport QueryMyProcessReport(Context ctx, System.DateTime month); 

        MonthReport QueryMonthReport(Context ctx, System.DateTime month);
    }
}
