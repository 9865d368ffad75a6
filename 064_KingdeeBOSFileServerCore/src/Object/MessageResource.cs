/*
 * Supplies a localized message, loaded through the resource manager on every read, telling the
 * user the traffic storage is used up.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.FileServer.Core.Object
{
    public class MessageResource
    {
        /// <summary>
        /// 用于判断转换获取的状态值为1时控制提示信息
        /// </summary>
        public static string FlowControlledMessage
        {
            get
            {
                return ResManager.LoadKDString("流量存储已用尽，请联系销售人员进行购买。", "0025466000004620", SubSystemType.BOS);
            }
        }
    }
}
