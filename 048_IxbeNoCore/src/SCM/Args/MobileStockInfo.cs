/*
 * XML-serializable pair of stock organization and stock ID lists; the empty constructor leaves
 * both lists null until assigned.
 */
using System.Xml.Serialization;

namespace IxbeNo.Core.SCM.Args
{
    public class MobileStockInfo
    {
        [XmlElement(ElementName = "StockOrgIds")]
        public System.Collections.Generic.List<long> StockOrgIds { get; set; }

        [XmlElement(ElementName = "StockIds")]
        public System.Collections.Generic.List<long> StockIds { get; set; }

        public MobileStockInfo()
        {
        }
    }
}
