/*
 * XML-mapped settings for how material prices are taken: price type, source, priority, price
 * lists, pricing organization ids and the pricing method. Every value, the ids and lists included,
 * is held as a string.
 */
using System;
using System.Xml.Serialization;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// 物料价格
    /// </summary>
    [Serializable]
    public class MaterialPriceSet
    {
        /// <summary>
        /// A public parameterless constructor, which XmlSerializer needs to create the object.
        /// </summary>
        public MaterialPriceSet()
        {
        }

        /// <summary>
        /// 物料价格类型
        /// </summary>
        [XmlElement("materialPriceType")]
        public string MaterialPriceType { get; set; }
        /// <summary>
        /// 物料价格取价来源
        /// </summary>
        [XmlElement("materialPriceSource")]
        public string MaterialPriceSource { get; set; }
        /// <summary>
        /// 物料价格优先
        /// </summary>
        [XmlElement("materialPriority")]
        public string MaterialPriority { get; set; }
        /// <summary>
        /// The price list settings are held as raw strings; this class does not parse or check
        /// them.
        /// </summary>
        [XmlElement("setPriceList")]
        public string SetPriceList { get; set; }
        [XmlElement("setIOSPriceList")]
        public string SetIOSPriceList { get; set; }
        /// <summary>
        /// The organization ids are kept as one string, not as a list of numbers, so callers must
        /// split them themselves.
        /// </summary>
        [XmlElement("strPriceOrgIds")]
        public string StrPriceOrgIds { get; set; }
        /// <summary>
        /// 获取价格的方式; 1标准价格 2指定销售价目表价格
        /// </summary>
        [XmlElement("getPriceSet")]
        public string GetPriceSet { get; set; }

    }
}
