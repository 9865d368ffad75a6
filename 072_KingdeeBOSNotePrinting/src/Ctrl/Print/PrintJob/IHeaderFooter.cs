using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// Header and footer of a print job.
    /// </summary>
    public interface IHeaderFooter
    {
    }
}
