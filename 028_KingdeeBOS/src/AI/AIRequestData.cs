/*
 * Holds one piece of data sent to the AI service as two free-form strings, a content value and a
 * type value, with no checks or defaults applied to either.
 */
using Kingdee.BOS;
using System;
using Kingdee.BOS.JSON;
using System.ServiceModel;
using System.Security.Cryptography;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using System.Web.Configuration;

namespace Kingdee.BOS.AI
{
    /// <summary>
    /// 请求AI服务的数据类
    /// </summary>
    public class AIRequestData
    {
        /// <summary>
        /// 数据内容
        /// </summary>
        public string Content
        {
            get; set;
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public string Type
        {
            get; set;
        }
    }
}
