/*
 * Carries stored XML into a deserialization hook and carries back the metadata object the hook
 * builds from it.
 */
using System;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    public class DeserializationArgs : EventArgs
    {
        public DeserializationArgs(string xml)
        {
            // Xml is fixed here; only Metadata can be assigned by the hook.
            this.Xml = xml;
        }

        /// <summary>
        /// 序列化后源XML
        /// </summary>
        public string Xml { get; private set; }

        /// <summary>
        /// 反序列化后的结果
        /// </summary>
        public AbstractBusinessMetadata Metadata { get; set; }
    }
}
