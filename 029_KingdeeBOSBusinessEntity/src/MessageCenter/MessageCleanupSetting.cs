/*
 * Holds the schedule and retention rules for clearing old messages, and saves them as JSON under a
 * fixed parameter key. The constructor seeds the defaults and sets a first run time at the next
 * 02:00. ComputeNextTime later moves the run time to today's or tomorrow's ClearTime, and
 * GetClearDateTime returns that value. The run time is held as a DateTime but exposed as a
 * formatted string so it can be serialized; a string that does not parse leaves the previous value
 * in place.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    /// <summary>
    /// 消息清除设置信息
    /// </summary>
    public class MessageCleanupSetting
    {
        //保存在参数表的key
        public const string CleanupSettingKey = "WarnClearRuleSettingKey";

        //是否启用清除功能
        public bool IsEnabled { get; set; }

        //保留未读的天数
        public int LastDay { get; set; }

        //保留已读的天数
        public int HistoryLastDay { get; set; }

        //单日清除时间
        public string ClearTime { get; set; }

        //下一次计算执行时间
        private DateTime _nextTime { get; set; }
        /// <summary>
        /// Serialized form of the next run time. Reading formats it to whole seconds. Writing goes
        /// through MessageCleanupTaskInfo.TryParseTime, so text that does not parse keeps the
        /// current value.
        /// </summary>
        public string NextTime
        {
            get { return _nextTime.ToString("yyyy-MM-dd HH:mm:ss"); }
            set
            {
                _nextTime = MessageCleanupTaskInfo.TryParseTime(value, _nextTime);
            }
        }

        // 任务计算的状态 
        public int TaskState { get; set; }

        #region 构造
        public MessageCleanupSetting()
        {
            //默认是开启的
            IsEnabled = true;
            //默认保留未读的天数是7天
            LastDay = 7;
            //默认保留已读的天数是30天
            HistoryLastDay = 30;
            //默认清除时间2点开始
            ClearTime = "02:00";
            // The first run time is fixed at 02:00 here, independent of ClearTime. At 01:30 it
            // becomes 02:00 today; at 02:00:01 it becomes 02:00 tomorrow. Exactly 02:00 is not
            // later than 02:00, so it stays today.
            var now = DateTime.Now;
            if (now > now.Date.AddHours(2))
            {
                _nextTime = now.Date.AddDays(1).AddHours(2);
            }
            else
            {
                _nextTime = now.Date.AddHours(2);
            }
        }
        #endregion

        /// <summary>
        /// 获取清理时间
        /// </summary>
        public DateTime GetClearDateTime()
        {
            return _nextTime;
        }

        /// <summary>
        /// 计算下一次执行时间
        /// </summary>
        public void ComputeNextTime()
        {
            //最近一次执行时间
            var now = DateTime.Now;

            //下一次执行时间
            var nextTime = _nextTime;

            DateTime dt;
            // Combines today's date, ClearTime and ":00" seconds, so "02:00" becomes today at
            // 02:00:00. If ClearTime is empty or not a valid time, the parse fails and the stored
            // next time is used as the starting point instead.
            if (DateTime.TryParse(string.Format("{0} {1}:00", now.ToString("yyyy-MM-dd"), ClearTime), out dt))
            {
                nextTime = dt;
            }
            //是否已过当天中的计划时间
            if (nextTime < now)
            {
                nextTime = nextTime.AddDays(1);
            }

            _nextTime = nextTime;
        }

        #region Json 序列与反序列化 
        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public string ToJsonString()
        {
            return KDObjectConverter.SerializeObject(this);
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="strJson">json 字符串</param>
        /// <returns></returns>
        public static MessageCleanupSetting Deserialize(string strJson)
        {
            var messageSetting = new MessageCleanupSetting();
            try
            {
                // Null or empty JSON returns the constructor defaults without attempting a parse.
                if (string.IsNullOrEmpty(strJson))
                {
                    return messageSetting;
                }
                messageSetting = KDObjectConverter.DeserializeObject<MessageCleanupSetting>(strJson);
                return messageSetting;

            }
            catch (Exception ex)
            {
                // Any deserialization error is logged, and the instance built at the top of the
                // method is returned with its defaults.
                Kingdee.BOS.Log.Logger.Error("MSGC",
                    string.Format("MessageCleanunSetting Deserialize Error msg:{0}", ex.Message), ex);
                return messageSetting;
            }

        }
        #endregion
    }
}
