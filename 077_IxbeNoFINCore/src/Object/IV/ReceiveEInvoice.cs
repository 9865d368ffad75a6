/*
 * Data shapes for a received invoice list: a total, description text, error code and invoice
 * records, each with header strings and item lines. The System.Web JavaScriptSerializer maps the
 * properties. Public fields marked ScriptIgnore are skipped by that serializer in both directions,
 * so they carry values the JSON never supplies.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Kingdee.BOS.JSON;

namespace IxbeNo.FIN.Core.Object.IV
{
    public class ReceivedElectronicIV
    {
        public string total { get; set; }
        public string decription { get; set; }
        public string errcode { get; set; }
        public List<ElectronicIVData> datas { get; set; }
    }

    public class ElectronicIVData
    {
        /// <summary>
        /// NonSerialized also keeps these fields out of runtime serialization, so after any round
        /// trip they hold default values: null for strings and 0 for currencyID.
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]
        public string randomCode;
        [NonSerialized]
        [ScriptIgnore]
        public string settleOrgId;
        [NonSerialized]
        [ScriptIgnore]
        public string supplierId;
        [NonSerialized]
        [ScriptIgnore]
        public string invoiceType;
        /// <summary>
        /// An int rather than a string, so it reads 0 until a caller assigns a value.
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]
        public int currencyID;

        /// <summary>
        /// Every JSON-mapped value is a string, amounts and dates included; parsing them into
        /// numbers or dates happens elsewhere.
        /// </summary>
        public string fpqqlsh { get; set; }
        public string ddh { get; set; }
        public string kplx { get; set; }
        public string fpdm { get; set; }
        public string fphm { get; set; }
        public string kprq { get; set; }
        public string hjbhsje { get; set; }
        public string kphjse { get; set; }
        public string jshjje { get; set; }
        public string kpy { get; set; }
        public string sky { get; set; }
        public string fhr { get; set; }
        public string yfpdm { get; set; }
        public string yfphm { get; set; }
        public string bz { get; set; }
        public string xhf_nsrsbh { get; set; }
        public string xhf_mc { get; set; }
        public string xhf_dzdh { get; set; }
        public string xhf_yhzh { get; set; }
        public string ghf_nsrsbh { get; set; }
        public string ghf_mc { get; set; }
        public string ghf_dzdh { get; set; }
        public string ghf_yhzh { get; set; }
        public string ghf_sj { get; set; }
        public string pdf_url { get; set; }
        /// <summary>
        /// Nothing initializes this list, so it stays null unless the JSON or a caller supplies it.
        /// </summary>
        public List<InvoiceItem> items { get; set; }
    }

    public class InvoiceItem
    {
        /// <summary>
        /// These item fields are skipped by both serializers in the same way as the ones on
        /// ElectronicIVData.
        /// </summary>
        [NonSerialized]
        [ScriptIgnore]
        public string itemId;
        [NonSerialized]
        [ScriptIgnore]
        public string unitId;

        public string xmdw { get; set; }
        public string ggxh { get; set; }
        public string se { get; set; }
        public string xmmc { get; set; }
        public string xmdj { get; set; }
        public string xmsl { get; set; }
        public string xmje { get; set; }
        public string sl { get; set; }
    }
}
