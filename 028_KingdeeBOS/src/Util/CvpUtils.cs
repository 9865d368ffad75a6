/*
 * Reads the Cvp on/off switch from configuration and turns a CvpSetting into the value stored for
 * a field.
 */
namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 字段值保护（Cvp）工具
    /// </summary>
    public static class CvpUtils
    {
        /// <summary>
        /// 是否停用字段值保护：appSettings中StopUseCvp为true时停用，默认不停用
        /// </summary>
        public static bool StopUseCvp
        {
            get
            {
                bool value;
                // With no configuration, a missing item, or text that bool.TryParse does not read
                // as true, the result is false.
                return KDConfiguration.Current != null && bool.TryParse(KDConfiguration.Current.GetAppSettingItemValue("StopUseCvp"), out value) && value;
            }
        }

        /// <summary>
        /// 值按字段的Cvp提供者转换后存放的形式（用于拼过滤条件）。本系统中没有注册任何提供者，存放的就是原值
        /// </summary>
        public static string EnCvp(CvpSetting setting)
        {
            return setting == null ? null : setting.Value;
        }
    }
}
