using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.FileServer.Core.Object
{
    /// <summary>
    /// 文件服务器连接参数信息
    /// </summary>
    public class FileServerConArg : FileServiceConArg
    {
        /// <summary>
        /// Always passes storage type 1 to the base class; the other connection properties are
        /// plain strings the caller fills in.
        /// </summary>
        public FileServerConArg(Context context)
            : base(1, context)
        {
        }

        /// <summary>
        /// 获取或设置文件服务器链接协议
        /// </summary>
        public string Scheme { get; set; }

        /// <summary>
        /// 获取或设置文件服务器地址
        /// </summary>
        public string FileServerHost { get; set; }

        /// <summary>
        /// 获取或设置文件服务器端口
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// 获取或设置文件服务器的虚目录
        /// </summary>
        public string VirDir { get; set; }
    }
}
