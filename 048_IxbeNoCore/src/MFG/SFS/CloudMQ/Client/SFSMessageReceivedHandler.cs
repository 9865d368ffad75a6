using System;
using IxbeNo.Core.MFG.SFS.CloudMQ.MessageInfo;

namespace IxbeNo.Core.MFG.SFS.CloudMQ.Client
{
    /// <summary>
    /// Handler of AbstractSFSMQReceiveClient.SFSMessageRecived: the received message, and the
    /// client's check whether a message may be acknowledged.
    /// </summary>
    public delegate void SFSMessageReceivedHandler<T>(object sender, SFSMessageRecivedEventArgs<T> e, Func<SFSMessageInfo, bool> canAcknown);
}
