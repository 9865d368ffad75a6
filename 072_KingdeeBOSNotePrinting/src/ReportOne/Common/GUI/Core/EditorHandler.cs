using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
    /// <summary>
    /// Listens to the in-place editor the page container opened on an element and keeps the editor
    /// control the container added for it.
    /// </summary>
    public class EditorHandler : EditorListener
    {
        private readonly PageContainer _container;
        private Control _addedCtrl;

        public EditorHandler(PageContainer container)
        {
            this._container = container;
        }

        public void setAddedCtrl(Control ctrl)
        {
            this._addedCtrl = ctrl;
        }
    }
}
