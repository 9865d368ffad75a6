/*
 * Holds the settings of a form business service as four string properties, a target bill id and
 * three field keys, with no behavior of its own. Both constructors pass through to
 * FormBusinessService, the parameterless one with a null base service.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 根据表单数据删除服务
    /// </summary>
    [Serializable]
    public class DeleteTargetBySourceBusinessServiceMeta : FormBusinessService
    {
        public DeleteTargetBySourceBusinessServiceMeta() : this(null)
        {

        }

        public DeleteTargetBySourceBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {

        }

        [SimpleProperty]
        public string TargetBillId { get; set; }

        [SimpleProperty]
        public string PkFieldKey { get; set; }

        [SimpleProperty]
        public string EntryPkFieldKey { get; set; }

        [SimpleProperty]
        public string FormFieldKey { get; set; }
    }
}
