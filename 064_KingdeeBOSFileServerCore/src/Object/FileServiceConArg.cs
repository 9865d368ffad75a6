/*
 * Connection arguments for file storage: the base class fixes the storage type and context at
 * construction, and the cloud subclass adds a string dictionary of connection settings.
 */
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.FileServer.Core.Object
{
    /// <summary>
    /// 文件服务器连接参数信息基类
    /// </summary>
    public class FileServiceConArg
    {
        /// <summary>
        /// Protected, so only subclasses pick the storage type; FileStorageType has a private
        /// setter and cannot change after construction.
        /// </summary>
        protected FileServiceConArg(int fileStorageType, Context context)
        {
            this.FileStorageType = fileStorageType;
            this.Context = context;
        }

        /// <summary>
        /// 获取文件服务器存储方式
        /// </summary>
        public int FileStorageType { get; private set; }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 文件在线预览的类型
        /// </summary>
        public BOSEnums.FilePreviewServiceType ViewServiceType { get; set; }
    }

    /// <summary>
    /// 云存文件连接参数
    /// </summary>
    public class CloudStorageConnArg : FileServiceConArg
    {
        public CloudStorageConnArg(int fileStorageType, Context context)
            : base(fileStorageType, context)
        {
        }

        /// <summary>
        /// 获取或设置云存储连接配置信息
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> ConfigDictionary { get; set; }
    }
}
