using System;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    /// <summary>
    /// Reads a variable of an expression context.
    /// </summary>
    public delegate bool TryGetValueHandler(string key, out object value);
}
