using System;

namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 账簿信息
    /// </summary>
    public class AcctPolicyInfo
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        public Int64 ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
