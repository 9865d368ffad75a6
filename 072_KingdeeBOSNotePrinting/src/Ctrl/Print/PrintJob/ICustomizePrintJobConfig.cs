using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.PrintJob
{
    /// <summary>
    /// Customised print job settings.
    /// </summary>
    public interface ICustomizePrintJobConfig
    {
    }
}
