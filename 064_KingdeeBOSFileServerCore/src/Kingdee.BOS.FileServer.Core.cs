/*
 * Defines the file-server core: server descriptors and their managers, shared configuration
 * lookups, transfer-rate arithmetic and upload content checks. CloudFileServerManage and
 * IISFileServerManage read an array of DynamicObject rows. Each row becomes a server object stored
 * by id, and one server is picked as the upload target; GetFileServer falls back to that target
 * when an id is unknown. Common reads settings from KDConfiguration.Current, and its static
 * constructor builds a suffix-to-category map once per process. FileSecurityVerification.CheckFile
 * sends an uploaded KDFile to an Excel/CSV, ZIP or PDF scanner by suffix and returns false with a
 * localized message when content is rejected.
 */
using Kingdee.BOS;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
namespace Kingdee.BOS.FileServer.Core
{
    /// <summary>
    /// Entry point for getting the upload/download service without a compile-time dependency on its
    /// implementation.
    /// </summary>
    public class FileServiceContainer
    {
        /// <summary>
        /// The implementing type is named by an assembly-qualified string, so it is resolved at
        /// runtime through TypesContainer and returned as IUpDownloadService.
        /// </summary>
        public static IUpDownloadService GetUpDownloadService()
        {
            return TypesContainer.CreateInstance<IUpDownloadService>(
                "Kingdee.BOS.FileServer.ProxyService.UpDownloadService," +
                "Kingdee.BOS.FileServer.ProxyService");
        }
    }
}

namespace Kingdee.BOS.FileServer.Core.Object
{
    /// <summary>
    /// Describes one cloud storage server row and can instantiate the storage plug-in class named
    /// in that row.
    /// </summary>
    public class CloudFileServer
    {
        public CloudFileServer(DynamicObject dyObj)
        {
            SetDynamicObject(dyObj);
        }

        /// <summary>
        /// Reads the "ID", "Used" and "ClassName" columns; a null ID converts to 0, which
        /// CloudFileServerManage then skips because it only keeps ids above zero.
        /// </summary>
        private void SetDynamicObject(DynamicObject dyObj)
        {
            Id = Convert.ToInt32(dyObj["ID"]);
            IsUsed = Convert.ToBoolean(dyObj["Used"]);
            ClassName = dyObj["ClassName"] as string;
        }

        /// <summary>
        /// 云存储服务插件
        /// </summary>
        public Kingdee.BOS.Core.FileServer.AbstractCloudStorageServicePlugin CloudStoragePlugIn { get; set; }

        /// <summary>
        /// 类名
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 服务器是否使用
        /// </summary>
        public bool IsUsed { get; set; }

        /// <summary>
        /// 服务器Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 创建插件实例
        /// </summary>
        /// <param name="ctx"></param>
        public void CreatePlugInstance(Context ctx, int fileServiceId)
        {
            // ClassName must name a type that TypesContainer can resolve and that has a
            // constructor taking a single int. CloudStoragePlugIn stays null until this method has
            // run.
            Type type = TypesContainer.GetOrRegister(ClassName);
            CloudStoragePlugIn = (Kingdee.BOS.Core.FileServer.AbstractCloudStorageServicePlugin)System.Activator.CreateInstance(type, fileServiceId);
        }
    }
}

namespace Kingdee.BOS.FileServer.Core.Object 
{
    /// <summary>
    /// Base registry of file servers keyed by id, plus one designated upload server. Subclasses
    /// fill it in their constructors through AddFileServer and SetuploadFileServer.
    /// </summary>
    public class FileServerManage<F> 
    {
        private F _uploadFileServer;
        /// <summary>
        /// Id-to-server map. AddFileServer overwrites on a duplicate id, so the last row with a
        /// given id wins.
        /// </summary>
        private Dictionary<int, F> _dctFileServer = new Dictionary<int, F>();

        /// <summary>
        /// Ignores the rows it receives; the derived constructors parse them after this base
        /// constructor has run.
        /// </summary>
        public FileServerManage(DynamicObject[] dyObjs) 
        {
        }

        public F GetUploadFileServer()
        {
            return _uploadFileServer;
        }

        /// <summary>
        /// Looks up a server by id. An unknown id returns the upload server instead of failing, and
        /// that is null if none was chosen.
        /// </summary>
        public F GetFileServer(int serverId)
        {
            if (_dctFileServer.ContainsKey(serverId))
            {
                return _dctFileServer[serverId];
            }
            // Fallback for ids not in the map, for example a server row that was skipped during
            // loading.
            return _uploadFileServer;
        }

        protected void AddFileServer(int id, F fileServer)
        {
            _dctFileServer[id] = fileServer;
        }

        /// <summary>
        /// Replaces any earlier choice, so when several rows qualify, the last one set wins.
        /// </summary>
        public void SetuploadFileServer(F fileServer)
        {
            _uploadFileServer = fileServer;
        }
    }

    /// <summary>
    /// Builds the cloud server registry from rows; rows whose id is zero or less are dropped
    /// entirely.
    /// </summary>
    public class CloudFileServerManage : FileServerManage<CloudFileServer>
    {
        public CloudFileServerManage(DynamicObject[] dyObjs)
            : base(dyObjs)
        {
            CloudFileServer fileServer;
            foreach (var dyObj in dyObjs)
            {
                fileServer = new CloudFileServer(dyObj);
                // A missing or zero ID converts to 0 and is skipped here, so such a row can never
                // become the upload server.
                if (fileServer.Id > 0)
                {
                    AddFileServer(fileServer.Id, fileServer);
                    // Each used row overwrites the previous choice; with rows 3 (used) and 5
                    // (used), server 5 ends up as the upload server.
                    if (fileServer.IsUsed)
                    {
                        SetuploadFileServer(fileServer);
                    }
                }
            }
        }
    }
}

namespace Kingdee.BOS.FileServer.Core
{
    /// <summary>
    /// Names of configuration entries read by Common.
    /// </summary>
    public class Const
    {
        /// <summary>
        /// 上传文件根路径
        /// </summary>
        public const string UploadDirectory = "UploadDirectory";

        /// <summary>
        /// 文件读取服务端限制速度
        /// </summary>
        public const string DownLoadLimitedSpeed = "DownLoadLimitedSpeed";

        /// <summary>
        /// Setting keys for the application id and secret that Common exposes, each with a fixed
        /// default when the setting is absent.
        /// </summary>
        public const string KingdeeAPPID = "KingdeeAPPID";

        public const string KingdeeAPPSecret = "KingdeeAPPSecret";

    }
}
namespace Kingdee.BOS.FileServer.Core 
{
    /// <summary>
    /// Serializable result type for delete operations; it adds nothing to FileServiceResult.
    /// </summary>
    [DataContract]
    public class DeleteResult : FileServiceResult
    {
    }
}
namespace Kingdee.BOS.FileServer.Core
{
    /// <summary>
    /// Pairs an upload-directory id with its path. A new instance starts at id 0 with an empty
    /// path, never null.
    /// </summary>
    public class FileServerDirInfo
    {
        public FileServerDirInfo()
        {
            this.FileServerDirId = 0;
            this.UploadDirectory = "";
        }
        public int FileServerDirId { get; set; }

        public string UploadDirectory { get; set; }
    }
}
namespace Kingdee.BOS.FileServer.Core.Object 
{
    /// <summary>
    /// Describes one IIS-hosted file server row and builds its base URL.
    /// </summary>
    public class IISFileServer 
    {
        public int Id { get; set; }

        public string SchemeType { get; set; }

        public string FileHost { get; set; }

        public string FilePort { get; set; }

        public string FileVirDir { get; set; }

        public string CloudHost { get; set; }

        public bool IsUsed { get; set; }

        /// <summary>
        /// 启用
        /// </summary>
        public bool Enable { get; set; }
        
        public string GetFileUrl()
        {
            if (string.IsNullOrEmpty(SchemeType) || string.IsNullOrEmpty(FileHost) || string.IsNullOrEmpty(FileVirDir))
            {
                return string.Empty;
            }
            //生成URL
            return string.Format("{0}://{1}{2}/{3}/",
            SchemeType, FileHost, string.IsNullOrWhiteSpace(FilePort) ? string.Empty : string.Format(":{0}", FilePort), FileVirDir);
        }

        public IISFileServer(DynamicObject dyObj)
        {
            SetDynamicObject(dyObj);
        }

        /// <summary>
        /// Maps the FSCHEME, FFILESERVERHOST, FPORT, FVIRDIR and FALLETRAHOST columns. Used and
        /// ENABLE are optional, so both flags stay false when their columns are absent.
        /// </summary>
        private void SetDynamicObject(DynamicObject dyObj)
        {
            Id = Convert.ToInt32(dyObj["Id"]);
            SchemeType = dyObj["FSCHEME"] as string;
            FileHost = dyObj["FFILESERVERHOST"] as string;
            FilePort = dyObj["FPORT"] as string;
            FileVirDir = dyObj["FVIRDIR"] as string;
            CloudHost = dyObj["FALLETRAHOST"] as string;
            if (dyObj.DynamicObjectType.Properties.ContainsKey("Used"))
            {
                IsUsed = Convert.ToBoolean(dyObj["Used"]);
            }
            if (dyObj.DynamicObjectType.Properties.ContainsKey("ENABLE"))
            {
                // Enable is the negation of the stored ENABLE value: a stored true gives Enable
                // false, and a stored false gives true.
                Enable = !Convert.ToBoolean(dyObj["ENABLE"]);
            }
            // A "*" host becomes "localhost", so IISFileServerManage's localhost rule also picks
            // up wildcard hosts.
            if (FileHost.Equals("*"))
            {
                FileHost = "localhost";
            }
        }
    }

    /// <summary>
    /// Builds the IIS server registry and picks the upload server by priority: an explicitly used
    /// server, then a row whose CloudHost equals the current request host, then localhost or
    /// wildcard rows, then the first row.
    /// </summary>
    public class IISFileServerManage : FileServerManage<IISFileServer> 
    {
        /// <summary>
        /// Set once a used server or a request-host match is found. Once set, later localhost and
        /// wildcard rows can no longer replace the choice.
        /// </summary>
        private bool _used = false;

        /// <summary>
        /// Remembers the first row so it can serve as the last-resort upload server.
        /// </summary>
        private IISFileServer _firstFileServer;
        public IISFileServerManage(DynamicObject[] dyObjs)
            :base(dyObjs) 
        {
            IISFileServer fileServer;
            //isused>host>main server
            foreach (var dyObj in dyObjs)
            {
                fileServer = new IISFileServer(dyObj);
                // The first row is captured before its Enable check, so the fallback below tests
                // Enable again.
                if (_firstFileServer == null)
                {
                    _firstFileServer = fileServer;
                }
                // Every row is registered by id, even disabled ones, so GetFileServer can still
                // find servers that are not enabled.
                AddFileServer(fileServer.Id, fileServer);
                // Only enabled rows can become the upload server inside the loop.
                if (fileServer.Enable)
                {
                    // A used server locks in the choice, but a later used server still overrides
                    // it because this branch does not test _used.
                    if (fileServer.IsUsed)
                    {
                        SetuploadFileServer(fileServer);
                        _used = true;
                    }
                    // Only applies inside a web request. The row's CloudHost must equal the
                    // request URL host exactly; a match locks the choice just like a used server.
                    if (!_used
                    && HttpContext.Current != null
                    && fileServer.CloudHost.Equals(HttpContext.Current.Request.Url.Host)) // 位置要放前面，用于兼容以前的版本
                    {
                        SetuploadFileServer(fileServer);
                        _used = true;
                    }
                //增加判断条件，只有当fileserver.used未启用时才需要根据url设置上传服务器,兼容以前的版本           
                    if (!_used)
                    {
                        if (fileServer.FileHost.Equals("localhost", StringComparison.OrdinalIgnoreCase) || fileServer.FileHost.Equals("127.0.0.1"))
                        {
                            SetuploadFileServer(fileServer);
                        }
                    }

                    // A CloudHost of "*" accepts any request host, again only provisionally.
                    if (!_used && fileServer.CloudHost.Equals("*"))
                    {
                        SetuploadFileServer(fileServer);
                    }
                }
            }
            // If no rule chose a server, the first row is used, but only when that row is enabled;
            // otherwise the upload server stays null.
            if (GetUploadFileServer() == null
                && _firstFileServer != null
                && _firstFileServer.Enable)
            {
                SetuploadFileServer(_firstFileServer);
            }
        }
    }
}
namespace Kingdee.BOS.FileServer.Core
{
    /// <summary>
    /// Stored file record. FileSecurityVerification reads Location as the disk path and suffix as
    /// the extension including its leading dot, for example ".zip".
    /// </summary>
    public class KDFile
    {
        public string ID { get; set; }
        public string FileServerDirId { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string RelativePath { get; set; }
        public DateTime CreateTime { get; set; }
        public int UserId { get; set; }
        public long FileSize { get; set; }
        public bool IsCompleted { get; set; }
        public string swflocation { get; set; }
        public int SwfCount { get; set; }
        public int FileStorage { get; set; }
        public int FileServerId { get; set; }
        public string PreviewFilePath { get; set; }
        public string ThumbnailId { get; set; }
        public string suffix { get; set; }
        public string dbid { get; set; }
        public string swfDirPath { get; set; }
        public string ThumbNailPath { get; set; }

        /// <summary>
        /// 1 表示阿里云  不存在表示现存储方式
        /// </summary>
        public int FileStorageType { set; get; }
    }

}
namespace Kingdee.BOS.FileServer.Core.Object
{
    /// <summary>
    /// Carries the parameters of one upload or download request between service calls.
    /// </summary>
    public class TFileInfo
    {
        /// <summary>
        /// New instances default to the Upload2 API type; every other property keeps its type
        /// default.
        /// </summary>
        public TFileInfo()
        {
            UploadAPI = UploadAPIType.Upload2;
        }
        /// <summary>
        /// 附件文件标识（历史遗留名称废弃）
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// 附件的插件头Id（文件管理平台关联附件ID）
        /// </summary>
        public int AttachmentId { get; set; }


        /// <summary>
        /// 文件缩略图创建Id
        /// </summary>
        public string Ticks { get; set; }

        /// <summary>
        /// 是否需要下载为缩略图
        /// </summary>
        public string Nail { get; set; }

        /// <summary>
        /// 缩略图大小标识
        /// </summary>
        public string NailSize { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 是否最后一块
        /// </summary>
        public bool Last { get; set; }

        /// <summary>
        /// 文件流
        /// </summary>
        public Stream Stream { get; set; }

        /// <summary>
        /// 服务上下文
        /// </summary>
        public Context CTX { get; set; }

        public UploadAPIType UploadAPI { get; set; }

        public string FilePath { get; set; }

        /// <summary>
        /// 需要返回给客户端的一个全路径（或相对路径）
        /// </summary>
        public string DestinationFilePath { get; set; }

        /// <summary>
        /// 虚拟路径=uploaddirectory
        /// </summary>
        public string DirPath { get; set; }

        public bool IsPrint { get; set; }

        /// <summary>
        /// 下载的起始位置
        /// </summary>
        public long StartIndex { get; set; }

        /// <summary>
        /// 下载缩略图
        /// </summary>
        /// <returns></returns>
        public bool IsDownloadNail()
        {
            // Only the exact string "1" requests a thumbnail; null, "true" or " 1" do not.
            return Nail == "1";
        }

        /// <summary>
        /// 附件预览服务类型
        /// </summary>
        public Kingdee.BOS.Core.Enums.BOSEnums.FilePreviewServiceType ViewServiceType { get; set; }

        /// <summary>
        /// 文件名是否和附件包标识组合，默认组合
        /// </summary>
        public bool IsCombineFileName { get; set; }

        /// <summary>
        /// 附件类别
        /// </summary>
        public string AttachType { get; set; }

        /// <summary>
        /// 前端单据对象类型
        /// </summary>
        public string AttachObjectTypeId { get; set; }

        /// <summary>
        /// 扩展数据
        /// </summary>
        public Dictionary<string,object> DetailedInfo { get; set; }

        /// <summary>
        /// 是否需要校验文件管理平台权限范围字段
        /// </summary>
        public bool IsVerifyPermissions { get; set; }
    }
}
namespace Kingdee.BOS.FileServer.Core.Utils
{
    /// <summary>
    /// Shared configuration lookups and transfer-rate arithmetic. Each property reads
    /// KDConfiguration.Current again on every access, so nothing is cached except PathOfSuffixs.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Guards the one-time construction of PathOfSuffixs.
        /// </summary>
        private static object _lockObject = new object();

        /// <summary>
        /// Maps a lower-cased file suffix to its category name ("Doc", "Image", "Video" or
        /// "Package"); lookups ignore case.
        /// </summary>
        public static Dictionary<string, string> PathOfSuffixs { get; set; }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConnectionString
        {
            // The connection string is looked up by the UploadDirectory name; the result is null
            // when no entry has that name.
            get
            {
                var connectionString = KDConfiguration.Current.CommonConfiguration.ConnectionStrings.ConnectionStrings[Const.UploadDirectory];
                if (connectionString != null) return connectionString.ConnectionString;
                return null;
            }
        }

        /// <summary>
        /// 文件读取服务端限制速度
        /// </summary>
        public static long DownLoadLimitedSpeed
        {
            get
            {
                // -1 means no setting exists. If the setting exists but cannot be parsed, TryParse
                // sets the value to 0, so the result is 0 rather than -1.
                long limitedSpeed = -1;
                var setting = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[Const.DownLoadLimitedSpeed];
                if (setting != null)
                {
                    long.TryParse(setting.Value, out limitedSpeed);
                }
                return limitedSpeed;
            }
        }
        /// <summary>
        /// 应用ID
        /// </summary>
        public static string KingdeeAPPID
        {
            get
            {
                // Returns the configured value when the setting exists, and a fixed default string
                // otherwise.
                return KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[Const.KingdeeAPPID] == null ? "YOUR_APP_ID" : KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[Const.KingdeeAPPID].Value;
            }
        }
        /// <summary>
        /// 应用密钥
        /// </summary>
        public static string KingdeeAPPSecret
        {
            get
            {
                return KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[Const.KingdeeAPPSecret] == null ? "YOUR_APP_SECRET" : KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[Const.KingdeeAPPSecret].Value;
            }
        }
        /// <summary>
        /// 上传图片时，最大dpi
        /// </summary>
        internal static long UploadPictureMaxDpi
        {
            get
            {
                // Same rules as DownLoadLimitedSpeed: -1 when the UploadPictureMaxDpi setting is
                // absent, 0 when its value cannot be parsed.
                long limitedSpeed = -1;
                var setting = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["UploadPictureMaxDpi"];
                if (setting != null)
                {
                    long.TryParse(setting.Value, out limitedSpeed);
                }
                return limitedSpeed;
            }
        }

        /// <summary>
        /// 获取实际可用的上传或下载速度
        /// </summary>
        /// <param name="fileSize">准备上传/下载的文件大小</param>
        /// <param name="upDownSpeed">配置文件里的速度</param>
        /// <returns></returns>
        public static int GetLimitedSpeed(long fileSize, int upDownSpeed)
        {
            // A size of 0 means the size is not known, so the configured speed is used unchanged.
            if (fileSize == 0)
            {
                return upDownSpeed;
            }
            // Small files are capped at half their size per step; e.g. size 60 with speed 50 gives
            // 30, while size 100 with speed 50 stays at 50.
            if (fileSize < upDownSpeed * 2)
            {
                return Convert.ToInt32(fileSize / 2);
            }
            return upDownSpeed;
        }

        /// <summary>
        /// 文件大于2倍上传速度，按满速来传输，但为了平均传输时间，除1000后，再上浮1，来决定间隔时间(单位毫秒）
        /// 如上传100，限速50，1=50*1，2=50*2，但 2>=50*2，为了平均取(2/50)+1
        /// </summary>
        public static int GetLimitedSpeedInterval(long fileSize, int upDownSpeed)
        {
            // Returns 0 when either value is 0, meaning no pause between steps; this also avoids
            // dividing by zero below.
            if (fileSize == 0 || upDownSpeed == 0)
            {
                return 0;
            }
            // Files smaller than two steps get a fixed 2000 ms interval, which matches the
            // half-size chunks from GetLimitedSpeed.
            if (fileSize < upDownSpeed * 2)
            {
                return 2000;
            }
            // Size 100 with speed 50 gives floor(1000*100/50)+1 = 2001 ms.
            return (int)Math.Floor(1000.0 * fileSize / upDownSpeed) + 1;
        }

        /// <summary>
        /// Runs once per process before the first use of Common. It fills PathOfSuffixs from the
        /// DocSuffix, ImageSuffix, VideoSuffix and PackageSuffix settings, in that order.
        /// </summary>
        static Common()
        {
            // Reading KDConfiguration.Current first makes sure configuration is loaded before any
            // setting is read.
            var configuration = KDConfiguration.Current; // 强制初始化配置文件
            if (PathOfSuffixs == null)
            {
                lock (_lockObject)
                {
                    if (PathOfSuffixs == null)
                    {
                        PathOfSuffixs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                        GetSuffixsByPath("Doc", configuration);
                        GetSuffixsByPath("Image", configuration);
                        GetSuffixsByPath("Video", configuration);
                        GetSuffixsByPath("Package", configuration);
                    }
                }
            }
        }

        /// <summary>
        /// Reads "&lt;path&gt;Suffix" and returns without changes if that setting is absent.
        /// </summary>
        private static void GetSuffixsByPath(string path, KDConfiguration config)
        {
            var suffixconfig = config.CommonConfiguration.AppSettings.Settings[path + "Suffix"];
            if (suffixconfig == null)
            {
                return;
            }
            // Values are '|'-separated with empty entries dropped; "x|Y||z" gives the keys x, y
            // and z, each mapped to this category.
            var suffixs = suffixconfig.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < suffixs.Length; i++)
            {
                // The first category to claim a suffix keeps it; because of the call order, Doc
                // wins over Image, Video and Package.
                if (!PathOfSuffixs.Keys.Contains(suffixs[i].ToLower()))
                {
                    PathOfSuffixs.Add(suffixs[i].ToLower(), path);
                }
            }
        }
    }
}
namespace Kingdee.BOS.FileServer.Core.Utils 
{
    /// <summary>
    /// Scans uploaded Excel, CSV, ZIP and PDF files for embedded commands, disallowed archive
    /// contents and high compression ratios.
    /// </summary>
    public sealed class FileSecurityVerification 
    {
        /// <summary>
        /// 文件安全检查
        /// </summary>
        /// <param name="file">文件</param>
        /// <param name="isSecurityCheck">是否检查文件安全</param>
        /// <param name="uploadWhiteList">文件上传白名单</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns></returns>
        public bool CheckFile(Context ctx, KDFile file, bool isSecurityCheck, string uploadWhiteList, out string errMsg)
        {
            // errMsg stays empty unless a check rejects the file or an exception occurs.
            errMsg = string.Empty;
            //为空的文件验证通过
            if (file == null)
            {
                return true;
            }
            //验证不是zip压缩文件和excel、pdf文件验证通过
            if (!_compressFileExtension.Contains(file.suffix)
                && !_excelExtension.Contains(file.suffix)
                && !_pdfExtension.Contains(file.suffix))
            {
                // Files whose suffix is in none of the three extension sets are accepted without
                // being opened; the sets are case-insensitive and expect a leading dot.
                return true;
            }

            FileStream fr = null;
            try
            {
                // When isSecurityCheck is false, nothing is opened and every file passes.
                if (isSecurityCheck)
                {
                    fr = new FileStream(file.Location, FileMode.Open, FileAccess.Read, FileShare.Read);
                    //验证Excel文件中是否带有相关命令
                    if (_excelExtension.Contains(file.suffix))
                    {
                        // Excel types are tested first; the sets do not overlap, so at most one
                        // branch runs.
                        return CheckExcel(file, fr, ref errMsg);
                    }
                    if (_compressFileExtension.Contains(file.suffix)) // ZIP验证文件白名单
                    {
                        // A null whitelist becomes a string through ObjectUtils.GetString before
                        // CheckZipFile sees it.
                        return CheckZipFile(fr, Kingdee.BOS.Util.ObjectUtils.GetString(uploadWhiteList), ref errMsg);
                    }
                    if (_pdfExtension.Contains(file.suffix)) // 校验文件是否含有JS命令
                    {
                        // The PDF is reopened from file.Location; the stream opened above is not
                        // passed to this check.
                        return CheckPDF(file, ref errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown here is logged, its message is returned in errMsg, and the
                // file is rejected.
                LoggerWithContext.Error(ctx, "BOS", "FileSecurityVerification.CheckFile Error!", ex);
                errMsg = ex.Message;
                return false;
            }
            finally
            {
                if (fr != null)
                {
                    fr.Dispose();
                }
            }
            return true;
        }

        //验证Excel文件中是否带有相关命令
        private bool CheckExcel(KDFile file, Stream stream, ref string errMsg)
        {
            //如果是Csv Xls
            if (IsCsvOrXls(file))
            {
                // .csv and .xls are scanned as text; the other Excel suffixes are treated as ZIP
                // packages below.
                if (!CheckCsvAndXlsFile(file, stream))
                {
                    errMsg = ResManager.LoadKDString("文件包含命令，请修改后重新上传", "00215288000006707", SubSystemType.BOS);
                    return false;
                }
                return true;
            }
            // 验证Excel文件的大小为100M zip 的double类型最大支持100M
            int EXCLE_MAX_SIZE = 104857600;
            ZipFile zipFile = null;
            StreamReader readStream = null;
            try
            {
                // Entries larger than 104857600 bytes (100 MB) are skipped without being read.
                zipFile = new ZipFile(stream);
                foreach (ZipEntry zipEntry in zipFile)
                {
                    if (zipEntry.IsFile && zipEntry.Size <= EXCLE_MAX_SIZE)
                    {
                        // External-link parts are read line by line; a ddeService attribute of
                        // cmd, calc or mshta rejects the file.
                        if (zipEntry.Name.Contains("xl/externalLinks/externalLink") && zipEntry.Name.EndsWith(".xml"))
                        {
                            readStream = new StreamReader(zipFile.GetInputStream(zipEntry), Encoding.UTF8);
                            string strLine;
                            while ((strLine = readStream.ReadLine()) != null)
                            {
                                if (strLine.Contains("ddeService=\"cmd\"") || strLine.Contains("ddeService=\"calc\"") || strLine.Contains("ddeService=\"mshta\""))
                                {
                                    errMsg = ResManager.LoadKDString("文件包含命令，请修改后重新上传", "00215288000006707", SubSystemType.BOS);
                                    return false;
                                }
                            }
                        }
                        else if (zipEntry.Name.Contains("xl/worksheets/sheet") && zipEntry.Name.EndsWith(".xml"))
                        {
                            // Worksheet parts are rejected when a formula begins with HYPERLINK,
                            // or when a formula with ca="1" begins with IMPORTXML; the match is on
                            // raw text and case-sensitive.
                            readStream = new StreamReader(zipFile.GetInputStream(zipEntry), Encoding.UTF8);
                            string xmlLine;
                            while ((xmlLine = readStream.ReadLine()) != null)
                            {
                                // <f>HYPERLINK
                                if (xmlLine.Contains("<f>HYPERLINK") || xmlLine.Contains("<f ca=\"1\">IMPORTXML"))
                                {
                                    errMsg = ResManager.LoadKDString("文件包含命令，请修改后重新上传", "00215288000006707", SubSystemType.BOS);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "FileSecurityVerification.CheckExcel Error", ex);
            }
            finally
            {
                if (zipFile != null)
                {
                    zipFile.Close();
                }
                if (readStream != null)
                {
                    readStream.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Treats the stream as CSV/XLS when it opens as a ZIP with no entries, and returns false
        /// when it cannot be opened as a ZIP.
        /// </summary>
        private bool IsCsvOrXls(Stream stream)
        {
            ZipFile zipFile = null;
            try
            {
                zipFile = new ZipFile(stream);
                return zipFile.Count <= 0;
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "FileSecurityVerification.IsCsvOrXls Error!", ex);
                return false;
            }
            finally
            {
                if (zipFile != null)
                {
                    zipFile.Close();
                }
            }
        }

        /// <summary>
        /// Decides by suffix alone, ignoring case: only .csv and .xls count.
        /// </summary>
        private bool IsCsvOrXls(KDFile file)
        {
            return file.suffix.EqualsIgnoreCase(".csv") || file.suffix.EqualsIgnoreCase(".xls");
        }

        /// <summary>
        /// Decodes the stream as UTF-8 and checks it in blocks of 5,242,880 characters; it returns
        /// false as soon as one block contains a formula key.
        /// </summary>
        private bool CheckCsvAndXlsFile(KDFile file, Stream stream)
        {
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(stream, Encoding.UTF8);
                //按每次5M的大小进行循环读取
                int chunkSize = 1024 * 1024 * 5;
                int temp = 0;
                int index = 0;
                char[] str = new char[chunkSize];
                string curLine = string.Empty;
                //挨个字符的读
                while ((temp = sr.Read()) != -1)
                {
                    // Fills the buffer one character at a time; a full buffer is checked and then
                    // replaced with a new one.
                    str[index] = (char)temp;
                    index++;
                    if (index == chunkSize)
                    {
                        curLine = new string(str, 0, index);
                        if (CheckCsvAndXlsFormula(file, curLine))
                        {
                            return false;
                        }
                        str = new char[chunkSize];
                        index = 0;
                    }
                }
                // Checks whatever is left after the last full block; for an empty file this is an
                // empty string, which never matches.
                curLine = new string(str, 0, index);
                if (CheckCsvAndXlsFormula(file, curLine))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "FileSecurityVerification.CheckCsvAndXlsFile Error!", ex);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when content should be rejected, using separate rules for .xls and .csv.
        /// </summary>
        private bool CheckCsvAndXlsFormula(KDFile file, string content)
        {
            //针对xls文件，包含cmd、_PID_HLINKS或IMPORTXML即认为有问题
            if (file.suffix.EqualsIgnoreCase(".xls") && ContentContainFormulaKeyForXls(content))
            {
                // For .xls, a case-sensitive match of cmd, _PID_HLINKS or IMPORTXML anywhere in
                // the raw text is enough.
                return true;
            }

            if (file.suffix.EqualsIgnoreCase(".csv"))
            {
                // A quick case-insensitive test of the whole block; if no key appears anywhere, no
                // field needs to be examined.
                if (!ContentContainFormulaKeyForCsv(content)) return false;

                string[] netxtStr;
                // Fields are split on every comma, quoted or not.
                if (content.Contains(","))
                {
                    netxtStr = content.Split(new char[] { ',' });
                }
                else
                {
                    netxtStr = new string[] { content };
                }
                for (int i = 0; i < netxtStr.Length; i++)
                {
                    string elem = netxtStr[i];
                    //去掉不会被打印的字符
                    elem = System.Text.RegularExpressions.Regex.Replace(
                        elem, _notPrintCharRegex,
                        "",
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase
                        | System.Text.RegularExpressions.RegexOptions.Compiled
                        );
                    // A field counts only if it starts with +, -, = or @ after characters matching
                    // _notPrintCharRegex are removed; e.g. "=HYPERLINK(x)" is rejected, while "see
                    // HYPERLINK" is not.
                    bool startsLikeFormula = (elem.StartsWith("+") || elem.StartsWith("-") || elem.StartsWith("=") || elem.StartsWith("@"));
                    if (startsLikeFormula && ContentContainFormulaKeyForCsv(elem))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Case-sensitive match, used for .xls content.
        /// </summary>
        private bool ContentContainFormulaKeyForXls(string content)
        {
            return content.Contains("cmd") || content.Contains("_PID_HLINKS") || content.Contains("IMPORTXML");
        }

        /// <summary>
        /// Upper-cases the text first, so "cmd", "Cmd" and "CMD" all match.
        /// </summary>
        private bool ContentContainFormulaKeyForCsv(string content)
        {
            string upperContent = content.ToUpper();

            return upperContent.Contains("CMD") || upperContent.Contains("HYPERLINK") || upperContent.Contains("IMPORTXML");
        }

        /// <summary>
        /// Streams through the archive entries, checks each file's extension against the whitelist,
        /// then checks the overall compression ratio.
        /// </summary>
        private bool CheckZipFile(Stream stream, string uploadWhiteList, ref string errMsg)
        {
            ZipInputStream zipInputStream = null;
            try
            {
                zipInputStream = new ZipInputStream(stream); // 文件流
                long compressedSource = 0;
                long normalSource = 0;
                ZipEntry zipEntry;
                while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                {
                    if (zipEntry.IsFile)
                    {
                        // Sums the compressed and uncompressed sizes of all file entries for the
                        // ratio check after the loop.
                        compressedSource += zipEntry.CompressedSize;
                        normalSource += zipEntry.Size;
                        // The extension becomes lower case without its dot; e.g. "A/B.TXT" gives
                        // "txt", and a name without an extension gives an empty string.
                        string ext = Path.GetExtension(zipEntry.Name);
                        if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(ext))
                        {
                            ext = ext.Substring(1).ToLower(); // 取得文件扩展名并且去掉前边的"."
                        }

                        // With an empty or whitespace whitelist, every extension is allowed.
                        if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(uploadWhiteList))
                        {
                            // The whitelist is decoded with DecodingString and split on commas;
                            // entries must match the lower-cased extension exactly, with no
                            // trimming.
                            uploadWhiteList = uploadWhiteList.DecodingString();
                            string[] whiteList = uploadWhiteList.Split(new char[] { ',' });
                            // An entry with no extension is accepted only if the list has an empty
                            // item, such as one made by ",,".
                            if (!whiteList.Contains(ext))
                            {
                                errMsg = ResManager.LoadKDString("压缩包内包含被限制文件，如需上传请修改配置文件，设置文件上传白名单", "00215288000007466", SubSystemType.BOS);
                                return false;
                            }
                        }
                    }
                }
                int compressRate = KDConfiguration.Current.CompressRateLimit;
                // Uses integer division; e.g. 1000 bytes uncompressed from 10 compressed gives
                // 100. With no compressed bytes the ratio is 0.
                long cur = compressedSource > 0 ? normalSource / compressedSource : 0;
                // A CompressRateLimit of zero or less disables the check; otherwise a ratio above
                // it rejects the archive.
                if (compressRate > 0 && cur > compressRate)
                {
                    errMsg = string.Format(ResManager.LoadKDString("压缩比率小于{0}，请处理后重新上传", "00215288000007468", SubSystemType.BOS), compressRate);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "FileSecurityVerification.CheckZipFile Error!", ex);
            }
            finally
            {
                if (zipInputStream != null)
                {
                    zipInputStream.Dispose();
                }
            }
            return true;

        }

        /// <summary>
        /// Loads the PDF from disk and looks for an /AA entry whose text contains /JS, first in the
        /// document catalog and then on every page.
        /// </summary>
        private bool CheckPDF(KDFile file, ref string errMsg)
        {
            PdfSharp.Pdf.PdfDocument document = null;
            try
            {
                document = PdfSharp.Pdf.IO.PdfReader.Open(file.Location);
                if (document.Internals != null && document.Internals.Catalog != null && document.Internals.Catalog.Elements != null && document.Internals.Catalog.Elements.Count > 0)
                {
                    // catalog object
                    foreach (KeyValuePair<string, PdfSharp.Pdf.PdfItem> keys in document.Internals.Catalog.Elements)
                    {
                        // Additional actions dictionary
                        if (keys.Key.EqualsIgnoreCase("/AA") && Kingdee.BOS.Util.ObjectUtils.GetString(keys.Value).IndexOf("/JS", StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            errMsg = ResManager.LoadKDString("文件包含命令，请修改后重新上传", "00215288000006707", SubSystemType.BOS);
                            return false;
                        }
                    }
                }
                // Page-level additional actions get the same test as the catalog.
                if (document.Pages != null && document.Pages.Count > 0)
                {
                    // document page
                    foreach (var page in document.Pages)
                    {
                        if (page.Elements != null && page.Elements.Count > 0)
                        {
                            // page
                            foreach (KeyValuePair<string, PdfSharp.Pdf.PdfItem> pairs in page.Elements)
                            {
                                // Additional actions dictionary
                                if (pairs.Key.EqualsIgnoreCase("/AA") && Kingdee.BOS.Util.ObjectUtils.GetString(pairs.Value).IndexOf("/JS", StringComparison.OrdinalIgnoreCase) > 0)
                                {
                                    errMsg = ResManager.LoadKDString("文件包含命令，请修改后重新上传", "00215288000006707", SubSystemType.BOS);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "FileSecurityVerification.CheckPDF Error!", ex);
            }
            finally
            {
                if (document != null)
                {
                    document.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Extension sets are case-insensitive and include the leading dot, matching KDFile.suffix;
        /// CheckFile only opens files whose suffix is in one of them.
        /// </summary>
        private static HashSet<string> _compressFileExtension = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".zip" };

        private static HashSet<string> _excelExtension = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".xls", ".xlsx", ".xlsm", ".xlsb", ".csv" };

        private static HashSet<string> _pdfExtension = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".pdf" };


        /// <summary>
        /// Pattern passed to Regex.Replace for each CSV field before the formula-prefix test.
        /// </summary>
        private static string _notPrintCharRegex = "[\\p{C}&&[^\\s]&&[^\n]&&[^\r][^\t]]";
    }
}
