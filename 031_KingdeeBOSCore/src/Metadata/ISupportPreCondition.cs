using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 满足限制条件接口
    /// </summary>
    [JsonWithInstClassName]
    public interface ISupportPreCondition
    {
        /// <summary>
        /// 需要满足的条件
        /// </summary>
        string PreCondition { get; set; }

        /// <summary>
        /// 限制条件的描述
        /// </summary>
        LocaleValue PreConditionDesc { get; set; }
    }
}
