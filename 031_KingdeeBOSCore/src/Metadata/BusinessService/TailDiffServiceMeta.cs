/*
 * Stores a single flag, IsTFEnabled, for a tail-difference business service, and it starts as
 * false. The parameterless constructor chains to the base constructor with a null
 * FormBusinessService.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [Serializable]
    public class TailDiffServiceMeta : FormBusinessService
    {
        public TailDiffServiceMeta() : this(null) { }
        public TailDiffServiceMeta(FormBusinessService baseService) : base(baseService) { }

        /// <summary>
        /// 是否启用尾数策略
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public bool IsTFEnabled { get; set; }
    }
}
