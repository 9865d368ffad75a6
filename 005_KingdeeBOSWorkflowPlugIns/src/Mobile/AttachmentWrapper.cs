/*
 * Looks up attachment records by id, writes their content into the web application's temp folder,
 * and gives the mobile view a handler URL to fetch or preview them. Content comes from the file
 * service when a FileId is set, and from the record's stored bytes otherwise. A single attachment
 * goes through DownloadFile, which starts a client download. Lists of images are prepared by
 * concurrent tasks that each write one file and read its pixel size, and are then sent as a JSON
 * gallery with the index of the current image. A static per-path lock dictionary serialises
 * file-service downloads that target the same local path, and files already on disk are reused
 * rather than rewritten.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using Kingdee.BOS.Log;
using Kingdee.BOS.FileServer.Core;
using System.Threading.Tasks;
using KeyConst = Kingdee.BOS.Core.KeyConst;
namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    public class AttachmentWrapper
    {
        /// <summary>
        /// Supplies the Context for every load and service call, and receives the download actions.
        /// </summary>
        private IMobileView _view;
        /// <summary>
        /// 附件临时目录物理路径
        /// </summary>
        public static readonly string TempFilePhysicalPath = HttpContext.Current.Request.PhysicalApplicationPath + KeyConst.TEMPFILEPATH;
        /// <summary>
        /// 通过文件服务下载，正在下载的文件本地路径=》object锁标识
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> FileLockDictByFileServer = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 现在在移动端展示的时候会通过下载到本地后预览
        /// </summary>
        /// <param name="view"></param>
        public AttachmentWrapper(IMobileView view)
        {
            this._view = view;
        }

        /// <summary>
        /// 获取指定附件
        /// </summary>
        /// <param name="attID">附件ID</param>
        public void GetAttachment(string attID) {
            GetAttachment(attID, false);
        }

        /// <summary>
        /// 获取指定附件
        /// </summary>
        /// <param name="attID">附件ID</param>
        /// <param name="isFlowFile">是否流程附件</param>
        public void GetAttachment(string attID,bool isFlowFile) {
            // The id is placed directly into an OQL filter string. Only letters, digits, '-' and
            // '_' are accepted; null or empty ids are also rejected, with the same data-error
            // message.
            if (!IsSafeId(attID))
            {
                throw new Exception(ResManager.LoadKDString("数据错误", "002011010000514", SubSystemType.WF));
            }
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format("FID={0}", attID));
            List<SelectorItemInfo> selectors = new List<SelectorItemInfo>();
            // Flow attachments are looked up in WF_Attachment first and then in WF_AttachmentHis.
            // Ordinary attachments are looked up only in BOS_Attachment.
            var formId = isFlowFile ? "WF_Attachment" : "BOS_Attachment";
            DynamicObject[] objList = BusinessDataServiceHelper.Load(_view.Context, formId, null, filter);
            if (objList != null && objList.Length > 0 && objList[0] != null)
            {
                // Only the first loaded record is used, even if more than one matches.
                DownloadFile(objList[0]);
            }
            else
            {
                if (formId == "WF_Attachment")
                {
                    objList = BusinessDataServiceHelper.Load(_view.Context, "WF_AttachmentHis", null, filter);
                    if (objList != null && objList.Length > 0 && objList[0] != null)
                    {
                        DownloadFile(objList[0]);
                    }
                    else
                    {
                        throw new Exception(ResManager.LoadKDString("数据错误", "002011010000514", SubSystemType.WF));
                    }
                }
                else
                {
                    throw new Exception(ResManager.LoadKDString("数据错误", "002011010000514", SubSystemType.WF));
                }
            }
        }

        /// <summary>
        /// 获取当前附件列表的图片，并下载到本地打开
        /// </summary>
        /// <param name="attIds"></param>
        /// <param name="currentAttId"></param>
        public void GetAttachment(List<string> attIds, string currentAttId)
        {
            // Ids that fail IsSafeId are left out of the filter instead of raising an error.
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(
                string.Format("FID in ({0})", string.Join(",", attIds.Where(IsSafeId).ToArray())));
            List<SelectorItemInfo> selectors = new List<SelectorItemInfo>();
            var objectArray = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this._view.Context, "BOS_Attachment", selector: null, ofilter: filter);
            if (objectArray != null && objectArray.Length > 0 && objectArray[0] != null)
            {
                //找到当前文件，如果不是图片就直接下载，是图片就预览
                foreach (var dynamicObject in objectArray)
                {
                    var attId = dynamicObject["Id"].ToString();
                    if (attId == currentAttId)
                    {
                        if (IsImage(dynamicObject))
                        {
                            break;
                        }
                        else
                        {
                            DownloadFile(dynamicObject);
                            return;
                        }
                    }
                }
                AttachmentImageInfoCollection imageCollection = new AttachmentImageInfoCollection();
                // Second pass: every image is collected in loaded order, and the one whose Id
                // equals currentAttId is marked as current. Non-image attachments are left out of
                // the gallery.
                foreach (var dynamicObject in objectArray)
                {
                    if (IsImage(dynamicObject))
                    {
                        var attId = dynamicObject["Id"].ToString();
                        if (attId == currentAttId)
                        {
                            //进行预览
                            var imageInfo = this.CreateDownloadImageFileInfo(dynamicObject);
                            imageCollection.currentImageInfo = imageInfo;
                            imageCollection.ImageInfos.Add(imageInfo);
                        }
                        else
                        {
                            //其他图片进行预加载
                            var imageInfo = CreateDownloadImageFileInfo(dynamicObject);
                            imageCollection.ImageInfos.Add(imageInfo);
                        }
                    }
                }
                //文件存储到临时目录
                List<Task> tasks = new List<Task>();
                foreach (var att in imageCollection.ImageInfos)
                {
                    //并发下载到临时目录
                    Task task = new Task(() =>
                    {
                        this.CreateTempFile(att.Row, att.FilePath);
                        //非图片直接下载打开，不进行大小判断,不然客户端进行call back断开连接并关闭
                        if (IsImage(att.Row))
                        {
                            // The pixel size is read by decoding the file just written to disk,
                            // and it fills Width and Height before serialisation.
                            using (FileStream fs = new FileStream(att.FilePath, FileMode.Open, FileAccess.Read))
                            {
                                Image image = Image.FromStream(fs);
                                att.Height = image.Height;
                                att.Width = image.Width;
                            }
                        }
                    });
                    tasks.Add(task);
                    task.Start();
                }
                //等待文件全部下载到本地
                Task.WaitAll(tasks.ToArray());
                // The action payload is [URL of the current image, its extension, the gallery
                // object {"current": index, "files": [...]}].
                JSONArray jsonArray = new JSONArray();
                jsonArray.Add(imageCollection.currentImageInfo.FileUrl);
                jsonArray.Add(imageCollection.currentImageInfo.Extdoc);
                jsonArray.Add(imageCollection.ToJSONObject());
                this._view.AddAction("DownLoadFile", jsonArray);


            }
            else
            {
                throw new Exception(ResManager.LoadKDString("数据错误", "002011010000514", SubSystemType.WF));
            }

        }
        /// <summary>
        /// 获取当前附件列表的图片，
        /// </summary>
        /// <param name="attIds"></param>
        /// <returns></returns>
        public JSONArray GetImgAttachmentList(List<string> attIds)
        {
            // No error is raised when nothing loads or no image is found; the empty array is
            // returned instead.
            JSONArray returnDynamics = new JSONArray();
            AttachmentImageInfoCollection imgInfos = new AttachmentImageInfoCollection();
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(
                string.Format("FID in ({0})", string.Join(",", attIds.Where(IsSafeId).ToArray())));
            List<SelectorItemInfo> selectors = new List<SelectorItemInfo>();
            var objectArray = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this._view.Context, "BOS_Attachment", selector: null, ofilter: filter);
            if (objectArray != null && objectArray.Length > 0 && objectArray[0] != null)
            {
                //移动端这个不传图片列表，而是通过给它一个地址，然后它自己加载链接图片
                //附件查看
                //取出对象
                foreach (var obj in objectArray)
                {
                    if (IsImage(obj))
                    {
                        break;
                    }
                }
                // Every image record becomes one entry, in loaded order, and non-image records are
                // skipped.
                foreach (var obj in objectArray)
                {
                    if (IsImage(obj))
                    {
                        var imageInfo = CreateDownloadImageFileInfo(obj);
                        imgInfos.ImageInfos.Add(imageInfo);
                    }
                }
                if (imgInfos.ImageInfos.Count == 0)
                {
                    return returnDynamics;
                }
                List<Task> tasks = new List<Task>();
                foreach (var att in imgInfos.ImageInfos)
                {
                    Task task = new Task(() =>
                    {
                        //并发下载到临时目录
                        try
                        {
                            // Each task writes one file and reads its pixel size, so a slow file
                            // does not hold up the others.
                            this.CreateTempFile(att.Row, att.FilePath);
                            //非图片直接下载打开，不进行大小判断,不然客户端进行call back断开连接并关闭
                            if (IsImage(att.Row))
                            {
                                using (FileStream fs = new FileStream(att.FilePath, FileMode.Open, FileAccess.Read))
                                {
                                    Image image = Image.FromStream(fs);
                                    att.Height = image.Height;
                                    att.Width = image.Width;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure in one task is logged at Info level and swallowed. That
                            // image keeps Width and Height of 0 but still appears in the result.
                            string methodName = this.GetType().FullName + ".GetImgAttachmentList";
                            LoggerWithContext.Info(this._view.Context, methodName, ex.Message);
                        }

                    });
                    tasks.Add(task);
                    task.Start();
                }
                //等待文件全部下载到本地

                Task.WaitAll(tasks.ToArray());
                // Each output object has the keys height, width, name, extdoc and url, in the same
                // order as ImageInfos.
                var dics = imgInfos.ImageInfos.Select(a =>
                {
                    JSONObject jsonObject = new JSONObject();
                    jsonObject["height"] = a.Height;
                    jsonObject["width"] = a.Width;
                    jsonObject["name"] = a.FileName;
                    jsonObject["extdoc"] = a.Extdoc;

                    jsonObject["url"] = a.FileUrl;

                    return jsonObject;
                }).ToList();
                returnDynamics.AddRange(dics);
            }
            return returnDynamics;
        }
        /// <summary>
        /// 判断附件是否为图片
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool IsImage(DynamicObject obj)
        {
            // ExtName is expected to carry the leading dot, because IsImage compares against
            // ".jpg" and similar values.
            var extension = obj["ExtName"].ToString();
            return IsImage(extension);
        }
        /// <summary>
        /// 判断是否为图片类型
        /// </summary>
        /// <param name="extName"></param>
        /// <returns></returns>
        public static bool IsImage(string extName)
        {
            // The match ignores case but needs the dot: ".PNG" matches, "png" does not.
            return extName.EqualsIgnoreCase(".jpg")
                || extName.EqualsIgnoreCase(".png")
                || extName.EqualsIgnoreCase(".jpeg")
                || extName.EqualsIgnoreCase(".bmp")
                || extName.EqualsIgnoreCase(".gif");
        }
        private static bool IsSafeId(string id)
        {
            // For example, "a1-b_2" passes, while "1,2" fails because of the comma, and so does
            // any id that contains a space.
            return !string.IsNullOrEmpty(id) && id.All(ch => char.IsLetterOrDigit(ch) || ch == '-' || ch == '_');
        }
        private void DownloadFile(DynamicObject dyn)
        {
            // The temp folder is created on demand before any file is written.
            var tempFilePath = HttpContext.Current.Request.PhysicalApplicationPath + KeyConst.TEMPFILEPATH;
            if (!Directory.Exists(tempFilePath))
            {
                Directory.CreateDirectory(tempFilePath);
            }
            //过滤掉文件名非法字符
            string attName = CommonFunctionUtil.FilterInvalidCharacterForFileName(dyn["AttachmentName"].ToString());
            // The local name is built from the record Id and the cleaned display name. The
            // existence check below uses that path, so a file already written by an earlier call
            // is reused.
            string fileName = CommonFunctionUtil.GetFileName(_view.Context, dyn["Id"].ToString(), attName);
            string path = Path.Combine(tempFilePath, fileName);
            if (!File.Exists(path))
            {
                //如果本地没有附件实体文件，则将文件写入本地
                if (dyn.DynamicObjectType.Properties.ContainsKey("FileId") && !dyn["FileId"].IsNullOrEmptyOrWhiteSpace())
                {
                    //开启了文件服务功能
                    var fileId = dyn["FileId"].ToString();
                    DownloadSaveLocal(_view.Context, fileId, path);
                }
                else
                {
                    byte[] fileByte = (byte[])dyn["Attachment"];
                    // FileMode.CreateNew throws if the file appears between the existence check
                    // and this point.
                    using (FileStream fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
                    {
                        using (BinaryWriter bw = new BinaryWriter(fs))
                        {
                            bw.Write(fileByte);
                            bw.Close();
                        }
                    }
                }
            }
            string extension = dyn["ExtName"].ToString();
            string size = dyn["AttachmentSize"].ToString();
            double sizeDouble = 0D;
            double.TryParse(size, out sizeDouble);
            // AttachmentSize is multiplied by 1024 before it goes into the URL: "2.5" becomes
            // 2560, and an unparsable value stays 0.
            sizeDouble = sizeDouble * 1024;
            string url = GetDownLoadFileTokenUrl(fileName, sizeDouble.ToString(), attName);
            _view.DownLoadFile(url, extension);
        }

        /// <summary>
        /// 附件下载： 先调用文件服务保存的下载接口，然后直接下载
        /// </summary>
        /// <param name="view"></param>
        /// <param name="fileId"></param>
        /// <param name="fileName"></param>
        /// <param name="fileSize"></param>
        /// <param name="extName"></param>
        public static void DownloadFileByFileServer(IMobileView view, string fileId, string fileName, string fileSize, string extName)
        {
            // When either argument is blank, the call logs at Debug level and returns without
            // sending anything to the view.
            if (fileId.IsNullOrEmptyOrWhiteSpace() || fileName.IsNullOrEmptyOrWhiteSpace())
            {
                string msg = string.Format("AttachmentWrapper.DownloadFileByFileServer fileId:{0}; fileName:{1};", fileId ?? string.Empty, fileName ?? string.Empty);
                LoggerWithContext.Debug(view.Context, "BOS MOBILE", msg);
                return;
            }
            var tmpAttName = fileName;
            var tempFilePath = HttpContext.Current.Request.PhysicalApplicationPath + KeyConst.TEMPFILEPATH;
            if (!Directory.Exists(tempFilePath))
            {
                Directory.CreateDirectory(tempFilePath);
            }

            var fileRealName = CommonFunctionUtil.GetFileName(view.Context, fileId, fileName);
            string path = Path.Combine(tempFilePath, fileRealName);
            //如果本地文件不存在，则保存下来
            DownloadSaveLocal(view.Context, fileId, path);

            // fileSize is passed through as given, with no scaling, unlike DownloadFile.
            string url = GetDownLoadFileTokenUrl(fileRealName, fileSize, tmpAttName);
            view.DownLoadFile(url, extName);
        }
        /// <summary>
        /// 构造移动端下载所需地址
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="attName"></param>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public static string GetDownLoadFileTokenUrl(string fileName, string fileSize, string attName = null)
        {
            // Without an alias, the local file name is shown to the user, so attAliasName always
            // has a value.
            if (attName.IsNullOrEmptyOrWhiteSpace())
            {
                //不传原始文件名
                attName = fileName;
            }
            var tempFilePath = HttpContext.Current.Request.PhysicalApplicationPath + KeyConst.TEMPFILEPATH;
            string path = Path.Combine(tempFilePath, fileName);
            // attExist tells the handler whether the temp file is present on this server: "1" when
            // it is, "0" when it is not.
            string attExist = "0";
            if (File.Exists(path))
            {
                attExist = "1";
            }
            var attNameEscapeUrl = Uri.EscapeDataString(attName);
            var fileNameUrlEncode = Uri.EscapeDataString(fileName);
            // attname is built in three steps: the escaped name, then its UTF-8 bytes as base64,
            // then that base64 escaped again, since base64 can contain '+', '/' and '='. The
            // handler has to undo these steps in reverse order.
            fileNameUrlEncode = Uri.EscapeDataString(fileNameUrlEncode.GetUtf8Bytes().ToBase64());
            var url = "../xmobile/XMobileAttachmentHandler.ashx?method=getfile"
                + "&attname=" + fileNameUrlEncode + "&attAliasName=" + attNameEscapeUrl + "&attSize=" + fileSize + "&attExist=" + attExist;
            return url;
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileId"></param>
        /// <param name="filePath"></param>
        public static void DownloadSaveLocal(Context ctx, string fileId, string filePath)
        {

            // While an entry exists, concurrent callers for the same path get the same lock object
            // from GetOrAdd.
            var fileLock = FileLockDictByFileServer.GetOrAdd(filePath, p => new object());
            lock (fileLock)
            {
                try
                {
                    // Existence is checked again inside the lock, so a caller that waited behind a
                    // finished download skips the fetch.
                    if (!File.Exists(filePath))
                    {
                        var upDownloadService = new FileServer.ProxyService.UpDownloadService();
                        var fileinfo = new FileServer.Core.Object.TFileInfo { FileId = fileId, CTX = ctx, FilePath = filePath };
                        upDownloadService.DownloadSaveLocal(fileinfo);
                    }
                }
                catch (Exception ex)
                {

                    // Failures are logged and swallowed, so callers go on to build a URL;
                    // GetDownLoadFileTokenUrl then reports attExist as "0".
                    LoggerWithContext.Error(ctx, "BOS MOBILE", ex.Message, ex);
                }
                // The entry is removed at the end of every call, so the dictionary does not keep
                // an entry per path. A later caller for the same path gets a fresh lock object.
                FileLockDictByFileServer.TryRemove(filePath, out object o);
            }
        }


        /// <summary>
        /// 创建图片下载文件方法
        /// </summary>
        /// <param name="dyn"></param>
        /// <returns></returns>
        private AttachmentImageInfo CreateDownloadImageFileInfo(DynamicObject dyn)
        {
            // This only describes the image; the file itself is written later by CreateTempFile on
            // a worker task.
            AttachmentImageInfo imageInfo = new AttachmentImageInfo();
            imageInfo.Row = dyn;
            imageInfo.Extdoc = dyn["ExtName"].ToString();
            var tempFilePath = HttpContext.Current.Request.PhysicalApplicationPath + KeyConst.TEMPFILEPATH;
            if (!Directory.Exists(tempFilePath))
            {
                Directory.CreateDirectory(tempFilePath);
            }
            //过滤掉文件名非法字符
            string attName = CommonFunctionUtil.FilterInvalidCharacterForFileName(dyn["AttachmentName"].ToString());
            string fileName = CommonFunctionUtil.GetFileName(_view.Context, dyn["Id"].ToString(), attName);
            string path = Path.Combine(tempFilePath, fileName);
            // FileName holds the cleaned display name shown to the client, while FilePath uses the
            // generated local name.
            imageInfo.FileName = attName;
            imageInfo.FilePath = path;
            Dictionary<string, object> kvpairs = new Dictionary<string, object>();
            kvpairs.Add("FileName", fileName);
            double size = 0D;
            double.TryParse(dyn["AttachmentSize"].ToString(), out size);
            size = size * 1024;


            #region 文件服务请求层级使用移动端定制化地址
            // The token carries the local FileName and is requested with a 180-minute lifetime, a
            // limit of 5 requests, and the file service URL.
            string url = FileServerHelper.CreateDownloadFileArgsTokenForMobile(this._view.Context, kvpairs, minutes: 180, requestCount: 5, useFileServerUrl: true);
            #endregion
            // The size is scaled by 1024 here as well, so an AttachmentSize of 3 gives
            // attSize=3072.
            string urlValid = "../xmobile/XMobileAttachmentHandler.ashx?method=getfilebytoken&token=" + url + "&attAliasName=" + attName + "&attSize=" + size + "";
            imageInfo.FileUrl = urlValid;
            return imageInfo;
        }

        private void CreateTempFile(DynamicObject dyn, string fileName)
        {
            // An existing file is kept as it is and never overwritten.
            if (File.Exists(fileName))
            {
                return;
            }
            byte[] fileByte = null;
            // When a FileId is present, the whole file is fetched from the file service into
            // memory. Otherwise the bytes come from the record's Attachment field.
            if (dyn.DynamicObjectType.Properties.ContainsKey("FileId") && !dyn["FileId"].IsNullOrEmptyOrWhiteSpace())
            {
                //开启了文件服务功能
                fileByte = GetFileByte(dyn["FileId"].ToString());
            }
            else
            {
                fileByte = (byte[])dyn["Attachment"];
            }
            // CreateNew throws if another writer creates the same path after the existence check
            // above.
            using (FileStream fs = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
            {
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(fileByte);
                bw.Close();
                fs.Close();
            }
        }
        public static string CreateTempFile(Context context, byte[] fileBytes, string name)
        {
            // Returns only the generated name, or null when the name is blank.
            KDFile kf = CreateTempFile(context, name, fileBytes);
            if (kf != null)
                return kf.Name;
            return null;
        }
        /// <summary>
        /// 创建文件
        /// </summary>
        /// <param name="context"></param>
        /// <param name="name"></param>
        /// <param name="fileBytes"></param>
        /// <returns></returns>
        public static KDFile CreateTempFile(Context context, string name, byte[] fileBytes)
        {
            KDFile file = new KDFile();
            // A blank name returns null before any disk access.
            if (name.IsNullOrEmptyOrWhiteSpace())
                return null;
            var tempFilePath = TempFilePhysicalPath;
            if (!Directory.Exists(tempFilePath))
            {
                Directory.CreateDirectory(tempFilePath);
            }
            // "0" is passed in place of an attachment id when the local name is generated.
            file.Name = CommonFunctionUtil.GetFileName(context, "0", name);
            file.Location = Path.Combine(tempFilePath, file.Name);
            file.suffix = GetFileSuffix(file.Name);
            // An existing file is returned unchanged, and the given bytes are not written.
            if (File.Exists(file.Location))
            {
                return file;
            }
            using (FileStream fs = new FileStream(file.Location, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Write(fileBytes);
                    bw.Close();
                    fs.Close();
                }
            }
            return file;
        }

        public static string GetFileSuffixType(string suffix)
        {
            //将后缀转换成类型
            string suffixFormat = suffix.TrimStart('.').ToUpper();
            return suffixFormat;
        }

        public static string GetFileSuffix(string fileName)
        {
            if (fileName.IsNullOrEmptyOrWhiteSpace())
            {
                return string.Empty;
            }
            var index = fileName.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);
            // An index below 1 covers both a missing dot and a dot in first position: "a.b.png"
            // gives ".png", while "name" and ".config" give an empty string.
            var fileSuffix = index < 1 ? string.Empty : fileName.Substring(index);
            return fileSuffix;
        }
        private static string FileNameEncode(string fileName)
        {
            // Removes spaces, '%', '#', '^', '&' and '+': "a b&c+d.png" becomes "abcd.png".
            string fileNameEncode = fileName;
            fileNameEncode = fileNameEncode.Replace(" ", "");
            fileNameEncode = fileNameEncode.Replace("%", "");
            fileNameEncode = fileNameEncode.Replace("#", "");
            fileNameEncode = fileNameEncode.Replace("%", "");
            fileNameEncode = fileNameEncode.Replace("^", "");
            fileNameEncode = fileNameEncode.Replace("&", "");
            fileNameEncode = fileNameEncode.Replace("+", "");
            return fileNameEncode;
        }
        public string GetCurrentUrl()
        {
            var uri = HttpContext.Current.Request.Url;
            var fullPath = uri.ToString();
            var path = HttpUtility.UrlDecode(uri.PathAndQuery);
            var baseUrl = fullPath.Substring(0, fullPath.Length - path.Length);
            string serverVPath = "";
            if (baseUrl.EndsWith("/"))
            {
                baseUrl = baseUrl.Substring(0, baseUrl.Length - 1);
            }
            var paths = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (paths.Length > 1)
            {
                serverVPath = paths[0] + "/";
            }
            // A first segment that names a resource folder such as "mobile/" is dropped, and the
            // base alone is returned.
            string currentUrl = baseUrl + (IsResourceSubPath(serverVPath) ? "" : ("/" + serverVPath));
            return currentUrl;
        }

        private static bool IsResourceSubPath(string baseVPath)
        {
            // The match ignores case and needs the trailing slash, since serverVPath is always
            // built with one.
            return baseVPath.Equals("html5/", StringComparison.OrdinalIgnoreCase)
                || baseVPath.Equals("html5.7/", StringComparison.OrdinalIgnoreCase)
                || baseVPath.Equals("mobile/", StringComparison.OrdinalIgnoreCase)
                || baseVPath.Equals("LightApps/", StringComparison.OrdinalIgnoreCase);
        }

        private byte[] GetFileByte(string fileId)
        {
            // The file service returns the whole file as one byte array, which is held in memory
            // until it is written.
            var upDownloadService = new FileServer.ProxyService.UpDownloadService();
            var fileinfo = new FileServer.Core.Object.TFileInfo { FileId = fileId, CTX = this._view.Context };
            var fileData = upDownloadService.GetFileData(fileinfo);
            return fileData;
        }
    }
    //预览图片需要实现多处操作
    internal class AttachmentImageInfo
    {
        /// <summary>
        /// The source record, which CreateTempFile and IsImage read on the worker task.
        /// </summary>
        public DynamicObject Row { get; set; }
        public string FilePath { get; set; }
        public string FileUrl { get; set; }
        public string FileName { get; set; }
        public string Extdoc { get; set; }
        /// <summary>
        /// Width and Height stay 0 until the image is measured, or stay 0 if measuring fails.
        /// </summary>
        public double Width { get; set; }
        public double Height { get; set; }
        public JSONObject ToJSONObject()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject["fileUrl"] = this.FileUrl;
            jsonObject["fileName"] = this.FileName;
            jsonObject["extdoc"] = this.Extdoc;
            jsonObject["width"] = this.Width;
            jsonObject["height"] = this.Height;
            return jsonObject;
        }
    }
    //图片预览集合
    internal class AttachmentImageInfoCollection
    {
        public AttachmentImageInfo currentImageInfo { get; set; }
        /// <summary>
        /// The list order sets the gallery order and the "current" index.
        /// </summary>
        public List<AttachmentImageInfo> ImageInfos = new List<AttachmentImageInfo>();
        public JSONObject ToJSONObject()
        {
            //{"files":[],"current":0}
            JSONObject jSONObject = new JSONObject();
            // FindIndex compares by reference, giving -1 when currentImageInfo is null or not in
            // the list.
            jSONObject["current"] = this.ImageInfos.FindIndex(o => o == this.currentImageInfo);
            JSONArray jsonArray = new JSONArray();
            foreach (var imageInfo in this.ImageInfos)
            {
                jsonArray.Add(imageInfo.ToJSONObject());
            }
            jSONObject.Put("files", jsonArray);
            return jSONObject;
        }

    }
}
