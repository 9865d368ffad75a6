/*
 * Plain data classes for the electronic-invoice (电票云) calls. Request types derive from
 * GTDiskOperation and put their business payload in a property named sjd. Each result type
 * declares errcode and description itself, beside its payload, instead of inheriting GTBaseResult.
 * Query and receive results both reuse GTQueryIVData: one invoice for a query and a list for a
 * receive. The classes hold no logic, so property names and nesting are the whole shape a
 * serializer sees.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// Carries fpqqlsh beside new_fpqqlsh; nothing here ties the two together, so the caller must
    /// set both.
    /// </summary>
    public class EICancelIVDetail
    {
        public string fpqqlsh { get; set; }

        public string new_fpqqlsh { get; set; }
    }
    public class EICreateIVResult
    {
        public string errcode { get; set; }

        public string description { get; set; }

        /// <summary>
        /// A single detail object, unlike the datas list in EIReceiveIVResult.
        /// </summary>
        public EICreateIVResultDetail data { get; set; }
    }

    /// <summary>
    /// Every field, including the file links and the check code jym, is kept as a string, so
    /// nothing is parsed or checked on read.
    /// </summary>
    public class EICreateIVResultDetail
    {
        /// <summary>
        /// 版式文件
        /// </summary>
        public string kdorgpdfurl { get; set; }

        /// <summary>
        /// 税控服务器流水号
        /// </summary>
        public string serialnum { get; set; }

        /// <summary>
        /// 快照文件
        /// </summary>
        public string snapshoturl { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public string invoicenum { get; set; }

        /// <summary>
        /// 发票pdf
        /// </summary>
        public string pdfurl { get; set; }

        /// <summary>
        /// 发票代码
        /// </summary>
        public string invoicecode { get; set; }

        /// <summary>
        /// 发票唯一标识
        /// </summary>
        public string invoiceId { get; set; }

        /// <summary>
        /// 真伪标签的校验码
        /// </summary>
        public string jym { get; set; }

        /// <summary>
        /// 报税文件ofd
        /// </summary>
        public string bswj_ofd { get; set; }

        /// <summary>
        /// 报税文件xml
        /// </summary>
        public string bswj_xml { get; set; }
    }

    public class EIQueryIV : GTDiskOperation
    {
        public EISerialNumber sjd { get; set; }
    }

    /// <summary>
    /// Wraps the one fpqqlsh value so sjd serializes as an object with that key rather than as a
    /// bare string.
    /// </summary>
    public class EISerialNumber
    {
        public string fpqqlsh { get; set; }
    }

    public class EIQueryIVResult
    {
        public string errcode { get; set; }

        public string description { get; set; }

        public GTQueryIVData invoice { get; set; }
    }

    public class EIReceiveIV : GTDiskOperation
    {
        public EIReceiveIVPara sjd { get; set; }
    }

    /// <summary>
    /// 电票云_接收云平台下发的发票信息_入参
    /// </summary>
    public class EIReceiveIVPara
    {
        public string phonenumber { get; set; }

        public string state { get; set; }

        /// <summary>
        /// startdate and enddate are plain strings, so this type enforces no date format and no
        /// order between them.
        /// </summary>
        public string startdate { get; set; }

        public string enddate { get; set; }

        public EIRevenuenumbers revenuenumbers { get; set; }
    }

    /// <summary>
    /// 电票云_接收云平台下发的发票信息_数据集合
    /// </summary>
    public class EIRevenuenumbers
    {
        /// <summary>
        /// Each tax number sits in its own wrapper object, so these lists serialize as arrays of
        /// one-key objects rather than arrays of strings.
        /// </summary>
        public List<EIOwnRevenueNumber> ownRevenueNumberList { get; set; }

        public List<EIOtherRevenueNumber> otherRevenueNumberList { get; set; }
    }

    /// <summary>
    /// 电票云_接收云平台下发的发票信息_开票方税号
    /// </summary>
    public class EIOwnRevenueNumber
    {
        public string ownRevenueNumber { get; set; }
    }

    /// <summary>
    /// 电票云_接收云平台下发的发票信息_领票方税号
    /// </summary>
    public class EIOtherRevenueNumber
    {
        public string otherRevenueNumber { get; set; }
    }

    public class EIReceiveIVResult
    {
        public string errcode { get; set; }

        public string description { get; set; }

        public List<GTQueryIVData> datas { get; set; }
    }
}
