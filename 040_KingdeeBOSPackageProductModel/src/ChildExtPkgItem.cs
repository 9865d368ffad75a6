/*
 * Concrete extension-package entry that pairs a runtime BasePackage instance with a type-name
 * string that survives XML serialization, and can resolve that name back to a System.Type in the
 * CompositePackage namespace.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// 具体扩展包项目
    /// </summary>
    [KnownType(typeof(AssemblyModel))]
    [KnownType(typeof(DataModel))]
    [Serializable]
    public class ChildExtPkgItem:AbstractExtPkgItem
    {
        private string _type;

        public ChildExtPkgItem()
        {
        }

        /// <summary>
        /// 扩展包类型描述
        /// </summary>
        public string Type
        {
            // When a Package is attached, its runtime class name overwrites the cached value, so
            // the stored name follows the instance; with no package, the last set or deserialized
            // value is returned.
            get
            {
                if (this.Package != null)
                {
                    _type = this.Package.GetType().Name;
                }
                return _type;
            }
            set { _type = value; }
        }

        /// <summary>
        /// 扩展包类型实例
        /// </summary>
        [XmlIgnore]
        public System.Type TypeInstance
        {
            get
            {
                // Only the part after the last dot is kept and joined to CompositePackage's
                // namespace, so 'A.B.ZipPackage' is looked up as that namespace plus
                // '.ZipPackage'; Type.GetType returns null when the name can't be resolved.
                string[] names = this.Type.Split(new char[] { '.' });
                if (names.Length == 0)
                {
                    return null;
                }
                return System.Type.GetType(typeof(CompositePackage).Namespace + "." + names[names.Length - 1]);
            }
        }

        /// <summary>
        /// 扩展包实例
        /// </summary>
        [XmlIgnore]
        public BasePackage Package { get; set; }
    }
}
