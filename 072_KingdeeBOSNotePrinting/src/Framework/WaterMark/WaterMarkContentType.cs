using System;

namespace Kingdee.BOS.NotePrinting.Framework.WaterMark
{
    /// <summary>
    /// What a watermark shows: nothing, fixed text, a picture, a bound field's value or dynamic text.
    /// </summary>
    public enum WaterMarkContentType
    {
        None,
        Text,
        Picture,
        Binding,
        Dynamic
    }
}
