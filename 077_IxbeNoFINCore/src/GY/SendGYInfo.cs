/*
 * Request bodies for GY calls. SendGYInfo holds the app key, method name and session key that
 * these requests carry, and the subclasses add either a paged date-and-shop query or a list of
 * order codes. QueryDataGYResultInfo extends the common result with records and a total.
 */
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// 管易请求消息体
    /// </summary>
    public class SendGYInfo
    {
        /// <summary>
        /// These are public fields whose names become the JSON keys when an instance is serialized,
        /// so renaming one changes the request.
        /// </summary>
        public string appkey;
        public string method;
        public string sessionkey;

        public SendGYInfo(string appkeys, string methods, string sessionkeys)
        {
            appkey = appkeys;
            method = methods;
            sessionkey = sessionkeys;
        }
    }
    /// <summary>
    /// 按照条件查询
    /// </summary>
    public class QuerybyDataGYInfo : SendGYInfo
    {
        /// <summary>
        /// 页码
        /// </summary>
        public long page_no;
        /// <summary>
        /// 每页数量
        /// </summary>
        public long page_size;
        /// <summary>
        /// 时间
        /// </summary>
        public string start_date;
        public string end_date;
        /// <summary>
        /// 店铺
        /// </summary>
        public string shop_code;

        /// <summary>
        /// A plain field copy, with no check that the page size, dates or shop code are set.
        /// </summary>
        public QuerybyDataGYInfo(long page_nos, long page_sizes, string start_dates, string end_dates,
            string shop_codes, string appkeys, string methods, string sessionkeys) : base(appkeys, methods, sessionkeys)
        {
            page_no = page_nos;
            page_size = page_sizes;
            start_date = start_dates;
            end_date = end_dates;
            shop_code = shop_codes;
        }
    }

    /// <summary>
    /// 按照发货清单编码查询
    /// </summary>
    public class QueryDatabyOrderNo : SendGYInfo
    {
        /// <summary>
        /// 订单编码
        /// </summary>
        public string[] codes;

        public QueryDatabyOrderNo(string[] orderNo, string appkeys, string methods, string sessionkeys) : base(appkeys, methods, sessionkeys)
        {
            // Stores the caller's array itself, so later changes to that array show up here.
            codes = orderNo;

        }
    }

    /// <summary>
    /// Inherits Success and the error fields, so a failed query can be checked like any other
    /// reply.
    /// </summary>
    public class QueryDataGYResultInfo : GYResultInfo
    {
        /// <summary>
        /// 管易流水信息
        /// </summary>
        public Recoders[] Recoders { get; set; }
        /// <summary>
        /// 管易订单单据总数
        /// </summary>
        public long Total { get; set; }
    }
}
