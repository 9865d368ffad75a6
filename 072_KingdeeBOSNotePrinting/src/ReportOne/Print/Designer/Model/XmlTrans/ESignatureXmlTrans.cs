/*
 * Converts an electronic-signature report object to and from an "ESignature" XML element. Loading
 * takes a blank object from the factory and applies the settings shared by all report objects
 * through loadObjectCommon. It then parses each signature attribute that is present; any attribute
 * that is absent leaves the factory's value in place. Saving writes the shared settings through
 * saveObjectCommon, then writes each signature property as an attribute. Some attributes are
 * written only when their value passes a threshold, and the rest are written on every save. The
 * two isMatch overloads pair this converter with the element name when reading and with the object
 * type when writing.
 */
using System;
using System.Linq;
using System.Xml;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans
{
    /// <summary>
    /// Reads and writes a single signature element. It holds no state of its own apart from the
    /// factory passed to the base class.
    /// </summary>
    public class ESignatureXmlTrans : AbstractR1PrintXmlTrans
    {
        public ESignatureXmlTrans(IAnObjectFactory factory)
            : base(factory)
        {
        }

        protected override bool isMatch(XmlElement node)
        {
            // The match ignores case, so an element named "esignature" or "ESIGNATURE" is also
            // accepted.
            return string.Compare("ESignature", node.Name, true) == 0;

        }

        protected override IReportObject fromXml(XmlElement node)
        {
            // The factory must return an ESignatureObject, or this cast throws
            // InvalidCastException.
            ESignatureObject rtn = (ESignatureObject)getFactory().create();
            base.loadObjectCommon(node, rtn);
            // Numeric attributes are read with int.Parse, so a non-numeric value throws
            // FormatException and aborts the whole load.
            if (node.Attributes["Orientation"] != null)
            {
                rtn.Orientation = int.Parse(node.Attributes["Orientation"].Value);
            }
            if (node.Attributes["PreviewAmount"] != null)
            {
                rtn.PreviewAmount = int.Parse(node.Attributes["PreviewAmount"].Value);
            }
            //如果包含ImageSizeMode设置就设置，否则要兼容以前产生的模板
            if (node.Attributes["ImageSizeMode"] != null)
            {
                // The stored integer is cast straight to the enum without a range check, so any
                // integer is accepted here.
                rtn.ImageSizeMode = (ESignatureImageSizeMode)Int32.Parse(node.Attributes["ImageSizeMode"].Value);
            }
            if (node.Attributes["TextWidth"] != null)
            {
                rtn.TextWidth = Int32.Parse(node.Attributes["TextWidth"].Value);
            }
            if (node.Attributes["TextHeight"] != null)
            {
                rtn.TextHeight = Int32.Parse(node.Attributes["TextHeight"].Value);
            }
            if (node.Attributes["ImageWidth"] != null)
            {
                rtn.ImageWidth = Int32.Parse(node.Attributes["ImageWidth"].Value);
            }
            if (node.Attributes["ImageHeight"] != null)
            {
                rtn.ImageHeight = Int32.Parse(node.Attributes["ImageHeight"].Value);
            }
            if (node.Attributes["IsAutoBreak"] != null)
            {
                // bool.Parse ignores case, so it accepts both the "True"/"False" text written by
                // the save side and a lower-case "true".
                rtn.IsAutoBreak = bool.Parse(node.Attributes["IsAutoBreak"].Value);
            }
            if (node.Attributes["IsOverflowHidden"] != null)
            {
                rtn.IsOverflowHidden = bool.Parse(node.Attributes["IsOverflowHidden"].Value);
            }

            if (node.Attributes["IsTextVisible"] != null)
            {
                rtn.IsTextVisible = bool.Parse(node.Attributes["IsTextVisible"].Value);
            }

            if (node.Attributes["ImageHorizontal"] != null)
            {
                // Alignments are stored as text and turned back into alignment objects by the
                // alignment types' own getAlignment lookups.
                rtn.ImageHorizontalAlignment = HorizontalAlignment.getAlignment(node.Attributes["ImageHorizontal"].Value);
            }
            if (node.Attributes["ImageVertical"] != null)
            {
                rtn.ImageVerticalAlignment = VerticalAlignment.getAlignment(node.Attributes["ImageVertical"].Value);
            }

            return rtn;
        }
        protected override bool isMatch(IReportObject ro)
        {
            return ro is ESignatureObject;
        }

        protected override XmlElement toXml(IReportObject ro, XmlElement xml)
        {
            // The cast expects toXml to be reached only for objects that the object-type isMatch
            // accepted.
            ESignatureObject ess = (ESignatureObject)ro;
            XmlElement rtn = xml.OwnerDocument.CreateElement("ESignature");
            base.saveObjectCommon(ro, rtn);

            // An Orientation of 0 writes no attribute. Any other value is written as "2" when it
            // equals 2 and as "1" otherwise; for example, 3 is saved as "1".
            if (ess.Orientation != 0)
            {
                XmlAttribute orientation = xml.OwnerDocument.CreateAttribute("Orientation");
                orientation.Value = ess.Orientation.ToString() == "2" ? "2" : "1";
                rtn.Attributes.Append(orientation);
            }

            // A PreviewAmount of 0 is still written, but -1 or any lower value is left out, and a
            // later load then keeps the factory value.
            if (ess.PreviewAmount > -1)
            {
                XmlAttribute previewAmount = xml.OwnerDocument.CreateAttribute("PreviewAmount");
                previewAmount.Value = ess.PreviewAmount.ToString();
                rtn.Attributes.Append(previewAmount);
            }

            // ess has already been dereferenced above, so this block runs on every save and
            // ImageSizeMode is always written as its integer value.
            if (ess != null)
            {
                XmlAttribute imageSizeMode = xml.OwnerDocument.CreateAttribute("ImageSizeMode");
                imageSizeMode.Value = ((Int32)ess.ImageSizeMode).ToString();
                rtn.Attributes.Append(imageSizeMode);
            }

            // All four size attributes are written when they are zero or positive and are left out
            // when they are negative.
            if (ess.TextWidth >= 0)
            {
                XmlAttribute textWidth = xml.OwnerDocument.CreateAttribute("TextWidth");
                textWidth.Value = ess.TextWidth.ToString();
                rtn.Attributes.Append(textWidth);
            }
            if (ess.TextHeight >= 0)
            {
                XmlAttribute textHeight = xml.OwnerDocument.CreateAttribute("TextHeight");
                textHeight.Value = ess.TextHeight.ToString();
                rtn.Attributes.Append(textHeight);
            }
            if (ess.ImageWidth >= 0)
            {
                XmlAttribute imageWidth = xml.OwnerDocument.CreateAttribute("ImageWidth");
                imageWidth.Value = ess.ImageWidth.ToString();
                rtn.Attributes.Append(imageWidth);
            }
            if (ess.ImageHeight >= 0)
            {
                XmlAttribute imageHeight = xml.OwnerDocument.CreateAttribute("ImageHeight");
                imageHeight.Value = ess.ImageHeight.ToString();
                rtn.Attributes.Append(imageHeight);
            }
            if (ess != null)
            {
                XmlAttribute isTextAutoBreak = xml.OwnerDocument.CreateAttribute("IsAutoBreak");
                // bool.ToString gives "True" or "False", which bool.Parse on the load side reads
                // back.
                isTextAutoBreak.Value = ess.IsAutoBreak.ToString();
                rtn.Attributes.Append(isTextAutoBreak);
            }
            if (ess != null)
            {
                XmlAttribute isOverflowHidden = xml.OwnerDocument.CreateAttribute("IsOverflowHidden");
                isOverflowHidden.Value = ess.IsOverflowHidden.ToString();
                rtn.Attributes.Append(isOverflowHidden);
            }

            if (ess != null)
            {
                XmlAttribute isTextVisible = xml.OwnerDocument.CreateAttribute("IsTextVisible");
                isTextVisible.Value = ess.IsTextVisible.ToString();
                rtn.Attributes.Append(isTextVisible);
            }
            // The alignment attributes are left out when the alignment is null, so the object
            // keeps its factory alignment on the next load.
            if (ess != null && ess.ImageVerticalAlignment != null)
            {
                XmlAttribute imageVertical = xml.OwnerDocument.CreateAttribute("ImageVertical");
                imageVertical.Value = ess.ImageVerticalAlignment.ToString();
                rtn.Attributes.Append(imageVertical);
            }
            if (ess != null && ess.ImageHorizontalAlignment != null)
            {
                XmlAttribute imageHorizontal = xml.OwnerDocument.CreateAttribute("ImageHorizontal");
                imageHorizontal.Value = ess.ImageHorizontalAlignment.ToString();
                rtn.Attributes.Append(imageHorizontal);
            }

            // The element is returned without being attached, so placing it in the document is the
            // caller's job.
            return rtn;
        }
    }
}
