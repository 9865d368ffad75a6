using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.MFG.BizException
{
    /// <summary>
    /// 生产消息异常类
    /// </summary>
    public class MFGMessageException : KDBusinessException
    {
        /// <summary>
        /// 初始化Kingdee.K3.Core.MFG.BizException.MFGMessageException类的新实例
        /// </summary>
        /// <param name="sCode">消息代码</param>
        /// <param name="sMessage">消息内容</param>
        public MFGMessageException(string sCode, string sMessage) : base(sCode, sMessage)
        {

        }

    }
}
