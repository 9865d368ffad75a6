/*
 * Carries one piece of data returned by the AI service as two plain strings, the content and its
 * status, readable and settable without any validation or default values.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using System.ServiceModel;
using System.Security.Cryptography;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using System.Web.Configuration;

namespace Kingdee.BOS.AI
{
    /// <summary>
    /// 请求AI的返回数据类
    /// </summary>
    public class AIResponseData
    {
        /// <summary>
        /// 数据内容
        /// </summary>
        public string Content
        {
            get; set;
        }

        /// <summary>
        /// AI内容状态
        /// </summary>
        public string Status
        {
            get; set;
        }
    }
}
