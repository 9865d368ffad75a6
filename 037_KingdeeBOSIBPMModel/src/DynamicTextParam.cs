/*
 * Data holders with no behavior: DynamicTextParam carries a bill's form metadata, its key values,
 * a text template and the variables used in it, each variable described by a DynamicTextVar.
 */
using System;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.IBPM.Model
{
    public class DynamicTextVar
    {
        public string Key { get; set; }

        public string Text { get; set; }

        public string KeyNameText { get; set; }
        public string Type { get; set; }
        public string TypeId { get; set; }
        public string TypeName { get; set; }

        public bool IsNumber { get; set; }
    }
    public class DynamicTextParam
    {
        public FormMetadata BillMetadata { get; set; }
        public object[] KeyValues { get; set; }

        public DynamicTextVar[] DynamicTextVars { get; set; }
        public string DynamicTextStr { get; set; }
    }
}
