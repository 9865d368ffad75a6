/*
 * Result of a file service check that reports one entry per checked item, beside the overall
 * success flag and message.
 */
using Kingdee.BOS.Core.DynamicForm;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Kingdee.BOS.FileServer.Core.Object
{
    [DataContract]
    public class CheckFileServiceResult : FileServiceResult
    {
        public CheckFileServiceResult()
        {
            // The list starts empty, so callers can add item results without a null check.
            this.ItemsCheckResult = new List<ItemCheckResult>();
        }

        [DataContract]
        public class ItemCheckResult
        {
            [DataMember]
            public bool SuccessStatus { get; set; }

            [DataMember]
            public string Name { get; set; }

            [DataMember]
            public string Message { get; set; }

            [DataMember]
            public MessageType MessageType { get; set; }
        }

        [DataMember]
        public List<ItemCheckResult> ItemsCheckResult { get; set; }
    }
}
