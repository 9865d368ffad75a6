/*
 * Wraps the Aliyun OSS SDK to test a connection, upload in 5 MB parts, delete, download whole or
 * in 1 MB ranges, and copy objects within one bucket. Every public method builds a new OssClient
 * through CreateOssClient, which first makes sure TLS 1.2 is enabled process-wide. SaveFile reads
 * a local path from CloudFile.FileUrl and stores it under the key in UploadDir, while delete,
 * download and copy treat FileUrl as the object key. Each public method logs any exception through
 * WriteExceptionLog and rethrows it, so failures never become a false result.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Kingdee.BOS.Core.Objects.CloudObject;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.FileServer.Core.StorageService
{
    /// <summary>
    /// 阿里OSS的API封装
    /// </summary>
    public class ALiOssService
    {
        /// <summary>
        /// 测试与阿里云服务端的连接
        /// </summary>
        /// <returns></returns>
        public bool TestConnect(ALiOssServiceArgs connArgs)
        {
            // Returns true or throws; no path returns false, so callers must catch to detect a
            // failed test.
            try
            {
                //创建OSS客户端,
                OssClient cosXml = CreateOssClient(connArgs);

                // Probing with a delete on a fixed key checks endpoint, credentials and bucket in
                // one request.
                DeleteObjectRequest deleteObjectRequest = new DeleteObjectRequest(connArgs.Bucket /* bucket名称 */, "mykingdee.txt" /* 对象路径 */);
                cosXml.DeleteObject(deleteObjectRequest);

                return true;
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
                throw;
            }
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
        public string SaveFile(ALiOssServiceArgs connArgs, CloudFile file)
        {
            try
            {
                //创建OSS客户端,
                OssClient cosXml = CreateOssClient(connArgs);

                //create file multi part
                InitiateMultipartUploadResult result = cosXml.InitiateMultipartUpload(
                    new InitiateMultipartUploadRequest(connArgs.Bucket, file.UploadDir));

                // The inner try aborts the upload started above on any later failure; the outer
                // catch only logs.
                try
                {
                    // FileUrl is a local path here; if the file is missing FileInfo throws and the
                    // started upload is aborted.
                    long fileSize = new FileInfo(file.FileUrl).Length; //待上传文件的总长度
                    long partSize = 5 * (long)System.Math.Pow(2, 20); //将5MB作为分片大小

                    //需分块的大小总数
                    long partCount = fileSize / partSize;
                    // Rounds the part count up: 12,582,912 bytes / 5,242,880 = 2 with 2,097,152
                    // left over, so partCount becomes 3.
                    if (fileSize % partSize != 0)
                    {
                        partCount++;
                    }

                    //分块上传
                    List<UploadPartResult> response = new List<UploadPartResult>();
                    using (FileStream fs = File.Open(file.FileUrl, FileMode.Open, FileAccess.Read))
                    {
                        for (int i = 0; i < partCount; i++)
                        {
                            long startPos = partSize * i;
                            // Seeking puts the shared stream at this part's start, and PartSize
                            // bounds how much the request reads from it.
                            fs.Seek(startPos, SeekOrigin.Begin);
                            // The last part takes only what remains: in the 12 MB example part 3
                            // starts at 10,485,760 and is 2,097,152 bytes.
                            long curPartSize = (partSize < (fileSize - startPos)) ? partSize : (fileSize - startPos);

                            // Part numbers are 1-based, so loop index i maps to PartNumber i + 1;
                            // all parts share the UploadId from the initiate call.
                            UploadPartRequest uploadPartRequest = new UploadPartRequest(connArgs.Bucket, file.UploadDir, result.UploadId)
                            {
                                InputStream = fs,
                                PartSize = curPartSize,
                                PartNumber = (i + 1)
                            };
                            UploadPartResult uploadPartResult = cosXml.UploadPart(uploadPartRequest);

                            // Responses are kept in upload order because their ETags are needed to
                            // complete the upload.
                            response.Add(uploadPartResult);
                        }
                    }

                    //完成上传
                    CompleteMultipartUploadRequest completeMultipartUploadRequest =
                        new CompleteMultipartUploadRequest(connArgs.Bucket, file.UploadDir, result.UploadId);
                    foreach (var s in response)
                    {
                        completeMultipartUploadRequest.PartETags.Add(s.PartETag);
                    }
                    // The service assembles the object from the listed ETags only when this call
                    // succeeds.
                    CompleteMultipartUploadResult completeResult = cosXml.CompleteMultipartUpload(completeMultipartUploadRequest);

                    // Returns the object key the file was stored under, not a URL.
                    return file.UploadDir;
                }
                catch (System.Exception)
                {
                    // 异常时取消分片上传
                    if (result != null)
                    {
                        // Aborting frees the parts already stored under this UploadId before the
                        // exception goes on to the outer catch for logging.
                        cosXml.AbortMultipartUpload(new AbortMultipartUploadRequest(connArgs.Bucket, file.UploadDir, result.UploadId));
                    }
                    throw;
                }
            }
            catch (System.Exception ex)
            {
                // Logs by exception kind, then rethrows with the original stack trace.
                WriteExceptionLog(ex);
                throw;
            }
        }

        /// <summary>
        /// 删除OSS中文件
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">需要删除的文件</param>
        /// <returns></returns>
        public bool DeleteFile(ALiOssServiceArgs connArgs, CloudFile file)
        {
            try
            {
                //创建OSS客户端
                OssClient cosXml = CreateOssClient(connArgs);

                // 对象路径(不带开头的 / )
                DeleteObjectRequest deleteObjectRequest = new DeleteObjectRequest(connArgs.Bucket, file.FileUrl);

                // Unlike SaveFile, the key comes from FileUrl rather than UploadDir.
                cosXml.DeleteObject(deleteObjectRequest);

                return true;
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
                throw;
            }
        }

        /// <summary>
        /// 下载文件，单次完全下载
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">下载的文件</param>
        /// <returns></returns>
        public byte[] DownloadFile(ALiOssServiceArgs connArgs, CloudFile file)
        {
            try
            {
                //创建OSS客户端
                OssClient ossClient = CreateOssClient(connArgs);

                // No range is set, so the full object is read into memory.
                var request = new GetObjectRequest(connArgs.Bucket, file.FileUrl);

                using (OssObject result = ossClient.GetObject(request))
                {
                    // Disposing the OssObject after the copy releases its response stream.
                    return ConvertStreamToByte(result.ResponseStream);
                }
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
                throw;
            }
        }

        /// <summary>
        /// 下载OSS文件，分片下载
        /// </summary>
        /// <param name="connArgs"></param>
        /// <param name="file">下载的OSS文件</param>
        /// <returns></returns>
        public byte[] DownloadFileByPart(ALiOssServiceArgs connArgs, CloudFile file)
        {
            try
            {
                // Each call returns at most 1,048,576 bytes beginning at file.StartIndex.
                int partSize = 1024 * 1024;

                //创建OSS客户端
                OssClient ossClient = CreateOssClient(connArgs);
                GetObjectRequest request = new GetObjectRequest(connArgs.Bucket, file.FileUrl);
                // The range end is inclusive: StartIndex 2,097,152 asks for bytes 2,097,152
                // through 3,145,727; near the end of the object fewer bytes come back.
                request.SetRange(file.StartIndex, file.StartIndex + partSize - 1);

                using (OssObject result = ossClient.GetObject(request))
                {
                    return ConvertStreamToByte(result.ResponseStream);
                }
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
                throw;
            }
        }

        /// <summary>
        /// 拷贝OSS文件到指定路径下
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">要拷贝的文件的文件信息</param>
        /// <returns></returns>
        public bool CopyFile(ALiOssServiceArgs connArgs, CloudFile file)
        {
            try
            {
                //OSS的客户端
                OssClient ossClient = CreateOssClient(connArgs);

                //拷贝对象
                CopyObjectRequest copyObjectRequest = new CopyObjectRequest(connArgs.Bucket, file.FileUrl, connArgs.Bucket, file.DestinationFileUrl);
                // Source and destination keys are in the same bucket, and the copy runs on the
                // service side without downloading the content.
                ossClient.CopyObject(copyObjectRequest);

                return true;
            }
            catch (System.Exception ex)
            {
                WriteExceptionLog(ex);
                throw;
            }
        }

        #region 私有方法

        /// <summary>
        /// Reads the stream to its end in 4,096-byte blocks and returns all bytes as one array; an
        /// empty stream yields an empty array.
        /// </summary>
        private byte[] ConvertStreamToByte(Stream input)
        {
            byte[] buffer = new byte[4096];
            using (var memStream = new MemoryStream())
            {
                int read;

                // Read can return fewer bytes than asked, so only the bytes read are written, and
                // the loop stops when it returns 0.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    memStream.Write(buffer, 0, read);
                }
                return memStream.ToArray();
            }
        }

        /// <summary>
        /// 创建Oss对象客户端
        /// </summary>
        /// <param name="connArgs">云存储连接参数</param>
        /// <returns></returns>
        private OssClient CreateOssClient(ALiOssServiceArgs connArgs)
        {
            // windows 中tls 1.2 支持协议
            #region .net 连接服务端 tls版本不支持时解决方法（强制开启tls 1.2的支持）

            if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls12) == 0)
            {
                // SecurityProtocol is process-wide, so OR-ing in TLS 1.2 affects every later
                // connection while keeping protocols already enabled; once it is set, later calls
                // skip this block.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;       // 强制开启tls 1.2的支持
                Logger.Info("BOS-ALiOssService", string.Format("{0}，添加TLSv1.2的支持", ServicePointManager.SecurityProtocol));
            }

            #endregion

            //创建OSS客户端
            OssClient client = new OssClient(connArgs.Endpoint, connArgs.AccessKey, connArgs.SecretAccessKey);

            // A new client per call; none is kept between operations.
            return client;
        }

        /// <summary>
        /// 写入异常信息到日志
        /// </summary>
        /// <param name="exception"></param>
        private void WriteExceptionLog(System.Exception exception)
        {
            // ClientException covers failures on the client side and ServiceException an error
            // answer from OSS, which also carries HostId, RequestId and ErrorCode; anything else
            // is logged with its plain message.
            if (exception is ClientException)
            {
                ClientException be = (ClientException)exception;
                // 客户端异常
                Logger.Error("BOS-ALiOssService", string.Format("客户端异常，请查看阿里云 COS 的 .Net SDK 的异常处理文档，{0}", be.Message), exception);
            }
            else if (exception is ServiceException)
            {
                ServiceException se = (ServiceException)exception;
                // 服务端异常
                Logger.Error("BOS-ALiOssService", string.Format("服务端异常，请查看阿里云 COS 的 .Net SDK 的异常处理文档，{0}，HostId：{1}，RequestId：{2}，ErrorCode：{3}",
                    se.Message, se.HostId, se.RequestId, se.ErrorCode), exception);
            }
            else
            {
                Logger.Error("BOS-ALiOssService", exception.Message, exception);
            }
        }

        #endregion
    }
}
