using Kingdee.BOS.Core.Metadata.FormElement;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    /// <summary>
    /// 消息查看设置
    /// </summary>
    public class MessageViewSetModel
    {
        /// <summary>
        /// 消息批次Id
        /// </summary>
        public string BatchId { get; set; }
        /// <summary>
        /// 业务对象类型Id
        /// </summary>
        public string ObjectTypeId { get; set; }
        /// <summary>
        /// 业务数据Id
        /// </summary>
        public string ObjectPkId { get; set; }
        /// <summary>
        /// 消息查看设置
        /// </summary>
        public MessageViewSet MessageViewSet { get; set; }
        /// <summary>
        /// 插件
        /// </summary>
        public List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn> MessageViewPlugins { get; set; }

    }
}
