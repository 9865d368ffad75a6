/*
 * Event data for SFS receive handlers: the deserialized message plus an IsAcknowledge flag the
 * handler sets to request acknowledgement.
 */
using System;

namespace IxbeNo.Core.MFG.SFS.CloudMQ
{
    /// <summary>
    /// SFS专用事件参数
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SFSMessageRecivedEventArgs<T>:EventArgs
    {
        public SFSMessageRecivedEventArgs(T msgData)
        {
            MessageData = msgData;
        }
        public T MessageData { get; set; }
        public bool IsAcknowledge { get; set; }
    }
}
