/*
 * Receives the XML string that a serializing hook produces.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    public class SerializingArgs : EventArgs
    {
        /// <summary>
        /// 序列化结果
        /// </summary>
        public string Xml { get; set; }
    }
}
