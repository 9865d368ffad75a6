/*
 * Collects the string keys that common filter code uses for toolbar buttons, panels, grids, tabs,
 * dialog buttons, global organization controls and JSON property names. All are public static
 * readonly fields, so callers read the values at run time and never assign them.
 */
namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// CommonFilterConst.cs
    /// 2016-04-29
    /// 常量定义
    /// </summary>
    public class CommonFilterConst
    {
        /// <summary>
        /// 保存
        /// </summary>
        public static readonly string ControlKey_SaveToolButton = "SaveScheme";

        /// <summary>
        /// 另存为
        /// </summary>
        public static readonly string ControlKey_SaveAsToolButton = "SaveAsScheme";

        /// <summary>
        /// Each value has to match the control key defined on the form exactly, so changing a
        /// string here breaks every lookup that uses it.
        /// </summary>
        public static readonly string ControlKey_ClearToolButton = "ClearScheme";

        /// <summary>
        /// 删除
        /// </summary>
        public static readonly string ControlKey_DeleteToolButton = "DeleteScheme";

        /// <summary>
        /// 编辑
        /// </summary>
        public static readonly string ControlKey_EditToolButton = "editScheme";

        /// <summary>
        /// 复制
        /// </summary>
        public static readonly string ControlKey_CopyToolButton = "CopyScheme";

        /// <summary>
        /// 发布
        /// </summary>
        public static readonly string ControlKey_PublishScheme = "PublishScheme";

        /// <summary>
        /// 发布h5
        /// </summary>
        public static readonly string ControlKey_PublishH5CardData = "PublishH5CardData";

        /// <summary>
        /// 隐藏
        /// </summary>
        public static readonly string ControlKey_SetHideScheme = "SetHideScheme";

        /// <summary>
        /// 常用方案
        /// </summary>
        public static readonly string ControlKey_SchemeList = "FSchemeList";

        /// <summary>
        /// 实体选择
        /// </summary>
        public static readonly string ControlKey_EntitySelect = "FEntitySelect";

        /// <summary>
        /// 自定义条件
        /// </summary>
        public static readonly string ControlKey_FilterGrid = "FFilterGrid";

        /// <summary>
        /// 批量录入条件
        /// </summary>
        public static readonly string ControlKey_BatchFilterGrid = "FBatchFilterGrid";

        /// <summary>
        /// 快捷过滤
        /// </summary>
        public static readonly string ControlKey_QkFilterPanel = "FQkFilterPanel";

        /// <summary>
        /// The field name says grid but the value ends in Panel, so callers should refer to the
        /// field rather than retype the string.
        /// </summary>
        public static readonly string ControlKey_SQLFilterGrid = "FSQLFilterPanel";

        /// <summary>
        /// 状态过滤
        /// </summary>
        public static readonly string ControlKey_StatusFilter = "FStatusFilter";

        public static readonly string ControlKey_PanelDown = "FPanelDown";

        public static readonly string ControlKey_CustomFilterPanel = "FCustomPanel";

        /// <summary>
        /// The tab keys below share the FTab prefix, but several values, such as FTab_P11, FTab_P21
        /// and FTab_P, carry no word from their field names.
        /// </summary>
        public static readonly string ControlKey_FTab = "FTab";

        public static readonly string ControlKey_FTab_Group = "FTab_Group";

        public static readonly string ControlKey_FTab_Custom = "FTab_Custom";

        public static readonly string ControlKey_FTab_Condition = "FTab_P11";

        public static readonly string ControlKey_FTab_BatchFilterGrid = "FTab_BatchFilterGrid";

        public static readonly string ControlKey_FTab_Sort = "FTab_P21";

        /// <summary>
        /// This value is a prefix of the two tab keys above it, so any code that compares keys by
        /// prefix rather than by equality would match all three.
        /// </summary>
        public static readonly string ControlKey_FTab_ShowHide = "FTab_P";

        public static readonly string ControlKey_Sort = "FSortSet";

        public static readonly string ControlKey_MaxRowCount = "FMaxRowCount";

        public static readonly string ControlKey_FieldShowHide = "FFieldShowHideSet";

        public static readonly string ControlKey_SummarySet = "FSummarySet";

        /// <summary>
        /// 全局条件控件名
        /// </summary>
        public static readonly string IsolationOrg = "FMainOrg";

        /// <summary>
        /// 全局条件归属组织控件名
        /// </summary>
        public static readonly string IsolationOrgList = "FOrgList";

        /// <summary>
        /// 是否全选归属组织
        /// </summary>
        public static readonly string IsSelectAllOrgList = "FSelectAllOrg";

        /// <summary>
        /// 确定按钮
        /// </summary>
        public static readonly string ControlKey_OKButton = "FBtnOK";
        /// <summary>
        /// 取消按钮
        /// </summary>
        public static readonly string ControlKey_CancelButton = "FBtnCancel";

        /// <summary>
        /// 列数据比较条件集合键
        /// </summary>
        public static readonly string JSONKey_CompareTypes = "CompareTypes";

        /// <summary>
        /// 列排序条件集合键
        /// </summary>
        public static readonly string JSONKey_SortTypes = "SortTypes";

        /// <summary>
        /// 列逻辑符集合键
        /// </summary>
        public static readonly string JSONKey_Logics = "Logics";

        /// <summary>
        /// 归属组织值
        /// </summary>
        public static readonly string ControlKey_OrgAffiliation = "FOrgAffiliation";

        /// <summary>
        /// These three keys differ only in their final letter, A, B or C, and are used next to the
        /// value entity key below.
        /// </summary>
        public static readonly string ControlKey_FilterKeyA = "FAdvFilterKeyA";

        public static readonly string ControlKey_FilterKeyB = "FAdvFilterKeyB";

        public static readonly string ControlKey_FilterKeyC = "FAdvFilterKeyC";

        public static readonly string ControlKey_FilterValueEntity = "FAdvFilterValues";
    }
}
