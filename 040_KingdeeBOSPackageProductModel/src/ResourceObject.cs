using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 资源对象
    /// </summary>
    [XmlRoot("ResourceObject")]
    [Serializable]
    public class ResourceObject : IComponentItem, IComparable
    {
        /// <summary>
        /// Defaults to XML resources that are compiled and packaged.
        /// </summary>
        public ResourceObject()
        {
            this.Type = ResourceObjectType.Xml;
            this.Target = ItemTarget.CompileAndPackage;
        }

        /// <summary>
        /// 生成打包方式
        /// </summary>
        [XmlAttribute]
        public ItemTarget Target { get; set; }

        /// <summary>
        /// 其Id，为META_DEV_RESOURCE表的FID（此声明有误导，FID是long型的，不是string）
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }

        /// <summary>
        /// 其资源文件名（不可见）
        /// </summary>
        [XmlText]
        public string Name { get; set; }

        /// <summary>
        /// 状态，前端为Enabled，安装的是sp_install_breakpoint.sql不需要赋值。
        /// </summary>
        [XmlAttribute]
        public BusinessObjectStatus Status { get; set; }

        /// <summary>
        /// 源文件路径（不可见），""为反序列化赋值错误
        /// </summary>
        [XmlAttribute]
        public string ComponentPath { get; set; }

        /// <summary>
        /// 子组件文件列表
        /// </summary>
        public List<string> SubComponentPaths { get; set; }

        /// <summary>
        /// 资源类型，""为反序列化赋值错误
        /// </summary>
        [XmlAttribute]
        public ResourceObjectType Type { get; set; }

        /// <summary>
        /// 后缀名
        /// </summary>
        [XmlIgnore]
        public string FullPath { get; set; }

        /// <summary>
        /// 挂载项目
        /// </summary>
        [XmlIgnore]
        public string DeployExtObj { get; set; }

        /// <summary>
        /// 子组件文件列表
        /// </summary>
        [XmlIgnore]
        public List<string> SccComponentPath { get; set; }

        /// <summary>
        /// Compares by ComponentPath ordinally by culture; the argument is cast to ResourceObject,
        /// so comparing against another type gives null and throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(this.ComponentPath, (obj as ResourceObject).ComponentPath);
        }

        public virtual PreSaveResult PreSave()
        {
            throw new NotImplementedException();
        }
    }
}
