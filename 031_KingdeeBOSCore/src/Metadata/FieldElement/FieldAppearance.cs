/*
 * Describes how one field looks and behaves in forms, lists and filters, and turns those settings
 * into JSON for the client. Visibility and lock questions are answered by testing bits of the
 * inherited Visible and Locked masks. CreateControl wraps the input from CreateEditorControl in a
 * labelled container, and CreateColumns builds a list column whose editor comes from the same
 * method; the filter editors also start from it. The Field back-reference must be set before
 * CreateColumns or GetCellBindStateCore runs: the first throws without it and the second uses it
 * unchecked. Check adds a warning when a header field's label is wider than the field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FieldFormatOutput;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// Presentation counterpart of a Field, linked through the Field property; subclasses override
    /// the virtual editor, column and formatting methods to change rendering.
    /// </summary>
    [Serializable]
    public class FieldAppearance : ControlAppearance
    {
        #region 常量
        /// <summary>
        /// 显示值字段名
        /// </summary>
        public const string FS_VALUE = "value";
        /// <summary>
        /// 编码字段名
        /// </summary>
        public const string FS_NUMBER = "number";
        /// <summary>
        /// 名称字段名
        /// </summary>
        public const string FS_NAME = "name";
        /// <summary>
        /// 主键字段名
        /// </summary>
        public const string FS_KEY = "key";
        /// <summary>
        /// 智能标记码显示值字段名
        /// </summary>
        public const string FS_MKVAL = "MkVal";
        /// <summary>
        /// 是否是智能标记码字段
        /// </summary>
        public const string FS_ISMK = "IsMk";
        /// <summary>
        /// 智能标记码表现形式值字段名
        /// </summary>
        public const string FS_MKMODEL = "MkModel";
        #endregion
        /// <summary>
        /// Chains with an empty key, so a default-built instance is never a flex sub-field until
        /// Key is assigned.
        /// </summary>
        public FieldAppearance() : this("")
        {

        }
        /// <param name="key"></param>
        public FieldAppearance(string key)
            : base(key)
        {
            // Starts true to match the DefaultValue(true) declared on LableHyperlink.
            LableHyperlink = true;
            // ColIndex starts at -1 rather than 0.
            ColIndex = -1;
            ListColumnStyle = 0;
            ListColumnDspTips = 0;
            BlAppLstColStyle = 0;
            // The default list width is stored under locale 2052 as "100", the same value
            // ShouldSerializeListDefaultWidth treats as default, so a fresh instance does not
            // write it out.
            this.ListDefaultWidth = new LocaleValue();
            this.ListDefaultWidth[2052] = "100";
            // Calls StartsWith on the key, so the key passed in must not be null; "$$abc" gives
            // true and "abc" gives false.
            this.IsFlexSubField = key.StartsWith("$$");
        }
        /// <summary>
        /// 是否是弹性域子字段，弹性域子字段的Key属性用特殊字符“$$”开头
        /// </summary>

        public bool IsFlexSubField
        {
            // The setter is private; the constructor and the Key setter are the only places that
            // keep this flag in step with the key.
            get;
            private set;
        }
        [SimpleProperty]
        public override string Key
        {
            get
            {
                return base.Key;
            }
            set
            {
                // The flag is recomputed before the base key changes; a null value throws here and
                // leaves the base key unchanged.
                this.IsFlexSubField = value.StartsWith("$$");
                base.Key = value;
            }
        }

        /// <summary>
        /// 字段对象。该属性用于在字段对象和字段表现对象之间建立相互引用
        /// </summary>
        public virtual Field Field
        {
            // The back-reference may be null; CreateControl and CreateEditorControl check for
            // that, but CreateColumns throws and GetCellBindStateCore dereferences it directly.
            get;set;
        }

        /// <summary>
        /// 标签文字颜色
        /// </summary>
        [SimpleProperty]
        public string LabelColor
        {
            get;
            set;
        }

        /// <summary>
        /// 是否隐藏批量设置按钮
        /// </summary>
        [SimpleProperty]
        public bool HideBatchCheck
        {
            get;
            set;
        }

        public string FrameBorderColor
        {
            get;
            set;
        }

        /// <summary>
        /// 是否作为超链接
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty]
        public bool IsHyperlink
        {
            get; set;
        }

        /// <summary>
        /// 表单F7超链接
        ///  true表示Label上的链接，false（只显示单据体字段）
        /// </summary>
        [SimpleProperty]
        [DefaultValueAttribute(true)]
        public bool LableHyperlink
        {
            get; set;
        }

        #region 多态行为
        public bool IsAuditVisible()
        {

            // Visible is a bit mask and this tests bit 16 only; with Visible = 18, this returns
            // true and IsListVisible is also true because 18 & 2 = 2.
            return (this.Visible & 16) == 16;
        }


        /// <summary>
        /// 此字段是否列表界面可见
        /// </summary>
        /// <returns></returns>
        public bool IsListVisible()
        {
            return (this.Visible & 2) == 2;
        }

        /// <summary>
        /// 此字段是否列表F8界面可见
        /// </summary>
        /// <returns></returns>
        public bool IsListBaseVisible()
        {
            // Each of these checks requires every bit of the named constant to be set, so a
            // multi-bit constant only matches when all of its bits are present.
            return (this.Visible & VIS_LISTF8) == VIS_LISTF8;
        }
        /// <summary>
        /// 此字段是否过滤界面可见
        /// </summary>
        /// <returns></returns>
        public bool IsFilterVisible()
        {
            return (this.Visible & VIS_FILTER) == VIS_FILTER;
        }
        public bool IsSortVisible()
        {
            return (this.Visible & VIS_SORT) == VIS_SORT;
        }

        /// <summary>
        /// 列表条件过滤界面是否可见(true, false)
        /// </summary>
        /// <returns></returns>
        public bool IsQKQueryVisible()
        {
            return (this.Visible & VIS_QKQUERY) == VIS_QKQUERY;
        }

        public bool IsPrintVisible()
        {
            return (this.Visible & VIS_PRINT) == VIS_PRINT;
        }

        public bool IsMobileBusiVisible()
        {
            return (this.Visible & VIS_MOBILEBUSINESS) == VIS_MOBILEBUSINESS;
        }
        public bool IsIssueEvent()
        {
            return (this.Visible & VIS_EVENT) == VIS_EVENT;
        }
        public bool IsListLink()
        {
            return (this.Visible & VIS_LISTLINK) == VIS_LISTLINK;
        }
        public bool IsAuditLock()
        {

            // Locked is a separate bit mask; with Locked = 3, IsNewLock and IsModifyLock are true
            // and this returns false because 3 & 4 = 0.
            return (this.Locked & 4) == 4;
        }
        /// <summary>
        /// 判断表单新增时是否锁定
        /// </summary>
        /// <returns></returns>
        public bool IsNewLock()
        {
            return (this.Locked & 1) == 1;
        }
        /// <summary>
        /// 判断表单修改时是否锁定
        /// </summary>
        /// <returns></returns>
        public bool IsModifyLock()
        {
            return (this.Locked & 2) == 2;
        }
        /// <summary>
        /// 过滤条件过滤显示、隐藏是否锁定
        /// </summary>
        /// <returns></returns>
        public bool IsFilterShowHideLock()
        {
            // The extension value is read and cast only after IsSetLockedExtValue confirms it
            // exists; the && stops the cast when it has not been set.
            return IsSetLockedExtValue(BOSEnums.Enu_LockedExtIndex.FilterHideShowLocker) && (bool)GetLockedExtValue(BOSEnums.Enu_LockedExtIndex.FilterHideShowLocker);
        }
        #endregion
        /// <param name="value"></param>
        /// <param name="except"></param>
        /// <returns></returns>
        public static int GetVisibleExcept(int value, int except)
        {
            // Rebuilds the mask from the listed flags only, leaving out the one equal to except;
            // bits outside this list are dropped as well. Example: value 19 (1+2+16) with except 2
            // gives 1|16 = 17.
            int result = 0;
            // except is matched by equality against each flag, not used as a mask, so passing 3
            // removes neither flag 1 nor flag 2.
            result = SubGet(value, 1, except, result);
            result = SubGet(value, 2, except, result);
            result = SubGet(value, 4, except, result);
            result = SubGet(value, 8, except, result);
            result = SubGet(value, 16, except, result);
            result = SubGet(value, 32, except, result);
            result = SubGet(value, 64, except, result);
            result = SubGet(value, 128, except, result);
            result = SubGet(value, VIS_FILTER, except, result);
            result = SubGet(value, VIS_SORT, except, result);
            result = SubGet(value, VIS_DEFAULT, except, result);
            result = SubGet(value, VIS_MOBILEBUSINESS, except, result);
            result = SubGet(value, VIS_PRINT, except, result);
            result = SubGet(value, VIS_EVENT, except, result);
            result = SubGet(value, VIS_QKQUERY, except, result);
            result = SubGet(value, VIS_LISTLINK, except, result);
            return result;
        }

        private static int SubGet(int value, int sourceExcept, int targetExcept, int result)
        {
            // A flag is copied when it differs from the excluded value and all of its bits are
            // present in value.
            if (sourceExcept != targetExcept && (value & sourceExcept) == sourceExcept)
            {
                result = result | sourceExcept;
            }
            return result;
        }
        #region List属性
        /// <summary>
        /// 表单列表默认排序序号，和列表字段显示的顺序无关
        /// </summary>
        [SimpleProperty]
        public int ListTabIndex
        {
            // Orders list rows by default; it has no effect on the order in which columns are
            // shown.
            get;
            set;
        }
        /// <summary>
        /// 用于指定文本框内容的格式，在客户端显示编辑时会自动根据格式化字符串以及用户所用语言地区设置来格式化，遵循.Net规则即可
        ///</summary>
        [SimpleProperty]
        public string Mask
        {
            get;
            set;
        }

        /// <summary>
        /// 用于指定文本框内容（只读情况下）的格式，前置条件，字段类型为decimaltype时 展示厚自动格式化，其余类型厚将不会进行格式化，需按照.Net中DisplayFormatString规则自行编写
        ///</summary>
        [SimpleProperty]
        public string DisplayFormatString
        {
            get;
            set;
        }
        /// <summary>
        /// 用于指定子表单类型控件是否显示下拉编辑按钮（比如Html字段左端的编辑按钮，视图左端的下拉按钮）
        /// </summary>
        /// <remarks>新版本（化繁为简后），此属性统称为编辑按钮的使用的控制逻辑，例如目前的自定义按钮字段编辑按钮支持条件控制的取值，辅助型控件都有可能用到。</remarks>
        [SimpleProperty]
        public virtual bool ShowEditButton
        {
            get;
            set;
        }

        /// <summary>
        /// 是否可显示spin类型的按钮
        /// </summary>
        [SimpleProperty]
        public bool ShowSpinButton
        {
            get;
            set;
        }

        /// <summary>
        /// 字段编辑方式
        /// 0 - 手工输入可编辑，控制编辑按钮显示（默认）
        /// 1 - 不可编辑仅下拉选择，编辑按钮不显示
        /// 2 - 不可编辑仅能通过编辑按钮选择数据，编辑按钮显示
        /// </summary>
        [SimpleProperty]
        public int TextEditStyle
        {
            // Read by CreateEditorControl; values other than 1 and 2 behave like 0.
            get;
            set;
        }
        /// <summary>
        /// 编辑按钮在字段不可编辑时是否显示
        /// </summary>
        [SimpleProperty]
        public bool ShowEditButtonWhenDisabled
        {
            get;
            set;
        }
        /// <summary>
        /// 0普通文本，1超级链接，2按钮，3图片，4Html类型
        /// </summary>
        [SimpleProperty]
        public int ListColumnStyle
        {
            // Applied to the column editor only when BlAppLstColStyle is 1, through
            // SetColDspCtrlTypeJsonData.
            get;
            set;
        }
        /// <summary>
        /// 0不显示提示，1显示提示
        /// <remarks>显示提示的时候，在鼠标放到列表字段上的时候会显示提示内容</remarks>
        /// </summary>
        [SimpleProperty]
        public int ListColumnDspTips
        {
            // When set to 1, CreateColumns adds tooltipenabled to the column editor.
            get;
            set;
        }
        /// <summary>
        /// 0列表默认，1按控件设置
        /// </summary>
        [SimpleProperty]
        public int BlAppLstColStyle
        {
            get;
            set;
        }
        [SimpleProperty]
        public virtual LocaleValue ListDefaultWidth
        {
            get;
            set;
        }

        /// <summary>
        /// ListDefaultWidth is skipped on save when the list width for locale 2052 holds the
        /// default "100".
        /// </summary>
        private bool ShouldSerializeListDefaultWidth()
        {
            // A null width returns true, so a null value is still written; any other value at
            // locale 2052, such as "120", is also written.
            if (this.ListDefaultWidth != null && this.ListDefaultWidth[2052] == "100")
            {
                return false;
            }
            return true;
        }

        private LocaleValue GetDefaultValueListDefaultWidth()
        {
            // Builds a new LocaleValue on each call, holding the same "100" at locale 2052 that
            // the constructor sets.
            return new LocaleValue("100", 2052);
        }
        #endregion

        #region 渲染

        /// <summary>
        /// 将字段表现形式定义为包含标签的输入输入型控件，控件外形设计风格一般应包含字段标签，可参考常规表单控件外形具，并对特殊控件做一定的改进，如CheckBox等
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateControl()
        {
            // The base control JSON is extended with label settings; the actual input is nested
            // under "item" further down.
            JSONObject json = base.CreateControl();
            json.Put("IsHyperlink", IsHyperlink);
            json.Put("labelText", this.Caption.ToString());
            json.Put("labelWidth", (int)this.LabelWidth);
            // A non-empty LabelColor is copied to three keys: labelColor, titleforcecolor and
            // headforecolor.
            if (!StringUtils.IsEmpty(this.LabelColor))
            {
                json.Put("labelColor", this.LabelColor);
            }
            if (!StringUtils.IsEmpty(this.LabelColor))
            {
                json.Put("titleforcecolor", this.LabelColor);
                json.Put("headforecolor", this.LabelColor);
            }
            // Alignments of 0 are left out of the JSON; only non-zero values are sent.
            if (this.TextAlign != 0)
            {
                json.Put("labelAlign", this.TextAlign);
            }
            if (this.TitleAlign != 0)
            {
                json.Put("titleAlign", this.TitleAlign);
            }
            // The outer control is always an item container; the input widget's own xtype comes
            // from CreateEditorControl.
            json.Put("xtype", "kditemcontainer");
            json.Put("style", this.Style);
            // mustinput is sent only when a Field is attached and reports that input is required.
            if (this.Field != null && this.Field.IsMustInput())
            {
                json.Put("mustinput", true);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.ToolTip))
            {
                json.Put("tooltip", this.ToolTip);
            }
            // Because CreateEditorControl is virtual, a subclass can change the input widget while
            // keeping this labelled wrapper.
            JSONObject item = CreateEditorControl();
            json.Put("item", item);
            return json;
        }

        /// <summary>
        /// 创建列表列表头设置
        /// </summary>
        public virtual IEnumerable<JSONObject> CreateColumns(int colIndex)
        {
            //dataIndex表示数据源的字段名
            JSONObject col = new JSONObject();
            // The data index is the key upper-cased with invariant culture, so key "fName" becomes
            // "FNAME".
            col.Put("dataIndex", this.Key.ToUpperInvariant());
            col.Put("header", this.Caption.ToString());
            col.Put("width", (int)this.Width);
            col.Put("colIndex", colIndex);
            // IsInitialLoadVisible is inherited; a column that is not visible at first load is
            // still emitted, with visible set to false.
            if (!IsInitialLoadVisible())
            {
                col.Put(FS_VISIBLE, false);
            }
            if (TextAlign != 0)
            {
                col.Put("colAlignType", TextAlign);
            }
            // A missing Field raises KDException with a localized message telling the user to look
            // for another field with the same key in the object, its extensions or its parents;
            // the column JSON built so far is discarded.
            if (Field == null)
            {
                throw new KDException("系统异常", string.Format(ResManager.LoadKDString("标识为“{0}”的字段存在异常，请检查当前业务对象的扩展对象，以及父级对象（包含父级的扩展对象）中是否存在标识为“{0}”的重名字段。", "002024000004026", SubSystemType.BOS),this.Key));
            }
            if (Field.IsMustInput())
            {
                col.Put("mustInput", true);
            }
            //editor,指表格中编辑器配置
            JSONObject editorJson = this.CreateEditorControl();
            // Tooltips are turned on in the editor JSON rather than on the column object.
            if (ListColumnDspTips == 1)
            {
                editorJson.Put("tooltipenabled", true);
            }
            #region 列样式处理
            // With BlAppLstColStyle 1 and ListColumnStyle 2, the editor gets xColDspCtrlType
            // "kdbutton"; with BlAppLstColStyle 0 the style is ignored.
            if (this.BlAppLstColStyle == 1)
            {
                FieldAppearance.SetColDspCtrlTypeJsonData(ListColumnStyle, editorJson);
            }
            #endregion
            col.Put("editor", editorJson);
            // Column paging is fixed only for non-RelatedFlexGroupField fields whose
            // IsColPageVisible extension value has been set and is true.
            if (this.Field != null && !(this.Field is RelatedFlexGroupField) && IsSetVisibleExtValue(BOSEnums.Enu_VisibleExtIndex.IsColPageVisible) && (bool)GetVisibleExtValue(BOSEnums.Enu_VisibleExtIndex.IsColPageVisible))
            {
                col.Put("isColPageFixed", true);
            }
            if (!StringUtils.IsEmpty(this.LabelColor))
            {
                col.Put("headforecolor", this.LabelColor);
            }
            // This implementation always returns exactly one column, with colIndex set to the
            // value passed in.
            return new List<JSONObject>()
            {
                col
            };
        }

        /// <summary>
        /// 获取可编辑字段对应的过滤面板XType类型
        /// </summary>
        /// <returns></returns>
        public virtual string GetEditorXType()
        {
            return "textfield";
        }
        /// <summary>
        /// 获取条件运算符
        /// </summary>
        public virtual string GetCompareType()
        {
            // "-1" is the default compare type placed into filter editors by
            // CreateFilterEditorControl.
            return "-1";
        }
        /// <summary>
        /// 创建编辑器，可编辑控件的编辑器通常为文本框，通常与字段对象一起构成JSON对象
        /// </summary>
        /// <returns></returns>
        public virtual JSONObject CreateEditorControl()
        {
            // Editor JSON shared by the form control, list columns and filter editors.
            JSONObject json = new JSONObject();
            json.Put("xtype", "textfield");
            if (this.Field != null)
            {
                //参数配置-表单设置-启用界面联动  为true管控客户端是否启用联动回发服务
                if (this.Field.FireUpdateEvent == 1 || (this.Field.UpdateActions != null && this.Field.UpdateActions.Any(f => !f.IsForbidden)) || (this.Field.ChildrenFields != null && this.Field.ChildrenFields.Count > 0))
                {
                    json.Put("fireUpdate", 1);
                }
            }
            json.Put("showEditButton", ShowEditButton);
            json.Put("editable", true);
            // TextEditStyle overrides the values just put: 1 gives editable false with no button,
            // 2 gives editable false with a button, and any other value keeps editing on and uses
            // ShowEditButton.
            switch (this.TextEditStyle)
            {
                case 1:
                    json["editable"] = false;
                    json["showEditButton"] = false;
                    break;
                case 2:
                    json["editable"] = false;
                    json["showEditButton"] = true;
                    break;
                default:
                    json["editable"] = true;
                    json["showEditButton"] = ShowEditButton;
                    break;
            }
            // Example: TextEditStyle 2 with ShowEditButton true adds the flag even when
            // ShowEditButtonWhenDisabled is false; style 2 with ShowEditButton false adds nothing.
            if (this.ShowEditButtonWhenDisabled || (TextEditStyle == 2 && ShowEditButton))
            {
                json.Put("showeditbuttonwhendisabled", true);
            }
            return json;
        }

        /// <param name="dspCtrlType"></param>
        /// <param name="ctlRet"></param>
        public static void SetColDspCtrlTypeJsonData(int dspCtrlType, JSONObject ctlRet)
        {
            // Values outside 1 to 4, including 0 for plain text, leave ctlRet unchanged.
            switch (dspCtrlType)
            {
                case 1:
                    ctlRet.Put("xColDspCtrlType", "kdlinkbutton");
                    break;
                case 2:
                    ctlRet.Put("xColDspCtrlType", "kdbutton");
                    break;
                case 3:
                    ctlRet.Put("xColDspCtrlType", "kdpicture");
                    break;
                case 4:
                    ctlRet.Put("xColDspCtrlType", "kdhtmltext");
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 创建简单过滤面板过滤器可编辑控件编辑器
        /// </summary>
        /// <returns></returns>
        public virtual JSONObject CreateFilterEditorControl()
        {
            // Starts from the normal editor, then forces editable back to true, so a field limited
            // to selection by TextEditStyle 1 or 2 can still be typed into in the filter.
            JSONObject json = this.CreateEditorControl();
            json.Put("editable", true);
            // Uses the virtual GetCompareType, which gives "-1" unless a subclass overrides it.
            json.Put("compareType", this.GetCompareType());
            return json;
        }

        /// <summary>
        /// 创建精灵面板功能性过滤面板可编辑控件编辑器
        /// </summary>
        /// <returns></returns>
        public virtual JSONObject CreateQuickFilterEditorControl()
        {
            // Identical to the simple filter editor unless a subclass overrides one of the two.
            JSONObject json = CreateFilterEditorControl();
            return json;
        }

        /// <summary>
        /// 取快速过滤元素类型
        /// </summary>
        /// <returns></returns>
        public virtual int GetQuickFilterElementType()
        {
            // Returns the inherited ElementType unchanged.
            int type = ElementType;
            return type;
        }

        /// <summary>
        /// 将将字段表现形式组织为描述多语言控件
        /// </summary>
        /// <returns></returns>
        public override JSONObject GetLanguageValue()
        {
            // Only the caption is included in the language JSON.
            JSONObject json = new JSONObject();
            json["caption"] = this.Caption.ToString();
            return json;
        }
        #endregion
        #region 数据绑定

        public int ColIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 取可视单元格的绑定状态，主要用于标记单元格的可编辑、可见性状态
        /// </summary>
        /// <param name="view">表单视图</param>
        /// <param name="row"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public JSONObject GetCellBindState(IDynamicFormView view, DynamicObject row, int rowIndex)
        {
            // Fields that are not visible on the bill get an empty state object and skip the style
            // manager and Field lookups.
            if (IsBillVisible())
            {
                return GetCellBindStateCore(view, row, rowIndex);
            }
            else
            {
                return new JSONObject();
            }
        }
        /// <summary>
        /// 取可视单元格的绑定状态，主要用于标记单元格的可编辑、可见性状态
        /// </summary>
        /// <param name="view">表单视图</param>
        /// <param name="row"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public virtual JSONObject GetCellBindStateCore(IDynamicFormView view, DynamicObject row, int rowIndex)
        {
            // The state starts empty; keys are added only when something differs from the default.
            IStyleManager pm = view.StyleManager;
            JSONObject rowState = new JSONObject();
            // The style manager decides per row, so the same field can be enabled on one row and
            // disabled on another.
            if (!pm.GetEnabled(this, row))
            {
                rowState.Put(FS_DISABLED, true);
            }
            // Field is used without a null check here, so callers must ensure it is set.
            object value = Field.GetFieldValue(row);
            // The one-argument GetIsNeedMk returns false for null or blank values, so empty cells
            // never get a MkVal entry.
            if (GetIsNeedMk(value))
            {
                CvpMkSchemeMeta cvpMkScheme = this.Field.CvpMkScheme;
                rowState.Put(FS_MKVAL, this.GetCellBindStateMkValue(view, value));
                //只有是智能标记码视图分录处理才跟据单个智能标记码进行样式控制处理
                if (cvpMkScheme != null && cvpMkScheme.MkForm == "1")
                {
                    rowState.Put(FS_MKMODEL, 2);
                }
            }
            return rowState;
        }
        /// <summary>
        /// 获取智能标记码值，子类覆盖此方法可以实现【附件管理】等功能
        /// </summary>
        /// <param name="view"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual object GetCellBindStateMkValue(IDynamicFormView view, object value)
        {
            // With no view there is nothing to resolve the value against, so null is stored as
            // MkVal.
            if (view == null)
            {
                return null;
            }
            return view.GetMkValue(value, this.Field.Key,CvpMkShowType.IsMkForm);
        }

        /// <summary>
        /// 检查字段是否是智能标记码
        /// </summary>
        /// <param name="view"></param>
        /// <param name="addNewMk"></param>
        /// <returns></returns>
        public virtual bool GetIsNeedMk(IDynamicFormView view, ref bool addNewMk)
        {
            // isMk is false when Field is null or does not need a mark for IsMkForm.
            bool isMk = Field != null && this.Field.IsNeedMk(CvpMkShowType.IsMkForm);
            //只有非新增状态下且新增锁定时才判断为新增，不能判断为表单状态为不可编辑（如审核，删除），因为审核和删除状态时新建设置查看需要根据代码码值进行取值
            if (view != null && view.OpenParameter != null && view.OpenParameter.Status == OperationStatus.ADDNEW && !IsNewLock())
            {
                addNewMk = isMk;
                return false;
            }
            return isMk;
        }
        /// <summary>
        /// 检查字段是否是智能标记码
        /// </summary>
        /// <param name="value">当前值</param>
        /// <returns></returns>
        internal virtual bool GetIsNeedMk(object value)
        {
            // Null, empty or whitespace values short-circuit to false before the Field is
            // consulted.
            if (value == null ||ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                return false;
            }
            return Field != null && this.Field.IsNeedMk(CvpMkShowType.IsMkForm);
        }
        /// <summary>
        /// 是否相同的MkType
        /// </summary>
        /// <param name="mktype"></param>
        /// <returns></returns>
        protected bool IsSameMkType(string mktype)
        {
            // Returns false when Field or its scheme is missing; otherwise compares MkForm with
            // the given string exactly.
            return Field != null && this.Field.CvpMkScheme != null && this.Field.CvpMkScheme.MkForm == mktype;
        }
        /// <summary>
        /// 获取字段格式化输出，该方法必定返回非NUll的值
        /// </summary>
        protected virtual IFieldFormatOutput GetFieldFormatOutput()
        {
            // Creates a new formatter on each call, so the result is never null.
            return new FieldFormatOutputBase();
        }

        #region listview

        /// <summary>
        /// 格式化列表列数据值，虚方法，返回的是适合直接做条件查询的值
        /// </summary>
        /// <returns></returns>
        public virtual string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            // Null and DBNull both become an empty string; any other value uses its own ToString.
            if (value != null && !(value is System.DBNull))
            {
                return value.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 获取IDataRow对象列表要格式化的cell值的委托
        /// </summary>
        /// <param name="lh">ListHeader对象</param>
        /// <param name="listRow">ListRow对象</param>
        /// <param name="view">IDynamicFormView表单界面对象</param>
        /// <returns>根据指定的IDataRow对象获取要格式化的cell值的函数</returns>
        public virtual Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // The returned delegate ignores the row and the header, row and view arguments and
            // applies the same null/DBNull rule as FormatListCellValue.
            return delegate(IDataRow dr, object value)
            {
                if (value != null && !(value is System.DBNull))
                {
                    return value.ToString();
                }
                else
                {
                    return "";
                }
            };
        }

        /// <summary>
        /// 获取列表指定列的值。
        /// </summary>
        /// <param name="dr">列表数据行对象</param>
        /// <param name="key">需要获取值的字段标识</param>
        /// <returns>对象值</returns>
        public virtual object GetListCellValue(DynamicObject dr, string key)
        {
            // The base implementation has no list value and returns null for any row and key.
            return null;
        }

        /// <summary>
        /// 获取DynamicObject对象列表要格式化的cell值的委托
        /// </summary>
        /// <param name="dt">DynamicObjectType对象</param>
        /// <param name="selectkey">ListHeader中sortname去掉字段别名后的字符串</param>
        /// <returns>根据指定的DynamicObject对象获取要格式化的cell值的函数</returns>
        internal virtual Func<DynamicObject, object> GetListCellValueHandle(DynamicObjectType dt, string selectkey)
        {
            // Each call returns a delegate that yields null for every object.
            return delegate(DynamicObject o)
            {
                return null;
            };
        }
        #endregion

        #endregion
        #region 元数据校验
        /// <summary>
        /// 控件校验，提供子类编写对自有属性的检查，以及针对与其他元素相关的校验规则
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="currentLocaleId"></param>
        /// <param name="propertys"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Runs the base checks first, then appends the label-width check to the same result.
            PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);
            this.CheckLabelWidth(metadata, propertys, result);
            return result;
        }
        /// <summary>
        /// 判断LabelWidth是否可用
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys"></param>
        /// <param name="checkResult"></param>
        protected virtual void CheckLabelWidth(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            // The check applies only to form metadata and to fields attached to a non-entry
            // entity; grid-entry fields and fields with no Field or Entity return without adding
            // anything.
            FormMetadata fmetadata = metadata as FormMetadata;
            if (fmetadata == null)
            {
                return;
            }
            if (this.Field == null)
            {
                return;
            }
            if (this.Field.Entity == null)
            {
                return;
            }
            if (this.Field.Entity is Kingdee.BOS.Core.Metadata.EntityElement.EntryEntity)
            {
                return;
            }
            string width = "Width";
            ElementProperty fieldWidth = null;
            int iwidth = 0;
            // A Width or LabelWidth that does not parse as an int leaves the value at 0.
            int.TryParse(this.Width.ToString(), out iwidth);
            TryGetPropertyDefine(propertys, width, out fieldWidth);
            string lablewidth = "LabelWidth";
            ElementProperty labelWidth = null;
            int ilablewidth = 0;
            int.TryParse(this.LabelWidth.ToString(), out ilablewidth);
            // A warning needs a LabelWidth property definition, a label wider than the field and a
            // Width property definition. Example: Width 100 with LabelWidth 120 adds one warning;
            // 100 and 100 add none.
            if (TryGetPropertyDefine(propertys, lablewidth, out labelWidth) && ilablewidth > iwidth)
            {
                if (fieldWidth != null)
                {
                    string resultString =ResManager.LoadKDString("标题宽度不能超过总宽度","002024030022656",SubSystemType.BOS);
                    PropertyCheckResultRow checkRow = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Warning, resultString);
                    // The warning is attached to the LabelWidth property, using the defined
                    // property's name.
                    this.SetCheckResultSource(metadata, lablewidth, labelWidth.Name.ToString(), ref checkRow);
                    checkResult.Add(checkRow);
                }
            }
        }
        #endregion
    }
}
