/*
 * Wraps the AWS SDK for S3 with the same operations as the OSS wrapper: test a connection, upload
 * in 5 MB parts, delete, download whole or by 1 MB range, and copy within one bucket. Each public
 * method maps the region name through RegionDic, opens a new AmazonS3Client in a using block so it
 * is disposed afterward, and runs one operation. SaveFile reads a local path from FileUrl and
 * writes to the key in UploadDir, while the other operations use FileUrl as the key. No method
 * here catches to log, so SDK exceptions reach the caller directly; SaveFile first aborts a
 * started upload.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Authentication;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Kingdee.BOS.Core.Objects.CloudObject;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.FileServer.Core.StorageService
{
    /// <summary>
    /// AwsS3 存储服务
    /// </summary>
    public class AwsS3StorageService
    {
        /// <summary>
        /// 区域键值对
        /// </summary>
        private static readonly Dictionary<string, RegionEndpoint> RegionDic = new Dictionary<string, RegionEndpoint>(System.StringComparer.OrdinalIgnoreCase)
        {
            {"APNortheast1", RegionEndpoint.APNortheast1},
            {"APNortheast2", RegionEndpoint.APNortheast2},
            {"APSoutheast1", RegionEndpoint.APSoutheast1},
            {"APSoutheast2", RegionEndpoint.APSoutheast2},
            {"CN-North-1", RegionEndpoint.CNNorth1},
            {"EUCentral1", RegionEndpoint.EUCentral1},
            {"EUWest1", RegionEndpoint.EUWest1},
            {"SAEast1", RegionEndpoint.SAEast1},
            {"USEast1", RegionEndpoint.USEast1},
            {"USGovCloudWest1", RegionEndpoint.USGovCloudWest1},
            {"USWest1", RegionEndpoint.USWest1},
            {"USWest2", RegionEndpoint.USWest2}
        };

        /// <summary>
        /// 测试连接
        /// </summary>
        /// <param name="connArgs"></param>
        /// <returns></returns>
        public bool TestConnect(AwsS3StorageServiceArgs connArgs)
        {
            RegionEndpoint endpoint = GetRegion(connArgs.Region);
            using (IAmazonS3 client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, endpoint))
            {
                // Deleting a fixed key checks region, credentials and bucket in one request; the
                // method returns true or throws, never false.
                DeleteObjectRequest request = new DeleteObjectRequest
                {
                    BucketName = connArgs.Bucket,
                    Key = "mykingdee.txt"
                };
                var response = client.DeleteObject(request);
            }

            return true;
        }

        /// <summary>
        /// 将文件保存到文件服务器
        /// </summary>
        /// <param name="connArgs">对应的连接参数</param>
        /// <param name="file">云存储云文件</param>
        /// <returns></returns>
        /// <remarks>
        /// 调用前检查 "FileName" ，"DestinationFileName" 是否正确以及文件是否存在
        /// </remarks>
        public string SaveFile(AwsS3StorageServiceArgs connArgs, CloudFile file)
        {
            // Initiate runs before the try, so a failure here has nothing to abort and propagates
            // directly.
            RegionEndpoint endpoint = GetRegion(connArgs.Region);
            using (IAmazonS3 client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, endpoint))
            {
                // 初始化上传
                InitiateMultipartUploadResponse initResponse = client.InitiateMultipartUpload(new InitiateMultipartUploadRequest()
                {
                    BucketName = connArgs.Bucket,
                    Key = file.UploadDir
                });

                // FileUrl is the local source path; its length decides how many parts are sent.
                long fileSize = new FileInfo(file.FileUrl).Length;
                long partSize = 5 * (long)System.Math.Pow(2, 20); // 将5MB作为一个Part

                try
                {
                    // step 3 逐块上传
                    var uploadResponses = new List<UploadPartResponse>();
                    long filePosition = 0;
                    int i = 1;
                    // Steps through the file 5 MB at a time: a 12,582,912-byte file gives parts at
                    // positions 0, 5,242,880 and 10,485,760, numbered 1 to 3.
                    while (filePosition < fileSize)
                    {
                        // The request names the file path and offset, so the SDK reads each part
                        // from disk itself rather than from a stream held here.
                        UploadPartResponse uploadResponse = client.UploadPart(new UploadPartRequest()
                        {
                            BucketName = connArgs.Bucket,
                            Key = file.UploadDir,
                            UploadId = initResponse.UploadId,
                            PartNumber = i,
                            PartSize = partSize,
                            FilePosition = filePosition,
                            FilePath = file.FileUrl
                        });

                        // Add response to list of upload responses, which is used when completing the upload.
                        uploadResponses.Add(uploadResponse);

                        // Calculate next chunk position.
                        filePosition += partSize;
                        i++;
                    }

                    // step 4 上传完成
                    CompleteMultipartUploadRequest completeRequest = new CompleteMultipartUploadRequest
                    {
                        BucketName = connArgs.Bucket,
                        Key = file.UploadDir,
                        UploadId = initResponse.UploadId
                    };
                    // AddPartETags takes part numbers and ETags from the responses collected in
                    // order; the object exists only after CompleteMultipartUpload succeeds.
                    completeRequest.AddPartETags(uploadResponses);

                    client.CompleteMultipartUpload(completeRequest);

                    // Returns the object key written to, not a URL.
                    return file.UploadDir;
                }
                catch (System.Exception)
                {
                    // 捕捉到异常就停止上传
                    client.AbortMultipartUpload(new AbortMultipartUploadRequest()
                    {
                        BucketName = connArgs.Bucket,
                        Key = file.UploadDir,
                        UploadId = initResponse.UploadId
                    });
                    // The abort above frees parts already stored under this UploadId; throw keeps
                    // the original exception and stack trace.
                    throw;
                }
            }
        }

        /// <summary>
        /// 删除AWS中文件
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">要删除的文件</param>
        /// <returns></returns>
        public bool DeleteFile(AwsS3StorageServiceArgs connArgs, CloudFile file)
        {
            RegionEndpoint endpoint = GetRegion(connArgs.Region);
            using (IAmazonS3 client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, endpoint))
            {
                // Here the key is FileUrl, the same field SaveFile reads the local path from.
                DeleteObjectRequest request = new DeleteObjectRequest
                {
                    BucketName = connArgs.Bucket,
                    Key = file.FileUrl
                };
                // The response is discarded; returning true only means no exception was thrown.
                var response = client.DeleteObject(request);
            }

            return true;
        }

        /// <summary>
        /// 下载文件，单次完全下载
        /// </summary>
        /// <param name="connArgs"></param>
        /// <param name="file">下载的文件</param>
        /// <returns></returns>
        public byte[] DownloadFile(AwsS3StorageServiceArgs connArgs, CloudFile file)
        {
            RegionEndpoint endpoint = GetRegion(connArgs.Region);
            using (IAmazonS3 client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, endpoint))
            {
                GetObjectRequest request = new GetObjectRequest()
                {
                    BucketName = connArgs.Bucket,
                    Key = file.FileUrl
                };
                // The response is disposed after its stream is copied, and the whole object is
                // held as one array.
                using (GetObjectResponse response = client.GetObject(request))
                {
                    return ConvertStreamToByte(response.ResponseStream);
                }
            }
        }

        /// <summary>
        /// 下载文件，分片下载
        /// </summary>
        /// <param name="connArgs"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public byte[] DownloadFileByPart(AwsS3StorageServiceArgs connArgs, CloudFile file)
        {
            int partSize = 1024 * 1024;
            RegionEndpoint endpoint = GetRegion(connArgs.Region);
            using (IAmazonS3 client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, endpoint))
            {
                // ByteRange is inclusive at both ends: StartIndex 0 gives bytes 0 through
                // 1,048,575, so the following chunk would start at 1,048,576; a range past the end
                // returns only the remaining bytes.
                GetObjectRequest request = new GetObjectRequest()
                {
                    BucketName = connArgs.Bucket,
                    Key = file.FileUrl,
                    ByteRange = new ByteRange(file.StartIndex, file.StartIndex + partSize - 1)
                };
                using (GetObjectResponse response = client.GetObject(request))
                {
                    return ConvertStreamToByte(response.ResponseStream);
                }
            }
        }

        /// <summary>
        /// 拷贝AWS文件到指定路径下
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">要拷贝的文件的文件信息</param>
        /// <returns></returns>
        public bool CopyFile(AwsS3StorageServiceArgs connArgs, CloudFile file)
        {
            RegionEndpoint endpoint = GetRegion(connArgs.Region);
            using (IAmazonS3 client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, endpoint))
            {
                // Source and destination share the bucket from connArgs; only the key changes,
                // from FileUrl to DestinationFileUrl, and S3 copies the object on the service
                // side.
                CopyObjectRequest request = new CopyObjectRequest
                {
                    SourceBucket = connArgs.Bucket,
                    SourceKey = file.FileUrl,
                    DestinationBucket = connArgs.Bucket,
                    DestinationKey = file.DestinationFileUrl
                };

                client.CopyObject(request);
            }

            return true;
        }

        #region 私有方法

        /// <summary>
        /// 获取Region对象
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        private RegionEndpoint GetRegion(string region)
        {
            // Matching ignores case, so "cn-north-1" finds the CN-North-1 entry; a name not in the
            // table returns null, and a null name throws ArgumentNullException from the
            // dictionary.
            if (!RegionDic.ContainsKey(region))
                return null;
            return RegionDic[region];
        }

        /// <summary>
        /// Same copy loop as the OSS wrapper: 4,096-byte reads until Read returns 0, collected in a
        /// MemoryStream.
        /// </summary>
        private byte[] ConvertStreamToByte(Stream input)
        {
            byte[] buffer = new byte[4096];
            using (var memStream = new MemoryStream())
            {
                int read;

                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    memStream.Write(buffer, 0, read);
                }
                return memStream.ToArray();
            }
        }

        /// <summary>
        /// 创建s3对象客户端
        /// </summary>
        /// <param name="awsAccessKey">账号</param>
        /// <param name="awsSecretAccessKey"></param>
        /// <param name="region">位置</param>
        /// <returns></returns>
        private IAmazonS3 CreateAmazonS3Client(string awsAccessKey, string awsSecretAccessKey, RegionEndpoint region)
        {
            #region .net 连接服务端 tls版本不支持时解决方法（强制开启tls 1.2的支持）

            // SecurityProtocol is a process-wide setting; OR-ing in TLS 1.2 keeps protocols
            // already enabled, and once it is set, later calls skip this block and its log line.
            if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls12) == 0)
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;       // 强制开启tls 1.2的支持
                Logger.Info("BOS-AwsS3StorageService", string.Format("{0}，添加TLSv1.2的支持", ServicePointManager.SecurityProtocol));
            }

            #endregion

            // A new client per call; callers dispose it through their using blocks.
            return new AmazonS3Client(awsAccessKey, awsSecretAccessKey, region);
        }

        #endregion
    }
}
