/*
 * Tracks which clean-up run holds the task lock and when it took it. CreatNewTask makes an ID.
 * SetLock records an ID with state -1 and the lock time, CheckVaildLockTask tests whether a given
 * ID still holds the lock, and SetUnLock returns the state to 0. TaskIsReady decides whether a new
 * run may start. The times are private DateTimes exposed as formatted strings so the object
 * round-trips through JSON; TryParseTime does that parsing and is shared with
 * WarnClearRuleSetting.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using System;

namespace Kingdee.BOS.Core.Warn
{
    /// <summary>
    /// 规则清理任务
    /// </summary>
    public class WarnClearRuleTaskInfo
    {
        /// <summary>
        /// 任务数据存储Key
        /// </summary>
        public const string WarnClearRuleTaskKey = "WarnClearRuleTaskKey"; 
        /// <summary>
        /// 任务状态
        /// </summary>
        public int TaskState { get; set; }
        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskId { get; set; }
        private DateTime _lastTime { get; set; }
        /// <summary>
        /// 上次执行成功时间
        /// </summary>
        public string LastTime 
        { 
            get 
            {
                return this._lastTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            set 
            {
                // Unparsable text keeps the current value.
                this._lastTime = TryParseTime(value, this._lastTime);
            }
        }
        private DateTime _lockTime { get; set; }

        public string LockTime
         {
            get 
            {
                return this._lockTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            set 
            {
                this._lockTime = TryParseTime(value, this._lockTime);
            }
        }
        public WarnClearRuleTaskInfo()
        {
            this.TaskState = 0;
            this._lastTime = DateTime.MinValue;
            this._lockTime = DateTime.MinValue;
        }
        /// <summary>
        /// 清理任务是否已就绪
        /// </summary>
        /// <returns></returns>
        public bool TaskIsReady()
        {
            // State 0 is ready. States -1 and 1 count as taken until five hours after the lock
            // time, after which a new run may start; for example, a lock taken at 01:00 is ready
            // again after 06:00. Any other state is never ready.
            if (this.TaskState == 0)
            {
                return true;
            }
            else if (this.TaskState == -1 || this.TaskState == 1)
            {
                //锁定时间后5个小时认为失效
                if (this._lockTime.AddHours(5) < DateTime.Now)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 设置锁定状态
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public void SetLock(string taskId)
        {
            this._lockTime = DateTime.Now;
            // The lock time and state are stamped together, and the five-hour expiry in
            // TaskIsReady counts from this moment.
            this.TaskState = -1;
            this.TaskId = taskId;
        }
        /// <summary>
        /// 设置为未就绪状态
        /// </summary>
        public void SetUnLock()
        {
            // Only the state is reset; TaskId and the lock time remain.
            this.TaskState = 0;
        }
        /// <summary>
        /// 创建新任务
        /// </summary>
        /// <returns></returns>
        public string CreatNewTask()
        {
            // A GUID without hyphens gives a 32-character hex ID. It is stored as the current
            // TaskId, but the state is not changed.
            string taskId = Guid.NewGuid().ToString().Replace("-", "");
            this.TaskId = taskId;
            return taskId;
        }
        /// <summary>
        /// 检测任务是否可用
        /// </summary>
        /// <param name="strTaskId"></param>
        /// <returns></returns>
        public bool CheckVaildLockTask(string strTaskId)
        {
            // Fails once the task has been relocked with a different ID, or after SetUnLock.
            return this.TaskState == -1 && this.TaskId == strTaskId;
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
        public static WarnClearRuleTaskInfo Deserialize(string strJson)
        {
            WarnClearRuleTaskInfo taskInfo = new WarnClearRuleTaskInfo();
            try
            {
                // Empty JSON gives a fresh, ready task; malformed JSON is logged at debug level
                // and also gives a fresh task.
                if (string.IsNullOrEmpty(strJson))
                {
                    return taskInfo;
                }
                taskInfo = KDObjectConverter.DeserializeObject<WarnClearRuleTaskInfo>(strJson);
                return taskInfo;
            }
            catch (Exception ex)
            {
                Logger.Debug("BAS", string.Format("msg:{0}", ex.Message));
            }
            return taskInfo;
        }

        public static DateTime TryParseTime(string strTime,DateTime defaultTime)
        {
            DateTime dateTime;
            // Parsing follows the current culture; null or unparsable text returns defaultTime.
            if (DateTime.TryParse(strTime, out  dateTime))
            {
                return dateTime;
            }
            return defaultTime;
        }
    }
}
