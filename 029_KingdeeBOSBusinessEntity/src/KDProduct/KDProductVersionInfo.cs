using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.KDProduct
{
    /// <summary>
    /// 产品版本号
    /// </summary>
    public class KDProductVersionInfo
    {
        /// <summary>
        /// Filled from the data field of KDProductVersionResponse.
        /// </summary>
        public string version { get; set; }
        private string prod_inst_code { get; set; }
    }

    /// <summary>
    /// errcode 0 means success; description and description_cn explain only failures, and data
    /// should be read only after checking errcode.
    /// </summary>
    public class KDProductVersionResponse
    {
        /// <summary>
        /// 响应码，0-成功，非0-失败
        /// </summary>
        public int errcode { get; set; }
        /// <summary>
        /// 英文描述，errcode非0的情况下，对失败原因的英文描述
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 中文描述，errcode非0的情况下，对失败原因的中文描述
        /// </summary>
        public string description_cn { get; set; }
        /// <summary>
        /// 返回数据
        /// </summary>
        public KDProductVersionInfo data { get; set; }
    }
}
