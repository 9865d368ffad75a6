/*
 * Archives and purges message-center data for one context, guarded by a lock record kept as JSON
 * under MessageCenterCleanupTaskKey in the user-parameter service. Run reads the record and takes
 * the lock unless IsUseTaskLock is off. It then derives current and history time windows from the
 * last run time and now through MessageCleanupRule, runs the channel plugins, moves messages to
 * history, and clears old history, logs and notice headers. The finally block releases the lock
 * and stamps the last run time, which MessageScheduleService reads to decide when to queue this
 * task.
 */
using Kingdee.BOS.App.MessageCenter.Cleanup;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using System;

namespace Kingdee.BOS.App.MessageCenter.Task
{

    /// <summary>
    /// 消息中心定时清理任务
    /// </summary>
    public class MessageCleanupTask : IMessageCleanupTask
    {
        /// <summary>
        /// 数据中心上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 是否开启任务锁
        /// </summary>
        public bool IsUseTaskLock { get; set; }

        /// <summary>
        /// 清理时间
        /// </summary>
        public DateTime? CleanupStartTime { get; set; }

        /// <summary>
        /// The lock stays on unless a caller sets IsUseTaskLock to false.
        /// </summary>
        public MessageCleanupTask()
        {
            //默认开启任务锁
            this.IsUseTaskLock = true;
        }


        /// <summary>
        /// 执行消息清理
        /// </summary>
        public void Run()
        {
            // Context must be set before Run, because every read and write below goes through it.
            if (this.Context == null)
            {
                throw new InvalidOperationException("the context is null.");
            }
            MessageCleanupTaskInfo cleanupTaskInfo = this.GetCleanupTaskInfo();
            // This early check avoids taking the lock when the record shows a running or errored
            // task; with the lock off, the state is ignored.
            if (!cleanupTaskInfo.TaskIsReady() && this.IsUseTaskLock)
            {
                //正在运行 则退出
                LogHelper.Debug("the message cleanup task is not ready,because the task is runing or error status.");
                return;
            }
            MessageCleanupRule cleanupRule = new MessageCleanupRule(this.Context);
            if (!cleanupRule.IsEnabled())
            {
                //未启用
                LogHelper.Debug("the message cleanup rule is not enabled.");
            }

            if (!cleanupRule.IsMatch())
            {
                //未匹配
                LogHelper.Debug("the message cleanup rule is not match.");
            }

            // With the lock on, the work runs only when TryLockTask wins; with it off, the work
            // always runs.
            if ((this.IsUseTaskLock && this.TryLockTask()) || !this.IsUseTaskLock)
            {
                try
                {
                    //获取当前时间和上一次执行时间
                    DateTime lastTask = cleanupTaskInfo.GetLastTime();
                    // CleanupStartTime, when set, overrides the stored last run time, and a record
                    // with no last time falls back to a fixed start date.
                    if (this.CleanupStartTime != null)
                    {
                        lastTask = this.CleanupStartTime.Value;
                    }
                    if (lastTask == DateTime.MinValue)
                    {
                        lastTask = new DateTime(2021, 10, 1);
                    }

                    DateTime now = DateTime.Now;
                    // The rule maps both instants to boundaries: the current window runs from the
                    // last run's boundary to now's, and the history window is derived the same way
                    // with GetHistoryClearTime.
                    DateTime lastTaskTime = cleanupRule.GetClearTime(lastTask);
                    DateTime nowTaskTime = cleanupRule.GetClearTime(now);

                    DateTime lastHistroyTaskTime = cleanupRule.GetHistoryClearTime(lastTask);
                    DateTime nowHistoryTaskTime = cleanupRule.GetHistoryClearTime(now);

                    CleanupContext cleanupContext = new CleanupContext()
                    {
                        Context = this.Context,
                        EndTime = nowTaskTime,
                        StartTime = lastTaskTime,
                        HistoryStartTime = lastHistroyTaskTime,
                        HistoryEndTime = nowHistoryTaskTime
                    };

                    //清理消息时间 EndTime EndTime
                    MessageChannelCleanupPluginHanlder action = new MessageChannelCleanupPluginHanlder();
                    action.Execute(cleanupContext);


                    //更新消息数据
                    MessageWriter mw = new MessageWriter(this.Context);
                    // Archiving uses the current window; the clearing calls below use the history
                    // window.
                    mw.BackDataToHistroy(lastTaskTime, nowTaskTime);

                    //清理历史数据 HistoryStartTime HistoryEndTime
                    mw.ClearHistroy(lastHistroyTaskTime, nowHistoryTaskTime);

                    //更新消息日志
                    MessageLogWriter mlw = new MessageLogWriter(this.Context);
                    mlw.Clear(lastHistroyTaskTime, nowHistoryTaskTime);

                    //更新消息头历史数据
                    NoticeMsgWriter nmw = new NoticeMsgWriter(this.Context);
                    nmw.Clear(lastHistroyTaskTime, nowHistoryTaskTime);

                    //更新任务时间
                    cleanupRule.SetNext();

                }
                catch (Exception ex)
                {
                    // Failures are logged, not rethrown, and the remaining steps, including
                    // SetNext, are skipped.
                    LogHelper.Error(ex, "the message cleanup task run is error.dataCenterName:{0}", this.Context.DataCenterName);
                }
                finally
                {
                    // The lock is released even after a failure, so TryUnLock records a new last
                    // run time for failed runs too.
                    if (this.IsUseTaskLock)
                    {
                        //释放任务锁
                        this.TryUnLock();
                    }
                }
            }
        }


        /// <summary>
        /// 获取任务锁
        /// </summary>
        /// <returns></returns>
        private bool TryLockTask()
        {
            // The lock is taken by write-then-read: this re-reads the record, writes a new task id
            // with a locked state, reads the record back, and succeeds only if CheckVaildLockTask
            // confirms the stored lock belongs to that id. When two runs write at once, the later
            // write stands and the other run backs out.
            MessageCleanupTaskInfo cleanupTaskInfo = this.GetCleanupTaskInfo();
            if (!cleanupTaskInfo.TaskIsReady())
            {
                return false;
            }
            //生成taskid
            string taskid = cleanupTaskInfo.CreatNewTask();
            //更新任务状态为 running
            cleanupTaskInfo.SetLock(taskid);
            //读写操作
            this.SaveCleanupTaskInfo(cleanupTaskInfo);

            //再读出任务状态 如果还是运行状态 表示获取到任务锁
            cleanupTaskInfo = this.GetCleanupTaskInfo();

            if (!cleanupTaskInfo.CheckVaildLockTask(taskid))
            {
                LogHelper.Debug("lock meassage cleanup task is failed.current task id:{0},lockedstate:{1},lockedtask:{2}", taskid, cleanupTaskInfo.TaskState, cleanupTaskInfo.TaskId);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 释放任务锁
        /// </summary>
        /// <returns></returns>
        private bool TryUnLock()
        {
            //释放任务锁
            MessageCleanupTaskInfo cleanupTaskInfo = this.GetCleanupTaskInfo();
            //更新为ready状态
            cleanupTaskInfo.SetUnLock();
            //更新执行时间
            cleanupTaskInfo.SetLastTime(DateTime.Now);
            // Writes back a ready state and now as the last run time, which
            // MessageScheduleService's one-day check reads.
            this.SaveCleanupTaskInfo(cleanupTaskInfo);

            return true;
        }

        /// <summary>
        /// 读取任务清理记录
        /// </summary>
        /// <returns></returns>
        private MessageCleanupTaskInfo GetCleanupTaskInfo()
        {
            IUserParameterService ups = ServiceFactory.GetUserParameterService(this.Context);
            // The record is stored under a fixed key with user id -1, and SaveCleanupTaskInfo
            // writes the same key and id.
            string json = ups.Load(this.Context, "MessageCenterCleanupTaskKey", -1, mainOrgId: "");

            MessageCleanupTaskInfo cleanupTaskInfo = MessageCleanupTaskInfo.Deserialize(json);

            return cleanupTaskInfo;
        }

        /// <summary>
        /// 保存任务信息
        /// </summary>
        /// <param name="cleanupTaskInfo"></param>
        private void SaveCleanupTaskInfo(MessageCleanupTaskInfo cleanupTaskInfo)
        {
            IUserParameterService ups = ServiceFactory.GetUserParameterService(this.Context);
            ups.Save(this.Context, "MessageCenterCleanupTaskKey", -1, cleanupTaskInfo.ToJsonString(), mainOrgId: "", isDapper: true);
        }
    }
}
