using System;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Form2.UI
{
    /// <summary>
    /// Supplies the pages of a note preview.
    /// </summary>
    public interface INotePageProvider
    {
    }
}
