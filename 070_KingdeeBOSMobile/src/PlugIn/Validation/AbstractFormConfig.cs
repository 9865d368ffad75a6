using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Mobile.PlugIn.Validation
{
    /// <summary>
    /// The configuration of a form page that is sent to the client when the page opens; the web
    /// form framework's form configs derive from it and build it (071 MobileConfig/MobileListConfig).
    /// </summary>
    public abstract class AbstractFormConfig
    {
        public abstract JSONObject GetOpenConfig();
    }
}
