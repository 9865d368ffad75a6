/*
 * Records who holds the message cleanup task and since when, so a worker can tell whether it may
 * run it; the state is saved as JSON under a fixed key. A worker checks TaskIsReady, takes the
 * task with SetLock, confirms it still holds the task with CheckVaildLockTask, and calls SetUnLock
 * after the cleanup finishes. A lock older than five hours counts as abandoned and can be taken
 * over. Times are held as DateTime values, exposed as formatted strings, and parsed back through
 * TryParseTime, which MessageCleanupSetting also uses.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageCleanupTaskInfo
    {
        //保存在参数表的key
        public const string CleanupTaskKey = "MessageCenterCleanupTaskKey";

        //消息计算的状态
        public int TaskState { get; set; }

        //任务编号
        public string TaskId { get; set; }

        private DateTime _lastTime { get; set; }
        //最后一次计算时间
        public string LastTime
        {
            // Formatted to whole seconds, so fractions of a second are lost on a save and reload.
            get { return _lastTime.ToString("yyyy-MM-dd HH:mm:ss"); }
            set
            {
                _lastTime = TryParseTime(value, _lastTime);
            }
        }

        private DateTime _lockTime { get; set; }
        //任务锁定时间
        public string LockTime
        {
            get { return _lockTime.ToString("yyyy-MM-dd HH:mm:ss"); }
            set { _lockTime = TryParseTime(value, _lockTime); }
        }

       

        #region 构造
        public MessageCleanupTaskInfo()
        {
            TaskState = 0;
            // MinValue stands for "never computed" and "never locked". A MinValue lock time is
            // always more than five hours old in TaskIsReady.
            _lastTime = DateTime.MinValue;
            _lockTime = DateTime.MinValue;
        }
        #endregion

        /// <summary>
        /// 消息计算任务是否准备好
        /// </summary>
        /// <returns></returns>
        public bool TaskIsReady()
        {
            //未计算,则直接返回 true
            if (TaskState == 0)
            {
                // State 0 means no one holds the task.
                return true;
            }
            //锁定计算中 且锁定时间大于 5小时 ,则抢占计算(杀锁定)
            if ((TaskState == -1 || TaskState == 1))
            {
                // States -1 and 1 count as held. The hold is ignored once the lock time is more
                // than five hours old; for example, a lock taken at 01:00 is free again after
                // 06:00. Any other state value returns false.
                if (_lockTime.AddHours(5) < DateTime.Now)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 锁定当前计算任务
        /// </summary>
        /// <param name="taskId">任务编号</param>
        public void SetLock(string taskId)
        {
            // The lock time is stamped now, which starts the five-hour takeover window that
            // TaskIsReady checks.
            _lockTime = DateTime.Now;
            TaskState = -1;
            TaskId = taskId;
        }

        /// <summary>
        /// 取消设置锁(完成清除动作才调用)
        /// </summary>
        public void SetUnLock()
        {
            // Only the state is reset; TaskId and the lock time stay. The former holder's
            // CheckVaildLockTask call now fails because the state is no longer -1.
            TaskState = 0;
        }

        /// <summary>
        /// 获取最后计算时间
        /// </summary>
        public DateTime GetLastTime()
        {
            return _lastTime;
        }

        /// <summary>
        /// 设置最后计算时间
        /// </summary>
        /// <param name="time">时间</param>
        public void SetLastTime(DateTime time)
        {
            // Keeps only the latest time. An earlier or equal time is ignored, so out-of-order
            // calls cannot move the mark backwards.
            if (time > _lastTime)
            {
                _lastTime = time;
            }
        }

        /// <summary>
        /// 创建一个新的任务Id
        /// </summary>
        /// <returns>任务 Id</returns>
        public string CreatNewTask()
        {
            // The GUID without dashes, 32 hex characters. Only TaskId is set; the state and the
            // lock time are not touched.
            var taskId = Guid.NewGuid().ToString().Replace("-", "");
            TaskId = taskId;
            return taskId;
        }

        /// <summary>
        /// 校验任务是否有效处理锁定任务.
        /// </summary>
        /// <param name="strTaskId">任务</param>
        /// <returns>成功返回True,否则返回False</returns>
        public bool CheckVaildLockTask(string strTaskId)
        {
            // True only while the state is -1 and the given id holds the task. State 1 fails this
            // check even though TaskIsReady treats it as held.
            return this.TaskState == -1 && this.TaskId == strTaskId;
        }

        #region Json 序列与反序列化 

        /// <summary>
        /// Json序列化
        /// </summary>
        public string ToJsonString()
        {
            return KDObjectConverter.SerializeObject(this);
        }

        /// <summary>
        /// Json 反序列化
        /// </summary>
        /// <param name="strJson">json 字符串</param>
        /// <returns>MessageCleanupTaskInfo </returns>
        public static MessageCleanupTaskInfo Deserialize(string strJson)
        {
            MessageCleanupTaskInfo messageTaskInfo = new MessageCleanupTaskInfo();
            try
            {
                if (string.IsNullOrEmpty(strJson))
                {
                    return messageTaskInfo;
                }
                // Null or empty input returns the fresh constructor instance, with state 0, which
                // TaskIsReady reports as ready.
                messageTaskInfo = KDObjectConverter.DeserializeObject<MessageCleanupTaskInfo>(strJson);
                return messageTaskInfo;
            }
            catch (Exception ex)
            {
                // Errors are logged only at debug level, and the default instance is returned,
                // which also reports as ready.
                Logger.Debug("BAS", string.Format("msg:{0}", ex.Message));
                return messageTaskInfo;
            }
        }

        /// <summary>
        /// 时间转换
        /// </summary>
        /// <param name="strTime">字符串</param>
        /// <param name="defaultTime">默认时间</param>
        /// <returns>DateTime</returns>
        public static DateTime TryParseTime(string strTime, DateTime defaultTime)
        {
            DateTime dt;
            // On failure the fallback is returned; the callers in these files pass the field's
            // current value, so bad text leaves the field unchanged.
            if (DateTime.TryParse(strTime, out dt))
            {
                return dt;
            }
            else
            {
                return defaultTime;
            }
        }
        #endregion
    }
}
