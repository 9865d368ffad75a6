/*
 * Request model for generating a red-letter invoice information table through the disk operation
 * base. GTCreateRedInvoiceInfoTablePara wraps a GTCreateRedInvoiceInfoTableParaData payload in
 * sjd, and that payload holds a list of GTCreateRedInvoiceInfoTableParaDataItem lines. Public
 * properties are serialized. Fields marked NonSerialized, ScriptIgnore and JsonIgnore are skipped
 * by binary, JavaScriptSerializer and Json.NET serialization, so they carry local bill context
 * beside the request without being sent.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{

    /// <summary>
    /// 开具红字发票信息表-生成-参数
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class GTCreateRedInvoiceInfoTablePara : GTDiskOperation
    {
        /// <summary>
        /// sjd
        /// </summary>
        public GTCreateRedInvoiceInfoTableParaData sjd { get; set; } = null;

        /// <summary>
        /// SaleIVFormId_AlleTra
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]
        [JsonIgnore]
        public string SaleIVFormId_AlleTra;

        /// <summary>
        /// SaleIVFid_AlleTra
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]
        [JsonIgnore]
        public int SaleIVFid_AlleTra = 0;

        /// <summary>
        /// SaleIVBillNo_AlleTra
        /// </summary>
        [NonSerialized]
        [JsonIgnore]
        [ScriptIgnore]
        public string SaleIVBillNo_AlleTra;

        /// <summary>
        /// DiskNumber_AlleTra
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]
        [JsonIgnore]
        public string DiskNumber_AlleTra;

        /// <summary>
        /// 云星空-sourceOrgId
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]
        [JsonIgnore]
        public int sourceOrgId_AlleTra = 0;
    }

    /// <summary>
    /// 开具红字发票信息表-生成-参数
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class GTCreateRedInvoiceInfoTableParaData
    {
        /// <summary>
        /// kpzl
        /// </summary>
        public string kpzl { get; set; }

        public string hcyy { get; set; }

        public string fpdm { get; set; }

        public string fphm { get; set; }

        public string ghf_mc { get; set; }

        public string ghf_nsrsbh { get; set; }

        /// <summary>
        /// Amounts such as hjbhsje and hjse are strings, so they go out exactly as the caller
        /// formats them. Nothing in these classes parses them or checks that the totals match the
        /// items.
        /// </summary>
        public string hjbhsje { get; set; }

        public string hjse { get; set; }

        public string hsbz { get; set; }

        /// <summary>
        /// Defaults to null. Under Json.NET's default settings an unset list is written as null
        /// rather than an empty array, so assign it before sending.
        /// </summary>
        public List<GTCreateRedInvoiceInfoTableParaDataItem> items { get; set; } = null;

        public string sqsm { get; set; }

        public string szlb { get; set; }

        public string tkrq { get; set; }

        public string kprq { get; set; }

        public string xhf_mc { get; set; }

        public string xhf_nsrsbh { get; set; }


        /// <summary>
        /// 云星空-申请方类型
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]
        [JsonIgnore]
        public string applicantType_cloud;

        /// <summary>
        /// 云星空-deductionStatus 抵扣勾选状态
        /// </summary>
        [NonSerialized]
        [JsonIgnore]
        [ScriptIgnore]
        public string deductionStatus_cloud;

        /// <summary>
        /// Still serialized even though it is declared after the ignored fields, because opt-out
        /// serialization drops only members marked JsonIgnore.
        /// </summary>
        public string xxblx { get; set; }
    }

    /// <summary>
    /// 开具红字发票信息表-生成-参数-item
    /// </summary>
    public class GTCreateRedInvoiceInfoTableParaDataItem
    {
        public string ggxh { get; set; }

        public string se { get; set; }

        public string sl { get; set; }

        /// <summary>
        /// Null until assigned, so a line without a tax code serializes taxcode as null under
        /// default settings.
        /// </summary>
        public GTTAXCODE taxcode { get; set; } = null;

        public string xmdj { get; set; }

        public string xmdw { get; set; }

        public string xmje { get; set; }

        public string xmmc { get; set; }

        public string xmsl { get; set; }
    }
}
