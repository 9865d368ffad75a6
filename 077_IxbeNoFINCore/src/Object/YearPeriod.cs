/*
 * Represents an accounting year and period together with start and end dates. It also provides two
 * helpers. GetDateByPeriod clamps a business date into the range StartDate to EndDate. AddPeriod
 * moves the year and period by a period count, assuming 12 periods per year.
 */
using System;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// 会计年期
    /// </summary>
    [Serializable]
    public class YearPeriod
    {
        /// <summary>
        /// 年
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// 期间
        /// </summary>
        public int Period { get; set; }
        /// <summary>
        /// 开始年份
        /// </summary>
        public int StartYear { get; set; }
        /// <summary>
        /// 开始期间
        /// </summary>
        public int StartPeriod { get; set; }
        /// <summary>
        /// 是否已结束初始化
        /// </summary>
        public bool IsEndInitial { get; set; }
        /// <summary>
        /// 年初日期
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 年末日期
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 下一会计期间的第一天
        /// </summary>
        public DateTime NextPeriodStartDate
        {
            get { return this.EndDate.AddDays(1); }
        }

        /// <summary>
        /// 根据单据的业务日期判断此单据应该走哪个期间的账表数据，例如现在会计期间是5期，但是用户录入的单据在52期间，此处要返回5.  MCNU-1000237
        /// </summary>
        /// <param name="dateCur"></param>
        /// <returns></returns>
        public DateTime GetDateByPeriod(DateTime dateCur)
        {
            DateTime ret;
            // The range check uses NextPeriodStartDate, which is the day after EndDate. Dates
            // before StartDate and dates on or after that day both return EndDate. For example,
            // with the range Jan 1–Dec 31, the date Feb 3 of the next year returns Dec 31.
            if (dateCur < this.NextPeriodStartDate && dateCur >= this.StartDate)
            {
                ret = dateCur;
            }
            else
            {
                ret = this.EndDate;
            }
            return ret;
        }

        public YearPeriod AddPeriod(int period)
        {
            // Flattens the year and period into one count with 12 periods per year. For example,
            // year 2023 period 11 gives 24287.
            int iYearPeriod = this.Year * 12 + this.Period;
            iYearPeriod += period;

            int year = 0;
            int span = 0;
            int iMonth = iYearPeriod % 12;
            // A remainder of 0 means period 12 of the previous year. For example, 24287 + 1 =
            // 24288 becomes year 2023, period 12, and 24287 + 2 = 24289 becomes year 2024, period
            // 1.
            if (iMonth == 0)
            {
                year = iYearPeriod / 12 - 1;
                span = 12;
            }
            else
            {
                year = iYearPeriod / 12;
                span = iMonth;
            }
            // The new object receives only Year and Period. Its dates, start fields and
            // IsEndInitial keep their defaults.
            YearPeriod yp = new YearPeriod();
            yp.Year = year;
            yp.Period = span;
            return yp;
        }
    }
}
