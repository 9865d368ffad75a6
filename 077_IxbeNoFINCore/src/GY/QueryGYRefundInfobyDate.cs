namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// 按照条件查询管易退款信息
    /// </summary>
    public class QueryGYRefundInfobyDate
    {
        /// <summary>
        /// 必须 应用key
        /// </summary>
        public string appkey { get; set; }
        /// <summary>
        /// 必须 API服务名
        /// </summary>
        public string method { get; set; }
        /// <summary>
        /// 必须 回话密钥
        /// </summary>
        public string sessionkey { get; set; }
        /// <summary>
        /// 必须 页码，用于控制分批获取大批量的记录，默认为1，含1
        /// </summary>
        public long page_no { get; set; }
        /// <summary>
        /// 必须 每页条数【每页最多返回100条记录】，例如每页返回100条数据
        /// </summary>
        public long page_size { get; set; }
        /// <summary>
        /// 必须 手工创建的退款单时间起始、结束范围【由ERP代码控制时间范围不能超过1天，并且是按照天查询退款单】;
        /// </summary>
        public string start_create { get; set; }
        /// <summary>
        /// End of the creation time range; by the comment above, the range may not exceed one day.
        /// </summary>
        public string end_create { get; set; }
        /// <summary>
        /// 必须 退款单变成完成时间的起始、结束范围【由ERP代码控制时间范围不能超过1天，并且是按照天查询退款单】
        /// </summary>
        public string start_agree_date { get; set; }
        /// <summary>
        /// End of the agree time range; by the comment above, it is limited to one day.
        /// </summary>
        public string end_agree_date { get; set; }
        /// <summary>
        /// 必须 退款单被修改的起始范围【管易开放的API不能使用，保留】
        /// </summary>
        public string start_modify_date { get; set; }
        /// <summary>
        /// 必须 退款单被修改的结束范围【管易开放的API不能使用，保留】
        /// </summary>
        public string end_date { get; set; }
        /// <summary>
        /// 选填 退款单编码，精确查询
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 选填 退款单对应的发货单的平台编码
        /// </summary>
        public string platfrom_code { get; set; }
        /// <summary>
        /// 选填 退款单对应的发货单单编码
        /// </summary>
        public string refund_code { get; set; }
        /// <summary>
        /// 选填 退款类型
        /// </summary>
        public string type_code { get; set; }
        /// <summary>
        /// 选填 退款单的客户姓名，精确查询
        /// </summary>
        public string vip_name { get; set; }
        /// <summary>
        /// 选填 退款单对应的发货单的支付方式，精确查询
        /// </summary>
        public string payment_type_code { get; set; }
        /// <summary>
        /// 选填 店铺编码
        /// </summary>
        public string shop_code { get; set; }
        /// <summary>
        /// 选填 是否取消退款单 0或者不送返回正常的，1返回取消的
        /// </summary>
        public int cancel { get; set; }
    }
}
