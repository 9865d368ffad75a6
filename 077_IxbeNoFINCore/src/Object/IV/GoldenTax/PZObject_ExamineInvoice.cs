using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Web.Script.Serialization;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    #region 查验发票部分_请求数据
    /// <summary>
    /// OptOut means every public property is sent, so internal-only data must carry JsonIgnore as
    /// the fields below do.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class GTExamineInvoicePara
    {
        /// <summary>
        /// Defaults isCreateUrl to "1". Newtonsoft calls this constructor first, so a reply without
        /// the field keeps "1".
        /// </summary>
        public GTExamineInvoicePara()
        {
            this.isCreateUrl = "1";
        }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string invoiceCode { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string invoiceNo { get; set; }

        /// <summary>
        /// 开票日期 yyyyMMdd
        /// </summary>
        public string invoiceDate { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public string invoiceMoney { get; set; }

        /// <summary>
        /// 价税合计，对于增值税电子普通发票为必填项
        /// </summary>
        public string totalAmount { get; set; }

        /// <summary>
        /// 校验码 一般填写后6位（数电发票没有校验码）
        /// </summary>
        public string checkCode { get; set; }

        /// <summary>
        /// 是否生成云票生成链接，默认是：1（暂时固定1）
        /// </summary>
        public string isCreateUrl { get; set; }

        /// <summary>
        /// Json序列化中忽略不涉及到的属性
        /// </summary>
        [JsonIgnore]
        [ScriptIgnore]
        [NonSerialized]//json格式无关
        public string alleTra_ReceivedInvoiceFid;
        /// <summary>
        /// These alleTra_ fields carry local bill identity alongside the request and never reach
        /// the service.
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]//if用ScriptIgnore，The ignore scope is an object's property，与json格式无关
        [JsonIgnore]//if用json，The ignore scope is nested properties
        public string alleTra_ReceivedInvoiceBillNo;
        [JsonIgnore]
        [ScriptIgnore]
        [NonSerialized]//json格式无关
        public bool alleTra_IsNewSPD;
        /// <summary>
        /// Set locally after the reply. It is not part of the payload.
        /// </summary>
        [ScriptIgnore]
        [NonSerialized]//if用ScriptIgnore，The ignore scope is an object's property，与json格式无关
        [JsonIgnore]//if用json，The ignore scope is nested properties
        public bool alleTra_IsExamineSuccess;

    }
    #endregion
    #region 查验发票部分_返回数据
    /// <summary>
    /// There is no parameterless constructor, so instances are always built with an error code and
    /// a description. data stays null until assigned.
    /// </summary>
    [Serializable]
    public class GTExamineInvoiceResult
    {
        public GTExamineInvoiceResult(string errorCode, string description)
        {
            this.errcode = errorCode;
            this.description = description;
        }

        public string errcode { get; set; }

        public string description { get; set; }

        public GTExamineInvoiceResultData data { get; set; }

    }

    /// <summary>
    /// Every amount, rate and quantity is a string as returned, so parse it before computing.
    /// </summary>
    [Serializable]
    public class GTExamineInvoiceResultDataItem
    {
        //货物或应税劳务名称
        public string goodsName { get; set; }

        //单价
        public string unitPrice { get; set; }

        //数量
        public string num { get; set; }

        //税率
        public string taxRate { get; set; }

        //单位
        public string unit { get; set; }

        //金额
        public string detailAmount { get; set; }

        //规格型号
        public string specModel { get; set; }

        //税额
        public string taxAmount { get; set; }

        //商品编码
        public string goodsCode { get; set; }
    }
    #endregion
}
