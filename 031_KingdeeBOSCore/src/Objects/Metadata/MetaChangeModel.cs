using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.Metadata
{
    /// <summary>
    /// 模型变更记录实体
    /// </summary>
    [Serializable]
    public class MetaChangeModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MetaChangeModel()
        {
            // The list is created here so callers can add changes without a null check. It is
            // still replaceable through the setter.
            ChangeList = new List<ElementChangeModel>();
        }

        /// <summary>
        /// 模型ID
        /// </summary>
        public string UniqueKey { get; set; }

        /// <summary>
        /// 模型名称
        /// </summary>
        public LocaleValue MetaName { get; set; }

        /// <summary>
        /// 记录的变更集
        /// </summary>
        public List<ElementChangeModel> ChangeList { get; set; }
    }
}
