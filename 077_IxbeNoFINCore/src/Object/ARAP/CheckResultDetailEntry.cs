using System;

namespace IxbeNo.FIN.Core.Object.ARAP
{
    /// <summary>
    /// 核销校验结果明细表
    /// </summary>
    [Serializable]
    public class CheckResultDetailEntry
    {
        /// <summary>
        /// 单据类型
        /// </summary>
        public string BillType { set; get; }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { set; get; }
        /// <summary>
        /// 单据主键
        /// </summary>
        public string BillId { set; get; }
        /// <summary>
        /// 单据表单标识
        /// </summary>
        public string BillFormId { set; get; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { set; get; }

    }
}
