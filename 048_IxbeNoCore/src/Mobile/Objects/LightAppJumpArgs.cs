/*
 * Identifies the light app to open and the URL parameters passed to it.
 */
namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 原生页面跳转轻应用
    /// </summary>
    public class LightAppJumpArgs
    {
        public string AppId { get; set; }

        public string AppName { get; set; }
        public string UrlParam { get; set; }
    }
}
