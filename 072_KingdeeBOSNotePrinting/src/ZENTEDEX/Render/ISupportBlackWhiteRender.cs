using System;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Render
{
    /// <summary>
    /// A render that can draw in black and white only.
    /// </summary>
    public interface ISupportBlackWhiteRender
    {
        void setBlackWhite(Boolean isBlackWhite);

        Boolean isBlackWhite();
    }
}
