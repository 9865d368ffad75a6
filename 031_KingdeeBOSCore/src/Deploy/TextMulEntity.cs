using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 多语KEY实体
    /// </summary>
    [Serializable]
    public class TextMulEntity
    {
        /// <summary>
        /// 多语KEY
        /// </summary>
        public string MulNumber { get; set; }
        /// <summary>
        /// 原缺省文本
        /// </summary>
        public string MulText { get; set; }
        /// <summary>
        /// 替换后的缺省文本
        /// </summary>
        public string MulReplaceText { get; set; }
        /// <summary>
        /// 是否新创建多语资源标识
        /// </summary>
        public bool IsNewId { get; set; }
        /// <summary>
        /// 是否替换成功
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 所属子系统类型
        /// </summary>
        public SubSystemType MulSubsystemType { get; set; }

        public string SlnCode { get; set; }
    }
}
