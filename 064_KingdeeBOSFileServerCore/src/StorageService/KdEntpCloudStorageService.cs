/*
 * Talks to the enterprise cloud drive over HTTP. Every public operation first trades the user name
 * and password for an access token through KdCloudStorageService, then calls one or more REST
 * endpoints under ApiUrl with that token. Uploads create up to two folder levels, ask the server
 * for an upload address and post the local file in 4 MiB multipart pieces. Downloads ask for a
 * download address and then fetch either the whole file or one 1 MiB range. Every JSON reply
 * passes through CheckAndGetResult, which turns a non-zero errcode or a missing field into a
 * KDException, and a WebException carrying a readable response body is rethrown as a KDException
 * holding that body.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Collections.Generic;
using Kingdee.BOS.Core.Objects.CloudObject;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.FileServer.Core.StorageService
{
    /// <summary>
    /// 表示“侨云”服务。本类型可用于：向侨云服务器发送请求、并接收响应。
    /// </summary>
    public class KdEntpCloudStorageService
    {
        /// <summary>
        /// Read once when the type is first used and shared by all instances; every endpoint path
        /// is appended to it directly with no separator inserted, so any separator has to be part
        /// of the configured value.
        /// </summary>
        private static string ApiUrl = KDConfiguration.Current.KingdeeApiUrl;

        /// <summary>
        /// 测试连接。
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <returns>true 表示连接成功，否则连接失败。</returns>
        public bool TestConnect(KdEntpCloudStorageServiceArgs connArgs)
        {
            // Returns false only when no token comes back; a token that fails the organisation
            // check ends in a KDException from CheckUserOrg instead, so true means the user is an
            // administrator of OrgId.
            try
            {
                var token = this.GetAccessToken(connArgs);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(token))
                {
                    return false;
                }
                this.CheckUserOrg(token, connArgs.OrgId);
                return true;
            }
            catch (WebException ex)
            {
                // When the failed response has a readable body, ProcessWebException throws a
                // KDException carrying it and this rethrow is not reached; otherwise the original
                // WebException is rethrown with its stack trace intact.
                this.ProcessWebException(ex, "TestConnect");
                throw;
            }
        }

        /// <summary>
        /// 获取 AccessToken。
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <returns>AccessToken。</returns>
        private string GetAccessToken(KdEntpCloudStorageServiceArgs connArgs)
        {
            // A new KdCloudStorageService is created per call and receives only the user name and
            // password; OrgId plays no part in getting the token.
            var authService = new KdCloudStorageService();
            return authService.GetAccessToken(new KdCloudStorageServiceArgs
            {
                UserName = connArgs.UserName,
                Password = connArgs.Password
            });
        }

        /// <summary>
        /// 检验当前用户是否属于所选企业的管理员。
        /// </summary>
        /// <param name="token">AccessToken</param>
        /// <param name="orgId">企业内码</param>
        private void CheckUserOrg(string token, string orgId)
        {
            string resString;
            // The token travels in the query string of a GET, and the reply is expected to list
            // the user's organisations under data.
            var url = string.Format("{0}passport/user/orgs?access_token={1}", ApiUrl, token);
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                resString = client.DownloadString(url);
            }

            // 结果处理
            CheckAndGetResult(resString, "data", (content) =>
            {
                JSONArray dataArray;
                // CheckAndGetResult has already confirmed that a data key exists; this also
                // rejects a value that is not an array, or an empty array, which means the user
                // belongs to no organisation.
                if ((dataArray = content["data"] as JSONArray) == null || dataArray.Count <= 0)
                {
                    var errMsg = ResManager.LoadKDString("待解析结果 content 中 data 属性值为 null，请确认用户是否已加入任意组织。",
                                                 "00215288030033700", SubSystemType.BD) + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.BD), resString);
                    throw new KDException("CheckUserOrg", errMsg);
                }
                var isMyOrg = false;
                JSONObject itemObj;
                // Items are checked in order, and every item reached must carry both tid and
                // is_admin or the whole check fails, even if a later item would match. The first
                // tid equal to orgId, ignoring case, decides the outcome: is_admin "1" ends the
                // loop successfully and any other value throws. Example: orgId "A1" with
                // [{tid:"a1",is_admin:"1"}] passes; with is_admin "0" it throws.
                foreach (object item in dataArray)
                {
                    itemObj = item as JSONObject;
                    if (itemObj == null || !itemObj.Keys.Contains("tid") || !itemObj.Keys.Contains("is_admin"))
                    {
                        var errMsg = ResManager.LoadKDString("解析有误，不存在 tid/is_admin 属性。", "00215288030033701",
                                                      SubSystemType.BD) +
                                     string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.BD), dataArray.ToJSONString());
                        throw new KDException("CheckUserOrg", errMsg);
                    }
                    if (ObjectUtils.GetString(itemObj["tid"]).EqualsIgnoreCase(orgId))
                    {
                        isMyOrg = true;
                        if (ObjectUtils.GetString(itemObj["is_admin"]).EqualsIgnoreCase("1"))
                        {
                            break;  // 调用成功且当前用户是管理员
                        }
                        else
                        {
                            var errMsg = ResManager.LoadKDString("当前用户并非所选企业的管理员，可比较参考【完整解析结果】的 is_admin 是否管理员属性。", "00215288030033702", SubSystemType.BD) +
                                         string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.BD), dataArray.ToJSONString());
                            throw new KDException("CheckUserOrg", errMsg);
                        }
                    }
                }
                // Still false only when no item's tid matched, so the organisation id is unknown
                // to this user.
                if (!isMyOrg)
                {
                    var errMsg = ResManager.LoadKDString("企业内码不存在，可比较参考【完整解析结果】的 tid 企业内码属性。", "00215288030033703", SubSystemType.BD) +
                                 string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.BD), dataArray.ToJSONString());
                    throw new KDException("CheckUserOrg", errMsg);
                }

                // The caller ignores this value; the lambda is run only for its checks and
                // exceptions.
                return string.Empty;
            });
        }

        /// <summary>
        /// 保存文件。所属企业：侨云。
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">文件对象</param>
        /// <returns>文件内码</returns>
        public string SaveFile(KdEntpCloudStorageServiceArgs connArgs, CloudFile file)
        {
            try
            {
                var fileId = string.Empty;
                // Pieces are 4,194,304 bytes. Example for a 10,000,000-byte file: the loop sends
                // pieces 1 and 2 at full size with status 1, leaving 1,611,392 bytes, which go as
                // piece 3 with status 2. A file of exactly 4,194,304 bytes skips the loop and goes
                // as one piece with status 2, because the loop needs strictly more than one piece
                // remaining.
                var partVol = 4194304; // 4M
                // The length is taken from the local file up front and sent to QueryUploadUrl as
                // the total; the pieces read later from the same path assume the file still has
                // this length.
                var remainingVol = new FileInfo(file.FileUrl).Length;// 剩余文件大小
                var token = this.GetAccessToken(connArgs);
                // QueryUploadUrl needs the folder id returned here, so this call must come first;
                // an UploadDir with no non-empty segment throws at this point.
                var folderId = this.CreateFolders(token, connArgs.OrgId, file.UploadDir);
                // 获得文件上传地址，token/企业内码/文件夹ID/文件大小/文件名称
                var uploadUrl = this.QueryUploadUrl(token, connArgs.OrgId, folderId, remainingVol, file.FileName);
                var num = 1;     // 片段号
                var hasReadVol = 0;
                byte[] buffer;

                // 循环上传文件
                while (remainingVol > partVol)
                {
                    // Each piece reopens the file and seeks hasReadVol bytes forward; on a freshly
                    // opened stream, Current is the start of the file, so this is an absolute
                    // offset.
                    buffer = new byte[partVol];
                    using (var myFile = new FileStream(file.FileUrl, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        myFile.Seek(hasReadVol, SeekOrigin.Current);
                        myFile.Read(buffer, 0, buffer.Length);
                    }
                    // Pieces are numbered from 1, and status 1 is sent for every piece except the
                    // last; each reply overwrites fileId.
                    var url = string.Format("{0}&number={1}&status={2}", uploadUrl, num, 1);
                    // SaveFileData either returns true or throws, so upload errors reach the
                    // caller as exceptions.
                    if (!SaveFileData(url, buffer, out fileId))
                    {
                        return string.Empty;
                    }

                    num++;         // 当前第几个片段
                    remainingVol -= partVol; // 剩余文件大小
                    hasReadVol += partVol;   // 已读地址指针
                }

                // After the loop, the remainder is between 1 and 4,194,304 bytes. It goes as the
                // final piece with status 2, and that reply supplies the returned file id.
                if (remainingVol > 0)
                {
                    buffer = new byte[remainingVol];
                    using (var myFile = new FileStream(file.FileUrl, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        myFile.Seek(hasReadVol, SeekOrigin.Current);
                        myFile.Read(buffer, 0, buffer.Length);
                    }
                    var url = string.Format("{0}&number={1}&status={2}", uploadUrl, num, 2);
                    return SaveFileData(url, buffer, out fileId) ? fileId : string.Empty;
                }
                
                // Reached only for a zero-length file: nothing is posted and fileId is still
                // empty.
                return fileId;
            }
            catch (WebException ex)
            {
                this.ProcessWebException(ex, "SaveFile");
                throw;
            }
        }

        /// <summary>
        /// 递归创建文件夹(符合标准文件路径写法)，以方便管理
        /// (测试最多配置二级目录)
        /// 例:parent/1
        /// 根文件夹内码为0
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="orgId">组织内码</param>
        /// <param name="foldersName">文件夹名称(含完整路径名称) (/)</param>
        private string CreateFolders(string token, string orgId, string foldersName)
        {
            // Splits on '/' and drops empty segments, so "/parent//1/" gives ["parent", "1"]; a
            // null foldersName throws at the Split call.
            string[] foldersArr = foldersName.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (foldersArr.Length <= 0)
            {
                throw new KDException("CreateFolders", "foldersName is empty.");
            }

            // The first segment is created under folder id 0, the root.
            var folderId = this.CreateFolder(token, orgId, 0, foldersArr[0]);
            if (string.IsNullOrEmpty(folderId))
            {
                throw new KDException("CreateFolders", string.Format(ResManager.LoadKDString("返回结果为空，创建名称为“{0}”的文件夹失败。", "002014000004752", SubSystemType.BD), foldersArr[0]));
            }

            // 目前支持的文件夹级数最大为二级
            if (foldersArr.Length == 2) //创建二级文件夹
            {
                // A second level is created only when there are exactly two segments; it is placed
                // under the first folder, whose returned id must parse as an int.
                folderId = this.CreateFolder(token, orgId, int.Parse(folderId), foldersArr[1]);
                if (string.IsNullOrEmpty(folderId))
                {
                    throw new KDException("CreateFolders", string.Format(ResManager.LoadKDString("返回结果为空，创建名称为“{0}”的二级文件夹失败。", "002014000004753", SubSystemType.BD), foldersArr[1]));
                }
            }

            return folderId;
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="token">Token</param>
        /// <param name="orgId">企业内码</param>
        /// <param name="parentFolderId">父级文件夹</param>
        /// <param name="folderName">文件夹名称</param>
        /// <returns>创建的文件夹内码</returns>
        private string CreateFolder(string token, string orgId, int parentFolderId, string folderName)
        {
            // The same form string goes into the query string and also into the POST body; orgId
            // and folderName are inserted as given, without escaping.
            var para = string.Format("tid={0}&pfolder_id={1}&name={2}&check=1", orgId, parentFolderId, folderName);
            var url = string.Format("{0}kdrive/org/user/folder?access_token={1}&{2}", ApiUrl, token, para);
            var buf = Encoding.UTF8.GetBytes(para);
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)");
                client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");//业务协议数据类型

                // The reply must contain folder_id, and its text becomes the returned id.
                byte[] bytRecv = client.UploadData(url, "POST", buf);

                // 解析
                string resString = Encoding.UTF8.GetString(bytRecv);

                // 结果处理
                return CheckAndGetResult(resString, "folder_id", (content) => { return content["folder_id"].ToString(); });
            }
        }

        /// <summary>
        /// 查询上传接口
        /// </summary>
        /// <param name="token">token</param>                                    
        /// <param name="orgId">企业内码</param>                                  
        /// <param name="folderId">文件夹内码</param>                             
        /// <param name="size">文件总大小</param>                                      
        /// <param name="fileName">文件名</param>                                 
        /// <returns>文件上传通道接口</returns>
        private string QueryUploadUrl(string token, string orgId, string folderId, long size, string fileName)
        {
            // The folder id goes into the URL without encoding, and the file name is escaped. The server's first
            // IPv4 address is sent as client_ip.
            var url = string.Format("{0}kdrive/org/user/file/upload/query?access_token={1}&tid={2}&client_ip={3}&folder_id={4}&size={5}&name={6}", 
                ApiUrl, token, orgId, GetServerIp(), folderId, size, Uri.EscapeDataString(fileName));
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // The reply must have errcode 0 and an upload_url; SaveFile later appends further
                // parameters to that address with '&'.
                var resString = client.DownloadString(url);

                // 结果处理
                var uploadUrl = this.CheckAndGetResult(resString, "upload_url", (content) => { return content["upload_url"].ToString(); });
                // A present but empty upload_url is rejected here, because CheckAndGetResult only
                // checks that the key exists.
                if (string.IsNullOrEmpty(uploadUrl)) 
                { 
                    throw new KDException("QueryUploadUrl", "QueryUploadUrl result is empty"); 
                }

                return uploadUrl;
            }
        }

        /// <summary>
        /// 获取服务器Ip
        /// </summary>
        /// <returns></returns>
        private string GetServerIp()
        {
            // Returns the first IPv4 address the host name resolves to, in the order returned;
            // IPv6 addresses are skipped, and the result is an empty string when there is no IPv4
            // address.
            var hostName = Dns.GetHostName();
            var iAddress = Dns.GetHostAddresses(hostName);
            foreach (var address in iAddress)
            {
                if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    return address.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 存储文件数据到指定位置
        /// 
        /// Content-Type = multipart/form-data f
        /// boundary     = ----------29d880e2c81f6
        /// C-Disposition= form-data
        /// name         = newfile
        /// </summary>
        /// <param name="uploadUrl">文件上传地址</param>
        /// <param name="fileData">文件内容</param>
        /// <param name="fileId">Out 文件Id</param>
        /// <returns>成功返回fileId</returns>
        private bool SaveFileData(string uploadUrl, byte[] fileData, out string fileId)
        {
            // boundary=----------29d880e2c81f6
            var boundary = "---------" + DateTime.Now.Ticks.ToString("x");
            // The boundary is nine dashes plus the current tick count in hex, so it changes from
            // call to call. The body is the opening boundary line, a part header naming field
            // newfile with a fixed filename, a blank line, the raw bytes and finally the closing
            // boundary.
            StringBuilder strb = new StringBuilder();
            strb.AppendFormat("--{0}\r\n", boundary);
            strb.AppendLine("Content-Disposition: form-data;name=\"newfile\";filename=\"testycg\"");
            strb.AppendLine("Content-Type:application/octet-stream\r\n");
            string end = string.Format("\r\n--{0}--\r\n", boundary);
            
            //组装post请求
            List<byte> buf = new List<byte>();
            // The UTF-8 header and end marker are joined around the file bytes, which are added
            // unencoded, and the whole list is copied into one array for the POST.
            buf.AddRange(Encoding.UTF8.GetBytes(strb.ToString()));
            buf.AddRange(fileData);
            buf.AddRange(Encoding.UTF8.GetBytes(end));

            using (WebClient wc = new WebClient { Encoding = Encoding.UTF8 })
            {
                wc.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)");
                wc.Headers.Add("Content-Type", "multipart/form-data; boundary=" + boundary);
                byte[] bytRecv = wc.UploadData(uploadUrl, "POST", buf.ToArray());

                // 解析接口返回结果
                var resString = Encoding.UTF8.GetString(bytRecv);

                // 结果处理
                fileId = this.CheckAndGetResult(resString, string.Empty, (content) =>
                {
                    // The data object is optional: a reply without data yields an empty fileId,
                    // while a data that is not an object, or that lacks file_id, throws.
                    if (content.Keys.Contains("data"))
                    {
                        JSONObject dataObj;
                        if ((dataObj = content["data"] as JSONObject) == null || !dataObj.Keys.Contains("file_id"))
                        {
                            throw new KDException("SaveFileData", ResManager.LoadKDString("待解析结果 content 中 data 属性值为 null 或不存在 file_id 属性。", "002014030037407",
                                                  SubSystemType.BD) + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.BD), content.ToJSONString()));
                        }

                        return dataObj["file_id"].ToString();
                    }
                    return string.Empty;
                });
                // Returns true whenever no exception occurred; server errors and unexpected reply
                // shapes come out as KDException or WebException.
                return true;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">文件对象(FileUrl作为文件Id)</param>
        /// <returns>成功则返回True</returns>
        public bool DeleteFile(KdEntpCloudStorageServiceArgs connArgs, Kingdee.BOS.Core.Objects.CloudObject.CloudFile file)
        {
            try
            {
                var token = this.GetAccessToken(connArgs);
                // Here file.FileUrl carries the server's file id, not a local path; as in
                // CreateFolder, the form goes both in the URL and as the body, this time of a
                // DELETE request.
                var para = string.Format("tid={0}&file_id={1}", connArgs.OrgId, file.FileUrl);
                var url = string.Format("{0}kdrive/org/user/file?access_token={1}&{2}", ApiUrl, token, para);
                var buf = Encoding.UTF8.GetBytes(para);

                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)");
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");//业务协议数据类型

                    byte[] bytRecv = client.UploadData(url, "DELETE", buf);

                    // 解析
                    string resString = Encoding.UTF8.GetString(bytRecv);

                    // 结果处理
                    var errCode = this.CheckAndGetResult(resString, string.Empty, (content) => { return content["errcode"].ToString(); });
                    // CheckAndGetResult has already thrown for any non-null errcode other than
                    // "0".
                    return errCode == "0";  // 0表示成功，非0表示失败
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
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">文件对象</param>
        /// <returns>文件字节数组</returns>
        public byte[] DownloadFile(KdEntpCloudStorageServiceArgs connArgs, CloudFile file)
        {
            try
            {
                var token = this.GetAccessToken(connArgs);
                // The download address is requested with an empty file name, and FileUrl is used
                // as the file id.
                var url = this.QueryDownloadUrl(token, connArgs.OrgId, file.FileUrl, string.Empty);
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // The whole file is read into memory in one call.
                    return client.DownloadData(url);
                }
            }
            catch (WebException ex)
            {
                this.ProcessWebException(ex, "DownloadFile");
                throw;
            }
        }

        /// <summary>
        /// 分块下载文件，当文件过大时可以分块下载，控制其传输速度
        /// </summary>
        /// <param name="connArgs">连接参数</param>
        /// <param name="file">文件对象</param>
        /// <returns>返回文件字节数据</returns>
        public byte[] DownloadFileByPart(KdEntpCloudStorageServiceArgs connArgs, CloudFile file)
        {
            try
            {
                // One range is 1,048,576 bytes, and the Range header asks for StartIndex through
                // StartIndex + 1,048,575 inclusive. Example: StartIndex 0 gives bytes 0-1048575,
                // and StartIndex 1048576 gives 1048576-2097151.
                var rangeSize = 1048576;
                var token = this.GetAccessToken(connArgs);
                var url = this.QueryDownloadUrl(token, connArgs.OrgId, file.FileUrl, string.Empty);

                var req = (HttpWebRequest)WebRequest.Create(url);
                req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)";
                req.Headers.Add("Charset", "UTF-8");
                req.AddRange(file.StartIndex, file.StartIndex + rangeSize - 1);
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                {
                    // Under HTTP range rules, a 200 OK means the server ignored the Range header
                    // and is sending the whole file, so it is rejected; other success codes such
                    // as 206 continue.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        throw new KDException("DownloadFileByPart", ResManager.LoadKDString("服务器不支持 Range 部分下载。", "002014030037237", SubSystemType.BD));
                    }

                    // bArr first serves as a 1 MiB read buffer and is then replaced by the
                    // collected bytes, which can be shorter than a full range near the end of the
                    // file.
                    byte[] bArr = new byte[rangeSize];
                    using (Stream fileStream = response.GetResponseStream())
                    {
                        using (MemoryStream memStream = new MemoryStream())
                        {
                            int read;
                            while (fileStream != null && (read = fileStream.Read(bArr, 0, bArr.Length)) != 0)
                            {
                                memStream.Write(bArr, 0, read);
                            }

                            bArr = memStream.ToArray();
                        }
                    }

                    return bArr;
                }
            }
            catch (WebException ex)
            {
                this.ProcessWebException(ex, "DownloadFileByPart");
                throw;
            }
        }

        /// <summary>
        /// 获得文件的下载地址
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="orgId">企业内码</param>
        /// <param name="fileId">文件Id</param>
        /// <param name="fileName">文件名</param>
        /// <returns></returns>
        private string QueryDownloadUrl(string token, string orgId, string fileId, string fileName)
        {
            var url = string.Format("{0}kdrive/org/user/file/download/query?access_token={1}&tid={2}&file_id={3}&name={4}&client_ip={5}", 
                ApiUrl, token, orgId, fileId, fileName, GetServerIp());
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                var resString = client.DownloadString(url);

                // 结果处理
                var uploadUrl = this.CheckAndGetResult(resString, "url", (content) => { return content["url"].ToString(); });
                if (string.IsNullOrEmpty(uploadUrl))
                {
                    throw new KDException("QueryDownloadUrl", "QueryDownloadUrl result is empty");
                }

                return uploadUrl;
            }
        }

        /// <summary>
        /// 校验并返回处理结果
        /// </summary>
        /// <param name="contentStr">示例：{"message":"ws.auth.authorfail","errcode":1}</param>
        /// <param name="key">要获取的属性KEY</param>
        /// <param name="func">处理方法</param>
        /// <returns>string</returns>
        private string CheckAndGetResult(string contentStr, string key, Func<JSONObject, string> func)
        {
            // Checks run in this order: the text must parse, it must carry errcode, errcode must
            // be null or "0", and a non-blank key must be present. Only after all of them does
            // func run on the parsed object. Example: {"message":"ws.auth.authorfail","errcode":1}
            // fails at the errcode check.
            var resultObj = JSONObject.Parse(contentStr);
            if (resultObj == null)
            {
                throw new KDException("CheckAndGetResult", ResManager.LoadKDString("待解析结果 content 值为null。", "002014030037403",
                                                     SubSystemType.BD) + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.BD), contentStr));
            }
            if (!resultObj.Keys.Contains("errcode"))
            {
                throw new KDException("CheckAndGetResult", ResManager.LoadKDString("待解析结果 content 不包含 errcode 属性。", "002014030037404",
                                                          SubSystemType.BD) + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.BD), contentStr));
            }
            if (resultObj["errcode"] != null && resultObj["errcode"].ToString() != "0")
            {
                var errMsg = ResManager.LoadKDString("方法调用失败。", "002014030037405", SubSystemType.BD) + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.BD), contentStr);
                // A non-blank description from the server replaces the generic message, and the
                // thrown text then holds the errcode and that message.
                if (resultObj.Keys.Contains("description") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(resultObj["description"]))
                {
                    errMsg = resultObj["description"].ToString();
                }
                throw new KDException("CheckAndGetResult", string.Format(ResManager.LoadKDString("错误代码为：{0}；错误提示信息：{1}", "002014030037660", SubSystemType.BD), resultObj["errcode"], errMsg));
            }
            // Callers pass an empty key to skip this check and do their own validation inside
            // func.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key) && !resultObj.Keys.Contains(key))
            {
                throw new KDException("CheckAndGetResult", string.Format(ResManager.LoadKDString("待解析结果 content 不包含 {0} 属性。", "002014030037406", SubSystemType.BD), key) + string.Format(ResManager.LoadKDString("完整解析结果为：“{0}”", "002014030037417", SubSystemType.BD), contentStr));
            }

            return func(resultObj);
        }

        /// <summary>
        /// 处理WebException
        /// </summary>
        /// <param name="ex">WebException对象</param>
        /// <param name="code">调用的方法</param>
        private void ProcessWebException(WebException ex, string code)
        {
            // Returns without throwing when there is no response or no stream, so the caller's
            // throw rethrows the original WebException. Otherwise the response body text is thrown
            // as a KDException, tagged with code and wrapping the WebException as its inner
            // exception.
            if (ex.Response == null)
            {
                return;
            }
            using (var stream = ex.Response.GetResponseStream())
            {
                if (stream == null) { return; }
                using (var reader = new StreamReader(stream))
                {
                    var webEx = reader.ReadToEnd();
                    throw new KDException(code, webEx, ex);
                }
            }
        }
    }

    /// <summary>
    /// 连接参数
    /// </summary>
    public class KdEntpCloudStorageServiceArgs
    {
        /// <summary>
        /// 用户账户
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 用户密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 企业内码
        /// </summary>
        public string OrgId { get; set; }
    }
}
