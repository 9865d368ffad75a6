/*
 * Adds a typed data payload to CloudApiInfo; the constructor sets it to default(T), which is null
 * for reference types.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.CloudPlatform
{
    [Serializable]
    public class CloudApiResult<T> : CloudApiInfo
    {
        public CloudApiResult()
        {
            this.data = default(T);
        }
        public T data { get; set; }
    }
}
