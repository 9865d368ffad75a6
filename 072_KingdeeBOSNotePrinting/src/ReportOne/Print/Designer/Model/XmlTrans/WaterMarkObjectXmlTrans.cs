/*
 * Loads and saves a watermark object as a WaterMark element that carries only the common object
 * attributes, with element names matched without regard to case.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans
{
    /// <summary>
    /// 水印
    /// </summary>
    internal class WaterMarkObjectXmlTrans : AbstractR1PrintXmlTrans
    {
        public WaterMarkObjectXmlTrans(IAnObjectFactory factory)
           : base(factory)
        {
        }

        protected override bool isMatch(XmlElement node)
        {
            return StringUtils.EqualsIgnoreCase("WaterMark", node.Name);
        }

        protected override IReportObject fromXml(XmlElement node)
        {
            WaterMarkObject ro = (WaterMarkObject)getFactory().create();
            loadObjectCommon(node, ro);
            return ro;
        }

        protected override bool isMatch(IReportObject ro)
        {
            return ro is WaterMarkObject;
        }

        protected override XmlElement toXml(IReportObject ro, XmlElement xml)
        {
            WaterMarkObject roWaterMark = (WaterMarkObject)ro;
            XmlElement nodeRo = xml.OwnerDocument.CreateElement("WaterMark");
            saveObjectCommon(ro, nodeRo);
            return nodeRo;
        }

        /// <summary>
        /// Overridden with an empty body so that no location attributes are written for a
        /// watermark.
        /// </summary>
        protected override void saveObjectLocation(IReportObject ro, XmlElement node)
        {
        }
    }
}
