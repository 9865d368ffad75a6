/*
 * Toolbox entry that adds a currency object to a report. It reports the key "currency", has no
 * icon and loads its localized tooltip from ResManager. Its factory creates a bare CurrencyObject
 * and hands itself to CurrencyXmlTrans, so the XML translator is given the same factory that makes
 * the objects.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Currency;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans;
using System.Drawing;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    public class ToolboxCurrencyObject : AbstractToolboxItem
    {
        protected override String getDefaultKey()
        {
            return "currency";
        }

        protected override System.Drawing.Icon getButtonIcon()
        {
            return null;
        }

        protected override String getButtonTooltips()
        {
            return ResManager.LoadKDString("金额", "002024030006736", SubSystemType.NOTEPRINTING);
        }

        protected override IAnObjectFactory createAnObjectFactory()
        {
            return new FinanceObjectFactory();
        }

        private class FinanceObjectFactory : IAnObjectFactory
        {
            /// <summary>
            /// Returns a new CurrencyObject on each call, with no further setup.
            /// </summary>
            public IReportObject create()
            {
                CurrencyObject co = new CurrencyObject();
                return co;
            }

            public IObjectXmlTrans getXmlTrans()
            {
                return new CurrencyXmlTrans(this);
            }
        }
    }
}
