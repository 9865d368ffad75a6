using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
    /// <summary>
    /// Prompt of a grid group in the designer.
    /// </summary>
    public interface IGroupPrompt
    {
    }
}
