/*
 * XML-serializable MOP source data kept by a LicenseModel: license domains, subsystems, form
 * relations and record-count rules. Leaf classes write every value as an XML attribute string. The
 * four collection properties here start out null, while the SubSystemCollection list is created
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Kingdee.BOS.Package.ProductModel
{
    /// <summary>
    /// MOP对象模型
    /// </summary>
    [Serializable]
    public class MOPSourceObject
    {
        /// <summary>
        /// 许可域集合
        /// </summary>
        public List<LicenseDomain> LicenseDomainCollection { get; set; }
        /// <summary>
        /// 子系统集合
        /// </summary>
        public SubSystemCollection SubSystemCollection { get; set; }
        /// <summary>
        /// 标志类名集合
        /// </summary>
        public List< RelationItem> RelationItemCollection { get; set; }
        /// <summary>
        /// 数据记录数控制规则集合
        /// </summary>
        public List <DataRecordsRule> DataRecordsRuleCollection { get; set; }

    }
    /// <summary>
    /// 子系统集合
    /// </summary>
    [Serializable]
    public class SubSystemCollection
    {
        /// <summary>
        /// Each subsystem serializes as a repeated SubSystem element directly under the collection
        /// element, with no extra wrapper; the list starts empty, so adding needs no null check.
        /// </summary>
        [XmlElement("SubSystem", IsNullable = false)]
        public List<LicenseSubSystem> SubSystem = new List<LicenseSubSystem>();
    }

    /// <summary>
    /// 许可域类
    /// </summary>
    [Serializable]
    public  class LicenseDomain
    {
        /// <summary>
        /// All values are attributes, so a domain serializes as one empty element carrying DomainId
        /// and DomainName.
        /// </summary>
        [XmlAttribute]
        public string DomainId { get; set; }
        [XmlAttribute]
        public string DomainName { get; set; }
    }

    /// <summary>
    /// 子系统类
    /// </summary>
    [Serializable]
    public class LicenseSubSystem
    {
        [XmlAttribute]
        public string SubSystemId { get; set; }
        [XmlAttribute]
        public string SubSystemName { get; set; }
        [XmlAttribute]
        public string DomainId { get; set; }
    }

    /// <summary>
    /// 标志列Key与对应类名关系类
    /// </summary>
    [Serializable]
    public class RelationItem
    {
        [XmlAttribute]
        public string DomainId { get; set; }
        [XmlAttribute]
        public string SubSystemId { get; set; }
        [XmlAttribute]
        public string FFormID { get; set; }
        [XmlAttribute]
        public string FFormName { get; set; }
    }
    /// <summary>
    /// 数据记录数控制规则类
    /// </summary>
    [Serializable]
    public class DataRecordsRule
    {
        [XmlAttribute]
        public string FSubSystemId { get; set; }
        [XmlAttribute]
        public string FFormId { get; set; }
        /// <summary>
        /// The limit is kept as a string, so any numeric check or conversion has to happen where it
        /// is read.
        /// </summary>
        [XmlAttribute]
        public string FMaxRecords { get; set; }
    }
}
