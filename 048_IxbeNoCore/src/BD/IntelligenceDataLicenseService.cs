using System.Collections.Generic;

namespace IxbeNo.Core.BD
{
    /// <summary>
    /// The request sent to the analytics license endpoint. The lower-case property names give the
    /// serialized field names, so renaming a property changes the payload.
    /// </summary>
    public class IntelligenceDataLicenseRequest
    {
        /// <summary>
        /// This path segment is appended to serverUrl to form the license info endpoint.
        /// </summary>
        public const string PATH_SEGMENT = "/ids/alletra/license/info";

        /// <summary>
        /// 令牌
        /// </summary>
        public string userToken { get; set; }

        /// <summary>
        /// 服务器地址
        /// </summary>
        public string serverUrl { get; set; } 

        /// <summary>
        /// 应用Id
        /// </summary>
        public string appIds { get; set; }

    }

    /// <summary>
    /// Application ids used in license requests. These are static fields rather than constants, so
    /// any code can reassign them at run time.
    /// </summary>
    public class AppIdType
    {
        public AppIdType()
        {                      
        }
        //发展中存在AppId，如下不变
        public static string AppIdStoreSaleForecast = "1002";               // 智能商铺推广日销量预测
        /// <summary>
        /// The ids are strings, not numbers. Id 1007 does not appear in this list.
        /// </summary>
        public static string AppIdIntellAcqForecast = "1003";              // 智能收购预测
        public static string AppIdIntellSaleForecast = "1004";             // 智能售卖推荐
        public static string AppIdCustomerValue = "1005";                  // 客户价值分层
        public static string AppIdOrderRiskForewarning = "1006";           // 泡货订单风险预警
        public static string AppIdProductValueManage = "1008";             // 单品价值管理
        public static string AppIdBadDebtForecast = "1009";                  // 坏账预测
        public static string AppIdSaftyStock = "1010";                     // 安全库存预测
    }

    /// <summary>
    /// The response from the license endpoint. errcode is 0 on success, and the other codes are
    /// listed on the property.
    /// </summary>
    public class IntelligenceDataLicenseResponse
    {

        /// <summary>
        ///返回状态码
        ///0-成功；
        ///4000-失败；
        ///4010-错误的参数；
        ///</summary>
        public int errcode { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 错误信息-中文
        /// </summary>
        public string descriptionCn { get; set; }

        /// <summary>
        /// 服务端返回的AppId信息列表
        /// </summary>
        public List<IntelligenceDataLicenseResponsetInnerData> data { get; set; } 

        /// <summary>
        /// data is created empty so an empty list is never null. Deserialization can still replace
        /// it.
        /// </summary>
        public IntelligenceDataLicenseResponse()
        {
            data = new List<IntelligenceDataLicenseResponsetInnerData>();
        }
    }

    /// <summary>
    /// A license entry for one appId. The dates arrive as strings in DateFormat and have to be
    /// parsed by the caller.
    /// </summary>
    public class IntelligenceDataLicenseResponsetInnerData
    {
        /// <summary>
        /// Use this format when parsing trialExpireDate and expireDate.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd";

        /// <summary>
        /// 服务端返回的APPId
        /// ="1002" //智能商铺推广日销量预测);
        ///= "1003" //智能收购预测);
        ///= "1004" //智能售卖推荐);
        ///= "1005" //客户价值分层);
        ///= "1006" //泡货订单风险预警);
        ///= "1008" //单品价值管理);
        ///= "1009" //坏账预测);
        /// </summary>
        public string appId { get; set; }

        /// <summary>
        /// 试用状态。
        ///1-可试用;2-不可试用;3-已用尽;4-已过期
        /// </summary>
        public int trialStatus { get; set; }


        /// <summary>
        ///试用到期时间。 yyyy-MM-dd
        /// </summary>
        public string trialExpireDate { get; set; }


        /// <summary>
        /// 试用期剩余天数
        /// </summary>
        public int trialRemainingDays { get; set; }


        /// <summary>
        /// 购买状态。
        ///1-未购买;2-已购买;3-已过期
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 是否购买过！　true购买过　false 未购买
        /// </summary>
        public bool isbought { get; set; }


        /// <summary>
        /// 购买到期剩余天数
        /// </summary>
        public int remainingLicenseDays { get; set; }

        /// <summary>
        /// 购买到期时间	yyyy-MM-dd
        /// </summary>
        public string expireDate { get; set; }
    }

    /// <summary>
    /// The status computed for display: 0 means usable, 100 means trial available, and 200 means
    /// purchase required.
    /// </summary>
    public class IntelligenceDataLicense
    {
        /// <summary>
        /// 主图片提示消息
        /// </summary>
        public string MainMsg { get; set; }

        /// <summary>
        /// 业务状态0可使用　100 可试用　200 需要购买
        /// </summary>
        public int status { get; set; }

    }
}
