using System;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    /// <summary>
    /// Result of an expression calculation: done, failed to compile, or failed while running.
    /// </summary>
    public enum ResultCode
    {
        Success,
        CompiledError,
        ExecuteError
    }
}
