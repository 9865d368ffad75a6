/*
 * Data classes for a simulated pricing guidance scheme that is read from and written to XML.
 * SimulatedPriceGuideScheme holds an integer scheme id and four lists, one for each pricing area.
 * Because XmlElement is placed on a List property, each item is written as a repeated element with
 * that name and no wrapping element. Every setting in SelfMadePriceSet and SubcontractSet is a
 * plain string, so parsing and checking the values is left to the code that reads them. Both of
 * those classes reuse the element names strPriceOrgIds and getPriceSet, which is allowed because
 * each name is scoped to its own class.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// 自制件取价设置
    /// </summary>
    [Serializable]
    public class SelfMadePriceSet
    {
        /// <summary>
        /// 自制件价格取值来源
        /// </summary>
        [XmlElement("selfMadePriceSrc")]
        public string SelfMadePricePriceSrc { get; set; }

        /// <summary>
        /// 自制件价格类型
        /// </summary>
        [XmlElement("selfMadePriceType")]
        public string SelfMadePriceType { get; set; }

        /// <summary>
        /// 自制件成本价格优先级
        /// </summary>
        [XmlElement("selfMadePricePriority")]
        public string SelfMadePricePriority { get; set; }

        /// <summary>
        ///工艺自制件价格表
        /// </summary>
        [XmlElement("setSelfPriceList")]
        public string SetSelfPriceList { get; set; }
        /// <summary>
        /// 工艺采购件价格表
        /// </summary>
        [XmlElement("SetSelfPurPriceList")]
        public string SetSelfPurPriceList { get; set; }
        /// <summary>
        /// 价格应用组织
        /// </summary>
        [XmlElement("strPriceOrgIds")]
        public string StrPriceOrgIds { get; set; }

        /// <summary>
        /// 预估系统成本取值
        /// </summary>
        [XmlElement("getPriceSet")]
        public string GetPriceSet { get; set; }

    }


    /// <summary>
    /// 模拟定价指导方案
    /// </summary>
    [Serializable]
    public class SimulatedPriceGuideScheme
    {
        /// <summary>
        /// 方案ID
        /// </summary>
        [XmlElement("schemeId")]
        public int SchemeId { get; set; }

        /// <summary>
        /// 销售与物料
        /// </summary>
        [XmlElement("materialPriceSet")]
        public List<MaterialPriceSet> MaterialPriceSet { get; set; }

        /// <summary>
        /// 委外
        /// </summary>
        [XmlElement("subcontractSet")]
        public List<SubcontractSet> SubcontractSet { get; set; }

        /// <summary>
        /// 自制件
        /// </summary>
        [XmlElement("selfMadePriceSet")]
        public List<SelfMadePriceSet> SelfMadePriceSet { get; set; }

        /// <summary>
        /// 自定义取价
        /// </summary>
        [XmlElement("customPriceSet")]
        public List<CustomPriceSet> CustomPriceSet { get; set; }

    }


    /// <summary>
    /// Outsourcing cost settings, used as items of SimulatedPriceGuideScheme.SubcontractSet.
    /// XmlSerializer needs the public getter and setter on each property to write and read it.
    /// </summary>
    [Serializable]
    public class SubcontractSet
    {
        /// <summary>
        /// 影响成本-委外价格类型
        /// </summary>
        [XmlElement("subcontractPriceType")]
        public string SubcontractPriceType
        {
            get;
            set;
        }

        /// <summary>
        /// 影响成本-委外价格取值来源
        /// </summary>
        [XmlElement("subcontractPriceSrc")]
        public string SubcontractPriceSrc
        {
            get;
            set;
        }

        /// <summary>
        /// 影响成本-委外优先级
        /// </summary>
        [XmlElement("subcontractPriority")]
        public string SubcontractPriority
        {
            get;
            set;
        }

        /// <summary>
        /// 工艺自制件价格表（委外)
        /// </summary>
        [XmlElement("setSubPriceList")]
        public string SetSubPriceList
        {
            // Maps to setSubPriceList, kept apart from the self-made setSelfPriceList element so
            // the two price lists do not collide.
            get;
            set;
        }

        /// <summary>
        /// 工艺图应用IOS固定价格表（委外)
        /// </summary>
        [XmlElement("setSubIOSPriceList")]
        public string SetSubIOSPriceList
        {
            get;
            set;
        }

        /// <summary>
        /// 价格应用组织(委外)
        /// </summary>
        [XmlElement("strPriceOrgIds")]
        public string StrPriceOrgIds
        {
            // The organization ids are held as a single string exactly as stored in the XML, so no
            // splitting or number conversion happens here.
            get;
            set;
        }

        /// <summary>
        /// 预估成本取值
        /// </summary>
        [XmlElement("getPriceSet")]
        public string GetPriceSet
        {
            // Element names are case-sensitive in XML, so getPriceSet must match the stored
            // document exactly or the value stays null.
            get;
            set;
        }
    }
}
