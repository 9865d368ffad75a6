/*
 * Request and response models for fetching red-letter invoice information tables, plus the
 * response model for creating one. GTDownloadRedInvoiceInfoTablePara carries its filter and paging
 * values in sjd. GTCreateRedInvoiceInfoTableResult and GTDownloadRedInvoiceInfoTableResult share
 * the errcode and description envelope; the first returns one detail in sjd and the second returns
 * several entries in lists. Each download entry repeats the four status fields of the create
 * detail and may nest an invoice. That invoice's shape largely mirrors the create request payload,
 * including its two ignored local fields.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// 获取开具红字发票信息表数据
    /// </summary>
    public class GTDownloadRedInvoiceInfoTablePara : GTDiskOperation
    {
        /// <summary>
        /// Null by default, so the payload must be assigned before serialization or sjd is written
        /// as null.
        /// </summary>
        public GTDownloadRedInvoiceInfoTableParaData sjd { get; set; } = null;
    }

    /// <summary>
    /// Has no JsonObject attribute and no ignored fields, so every property is serialized. Note
    /// that pageno and pagesize are strings, not numbers.
    /// </summary>
    public class GTDownloadRedInvoiceInfoTableParaData
    {
        /// <summary>
        /// kjf_jh, kjf_nsrsbh and kjf_sbbh are plain strings with no defaults, so any left unset is
        /// serialized as null.
        /// </summary>
        public string kjf_jh { get; set; }

        public string kjf_nsrsbh { get; set; }

        public string kjf_sbbh { get; set; }

        /// <summary>
        /// qstkrq
        /// </summary>
        public string qstkrq { get; set; }

        /// <summary>
        /// jstkrq
        /// </summary>
        public string jstkrq { get; set; }

        /// <summary>
        /// xhf_nsrsbh
        /// </summary>
        public string xhf_nsrsbh { get; set; }

        /// <summary>
        /// ghf_nsrsbh
        /// </summary>
        public string ghf_nsrsbh { get; set; }

        /// <summary>
        /// xxbbh
        /// </summary>
        public string xxbbh { get; set; }

        /// <summary>
        /// xzfw
        /// </summary>
        public string xzfw { get; set; }

        /// <summary>
        /// yqzt
        /// </summary>
        public string yqzt { get; set; }

        /// <summary>
        /// pageno
        /// </summary>
        public string pageno { get; set; }

        /// <summary>
        /// pagesize
        /// </summary>
        public string pagesize { get; set; }
    }

    /// <summary>
    /// 开具红字发票信息表-生成-返回结果
    /// </summary>
    public class GTCreateRedInvoiceInfoTableResult
    {
        /// <summary>
        /// 响应码
        /// </summary>
        public string errcode { get; set; }

        /// <summary>
        /// 对响应结果的描述，成功或是失败
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// detail
        /// </summary>
        public GTCreateRedInvoiceInfoTableResultDetail sjd { get; set; } = null;
    }

    /// <summary>
    /// 开具红字发票信息表-生成-返回结果-data
    /// </summary>
    public class GTCreateRedInvoiceInfoTableResultDetail
    {
        public string fpdm { get; set; }

        public string fphm { get; set; }

        public string fpzl { get; set; }

        /// <summary>
        /// hzxxbm, sqdh, ztm and ztms also appear on each download entry, so both responses report
        /// status through the same field names.
        /// </summary>
        public string hzxxbm { get; set; }

        public string sqdh { get; set; }

        public string ztm { get; set; }

        public string ztms { get; set; }
    }

    /// <summary>
    /// 下载开具红字发票信息表-返回结果
    /// </summary>
    public class GTDownloadRedInvoiceInfoTableResult
    {
        /// <summary>
        /// 响应码
        /// </summary>
        public string errcode { get; set; }

        /// <summary>
        /// 对响应结果的描述，成功或是失败
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// datas
        /// </summary>
        public List<GTDownloadRedInvoiceInfoTableResultDatail> lists { get; set; } = null;
    }

    /// <summary>
    /// 下载开具红字发票信息表-返回结果-datas
    /// </summary>
    public class GTDownloadRedInvoiceInfoTableResultDatail
    {
        public string hzxxbm { get; set; }

        public string sqdh { get; set; }

        public string ztm { get; set; }

        public string ztms { get; set; }

        /// <summary>
        /// invoice
        /// </summary>
        public GTDownloadRedInvoiceInfoTableResultDatailInvoice invoice { get; set; } = null;
    }

    /// <summary>
    /// 下载开具红字发票信息表-返回结果-datas-data
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class GTDownloadRedInvoiceInfoTableResultDatailInvoice
    {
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
        /// Totals here use kphjse and jshjje where the create payload uses hjse. szlb, tkrq and
        /// xxblx are absent, and items use a separate item type. A field-by-field copy into
        /// GTCreateRedInvoiceInfoTableParaData must therefore map or supply those members.
        /// </summary>
        public string hcyy { get; set; }

        public string fpdm { get; set; }

        public string fphm { get; set; }

        public string ghf_mc { get; set; }

        public string ghf_nsrsbh { get; set; }

        public string hjbhsje { get; set; }

        public string kphjse { get; set; }

        public string jshjje { get; set; }

        public string hsbz { get; set; }

        /// <summary>
        /// items
        /// </summary>
        public List<GTDownloadRedInvoiceInfoTableResultDatailInvoiceItem> items { get; set; } = null;

        public string kprq { get; set; }

        /// <summary>
        /// ylpkprq has no counterpart on the create payload.
        /// </summary>
        public string ylpkprq { get; set; }

        public string xhf_mc { get; set; }

        public string xhf_nsrsbh { get; set; }

        public string kpzl { get; set; }

        public string sqsm { get; set; }
    }
}
