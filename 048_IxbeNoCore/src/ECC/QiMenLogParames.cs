using System;

namespace IxbeNo.Core.ECC
{
    /// <summary>
    /// Log record for one request, holding its direction, API name, time and the raw request and
    /// response XML.
    /// </summary>
    public class QiMenLogParames
    {
        /// <summary>
        /// 请求类型(接收或推送)
        /// </summary>
        public string RequestMethod { get; set; }

        /// <summary>
        /// 单据编码
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 接口名称
        /// </summary>
        public string APIName { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperateTime { get; set; }

        /// <summary>
        /// 请求报文
        /// </summary>
        public string RequestXML { get; set; }

        /// <summary>
        /// 响应报文
        /// </summary>
        public string ResponseXML { get; set; }
    }
}
