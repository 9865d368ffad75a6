/*
 * Builds the write-off queue for the one-week policy: for each write-off object it finds the
 * Monday-to-Sunday week that holds the request date and queues four units that search only inside
 * that week. The order is fixed for each object: forward from the request date to Sunday over the
 * ascending forecasts, then backward from Monday to the request date over the descending
 * forecasts, then the same two searches over the second ascending and descending lists.
 */
using System;
using IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.WriteOffStrategy
{
    /// <summary>
    /// 核销一周策略
    /// </summary>
    public class WriteOffOneWeek : AbstractWriteOffStrategy
    {
        protected override void BuildWriteOffQueue()
        {           
            // 遍历核销对象
            foreach (WriteOffObject loopObj in this.WriteOffObjects)
            {
                // Example: a Wednesday request date gives a Monday two days earlier and a Sunday
                // four days later. A Sunday request date gives a window from the Monday six days
                // before up to itself.
                DateTime mondayDate = GetWeekFirstDay(loopObj.ReqDate);
                DateTime sudayDate = mondayDate.AddDays(6);
                this.WriteOffUnitQueue.Enqueue(CreateWriteOffUnit(loopObj, AscForecastObjects, loopObj.ReqDate, sudayDate));
                this.WriteOffUnitQueue.Enqueue(CreateWriteOffUnit(loopObj, DescForecastObjects, mondayDate, loopObj.ReqDate));
                this.WriteOffUnitQueue.Enqueue(CreateWriteOffUnit(loopObj, AscForecastObjects2, loopObj.ReqDate, sudayDate));
                this.WriteOffUnitQueue.Enqueue(CreateWriteOffUnit(loopObj, DescForecastObjects2, mondayDate, loopObj.ReqDate));
            }
        }
        /// <summary>
        ///  获取日期在本周的第一天
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        private DateTime GetWeekFirstDay(DateTime datetime)
        {
            // Every DayOfWeek value has a case, so the initial value is always replaced. AddDays
            // keeps the time of day, so the returned Monday carries the same time as the input.
            DateTime firstDate = datetime;
            switch (datetime.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    firstDate = datetime;
                    break;
                case DayOfWeek.Tuesday:
                    firstDate = datetime.AddDays(-1);
                    break;
                case DayOfWeek.Wednesday:
                    firstDate = datetime.AddDays(-2);
                    break;
                case DayOfWeek.Thursday:
                    firstDate = datetime.AddDays(-3);
                    break;
                case DayOfWeek.Friday:
                    firstDate = datetime.AddDays(-4);
                    break;
                case DayOfWeek.Saturday:
                    firstDate = datetime.AddDays(-5);
                    break;
                case DayOfWeek.Sunday:
                    firstDate = datetime.AddDays(-6);
                    break;
            }
            return firstDate;
        }
    }
}
