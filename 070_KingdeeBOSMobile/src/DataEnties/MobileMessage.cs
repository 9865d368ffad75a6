using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.DataEnties
{
    /// <summary>
    /// 消息
    /// </summary>
    [Serializable]
    public class MobileMessage
    {
        /// <summary>
        /// ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 消息标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 消息正文
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 消息链接
        /// </summary>
        public string MessageUrl { get; set; }

        /// <summary>
        /// 图片链接
        /// </summary>
        public string PicUrl { get; set; }

        /// <summary>
        /// 来源
        /// </summary>
        public string SourceType { get; set; }

        /// <summary>
        /// 来源Id
        /// </summary>
        public string SourceId { get; set; }

        /// <summary>
        /// 消息状态，“2”该消息已阅读， “3”该消息未过期
        /// </summary>
        public MsgStatus Status { get; set; }

        /// <summary>
        /// 推送消息的用户集合，集合内元素是FUserName
        /// </summary>
        public List<string> Users { get; set; }

        /// <summary>
        /// 消息接收人
        /// <para>当该属性被赋值时就不再计算 <see cref="Users"/> 属性的值</para>
        /// </summary>
        public string UseridList { get; set; }

        /// <summary>
        /// 轻应用标识
        /// </summary>
        public int CloudAppId { get; set; }

        /// <summary>
        /// 移动端ID
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// 移动端应用ID
        /// </summary>
        public int AgentId { get; set; }

        /// <summary>
        /// 应用信息
        /// </summary>
        public DynamicObject AppInfo { get; set; }

    }
}
