/*
 * Component model for an install-script plug-in that records its plug-in files and a related
 * project component, and exposes itself as a single resource item.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 安装脚本插件
    /// </summary>
    [Serializable]
    public class InstallScriptPlugIn : KDComponent
    {

        /// <summary>
        /// 插件文件
        /// </summary>
        public List<string> PlugIns { get; set; }

        /// <summary>
        /// 解决方案项
        /// </summary>
        public DotNetProjectComponent Component { get; set; }
        /// <summary>
        /// Yields exactly one Other-type item at OutputPath joined with Name, copying the operation
        /// type, name and condition onto it; PlugIns and Component play no part here.
        /// </summary>
        protected override IEnumerable<ResourceItem> GetAllResourceItemsInternal()
        {
                ResourceItem item = new ResourceItem(ResourceType.Other, System.IO.Path.Combine(this.OutputPath, this.Name));
                item.OpeType = this.OpeType;
                item.Name = this.Name;
                item.Condition = this.Condition;
                yield return item;
        }
    }
}
