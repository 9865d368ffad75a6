using System;

namespace Kingdee.BOS.Core.Robot
{
    /// <summary>
    /// 聊天数据
    /// </summary>
    [Serializable()]
    public class RobotSocketMessageData
    {
        /// <summary>
        /// 数据中心id
        /// </summary>
        public string dbid
        {
            get;
            set;
        }

        /// <summary>
        /// 发送者用户
        /// </summary>
        public long userid
        {
            get;
            set;
        }

        /// <summary>
        /// 来自Client ID
        /// </summary>
        public string fromc
        {
            get;
            set;
        }

        /// <summary>
        /// To Client ID
        /// </summary>
        public string toc
        {
            get;
            set;
        }

        /// <summary>
        /// 数据中心连接token
        /// </summary>
        public string token
        {
            get;
            set;
        }

        /// <summary>
        /// 文本
        /// </summary>
        public string text
        {
            get;
            set;
        }

        /// <summary>
        /// 动态参数
        /// </summary>
        public string paras
        {
            get;
            set;
        }

        /// <summary>
        /// 消息类型：自定义消息为1，其他为0
        /// </summary>
        public int msgtype
        {
            get;
            set;
        }

        /// <summary>
        /// Joins dbid, userid and toc with underscores; dbid "D1", userid 100 and toc "C2" give
        /// "D1_100_C2". A null string becomes empty. fromc, text and msgtype do not affect the key.
        /// </summary>
        public string GetRecivedSessionCacheKey()
        {
            return string.Format("{0}_{1}_{2}", dbid, userid, toc);
        }
    }
}
