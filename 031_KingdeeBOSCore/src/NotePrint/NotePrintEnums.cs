/*
 * Enumerations and key constants for note printing, Excel printing, export and print tracking,
 * plus a small interface that returns image bytes. Several enums declare alias names that share a
 * value with an earlier member, so either name parses to the same value. Some enums use powers of
 * two and can be combined bitwise, but only IgnoreType carries [Flags].
 */
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// Values step by five (0, 5, 10), so casting a consecutive index into this type does not
    /// produce the members.
    /// </summary>
    public enum BackgroudPrintActionType
    {
        Print = 0,
        NoteExport = 5,
        ListExport = 10
    }

    public enum BackgroundPrintTaskStatus
    {
        Waiting = 0,
        Doing = 1,
        Completed = 2,
        Failure = 3
    }

    public enum DataSourceType
    {
        Normal = 0,
        Custom = 1,
        Stamp = 2,
        Workflow = 3
    }

    /// <summary>
    /// Each value is a distinct power of two, so actions can be OR-combined and tested with bitwise
    /// AND. For example, Print | Preview is 3, and without [Flags], ToString on that value returns
    /// "3".
    /// </summary>
    public enum ExcelPrintAction
    {
        None = 0,
        Print = 1,
        Preview = 2,
        PrintMerge = 4,
        PreviewMerge = 8,
        Export = 16,
        Edit = 32,
        DesignPreview = 64,
        NewTemplate = 128,
        ExportMerge = 256,
        ExportOneByOne = 512,
        DefaultTemplatePreview = 1024,
        DefaultTemplatePrint = 2048,
        InvokeEdeShare = 4096,
        Share = 8192,
        Detail = 16384,
        Download = 32768,
        ExportAdv = 65536,
        ExportStruMode = 131072,
        PrintPreview = 262144
    }

    /// <summary>
    /// Pdf and EXCELX alias PDF and XLSX, but Excel is a separate value, 3, so Excel and XLSX do
    /// not compare equal.
    /// </summary>
    public enum ExportFileType
    {
        XLSX = 0,
        XLS = 1,
        PDF = 2,
        Pdf = PDF,
        EXCELX = XLSX,
        Excel = 3
    }

    public enum ExportSourceType
    {
        Other = 0,
        Operation = 1,
        Workflow = 2,
        Export = 3,
        ListExport = 4,
        ReportExport = 5
    }

    public enum ExportType
    {
        ByPage = 0,
        ByContent = 1,
        Merge = 2,
        MulFile = 3,
        BillTempId = 4,
        DynamicPaper = 5,
        Export = 6,
        OnlyContent = 7,
        /// <summary>按套打模板引出. 8 is the next free number, chosen without evidence.</summary>
        PrintTemplate = 8,
        /// <summary>引出为文件. 9 is the next free number, chosen without evidence.</summary>
        File = 9
    }

    /// <summary>
    /// 获取图片字节接口
    /// </summary>
    public interface IGetImageByte
    {
        byte[] GetImageByte();
    }

    /// <summary>
    /// Combine values with bitwise OR; IgnorePrintCount | IgnoreCheckApproved is 3. HasFlag(None)
    /// is true for every value, so test for None by equality.
    /// </summary>
    [Flags]
    public enum IgnoreType
    {
        None = 0,
        IgnorePrintCount = 1,
        IgnoreCheckApproved = 2
    }

    public enum MemberType
    {
        None = 0,
        FixedText = 1,
        SystemVariables = 2,
        BaseData = 3,
        Field = 4
    }

    /// <summary>
    /// 套打按钮标识常量
    /// </summary>
    public static class NotePrintKeyConst
    {
        /// <summary>
        /// PrintFromPreviewFlag below is this text with NOTE_PREVIEW_ in front. The two literals
        /// are written out separately, so editing one leaves the other unchanged.
        /// </summary>
        public const string PrintFromPreview = "kd_tbPrintFromPreview_CloseAfter";
        public const string Print = "tbPrint";
        public const string PageSetup = "tbPageSetup";
        public const string First = "tbFirst";
        public const string Previous = "tbPrevious";
        public const string Next = "tbNext";
        public const string Last = "tbLast";
        public const string ZoomOut = "tbZoomOut";
        public const string ZoomIn = "tbZoomIn";
        public const string Close = "tbClose";
        public const string Zoom = "tbZoom";
        public const string Visible = "visible";
        public const string PrintFromPreviewFlag = "NOTE_PREVIEW_kd_tbPrintFromPreview_CloseAfter";
    }

    public enum NotePrintOperationType
    {
        /// <summary>
        /// None is -1, so default(NotePrintOperationType) and any unassigned field hold Continuous
        /// (0), not None.
        /// </summary>
        None = -1,
        Continuous = 0,
        Merge = 5
    }

    public enum NotePrintTemplateType
    {
        NotePrint = 0,
        ExcelPrint = 1
    }

    /// <summary>
    /// Normal and MoveRptBook alias NormalNotePrint (1) and MoveRptPrint (2); PrintData and
    /// RemoteFile continue at 3 and 4.
    /// </summary>
    public enum PagePersistentType
    {
        BackgroundPrint = 0,
        NormalNotePrint = 1,
        MoveRptPrint = 2,
        Normal = NormalNotePrint,
        MoveRptBook = MoveRptPrint,
        PrintData = 3,
        RemoteFile = 4
    }

    public enum PrintActionStatus
    {
        PrintActionToClient = 0,
        PrintActionCompleted = 1
    }

    /// <summary>
    /// This enum has the same power-of-two layout as ExcelPrintAction; for example, Print | Export
    /// is 65.
    /// </summary>
    public enum PrintActionType
    {
        None = 0,
        Print = 1,
        Preview = 2,
        PrintMerge = 4,
        PrintMergePreview = 8,
        NonPrintOrPreview = 16,
        QuickPrint = 32,
        Export = 64
    }

    public enum PrintCountControlType
    {
        None = 0,
        billGlobalControl = 1,
        billTypeControl = 2
    }

    public enum PrintExportForEmailInfoSource
    {
        Default = 0,
        ManualSend = 1
    }

    public enum PrintExportType
    {
        Default = 0,
        SelectedEntity = 1,
        SelectedSubEntity = 2
    }

    public enum PrintLicType
    {
        None = 0,
        PublicCloud = 1,
        DemoVersion = 2,
        SubscriptOfficialLic = 3,
        OfficialLic = 4,
        TimeLimitedLic = 5,
        /// <summary>
        /// Demo and Temporary alias DemoVersion (2) and TimeLimitedLic (5).
        /// </summary>
        Demo = DemoVersion,
        Temporary = TimeLimitedLic
    }

    public enum PrintOperation
    {
        Export = 0,
        PrintSmart = 1
    }

    public enum PrintOperationType
    {
        Default = 0,
        AdvancedSetting = 1,
        SelectTempate = 2
    }

    public enum PrintStatus
    {
        UnPrint = 0,
        Printing = 1,
        Printed = 2
    }

    public enum PrintType
    {
        NotePrint = 0,
        WNReport = 1,
        ExcelPrint = 2,
        // 同值的其他名称
        Note = NotePrint,
        /// <summary>
        /// Value 0 has four names, 1 has two and 2 has three. ToString on such a value may return
        /// any of its names, so storing the number is steadier than storing the name.
        /// </summary>
        NoteType = NotePrint,
        NormalPrint = NotePrint,
        Report = WNReport,
        Excel = ExcelPrint,
        ExcelType = ExcelPrint,
        /// <summary>
        /// 胸卡（打印类型设置"1"）
        /// </summary>
        Badge = 3,
        /// <summary>
        /// 标签（打印类型设置"2"）
        /// </summary>
        Tag = 4
    }

    public enum SaveUserOption
    {
        CurUser = 0,
        SpecificUsers = 1,
        GlobalConfig = 2
    }

    public enum TemplateEnableValueType
    {
        Default = 0,
        User = 1,
        Organization = 2,
        Role = 3
    }

    public enum TemplateOrderType
    {
        None = 0,
        Name = 1
    }

    /// <summary>
    /// This NotePrint is 1, while NotePrintTemplateType.NotePrint and PrintType.NotePrint are 0. A
    /// direct cast between these enums therefore does not keep the meaning.
    /// </summary>
    public enum TemplateType
    {
        None = 0,
        NotePrint = 1,
        Report = 2,
        Excel = 3
    }

    public enum TrackExportType
    {
        [Description("未定义")]
        None = 0,
        [Description("导出PDF")]
        ExportPdf = 1,
        [Description("套打导出Excel 97-2003")]
        ExportXls = 2,
        [Description("套打导出Excel 2007-2010")]
        ExportXlsx = 3,
        /// <summary>
        /// The aliases Pdf and NotExport have no Description attribute of their own. Reading the
        /// attribute through the alias field finds nothing, and ToString on 1 or 0 may return
        /// either name.
        /// </summary>
        Pdf = ExportPdf,
        NotExport = None
    }

    public enum TrackPrintType
    {
        [Description("未定义")]
        None = 0,
        [Description("预览")]
        Preview = 1,
        [Description("打印")]
        Print = 2
    }

    public enum ViewSessionType
    {
        Session = 0,
        ConcurrentSession = 1
    }
}
