/*
 * Describes a business service that carries field values from a source bill to a target bill.
 * TargetBillId names the target, and each FieldMatchParam in FieldMatchLst pairs a source field
 * with a target field, with an optional lookup form id and default value. Both types only hold
 * data.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 带来字段值
    /// </summary>
    [Serializable]
    public class TakeSourceToTargetBusinessServiceMeta : FormBusinessService
    {
        /// <summary>
        /// Neither constructor sets FieldMatchLst, so it stays null until a caller assigns it.
        /// </summary>
        public TakeSourceToTargetBusinessServiceMeta() : this(null)
        {

        }

        public TakeSourceToTargetBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {

        }

        /// <summary>
        /// 匹配关系
        /// </summary>
        [CollectionProperty(typeof(FieldMatchParam))]
        public List<FieldMatchParam> FieldMatchLst { get; set; }

        /// <summary>
        /// 目标单标识
        /// </summary>
        [SimpleProperty]
        public string TargetBillId { get; set; }
    }

    /// <summary>
    /// 字段匹配参数
    /// </summary>
    [Serializable]
    public class FieldMatchParam
    {
        /// <summary>
        /// 来源单标识
        /// </summary>
        [SimpleProperty]
        public string SourceField { get; set; }

        /// <summary>
        /// 目标单标识
        /// </summary>
        [SimpleProperty(true)]
        public string TargetField { get; set; }

        /// <summary>
        /// 来源单基础资料Id
        /// </summary>
        [SimpleProperty]
        public string SourceLookUpFormId { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        [SimpleProperty]
        public string DefaultValue { get; set; }

    }
}
