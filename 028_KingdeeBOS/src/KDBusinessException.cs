/*
 * Business exception whose code and message go straight to the KDException base constructor.
 */
using System;

namespace Kingdee.BOS
{
    /// <summary>
    /// 业务异常超级封装类
    /// </summary>
    /// <remarks>
    /// 需要用to返回给js的异常都应使用该类型
    /// </remarks>
   [Serializable]
    public class KDBusinessException : KDException
    {
        public KDBusinessException(string sCode, string sMessage):base(sCode,sMessage)
        {
        }
    }
}
