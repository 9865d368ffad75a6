/*
 * Wraps Tencent Cloud COS object storage through the COSXML SDK. Each public method builds a new
 * CosXml client from the connection arguments, sends one request against connArgs.Bucket and logs
 * the result at debug level. Objects are addressed by key: SaveFile stores the local file under
 * file.UploadDir and returns that key, while delete, download and copy take the key from
 * file.FileUrl. Any exception is logged with COS client or server details and rethrown unchanged,
 * so failures reach callers only as exceptions, never as a false return.
 */
using System;
using System.IO;
using System.Net;
using COSXML;
using COSXML.Auth;
using COSXML.Common;
using COSXML.CosException;
using COSXML.Model;
using COSXML.Model.Object;
using COSXML.Model.Tag;
using Kingdee.BOS.Core.Objects.CloudObject;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.FileServer.Core.StorageService
{
    /// <summary>
    /// 表示“腾讯 COS”服务。本类型可用于：向腾讯COS服务器发送请求、并接收响应。
    /// </summary>
    public class TencentCosService
    {
        #region 生命周期

        /// <summary>
        /// 测试连接
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <returns>如果连接成功，则返回 true，否则返回 false。</returns>
        public bool TestConnect(TencentCosServiceArgs connArgs)
        {
            // Created outside the try; CreateCosXml logs and rethrows its own failures, so they
            // are not logged a second time here.
            CosXml cosXml = this.CreateCosXml(connArgs);
            try
            {
                // The connection is probed by deleting the fixed key mykingdee.txt, so any object
                // stored under that key in the bucket is removed. Returning true depends only on
                // the request not throwing.
                DeleteObjectRequest request = new DeleteObjectRequest(connArgs.Bucket, "mykingdee.txt");
                DeleteObjectResult deleteObjectResult = cosXml.DeleteObject(request);
                this.WriteResultLog(deleteObjectResult);
                return true;
            }
            catch (Exception ex)
            {
                this.WriteExceptionLog(ex);
                throw;
            }
        }

        #endregion

        #region 公有方法

        /// <summary>
        /// 保存文件。所属企业：腾讯。
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">文件对象</param>
        /// <returns>文件内码</returns>
        public string SaveFile(TencentCosServiceArgs connArgs, CloudFile file)
        {
            CosXml cosXml = this.CreateCosXml(connArgs);
            try
            {
                string bucket = connArgs.Bucket;
                string cosPath = file.UploadDir;    // 对象在存储桶中的位置，即对象键.
                string srcPath = file.FileUrl;      // 本地文件的绝对路径

                // The stream stays open until PutObject returns, and the whole file, from offset 0
                // to its length, goes in one request. FileShare.ReadWrite lets the file be opened
                // even while other handles have it open for writing.
                using (FileStream myFile = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    long offset = 0;
                    long length = myFile.Length;
                    PutObjectRequest request = new PutObjectRequest(bucket, cosPath, myFile, offset, length);
                    PutObjectResult putObjectResult = cosXml.PutObject(request);
                    this.WriteResultLog(putObjectResult);
                }
                // The returned id is the object key itself, the form DeleteFile, DownloadFile and
                // CopyFile read from FileUrl.
                return file.UploadDir;
            }
            catch (Exception ex)
            {
                this.WriteExceptionLog(ex);
                throw;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">文件对象</param>
        /// <returns>成功返回True，失败抛出异常</returns>
        /// <remarks>因与SaveFile参数统一，暂不考虑重载Delete方法。</remarks>
        public bool DeleteFile(TencentCosServiceArgs connArgs, CloudFile file)
        {
            CosXml cosXml = this.CreateCosXml(connArgs);
            try
            {
                // FileUrl is the object key here, not a local path.
                DeleteObjectRequest request = new DeleteObjectRequest(connArgs.Bucket, file.FileUrl);
                DeleteObjectResult deleteObjectResult = cosXml.DeleteObject(request);
                this.WriteResultLog(deleteObjectResult);
                return true;
            }
            catch (Exception ex)
            {
                this.WriteExceptionLog(ex);
                throw;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">文件对象</param>
        /// <returns>文件字节数组</returns>
        public byte[] DownloadFile(TencentCosServiceArgs connArgs, CloudFile file)
        {
            CosXml cosXml = this.CreateCosXml(connArgs);
            try
            {
                GetObjectBytesRequest request = new GetObjectBytesRequest(connArgs.Bucket, file.FileUrl);
                GetObjectBytesResult getObjectResult = cosXml.GetObject(request);
                // content holds the whole object in memory.
                var content = getObjectResult.content;
                this.WriteResultLog(getObjectResult);
                return content;
            }
            catch (Exception ex)
            {
                this.WriteExceptionLog(ex);
                throw;
            }
        }

        /// <summary>
        /// 分块下载文件(支持HTTP/1.1 首部字段：Range   说明：断点下载  208762-279022)
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">文件对象</param>
        /// <returns>文件字节数组</returns>
        /// <remarks>
        /// 当文件过大时可以分块下载，控制其传输速度。
        /// </remarks>
        public byte[] DownloadFileByPart(TencentCosServiceArgs connArgs, CloudFile file)
        {
            CosXml cosXml = this.CreateCosXml(connArgs);
            try
            {
                // 文件分块大小
                int rangeSize = 1048576; //1M

                GetObjectBytesRequest request = new GetObjectBytesRequest(connArgs.Bucket, file.FileUrl);
                // SetRange takes inclusive bounds, so StartIndex 0 asks for bytes 0-1048575 and
                // StartIndex 2097152 asks for 2097152-3145727. Under HTTP range rules, a range
                // that runs past the end of the object returns fewer bytes.
                request.SetRange(file.StartIndex, file.StartIndex + rangeSize - 1);

                GetObjectBytesResult result = cosXml.GetObject(request);
                var content = result.content;
                this.WriteResultLog(result);
                return content;
            }
            catch (Exception ex)
            {
                this.WriteExceptionLog(ex);
                throw;
            }
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">文件对象</param>
        /// <returns>成功返回True，失败抛出异常</returns>
        public bool CopyFile(TencentCosServiceArgs connArgs, CloudFile file)
        {
            CosXml cosXml = this.CreateCosXml(connArgs);
            try
            {
                // The copy source names the app id, bucket and region, with FileUrl as the source
                // key; the destination is DestinationFileUrl in the same bucket.
                CopySourceStruct copySource = new CopySourceStruct(connArgs.AppId, connArgs.Bucket, connArgs.Region, file.FileUrl);
                CopyObjectRequest request = new CopyObjectRequest(connArgs.Bucket, file.DestinationFileUrl);
                request.SetCopySource(copySource);

                //配置COPY的对象对应的Meta属性的处理方式，Copy(是否拷贝MetaData)、Replace(不拷贝MetaData)、lazy
                request.SetCopyMetaDataDirective(CosMetaDataDirective.COPY);

                CopyObjectResult result = cosXml.CopyObject(request);
                this.WriteResultLog(result);
                return true;
            }
            catch (Exception ex)
            {
                this.WriteExceptionLog(ex);
                throw;
            }
        }

        #endregion

        #region 容器方法

        /// <summary>
        /// 写入异常日志
        /// </summary>
        /// <param name="exception">异常</param>
        private void WriteExceptionLog(Exception exception)
        {
            // Client exceptions log their errorCode, server exceptions log their GetInfo text, and
            // anything else logs its Message; the exception object is attached in every case.
            if (exception is COSXML.CosException.CosClientException)
            {
                Logger.Error("BOS-TencentCosService", string.Format("客户端异常，请查看腾讯云 COS 的 .Net SDK 的异常处理文档，errorCode: {0}", ((CosClientException)exception).errorCode), exception);
            }
            else if (exception is COSXML.CosException.CosServerException)
            {
                Logger.Error("BOS-TencentCosService", string.Format("服务端异常，请查看腾讯云 COS 的 .Net SDK 的异常处理文档，{0}", ((CosServerException)exception).GetInfo()), exception);
            }
            else
            {
                Logger.Error("BOS-TencentCosService", exception.Message, exception);
            }
        }

        /// <summary>
        /// 写入操作结果日志
        /// </summary>
        /// <param name="result">操作结果</param>
        /// <remarks>
        /// 具体返回码及错误码可根据腾讯 COS API 的 XML 格式进行解析，常见返回码。
        /// http://cloud.tencent.com/doc/api/240/4668
        /// </remarks>
        private void WriteResultLog(CosResult result)
        {
            // Each successful request logs the SDK's result summary at debug level.
            Logger.Debug("BOS-TencentCosService", result.GetResultInfo());
        }

        /// <summary>
        /// 创建 CosXml 对象
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <returns>CosXml 对象</returns>
        private CosXml CreateCosXml(TencentCosServiceArgs connArgs)
        {
            try
            {
                // TLS 1.2 is OR-ed into the process-wide ServicePointManager setting only when it
                // is missing. Protocols already enabled stay on, and the change applies to every
                // later connection in the process, not just to COS.
                if ((ServicePointManager.SecurityProtocol & SecurityProtocolType.Tls12) == 0)
                {
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                    Logger.Info("BOS-TencentCosService", string.Format("{0}，添加TLSv1.2的支持", ServicePointManager.SecurityProtocol));
                }

                // A new config and credential provider are built on every call, so changed
                // arguments take effect on the next request.
                CosXmlConfig config = new CosXmlConfig.Builder()
                     .SetAppid(connArgs.AppId)
                     .SetRegion(connArgs.Region)
                     .IsHttps(connArgs.IsHttps)
                     .SetDebugLog(connArgs.WriteDebugLog)
                     .Build();

                // (v4.2.13开始)请换用DefaultQCloudCredentialProvider计算临时密钥，
                // 以更好支持部分全球区域，详情请参考https://github.com/tencentyun/qcloud-cos-sdk-dotnet-v5/releases/tag/v4.2.13
                QCloudCredentialProvider qCloudCredentialProvider = new DefaultQCloudCredentialProvider(connArgs.AccessKey, connArgs.SecretAccessKey, connArgs.DurationSecond);
                // The signing lifetime comes from DurationSecond in seconds, which reads as 600
                // when left at 0.
                return new CosXmlServer(config, qCloudCredentialProvider);
            }
            catch (Exception ex)
            {
                this.WriteExceptionLog(ex);
                throw;
            }
        }

        #endregion
    }

    /// <summary>
    /// 连接参数
    /// </summary>
    public class TencentCosServiceArgs
    {
        /// <summary>
        /// Backing field for DurationSecond; its getter treats 0 as unset.
        /// </summary>
        private long _durationSecond;

        /// <summary>
        /// 腾讯账户的 APPID
        /// </summary>
        /// <remarks>
        /// 登录访问管理控制台（https://console.cloud.tencent.com/cam/capi）查看当前用户的APPID。
        /// </remarks>
        public string AppId { get; set; }

        /// <summary>
        /// 云服务器托管的地区，例如：广州
        /// </summary>
        public string Region { get; set; }

        /// <summary>
        /// 访问密钥(访问密钥 ID)
        /// </summary>
        /// <remarks>
        /// 登录访问管理控制台（https://console.cloud.tencent.com/cam/capi）查看当前用户的访问密钥，
        /// 其中 SecretId 对应于该属性，SecretKey 对应于 <see cref="SecretAccessKey"/> 属性。
        /// </remarks>
        public string AccessKey { get; set; }

        /// <summary>
        /// 访问密钥(私钥)
        /// </summary>
        public string SecretAccessKey { get; set; }

        /// <summary>
        /// 桶名称，由BucketName-APPID组成
        /// </summary>
        /// <remarks>
        /// 登录对象存储控制台（https://console.cloud.tencent.com/cos/bucket）
        /// 查看创建的存储桶名称，其值是对象键的前缀。
        /// </remarks>
        public string Bucket { get; set; }

        /// <summary>
        /// 签名超时时间(单位-秒)，默认600秒
        /// </summary>
        public long DurationSecond 
        {
            get
            {
                // Zero, whether left as the default or set explicitly, becomes 600 on the next
                // read and is stored back; negative values pass through unchanged.
                if (this._durationSecond == 0)
                {
                    this._durationSecond = 600;
                }
                return this._durationSecond;
            }
            set { this._durationSecond = value; }
        }

        /// <summary>
        /// 是否在控制台输出 http 请求内容，建议接口联调期间打开
        /// </summary>
        public bool WriteDebugLog { get; set; }

        /// <summary>
        /// 是否使用https
        /// </summary>
        public bool IsHttps { get; set; }
    }
}
