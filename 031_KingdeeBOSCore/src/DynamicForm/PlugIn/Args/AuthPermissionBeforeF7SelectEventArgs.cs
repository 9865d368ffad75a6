/*
 * Carries the form, field and row of a selection about to open. Permission checking and
 * organization isolation both start on, and a handler can turn either off or set Cancel.
 */
using Kingdee.BOS.Core.CommonFilter;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class AuthPermissionBeforeF7SelectEventArgs : EventArgs
    {
        public Boolean IsIsolationOrg { get; set; }

        public Boolean IsAuthPermission { get; set; }

        public AuthPermissionBeforeF7SelectEventArgs(string formId, string fieldKey, int row = 0)
        {
            IsAuthPermission = true;
            IsIsolationOrg = true;
            this.FormId = formId;
            this.FieldKey = fieldKey;
            this.Row = row;
        }

        public int Row { get; set; }

        public string FormId { get; set; }

        public bool Cancel  { get; set; }

        public string FieldKey { get; private set; }
    }
}
