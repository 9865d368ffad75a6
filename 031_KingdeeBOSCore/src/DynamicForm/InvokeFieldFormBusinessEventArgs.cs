/*
 * Bundles a field, its form business services, a value, an item object and a row number into one
 * event argument.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using System;
using System.Collections.Generic;
namespace Kingdee.BOS.Core.DynamicForm
{
    public class InvokeFieldFormBusinessEventArgs : System.EventArgs
    {
        public Field Field { get; private set; }

        public List<FormBusinessService> FormBusinessServices { get; private set; }

        public object Value { get; private set; }

        public object ItemObj { get; private set; }

        public int Row { get; private set; }

        /// <summary>
        /// All five values are fixed here and have private setters, so handlers can read them but
        /// not replace them; the list object itself is shared with the caller.
        /// </summary>
        public InvokeFieldFormBusinessEventArgs(Field field, List<FormBusinessService> formBusinessServices, object value, object itemObj, int row)
        {
            this.Field = field;
            this.FormBusinessServices = formBusinessServices;
            this.Value = value;
            this.ItemObj = itemObj;
            this.Row = row;
        }
    }
}
