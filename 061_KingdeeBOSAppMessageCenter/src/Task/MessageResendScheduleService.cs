/*
 * Schedule entry that resends messages due at the system time reported by the time service. Items
 * are read for that time and, when any exist, are passed with the same time to the writer.
 */
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.MessageCenter;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Task
{
    public class MessageResendScheduleService : IScheduleService
    {
        public void Run(Context ctx, Schedule schedule)
        {

            // Errors are logged and swallowed, so the schedule run ends normally.
            try
            {
                DateTime nowTime = ServiceFactory.GetTimeService(ctx).GetSystemDateTime(ctx);
                MessageItemReader reader = new MessageItemReader(ctx);
                List<MessageItem> items = reader.GetMessageResendInfos(ctx, nowTime);
                if (items.Count <= 0)
                {
                    return;
                }
                MessageItemWriter writer = new MessageItemWriter(ctx);
                writer.ResendMessage(ctx, nowTime, items);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "Message resend run is error.");
            }

        }
    }
}
