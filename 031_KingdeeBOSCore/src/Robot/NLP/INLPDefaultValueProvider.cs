namespace Kingdee.BOS.Core.Robot.NLP
{
    using System.Collections.Generic;

    using Kingdee.BOS.BusinessEntity.Robot;
    using Kingdee.BOS.JSON;

    /// <summary>
    /// NLP单据默认值混入接口
    /// </summary>
    public interface INLPDefaultValueProvider
    {
        /// <summary>
        /// 返回的信息将全部作为OPEN_BILL_VIEW有一次参数，用于NLP部分新增单据的一些默认值
        /// </summary>
        /// <param name="ctx">系统上下文</param>
        /// <param name="appId">部署实例ID,取平器在WebConfig.config中的ApplicationID值</param>
        /// <param name="option">用户身份信息选项集</param>
        /// <returns>你需要手工输入fromCustomMade字段，用来标识是手工下设置的默认值</returns>
        IEnumerable<NLPDefaultValue> GetDefaultValue(Context ctx, string appId, JSONObject option);
    }
}
