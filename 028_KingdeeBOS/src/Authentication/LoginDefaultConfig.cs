/*
 * Exposes a default login name and a default password as read-only static properties. Each read
 * calls EncryptConfigurationUtils.GetValue with a fixed configuration key.
 */
using Kingdee.BOS.Configuation.EncryptConfiguration;

namespace Kingdee.BOS.Authentication
{
    public static class LoginDefaultConfig
    {
        public static string LoginDefaultName
        {
            get
            {
                return EncryptConfigurationUtils.GetValue("BAS_SYS_INITIALIZE_USDEFAULT");
            }
        }
        public static string LoginDefaultPWD
        {
            get
            {
                return EncryptConfigurationUtils.GetValue("BAS_WEBAPI_AUTH_USDEFAULT_MPD");
            }
        }
    }
}
