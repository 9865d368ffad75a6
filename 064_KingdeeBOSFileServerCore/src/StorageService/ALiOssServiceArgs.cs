/*
 * Connection settings for one OSS bucket: endpoint, access key pair and bucket name, read each
 * time a client is created.
 */
using Kingdee.BOS.Core.Objects.CloudObject;

namespace Kingdee.BOS.FileServer.Core.StorageService
{
    /// <summary>
    /// 阿里OSS 接口的连接参数
    /// </summary>
    public class ALiOssServiceArgs
    {
        public string Endpoint { get; set; }

        public string AccessKey { get; set; }

        public string SecretAccessKey { get; set; }

        public string Bucket { get; set; }
    }
}
