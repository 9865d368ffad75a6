/*
 * Wraps the Huawei OBS SDK to check a bucket connection, upload a local file in multipart chunks,
 * and delete, download (whole or in 1 MiB slices) or copy objects within one bucket. Each public
 * method builds a fresh ObsClient from the given HuaWeiObsServiceArgs through CreateObsClient, so
 * no client state survives between calls. Each public method sends any exception to
 * WriteExceptionLog and then rethrows it, so callers still see the failure. The object key comes
 * from CloudFile.UploadDir when uploading, but from CloudFile.FileUrl when deleting, downloading
 * or copying.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Objects.CloudObject;
using OBS;
using OBS.Model;
using System.IO;
using KDLog = Kingdee.BOS.Log;
using System.Net;

namespace Kingdee.BOS.FileServer.Core.StorageService
{
    /// <summary>
    /// 华为服务器bucket
    /// </summary>
    public class HuaWeiObsService
    {
        /// <summary>
        /// Checks connectivity by sending a delete for a fixed object key in the configured bucket.
        /// It returns true when that call completes and otherwise logs and rethrows, so it never
        /// returns false.
        /// </summary>
        public bool TestConnect(HuaWeiObsServiceArgs connArgs)
        {
            try
            {
                ObsClient cosClient = CreateObsClient(connArgs);

                DeleteObjectRequest deleteObjectRequest = new DeleteObjectRequest()
                {
                    BucketName = connArgs.Bucket,
                    ObjectKey = "mykingdee.txt"
                };

                cosClient.DeleteObject(deleteObjectRequest);

                return true;
            }
            catch (Exception exp)
            {
                WriteExceptionLog(exp);

                throw;
            }
        }

        /// <summary>
        /// 上传文件
        /// 使用源文件分块上传
        /// </summary>
        /// <param name="connArgs"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public string SaveFile(HuaWeiObsServiceArgs connArgs, CloudFile file)
        {
            try
            {
                ObsClient cosClient = CreateObsClient(connArgs);
                //Step 1: 初始化一个分块上传事件, 指定存储桶、对象存储路径
                //开始分块上传
                InitiateMultipartUploadResponse result = cosClient.InitiateMultipartUpload(new InitiateMultipartUploadRequest
                {
                    BucketName = connArgs.Bucket,
                    ObjectKey = file.UploadDir
                });

                // This inner try covers everything after the multipart upload has been started, so
                // a failed part or completion aborts the upload by its UploadId before the outer
                // catch logs the exception.
                try
                {
                    // Here FileUrl is a local path whose length drives the loop, and the SDK reads
                    // each part from that same path through FilePath, Offset and PartSize.
                    long filesize = new FileInfo(file.FileUrl).Length;
                    // The part size is 5 * 1024^2 = 5,242,880 bytes. For example, a 12 MiB file
                    // gives offsets 0, 5 MiB and 10 MiB, so the loop runs three times. An empty
                    // file makes no UploadPart call at all.
                    long partSize = 5 * (long)Math.Pow(1024.0D, 2.0D);

                    List<UploadPartResponse> responses = new List<UploadPartResponse>();

                    //上传分块
                    long offset = 0;
                    // Part numbers start at 1 and rise by one per chunk, matching the order in
                    // which the responses are collected.
                    int i = 1;
                    //计算偏移从 0 开始
                    while (offset < filesize)
                    {
                        var response = cosClient.UploadPart(new UploadPartRequest()
                        {
                            BucketName = connArgs.Bucket,
                            ObjectKey = file.UploadDir,
                            UploadId = result.UploadId,
                            PartNumber = i,
                            PartSize = partSize,
                            Offset = offset,
                            FilePath = file.FileUrl,
                        });

                        // The responses are kept because completing the upload needs each part's
                        // ETag.
                        responses.Add(response);
                        offset += partSize;
                        i++;
                    }

                    //完成分块上传
                    CompleteMultipartUploadRequest completeMultipartUploadRequest = new CompleteMultipartUploadRequest
                    {
                        BucketName = connArgs.Bucket,
                        ObjectKey = file.UploadDir,
                        UploadId = result.UploadId
                    };
                    // The collected part ETags are attached here, in the order the parts were
                    // uploaded.
                    completeMultipartUploadRequest.AddPartETags(responses);
                    cosClient.CompleteMultipartUpload(completeMultipartUploadRequest);

                    // On success the method returns the object key the file was stored under, not
                    // a URL.
                    return file.UploadDir;
                }
                catch (Exception) // 如果上传分块发生了异常，则中断该分块任务
                {
                    // The upload is aborted only when initiation returned a result, so its
                    // UploadId exists. The exception is then rethrown to the outer handler.
                    if (result != null)
                    {
                        cosClient.AbortMultipartUpload(new AbortMultipartUploadRequest
                        {
                            BucketName = connArgs.Bucket,
                            ObjectKey = file.UploadDir,
                            UploadId = result.UploadId
                        });
                    }

                    throw;
                }
            }
            catch (Exception exp)
            {
                WriteExceptionLog(exp);

                throw;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool DeleteFile(HuaWeiObsServiceArgs connArgs, CloudFile file)
        {
            try
            {
                // FileUrl is used as the object key to delete. Success is reported as true, and
                // failures propagate after logging.
                ObsClient cosClient = CreateObsClient(connArgs);

                DeleteObjectRequest deleteObjectRequest = new DeleteObjectRequest()
                {
                    BucketName = connArgs.Bucket,
                    ObjectKey = file.FileUrl
                };

                cosClient.DeleteObject(deleteObjectRequest);

                return true;
            }
            catch (Exception exp)
            {
                WriteExceptionLog(exp);

                throw;
            }
        }

        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public byte[] DownloadFile(HuaWeiObsServiceArgs connArgs, CloudFile file)
        {
            try
            {
                ObsClient cosClient = CreateObsClient(connArgs);

                GetObjectRequest request = new GetObjectRequest
                {
                    BucketName = connArgs.Bucket,
                    ObjectKey = file.FileUrl
                };


                // The whole object is buffered into one byte array before the response is
                // disposed.
                using (GetObjectResponse response = cosClient.GetObject(request))
                {
                    return ConvertStreamToByte(response.OutputStream);
                }
            }
            catch (Exception exp)
            {
                WriteExceptionLog(exp);

                throw;
            }
        }

        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public byte[] DownloadFileByPart(HuaWeiObsServiceArgs connArgs, CloudFile file)
        {
            try
            {
                //下载文件长度
                int readLength = 1048576;

                ObsClient cosClient = CreateObsClient(connArgs);

                // The byte range is inclusive, covering StartIndex to StartIndex + 1048575, i.e. 1
                // MiB. For example, StartIndex 1048576 requests bytes 1048576..2097151. Near the
                // end of the object, HTTP range semantics can return fewer bytes.
                GetObjectRequest request = new GetObjectRequest
                {
                    BucketName = connArgs.Bucket,
                    ObjectKey = file.FileUrl,
                    ByteRange = new ByteRange(file.StartIndex, file.StartIndex + readLength - 1L),
                };


                using (GetObjectResponse response = cosClient.GetObject(request))
                {
                    return ConvertStreamToByte(response.OutputStream);
                }
            }
            catch (Exception exp)
            {
                WriteExceptionLog(exp);

                throw;
            }
        }

        /// <summary>
        /// 拷贝对象
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool CopyFile(HuaWeiObsServiceArgs connArgs, CloudFile file)
        {
            try
            {
                ObsClient cosClient = CreateObsClient(connArgs);

                // Source and destination share the same bucket. Only the key changes, from FileUrl
                // to DestinationFileUrl.
                CopyObjectRequest copyObjectRequest = new CopyObjectRequest()
                {
                    SourceBucketName = connArgs.Bucket,
                    SourceObjectKey = file.FileUrl,
                    BucketName = connArgs.Bucket,
                    ObjectKey = file.DestinationFileUrl
                };

                cosClient.CopyObject(copyObjectRequest);

                return true;
            }
            catch (Exception exp)
            {
                WriteExceptionLog(exp);

                throw;
            }
        }

        /// <summary>
        /// Copies the stream in 4096-byte reads until Read returns 0, then returns the accumulated
        /// bytes. It does not dispose the input stream; the caller's using block on the response
        /// handles that.
        /// </summary>
        private byte[] ConvertStreamToByte(Stream input)
        {
            byte[] buffer = new byte[4096];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }

                return ms.ToArray();
            }
        }

        private ObsClient CreateObsClient(HuaWeiObsServiceArgs connArgs)
        {
            //由于 System.Net.ServicePointManager.SecurityProtocol 默认是 Ssl3 | Tls
            //当服务器端禁用了 ssl3的时候就会出现：基础连接已经关闭: 未预期的错误。
            if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls12) == 0)
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

                KDLog.Logger.Info("BOS-HuaWeiObsService", string.Format("{0}，添加TLSv1.2的支持", ServicePointManager.SecurityProtocol));
            }

            // A new client is created on every call from the endpoint and key pair. Nothing is
            // cached or reused.
            return new ObsClient(connArgs.AccessKey, connArgs.SecretAccessKey, connArgs.Endpoint);
        }

        private void WriteExceptionLog(Exception exception)
        {
            // The ObsException branch is tested first, and only it also records HostId. In both
            // OBS branches StatusCode is converted to an int, so the log shows the numeric HTTP
            // code.
            if (exception is ObsException)
            {
                var obsException = (ObsException)exception;

                StringBuilder requestInfo = new StringBuilder();
                requestInfo.Append(obsException.Message)
                           .Append(", StatusCode:").Append(Convert.ToInt32(obsException.StatusCode))
                           .Append(", ErrorCode:").Append(obsException.ErrorCode)
                           .Append(", ErrorType:").Append(obsException.ErrorType)
                           .Append(", ErrorMessage:").Append(obsException.ErrorMessage)
                           .Append(", RequestId:").Append(obsException.RequestId)
                           .Append(", HostId:").Append(obsException.HostId);

                KDLog.Logger.Error("BOS-HuaWeiObsService", string.Format("客户端异常，请查看华为云 COS 的 .Net SDK 的异常处理文档，{0}", requestInfo), exception);
            }
            else if (exception is OBS.ServiceException)
            {
                var serviceException = (OBS.ServiceException)exception;

                StringBuilder requestInfo = new StringBuilder();
                requestInfo.Append(serviceException.Message)
                           .Append(", StatusCode:").Append(Convert.ToInt32(serviceException.StatusCode))
                           .Append(", ErrorCode:").Append(serviceException.ErrorCode)
                           .Append(", ErrorType:").Append(serviceException.ErrorType)
                           .Append(", ErrorMessage:").Append(serviceException.ErrorMessage)
                           .Append(", RequestId:").Append(serviceException.RequestId);

                KDLog.Logger.Error("BOS-HuaWeiObsService", string.Format("服务端异常，请查看华为云 COS 的 .Net SDK 的异常处理文档，{0}", requestInfo), exception);
            }
            else
            {
                // Exceptions not thrown by the OBS SDK are logged with their message and the
                // exception object only.
                KDLog.Logger.Error("BOS-HuaWeiObsService", exception.Message, exception);
            }
        }
    }

    /// <summary>
    /// 华为云OBS连接参数
    /// </summary>
    public class HuaWeiObsServiceArgs
    {
        /// <summary>
        /// 地域域名
        /// </summary>
        public string Endpoint { get; set; }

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
