using System;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    /// <summary>
    /// Sets a variable of an expression context.
    /// </summary>
    public delegate bool TrySetValueHandler(string key, object newValue);
}
