using System;

namespace Kingdee.BOS.LogPlatform
{
    /// <summary>
    /// 排版日志
    /// </summary>
    [Serializable]
    public class LayoutLogObject
    {
        /// <summary>
        /// 修改人ID
        /// </summary>
        public long ModifierId { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? ModificationTime { get; set; }

        /// <summary>
        /// 表单ID
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 操作对象主键
        /// </summary>
        public string OperationObjectKey { get; set; }

        /// <summary>
        /// 操作类型 新增、编辑、删除等
        /// </summary>
        public string OperationType { get; set; }

        /// <summary>
        /// 客户端类型 pc 手机pc 渠道等等
        /// </summary>
        public string ClientType { get; set; }

        /// <summary>
        /// 是否已读
        /// </summary>
        public bool IsRead { get; set; }

        /// <summary>
        /// 布局信息
        /// </summary>
        public string LayoutInfo { get; set; }

        /// <summary>
        /// 布局id
        /// </summary>
        public string LayoutId { get; set; }
    }
}
