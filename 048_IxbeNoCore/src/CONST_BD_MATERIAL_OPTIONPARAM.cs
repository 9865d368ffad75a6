/*
 * String constants for a material option-parameter form, grouped by nested static classes. These
 * are the head entity's field keys, most paired with an ORM_ name; the page control keys; an entry
 * entity listing summary fields; and the bill toolbar's save and close buttons. Every member is a
 * const string, so the values are compiled into each caller and changing one needs callers
 * rebuilt. Nothing here holds state or runs code.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;

/// <summary>
/// 常量类：物料基础资料通用参数
/// </summary>
public static class CONST_BD_MATERIAL_OPTIONPARAM
{
    /// <summary>
    /// 常量类：基本信息
    /// </summary>
    public static class CONST_FBillHead
    {
        /// <summary>
        /// Key of the head entity. The paired ENTITY_ORM_ value below is a different name
        /// altogether, not the key with its F dropped, so the two cannot be derived from each
        /// other.
        /// </summary>
        public const string ENTITY_FBillHead = "FBillHead";
        /// <summary>
        /// Paired name for the head entity; use this one, not ENTITY_FBillHead, where an ORM_ style
        /// name is expected.
        /// </summary>
        public const string ENTITY_ORM_BillUserParameter = "BillUserParameter";

        /// <summary>
        /// 冻结列数
        /// </summary>
        public const string KEY_FFreezeColumn = "FFreezeColumn";
        /// <summary>
        /// Here the ORM_ value is the key with its leading F removed: FFreezeColumn gives
        /// FreezeColumn.
        /// </summary>
        public const string ORM_FreezeColumn = "FreezeColumn";

        /// <summary>
        /// 保存并下新增
        /// </summary>
        public const string KEY_FSaveAndNew = "FSaveAndNew";
        /// <summary>
        /// From this field on, most ORM_ values keep the F and equal their KEY_ value exactly, e.g.
        /// both are FSaveAndNew. Do not strip the F by rule when building these names; read the
        /// constant.
        /// </summary>
        public const string ORM_FSaveAndNew = "FSaveAndNew";

        /// <summary>
        /// 保存并提交
        /// </summary>
        public const string KEY_FSaveAndSubmit = "FSaveAndSubmit";
        public const string ORM_FSaveAndSubmit = "FSaveAndSubmit";

        /// <summary>
        /// 显示过滤表头
        /// </summary>
        public const string KEY_FIsShowFilter = "FIsShowFilter";
        public const string ORM_FIsShowFilter = "FIsShowFilter";

        /// <summary>
        /// 显示明细到F8
        /// </summary>
        public const string KEY_FDspDetailToF8 = "FDspDetailToF8";
        public const string ORM_FDspDetailToF8 = "FDspDetailToF8";

        /// <summary>
        /// 批量填充空白单元格
        /// </summary>
        public const string KEY_FBatchFillIsNull = "FBatchFillIsNull";
        public const string ORM_FBatchFillIsNull = "FBatchFillIsNull";

        /// <summary>
        /// 跟踪整单数据
        /// </summary>
        public const string KEY_FTrackWholeBill = "FTrackWholeBill";
        public const string ORM_FTrackWholeBill = "FTrackWholeBill";

        /// <summary>
        /// 合并表头
        /// </summary>
        public const string KEY_FMegerHeader = "FMegerHeader";
        public const string ORM_FMegerHeader = "FMegerHeader";

        /// <summary>
        /// 冻结前列
        /// </summary>
        public const string KEY_FPreForzen = "FPreForzen";
        public const string ORM_FPreForzen = "FPreForzen";

        /// <summary>
        /// 冻结后列
        /// </summary>
        public const string KEY_FForzen = "FForzen";
        public const string ORM_FForzen = "FForzen";

        /// <summary>
        /// 区分双色
        /// </summary>
        public const string KEY_FColorDiff = "FColorDiff";
        public const string ORM_FColorDiff = "FColorDiff";

        /// <summary>
        /// 禁止自动调整列表列宽
        /// </summary>
        public const string KEY_FForbidAutoList = "FForbidAutoList";
        public const string ORM_FForbidAutoList = "FForbidAutoList";

        /// <summary>
        /// 禁止列表列宽自动调整按钮
        /// </summary>
        public const string KEY_FForbidAutoList2Filter = "FForbidAutoList2Filter";
        public const string ORM_FForbidAutoList2Filter = "FForbidAutoList2Filter";

        /// <summary>
        /// 自动保存列表布局
        /// </summary>
        public const string KEY_FAutoSaveLayout = "FAutoSaveLayout";
        public const string ORM_FAutoSaveLayout = "FAutoSaveLayout";

        /// <summary>
        /// 数据用内码查看
        /// </summary>
        public const string KEY_FSelectByBillId = "FSelectByBillId";
        /// <summary>
        /// Back to the dropped-F form: FSelectByBillId pairs with SelectByBillId, unlike its
        /// neighbours that keep the F.
        /// </summary>
        public const string ORM_SelectByBillId = "SelectByBillId";

        /// <summary>
        /// 显示单据序号
        /// </summary>
        public const string KEY_FAllowDspSeq = "FAllowDspSeq";
        public const string ORM_FAllowDspSeq = "FAllowDspSeq";

        /// <summary>
        /// 禁止操作时刷新列表数据
        /// </summary>
        public const string KEY_FForbidOpRefleshData = "FForbidOpRefleshData";
        public const string ORM_FForbidOpRefleshData = "FForbidOpRefleshData";

        /// <summary>
        /// 数值为零不显示
        /// </summary>
        public const string KEY_FZeroNotDisp = "FZeroNotDisp";
        public const string ORM_FZeroNotDisp = "FZeroNotDisp";

        /// <summary>
        /// 显示明细数据
        /// </summary>
        public const string KEY_FDisplayChildData = "FDisplayChildData";
        /// <summary>
        /// Dropped-F form again, DisplayChildData, while the FSubmitAndAudit pair after it keeps
        /// the F.
        /// </summary>
        public const string ORM_DisplayChildData = "DisplayChildData";

        /// <summary>
        /// 提交时直接审核
        /// </summary>
        public const string KEY_FSubmitAndAudit = "FSubmitAndAudit";
        public const string ORM_FSubmitAndAudit = "FSubmitAndAudit";

        /// <summary>
        /// 物料新增时强制弹出模板选择页面
        /// </summary>
        public const string KEY_FShowSelectTemplate = "FShowSelectTemplate";
        public const string ORM_FShowSelectTemplate = "FShowSelectTemplate";

        /// <summary>
        /// 单据列表打开时强制弹出模板选择页面
        /// </summary>
        public const string KEY_FListShowSelectTemplate = "FListShowSelectTemplate";
        public const string ORM_FListShowSelectTemplate = "FListShowSelectTemplate";

        /// <summary>
        /// 显示页签序号
        /// </summary>
        public const string KEY_FShowEntitySeq = "FShowEntitySeq";
        public const string ORM_FShowEntitySeq = "FShowEntitySeq";

        /// <summary>
        /// 列表显示前多少量单据
        /// </summary>
        public const string KEY_FDspListBillCount = "FDspListBillCount";
        public const string ORM_FDspListBillCount = "FDspListBillCount";

        /// <summary>
        /// 单据列表提交时自动审核
        /// </summary>
        public const string KEY_FListSubmitAndAudit = "FListSubmitAndAudit";
        public const string ORM_FListSubmitAndAudit = "FListSubmitAndAudit";
        /// <summary>
        /// These three keys and their names are all upper case and have no doc comment. Their ORM_
        /// values still drop the leading F, e.g. FMATERIALNAME gives MATERIALNAME, so string
        /// comparisons must match this casing.
        /// </summary>
        public const string KEY_FMATERIALNAME = "FMATERIALNAME";
        public const string ORM_MATERIALNAME = "MATERIALNAME";
        public const string KEY_FMNEMONICCODE = "FMNEMONICCODE";
        public const string ORM_MNEMONICCODE = "MNEMONICCODE";
        public const string KEY_FSPECIFICATION = "FSPECIFICATION";
        public const string ORM_SPECIFICATION = "SPECIFICATION";

        /// <summary>
        /// 启用物料模板
        /// </summary>
        public const string KEY_FEnableMaterialTemplate = "FEnableMaterialTemplate";
        /// <summary>
        /// The last three head fields all use the dropped-F form for their ORM_ names.
        /// </summary>
        public const string ORM_EnableMaterialTemplate = "EnableMaterialTemplate";

        /// <summary>
        /// 列表是否显示模板维度
        /// </summary>
        public const string KEY_FDisplayTemplateList = "FDisplayTemplateList";
        public const string ORM_DisplayTemplateList = "DisplayTemplateList";

        /// <summary>
        /// 同步多组织计量换算率
        /// </summary>
        public const string KEY_FAsyCopyMtrlUnitConvert = "FAsyCopyMtrlUnitConvert";
        public const string ORM_AsyCopyMtrlUnitConvert = "AsyCopyMtrlUnitConvert";

    }

    /// <summary>
    /// 常量类：页面部件
    /// </summary>
    public static class CONST_FControl
    {
        /// <summary>
        /// Key of the bill form as a whole; the same _Bill value is used in the material template
        /// constants above.
        /// </summary>
        public const string KEY__Bill = "_Bill";
        /// <summary>
        /// Key of the tab container; FTab_Common and FTab_Business below are its pages.
        /// </summary>
        public const string KEY_FTab = "FTab";

        /// <summary>
        /// 常规
        /// </summary>
        public const string KEY_FTab_Common = "FTab_Common";

        /// <summary>
        /// 框架的挂接处，关于框架用户使用，请参考《开发指南-界面-页面布局》大纲“框架规范-标准BOS窗体样式介绍”。
        /// </summary>
        public const string KEY_FPanel = "FPanel";

        /// <summary>
        /// 物料基础资料标题栏
        /// </summary>
        public const string KEY_FBillTitle = "FBillTitle";

        /// <summary>
        /// 列表单据
        /// </summary>
        public const string KEY_FListTitle = "FListTitle";

        /// <summary>
        /// 结果选项
        /// </summary>
        public const string KEY_FGropTitle = "FGropTitle";

        /// <summary>
        /// 单据页面
        /// </summary>
        public const string KEY_FBillPanel = "FBillPanel";

        /// <summary>
        /// 列表页面
        /// </summary>
        public const string KEY_FListPanel = "FListPanel";

        /// <summary>
        /// 匹配选项_面板
        /// </summary>
        public const string KEY_FSelPanel = "FSelPanel";

        /// <summary>
        /// 标准-列表显示汇总字段页签
        /// </summary>
        public const string KEY_FTab_Bos_ListSummaryField = "FTab_Bos_ListSummaryField";

        /// <summary>
        /// 显示汇总字段
        /// </summary>
        public const string KEY_FListSummaryFieldPanel = "FListSummaryFieldPanel";

        /// <summary>
        /// 业务
        /// </summary>
        public const string KEY_FTab_Business = "FTab_Business";

        /// <summary>
        /// 启用组织维度设置
        /// </summary>
        public const string KEY_FRepeatTitle = "FRepeatTitle";

        /// <summary>
        /// 启用模板维度设置
        /// </summary>
        public const string KEY_FRepeatTitle1 = "FRepeatTitle1";

        /// <summary>
        /// 前端必录项
        /// </summary>
        public const string KEY_FGropTitle1 = "FGropTitle1";

    }

    /// <summary>
    /// 常量类：
    /// </summary>
    public static class CONST_FListSummaryFieldEntity
    {
        /// <summary>
        /// Key of the entry entity that lists summary fields. Its rows are identified by
        /// KEY_FEntryID, which has no ORM_ pair, while the other three fields each have one.
        /// </summary>
        public const string ENTITY_FListSummaryFieldEntity = "FListSummaryFieldEntity";
        /// <summary>
        /// Paired name for the summary field entry, the key with its F dropped.
        /// </summary>
        public const string ENTITY_ORM_ListSummaryFieldEntity = "ListSummaryFieldEntity";

        /// <summary>
        /// 分录ID
        /// </summary>
        public const string KEY_FEntryID = "FEntryID";

        /// <summary>
        /// 列标识
        /// </summary>
        public const string KEY_FFieldKey = "FFieldKey";
        /// <summary>
        /// Column identifier of a summary row; ORM_ name drops the F.
        /// </summary>
        public const string ORM_FieldKey = "FieldKey";

        /// <summary>
        /// 列名称
        /// </summary>
        public const string KEY_FFieldText = "FFieldText";
        /// <summary>
        /// Column display name of a summary row.
        /// </summary>
        public const string ORM_FieldText = "FieldText";

        /// <summary>
        /// 列表显示汇总字段
        /// </summary>
        public const string KEY_FListSummaryCheckBox = "FListSummaryCheckBox";
        /// <summary>
        /// Check box per summary row; ORM_ name drops the F like the other entry fields.
        /// </summary>
        public const string ORM_ListSummaryCheckBox = "ListSummaryCheckBox";

    }

    /// <summary>
    /// 常量类：单据工具栏菜单
    /// </summary>
    public static class CONST_FMenuBill
    {
        /// <summary>
        /// 工具条
        /// </summary>
        public const string KEY_ToolBar = "ToolBar";

        /// <summary>
        /// 保存
        /// </summary>
        public const string KEY_tbnSave = "tbnSave";

        /// <summary>
        /// 关闭
        /// </summary>
        public const string KEY_tbnClose = "tbnClose";

    }
}
