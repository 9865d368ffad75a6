/*
 * Toolbox entry for a text object, with the key "text", no icon and a localized tooltip loaded
 * from ResManager. Its private factory returns a new TextObject on each create call and passes
 * itself to TextXmlTrans, so the XML translator is built around the same factory that makes the
 * text objects.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans;
using System.Drawing;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    public class ToolboxTextObject : AbstractToolboxItem
    {

        protected override String getDefaultKey()
        {
            return "text";
        }

        protected override System.Drawing.Icon getButtonIcon()
        {
            return null;
        }

        protected override String getButtonTooltips()
        {
            return ResManager.LoadKDString("文本", "002024030006469", SubSystemType.NOTEPRINTING);
        }

        protected override IAnObjectFactory createAnObjectFactory()
        {
            return new TextObjectFactory();
        }

        private class TextObjectFactory : IAnObjectFactory
        {
            public IReportObject create()
            {
                TextObject co = new TextObject();
                return co;
            }

            public IObjectXmlTrans getXmlTrans()
            {
                return new TextXmlTrans(this);
            }
        }
    }
}
