/*
 * Holds the object-storage client settings: an empty FileOpsConfig base and OSClientConfig with
 * the storage type, AK and SK pair, endpoint and bucket name. Each property keeps its field
 * default until Config.TryFlush replaces it. The OSType key goes through Enum.Parse, so its text
 * must name an OSType member.
 */
using Kingdee.BOS.BusinessEntity.OSS.Enums;

namespace Kingdee.BOS.BusinessEntity.OSS.Configs
{
    public class FileOpsConfig : Config { }

    public class OSClientConfig : Config
    {
        OSType _osType = OSType.AmazonS3;
        public OSType OSType
        {
            get { return _osType; }
            set { _osType = value; }
        }

        string _ak = "YOUR_ACCESS_KEY";
        public string AK
        {
            get { return _ak; }
            set { _ak = value; }
        }

        string _sk = "YOUR_SECRET_KEY";
        public string SK
        {
            get { return _sk; }
            set { _sk = value; }
        }

        string _endPoint = "cn-north-1";
        public string EndPoint
        {
            get { return _endPoint; }
            set { _endPoint = value; }
        }


        string _bucketName = "example-bucket";
        public string BucketName
        {
            get { return _bucketName; }
            set { _bucketName = value; }
        }
    }
}
