/*
 * An event argument with no members of its own and an empty constructor.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class AfterDoActionEventArgs : EventArgs
    {
        public AfterDoActionEventArgs()
        {
        }
    }
}
