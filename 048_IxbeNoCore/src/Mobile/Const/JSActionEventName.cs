/*
 * Holds string keys that name custom events exchanged with mobile pages.
 */
namespace IxbeNo.Core.Mobile.Const
{
    public class JSActionEventName
    {
        public const string ActivePageId = "ActivePageId";

        /// <summary>
        /// 参图入口事件
        /// </summary>
        public const string Jdy_Cvp_ShowCVPFieldData = "Jdy_Cvp_ShowCVPFieldDataEventKey";
    }
}
