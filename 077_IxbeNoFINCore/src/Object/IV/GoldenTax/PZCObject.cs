/*
 * WebSocket request shapes for receiving, checking and confirming invoices, built by inheritance.
 * Every message carries messageId and request_path. The receive base adds the taxpayer number,
 * passwords, token and city, and the check and confirm types build on that.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    #region 票之云_公共部分
    public class GTWebSocketPara
    {
        public string messageId { get; set; }

        public string request_path { get; set; }
        
    }

    public class GTReceiveInvoiceBase: GTWebSocketPara
    {
        /// <summary>
        /// 纳税人税号
        /// </summary>
        public string nsrsbh { get; set; }

        /// <summary>
        /// CA密码
        /// </summary>
        public string caPass { get; set; }

        /// <summary>
        /// 普通密码
        /// </summary>
        public string ptPass { get; set; }

        /// <summary>
        /// 票之云接口凭证
        /// </summary>
        public string access_token { get; set; }

        /// <summary>
        /// 地市
        /// </summary>
        public string city { get; set; }
    }
    #endregion

    #region 查验发票部分

    /// <summary>
    /// authenticateFlag is an int, so an unset value serializes as 0.
    /// </summary>
    public class GTCheckInvoicePara : GTReceiveInvoiceBase
    {
        /// <summary>
        /// 是否使用认证专用勾选接口：0-否 1-是
        /// </summary>
        public int authenticateFlag { get; set; }

        public List<GTCheckInvoiceParaInvoice> invoices { get; set; }
    }

    #endregion

    #region 勾选发票部分

    /// <summary>
    /// Adds no members; it sends exactly the inherited fields.
    /// </summary>
    public class GTConfirmInvoicePara: GTReceiveInvoiceBase
    {
    }
    #endregion
}
