using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// Marked JsonWithInstClassName because the concrete class behind this interface has to be
    /// known when the value is deserialized.
    /// </summary>
    [JsonWithInstClassName]
    public interface IDbInfo
    {
        /// <summary>
        /// 账套Id
        /// </summary>
        string DbId { get; set; }
        /// <summary>
        /// 日志库账套Id
        /// </summary>
        string LogDbId { get; set; }
        /// <summary>
        /// 当前用户Id
        /// </summary>
        long UserId { get; set; }
        /// <summary>
        /// 当前用户区域
        /// </summary>
        System.Globalization.CultureInfo UserLocale { get; set; }


        /// <summary>
        /// 来源客户端类型
        /// #参照OptionType:CommonOption.ClientType
        /// </summary>
        int ClientType { get; set; }
    }
}
