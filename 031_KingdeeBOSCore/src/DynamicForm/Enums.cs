namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 流式布局控件类型
    /// </summary>
    public enum FluidCtrlType
    {
        /// <summary>
        /// The numbers are stored in layout metadata.
        /// </summary>
        Default = 0,
        FieldSet = 1,
        Field = 2,
        FixedFieldSet = 3
    }

    /// <summary>
    /// 表单操作
    /// </summary>
    public enum FormOperationEnum
    {
        /// <summary>
        /// The numbers are fixed and may be stored, so add new operations at the end.
        /// </summary>
        New = 0,
        Delete = 1,
        Edit = 2,
        View = 3,
        Draft = 4,
        Save = 5,
        Submit = 6,
        Audit = 7,
        UnAudit = 8,
        Cancel = 9,
        UnCancel = 10,
        Close = 11,
        Push = 12,
        Draw = 13,
        Refresh = 14,
        Forbid = 15,
        Enable = 16,
        Copy = 17,
        Filter = 18,
        PrintPreview = 19,
        Print = 20,
        Export = 21,
        ExportData = 22,
        ImportData = 23,
        DoNothing = 24,
        Allocate = 25,
        TrackUp = 26,
        TrackDown = 27,
        FlexClose = 28,
        ExportDataByImportTemplate = 29,
        PrintPreviewSelect = 30,
        PrintSelect = 31,
        ImportTemplateSetting = 32,
        ExportSetting = 33,
        CancelAssign = 34,
        DiversionSource = 35,
        ViewLinkDown = 36,
        ViewLinkSource = 37,
        /// <summary>单据转换（下推/选单）. 38 is the next free number, chosen without evidence.</summary>
        Convert = 38,
        /// <summary>状态转换（禁用）. 39 is the next free number, chosen without evidence.</summary>
        StatusConvertDisable = 39,
        /// <summary>返回. 40 is the next free number, chosen without evidence.</summary>
        Return = 40,
        /// <summary>批量新增. 41 is the next free number, chosen without evidence.</summary>
        BatchCreate = 41,
        /// <summary>批量下推. 42 is the next free number, chosen without evidence.</summary>
        BatchPush = 42,
        /// <summary>批量结转. 43 is the next free number, chosen without evidence.</summary>
        BatchTransferNew = 43,
        /// <summary>生成. 44 is the next free number, chosen without evidence.</summary>
        Build = 44,
        /// <summary>修改批号. 45 is the next free number, chosen without evidence.</summary>
        ChangeLotNo = 45,
        /// <summary>分录转换. 46 is the next free number, chosen without evidence.</summary>
        ConvertBillEntry = 46,
        /// <summary>新建. 47 is the next free number, chosen without evidence.</summary>
        Create = 47,
        /// <summary>自定义操作. 48 is the next free number, chosen without evidence.</summary>
        CustomAct = 48,
        /// <summary>批量替换. 49 is the next free number, chosen without evidence.</summary>
        MultiReplace = 49,
        /// <summary>生产领料. 50 is the next free number, chosen without evidence.</summary>
        PRDTOPICK = 50,
        /// <summary>按分录下推. 51 is the next free number, chosen without evidence.</summary>
        PushByEntryId = 51,
        /// <summary>工艺路线. 52 is the next free number, chosen without evidence.</summary>
        Route = 52,
        /// <summary>目标单. 53 is the next free number, chosen without evidence.</summary>
        Targets = 53,
        /// <summary>查看生产追溯. 54 is the next free number, chosen without evidence.</summary>
        ViewMftTrace = 54,
        /// <summary>预览（同PrintPreview）</summary>
        Preview = PrintPreview,
        /// <summary>批量打印. 55 is the next free number, chosen without evidence.</summary>
        BatchPrint = 55,
        /// <summary>强制结案. 56 is the next free number, chosen without evidence.</summary>
        ForceClose = 56,
        /// <summary>方案设置. 57 is the next free number, chosen without evidence.</summary>
        SlnSet = 57,
        /// <summary>反完工. 58 is the next free number, chosen without evidence.</summary>
        UndoToFinish = 58,
        /// <summary>反计划. 59 is the next free number, chosen without evidence.</summary>
        UndoToPlan = 59,
        /// <summary>反计划确认. 60 is the next free number, chosen without evidence.</summary>
        UndoToPlanConfirm = 60,
        /// <summary>反下达. 61 is the next free number, chosen without evidence.</summary>
        UndoToRelease = 61,
        /// <summary>反开工. 62 is the next free number, chosen without evidence.</summary>
        UndoToStart = 62,
        /// <summary>新增（its own number, so ToString() gives "AddNew"）. 63 is the next free number, chosen without evidence.</summary>
        AddNew = 63,
        /// <summary>修改（同Edit）</summary>
        Modify = Edit
    }

    /// <summary>
    /// 表单操作类型标识
    /// </summary>
    public enum FormOperationTypeID
    {
        /// <summary>
        /// Type ids are not in order, for example UnAudit is 26; keep the exact values.
        /// </summary>
        None = 0,
        Audit = 1,
        UnAudit = 26,
        New = 6,
        Edit = 5,
        View = 10
    }
}
