/*
 * Holds the settings shared by linked component items: build target, caption, component name,
 * design-time filter, SCC path and local full path. FullPath and the SCC mirror list carry
 * XmlIgnore, so only the other settings are written to XML. The subclasses shown scan the folder
 * at FullPath and map each local file to an SCC path by putting ComponentPath in place of
 * FullPath.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    public class AbstractDynamicLink : IComponentItem
    {
        public AbstractDynamicLink()
        {
            // New instances default to CompileAndPackage. XmlSerializer calls this constructor
            // before it fills properties, so a document without a Target element keeps this value.
            this.Target = ItemTarget.CompileAndPackage;
        }

        /// <summary>
        /// 需要本地编译
        /// </summary>
        public ItemTarget Target { get; set; }

        /// <summary>
        /// 展示名
        /// </summary>
        public string Caption
        {
            get;
            set;
        }

        /// <summary>
        /// 组件名，如BOS.MetaObject;BOS.Multilanguage;BOS.BillPlugIn
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 设计期数据，不需要打入升级包
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// 在SCC上的路径
        /// 1,后台插件生成器，存储的是后台插件的文件夹,如Kingdee.xx.xx.imain_ext.cs的文件夹路径，用来加载后台插件文件夹下的所有文件
        /// 2,bos.xxx则存储了用逗号隔开的目标文件，如bos.metaobject存储的是目标dym文件
        /// 3,bos.datafiller.data存储的文件夹，用来加载数据文件夹下的所有文件
        /// </summary>
        public string ComponentPath
        {
            get;
            set;
        }

        /// <summary>
        /// 在本地的全路径
        /// </summary>
        [XmlIgnore]
        public string FullPath
        {
            get;
            set;
        }

        /// <summary>
        /// 预处理
        /// </summary> 
        /// <returns></returns>
        public virtual PreSaveResult PreSave()
        {
            // The base class has no pre-save behaviour and always throws NotImplementedException.
            // It may only be called on a subclass that overrides it.
            throw new NotImplementedException();
        }

        //SCC上的镜像列表, 
        [XmlIgnore]
        public List<string> SccComponentPath { get; set; }
    }
}
