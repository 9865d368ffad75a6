/*
 * Settable holder for header and row objects plus the form and entry ids of a current and a source
 * form.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.Business.Args
{
    public class CheckTrackRuleArgs
    {
        public DynamicObject HeaderData { get; set; }
        public DynamicObject RowData { get; set; }
        public string CurrentFormId { get; set; }
        public long CurrentEntryId { get; set; }
        public string SrcFormId { get; set; }
        public long SrcEntryId { get; set; }
    }
}
