using Kingdee.BOS.Core.Objects.CloudObject;
using KDLog = Kingdee.BOS.Log;

using KDataEnity = Kingdee.BOS.DataEntity;
using Amazon.S3;
using Amazon;
using Amazon.S3.Model;
using Amazon.Runtime.CredentialManagement;
using Amazon.Runtime;

namespace Kingdee.BOS.FileServer.Core.StorageService
{
    /// <summary>
    /// Amazon S3参数
    /// </summary>
    public class AwsS3StorageServiceArgs
    {
        /// <summary>
        /// 区域
        /// </summary>
        public string Region { get; set; }

        /// <summary>
        /// 秘钥
        /// </summary>
        public string AccessKey { get; set; }

        /// <summary>
        /// 秘钥秘文
        /// </summary>
        public string SecretAccessKey { get; set; }

        /// <summary>
        /// 桶
        /// </summary>
        public string Bucket { get; set; }
    }
}
