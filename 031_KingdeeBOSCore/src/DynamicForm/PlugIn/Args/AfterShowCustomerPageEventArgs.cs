/*
 * Carries one public senderId field, which is null until a caller assigns it.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class AfterShowCustomerPageEventArgs : EventArgs
    {
        public string senderId = null;

        public AfterShowCustomerPageEventArgs()
        {
        }
    }
}
