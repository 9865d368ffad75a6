using System.Collections.Generic;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Data
{
    /// <summary>
    /// 消息通道内容集合: the channel contents that a channel's messages share, each once, so that one
    /// T_BAS_MESSAGECHCONTENT row is written per content and every message then points at its Id.
    /// </summary>
    public class MessageChannelContentExtendCollection
    {
        private readonly List<MessageChannelContentInfo> _contents = new List<MessageChannelContentInfo>();

        public void AddMessageItems(IEnumerable<MessageItemInfo> messageItemInfos)
        {
            foreach (MessageItemInfo messageItemInfo in messageItemInfos)
            {
                MessageChannelContentInfo content = messageItemInfo.MessageChannelContentInfo;
                if (content != null && !_contents.Contains(content))
                {
                    _contents.Add(content);
                }
            }
        }

        public List<MessageChannelContentInfo> GetContentList()
        {
            return new List<MessageChannelContentInfo>(_contents);
        }
    }
}
