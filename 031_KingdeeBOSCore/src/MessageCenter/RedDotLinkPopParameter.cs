using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 红点消息跳转弹出全参数
    /// </summary>
    public class RedDotLinkPopParameter
    {
        public RedDotLinkPopParameter()
        {
            // Created up front so callers can add form parameters without a null check. Keys use
            // the default case-sensitive comparer.
            ShowFromParas = new Dictionary<string, string>();
        }
        /// <summary>
        /// 显示的formId
        /// </summary>
        public string ShowFormId { get; set; }
        /// <summary>
        /// 显示的Form的参数集合
        /// </summary>
        public Dictionary<string, string> ShowFromParas { get; set; }
        /// <summary>
        /// 跳转的链接地址
        /// </summary>
        public string LinkUrl { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public int MessageType { get; set; }
        /// <summary>
        /// 消息ID
        /// </summary>
        public string MesId { get; set; }
        /// <summary>
        /// 消息分类ID
        /// </summary>
        public string MesSourceId { get; set; }
         
        
    }
}
