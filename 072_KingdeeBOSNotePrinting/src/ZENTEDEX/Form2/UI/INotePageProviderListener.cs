using System;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Form2.UI
{
    /// <summary>
    /// Listener of an INotePageProvider.
    /// </summary>
    public interface INotePageProviderListener
    {
    }
}
