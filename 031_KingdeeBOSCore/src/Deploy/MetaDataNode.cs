using System;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 交付元数据详细属性
    /// </summary>
    [Serializable]
    public class MetaDataNode
    {
        /// <summary>
        /// 键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    ///交付文件详细属性 
    /// </summary>
    [Serializable]
    public class FileNode
    {
        /// <summary>
        /// 键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 是否有头部
        /// </summary>
        public bool isHead { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 交付文件路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 交付文件类型
        /// </summary>
        public FileType AttachFileType { get; set; }
    }

    /// <summary>
    /// 授权产品
    /// </summary>
    [Serializable]
    public class ProjectNode
    {
        /// <summary>
        /// 产品ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string Name { get; set; }
    }

}
