using System;
using System.Xml.Serialization;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// 自定义价格
    /// </summary>
    [Serializable]
    public class CustomPriceSet
    {
        /// <summary>
        /// Parameterless constructor, needed by XmlSerializer.
        /// </summary>
        public CustomPriceSet()
        {
        }

        /// <summary>
        /// 自定义价格类型
        /// </summary>
        [XmlElement("customPriceType")]
        public string CustomPriceType { get; set; }
        /// <summary>
        /// cost
        /// </summary>
        [XmlElement("costOfName")]
        public string CostOfName { get; set; }

        /// <summary>
        /// cost
        /// </summary>
        [XmlElement("cost")]
        public decimal Cost { get; set; }

        /// <summary>
        /// PrepaidNumber
        /// </summary>
        [XmlElement("prepaidNumber")]
        public decimal PrepaidNumber { get; set; }

        /// <summary>
        /// CustCostUpRate
        /// </summary>
        [XmlElement("custCostUpRate")]
        public decimal CustCostUpRate { get; set; }

        /// <summary>
        /// CostItemId
        /// </summary>
        [XmlElement("costItemId")]
        public long CostItemId { get; set; }


    }
}
