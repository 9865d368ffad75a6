/*
 * Passes form, field key and row to a handler before a flexible selection. The handler may set
 * Filter, MultiSelect or Cancel, which start as null, false and false.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class BeforeFlexSelectEventArgs : EventArgs
    {
        public BeforeFlexSelectEventArgs(string formId, string fieldKey, int row)
        {
            this.FormId = formId;
            this.FieldKey = fieldKey;
            this.Row = row;
        }

        public string FormId { get; set; }

        public string FieldKey { get; set; }

        public int Row { get; set; }

        public string Filter { get; set; }

        public bool Cancel { get;set; }

        public bool MultiSelect { get; set; }
    }
}
