/*
 * Holds the schedule for the warning clean-up job and works out when it next runs. The next run
 * time is kept in a private DateTime and exposed as NextTime, a string in yyyy-MM-dd HH:mm:ss
 * form, so it survives JSON round trips through KDObjectConverter. The constructor sets the first
 * run on ClearDay at 02:00. ComputeNextTime moves the run to the next month's ClearDay once that
 * day is reached, and applies ClearTime.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using System;

namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 规则清理设置
    /// </summary>
    public class WarnClearRuleSetting
    {
        /// <summary>
        /// 规则设置字符串
        /// </summary>
        public const string WarnClearRuleSettingKey = "WarnClearRuleSettingKey";
        /// <summary>
        /// 是否启用清理规则
        /// 默认 ：true
        /// </summary>
        public bool IsEnabled { get; set; }
        /// <summary>
        /// //保留当前时间上一个月;
        /// 默认 1
        /// </summary>
        public int LastMonth { get; set; }
        /// <summary>
        /// 清理任务的日期
        /// 默认 ： 2
        /// </summary>
        public int ClearDay { get; set; }
        /// <summary>
        /// 清理任务时间
        /// 默认：02:00
        /// </summary>
        public string ClearTime { get; set; }
        /// <summary>
        /// 下次执行时间
        /// </summary>
        public string NextTime
        {
            get
            {
                return this._nextTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            set
            {
                // Text that does not parse keeps the previous time.
                this._nextTime = WarnClearRuleTaskInfo.TryParseTime(value, this._nextTime);
            }
        }
        /// <summary>
        /// 任务状态
        /// </summary>
        public int TaskState { get; set; }
        /// <summary>
        /// 下次执行日期
        /// </summary>
        private DateTime _nextTime { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public WarnClearRuleSetting()
        {
            this.ClearDay = 2;
            this.IsEnabled = true;
            this.LastMonth = 1;
            //默认2：0
            this.ClearTime = "02:00";

            DateTime now = DateTime.Now;
            
            //日期大于默认清理时间天数
            if (now.Day > this.ClearDay)
            {
                // Past the clear day, the first run goes to next month. Example: constructed on
                // the 15th with ClearDay 2, it gives the 2nd of next month at 02:00; constructed
                // on the 1st or 2nd, it stays in this month.
                DateTime nextDate = now.Date.AddMonths(1);
                this._nextTime = new DateTime(nextDate.Year, nextDate.Month, this.ClearDay, 2, 0, 0);
                
            }
            else
            {
                // On the clear day itself, the time is still today at 02:00, even if that hour has
                // passed; ClearTime is not applied here.
                this._nextTime = new DateTime(now.Year, now.Month, this.ClearDay, 2, 0, 0);
            }

        }
        /// <summary>
        /// 获取下次清理时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetClearDateTime()
        {
            return this._nextTime;
        }
        /// <summary>
        /// 计算下次清理时间
        /// </summary>
        public void ComputeNextTime()
        {
            DateTime now = DateTime.Now;
            DateTime nextTime = this._nextTime;
            //日期大于默认清理时间天数
            if (now.Day >= this.ClearDay)
            {
                DateTime nextDate = now.Date.AddMonths(1);
                // The day is capped at the month's length. Example: ClearDay 31 computed on 31
                // January of a leap year gives 29 February.
                nextTime = new DateTime(nextDate.Year, nextDate.Month, Math.Min(this.ClearDay, DateTime.DaysInMonth(nextDate.Year, nextDate.Month)), 2, 0, 0);
            }
            else
            {
                nextTime = new DateTime(now.Year, now.Month, Math.Min(this.ClearDay, DateTime.DaysInMonth(now.Year, now.Month)), 2, 0, 0);
            }
            DateTime time;
            // ClearTime is appended to the yyyy-MM-dd date as text and parsed; if that fails, the
            // 02:00 time already set is kept.
            if (DateTime.TryParse(string.Format("{0} {1}:00", nextTime.ToString("yyyy-MM-dd"), this.ClearTime), out time))
            {
                nextTime = time;
            }
            this._nextTime = nextTime;
        }
        /// <summary>
        /// 获取JSON字符串
        /// </summary>
        /// <returns></returns>
        public string ToJsonString()
        {
            return KDObjectConverter.SerializeObject(this);
        }
        /// <summary>
        /// JSON反序列化
        /// </summary>
        /// <param name="strJson"></param>
        /// <returns></returns>
        public static WarnClearRuleSetting Deserialize(string strJson)
        {
            WarnClearRuleSetting setting = new WarnClearRuleSetting();
            try
            {
                // Null or empty JSON gives the defaults; malformed JSON is logged and the defaults
                // are returned as well.
                if (string.IsNullOrEmpty(strJson))
                {
                    return setting;
                }
                setting = KDObjectConverter.DeserializeObject<WarnClearRuleSetting>(strJson);
                return setting;
            }
            catch (Exception ex)
            {
                Logger.Error("BUSWARN", string.Format("WarnClearRuleSetting Deserialize Error msg:{0}",ex.Message),ex);
            }
            return setting;
        }
    }
}
