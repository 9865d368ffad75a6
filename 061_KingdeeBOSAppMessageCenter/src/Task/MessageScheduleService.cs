/*
 * Schedule entry for the message center: it runs the ad-message task inline, then queues the
 * cleanup task on a background worker when cleanup is due. The due check reads the same cleanup
 * record that MessageCleanupTask keeps, and RunMessageCleanup is the delegate the worker calls.
 */
using Kingdee.BOS.App.MessageCenter.MessageSet;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using System;
using Kingdee.BOS.App.MessageCenter.Log;

namespace Kingdee.BOS.App.MessageCenter.Task
{
    /// <summary>
    /// 消息中心计划执行服务入口
    /// </summary>
    public class MessageScheduleService : IScheduleService
    {
        public void Run(Context ctx, Schedule schedule)
        {
            LogHelper.Debug("the message schuedule service run begin.");

            //广告任务
            SendAdMsgTask adTask =new SendAdMsgTask();
            adTask.Run(ctx, schedule);


            //定时清理
            MessageCleanupTaskInfo cleanupTaskInfo = this.GetCleanupTaskInfo(ctx);
            // Cleanup is due when the last cleanup is more than a day old, e.g. last run at 08:00
            // yesterday and now 08:01 today; the app setting _messageCenterCleanupTaskRunModel set
            // to "test" forces a run on every schedule call.
            if (cleanupTaskInfo.GetLastTime().AddDays(1) < DateTime.Now || (KDConfiguration.Current != null
                && KDConfiguration.Current.GetAppSettingItemValue("_messageCenterCleanupTaskRunModel") == "test"))
            {
                //如果最近一次任务执行时间距当前时间超过1天 或处于测试模式 则开启异步执行

                MessageAsyncTask async = new MessageAsyncTask("cleanupAsyncTask", ctx,this.RunMessageCleanup, ctx);
                // Queued runs can overlap; MessageCleanupTask's default lock lets only one of them
                // do the work.
                async.Start();
            }

            LogHelper.Debug("the message schuedule service run end.");
        }



        /// <summary>
        /// 异步执行清理
        /// </summary>
        /// <param name="obj"></param>
        public void RunMessageCleanup(object obj)
        {
            try
            {
                LogHelper.Debug("mesage cleanup run beguin.");

                // The context arrives as the task's Data; anything else leaves ctx null, so
                // MessageCleanupTask.Run throws and the catch logs the error.
                Context ctx = obj as Context;
                MessageCleanupTask cleanuptask = new MessageCleanupTask() { Context = ctx };
                cleanuptask.Run();
                LogHelper.Debug("mesage cleanup run end.");
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "message cleanup run is error.");
            }

        }

        /// <summary>
        /// 读取任务清理记录
        /// </summary>
        /// <returns></returns>
        private MessageCleanupTaskInfo GetCleanupTaskInfo(Context context)
        {
            IUserParameterService ups = ServiceFactory.GetUserParameterService(context);
            string json = ups.Load(context, "MessageCenterCleanupTaskKey", -1, mainOrgId: "");
            MessageCleanupTaskInfo cleanupTaskInfo = MessageCleanupTaskInfo.Deserialize(json);
            return cleanupTaskInfo;
        }

    }
}
