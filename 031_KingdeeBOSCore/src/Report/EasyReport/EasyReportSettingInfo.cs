using System;

namespace Kingdee.BOS.Core.Report.EasyReport
{
    /// <summary>
    /// 简易报表设置 (EasyReportFormBase.SettingInfo).
    /// </summary>
    [Serializable]
    public class EasyReportSettingInfo
    {
    }
}
