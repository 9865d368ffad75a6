using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.VelvaLia
{
    /// <summary>
    /// 企业号openId的Map
    /// </summary>
    public class OpenIdMap
    {
        /// <summary>
        /// 企业号的ID
        /// </summary>
        public string eid { get; set; }

        /// <summary>
        /// 与OpenId的映射关系
        /// </summary>
        public Dictionary<string, string> open_id { get; set; }
    }


    /// <summary>
    /// 获取OpendID的结果
    /// </summary>
    public class OpenIdResult
    {
        /// <summary>
        /// 结果代码
        /// </summary>
        public int errcode { get; set; }

        /// <summary>
        /// 错误的对象
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 正确的结果对象
        /// </summary>
        public OpenIdMap data { get; set; }

    }

    /// <summary>
    /// 展示属性数据结果集
    /// </summary>
    public class ShowTeamResult
    {
        /// <summary>
        /// 结果代码
        /// </summary>
        public int errcode { get; set; }

        /// <summary>
        /// 错误的对象
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 错误的对象中文
        /// </summary>
        public string description_cn { get; set; }
    }
}
