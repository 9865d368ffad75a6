/*
 * Serializable base result for file service calls: a success flag and a message that other results
 * extend.
 */
using System.Runtime.Serialization;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.FileServer.Core
{
    [DataContract]
    public class FileServiceResult
    {
        /// <summary>
        ///返回信息
        /// </summary>
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public bool Success { get; set; }
    }
}
