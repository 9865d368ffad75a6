using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// 期间结帐/反结账对象
    /// </summary>
    [Serializable]
    public class CloseAcctOperObject
    {
        /// <summary>
        /// 业务系统编码
        /// </summary>
        public String SubSystemId { get; set; }
        /// <summary>
        /// 会计政策方案ID
        /// </summary>
        public int AcctPolicyId { get; set; }
        /// <summary>
        /// 核算体系ID
        /// </summary>
        public int AcctSystemId { get; set; }
        /// <summary>
        /// 会计主体ID
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// 账簿Id
        /// </summary>
        public long BookId { get; set; }
        /// <summary>
        /// 当前年
        /// </summary>
        public int CurrentYear { get; set; }
        /// <summary>
        /// 当前会计期间
        /// </summary>
        public int CurrentPeriod { get; set; }
        /// <summary>
        /// 开始操作时间
        /// </summary>
        public DateTime OperateBeginTime { get; set; }
        /// <summary>
        /// 结束操作时间
        /// </summary>
        public DateTime OperateEndTime { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public Char CloseType { get; set; }
    }
}
