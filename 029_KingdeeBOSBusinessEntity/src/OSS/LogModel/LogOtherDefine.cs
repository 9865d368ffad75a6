/*
 * Gives the mobile light-app license log an invoking identifier equal to its LogType value.
 */
namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// 其他日志的调用标识（与同名日志类型同值）
    /// </summary>
    public enum LogOtherDefine
    {
        MobLightAppLicenseLog = (int)Enums.LogType.MobLightAppLicenseLog
    }
}
