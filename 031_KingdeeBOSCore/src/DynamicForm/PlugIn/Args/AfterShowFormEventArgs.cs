/*
 * Carries one public formId field, which is null until a caller assigns it.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class AfterShowFormEventArgs : EventArgs
    {
        public string formId = null;

        public AfterShowFormEventArgs()
        {
        }
    }
}
