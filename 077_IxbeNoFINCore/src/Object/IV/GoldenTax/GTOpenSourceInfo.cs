using System;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// 源单关联开发票
    /// </summary>
    public class GTOpenSourceInfo
    {
        /// <summary>
        /// 源单据Id
        /// </summary>
        public Int64 FId { get; set; }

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
        /// 用于存开票客户端，开票结果中返回的lst_infotablenumber字段
        /// </summary>
        public String FINFOTABLENUMBER { get; set; }

        /// <summary>
        /// 红字发票
        /// </summary>
        public String FISREDCHECKED { get; set; }

        /// <summary>
        /// 机打代码
        /// </summary>
        public String FCHECKCODE { get; set; }

        /// <summary>
        /// 纸质发票流水号
        /// </summary>
        public String FSERIAlNUMBER { get; set; }

        /// <summary>
        /// 源单据
        /// </summary>
        public String FBILLNO { get; set; }

        /// <summary>
        /// 发票币别
        /// </summary>
        public String FCURRENCYID { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal FSUMAMOUNT { get; set; }

        /// <summary>
        /// 税额
        /// </summary>
        public decimal FSUMTAXAMOUNT { get; set; }

        /// <summary>
        /// 价税合计
        /// </summary>
        public decimal FSUMALLAMOUNT { get; set; }
    }
}
