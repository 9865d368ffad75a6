using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// 期间结帐/反结账对象。以日期结账。
    /// </summary>
    [Serializable]
    public class CloseOperObject
    {
        /// <summary>
        /// 业务系统编码
        /// </summary>
        public String SubSystemId { get; set; }
        /// <summary>
        /// 会计主体ID
        /// </summary>
        public long OrgId { get; set; }
        /// <summary>
        /// 截至日期
        /// </summary>
        public DateTime EndDate { get; set; }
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
