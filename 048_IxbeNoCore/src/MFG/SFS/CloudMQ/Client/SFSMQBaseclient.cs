/*
 * Concrete receive clients that differ only in the queue application name. The base and message
 * clients listen on the ordinary SFS receive application, the print client on the print one, and
 * each can store an acknowledge predicate.
 */
using Kingdee.BOS.CloudQueue;
using Kingdee.BOS.Core.Schedules;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.SFS.CloudMQ.MessageInfo;
using MDS.Settings;
using MDS.Management;
using System;
using Kingdee.BOS.KDThread;
using Kingdee.BOS;
using MDS;
using System.Transactions;
using Kingdee.BOS.Resource;
using MDS.Communication.Messages.ControllerMessages;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using MDS.Communication;
using Kingdee.BOS.Core;

namespace IxbeNo.Core.MFG.SFS.CloudMQ.Client
{
    /// <summary>
    /// 消息队列接收端客户端
    /// </summary>
    public class SFSMQBaseReceiveClient : AbstractSFSMQReceiveClient<SFSMQBaseReceiveClient>
    {
        public SFSMQBaseReceiveClient(string receiveAppName) : base(receiveAppName)
        {

        }

        public SFSMQBaseReceiveClient() : base("AlleTra_SFS_Recive_App")
        { }

        /// <summary>
        /// Passes only the name upward and assigns the predicate here, which has the same effect as
        /// the two-argument base constructor.
        /// </summary>
        public SFSMQBaseReceiveClient(Func<SFSMessageInfo, bool> canAcknown) : base("AlleTra_SFS_Recive_App")
        {
            _canAcknown = canAcknown;
        }
    }

    public class SFSMQMessageReceiveClient : SFSMQBaseReceiveClient
    {
        /// <summary>
        /// Goes through the one-argument constructor above, so the name reaches
        /// AbstractSFSMQReceiveClient unchanged.
        /// </summary>
        public SFSMQMessageReceiveClient() : base("AlleTra_SFS_Recive_App")
        { }

        public SFSMQMessageReceiveClient(Func<SFSMessageInfo, bool> canAcknown) : base("AlleTra_SFS_Recive_App")
        {
            _canAcknown = canAcknown;
        }
    }

    public class SFSMQPrintReceiveClient : SFSMQBaseReceiveClient
    {
        public SFSMQPrintReceiveClient() : base("AlleTra_SFSPrint_Recive_App")
        { }
        public SFSMQPrintReceiveClient(Func<SFSMessageInfo, bool> canAcknown) : base("AlleTra_SFSPrint_Recive_App")
        {
            _canAcknown = canAcknown;
        }
    }
}
