using System;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner
{
    /// <summary>
    /// A pane of the style designer.
    /// </summary>
    public interface IStylePane
    {
    }
}
