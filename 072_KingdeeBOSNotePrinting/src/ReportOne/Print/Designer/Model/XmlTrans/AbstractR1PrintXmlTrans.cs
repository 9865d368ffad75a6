/*
 * Converts report objects to and from XML. The abstract base handles the fill and lock flags, a
 * Data child recording the bound data source and field, and pre-script and script loading.
 * TextXmlTrans, AdjustHeightTextXmlTrans and BarcodeXmlTrans each claim nodes by element name and
 * objects by type, build the object through the factory, and read or write their own attributes.
 * On load, loadObjectOther reads the flags and then calls loadDataNode, which the subclasses
 * override to read extra attributes and the Data node's text or dynamic key. On save,
 * saveObjectOther and saveDataNode mirror this, and most optional attributes are written only for
 * non-default values.
 */
using System;
using System.Xml;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Group;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans {
    /// <summary>
    /// 支持报表打印属性的遍历XML解析器，所有XML解析器继承此解析器
    /// </summary>
    public abstract class AbstractR1PrintXmlTrans : AbstractObjectXmlTrans {
        public AbstractR1PrintXmlTrans(IAnObjectFactory factory)
          : base(factory) {
        }

        #region loadObjectOther & saveObjectOther & loadElementCommon & saveElementCommon 有关打印配置、数据及脚本的保存与加载
        /// <summary>
        /// Each flag is compared exactly against lowercase "true", which is what saveObjectOther
        /// writes. Any other text, including "True", sets the flag false, while an absent attribute
        /// leaves the object's current value.
        /// </summary>
        protected override void loadObjectOther(XmlElement nodeRo, IReportObject ro) {
            if (nodeRo.Attributes["horizontalFill"] != null) {
                String s = nodeRo.Attributes["horizontalFill"].Value;
                ro.setHorizontalFill("true" == s);
            }
            if (nodeRo.Attributes["verticalFill"] != null) {
                String s = nodeRo.Attributes["verticalFill"].Value;
                ro.setVerticalFill("true" == s);
            }
            if (nodeRo.Attributes["lock"] != null) {
                String s = nodeRo.Attributes["lock"].Value;
                ro.setLocked(s == "true");
            }
            loadDataNode(nodeRo, ro);
        }
        /// <summary>
        /// 读取数据节点。
        /// </summary>
        /// <param name="nodeRo"></param>
        /// <param name="ro"></param>
        /// <returns></returns>
        protected virtual XmlElement loadDataNode(XmlElement nodeRo, IReportObject ro) {
            // XmlElement's string indexer yields the first child element named Data, or null when
            // there is none. The node is returned even for objects that are not IBind, so
            // overrides can still read it.
            XmlElement dataNode = nodeRo["Data"];
            if (ro is IBind && dataNode != null) {
                IBind b = (IBind)ro;
                // An empty source name is skipped, and nothing is set when the object has no data
                // source holder, so the holder keeps its existing value.
                if (dataNode.Attributes["dataSource"] != null) {
                    String dsName = dataNode.Attributes["dataSource"].Value;
                    if (!String.IsNullOrEmpty(dsName) && b.GetDataSource() != null) {
                        b.GetDataSource().SetDs(dsName);
                    }
                }
                // The field name is turned into a Field through Field.ValueOf. Like the data
                // source, it is skipped when empty or when the object has no bind-field holder.
                if (dataNode.Attributes["bindField"] != null) {
                    String bindField = dataNode.Attributes["bindField"].Value;
                    if (!String.IsNullOrEmpty(bindField) && b.GetBindField() != null) {
                        b.GetBindField().SetField(Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field.ValueOf(bindField));
                    }
                }
            }
            return dataNode;
        }
        protected override void loadElementCommon(XmlElement nodeElement, IElement ele) {
            base.loadElementCommon(nodeElement, ele);
            loadPreScript(nodeElement, ele);
            loadScript(nodeElement, ele);
        }

        /// <summary>
        /// Uses the PreScript child's inner text as the element's pre-script. Without that child,
        /// the pre-script is left as it is.
        /// </summary>
        protected static void loadPreScript(XmlElement node, IElement ele) {
            XmlElement preScriptNode = node["PreScript"];
            if (preScriptNode != null) {
                ele.SetPreScript(preScriptNode.InnerText);
            }
        }

        /// <summary>
        /// Each flag is written only when true, always as lowercase "true". A false flag produces
        /// no attribute at all, so it loads back as the object's default.
        /// </summary>
        protected override void saveObjectOther(IReportObject ro, XmlElement node) {
            if (ro.isHorizontalFill()) {
                XmlAttribute horizontalFill = node.OwnerDocument.CreateAttribute("horizontalFill");
                horizontalFill.Value = "true";
                node.Attributes.Append(horizontalFill);
            }
            if (ro.isVerticalFill()) {
                XmlAttribute verticalFill = node.OwnerDocument.CreateAttribute("verticalFill");
                verticalFill.Value = "true";
                node.Attributes.Append(verticalFill);
            }
            if (ro.isLocked()) {
                XmlAttribute @lock = node.OwnerDocument.CreateAttribute("lock");
                @lock.Value = "true";
                node.Attributes.Append(@lock);
            }
            saveDataNode(ro, node);
        }
        /// <summary>
        /// 保存报表对象数据及绑定项目节点。
        /// </summary>
        /// <param name="ro"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        protected virtual XmlElement saveDataNode(IReportObject ro, XmlElement node) {
            // Every IBind object gets a Data child, even with no data source. dataSource and
            // bindField are added only when the source name is non-empty, so a bound field without
            // a source is not saved. Objects that are not IBind get no Data node, and null is
            // returned.
            if (ro is IBind) {
                IBind binder = (IBind)ro;
                IBindDataSource ds = binder.GetDataSource();
                XmlElement dataNode = node.OwnerDocument.CreateElement("Data");
                node.AppendChild(dataNode);
                if (ds != null && !String.IsNullOrEmpty(ds.GetDs())) {
                    XmlAttribute dsAttr = node.OwnerDocument.CreateAttribute("dataSource");
                    dsAttr.Value = ds.GetDs();
                    dataNode.Attributes.Append(dsAttr);

                    IBindField bf = binder.GetBindField();
                    if (bf != null && bf.GetField() != null) {
                        XmlAttribute bindField = node.OwnerDocument.CreateAttribute("bindField");
                        bindField.Value = bf.GetField().Name;
                        dataNode.Attributes.Append(bindField);
                    }
                }
                return dataNode;
            }
            return null;
        }
        protected override void saveElementCommon(IElement ele, XmlElement node) {
            base.saveElementCommon(ele, node);
            savePreScript(ele, node);
            saveScript(ele, node);
        }

        protected static void savePreScript(IElement ele, XmlElement node) {
        }
        #endregion
    }
    /// <summary>
    /// 对象文本的加载与保存
    /// </summary>
    public class TextXmlTrans : AbstractR1PrintXmlTrans {
        public TextXmlTrans(IAnObjectFactory factory)
          : base(factory) {
        }

        /// <summary>
        /// Element names are compared case-insensitively, so "text" or "TEXT" are claimed too.
        /// </summary>
        protected override bool isMatch(XmlElement node) {
            return String.Compare("Text",
              node.Name, true) == 0;
        }
        protected override IReportObject fromXml(XmlElement node) {
            // The factory must create a TextObject, or the cast throws InvalidCastException.
            Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.TextObject ltext = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.TextObject)getFactory().create();
            // Common properties are loaded before the divide settings. A divideChar value that is
            // not an integer makes int.Parse throw FormatException.
            loadObjectCommon(node, ltext);
            //处理拆分信息
            if (node.Attributes["divideChar"] != null && !String.IsNullOrEmpty(node.Attributes["divideChar"].Value)) {
                //读取拆分字符个数信息
                ltext.setDivideCharNums(int.Parse(node.Attributes["divideChar"].Value));
            }
            // A DivideModel is built whenever showDivideLine is present, whether or not divideChar
            // is. An unparsable value leaves IsShowLine false. divideLineId is turned back into a
            // style through the same style cache that toXml fills when saving.
            if (node.Attributes["showDivideLine"] != null && !String.IsNullOrEmpty(node.Attributes["showDivideLine"].Value)) {
                Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print.DivideModel tDM = new Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print.DivideModel();
                bool isShowLine = false;
                Boolean.TryParse(node.Attributes["showDivideLine"].Value, out isShowLine);
                tDM.IsShowLine = isShowLine;
                if (node.Attributes["divideLineId"] != null && !String.IsNullOrEmpty(node.Attributes["divideLineId"].Value)) {
                    //获取分割线样式
                    Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes tStyleAttr = _styleCache.GetStyle(node.Attributes["divideLineId"].Value);
                    tDM.UpDataDivideLine(tStyleAttr);
                }
                ltext.setDivideModel(tDM);
            }
            return ltext;
        }
        protected override XmlElement loadDataNode(XmlElement nodeRo, IReportObject ro) {
            // The barcode prefix, suffix and whitespace setting are stored on the object's own
            // node, not on Data, and blank or whitespace-only attributes are skipped.
            // Convert.ToBoolean accepts the "True" or "False" that saveDataNode writes, but any
            // other text makes it throw FormatException.
            Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.TextObject lText = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.TextObject)ro;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(nodeRo.Attributes["pre"])) {
                ro.setPreBarCode(nodeRo.Attributes["pre"].Value);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(nodeRo.Attributes["suf"])) {
                ro.setSufBarCode(nodeRo.Attributes["suf"].Value);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(nodeRo.Attributes["whiteSpaceIgnoreBarCode"])) {
                ro.WhiteSpaceIgnoreBarCode = Convert.ToBoolean(nodeRo.Attributes["whiteSpaceIgnoreBarCode"].Value);
            }

            // The base reads the data source and bind field first. The Data node's text then
            // becomes the object's text, but only when it is non-empty.
            XmlElement dataNode = base.loadDataNode(nodeRo, ro);
            if (dataNode != null) {
                String text = dataNode.InnerText;
                if (!String.IsNullOrEmpty(text)) {
                    lText.setText(text);
                }

                // Type="DynamicField" marks the bound field as a dynamic key, so the key is taken
                // from the bindField attribute that the base save writes.
                XmlAttribute typeValue = dataNode.Attributes["Type"];
                if (typeValue != null) {
                    String value = dataNode.Attributes["Type"].Value;
                    if (value.Equals("DynamicField", StringComparison.InvariantCultureIgnoreCase)) {
                        lText.SetDynamicKey(dataNode.Attributes["bindField"].Value);
                    }
                }
            }
            return dataNode;
        }

        protected override bool isMatch(IReportObject ro) {
            // Compares the exact runtime type, so objects of a derived type do not pass this
            // check.
            return ro.GetType() == Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.R1PrintConstant.Node_Text;
        }

        /// <summary>
        /// 在此方法中创建XmlElement节点，使输出的节点名字为"Text"
        /// </summary>
        /// <param name="ro"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        internal virtual XmlElement CreateXmlElement(IReportObject ro, XmlElement xml) {
            // Overridable hook that lets a subclass reuse toXml and saveDataNode under another
            // element name.
            return xml.OwnerDocument.CreateElement("Text");
        }

        protected override XmlElement toXml(IReportObject ro, XmlElement xml) {
            Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.TextObject obj = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.TextObject)ro;
            XmlElement node = CreateXmlElement(ro, xml);
            // Divide settings are written only when the divide character count is above zero, so a
            // divide model on an object with a zero count is not saved. The divide line's style
            // goes into the style cache, and only the returned id is put on the node; fromXml
            // turns it back into a style with GetStyle.
            saveObjectCommon(ro, node);

            //处理拆分信息

            if (obj.GetDivideCharNums() > 0) {
                XmlAttribute divideCharNums = xml.OwnerDocument.CreateAttribute("divideChar");
                divideCharNums.Value = obj.GetDivideCharNums().ToString();
                node.Attributes.Append(divideCharNums);

                if (obj.getDivideModel() != null) {

                    // IsShowLine is written in lowercase, and Boolean.TryParse on load ignores
                    // case either way.
                    node.SetAttribute("showDivideLine", obj.getDivideModel().IsShowLine.ToString().ToLowerInvariant());

                    //处理分割线的StyleAttributes
                    string styleAttrId = _styleCache.cacheStyle(obj.getDivideModel().getSSA());
                    node.SetAttribute("divideLineId", styleAttrId);
                }
            }
            return node;
        }

        protected override XmlElement saveDataNode(IReportObject ro, XmlElement node) {
            Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.TextObject obj = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.TextObject)ro;
            // The pre, suf and whiteSpaceIgnoreBarCode attributes are appended to the object node
            // before the base adds the Data child. whiteSpaceIgnoreBarCode is always written, as
            // "True" or "False".
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ro.getPreBarCode())) {
                XmlAttribute preValue = node.OwnerDocument.CreateAttribute("pre");
                preValue.Value = ro.getPreBarCode();
                node.Attributes.Append(preValue);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ro.getSufBarCode())) {
                XmlAttribute sufValue = node.OwnerDocument.CreateAttribute("suf");
                sufValue.Value = ro.getSufBarCode();
                node.Attributes.Append(sufValue);
            }

            if (node != null) {
                XmlAttribute attr = node.OwnerDocument.CreateAttribute("whiteSpaceIgnoreBarCode");
                attr.Value = ro.WhiteSpaceIgnoreBarCode.ToString();
                node.Attributes.Append(attr);
            }

            XmlElement dataNode = base.saveDataNode(ro, node);
            String text = obj.getText();
            String dynamicKey = obj.GetDynamicKey();
            // Literal text is stored as CDATA only when no data source is set. With a data source
            // and a dynamic key, the Data node is tagged DynamicField instead, and with neither,
            // only the base attributes are written. Example: an empty source with text "Total"
            // gives a Data node holding the CDATA "Total".
            if (String.IsNullOrEmpty(obj.GetDataSource().GetDs()) && !String.IsNullOrEmpty(text)) {
                XmlCDataSection textNode = node.OwnerDocument.CreateCDataSection(text);
                dataNode.AppendChild(textNode);
            }
            else if (!String.IsNullOrEmpty(obj.GetDataSource().GetDs()) && !String.IsNullOrEmpty(dynamicKey)) {
                {
                    XmlAttribute attr = node.OwnerDocument.CreateAttribute("Type");
                    attr.Value = "DynamicField";
                    dataNode.Attributes.Append(attr);
                }
            }
            return dataNode;
        }
    }

    /// <summary>
    /// 高度自适应文本对象的加载与保存
    /// </summary>
    class AdjustHeightTextXmlTrans : TextXmlTrans {
        public AdjustHeightTextXmlTrans(IAnObjectFactory factory) : base(factory) { }

        /// <summary>
        /// Reuses all of TextXmlTrans's load and save logic and differs only in the element name
        /// and the object type it claims. A null node never matches.
        /// </summary>
        protected override bool isMatch(XmlElement node) {
            if (node == null) return false;
            return StringUtils.EqualsIgnoreCase(node.Name, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.AdjustHeightTextObject.Key);
        }

        /// <summary>
        /// Uses an is test, so objects derived from AdjustHeightTextObject are claimed as well,
        /// unlike the exact type test in TextXmlTrans.
        /// </summary>
        protected override bool isMatch(IReportObject ro) {
            return ro is Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.AdjustHeightTextObject;
        }

        internal override XmlElement CreateXmlElement(IReportObject ro, XmlElement xml) {
            return xml.OwnerDocument.CreateElement(Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.AdjustHeightTextObject.Key);
        }
    }

    /// <summary>
    /// 条码XML转换器
    /// </summary>
    public class BarcodeXmlTrans : AbstractR1PrintXmlTrans {
        public BarcodeXmlTrans(IAnObjectFactory factory) : base(factory) { }

        protected override bool isMatch(XmlElement node) {
            // Element names are compared case-insensitively, as in TextXmlTrans.
            return String.Compare("Barcode", node.Name, true) == 0;
        }

        protected override IReportObject fromXml(XmlElement node) {
            // The factory must create a BarcodeObject, or the cast throws. Common properties are
            // loaded first, then the barcode attributes.
            Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.BarcodeObject loText = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.BarcodeObject)getFactory().create();
            loadObjectCommon(node, loText);

            // Boolean flags are only ever switched on here; a missing attribute, or any value
            // other than "true" in any case, keeps the factory's default.
            if (node.Attributes["IsGenerateLabel"] != null && node.Attributes["IsGenerateLabel"].Value.ToLowerInvariant() == "true") {
                loText.IsGenerateLabel = true;
            }
            if (node.Attributes["IsUserDefineStretchingRatio"] != null && node.Attributes["IsUserDefineStretchingRatio"].Value.ToLowerInvariant() == "true") {
                loText.IsUserDefineStretchingRatio = true;
            }
            // float.TryParse uses the current culture, as ToString does on save, and a failed
            // parse keeps the existing ratio.
            if (node.Attributes["UserDefinedStretchingRatio"] != null) {
                float usrddefStRatio;

                if (float.TryParse(node.Attributes["UserDefinedStretchingRatio"].Value, out usrddefStRatio)) {
                    loText.UserDefinedStretchingRatio = usrddefStRatio;
                }
            }
            if (node.Attributes["EncodeType"] != null) {
                loText.EncodeType = node.Attributes["EncodeType"].Value;

                // DataMatrix settings are read only when EncodeType is DataMatrix, in any case.
                // For other encodings they are ignored even if present.
                if (StringUtils.EqualsIgnoreCase(loText.EncodeType, "DataMatrix")) {
                    if (node.Attributes["DmFormat"] != null) loText.DataMatrix.DataMatrixFormat = node.Attributes["DmFormat"].Value;
                    if (node.Attributes["DmSize"] != null) loText.DataMatrix.Size = node.Attributes["DmSize"].Value;
                    if (node.Attributes["DmRectangular"] != null && StringUtils.EqualsIgnoreCase(node.Attributes["DmRectangular"].Value, "true")) loText.DataMatrix.IsRectangular = true;
                    if (node.Attributes["DmByte"] != null && StringUtils.EqualsIgnoreCase(node.Attributes["DmByte"].Value, "true")) loText.DataMatrix.ShallEnForceBinaryEncoding = true;
                }
            }
            if (node.Attributes["BarcodeAlign"] != null) {
                loText.BarcodeAlign = node.Attributes["BarcodeAlign"].Value;
            }
            if (node.Attributes["LabelLocation"] != null) {
                loText.LabelLocation = node.Attributes["LabelLocation"].Value;
            }
            if (node.Attributes["IsNewType"] != null && node.Attributes["IsNewType"].Value.ToLowerInvariant() == "true") {
                loText.IsNewType = true;
            }
            // Rotation, DPI, mode size and new mode size go through Convert, which throws
            // FormatException on non-numeric text. Mode size is read as a 64-bit integer and new
            // mode size as a double.
            if (node.Attributes["BarcodeRotation"] != null) {
                loText.Rotation = Convert.ToInt32(node.Attributes["BarcodeRotation"].Value);
            }
            if (node.Attributes["BarcodeDPI"] != null) {
                loText.DPI = Convert.ToInt32(node.Attributes["BarcodeDPI"].Value);
            }
            if (node.Attributes["BarcodeMode"] != null) {
                loText.ModeSizeTpye = Convert.ToString(node.Attributes["BarcodeMode"].Value);
            }
            if (node.Attributes["BarcodeModeSize"] != null) {
                loText.ModeSize = Convert.ToInt64(node.Attributes["BarcodeModeSize"].Value);
            }
            if (node.Attributes["BarcodeNewModeSize"] != null) {
                loText.NewModeSize = Convert.ToDouble(node.Attributes["BarcodeNewModeSize"].Value);
            }

            return loText;
        }

        /// <summary>
        /// 读取条码节点内容
        /// </summary>
        /// <param name="nodeRo"></param>
        /// <param name="ro"></param>
        /// <returns></returns>
        protected override XmlElement loadDataNode(XmlElement nodeRo, IReportObject ro) {
            Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.BarcodeObject lText = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.BarcodeObject)ro;

            // The base reads the binding first, so isBindData can choose the path. Unbound
            // barcodes take the Data node's inner text when it is non-empty. Bound barcodes take a
            // dynamic key from bindField when Type is DynamicField.
            XmlElement dataNode = base.loadDataNode(nodeRo, ro);
            if (lText != null) {
                if (!lText.isBindData()) {
                    String text = dataNode.InnerText;
                    if (!String.IsNullOrEmpty(text)) {
                        lText.Text = text;
                    }
                }
                else if (dataNode.Attributes["Type"] != null) {
                    String value = dataNode.Attributes["Type"].Value;
                    if (value.Equals("DynamicField", StringComparison.InvariantCultureIgnoreCase)) {
                        lText.SetDynamicKey(dataNode.Attributes["bindField"].Value);
                    }
                }
            }

            return dataNode;
        }

        protected override bool isMatch(IReportObject ro) {
            return ro is Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.BarcodeObject;
        }

        protected override XmlElement toXml(IReportObject ro, XmlElement xml) {
            // The element is named Barcode to match isMatch(XmlElement). Common properties are
            // written first, then the encoding attributes.
            XmlElement node = xml.OwnerDocument.CreateElement("Barcode");
            Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.BarcodeObject bco = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.BarcodeObject)ro;
            saveObjectCommon(ro, node);
            if (!String.IsNullOrEmpty(bco.EncodeType)) {
                XmlAttribute encodeType = xml.OwnerDocument.CreateAttribute("EncodeType");
                encodeType.Value = bco.EncodeType;
                node.Attributes.Append(encodeType);

                // For DataMatrix, format and size are written only when non-empty. DmRectangular
                // and DmByte are always written as "True" or "False", which fromXml compares
                // case-insensitively.
                if (StringUtils.EqualsIgnoreCase(bco.EncodeType, "DataMatrix")) {
                    if (!ObjectUtils.IsNullOrEmpty(bco.DataMatrix.DataMatrixFormat)) {
                        XmlAttribute dfm = xml.OwnerDocument.CreateAttribute("DmFormat");
                        dfm.Value = bco.DataMatrix.DataMatrixFormat;
                        node.Attributes.Append(dfm);
                    }
                    if (!ObjectUtils.IsNullOrEmpty(bco.DataMatrix.Size)) {
                        XmlAttribute dms = xml.OwnerDocument.CreateAttribute("DmSize");
                        dms.Value = bco.DataMatrix.Size;
                        node.Attributes.Append(dms);
                    }
                    XmlAttribute dmr = xml.OwnerDocument.CreateAttribute("DmRectangular");
                    dmr.Value = bco.DataMatrix.IsRectangular.ToString();
                    node.Attributes.Append(dmr);
                    XmlAttribute dmb = xml.OwnerDocument.CreateAttribute("DmByte");
                    dmb.Value = bco.DataMatrix.ShallEnForceBinaryEncoding.ToString();
                    node.Attributes.Append(dmb);
                }
            }

            // The remaining attributes are written only for non-empty strings, true flags and
            // non-zero numbers. This matches fromXml, which keeps defaults when an attribute is
            // absent.
            if (!String.IsNullOrEmpty(bco.BarcodeAlign)) {
                XmlAttribute barcodeAlign = xml.OwnerDocument.CreateAttribute("BarcodeAlign");
                barcodeAlign.Value = bco.BarcodeAlign;
                node.Attributes.Append(barcodeAlign);
            }
            if (!String.IsNullOrEmpty(bco.LabelLocation)) {
                XmlAttribute labelLocation = xml.OwnerDocument.CreateAttribute("LabelLocation");
                labelLocation.Value = bco.LabelLocation;
                node.Attributes.Append(labelLocation);
            }
            if (bco.IsGenerateLabel) {
                XmlAttribute isGenerateLabel = xml.OwnerDocument.CreateAttribute("IsGenerateLabel");
                isGenerateLabel.Value = bco.IsGenerateLabel.ToString();
                node.Attributes.Append(isGenerateLabel);
            }
            if (bco.IsUserDefineStretchingRatio) {
                XmlAttribute isUserDefineStretchingRatio = xml.OwnerDocument.CreateAttribute("IsUserDefineStretchingRatio");
                isUserDefineStretchingRatio.Value = bco.IsUserDefineStretchingRatio.ToString();
                node.Attributes.Append(isUserDefineStretchingRatio);
            }
            if (bco.UserDefinedStretchingRatio > 0 && bco.UserDefinedStretchingRatio != null) {
                XmlAttribute usrddefStRatio = xml.OwnerDocument.CreateAttribute("UserDefinedStretchingRatio");
                usrddefStRatio.Value = bco.UserDefinedStretchingRatio.ToString();
                node.Attributes.Append(usrddefStRatio);
            }
            if (bco.IsNewType) {
                XmlAttribute isNewType = xml.OwnerDocument.CreateAttribute("IsNewType");
                isNewType.Value = bco.IsNewType.ToString();
                node.Attributes.Append(isNewType);
            }

            if (bco.Rotation != 0) {
                XmlAttribute attri = xml.OwnerDocument.CreateAttribute("BarcodeRotation");
                attri.Value = bco.Rotation.ToString();
                node.Attributes.Append(attri);
            }

            if (bco.DPI != 0) {
                XmlAttribute attri = xml.OwnerDocument.CreateAttribute("BarcodeDPI");
                attri.Value = bco.DPI.ToString();
                node.Attributes.Append(attri);
            }
            if (!String.IsNullOrWhiteSpace(bco.ModeSizeTpye)) {
                XmlAttribute attri = xml.OwnerDocument.CreateAttribute("BarcodeMode");
                attri.Value = bco.ModeSizeTpye;
                node.Attributes.Append(attri);
            }
            if (bco.ModeSize != 0) {
                XmlAttribute attri = xml.OwnerDocument.CreateAttribute("BarcodeModeSize");
                attri.Value = bco.ModeSize.ToString();
                node.Attributes.Append(attri);
            }
            if (bco.NewModeSize != 0) {
                XmlAttribute attri = xml.OwnerDocument.CreateAttribute("BarcodeNewModeSize");
                attri.Value = bco.NewModeSize.ToString();
                node.Attributes.Append(attri);
            }
            return node;
        }

        protected override XmlElement saveDataNode(IReportObject ro, XmlElement node) {
            Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.BarcodeObject bco = (Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.BarcodeObject)ro;
            XmlElement dataNode = base.saveDataNode(ro, node);
            String dynamicKey = bco.GetDynamicKey();
            // Unbound barcodes store their non-empty text as CDATA in the Data node. Bound
            // barcodes that have a data source and a dynamic key get Type="DynamicField", which
            // loadDataNode uses to restore the key from bindField.
            if (!bco.isBindData()) {
                String text = bco.Text;
                if (!String.IsNullOrEmpty(text)) {
                    XmlCDataSection textNode = node.OwnerDocument.CreateCDataSection(text);
                    dataNode.AppendChild(textNode);
                }
            }
            else if (!String.IsNullOrEmpty(bco.GetDataSource().GetDs()) && !String.IsNullOrEmpty(dynamicKey)) {
                {
                    XmlAttribute attr = node.OwnerDocument.CreateAttribute("Type");
                    attr.Value = "DynamicField";
                    dataNode.Attributes.Append(attr);
                }
            }
            return dataNode;
        }
    }
}
