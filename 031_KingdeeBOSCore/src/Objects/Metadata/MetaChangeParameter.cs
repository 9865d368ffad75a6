using System;

namespace Kingdee.BOS.Core.Objects.Metadata
{
    /// <summary>
    /// 变更记录器参数
    /// </summary>
    [Serializable]
    public class MetaChangeParameter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MetaChangeParameter(string baseObjId)
        {
            // Defaults to a MetaChange recorder. IsAutoSaveReport and IsBaseObjectModel default to
            // false.
            this.ChangeType = MetaChangeType.MetaChange;
            BaseObjectId = baseObjId;
        }

        /// <summary>
        /// 变更记录器类型
        /// </summary>
        public MetaChangeType ChangeType { get; set; }

        /// <summary>
        /// 基线模型
        /// </summary>
        public string BaseObjectId { get; set; }

        /// <summary>
        /// 是否自动保存报表
        /// </summary>
        public bool IsAutoSaveReport { get; set; }

        /// <summary>
        /// 是否基线模型的修改
        /// </summary>
        public bool IsBaseObjectModel { get; set; }
    }
}
