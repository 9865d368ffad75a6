/*
 * Hands a form's print templates to handlers as enum items; Items is settable, so a handler can
 * swap in a different list.
 */
using Kingdee.BOS.Core.Metadata;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class ValidNoteTemplatesEventArgs : System.EventArgs
    {
        public ValidNoteTemplatesEventArgs(List<EnumItem> items)
        {
            this.Items = items;
        }

        /// <summary>
        /// 表单的所有打印模板
        /// </summary>
        public List<EnumItem> Items { get; set; }
    }
}
