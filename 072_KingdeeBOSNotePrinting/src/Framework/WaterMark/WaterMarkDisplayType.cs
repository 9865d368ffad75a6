using System;

namespace Kingdee.BOS.NotePrinting.Framework.WaterMark
{
    /// <summary>
    /// How a watermark is laid out on the page: not set, the default placement, stretched over the
    /// page, or spliced (tiled) across it.
    /// </summary>
    public enum WaterMarkDisplayType
    {
        None,
        Default,
        Stretch,
        Splic
    }
}
