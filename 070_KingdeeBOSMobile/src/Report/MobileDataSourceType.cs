namespace Kingdee.BOS.Mobile.Report
{
    /// <summary>
    /// The data source of a mobile report table (the int MobileTableField.DataSourceType):
    /// 0 = its SQL data source, 1 = its easy-report setting (071 MobileDataSourceProvider reads it so).
    /// </summary>
    public enum MobileDataSourceType
    {
        SqlType = 0,
        EasyReport = 1
    }
}
