/*
 * Describes one business-object entry of a package as XML: Target, Id, Status, ComponentPath and
 * Type are written as attributes of a MetadataObject element and Name as its text, while FullPath,
 * DeployExtObj, SccComponentPath and UnLoadBizExtInfo are skipped by XmlSerializer. Entries sort
 * by ComponentPath, and PreSave reports the entry itself as an update.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    [Serializable]
    [XmlRoot("MetadataObject")]
    public class BusinessObject : IComponentItem, IComparable
    {
        /// <summary>
        /// New entries default to the Meta type and the CompileAndPackage target, so an element
        /// read without those attributes keeps these values.
        /// </summary>
        public BusinessObject()
        {
            this.Type = BusinessObjectType.Meta;
            Target = ItemTarget.CompileAndPackage;
        }

        [XmlAttribute]
        public ItemTarget Target { get; set; }
        
        [XmlAttribute]
        public string Id { get; set; }

        [XmlText]
        public string Name { get; set; }

        [XmlAttribute]
        public BusinessObjectStatus Status { get; set; }

        [XmlAttribute]
        public string ComponentPath { get; set; }
        public List<string> SubComponentPaths { get; set; }

        [XmlAttribute]
        public BusinessObjectType Type { get; set; }

        [XmlIgnore]
        public string FullPath { get; set; }
        [XmlIgnore]
        public string DeployExtObj { get; set; }

        [XmlIgnore]
        public List<string> SccComponentPath { get; set; }

        [XmlIgnore]
        public Dictionary<string, string> UnLoadBizExtInfo { get; set; }

        public int CompareTo(object obj)
        {
            return string.Compare(ComponentPath, (obj as BusinessObject).ComponentPath);
        }

        /// <summary>
        /// 预处理：按更新处理
        /// </summary>
        public virtual PreSaveResult PreSave()
        {
            return new PreSaveResult(this, PreSaveType.Update);
        }
    }
}
