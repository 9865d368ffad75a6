/*
 * Declares proxy calls that look up accounting years, periods and their date ranges by account
 * book, calendar or accounting policy.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceFacade.PelvaRaFx.Interface
{
    public interface IGLServiceProxy
    {
        //GetYearPeriodByDate
        Tuple<int, int> GetYearPeriodByDate(int iAcctBookID, string strDate);

        //GetPeriodDate
        Tuple<DateTime, DateTime> GetPeriodDate(int iAcctBookID, int year, int period);

        Dictionary<string, string> GetAcctBookYearAndPeriod(long bookId, long calendarId);

        JSONObject GetYearPeriodInfoByPolicy(long policyID, DateTime? date = null);

        /// <summary>
        /// Either returned bound may be null.
        /// </summary>
        Tuple<DateTime?, DateTime?> GetPeriodDateByAcctPolicy(long acctPolicyId, int year, int period);
    }
}
