using System;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 创建业务和内部单据关系信息类
    /// </summary>
    public class IOSBizInnerBillInfo
    {
        /// <summary>
        /// 业务单据标识
        /// </summary>
        public string BizFormId { get; set; }

        /// <summary>
        /// 业务单据内码
        /// </summary>
        public long BizBillId { get; set; }

        /// <summary>
        /// 业务单据编号
        /// </summary>
        public string BizBillNo { get; set; }

        /// <summary>
        /// 业务单据日期
        /// </summary>
        public DateTime BizBillDate { get; set; }

        /// <summary>
        /// 内部单据标识
        /// </summary>
        public string InnerFormId { get; set; }

        /// <summary>
        /// 内部单据内码
        /// </summary>
        public long InnerBillId { get; set; }

        /// <summary>
        /// 内部单据编号
        /// </summary>
        public string InnerBillNo { get; set; }

        /// <summary>
        /// 内部单据日期
        /// </summary>
        public DateTime InnerBillDate { get; set; }
    }
}
