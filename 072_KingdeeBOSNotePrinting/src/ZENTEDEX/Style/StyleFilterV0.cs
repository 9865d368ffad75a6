/*
 * Rewrites an older styles XML element in place into the newer attribute form. For each child
 * style, every Border under Borders is passed to UpgradeBorder, and a numeric Interior pattern is
 * replaced by the pattern's name. UpgradeBorder turns the numeric lineStyle code into a penStyle
 * name and, when needed, a lineStyle name, with the line style taken from the width attribute
 * unless the code already means no line. Custom dash patterns become PenStyle objects, and any
 * that are not system styles are written out through addToPenStyles.
 */
using System;
using System.Text;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style
{
    internal class StyleFilterV0
    {
        public void Upgrade(XmlElement eleStyles)
        {
            string ns;
            XmlElement eBorders;
            XmlNodeList eBorderList;
            XmlElement eInterior;
            string strPattern;

            foreach (XmlElement e in eleStyles)
            {
                ns = e.NamespaceURI;
                eBorders = (XmlElement)e["Borders"];
                if (eBorders != null)
                {
                    eBorderList = eBorders.SelectNodes("Border");
                    foreach (XmlNode e2 in eBorderList)
                    {
                        UpgradeBorder(eleStyles, e2, ns);
                    }
                }
                eInterior = e["Interior"];
                if (eInterior != null)
                {
                    // A missing or empty pattern is left alone; otherwise Int32.Parse requires a
                    // numeric value.
                    strPattern = ((XmlElement)eInterior).Attributes["pattern"]?.Value;
                    if (!string.IsNullOrEmpty(strPattern))
                    {
                        Pattern p = Pattern.getPattern(Int32.Parse(strPattern));
                        ((XmlElement)eInterior).Attributes["pattern"].Value = p.getName();
                    }
                }
            }
        }

        private void UpgradeBorder(XmlElement eleStyles, XmlNode eleBorder, String ns)
        {
            LineStyle lineStyle = null;
            String attrLineStyle;
            // Only a lineStyle attribute starts pen handling; for example, lineStyle="3" width="2"
            // becomes penStyle set to PS_DOT's name and lineStyle set to
            // LineStyle.getLineStyle(2)'s name.
            if ((attrLineStyle = ((XmlElement)eleBorder).Attributes["lineStyle"]?.Value) != null)
            {
                PenStyle penStyle = null;
                int nLineStyle = Int32.Parse(attrLineStyle);
                // A code of -1 means a custom dash read from the LinePattern child as
                // space-separated floats; for example, "4 2" gives the dash array [4, 2].
                if (nLineStyle == -1)
                {
                    String strPattern;
                    if ((strPattern = ((XmlElement)eleBorder)["LinePattern"].Value) != null)
                    {
                        string[] sPattern = strPattern.Split(' ');
                        float[] fPattern = new float[sPattern.Length];
                        for (int j = 0; j < sPattern.Length; j++)
                            fPattern[j] = Single.Parse(sPattern[j]);
                        penStyle = PenStyle.createPenStyle(null, fPattern, false);
                        if (!penStyle.isSystem())
                            addToPenStyles(eleStyles, penStyle, ns);
                    }
                }
                else
                {
                    // Codes 1 to 5 select pen styles; 0 and every other value set NULL_LINE, which
                    // skips the width lookup below.
                    switch (nLineStyle)
                    {
                        case 0:
                            lineStyle = LineStyle.NULL_LINE;
                            break;
                        case 1:
                            penStyle = PenStyle.PS_SOLID;
                            break;
                        case 2:
                            penStyle = PenStyle.PS_CONTINUOUS;
                            break;
                        case 3:
                            penStyle = PenStyle.PS_DOT;
                            break;
                        case 4:
                            penStyle = PenStyle.PS_DASHDOTDOT;
                            break;
                        case 5:
                            penStyle = PenStyle.PS_DASHDOT;
                            break;
                        default:
                            lineStyle = LineStyle.NULL_LINE;
                            break;
                    }
                }
                ((XmlElement)eleBorder).Attributes.RemoveNamedItem("lineStyle");
                // The old numeric attribute is removed first, and penStyle is written only when a
                // pen style was determined.
                if (penStyle != null)
                    ((XmlElement)eleBorder).SetAttribute("penStyle", penStyle.getName());
            }
            // The width path also runs for borders that had no lineStyle attribute at all, and it
            // consumes the width attribute.
            if (lineStyle == null)
            {
                if ((attrLineStyle = ((XmlElement)eleBorder).Attributes["width"]?.Value) != null)
                {
                    int width = Int32.Parse(attrLineStyle);
                    lineStyle = LineStyle.getLineStyle(width);
                    ((XmlElement)eleBorder).Attributes.RemoveNamedItem("width");
                }
            }
            if (lineStyle != null)
                ((XmlElement)eleBorder).SetAttribute("lineStyle", lineStyle.getName());
        }

        /// <summary>
        /// Looks for a PenStyles child, appending one if none is found, then builds a PenStyle node
        /// named after ps; its Dash text is each dash value followed by a space, so [4, 2] gives "4
        /// 2 ".
        /// </summary>
        private void addToPenStyles(XmlElement eleStyles, PenStyle ps, String ns)
        {
            XmlNode penStyles = eleStyles.SelectSingleNode("PenStyles");
            if (penStyles == null)
            {
                penStyles = eleStyles.OwnerDocument.CreateTextNode("PenStyles");
                eleStyles.AppendChild(penStyles);
            }
            XmlNode eleNewPenStyle = null;
            if (eleNewPenStyle == null)
            {
                eleNewPenStyle = eleStyles.OwnerDocument.CreateNode("", "PenStyle", ns);
                XmlAttribute name = eleStyles.OwnerDocument.CreateAttribute("name");
                name.Value = ps.getName();
                eleNewPenStyle.Attributes.Append(name);
                float[] dash = ps.getDash();
                StringBuilder b = new StringBuilder();
                for (int i = 0; i < dash.Length; i++)
                {
                    b.Append(dash[i]);
                    b.Append(' ');
                }
                eleNewPenStyle.Attributes["Dash"].Value = b.ToString();
                penStyles.AppendChild(eleNewPenStyle);
            }
        }
    }
}
