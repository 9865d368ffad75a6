using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Control
{
    /// <summary>
    /// Renders control text.
    /// </summary>
    public interface ICtrlTextRender
    {
    }
}
