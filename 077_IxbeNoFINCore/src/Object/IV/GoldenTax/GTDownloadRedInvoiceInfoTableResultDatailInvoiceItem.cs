/*
 * Holds one detail line of a downloaded red invoice information table. Every field is kept as a
 * string under its short name, except the tax code, which is a nested GTTAXCODE object.
 */
using Newtonsoft.Json;
using System;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// 下载红字发票信息表接口-发票明细
    /// </summary>
    public class GTDownloadRedInvoiceInfoTableResultDatailInvoiceItem
    {
        public string ggxh
        {
            get;
            set;
        }

        public string se
        {
            get;
            set;
        }

        public string sl
        {
            get;
            set;
        }

        public string spbm
        {
            get;
            set;
        }

        /// <summary>
        /// This is the only non-string member, and it stays null unless a caller or deserializer
        /// sets it.
        /// </summary>
        public GTTAXCODE taxcode
        {
            get;
            set;
        }

        public string xmdj
        {
            get;
            set;
        }

        public string xmdw
        {
            get;
            set;
        }

        public string xmje
        {
            get;
            set;
        }

        public string xmmc
        {
            get;
            set;
        }

        public string xmsl
        {
            get;
            set;
        }
    }
}
