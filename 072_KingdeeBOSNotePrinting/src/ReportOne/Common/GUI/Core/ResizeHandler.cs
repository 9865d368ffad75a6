using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
    /// <summary>
    /// Listens to the current page of the page container: when a page property changes (its size,
    /// margins...), the container is resized to the page again.
    /// </summary>
    public class ResizeHandler : PropertyChangeListener
    {
        private readonly PageContainer _container;

        public ResizeHandler(PageContainer container)
        {
            this._container = container;
        }

        public void PropertyChange(PropertyChangeEventArgs e)
        {
            this._container.resize();
        }
    }
}
