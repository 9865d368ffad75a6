/*
 * Converts a layer report object to and from a "Layer" XML element, matched by name without regard
 * to case on load and by LayerObject type on save. Loading builds the layer through the factory
 * and reads the common data. Saving forces the layer to fill both directions before writing it.
 * The overridden saveElementCommon and saveObjectCommon narrow what is written for a layer to its
 * id, hidden flag and whatever saveObjectOther adds.
 */
using System.Xml;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans
{
    /// <summary>
    /// 描述：图层的XML转换类
    /// </summary>
    public class LayerXmlTrans : AbstractR1PrintXmlTrans
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public LayerXmlTrans(IAnObjectFactory factory)
            : base(factory)
        {
        }

        /// <summary>
        /// 是否匹配指定的XML
        /// </summary>
        protected override bool isMatch(XmlElement node)
        {
            return string.Compare("Layer", node.Name, true) == 0;
        }

        /// <summary>
        /// 从XML生成对象
        /// </summary>
        protected override IReportObject fromXml(XmlElement node)
        {
            // The factory must return a LayerObject, otherwise this cast throws
            // InvalidCastException.
            LayerObject ro = (LayerObject)getFactory().create(); ;
            loadObjectCommon(node, ro);

            //分行线
            if (node.Attributes["showDivideLine"] != null)
            {
                if (!string.IsNullOrEmpty(node.Attributes["showDivideLine"].Value))
                {
                    DivideModel divide = new DivideModel();
                    bool isShowLine = false;
                    bool.TryParse(node.Attributes["showDivideLine"].Value, out isShowLine);
                    divide.IsShowLine = isShowLine;

                    if (node.Attributes["divideLineId"] != null && !string.IsNullOrEmpty(node.Attributes["divideLineId"].Value))
                    {
                        var ssa = this._styleCache.GetStyle(node.Attributes["divideLineId"].Value);
                        divide.UpDataDivideLine(ssa);
                    }
                }
            }
            return ro;
        }

        /// <summary>
        /// 加载数据区
        /// </summary>
        protected override XmlElement loadDataNode(XmlElement nodeRo, IReportObject ro)
        {
            // The cast throws InvalidCastException for a non-layer object; otherwise loading is
            // left to the base class.
            LayerObject layer = (LayerObject)ro;
            return base.loadDataNode(nodeRo, ro);
        }

        /// <summary>
        /// 是否匹配指定的对象
        /// </summary>
        protected override bool isMatch(IReportObject ro)
        {
            return ro is LayerObject;
        }

        /// <summary>
        /// 转换成XML
        /// </summary>
        protected override XmlElement toXml(IReportObject ro, XmlElement xml)
        {
            LayerObject layer = (LayerObject)ro;
            // Saving changes the object itself: every saved layer is set to fill horizontally and
            // vertically, even if it was not before.
            layer.setHorizontalFill(true);
            layer.setVerticalFill(true);

            XmlElement node = xml.OwnerDocument.CreateElement("Layer");
            saveObjectCommon(ro, node);
            return node;
        }

        /// <summary>
        /// 保存数据区
        /// </summary>
        protected override XmlElement saveDataNode(IReportObject ro, XmlElement node)
        {
            LayerObject layer = (LayerObject)ro;
            // Only the type check is added here; the data node is written by the base class.
            return base.saveDataNode(ro, node);
        }

        /// <summary>
        /// 存储所有对象的公共属性
        /// </summary>
        protected override void saveElementCommon(IElement ele, XmlElement node)
        {
            // Only the id and, for hidden elements, hide="true" are written. Anything the base
            // saveElementCommon writes is not emitted for a layer or for elements saved through
            // this override.
            XmlAttribute idNode = node.OwnerDocument.CreateAttribute("id");
            idNode.Value = ele.GetId();
            node.Attributes.Append(idNode);

            if (ele.IsHide())
            {
                // A visible element gets no hide attribute at all, rather than hide="false".
                XmlAttribute hideNode = node.OwnerDocument.CreateAttribute("hide");
                hideNode.Value = "true";
                node.Attributes.Append(hideNode);
            }
        }

        /// <summary>
        /// 存储IReportObject公共属性
        /// </summary>
        protected override void saveObjectCommon(IReportObject ro, XmlElement node)
        {
            // This calls just these two steps in order, replacing the base saveObjectCommon for
            // layers.
            saveElementCommon(ro, node);
            saveObjectOther(ro, node);
        }
    }
}
