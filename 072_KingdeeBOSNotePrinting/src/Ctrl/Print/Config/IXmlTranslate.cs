/*
 * Declares the XML round trip for print configuration objects. ToXmlElement writes the object as
 * an element, FromXmlElement builds an object from one, and GetName gives its name.
 */
using System.Drawing;
using System.Xml;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Control;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Config
{
    /// <summary>
    /// Translates an object to and from an XML element of the print configuration.
    /// </summary>
    public interface IXmlTranslate
    {
        /// <summary>
        /// Returns object, so callers cast the result to the type they expect.
        /// </summary>
        object FromXmlElement(XmlElement xml);
        string GetName();
        XmlElement ToXmlElement();
    }
}
