using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Config.UI
{
    /// <summary>
    /// A model of the print settings dialog.
    /// </summary>
    public interface IConfigModel
    {
    }
}
