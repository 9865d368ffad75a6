namespace Kingdee.BOS.Core.Report.EasyReport
{

    /// <summary>
    /// Easy report type
    /// </summary>
    public enum EasyReportType
    {
        /// <summary>
        /// Summary report
        /// </summary>
        Summary,

        /// <summary>
        /// Detail report
        /// </summary>
        Detail,

        /// <summary>
        /// Cross report
        /// </summary>
        Cross,
        PivotReport = 3
    }

    /// <summary>
    /// Field visible type
    /// </summary>
    public enum FieldVisibleType
    {
        /// <summary>
        /// Normal
        /// </summary>
        None,

        /// <summary>
        ///  Value displayed
        /// </summary>
        Disp = 3,
    }
}
