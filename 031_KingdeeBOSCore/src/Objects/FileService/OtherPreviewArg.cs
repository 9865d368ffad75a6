namespace Kingdee.BOS.Core.Objects.FileService
{
    using Kingdee.BOS.Core;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Settings for previewing a file through an external service, plus the file to show; Context
    /// is not serialized to JSON.
    /// </summary>
    public class OtherPreviewArg
    {
        /// <summary>
        /// 需要传输的context
        /// </summary>
        [JsonIgnore]
        public Context Context { get; set; }

        /// <summary>
        /// setting的名字
        /// </summary>
        public string SettingName { get; set; }

        /// <summary>
        /// 启用状态
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 服务地址
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// 支持的扩展名
        /// </summary>
        public string[] SupportedExtensions { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// 文件处理的js方法
        /// </summary>
        public string FileUrlHandler { get; set; }

        /// <summary>
        /// 插件类型
        /// </summary>
        public string PluginTypeName { get; set; }

        /// <summary>
        /// 文件url
        /// </summary>
        public string FileUrl { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// 文件ID
        /// </summary>
        public string FileArgsGuid { get; set; }
    }
}
