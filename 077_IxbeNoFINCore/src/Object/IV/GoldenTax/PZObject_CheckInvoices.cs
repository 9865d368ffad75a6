using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    #region 查验发票部分_请求数据
    /// <summary>
    /// OptOut means every public property is posted. A null invoiceData sends no invoices.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class CheckInvoicesPara
    {
        /// <summary>
        /// 商户 id
        /// </summary>
        public string clientId { get; set; }

        /// <summary>
        /// 审验人名称
        /// </summary>
        public string checkBuyerName { get; set; }

        /// <summary>
        /// 审验人税号
        /// </summary>
        public string checkBuyerTaxNo { get; set; }

        /// <summary>
        /// 报销单ID，集团开票使用，票之云会原样返回
        /// </summary>
        public string expenseId { get; set; }

        /// <summary>
        /// 1、二要素阿拉丁关联使用，票之云会原样返回
        /// 2、token值，无需销项税号，票之云会根据token值获取税号
        /// </summary>
        public string ticketParam { get; set; }

        /// <summary>
        /// 发票明细集合
        /// </summary>
        public List<CheckInvoicesInfoPara> invoiceData { get; set; }
    }

    /// <summary>
    /// The alleTra_ fields tie each invoice back to the local received-invoice bill. They are
    /// ignored by all three serializers.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class CheckInvoicesInfoPara
    {
        /// <summary>
        /// Json序列化中忽略不涉及到的属性
        /// </summary>
        [JsonIgnore]
        [ScriptIgnore]
        [NonSerialized]//json格式无关
        public string alleTra_ReceivedInvoiceFid;
        [NonSerialized]
        [ScriptIgnore]//if用ScriptIgnore，The ignore scope is an object's property，与json格式无关
        [JsonIgnore]//if用json，The ignore scope is nested properties
        public string alleTra_ReceivedInvoiceBillNo;
        [JsonIgnore]
        [ScriptIgnore]
        [NonSerialized]//json格式无关
        public string alleTra_FReceivedInvCode;

        /// <summary>
        /// 序号：测试用
        /// </summary>
        public string serialNo { get; set; }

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
        /// 校验码 一般填写后6位（数电发票没有校验码）
        /// </summary>
        public string checkCode { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public string invoiceAmount { get; set; }

        /// <summary>
        /// 价税合计，对于增值税电子普通发票为必填项
        /// </summary>
        public string totalAmount { get; set; }
    }
    #endregion
    #region 查验发票部分_返回数据
    /// <summary>
    /// Same construction rule as GTExamineInvoiceResult: created with code and description, and
    /// data is null until set.
    /// </summary>
    [Serializable]
    public class CheckInvoicesResult
    {
        public CheckInvoicesResult(string errorCode, string description)
        {
            this.errcode = errorCode;
            this.description = description;
        }

        public string errcode { get; set; }

        public string description { get; set; }

        public List<GTCheckInvoiceResultData> data { get; set; }

    }
    #endregion
}
