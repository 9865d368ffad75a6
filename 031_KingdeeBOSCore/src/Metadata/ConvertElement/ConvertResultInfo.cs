/*
 * Plain holder pairing a form id with an array of DynamicObject results; both are settable and
 * unchecked.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    public class ConvertResultInfo
    {
        public string FormId { get; set; }

        public DynamicObject[] ResultObjs { get; set; }
    }
}
