using System.Collections.Generic;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 根据序列号明细预生成序列号参数
    /// </summary>
    public class PreGenSeriaslInfo
    {
        /// <summary>
        /// 物料内码
        /// </summary>
        public long MaterialMasterId { get; set; }
        /// <summary>
        /// 序列号明细
        /// </summary>
        public List<string> SerialNumbers { get; set; }
        /// <summary>
        /// 使用组织Id列表
        /// </summary>
        public List<long> UseOrgIds { get; set; }
    }
}
