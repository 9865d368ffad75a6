/*
 * Wraps S3-compatible object storage calls for one bucket named in TianYiZosArgs: a connection
 * probe, multipart upload, delete, whole or ranged download, and copy. Each public method builds a
 * new client through CreateAmazonS3Client and disposes it before returning, so no client state
 * carries between calls. The one shared state is the process-wide ServicePointManager protocol
 * setting, which client creation may extend. CloudFile fields change role by method: when saving,
 * FileUrl is a local path and UploadDir is the object key, while elsewhere FileUrl is the object
 * key. SDK exceptions reach the caller, and the bool methods return true only when no call threw.
 */
namespace Kingdee.BOS.FileServer.Core.StorageService
{
    using Amazon.S3;
    using Amazon.S3.Model;
    using Kingdee.BOS.Core.Objects.CloudObject;
    using Kingdee.BOS.Log;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;

    /// <summary>
    /// Endpoint may be a full URL or a bare host; CreateAmazonS3Client adds https to a bare host.
    /// </summary>
    public class TianYiZosArgs
    {
        public string Endpoint { get; set; }
        public string AccessKey { get; set; }
        public string SecretAccessKey { get; set; }
        public string Bucket { get; set; }
    }
    public class TianYiZosStorageService
    {
        /// <summary>
        /// Checks credentials, endpoint and bucket by deleting a fixed probe key. S3 deletes of
        /// absent keys normally succeed, so only a connection, auth or bucket failure throws.
        /// </summary>
        public virtual bool TestConnect(TianYiZosArgs connArgs)
        {
            using (var client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, connArgs.Endpoint))
            {
                var deletereq = new DeleteObjectRequest()
                {
                    BucketName = connArgs.Bucket,
                    Key = "mykingdee.txt"
                };
                client.DeleteObject(deletereq);
            }
            return true;
        }

        /// <summary>
        /// Streams the local file at FileUrl to the object key UploadDir in 5 MB parts, then
        /// returns that key.
        /// </summary>
        public virtual string SaveFile(TianYiZosArgs connArgs, CloudFile file)
        {
            using (var client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, connArgs.Endpoint))
            {
                //2.初始化一个分段上传请求
                InitiateMultipartUploadRequest initiateRequest = new InitiateMultipartUploadRequest()
                {
                    BucketName = connArgs.Bucket,
                    Key = file.UploadDir
                };
                // The UploadId from this response ties every part, the completion and any abort to
                // the same upload.
                InitiateMultipartUploadResponse initResponse = client.InitiateMultipartUpload(initiateRequest);
                //3. 上传分段
                long fileSize = new FileInfo(file.FileUrl).Length;
                // 5 × 2^20 = 5,242,880 bytes per part.
                long partSize10 = 5 * (long)Math.Pow(2, 20); // 先定义为5MB ，因为采用内网回源方式上传，所以分片可以划分的小一些 
                try
                {
                    // Step 3: upload parts.
                    List<UploadPartResponse> uploadResponses = new List<UploadPartResponse>();

                    long filePosition = 0;
                    // Part numbers start at 1. For example, a 12 MB file sends parts at offsets 0,
                    // 5 MB and 10 MB, and the loop stops once the offset reaches 15 MB. A
                    // zero-byte file sends no parts.
                    for (int i = 1; filePosition < fileSize; i++)
                    {
                        UploadPartResponse uploadPartResponse = client.UploadPart(new UploadPartRequest()
                        {
                            BucketName = connArgs.Bucket,
                            Key = file.UploadDir,
                            UploadId = initResponse.UploadId,
                            PartNumber = i,
                            PartSize = partSize10,
                            FilePosition = filePosition,
                            FilePath = file.FileUrl
                        });

                        // Each response carries the ETag for its part, and completion needs all of
                        // them.
                        uploadResponses.Add(uploadPartResponse);
                        filePosition += partSize10;
                    }

                    //4. 完成分段上传
                    var completeRequest = new CompleteMultipartUploadRequest()
                    {
                        BucketName = connArgs.Bucket,
                        Key = file.UploadDir,
                        UploadId = initResponse.UploadId
                    };
                    // Copies the part number and ETag from each response so the service can
                    // assemble the parts in order.
                    completeRequest.AddPartETags(uploadResponses);
                    client.CompleteMultipartUpload(completeRequest);
                    return file.UploadDir;

                }
                catch (Exception)
                {
                    // Any failure aborts the upload so its stored parts are discarded, then
                    // rethrows the original exception unchanged.
                    client.AbortMultipartUpload(new AbortMultipartUploadRequest()
                    {
                        BucketName = connArgs.Bucket,
                        Key = file.UploadDir,
                        UploadId = initResponse.UploadId
                    });
                    throw;
                }

            }
        }

        public virtual bool DeleteFile(TianYiZosArgs connArgs, CloudFile file)
        {
            using (var client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, connArgs.Endpoint))
            {
                var deletereq = new DeleteObjectRequest()
                {
                    BucketName = connArgs.Bucket,
                    Key = file.FileUrl
                };
                client.DeleteObject(deletereq);
            }
            return true;
        }

        /// <summary>
        /// Loads the entire object at key FileUrl into memory.
        /// </summary>
        public virtual byte[] DownloadFile(TianYiZosArgs connArgs, CloudFile file)
        {
            using (var client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, connArgs.Endpoint))
            {
                GetObjectRequest request = new GetObjectRequest()
                {
                    BucketName = connArgs.Bucket,
                    Key = file.FileUrl
                };
                // Disposing the response closes its network stream once it has been copied.
                using (var response = client.GetObject(request))
                {
                    return ConvertStreamToByte(response.ResponseStream);
                }
            }
        }

        /// <summary>
        /// Returns one chunk of at most 1 MB (1,048,576 bytes) starting at StartIndex. Near the end
        /// of the object the service returns fewer bytes.
        /// </summary>
        public virtual byte[] DownloadFileByPart(TianYiZosArgs connArgs, CloudFile file)
        {
            int buffSize = 1 * 1024 * 1024;
            using (var client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, connArgs.Endpoint))
            {
                GetObjectRequest request = new GetObjectRequest()
                {
                    BucketName = connArgs.Bucket,
                    Key = file.FileUrl,
                    ByteRange = new ByteRange(file.StartIndex, file.StartIndex + buffSize - 1)
                };
                using (var response = client.GetObject(request))
                {
                    return ConvertStreamToByte(response.ResponseStream);
                }
            }
        }

        /// <summary>
        /// Server-side copy inside the same bucket from FileUrl to DestinationFileUrl; the data
        /// does not pass through this process.
        /// </summary>
        public virtual bool CopyFile(TianYiZosArgs connArgs, CloudFile file)
        {
            using (var client = CreateAmazonS3Client(connArgs.AccessKey, connArgs.SecretAccessKey, connArgs.Endpoint))
            {
                CopyObjectRequest copyObjectRequest = new CopyObjectRequest()
                {
                    SourceBucket = connArgs.Bucket,
                    SourceKey = file.FileUrl,
                    DestinationBucket = connArgs.Bucket,
                    DestinationKey = file.DestinationFileUrl,
                };
                client.CopyObject(copyObjectRequest);
            }
            return true;
        }

        /// <summary>
        /// 流转化为字节
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private byte[] ConvertStreamToByte(Stream input)
        {
            // Reads 4 KB blocks until Read returns 0 at end of stream, so stream length need not
            // be known beforehand.
            byte[] buffer = new byte[4096];
            using (var ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 创建AmazonS3Client对象
        /// </summary>
        /// <param name="awsAccessKey"></param>
        /// <param name="awsSecretAccessKey"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        private IAmazonS3 CreateAmazonS3Client(string awsAccessKey, string awsSecretAccessKey, string endPoint)
        {
            // Adds TLS 1.2 to the process-wide flags only when it is missing. OR keeps the
            // protocols already enabled, and the log line appears only when something changed.
            if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls12) == 0)
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                Logger.Info("BOS-AwsS3StorageService", $"{ServicePointManager.SecurityProtocol}，添加TLSv1.2的支持");
            }
            var obsConfig = new AmazonS3Config();
            if (endPoint.StartsWith("http"))
                obsConfig.ServiceURL = endPoint; //endPoint=http或者https
            else
                obsConfig.ServiceURL = $"https://{endPoint}";

            // Path-style addressing puts the bucket in the URL path (endpoint/bucket/key) rather
            // than in the host name.
            obsConfig.ForcePathStyle = true;

            // Requests are signed with AWS Signature Version 4.
            obsConfig.SignatureVersion = "4";
            return new AmazonS3Client(awsAccessKey, awsSecretAccessKey, obsConfig);
        }
    }
}
