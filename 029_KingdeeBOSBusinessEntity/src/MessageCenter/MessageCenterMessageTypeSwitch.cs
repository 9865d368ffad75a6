/*
 * Turns a message type, given once to the constructor, into a display title. GetTypeTitleName
 * matches the type against six cases. For each case it loads the text through
 * ResManager.LoadKDString, passing a Chinese text, a numeric string and SubSystemType.BOS.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageCenterMessageTypeSwitch
    {
        /// <summary>
        /// Set only in the constructor and read on every call to GetTypeTitleName.
        /// </summary>
        private MessageCenterMessageType _type;
        public MessageCenterMessageTypeSwitch(MessageCenterMessageType type)
        {
            this._type = type;
        }

        /// <summary>
        /// 获取消息类型的中文标题
        /// </summary>
        /// <returns></returns>
        public string GetTypeTitleName()
        {
            // Starts empty, so a type that matches no case returns an empty string.
            string _typeName = "";
            switch (this._type)
            {
                case MessageCenterMessageType.Bussines:
                    // The cases differ only in the text and the numeric string passed, so a new
                    // type needs both.
                    _typeName = ResManager.LoadKDString("业务消息", "00215192000005565", SubSystemType.BOS);
                    break;
                case MessageCenterMessageType.Notice:
                    _typeName = ResManager.LoadKDString("公告消息", "00215192000005566", SubSystemType.BOS);
                    break;
                case MessageCenterMessageType.Warning:
                    _typeName = ResManager.LoadKDString("预警消息", "00215192000005567", SubSystemType.BOS);
                    break;
                case MessageCenterMessageType.YunYing:
                    _typeName = ResManager.LoadKDString("运营消息", "00215192000004982", SubSystemType.BOS);
                    break;
                case MessageCenterMessageType.YunYingKingdee:
                    _typeName = ResManager.LoadKDString("金蝶消息", "00215192000004983", SubSystemType.BOS);
                    break;
                case MessageCenterMessageType.Ops:
                    _typeName = ResManager.LoadKDString("运维消息", "00223793000019797", SubSystemType.BOS);
                    break;
            }
            return _typeName;
        }
    }
}
