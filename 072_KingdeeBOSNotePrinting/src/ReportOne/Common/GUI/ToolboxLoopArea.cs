/*
 * Toolbox entry for a loop area: it reports the key "LoopArea", has no icon and loads a localized
 * tooltip from ResManager. LoopAreaObjectFactory creates an unconfigured LoopArea on each call and
 * passes itself to LoopAreaXmlTrans, which gives the XML translator the same factory that makes
 * the objects.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.Util;
using System.Drawing;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    public class ToolboxLoopArea : AbstractToolboxItem
    {
        protected override String getDefaultKey()
        {
            return "LoopArea";
        }

        protected override String getButtonTooltips()
        {
            return ResManager.LoadKDString("动态列表", "002024030006739", SubSystemType.NOTEPRINTING);
        }

        protected override System.Drawing.Icon getButtonIcon()
        {
            return null;
        }

        protected override IAnObjectFactory createAnObjectFactory()
        {
            return new LoopAreaObjectFactory();
        }

        /// <summary>
        /// Declared internal rather than private, so other code in the assembly can construct this
        /// factory directly.
        /// </summary>
        internal class LoopAreaObjectFactory : IAnObjectFactory
        {
            public IReportObject create()
            {
                return new LoopArea();
            }

            public IObjectXmlTrans getXmlTrans()
            {
                return new LoopAreaXmlTrans(this);
            }
        }
    }
}
