using System;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// 关联开发票
    /// </summary>
    public class GTOpenInfo
    {
        /// <summary>
        /// 发票Id
        /// </summary>
        public Int64 FIVId { get; set; }

        /// <summary>
        /// 发票单据类型
        /// </summary>
        public String FFormId { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public String FIvCode { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public String FIvNumber { get; set; }

        /// <summary>
        /// 校验码
        /// </summary>
        public String FCheckCode { get; set; }

        /// <summary>
        /// 业务流水号初始化数据为税控盘ID
        /// </summary>
        public String FSerialNumber { get; set; }
    }
}
