using System;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// status is the text "1" on success and "0" on failure, so compare strings rather than expect
    /// a number. msg is empty on success. data is an array, so check it for null and zero length
    /// before indexing.
    /// </summary>
    [Serializable]
    public class CRGaldeRoCustResult
    {
        /// <summary>
        /// 处理结果，0-失败，1-成功
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// status为失败时，该字段记录失败原因，成功时，该字段为空
        /// </summary>
        public string msg { get; set; }
        /// <summary>
        /// 返回的服务客户信息
        /// </summary>
        public CRGaldeRoCustInfo[] data { get; set; }
    }

    /// <summary>
    /// Every field is a string, including flags and dates. Dates use yyyy-MM-dd, and serviceEndDate
    /// means service lasts through 23:59:59 of that day, so compare against the end of that day,
    /// not its midnight. patchFlag and isRegisted hold the text "0" or "1", and a "0" in isRegisted
    /// puts the customer into silent-customer service. number and code are both described as the
    /// service customer code.
    /// </summary>
    [Serializable]
    public class CRGaldeRoCustInfo
    {
        /// <summary>
        /// 随机单证码
        /// </summary>
        public string productNo { get; set; }
        /// <summary>
        /// 群类型
        /// </summary>
        public string groupName { get; set; }
        /// <summary>
        /// 分产品购买情况
        /// </summary>
        public string purchaseDetail { get; set; }
        /// <summary>
        /// 服务人员电话
        /// </summary>
        public string serviceManPhone { get; set; }
        /// <summary>
        /// 服务等级，如金牌、白金等
        /// </summary>
        public string serviceLevel { get; set; }
        /// <summary>
        /// 产品类别，如云、ERP、cloud、eas等
        /// </summary>
        public string productType { get; set; }
        /// <summary>
        /// CRM客户内码
        /// </summary>
        public string customerId { get; set; }
        /// <summary>
        /// 补丁服务标记，0-未开通，1-已开通
        /// </summary>
        public string patchFlag { get; set; }
        /// <summary>
        /// 服务群
        /// </summary>
        public string serviceGroup { get; set; }
        /// <summary>
        /// 客户端本人，如客户端本人
        /// </summary>
        public string custUser { get; set; }
        /// <summary>
        /// 客户类型，固定值：客户端
        /// </summary>
        public string custType { get; set; }
        /// <summary>
        /// 服务到期日，格式：yyyy-MM-dd，代表服务截止日的23:59:59
        /// </summary>
        public string serviceEndDate { get; set; }
        /// <summary>
        /// 服务客户建立时间，格式：yyyy-MM-dd
        /// </summary>
        public string firstDate { get; set; }
        /// <summary>
        /// 经济类型，如私营
        /// </summary>
        public string coScale { get; set; }
        /// <summary>
        /// 税号
        /// </summary>
        public string identityCode { get; set; }
        /// <summary>
        /// 服务客户编码
        /// </summary>
        public string number { get; set; }
        /// <summary>
        /// 服务客户编码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 服务类型，中文，如旗舰型非白金
        /// </summary>
        public string serviceType { get; set; }
        /// <summary>
        /// 产品版本
        /// </summary>
        public string productVersion { get; set; }
        /// <summary>
        /// 法人性质，可能为空，如私营
        /// </summary>
        public string coProperty { get; set; }
        /// <summary>
        /// 所属行业，可能为空
        /// </summary>
        public string callingType { get; set; }
        /// <summary>
        /// 所属组织，可能为空
        /// </summary>
        public string organ { get; set; }
        /// <summary>
        /// 地址，可能为空
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// CRM客户编码
        /// </summary>
        public string custNumber { get; set; }
        /// <summary>
        /// 服务客户名称
        /// </summary>
        public string custName { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// 联系人固定电话
        /// </summary>
        public string telephone { get; set; }
        /// <summary>
        /// 是否实施移交备案，0-未备案，1-已备案，如果该参数为0，加入沉默客户服务
        /// </summary>
        public string isRegisted { get; set; }
    }
}
