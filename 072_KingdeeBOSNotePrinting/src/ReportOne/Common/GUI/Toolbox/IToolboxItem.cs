/*
 * A toolbox entry identified by a string key that hands out an object factory.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox
{
    public interface IToolboxItem
    {
        void setKey(string key);

        string getKey();

        IAnObjectFactory getAnObjectFactory();
    }
}
