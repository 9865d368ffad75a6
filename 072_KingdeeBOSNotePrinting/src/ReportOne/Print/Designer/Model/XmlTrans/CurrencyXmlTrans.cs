/*
 * Converts a currency (amount) report object to and from a "Currency" XML element. fromXml creates
 * the object through the factory and loads the shared parts. It then copies attributes onto the
 * object and its CurrencyProperty, and reads the amount source from the required Code child. toXml
 * writes the same attributes back, so the attribute spellings and defaults on both sides must stay
 * in step. loadDataNode and saveDataNode carry the object's own text in the data node. That text
 * is saved as CDATA only when the object has no data source.
 */
using System;
using System.Xml;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Currency;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans
{
    /// <summary>
    /// 金额对象的XML转换类
    /// </summary>
    public class CurrencyXmlTrans : AbstractR1PrintXmlTrans
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public CurrencyXmlTrans(IAnObjectFactory factory)
            : base(factory)
        {
        }

        /// <summary>
        /// 是否匹配指定的XML
        /// </summary>
        protected override bool isMatch(XmlElement node)
        {
            // Matching ignores case, so "currency" or "CURRENCY" elements are handled here too.
            return string.Compare("Currency", node.Name, true) == 0;
        }

        /// <summary>
        /// 从XML生成对象
        /// </summary>
        protected override IReportObject fromXml(XmlElement node)
        {
            CurrencyObject ro = (CurrencyObject)getFactory().create();
            loadObjectCommon(node, ro);

            CurrencyProperty cp = ro.getCurrencyProperty();

            // Only the exact lowercase value "lower" selects 0. A missing attribute, "upper", or
            // "Lower" all fall through to 1, which toXml writes back as "upper".
            if (node.Attributes["formatStyle"] != null && "lower" == node.Attributes["formatStyle"].Value)
            {
                cp.setUpperLower(0);

            }
            else
            {
                cp.setUpperLower(1);

                string noteType = string.Empty;
                // readLanguage is only read in the 1 case, matching toXml, which writes it only
                // when getUpperLower() is 1.
                if (node.Attributes["readLanguage"] != null)
                {
                    noteType = node.Attributes["readLanguage"].Value;
                }

                if (null != noteType && noteType != "")
                {
                    // The stored value must be an integer string, because Convert.ToInt32 throws
                    // FormatException on anything else. toXml writes
                    // cp.getLanguage().getLocale().ToString(), so that locale must print as a
                    // number to read back.
                    cp.setLanguage(Language.getLanguage(Convert.ToInt32(noteType)));
                }

            }
            if (node.Attributes["divideChar"] != null && !string.IsNullOrEmpty(node.Attributes["divideChar"].Value))
            {
                // int.Parse throws on non-numeric text. toXml writes divideChar only when the
                // count is above 0, so an absent attribute leaves the object's own value.
                ro.setDivideCharNums(int.Parse(node.Attributes["divideChar"].Value));
            }

            // Start symbol is on only for the exact string "true". End symbol is on unless the
            // attribute is present with another value. So a missing endSymbol means true, and
            // "True" means false. toXml always writes lowercase "true"/"false", which reads back
            // correctly.
            cp.IsStartSymbol = node.Attributes["useSymbol"] != null && "true" == node.Attributes["useSymbol"].Value;
            cp.IsEndSymbol = node.Attributes["endSymbol"] == null || "true" == node.Attributes["endSymbol"].Value;

            // pre and suf are taken even when empty. toXml omits them when they are blank or
            // whitespace.
            if (node.Attributes["pre"] != null)
            {
                ro.setPreBarCode(node.Attributes["pre"].Value);
            }
            if (node.Attributes["suf"] != null)
            {
                ro.setSufBarCode(node.Attributes["suf"].Value);
            }
            if (node.Attributes["whiteSpaceIgnoreBarCode"] != null)
            {
                // Convert.ToBoolean accepts "true"/"false" in any case, which covers the
                // "True"/"False" form that bool.ToString writes in toXml. Any other text throws
                // FormatException.
                ro.WhiteSpaceIgnoreBarCode = Convert.ToBoolean(node.Attributes["whiteSpaceIgnoreBarCode"].Value);
            }
            // A Code child is required: if it is absent, code is null and the InnerText read
            // throws. Non-empty text makes the amount a constant and the dataSource attribute is
            // then ignored.
            XmlElement code = node["Code"];
            if (!string.IsNullOrEmpty(code.InnerText))
            {
                cp.setCodeConstant(code.InnerText);
            }
            else
            {
                if (code.Attributes["dataSource"] != null && !string.IsNullOrEmpty(code.Attributes["dataSource"].Value))
                {
                    var ds = code.Attributes["dataSource"].Value;
                    cp.getCodeDataSource().SetDs(ds);

                    // bindField is only read when a dataSource is present, so a field without a
                    // data source is dropped.
                    if (code.Attributes["bindField"] != null && !string.IsNullOrEmpty(code.Attributes["bindField"].Value))
                    {
                        var f = code.Attributes["bindField"].Value;
                        cp.getCodeBindField().SetField(Field.ValueOf(f));
                    }
                }
            }
            // 小数,千位符，大小写格式化
            cp.IsIgnoreDecimal = true;
            // Decimals are ignored by default. Only "false" (any case) turns that off. toXml
            // writes bool.ToString, e.g. "False", which lowercases to match.
            if (node.Attributes["ignoreDecimal"] != null)
            {
                if ("false" == node.Attributes["ignoreDecimal"].Value.ToLowerInvariant())
                    cp.IsIgnoreDecimal = false;
            }
            
            // The flags isIgnoreDZ, isCurrencySplit and isGroupSep can only be switched on here. A
            // missing or non-"true" value leaves whatever the freshly created property holds.
            if (node.Attributes["isIgnoreDZ"] != null)
            {
                if ("true" == node.Attributes["isIgnoreDZ"].Value.ToLowerInvariant())
                    cp.IsIgnoreDZ = true;
            }
            
            if (node.Attributes["decimalFormat"] != null)
            {
                cp.DecimalFormat = node.Attributes["decimalFormat"].Value;
            }
            //默认不设置千位符
            if (node.Attributes["isCurrencySplit"] != null)
            {
                if ("true" == node.Attributes["isCurrencySplit"].Value.ToLowerInvariant())
                    cp.IsCurrencySplit = true;
            }
            //千位符的记录数
            if (node.Attributes["currencySplitCount"] != null)
            {
                // Convert.ToInt32 throws on non-numeric text. toXml writes this only when the
                // count is above 0.
                cp.CurrencySplitCount = Convert.ToInt32(node.Attributes["currencySplitCount"].Value);
            }
            // 整数的千分位分隔符
            if (node.Attributes["isGroupSep"] != null)
            {
                if ("true" == node.Attributes["isGroupSep"].Value.ToLowerInvariant())
                    cp.IsGroupSep = true;
            }

            return ro;
        }


        /// <summary>
        /// 加载数据区
        /// </summary>
        protected override XmlElement loadDataNode(XmlElement nodeRo, IReportObject ro)
        {
            // 大写金额
            CurrencyObject rocerc = (CurrencyObject)ro;
            // The base class locates the data node. If it returns null or the text is empty, the
            // object's default text is kept.
            XmlElement dataNode = base.loadDataNode(nodeRo, ro);
            if (dataNode != null)
            {
                string sText = dataNode.InnerText;
                if (!string.IsNullOrEmpty(sText))
                {
                    rocerc.setText(sText);
                }
            }
            return dataNode;

        }

        /// <summary>
        /// 是否匹配指定的对象
        /// </summary>
        protected override bool isMatch(IReportObject ro)
        {
            return ro is CurrencyObject;
        }

        /// <summary>
        /// 转换成XML
        /// </summary>
        protected override XmlElement toXml(IReportObject ro, XmlElement xml)
        {
            CurrencyObject cero = (CurrencyObject)ro;
            XmlElement node = xml.OwnerDocument.CreateElement("Currency");
            saveObjectCommon(ro, node);
            CurrencyProperty cp = cero.getCurrencyProperty();
            // useSymbol is written only when true. On load a missing attribute reads as false, so
            // the round trip holds.
            if (cp.IsStartSymbol)
            {
                node.SetAttribute("useSymbol", "true");
            }
            
            // endSymbol is always written explicitly, because a missing attribute would load as
            // true.
            if (cp.IsEndSymbol)
            {
                node.SetAttribute("endSymbol", "true");
            }
            else
            {
                node.SetAttribute("endSymbol", "false");
            }
            // 大小写格式化
            node.SetAttribute("formatStyle", cp.getUpperLower() == 1 ? "upper" : "lower");

            // 条码前后缀

            if (!string.IsNullOrWhiteSpace(cero.getPreBarCode()))
            {
                XmlAttribute preAttr = node.OwnerDocument.CreateAttribute("pre");
                preAttr.Value = cero.getPreBarCode();
                node.Attributes.Append(preAttr);
            }

            if (!string.IsNullOrWhiteSpace(cero.getSufBarCode()))
            {
                XmlAttribute sufAttr = node.OwnerDocument.CreateAttribute("suf");
                sufAttr.Value = cero.getSufBarCode();
                node.Attributes.Append(sufAttr);
            }

            if (node != null)
            {
                XmlAttribute wsAttr = node.OwnerDocument.CreateAttribute("whiteSpaceIgnoreBarCode");
                // Written on every save as "True" or "False", which Convert.ToBoolean reads back
                // in fromXml.
                wsAttr.Value = cero.WhiteSpaceIgnoreBarCode.ToString();
                node.Attributes.Append(wsAttr);
            }

            // 大写金额
            if (cp.getUpperLower() == 1)
            {
                if (cp.isNoteType())
                {
                    node.SetAttribute("noteType", "true");
                }
                // noteType is not read back by fromXml.
                node.SetAttribute("readLanguage", cp.getLanguage().getLocale().ToString());

            }

            if (cero.GetDivideCharNums() > 0)
            {
                node.SetAttribute("divideChar", cero.GetDivideCharNums().ToString());
            }
            // Code is always created. It gets either dataSource/bindField attributes or constant
            // text, which is the split fromXml uses when it checks InnerText first.
            XmlElement codeNode = xml.OwnerDocument.CreateElement("Code");
            node.AppendChild(codeNode);
            if (cp.isCodeBindDs())
            {
                IBindDataSource ds1 = cp.getCodeDataSource();
                if (!string.IsNullOrEmpty(ds1.GetDs()))
                {
                    codeNode.SetAttribute("dataSource", ds1.GetDs());
                }
                IBindField bf = cp.getCodeBindField();
                if (bf.GetField() != null && !string.IsNullOrEmpty(bf.GetField().Name))
                {
                    codeNode.SetAttribute("bindField", bf.GetField().Name);
                }

            }
            else
            {
                // If the constant is null or empty, the Code element is left empty. fromXml then
                // looks for a dataSource and finds none.
                codeNode.InnerText = cp.getCodeConstant();
            }
            // 小数点之后是否要显示数字
            node.SetAttribute("ignoreDecimal", cp.IsIgnoreDecimal.ToString());
            node.SetAttribute("isIgnoreDZ", cp.IsIgnoreDZ.ToString());
            //自定义小数位数
            if (!String.IsNullOrWhiteSpace(cp.DecimalFormat))
            {
                node.SetAttribute("decimalFormat", cp.DecimalFormat);
            }
            //是否设定千位符
            node.SetAttribute("isCurrencySplit", cp.IsCurrencySplit.ToString());
            //千位符计数参数,大于0时保存
            if (cp.CurrencySplitCount > 0)
            {
                node.SetAttribute("currencySplitCount", cp.CurrencySplitCount.ToString());
            }
            // 整数的千分位分隔符
            node.SetAttribute("isGroupSep", cp.IsGroupSep.ToString());


            return node;
        }

        /// <summary>
        /// 保存数据区
        /// </summary>
        protected override XmlElement saveDataNode(IReportObject ro, XmlElement node)
        {

            // 大写金额
            CurrencyObject rocerc = (CurrencyObject)ro;
            XmlElement nodeData = base.saveDataNode(ro, node);

            // 存储text部分
            string sText = rocerc.getText();
            // Text is kept only for objects with no data source of their own. For a bound object,
            // an empty text, or a null one, nothing is appended, so loadDataNode keeps the default
            // text.
            if (string.IsNullOrEmpty(rocerc.GetDataSource().GetDs()) && !string.IsNullOrEmpty(sText))
            {
                XmlCDataSection cdata = node.OwnerDocument.CreateCDataSection(sText);
                nodeData.AppendChild(cdata);
            }
            return nodeData;

        }


    }

}
