/*
 * Defines a form business service whose only extra data is a list of per-field items. Each item
 * names a field by key and carries two flags, IsEmptyUnAudit and IsEmptyForbidden. Both
 * constructors start with an empty list. The copying constructor takes the shared service settings
 * from the given service through the base constructor but copies no field items.
 */
using System;
using System.Collections.ObjectModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 空值校验非法基础数据业务服务
    /// </summary>
    [Serializable]
    public class EmptyIllegalBDFieldBusinessServiceMeta : FormBusinessService
    {
        public EmptyIllegalBDFieldBusinessServiceMeta()
            : base()
        {
            this.FieldSets = new Collection<EmptyIllegalBDFieldItem>();
        }
        public EmptyIllegalBDFieldBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            this.FieldSets = new Collection<EmptyIllegalBDFieldItem>();
        }

        /// <summary>
        /// 字段集合
        /// </summary>
        [CollectionProperty]
        public Collection<EmptyIllegalBDFieldItem> FieldSets { get; set; }
    }

    /// <summary>
    /// Item of FieldSets; FieldName carries no SimpleProperty attribute, unlike the other three
    /// properties.
    /// </summary>
    [Serializable]
    public class EmptyIllegalBDFieldItem
    {
        public EmptyIllegalBDFieldItem()
        {
            
        }

        public EmptyIllegalBDFieldItem(string fieldKey, bool isEmptyUnAudit, bool isEmptyForbidden)
        {
            this.FieldKey = fieldKey;
            this.IsEmptyUnAudit = isEmptyUnAudit;
            this.IsEmptyForbidden = isEmptyForbidden;
        }

        /// <summary>
        /// 字段Key
        /// </summary>
        [SimpleProperty(true)]
        public string FieldKey { get; set; }

        public string FieldName { get; set; }

        /// <summary>
        /// 空控制(非审核)
        /// </summary>
        [SimpleProperty]
        public bool IsEmptyUnAudit { get; set; }

        /// <summary>
        /// 空控制(禁用)
        /// </summary>
        [SimpleProperty]
        public bool IsEmptyForbidden { get; set; }
    }
}
