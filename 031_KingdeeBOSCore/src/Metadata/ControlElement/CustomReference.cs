/*
 * Records one client-side file that a custom control depends on: its source path, logical item
 * name, extension, deploy folder and version. The four-argument constructor fills the extension,
 * deploy folder and version with fallbacks when they are not given.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 对于客户化界面文件进行集合
    /// 包括客户化的资源文件，js文件，第三方的包，wpf包
    /// </summary>
    [Serializable]
    public class CustomReference
    {
        /// <summary>
        /// 文件唯一Id
        /// </summary>
        protected string id;

        /// <summary>
        /// 文件唯一Id
        /// </summary>        
        [SimpleProperty(true)]
        public string Id
        {
            get
            {
                // Lazily assigns a new GUID string on the first read of a null or empty id, so
                // each reference gets an identity even if none was set. Later reads return the
                // same value.
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set { id = value; }
        }

        /// <summary>
        /// 源文件路径
        /// 元数据里面配置的文件可以用源文件路径
        /// </summary>
        [SimpleProperty]
        public string SourcePath { get; set; }       

        /// <summary>
        /// 逻辑组件名
        /// 用于init方法里面使用register需要传入的路径
        /// 合并前ItemName:  Resources/en-US/res.js
        /// 合并后ItemName:  Resources/en-US/res.stream.js。
        /// </summary>
        [SimpleProperty]
        public string ItemName { get; set; }

        /// <summary>
        /// 文件扩展名
        /// </summary>
        [SimpleProperty]
        public string ExtName { get; set; }      

        /// <summary>
        /// 发布路径
        /// 临时使用，非全量包的方式需要
        /// </summary>
        [SimpleProperty]
        public string SvrDeployPath { get; set; }

        /// <summary>
        /// 是否有效
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 版本信息
        /// </summary>
        [SimpleProperty]
        [DefaultValue("2015-05-28 12:00:00")]
        public string VersionInfo { get; set; }


        public CustomReference() { }

        public CustomReference(string sourcePath, string itemName, string extName, string version)
        {
            this.SourcePath = sourcePath;
            this.ItemName = itemName;
            // Only null falls back to ".kdz"; an empty extension string is kept as given.
            this.ExtName = extName == null ? ".kdz" : extName;
            this.SvrDeployPath = @"\ClientBin\CustomControl\WPF";
            // Unlike the extension, the version falls back on null, empty or whitespace-only
            // input.
            this.VersionInfo = string.IsNullOrWhiteSpace(version) ? "2015-05-28 12:00:00" : version;
        }
    }
}
