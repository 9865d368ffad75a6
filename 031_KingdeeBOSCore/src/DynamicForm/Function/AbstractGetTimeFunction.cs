/*
 * Evaluates GetTime(@CurrentTime), matched ignoring case, to the subclass's current system time
 * formatted by ToLongTimeString under the current culture. Any other parameter list gives null.
 */
using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DynamicForm.Function
{
    public abstract class AbstractGetTimeFunction: AbstractFunction
    {
        public abstract System.DateTime GetCurrentUserTime();

        public abstract System.DateTime GetCurrentSystemTime();

        public override object Eval()
        {
            // GetTime(@CurrentTime)
            if (this.Parameters.Length == 1 && StringUtils.EqualsIgnoreCase(this.Parameters[0], "@CurrentTime"))
            {
                return GetCurrentSystemTime().ToLongTimeString();
            }
            return null;
        }
    }
}
