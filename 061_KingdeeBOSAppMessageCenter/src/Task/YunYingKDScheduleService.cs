/*
 * Schedule entry that runs ParseYunYingKDMsgTemplateTask and then ParseYunYingKDMsgSetTask with
 * the same context and schedule; an exception in the first skips the second.
 */
using Kingdee.BOS.App.MessageCenter.MessageSet;
using Kingdee.BOS.App.MessageCenter.MessageTemplate;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.App.MessageCenter.Task
{
    /// <summary>
    /// 云营消息解析计划任务
    /// </summary>
    public class YunYingKDScheduleService : IScheduleService
    {
        public void Run(Context ctx, Schedule schedule)
        {
            //解析消息模板
            ParseYunYingKDMsgTemplateTask taskTemplate = new ParseYunYingKDMsgTemplateTask();
            taskTemplate.Run(ctx, schedule);

            //解析消息订阅设置
            ParseYunYingKDMsgSetTask taskSet = new ParseYunYingKDMsgSetTask();
            taskSet.Run(ctx, schedule);
        }
    }
}
