/*
 * Works out a due date string for a bill from a stored receivable setting record. GetODDate loads
 * the record of form BD_RecSetCondition by id and stores the system time in a field. When the
 * end-month type is 2 it also stores the accounting period end in a field, then packs eleven OD
 * settings into a list that GetDateByConfirmType reads back by position. The confirm type picks
 * the rule: the bill date, the system time, a month and day offset, a month end, a fixed day of
 * month, or a cutoff-day month shift, some combined.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.AR.Common.BusinessEntity;
using IxbeNo.FIN.AR.Contracts;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.AR.App.Core
{
    public class PaySetConditionService : IPaySetConditionService
    {
        /// <summary>
        /// Written only by GetPeriodEndDate and read only by the end-period branch of
        /// GetDateByEndMonthType; while it is still DateTime.MinValue that branch yields an empty
        /// string.
        /// </summary>
        private DateTime periodEndDate;
        /// <summary>
        /// Captured at the start of each GetODDate call; the ManualToDetermine rule returns it as
        /// the date.
        /// </summary>
        private DateTime systemTime;
        /// <summary>
        /// Values 1 and 2 match the literals that GetPeriodEndDate and GetDateByEndMonthType test
        /// for the end-month type.
        /// </summary>
        public enum EndMonthType
        {
            NaturalEndMonth = 1,
            EndPeriod
        }
        /// <summary>
        /// Values 1 and 2 match the cases in GetDateByCrossMonth.
        /// </summary>
        public enum CrossMonthType
        {
            CurrentMonth = 1,
            NextMonth
        }
        /// <summary>
        /// Returns an empty string when no record loads for Id or billDate is DateTime.MinValue.
        /// The period end must be fetched before the dispatch because the end-period branch reads
        /// it from the field, not from a parameter.
        /// </summary>
        public string GetODDate(Context ctx, object Id, DateTime billDate)
        {
            IMetaDataService service = ServiceHelper.GetService<IMetaDataService>();
            IViewService viewService = ServiceHelper.GetService<IViewService>();
            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            this.systemTime = timeService.GetSystemDateTime(ctx);
            FormMetadata formMetadata = service.Load(ctx, "BD_RecSetCondition", true) as FormMetadata;
            BusinessInfo businessInfo = formMetadata.BusinessInfo;
            PaySetCondition paySetCondition = (PaySetCondition)viewService.LoadSingle(ctx, Id, businessInfo.GetDynamicObjectType());
            if (paySetCondition == null || billDate == DateTime.MinValue)
            {
                return string.Empty;
            }
            this.GetPeriodEndDate(ctx, paySetCondition.ODEndMonthType);
            List<int> oDParam = this.GetODParam(paySetCondition);
            return this.GetDateByConfirmType(billDate, oDParam);
        }

        /// <summary>
        /// The element order is a contract with GetDateByConfirmType, which reads indices 0 to 10
        /// by position; inserting or reordering an entry shifts every later setting.
        /// </summary>
        private List<int> GetODParam(PaySetCondition paySetCondition)
        {
            return new List<int>
            {
                paySetCondition.ODConfirmMethod,
                paySetCondition.ODEndMonthType,
                paySetCondition.ODDayToEndMonth,
                paySetCondition.ODFixedDayOne,
                paySetCondition.ODFixedDayTwo,
                paySetCondition.ODFixedDayThree,
                paySetCondition.ODFixedDayMatchWay,
                paySetCondition.ODMonth,
                paySetCondition.ODDay,
                paySetCondition.ODCrossMonthType,
                paySetCondition.ODEndMonthDate
            };
        }
        /// <summary>
        /// Looks up the period only for end-month type 2, the only type that reads periodEndDate.
        /// The period start goes into a discarded local and the end is written into the field by
        /// ref. The lookup is keyed on the context's current organization and GL, not on the bill
        /// date.
        /// </summary>
        private void GetPeriodEndDate(Context ctx, int endMonthType)
        {
            if (endMonthType != 2)
            {
                return;
            }
            long orgId = ctx.CurrentOrganizationInfo.ID;
            DateTime dateTime = default(DateTime);
            CommonFunction.GetPeriodOfDefaultAccSys(ctx, orgId, ref dateTime, ref this.periodEndDate, "GL");
        }
        /// <summary>
        /// An unmatched confirm type leaves the result empty. The AfterSeveral variants shift the
        /// bill date by months and then days before applying the month-end or fixed-day rule, and
        /// the NotNaturalMonths variants first move it by the cutoff-day rule.
        /// </summary>
        private string GetDateByConfirmType(DateTime billDate, List<int> listParams)
        {
            string result = string.Empty;
            AcountDayConfirmType acountDayConfirmType = (AcountDayConfirmType)listParams[0];
            int endMonthType = listParams[1];
            int dayToEndMonth = listParams[2];
            int fixedDayOne = listParams[3];
            int fixedDayTwo = listParams[4];
            int fixedDayThree = listParams[5];
            int fixedDayMatchWay = listParams[6];
            int monthsToAdd = listParams[7];
            int daysToAdd = listParams[8];
            int crossMonthType = listParams[9];
            int endMonthDate = listParams[10];
            switch (acountDayConfirmType)
            {
                case AcountDayConfirmType.TransactionDate:
                    result = DateTimeFormatUtils.ToString(billDate);
                    break;
                case AcountDayConfirmType.TheEndOfMonth:
                    result = this.GetDateByEndMonthType(billDate, endMonthType, dayToEndMonth);
                    break;
                case AcountDayConfirmType.FixedDate:
                    result = this.GetDateByFixedDay(billDate, fixedDayOne, fixedDayTwo, fixedDayThree, fixedDayMatchWay);
                    break;
                case AcountDayConfirmType.ManualToDetermine:
                    result = DateTimeFormatUtils.ToString(this.systemTime);
                    break;
                case AcountDayConfirmType.AfterSeveralDay:
                    {
                        // AddMonths runs first and clamps the day: a bill on the 31st plus one
                        // month into a 30-day month lands on the 30th, and one extra day then
                        // gives the 1st of the following month.
                        DateTime d = billDate.AddMonths(monthsToAdd);
                        result = DateTimeFormatUtils.ToString(d.AddDays((double)daysToAdd));
                        break;
                    }
                case AcountDayConfirmType.TheEndOfMonthAfterSeveralDay:
                    result = this.GetDateByEndMonthType(billDate.AddMonths(monthsToAdd).AddDays((double)daysToAdd), endMonthType, dayToEndMonth);
                    break;
                case AcountDayConfirmType.FixedDateAfterSeveralDay:
                    result = this.GetDateByFixedDay(billDate.AddMonths(monthsToAdd).AddDays((double)daysToAdd), fixedDayOne, fixedDayTwo, fixedDayThree, fixedDayMatchWay);
                    break;
                case AcountDayConfirmType.NotNaturalMonths:
                    // Always applies the next-month shift (type 2) and returns the shifted date
                    // itself, whatever the configured cross-month type.
                    result = DateTimeFormatUtils.ToString(this.GetDateByCrossMonth(2, billDate, endMonthDate));
                    break;
                case AcountDayConfirmType.TheEndOfMonthNotNaturalMonths:
                    {
                        DateTime endMonthBillDate = this.GetDateByCrossMonth(crossMonthType, billDate, endMonthDate);
                        result = this.GetDateByEndMonthType(endMonthBillDate, endMonthType, dayToEndMonth);
                        break;
                    }
                case AcountDayConfirmType.FixedDateNotNaturalMonths:
                    {
                        DateTime fixedDayBillDate = this.GetDateByCrossMonth(crossMonthType, billDate, endMonthDate);
                        result = this.GetDateByFixedDay(fixedDayBillDate, fixedDayOne, fixedDayTwo, fixedDayThree, fixedDayMatchWay);
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Month end is found by moving one month ahead, taking the 1st and stepping back a day.
        /// For a bill on the 15th of a 31-day month that gives the 31st, and dayToEndMonth 3 gives
        /// the 28th. Type 2 counts back from the stored period end instead; other types return
        /// empty.
        /// </summary>
        private string GetDateByEndMonthType(DateTime billDate, int endMonthType, int dayToEndMonth)
        {
            string result = string.Empty;
            DateTime dt = billDate.AddMonths(1);
            DateTime monthEnd = Convert.ToDateTime(dt.ToString("yyyy-MM-01")).AddDays(-1.0);
            switch (endMonthType)
            {
                case 1:
                    result = DateTimeFormatUtils.ToString(monthEnd.AddDays((double)(-(double)dayToEndMonth)));
                    break;
                case 2:
                    if (this.periodEndDate > DateTime.MinValue)
                    {
                        result = DateTimeFormatUtils.ToString(this.periodEndDate.AddDays((double)(-(double)dayToEndMonth)));
                    }
                    break;
            }
            return result;
        }
        /// <summary>
        /// Returns empty when all three fixed days are zero or the match way is not 1, 2 or 3. Each
        /// positive day adds a candidate in the previous, current and next month, and the sorted
        /// list gives the nearest one on each side.
        /// </summary>
        private string GetDateByFixedDay(DateTime billDate, int fixedDayOne, int fixedDayTwo, int fixedDayThree, int fixedDayMatchWay)
        {
            string result = string.Empty;
            if (fixedDayOne != 0 || fixedDayTwo != 0 || fixedDayThree != 0)
            {
                int[] source = new int[]
                {
                    fixedDayOne,
                    fixedDayTwo,
                    fixedDayThree
                };
                List<DateTime> list = new List<DateTime>();
                int[] array = source;
                for (int i = 0; i < array.Length; i++)
                {
                    int fixedDay = array[i];
                    if (fixedDay > 0)
                    {
                        list.Add(this.GetFixedDay(billDate.AddMonths(-1), fixedDay));
                        list.Add(this.GetFixedDay(billDate, fixedDay));
                        list.Add(this.GetFixedDay(billDate.AddMonths(1), fixedDay));
                    }
                }
                list.Sort();
                // prevFixedDate is the nearest candidate on or before billDate, and nextFixedDate the
                // nearest on or after. Both equal billDate when it falls on a fixed day.
                DateTime prevFixedDate = (from d in list
                                     where DateTime.Compare(d, billDate) <= 0
                                     select d).LastOrDefault<DateTime>();
                DateTime nextFixedDate = (from d in list
                                      where DateTime.Compare(d, billDate) >= 0
                                      select d).FirstOrDefault<DateTime>();
                // Match way 1 takes the nearer candidate, 2 the earlier and 3 the later.
                switch (fixedDayMatchWay)
                {
                    case 1:
                        {
                            // Example: fixed days 10 and 25 with a bill on the 20th give 10 days
                            // back and 5 ahead, so the 25th wins.
                            int days = (billDate - prevFixedDate).Days;
                            int daysToNext = (billDate - nextFixedDate).Days * -1;
                            if (days > daysToNext)
                            {
                                result = DateTimeFormatUtils.ToString(nextFixedDate);
                            }
                            else
                            {
                                if (days < daysToNext)
                                {
                                    result = DateTimeFormatUtils.ToString(prevFixedDate);
                                }
                                else
                                {
                                    // On a tie the candidate in the bill's own month wins, and the
                                    // later one if both are. With days 10 and 24 and a bill on the
                                    // 17th the 24th is chosen. With only day 5 and a bill on the
                                    // 20th of a 30-day month, the 5th of the same month beats the
                                    // 5th of the next.
                                    if (prevFixedDate.Month == billDate.Month && nextFixedDate.Month == billDate.Month)
                                    {
                                        result = DateTimeFormatUtils.ToString(nextFixedDate);
                                    }
                                    else
                                    {
                                        result = ((prevFixedDate.Month == billDate.Month) ? DateTimeFormatUtils.ToString(prevFixedDate) : DateTimeFormatUtils.ToString(nextFixedDate));
                                    }
                                }
                            }
                            break;
                        }
                    case 2:
                        result = DateTimeFormatUtils.ToString(prevFixedDate);
                        break;
                    case 3:
                        result = DateTimeFormatUtils.ToString(nextFixedDate);
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Clamps the day to the month length, so fixed day 31 in a 30-day month becomes the 30th;
        /// rebuilding the date from a year-month-day string drops billDate's time of day.
        /// </summary>
        private DateTime GetFixedDay(DateTime billDate, int fixedDay)
        {
            int num = DateTime.DaysInMonth(billDate.Year, billDate.Month);
            if (fixedDay > num)
            {
                return DateTime.Parse(string.Format("{0}-{1}-{2}", billDate.Year, billDate.Month, num));
            }
            return DateTime.Parse(string.Format("{0}-{1}-{2}", billDate.Year, billDate.Month, fixedDay));
        }
        /// <summary>
        /// Type 1 moves a bill on or before the cutoff day back one month; type 2 moves a bill
        /// after the cutoff to the 1st of the next month. With cutoff 25, a bill on the 26th under
        /// type 2 becomes the 1st of the next month. Any other type returns billDate unchanged.
        /// </summary>
        private DateTime GetDateByCrossMonth(int crossMonthType, DateTime billDate, int endMonthDate)
        {
            DateTime result = billDate;
            int num = crossMonthType;
            switch (num)
            {
                case 1:
                    if (billDate.Day <= endMonthDate)
                    {
                        result = billDate.AddMonths(-1);
                    }
                    else
                    {
                        result = billDate;
                    }
                    break;
                case 2:
                    if (billDate.Day <= endMonthDate)
                    {
                        result = billDate;
                    }
                    else
                    {
                        result = Convert.ToDateTime(billDate.AddMonths(1).ToString("yyyy-MM-01"));
                    }
                    break;
            }
            return result;
        }
    }
}
