/*
 * A dynamic-object data entity carrying one card message: its JSON content in Data and the warning
 * item it belongs to. The constructor gives Data an empty JSONObject, so it is never null from the
 * start.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class SendWarnCardMessage:DynamicObject
    {
        /// <summary>
        /// 卡片消息内容
        /// </summary>
        public JSONObject Data { get; set; }
        /// <summary>
        /// 预警消息项目
        /// </summary>
        public WarnMessageItem WarnMessageItem { get; set; }

        public SendWarnCardMessage(DynamicObjectType dt) : base(dt)
        {
            Data = new JSONObject();
        }
    }
}
