/*
 * Writes a ReportModel as an "r1-print" XML template, the counterpart of R1PrintXmlReader. toXml
 * sorts the model with R1PrintModelHelper.pickSort and then hands over to the base writer, whose
 * overridden steps here are createReport, storeOthers and StoreLayers. createReport emits a Report
 * element carrying type and version, and createPage writes the page attributes, optional style and
 * background, and then the non-layer children through saveContainer. SaveLayer writes the layer
 * objects separately into the layer node.
 */
using System;
using System.Xml;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.IO
{
    public class R1PrintXmlWriter : AbstractR1XmlWriter
    {
        /// <summary>
        /// Sorting happens before serialization so that elements are written in the order pickSort
        /// sets.
        /// </summary>
        public override XmlElement toXml(ReportModel model, IDataXmlTrans dataXmlTrans)
        {
            // defect fix ultraAuditType: denpend on element type with order
            R1PrintModelHelper.pickSort(model);
            return base.toXml(model, dataXmlTrans);
        }

        protected override XmlElement createReport(ReportModel model, XmlElement xml)
        {
            XmlElement nodeRoot = xml.OwnerDocument.CreateElement("Report");

            // (full) R1 type
            XmlAttribute attReportType = nodeRoot.OwnerDocument.CreateAttribute("type");
            // The reader rejects any type value other than this one.
            attReportType.Value = "r1-print";
            nodeRoot.Attributes.Append(attReportType);

            // (full) version for reader check
            XmlAttribute attVersion = nodeRoot.OwnerDocument.CreateAttribute("version");
            // Fixed version stamp written into every saved template.
            attVersion.Value = "6.3.0";
            nodeRoot.Attributes.Append(attVersion);

            IR1Page page = model.Page;
            XmlElement nodePage = createPage(page, nodeRoot);
            nodeRoot.AppendChild(nodePage);

            return nodeRoot;
        }

        private XmlElement createPage(IR1Page page, XmlElement xml)
        {
            R1PrintPage printPage = (R1PrintPage)page;
            XmlElement nodePage = xml.OwnerDocument.CreateElement("Page");

            XmlAttribute attId = nodePage.OwnerDocument.CreateAttribute("id");
            attId.Value = printPage.GetId();
            nodePage.Attributes.Append(attId);

            XmlAttribute attWidth = nodePage.OwnerDocument.CreateAttribute("width");
            attWidth.Value = printPage.getWidthLom().ToString();
            nodePage.Attributes.Append(attWidth);

            XmlAttribute attHeight = nodePage.OwnerDocument.CreateAttribute("height");
            attHeight.Value = printPage.getHeightLom().ToString();
            nodePage.Attributes.Append(attHeight);

            // Sync attributes are written only when the flag is false, because the reader leaves
            // the page setting alone when they are missing.
            if (!printPage.isWidthSyncFromPaper())
            {
                XmlAttribute attWidthSync = nodePage.OwnerDocument.CreateAttribute("widthSyncFromPaper");
                attWidthSync.Value = "false";
                nodePage.Attributes.Append(attWidthSync);
            }

            if (!printPage.isHeightSyncFromPaper())
            {
                XmlAttribute attHeightSync = nodePage.OwnerDocument.CreateAttribute("heightSyncFromPaper");
                attHeightSync.Value = "false";
                nodePage.Attributes.Append(attHeightSync);
            }

            if (printPage.GetStyleAttribute() != null)
            {
                // The style is stored in the style cache, and only its id goes into the page
                // element; the reader resolves the id through its own style cache.
                string styleId = getStyleCache().cacheStyle(printPage.GetStyleAttribute());
                XmlAttribute attStyle = nodePage.OwnerDocument.CreateAttribute("styleId");
                attStyle.Value = styleId;
                nodePage.Attributes.Append(attStyle);
            }

            // The image bytes are written as base64 text with offSetX and offSetY attributes,
            // which the reader requires whenever the text is non-empty.
            if (null != printPage.ImageContent)
            {
                XmlElement nodeBackground = nodePage.OwnerDocument.CreateElement("Background");
                nodePage.AppendChild(nodeBackground);

                nodeBackground.InnerText = Convert.ToBase64String(printPage.ImageContent);

                XmlAttribute attOffsetX = nodeBackground.OwnerDocument.CreateAttribute("offSetX");
                attOffsetX.Value = printPage.PictureOffsetX.ToString();
                nodeBackground.Attributes.Append(attOffsetX);

                XmlAttribute attOffsetY = nodeBackground.OwnerDocument.CreateAttribute("offSetY");
                attOffsetY.Value = printPage.PictureOffsetY.ToString();
                nodeBackground.Attributes.Append(attOffsetY);

                nodePage.AppendChild(nodeBackground);
            }
            // Children are written after all page attributes and the background.
            saveContainer(this, printPage, nodePage);
            return nodePage;
        }


        protected override void storeOthers(ReportModel model, XmlElement xmlRoot)
        {
            // Print settings are written first, then the model saves its own data into the root,
            // mirroring ParseOthers followed by model.Load.
            R1PrintInfo printInfo = R1PrintModelHelper.GetPrintInfo(model);
            XmlElement nodePrintInfo = R1PrintInfo.ToXml(printInfo, xmlRoot);
            xmlRoot.AppendChild(nodePrintInfo);

            model.Save(xmlRoot);
        }

        protected override void StoreLayers(ReportModel model, XmlElement layerNode)
        {
            // Only the page's direct children are checked for layers.
            IR1Page page = model.Page;
            SaveLayer( this, page, layerNode);
        }

        public override void saveContainer(IR1XmlRecursiveWriter writer, IContainer container, XmlElement node)
        {

            // With no children, no Sub-objects element is written. If every child is a layer, an
            // empty Sub-objects element is still written.
            if (container.getChildrenCount() == 0)
            {
                return;
            }

            XmlElement childrenNode = node.OwnerDocument.CreateElement("Sub-objects");
            node.AppendChild(childrenNode);

            foreach (object child in container.getChildren())
            {
                // Every child must be an IReportObject, otherwise the cast throws
                // InvalidCastException. Layers are skipped here because SaveLayer writes them.
                IReportObject ro = (IReportObject)child;

                //If is layer, then continue.
                if ( ro is LayerObject )
                {
                    continue;
                }

                // A null result from parseObject leaves that child out.
                XmlElement childNode = parseObject( writer, ro, getStyleCache(), node);
                if (childNode != null)
                {
                    childrenNode.AppendChild(childNode);
                }
            }
        }

        /// <summary>
        /// Save the layers data.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="container"></param>
        /// <param name="node"></param>
        public  void SaveLayer(IR1XmlRecursiveWriter writer, IContainer container, XmlElement node)
        {

            // Layers are appended straight to the given node without a Sub-objects wrapper,
            // matching LoadLayers.
            if (container.getChildrenCount() == 0)
            {
                return;
            }

            foreach (object child in container.getChildren())
            {
                IReportObject ro = (IReportObject)child;

                //If is not layer, then continue.
                if (!(ro is LayerObject))
                {
                    continue;
                }

                XmlElement childNode = parseObject( writer, ro, getStyleCache(), node);
                if (childNode != null)
                {
                    node.AppendChild(childNode);
                }
            }
        }
    }
}
