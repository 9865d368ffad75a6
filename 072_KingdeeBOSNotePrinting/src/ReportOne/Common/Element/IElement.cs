/*
 * Declares the common contract of a template element: an id with its prefix, a hide flag, the
 * template id, style and style attributes, a script and a pre-script, and pre and suffix cell
 * codes. It also carries flags for printing data only, ignoring white space in cell codes, word
 * wrap version and stretch in PDF export. Property change listeners are added and removed through
 * the element.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element
{
    /// <summary>
    /// A printable element of a template: id, hide flag, style, scripts, cell codes and the keys of its property panels.
    /// </summary>
    public interface IElement
    {
        string GetId();
        string DBTemplateId { get; set; }
        void addPropertyChangeListener(PropertyChangeListener l);
        void removePropertyChangeListener(PropertyChangeListener l);
        IPropertyPanel getExtendPropertyPanel(string key);
        string GetIdPrefix();
        StyleAttributes GetNotNullSA();
        string GetPopupMenuKey();
        string GetPreScript();
        /// <summary>
        /// Keys are resolved against the ICompositeObject passed in, and getExtendPropertyPanel
        /// takes a key and returns its IPropertyPanel.
        /// </summary>
        string[] GetPropertyPanelKeys(ICompositeObject co);
        string GetScript();
        Style GetStyle();
        StyleAttributes GetStyleAttribute();
        string GetTypePrompt();
        bool GetUseStretchInPdfExport();
        bool IsHide();
        bool IsPrintDataOnly { get; set; }
        void SetHide(bool isHide);
        void SetId(string strID);
        void SetPreScript(string str);
        void SetScript(string str);
        void SetStyleAttribute(StyleAttributes sa);
        void SetUseStretchInPdfExport(bool value);
        bool WhiteSpaceIgnoreCellCode { get; set; }
        int WrapWordVersion { get; set; }
        string getPreCellCode();
        string getSufCellCode();
        void setPreCellCode(string preCode);
        void setSufCellCode(string sufCode);
    }
}
