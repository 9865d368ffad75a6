/*
 * Toolbox entry for the watermark element: it stores its key and hands out the shared
 * WaterMarkControlItemFactory, through which readers and writers reach the watermark XML trans.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    class WaterMarkControlItem : IToolboxItem
    {
        private string elementKey;
        #region IToolboxItem 成员

        public void setKey(string key)
        {
            this.elementKey = key;
        }

        public string getKey()
        {
            return this.elementKey;
        }

        public IAnObjectFactory getAnObjectFactory()
        {
            return WaterMarkControlItemFactory.Instance();
        }

        #endregion
    }
}
