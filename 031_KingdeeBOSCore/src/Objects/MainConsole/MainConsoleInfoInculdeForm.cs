/*
 * Holds one main-console registration: form id, page id and message type; MainConsoleHelper caches
 * lists of these.
 */
namespace Kingdee.BOS.Core.Objects.MainConsole
{
    public class MainConsoleInfoInculdeForm
    {
        public string Formid { get; set; }

        public string Pageid { get; set; }

        /// <summary>
        /// 单据页对应的消息类型，用于控制进入单据页直接刷新
        /// </summary>
        public string InfoItemId { get; set; }
    }
}
