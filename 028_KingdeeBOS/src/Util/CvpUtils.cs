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
                return KDConfiguration.Current != null && bool.TryParse(KDConfiguration.Current.GetAppSettingItemValue("StopUseCvp"), out value) && value;
            }
        }
    }
}
