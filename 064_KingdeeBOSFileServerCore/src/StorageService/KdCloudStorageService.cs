/*
 * Stores, fetches and deletes files on a remote cloud drive over HTTP, authenticating with an
 * access token obtained from the user name and password in KdCloudStorageServiceArgs.
 * GetAccessToken is public, and every other public method first gets a token from it, then builds
 * URLs from the shared ApiUrl prefix with that token in the query string. An upload runs in a
 * fixed order: find or create the folders, ask for an upload URL, then post numbered 4 MB blocks
 * to it. JSON replies from the token, folder, upload-URL, block and delete calls all go through
 * CheckAndGetResult. WebExceptions that carry a response body are rethrown by ProcessWebException
 * as KDException holding that body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using Kingdee.BOS.Core.Objects.CloudObject;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Common = Kingdee.BOS.FileServer.Core.Utils.Common;

namespace Kingdee.BOS.FileServer.Core.StorageService
{
    /// <summary>
    /// 云盘文件存储服务，暂时不支持断点续传
    /// </summary>
    public class KdCloudStorageService
    {
        /// <summary>
        /// 云星空OpenADiskApiUrl
        /// </summary>
        private static string ApiUrl = KDConfiguration.Current.KingdeeApiUrl;

        /// <summary>
        /// client_id
        /// </summary>
        private static readonly string AppId = Kingdee.BOS.FileServer.Core.Utils.Common.KingdeeAPPID;

        /// <summary>
        /// client_secret
        /// </summary>
        private static readonly string AppSecret = Kingdee.BOS.FileServer.Core.Utils.Common.KingdeeAPPSecret;

        /// <summary>
        /// 测试连接
        /// </summary>
        /// <param name="connArgs"></param>
        /// <returns></returns>
        public bool TestConnect(KdCloudStorageServiceArgs connArgs)
        {
            //调用方法获取AccessToken，如果能获取则表示可以连接，否则表示不可连接
            return !ObjectUtils.IsNullOrEmptyOrWhiteSpace(GetAccessToken(connArgs));
        }

        /// <summary>
        /// 获取AccessToken，用于执行磁盘方法
        /// </summary>
        /// <param name="connArgs"></param>
        /// <returns></returns>
        public string GetAccessToken(KdCloudStorageServiceArgs connArgs)
        {
            // Client id and secret go into the query unencoded, while user name and password are
            // UTF-8 URL-encoded. Because ApiUrl is placed directly before the path, it must end
            // with a slash for the URL to be valid.
            try
            {
                //获得AccessToken
                var url = string.Format("{0}auth/user/access_token?client_id={1}&client_secret={2}&username={3}&password={4}",
                    ApiUrl, AppId, AppSecret, HttpUtility.UrlEncode(connArgs.UserName, Encoding.UTF8),
                    HttpUtility.UrlEncode(connArgs.Password, Encoding.UTF8));

                using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
                {
                    var contentStr = webClient.DownloadString(url);
                    // CheckAndGetResult first requires errcode "0" and a top-level data key; only
                    // then does the lambda look inside data. For example,
                    // {"errcode":0,"data":{"access_token":"t"}} yields "t".
                    return this.CheckAndGetResult(contentStr, "data", content =>
                    {
                        var jsonObj = ((JSONObject)content)["data"] as JSONObject;
                        // A data value that is not a JSON object, such as a plain string, makes
                        // the cast give null and also lands here.
                        if (jsonObj == null || !jsonObj.Keys.Contains("access_token"))
                        {
                            var errorMsg = ResManager.LoadKDString("待解析结果 content 中 data 属性值为 null 或不存在 access_token 属性。", "002014030037402", SubSystemType.QUAVOVAN)
                                + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.QUAVOVAN), content.ToJSONString());
                            throw new KDException("GetAccessToken", errorMsg);
                        }
                        return ((Dictionary<string, object>)jsonObj)["access_token"].ToString();
                    });
                }
            }
            catch (WebException ex)
            {
                // If the failed request returned a body, this throws a KDException carrying it.
                // Otherwise control falls through and the original WebException is rethrown
                // unchanged.
                this.ProcessWebException(ex, "GetAccessToken");
                throw;
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="connArgs"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public string SaveFile(KdCloudStorageServiceArgs connArgs, CloudFile file)
        {
            try
            {
                var fileId = string.Empty;
                // Blocks are 4,194,304 bytes. For a 10,485,760-byte file, the loop sends block 1
                // at offset 0 and block 2 at offset 4,194,304, leaving 2,097,152 bytes. The final
                // branch sends those as block 3 with status 2.
                var blockSize = 1024 * 1024 * 4;// blockSize
                // The size is read from the local path in FileUrl, so that file must exist. The
                // same size is declared to the service as the total in QueryUploadUrl.
                var fileSize = new FileInfo(file.FileUrl).Length;
                var accessToken = this.GetAccessToken(connArgs);
                // Returns the id of the deepest folder found or created; the upload URL is
                // requested for that folder.
                var folderIds = this.CreateFolders(accessToken, file.UploadDir);
                var uploadURL = this.QueryUploadUrl(accessToken, folderIds, fileSize, file.FileName);
                var number = 1;
                var offset = 0;
                // 当 FileSize 大于 blockSize 时，需要分段上传
                while (fileSize > blockSize)
                {
                    // 取出这次需要上传的文件数据分成块
                    var fileBytes = new byte[blockSize];
                    // Each block reopens the file. On a fresh stream, Seek with SeekOrigin.Current
                    // counts from the start, so offset acts as an absolute position.
                    using (var fs = new FileStream(file.FileUrl, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // offset表示当前数据的定位,当前块时,前面已经上传过多少了
                        fs.Seek(offset, SeekOrigin.Current);
                        fs.Read(fileBytes, 0, fileBytes.Length);
                    }
                    // param是表示数据块编号为number的状态，还有后续数据
                    var param = string.Format("{0}&number={1}&status={2}", uploadURL, number, 1);
                    // Status 1 marks a block with more to follow. Any fileId produced here is
                    // overwritten by the final block's result.
                    if (!this.SaveFileData(param, fileBytes, out fileId))
                    {
                        return string.Empty;
                    }
                    number++;
                    // fileSize shrinks by exactly what offset grows, so offset plus fileSize
                    // always equals the file length.
                    fileSize -= blockSize;
                    offset += blockSize;
                }

                // The loop runs only while more than one block remains, so the last block is
                // always sent here with status 2. An 8 MB file sends block 1 in the loop and a
                // full 4 MB block 2 here. A file of exactly 4 MB comes straight here as block 1.
                if (fileSize > 0)
                {
                    //最后一块，fileSize小于blockSize
                    var fileBytes = new byte[fileSize];
                    using (var fs = new FileStream(file.FileUrl, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // offset表示当前数据的定位,当前块时,前面已经上传过多少了
                        fs.Seek(offset, SeekOrigin.Current);
                        fs.Read(fileBytes, 0, fileBytes.Length);
                    }

                    // param是表示数据块编号为number的状态，这是最后一块数据
                    var param = string.Format("{0}&number={1}&status={2}", uploadURL, number, 2);
                    // The id returned here is the value DeleteFile and the download methods expect
                    // in CloudFile.FileUrl as file_id.
                    return this.SaveFileData(param, fileBytes, out fileId) ? fileId : string.Empty;//返回文件的编号
                }
                // Reached only for an empty file. The folders and upload URL are still requested,
                // but no block is posted, and an empty id is returned.
                return fileId;
            }
            catch (WebException ex)
            {
                this.ProcessWebException(ex, "SaveFile");
                throw;
            }
        }

        #region 文件夹方法

        /// <summary>
        /// 一级文件夹或二级文件夹
        /// </summary>
        /// <param name="token"></param>
        /// <param name="foldersName">文件夹名称，格式为一级目录/二级目录，如fs3a338c/16</param>
        /// <returns></returns>
        private string CreateFolders(string token, string foldersName)
        {
            // Splitting "fs3a338c/16" gives two names, "fs3a338c" and "16". Empty segments from
            // leading, trailing or doubled slashes are dropped, so "/a//b/" also gives two names.
            var folders = foldersName.Split('/').Where(s => !string.IsNullOrEmpty(s)).ToArray();
            if (folders.Length <= 0)
            {
                throw new KDException("CreateFolders", "foldersName is empty.");
            }
            // The first level is looked up or created under parent id 0.
            var folderId = this.CreateFolder(token, 0, folders[0]);
            if (string.IsNullOrEmpty(folderId))
            {
                throw new KDException("CreateFolders", string.Format(ResManager.LoadKDString("返回结果为空，创建名称为“{0}”的文件夹失败。", "002014000004752", SubSystemType.QUAVOVAN), folders[0]));
            }
            // Only exactly two segments produce a second level. With three or more segments, only
            // the first folder is used and its id returned.
            var hasTwoFolder = folders.Length == 2;
            if (hasTwoFolder)
            {
                // The service's folder id must be numeric text here, because int.Parse throws on
                // anything else.
                folderId = this.CreateFolder(token, int.Parse(folderId), folders[1]);

                if (string.IsNullOrEmpty(folderId))
                {
                    throw new KDException("CreateFolders", string.Format(ResManager.LoadKDString("返回结果为空，创建名称为“{0}”的二级文件夹失败。", "002014000004753", SubSystemType.QUAVOVAN), folders[1]));
                }
            }
            return folderId;
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="token">AccessToken</param>
        /// <param name="parentFolderId">父文件夹编号</param>
        /// <param name="folderName">文件夹名</param>
        /// <returns></returns>
        private string CreateFolder(string token, int parentFolderId, string folderName)
        {
            var folderId = string.Empty;
            try
            {
                // Any failure of the existence check, including a nonzero errcode or a missing
                // folder_id, is logged and treated as "not found", so the method goes on to create
                // the folder.
                folderId = this.GetFolderId(token, parentFolderId, folderName);
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "调用GetFolderID获取文件夹编号报错，此处忽略错误，默认不存在该文件夹，改为创建文件夹。", ex);
            }

            if (!string.IsNullOrEmpty(folderId))
            {
                return folderId; //文件夹已经存在，直接返回
            }
            // The folder name is not URL-encoded. The same form arguments are sent both in the
            // query string and as the POST body.
            var args = "pfolder_id=" + parentFolderId + "&name=" + folderName;
            var url = $"{ApiUrl}kdrive/user/folder?access_token={token}&{args}";

            var data = Encoding.UTF8.GetBytes(args);

            using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
            {
                webClient.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)");
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                var receiveData = webClient.UploadData(url, "POST", data);
                var contentStr = Encoding.UTF8.GetString(receiveData);
                // The reply must contain folder_id. A nonzero errcode raises a KDException, which
                // is not caught in this method.
                return this.CheckAndGetResult(contentStr, "folder_id", content =>
                {
                    return ((Dictionary<string, object>)content)["folder_id"].ToString();
                });
            }
        }

        /// <summary>
        /// 获取文件夹编号
        /// </summary>
        /// <param name="token"></param>
        /// <param name="parentFolderId"></param>
        /// <param name="folderName"></param>
        /// <returns></returns>
        private string GetFolderId(string token, int parentFolderId, string folderName)
        {
            // As in CreateFolder, the name is placed in the query unencoded, and CheckAndGetResult
            // requires a top-level folder_id in the reply.
            var url = $"{ApiUrl}kdrive/user/folder/existence?access_token={token}&pfolder_id={parentFolderId}&name={folderName}";

            using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
            {

                var contentStr = webClient.DownloadString(url);
                return this.CheckAndGetResult(contentStr, "folder_id", content =>
                {
                    return ((Dictionary<string, object>)content)["folder_id"].ToString();
                });
            }
        }

        #endregion

        #region 文件方法

        /// <summary>
        /// 查询上传URL
        /// </summary>
        /// <param name="token"></param>
        /// <param name="folderId"></param>
        /// <param name="size"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string QueryUploadUrl(string token, string folderId, long size, string fileName)
        {
            //获得 upload_url （文件分段上传URL）
            var url = $"{ApiUrl}kdrive/user/file/upload/query?access_token={token}&client_ip={this.GetServerIp()}&folder_id={folderId}&size={size}&name={HttpUtility.UrlEncode(fileName, Encoding.UTF8)}";

            using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
            {
                var contentStr = webClient.DownloadString(url);
                // SaveFile appends "&number=...&status=..." directly to this value, so it is used
                // as a URL that already carries query parameters.
                var uploadUrl = this.CheckAndGetResult(contentStr, "upload_url", content =>
                {
                    return ((Dictionary<string, object>)content)["upload_url"].ToString();
                });
                // An empty upload_url passes CheckAndGetResult as long as the key exists, so it is
                // rejected separately here.
                if (string.IsNullOrEmpty(uploadUrl))
                {
                    throw new KDException("QueryUploadUrl", "QueryUploadUrl result is empty");
                }
                return uploadUrl;
            }
        }

        /// <summary>
        /// 获取服务端IP
        /// </summary>
        /// <returns></returns>
        private string GetServerIp()
        {
            // The first IPv4 address of the local host is sent as client_ip, and IPv6 entries are
            // skipped. If no IPv4 address exists, client_ip is sent empty.
            var hostName = Dns.GetHostName();
            var arr = Dns.GetHostAddresses(hostName);
            foreach (var address in arr)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return address.ToString();
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 上传数据块
        /// </summary>
        /// <param name="uploadUrl"></param>
        /// <param name="fileData"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        private bool SaveFileData(string uploadUrl, byte[] fileData, out string fileId)
        {
            // The boundary is built from the current tick count in hex, so it differs between
            // calls.
            var boundaryStr = "---------" + DateTime.Now.Ticks.ToString("x");
            //文件数据
            var builder = new StringBuilder();
            builder.AppendFormat("--{0}\r\n", boundaryStr);
            // The part is always named "newfile" with a fixed file name. The real file name
            // reaches the service only through QueryUploadUrl.
            builder.AppendLine("Content-Disposition: form-data;name=\"newfile\";filename=\"testycg\"");
            // The explicit "\r\n" plus AppendLine's line break make the blank line that separates
            // the part headers from the raw block bytes.
            builder.AppendLine("Content-Type:application/octet-stream\r\n");
            // The closing delimiter starts with a line break so that the boundary begins on its
            // own line after the binary data.
            var formDataStr = string.Format("\r\n--{0}--\r\n", boundaryStr);
            var list = new List<byte>();
            list.AddRange(Encoding.UTF8.GetBytes(builder.ToString()));
            list.AddRange(fileData);
            list.AddRange(Encoding.UTF8.GetBytes(formDataStr));

            using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
            {
                webClient.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)");
                webClient.Headers.Add("Content-Type", "multipart/form-data; boundary=" + boundaryStr);
                var receiveData = webClient.UploadData(uploadUrl, "POST", list.ToArray());
                var contentStr = Encoding.UTF8.GetString(receiveData);
                // An empty key turns off the key check, so a reply without data is accepted and
                // yields an empty id. A reply with data but no file_id throws.
                fileId = this.CheckAndGetResult(contentStr, string.Empty, content =>
                {
                    if (((Dictionary<string, object>)content).Keys.Contains("data"))
                    {
                        var jsonObj = ((JSONObject)content)["data"] as JSONObject;
                        if (jsonObj == null || !jsonObj.Keys.Contains("file_id"))
                        {
                            throw new KDException("SaveFileData", ResManager.LoadKDString("待解析结果 content 中 data 属性值为 null 或不存在 file_id 属性。", "002014030037407", SubSystemType.QUAVOVAN)
                                + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.QUAVOVAN), content.ToJSONString()));
                        }
                        return ((Dictionary<string, object>)jsonObj)["file_id"].ToString();
                    }
                    return string.Empty;
                });
                // Returns true whenever no exception was thrown. Failures show up only as
                // exceptions from WebClient or CheckAndGetResult.
                return true;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="connArgs"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool DeleteFile(KdCloudStorageServiceArgs connArgs, CloudFile file)
        {
            try
            {
                var accessToken = this.GetAccessToken(connArgs);
                // Here FileUrl holds the remote file id, not a local path. It is sent unencoded in
                // both the query and the body.
                var args = "file_id=" + file.FileUrl;
                var url = $"{ApiUrl}kdrive/user/file?access_token={accessToken}&{args}";

                var data = Encoding.UTF8.GetBytes(args);
                using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
                {
                    webClient.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)");
                    webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    var receiveData = webClient.UploadData(url, "DELETE", data);
                    var contentStr = Encoding.UTF8.GetString(receiveData);
                    // CheckAndGetResult already throws on a nonzero errcode, so a comparison that
                    // is reached normally sees "0" and returns true.
                    return this.CheckAndGetResult(contentStr, string.Empty, content =>
                    {
                        return ((Dictionary<string, object>)content)["errcode"].ToString();
                    }) == "0";
                }
            }
            catch (WebException ex)
            {
                this.ProcessWebException(ex, "DeleteFile");
                throw;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="connArgs"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public byte[] DownloadFile(KdCloudStorageServiceArgs connArgs, CloudFile file)
        {
            try
            {
                var accessToken = this.GetAccessToken(connArgs);
                var url = $"{ApiUrl}kdrive/user/file?access_token={accessToken}&file_id={file.FileUrl}";

                using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // The whole file body is returned in memory. HTTP errors arrive as
                    // WebException and go through ProcessWebException.
                    return webClient.DownloadData(url);
                }
            }
            catch (WebException ex)
            {
                this.ProcessWebException(ex, "DownloadFile");
                throw;
            }
        }

        /// <summary>
        /// 下载部分文件。如果服务端不支持范围请求（Range），会抛出类型为“System.Net.WebException”的异常，异常消息很长，不细分，只知道原因为：远程服务器返回错误: (416) 请求的范围无法满足。
        /// </summary>
        /// <param name="connArgs"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public byte[] DownloadFileByPart(KdCloudStorageServiceArgs connArgs, CloudFile file)
        {
            try
            {
                // Each call fetches at most 1,048,576 bytes starting at file.StartIndex.
                // StartIndex 0 asks for bytes 0–1,048,575, and StartIndex 1,048,576 asks for the
                // next megabyte. The method keeps no position between calls.
                var byteLength = 1 * 1024 * 1024;//每次读取1M
                var accessToken = this.GetAccessToken(connArgs);
                var url = $"{ApiUrl}kdrive/user/file?access_token={accessToken}&file_id={file.FileUrl}";

                var req = (HttpWebRequest)WebRequest.Create(url);
                req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)";
                req.Headers.Add("Charset", "UTF-8");
                req.AddRange(file.StartIndex, file.StartIndex + byteLength - 1);

                using (var resp = (HttpWebResponse)req.GetResponse())
                {
                    // A 200 reply means the server ignored Range and sent the whole file, so it is
                    // refused. Other success statuses, such as 206 Partial Content, go on to be
                    // read.
                    if (resp.StatusCode == HttpStatusCode.OK)
                    {
                        throw new KDException("DownloadFileByPart", ResManager.LoadKDString("服务器不支持 Range 部分下载。", "002014030037237", SubSystemType.QUAVOVAN));
                    }

                    // This buffer only holds one read chunk. After the loop it is replaced by the
                    // assembled bytes, so near the end of the file the result can be shorter than
                    // 1 MB.
                    var buffer = new byte[1 * 1024 * 1024];//1M，Int32不要太大，要不然报异常OutOfMemoryException
                    using (var ms = resp.GetResponseStream())
                    using (var memoryStream = new MemoryStream())
                    {
                        int readLength;
                        // Reading continues until the stream returns 0 bytes. A null stream yields
                        // an empty array.
                        while (ms != null && (readLength = ms.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            memoryStream.Write(buffer, 0, readLength);
                        }
                        buffer = memoryStream.ToArray();
                    }
                    return buffer;
                }
            }
            catch (WebException ex)
            {
                this.ProcessWebException(ex, "DownloadFileByPart");
                throw;
            }
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// Checks the service's JSON envelope in this order: unparsable reply, missing errcode,
        /// nonzero errcode, then the missing key. Only after all four checks pass is the parsed
        /// object handed to func to extract the value.
        /// </summary>
        private string CheckAndGetResult(string contentStr, string key, Func<JSONObject, string> func)
        {
            var resultJson = JSONObject.Parse(contentStr);
            if (resultJson == null)
            {
                throw new KDException("CheckAndGetResult",
                    ResManager.LoadKDString("待解析结果 content 值为null。", "002014030037403", SubSystemType.QUAVOVAN)
                    + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.QUAVOVAN), contentStr));
            }

            if (!resultJson.Keys.Contains("errcode"))
            {
                throw new KDException("CheckAndGetResult", ResManager.LoadKDString("待解析结果 content 不包含 errcode 属性。", "002014030037404", SubSystemType.QUAVOVAN)
                + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.QUAVOVAN), contentStr));
            }
            // An errcode that is present but null counts as success. When the reply has a
            // non-blank description, it replaces the generic message in the exception text.
            if (resultJson["errcode"] != null && resultJson["errcode"].ToString() != "0")
            {
                var errorMsg = ResManager.LoadKDString("方法调用失败。", "002014030037405", SubSystemType.QUAVOVAN)
                    + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.QUAVOVAN), contentStr);
                if (resultJson.Keys.Contains("description") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(resultJson["description"]))
                {
                    errorMsg = resultJson["description"].ToString();
                }
                throw new KDException("CheckAndGetResult", string.Format(ResManager.LoadKDString("错误代码为：{0}；错误提示信息：{1}", "002014030037660", SubSystemType.QUAVOVAN), resultJson["errcode"], errorMsg));
            }
            // An empty or whitespace key skips this check, which SaveFileData and DeleteFile rely
            // on.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key) && !resultJson.Keys.Contains(key))
            {
                throw new KDException("CheckAndGetResult", string.Format(ResManager.LoadKDString("待解析结果 content 不包含 {0} 属性。", "002014030037406", SubSystemType.QUAVOVAN), key)
                     + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.QUAVOVAN), contentStr));
            }
            // Exceptions thrown inside func, such as failed casts or missing nested keys,
            // propagate unchanged.
            return func.Invoke(resultJson);
        }

        /// <summary>
        /// Turns a WebException that carries a response body into a KDException. Its message is
        /// that body, its inner exception is the original, and it is tagged with the caller's code.
        /// With no response or no stream it returns quietly, so the caller's throw rethrows the
        /// original exception.
        /// </summary>
        private void ProcessWebException(WebException ex, string code)
        {
            if (ex.Response == null)
            {
                return;
            }

            using (var stream = ex.Response.GetResponseStream())
            {
                if (stream == null)
                {
                    return;
                }

                using (var streamReader = new StreamReader(stream))
                {
                    var errorStr = streamReader.ReadToEnd();
                    throw new KDException(code, errorStr, ex);
                }
            }
        }
        #endregion
    }
}
