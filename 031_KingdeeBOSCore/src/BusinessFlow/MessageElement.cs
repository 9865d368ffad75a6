/*
 * Describes a message as a title argument, a content argument and a list of receivers; the list
 * can hold Member objects or their user and role subclasses.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 消息
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class MessageElement
    {
        /// <summary>
        /// 消息标题
        /// </summary>
        [ComplexProperty]
        public StringInArgument Title { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        [ComplexProperty]
        public StringInArgument Content { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add receivers at once; the setter may replace it
        /// with any list, null included.
        /// </summary>
        private List<Member> _receivers = new List<Member>();
        /// <summary>
        /// 消息接收者列表
        /// </summary>
        [CollectionProperty]
        public List<Member> Receivers
        {
            get { return this._receivers; }
            set { this._receivers = value; }
        }
    }
}
