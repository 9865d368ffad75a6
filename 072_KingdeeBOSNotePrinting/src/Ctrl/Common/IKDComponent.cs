using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.Common
{
    /// <summary>
    /// A component of the print controls.
    /// </summary>
    public interface IKDComponent
    {
    }
}
