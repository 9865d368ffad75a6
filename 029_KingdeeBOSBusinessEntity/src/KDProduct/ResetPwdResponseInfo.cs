/*
 * Response to a password reset call. errcode 0 means success, and for any other code the two
 * description fields give the failure reason in English and Chinese.
 */
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.KDProduct
{
    public class ResetPwdResponseInfo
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
    }
}
