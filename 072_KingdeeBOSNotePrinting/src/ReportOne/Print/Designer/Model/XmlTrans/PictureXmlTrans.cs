/*
 * Translates picture objects to and from a Picture XML element like the sample above. The
 * element's attributes carry the zoom mode and display options. Unless the picture is bound to
 * data, the data node carries either a link expression or the image bytes as Base64. A NullOutPut
 * child on the element holds either a data source with an optional bound field, or plain text.
 * When embedded images are loaded, decoded images are shared through the reader's resource cache,
 * keyed by the element's id.
 */
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans
{
    /**
     * <Picture name="pic1" left="5mm" top="52mm" width="100mm" height="15mm" zoom="scale" isDrawPic="true"
         picOpacity="0.05" picContent="" lastActualPrint="false">
     * 	<Data><![CDATA[图片引用路径或内容]]></Data>
     * </Picture>
     */
    public class PictureXmlTrans : AbstractR1PrintXmlTrans
    {
        public PictureXmlTrans(IAnObjectFactory factory)
            : base(factory)
        {
        }

        #region loadDataNode
        /// <summary>
        /// Element names match without regard to case.
        /// </summary>
        protected override bool isMatch(XmlElement node)
        {
            return String.Compare("Picture", node.Name, true) == 0;
        }

        protected override IReportObject fromXml(XmlElement node)
        {
            PictureObject pic = (PictureObject)getFactory().create();
            loadObjectCommon(node, pic);
            // Maps the zoom attribute: scale, original and picscale select the matching Zoom
            // value, while a missing attribute or any other text selects ZOOM_NONE. toXml writes
            // no zoom attribute for ZOOM_NONE, so that mode reloads through this default branch.
            if (node.Attributes["zoom"] != null && "scale" == node.Attributes["zoom"].Value)
            {
                pic.setScale(Convert.ToInt32(Zoom.ZOOM_SCALE));
            }
            else if (node.Attributes["zoom"] != null && "original" == node.Attributes["zoom"].Value)
            {
                pic.setScale(Convert.ToInt32(Zoom.ZOOM_ORIGINAL));
            }
            else if (node.Attributes["zoom"] != null && "picscale" == node.Attributes["zoom"].Value)
            {
                pic.setScale(Convert.ToInt32(Zoom.ZOOM_PICSCALE));
            }
            else
            {
                pic.setScale(Convert.ToInt32(Zoom.ZOOM_NONE));
            }

            // Boolean attributes are set only when present, and they are true only for the exact
            // lowercase text true. toXml lowercases its bool output, so it never writes True.
            if (node.Attributes["isDrawPic"] != null)
            {
                pic.IsDrawPic = "true" == node.Attributes["isDrawPic"].Value;
            }
            if (node.Attributes["picOpacity"] != null)
            {
                float tempPicOpacity = 1.0f;
                float.TryParse(node.Attributes["picOpacity"].Value, out tempPicOpacity);
                pic.PicOpacity = tempPicOpacity;
            }
            // picContent is copied as raw text with no decoding; the image itself comes from the
            // data node.
            if (node.Attributes["picContent"] != null)
            {
                pic.PicContent = node.Attributes["picContent"].Value;
            }
            if (node.Attributes["lastActualPrint"] != null)
            {
                pic.LastActualPrint = "true" == node.Attributes["lastActualPrint"].Value;
            }
            if (node.Attributes["usedWhiteBackground"] != null)
            {
                pic.UsedWhiteBackground = "true" == node.Attributes["usedWhiteBackground"].Value;
            }

            return pic;
        }

        protected override XmlElement loadDataNode(XmlElement nodeRo, IReportObject ro)
        {
            PictureObject pic = (PictureObject)ro;
            // The base returns the data node or null. The image is read from it only when the
            // picture is not bound to data.
            XmlElement nodeImageData = base.loadDataNode(nodeRo, ro);

            if (nodeImageData != null)
            {
                if (!pic.isBindData())
                {
                    // A link attribute makes the picture linked, and the attribute value becomes
                    // the image expression. Otherwise the trimmed inner text is taken as Base64
                    // image bytes.
                    if (nodeImageData.Attributes["link"] != null
                        && nodeImageData.Attributes["link"].Value != null)
                    {
                        string link = nodeImageData.Attributes["link"].Value;
                        pic.setLinked(true);
                        pic.setImageExpression(link);
                    }
                    else
                    {
                        pic.setLinked(false);
                        string content = nodeImageData.InnerText.Trim();
                        // check resource
                        // replace 
                        LoadStaticImageResource(nodeRo, pic, content);
                    }
                }
            }

            // NullOutPut
            XmlElement nodeNullOutPut = nodeRo["NullOutPut"];
            // NullOutPut is read from the Picture element itself, not from the data node, which
            // matches saveDataNode. With a dataSource attribute, the source name and an optional
            // bindField are applied when non-empty; bindField is read only together with
            // dataSource, just as it is saved. Without dataSource, the inner text becomes the
            // null-output text; that text includes the CDATA written by the save path.
            if (nodeNullOutPut != null)
            {
                if (nodeNullOutPut.Attributes["dataSource"] != null)
                {
                    string dsName = nodeNullOutPut.Attributes["dataSource"].Value;
                    if (!string.IsNullOrEmpty(dsName) && pic.NullOutPut != null)
                    {
                        pic.NullOutPut.GetDataSource().SetDs(dsName);
                    }

                    if (nodeNullOutPut.Attributes["bindField"] != null)
                    {
                        string fieldName = nodeNullOutPut.Attributes["bindField"].Value;
                        if (!string.IsNullOrEmpty(fieldName) && pic.NullOutPut != null)
                        {
                            pic.NullOutPut.GetBindField().SetField(Field.ValueOf(fieldName));
                        }
                    }
                }
                else // 仅保存文本内容
                {
                    if (!string.IsNullOrEmpty(nodeNullOutPut.InnerText))
                        pic.NullOutPut.Text = nodeNullOutPut.InnerText;
                }
            }

            return nodeImageData;
        }

        /// <summary>
        /// Does nothing for empty or whitespace content. When there is a non-empty id and the
        /// reader has a resource cache, a cached Image for that id is reused alongside the decoded
        /// bytes. On a cache miss, the bytes are decoded into the picture and the resulting image
        /// is stored under the id, so later pictures with the same id reuse it.
        /// </summary>
        private void LoadStaticImageResource(XmlElement nodeRo, PictureObject picObject, string content)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
                return;

            String id = nodeRo.Attributes["id"] != null && nodeRo.Attributes["id"].Value != null
                    ? nodeRo.Attributes["id"].Value : string.Empty;
            Boolean b = !ObjectUtils.IsNullOrEmpty(id);
            b = b && _r1Reader != null && _r1Reader.GetResCache() != null;
            if (b)
            {
                StaticResource cache = _r1Reader.GetResCache();
                // 如果有资源
                Image img = cache.GetMetaData(id);
                if (img != null)
                {
                    // Convert.FromBase64String throws FormatException when the content is not
                    // valid Base64.
                    picObject.SetImageContent(Convert.FromBase64String(content), img);
                    return;
                }
            }

            picObject.setImageContent(Convert.FromBase64String(content));
            if (b && picObject.getImage() != null)
            {
                StaticResource cache = _r1Reader.GetResCache();
                cache.SetMetaData(id, picObject.getImage());
            }
        }
        #endregion

        #region save
        /// <summary>
        /// Selects this translator for saving any PictureObject.
        /// </summary>
        protected override bool isMatch(IReportObject ro)
        {
            return ro is PictureObject;
        }

        protected override XmlElement toXml(IReportObject ro, XmlElement xml)
        {
            XmlElement node = xml.OwnerDocument.CreateElement("Picture");

            PictureObject pic = (PictureObject)ro;
            saveObjectCommon(ro, node);
            // Only the three non-default zoom modes produce a zoom attribute.
            Zoom zoom = (Zoom)pic.getScale();
            if (zoom == Zoom.ZOOM_SCALE)
            {
                XmlAttribute attrZoom = xml.OwnerDocument.CreateAttribute("zoom");
                attrZoom.Value = "scale";
                node.Attributes.Append(attrZoom);
            }
            else if (zoom == Zoom.ZOOM_ORIGINAL)
            {
                XmlAttribute attrZoom = xml.OwnerDocument.CreateAttribute("zoom");
                attrZoom.Value = "original";
                node.Attributes.Append(attrZoom);
            }
            else if (zoom == Zoom.ZOOM_PICSCALE)
            {
                XmlAttribute attrZoom = xml.OwnerDocument.CreateAttribute("zoom");
                attrZoom.Value = "picscale";
                node.Attributes.Append(attrZoom);
            }

            // bool.ToString yields True or False, so the value is lowercased to match the exact
            // true comparison used when loading.
            XmlAttribute attrIsDrawPic = xml.OwnerDocument.CreateAttribute("isDrawPic");
            attrIsDrawPic.Value = pic.IsDrawPic.ToString().ToLowerInvariant();
            node.Attributes.Append(attrIsDrawPic);
            XmlAttribute attrPicOpacity = xml.OwnerDocument.CreateAttribute("picOpacity");
            attrPicOpacity.Value = pic.PicOpacity.ToString();
            node.Attributes.Append(attrPicOpacity);
            XmlAttribute attrPicContent = xml.OwnerDocument.CreateAttribute("picContent");
            attrPicContent.Value = pic.PicContent;
            node.Attributes.Append(attrPicContent);
            XmlAttribute attrLastActualPrint = xml.OwnerDocument.CreateAttribute("lastActualPrint");
            attrLastActualPrint.Value = pic.LastActualPrint.ToString().ToLowerInvariant();
            node.Attributes.Append(attrLastActualPrint);
            XmlAttribute attrUsedWhiteBackground = xml.OwnerDocument.CreateAttribute("usedWhiteBackground");
            attrUsedWhiteBackground.Value = pic.UsedWhiteBackground.ToString().ToLowerInvariant();
            node.Attributes.Append(attrUsedWhiteBackground);

            return node;
        }

        protected override XmlElement saveDataNode(IReportObject ro, XmlElement node)
        {
            PictureObject pic = (PictureObject)ro;
            // Mirrors loadDataNode. Bound pictures write no image data. Linked pictures store a
            // non-null expression in a link attribute. Embedded pictures store their bytes as
            // Base64 text.
            XmlElement nodeImageData = base.saveDataNode(ro, node);
            if (!pic.isBindData())
            {
                if (pic.isLinked())
                {
                    if (null != pic.getImageExpression())
                    {
                        XmlAttribute attrLink = node.OwnerDocument.CreateAttribute("link");
                        attrLink.Value = pic.getImageExpression();
                        nodeImageData.Attributes.Append(attrLink);
                    }
                }
                else
                {
                    if (pic.getImageContent() != null)
                    {
                        nodeImageData.InnerText = Convert.ToBase64String(pic.getImageContent());
                    }
                }
            }
            // NullOutPut is appended to the Picture element, not to the data node. A non-empty
            // data source is saved as attributes, with the bound field name added only when a
            // field is set. Otherwise, non-empty text is saved as a CDATA section.
            if (pic.NullOutPut != null)
            {
                XmlElement nodeNull = node.OwnerDocument.CreateElement("NullOutPut");
                node.AppendChild(nodeNull);

                IBindDataSource dataSource = pic.NullOutPut.GetDataSource();
                if (dataSource != null && !string.IsNullOrEmpty(dataSource.GetDs()))
                {
                    XmlAttribute attrLink = node.OwnerDocument.CreateAttribute("dataSource");
                    attrLink.Value = dataSource.GetDs();
                    nodeNull.Attributes.Append(attrLink);

                    IBindField bindField = pic.NullOutPut.GetBindField();
                    if (bindField != null && bindField.GetField() != null)
                    {
                        XmlAttribute attrLink1 = node.OwnerDocument.CreateAttribute("bindField");
                        attrLink1.Value = bindField.GetField().Name;
                        nodeNull.Attributes.Append(attrLink1);
                    }
                }
                else // 仅保存文本内容
                {
                    if (!string.IsNullOrEmpty(pic.NullOutPut.Text))
                    {
                        XmlCDataSection cdataSection = node.OwnerDocument.CreateCDataSection(pic.NullOutPut.Text);
                        nodeNull.AppendChild(cdataSection);
                    }
                }
            }

            return nodeImageData;
        }
        #endregion
    }
}
