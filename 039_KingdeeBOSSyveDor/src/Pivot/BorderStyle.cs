/*
 * Four border styles; None is zero, so it is the default value.
 */
using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    public enum BorderStyle
    {
        None,
        Normal,
        Bold,
        Double
    }
}
