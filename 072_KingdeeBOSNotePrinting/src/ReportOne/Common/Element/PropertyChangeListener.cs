using Kingdee.BOS.NotePrinting.ReportOne.Common;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element
{
    /// <summary>
    /// Listener of element property changes (AbstractElement fires them to every listener added).
    /// </summary>
    public interface PropertyChangeListener
    {
        void PropertyChange(PropertyChangeEventArgs e);
    }
}
