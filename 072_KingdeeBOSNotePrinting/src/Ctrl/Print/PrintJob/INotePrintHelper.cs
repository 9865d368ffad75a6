using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// Helper of note printing.
    /// </summary>
    public interface INotePrintHelper
    {
    }
}
