/*
 * Sends operation-log entries to a remote log service, one at a time or in batches. The
 * constructor sets a longer call timeout. Each method passes its arguments to ExecuteService with
 * DBNull as the reply type and returns nothing. The overloads that also take a Context are marked
 * obsolete; the others send only the log objects.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.OperationLog
{
    public class LogServiceProxy : BaseServiceProxy
    {
        protected override String ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.OperationLog.LogService";
            }
        }

        public LogServiceProxy()
        {
 	        // TimeSpan(0, 0, 300) is 300 seconds, which is five minutes; the seconds argument may
 	        // exceed 59.
 	        base.TimeOut = new TimeSpan(0, 0, 300);
        }


        /// 写日志入口
        /// 上下文
        /// 日志对象
        [Obsolete("本方法已作废，请勿再使用")]
        public void WriteLog(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.Log.LogObject logObject)
        {
            this.ExecuteService<DBNull>("WriteLog", new Object[] 
                    {
                        ctx,
                        logObject
                    });
        }

        /// <summary>
        /// Sends the log object alone, under the same WriteLog operation name as the obsolete
        /// overload.
        /// </summary>
        public void WriteLog(Kingdee.BOS.Core.Log.LogObject logObject)
        {
            this.ExecuteService<DBNull>("WriteLog", new Object[] 
                    {
                        logObject
                    });
        }

        /// 批量写日志入口
        /// 上下文
        /// 日志对象
        [Obsolete("本方法已作废，请勿再使用")]
        public void BatchWriteLog(Kingdee.BOS.Context ctx, List<Kingdee.BOS.Core.Log.LogObject> logObjects)
        {
            this.ExecuteService<DBNull>("BatchWriteLog", new Object[] 
                    {
                        ctx,
                        logObjects
                    });
        }

        /// <summary>
        /// Sends the whole list in one call under the same BatchWriteLog name as the obsolete
        /// overload.
        /// </summary>
        public void BatchWriteLog(List<Kingdee.BOS.Core.Log.LogObject> logObjects)
        {
            this.ExecuteService<DBNull>("BatchWriteLog", new Object[]
                    {
                        logObjects
                    });
        }

    }
}
