using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 表单外观
    /// </summary>
    [Serializable]
    public class FormAppearance : Appearance
    {
        /// <summary>
        /// Delegates to the keyed constructor with an empty key, so the same defaults apply to both
        /// constructors.
        /// </summary>
        public FormAppearance() : this("") { }

        public FormAppearance(string key) : base(key)
        {
            // These assignments keep the live values in line with the DefaultValue attributes on
            // ElementType, FieldPermissionControl and ShowTitle; change both together.
            ElementType = 100;
            FieldPermissionControl = 1;
            ShowTitle = 1;
            // Zero here means the focus-change event fires, per the property's own comment.
            FireCellFocuedEvent = 0;
        }

        /// <summary>
        /// 编辑状态下切换焦点列触发事件
        /// 0 触发、1不触发
        /// </summary>
        [SimpleProperty]
        public int FireCellFocuedEvent { get; set; }

        /// <summary>
        /// Overridden only to attach DefaultValue(100), which matches the value the constructor
        /// sets.
        /// </summary>
        [SimpleProperty]
        [DefaultValue(100)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 每页显示记录数
        /// </summary>
        [SimpleProperty]
        public int PageRows { get; set; }

        /// <summary>
        /// 子系统Id
        /// </summary>
        [SimpleProperty]
        public string SubsysId { get; set; }

        /// <summary>
        /// 布局方案Key
        /// </summary>
        [SimpleProperty]
        public string LayoutKey { get; set; }

        /// <summary>
        /// 左边目录树是否显示
        /// </summary>
        public int ShowNavigation { get; set; }

        /// <summary>
        /// 上方截图工具栏是否显示
        /// </summary>
        [SimpleProperty]
        public int ShowMenu { get; set; }

        /// <summary>
        /// 表单标题是否显示，0不显示 1显示
        /// </summary>
        [DefaultValue(1)]
        [SimpleProperty]
        public int ShowTitle { get; set; }

        /// <summary>
        /// 是否支持枝JS汇总字段最大精度
        /// </summary>
        [SimpleProperty]
        public int IsSumMaxPrecision { get; set; }

        /// <summary>
        /// 是否屏蔽用户界面配置
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty]
        public bool UserLayoutDisabled { get; set; }

        /// <summary>
        /// 菜单的数据配置
        /// </summary>
        [ComplexProperty]
        public BarDataManager Menu { get; set; }

        /// <summary>
        ///  清单的右键菜单的数据配置
        /// </summary>      
        [ComplexProperty]
        public BarDataManager ListMenu { get; set; }

        /// <summary>
        /// 模式类型补充ID
        /// </summary>
        [SimpleProperty]
        public int ModeTypeSubId { get; set; }

        /// <summary>
        /// 是否禁止更新
        /// </summary>
        [SimpleProperty]
        public bool ForbitUpdate { get; set; }

        /// <summary>
        /// 左边目录树是否显示
        /// </summary>
        public bool IsShowNavigation()
        {
            // Any non-zero value, not just 1, counts as showing the navigation tree.
            if (ShowNavigation == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 字段权限开关
        /// 1开启字段权限
        /// 8关闭字段权限
        /// 默认开启
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1)]
        public int FieldPermissionControl { get; set; }


        /// <summary>
        /// 列表标识
        /// </summary>
        [SimpleProperty]
        public string ListFormID { get; set; }

        /// <summary>
        /// 界面输入方向
        /// 
        /// </summary>
        [SimpleProperty]
        public string FormInputMode { get; set; }

        /// <summary>
        /// 创建单据体内部的标题元数据
        /// </summary>
        /// <param name="intUserLocaleId"></param>
        /// <returns></returns>
        public JSONObject CreateInnerTitleMetaData(int intUserLocaleId)
        {
            JSONObject jsonMetaData = new JSONObject();
            // Reads the caption for the requested locale; the title is hidden when that caption is
            // null or empty.
            var titleValue = Caption[intUserLocaleId];
            // 是否有权限显示单据体标题（形态1中卡片布局要展示标题）
            bool bHasPermission = KDConfiguration.Current.IsShowInnerTitle == true
                                  && ShowTitle == 1 && !string.IsNullOrEmpty(titleValue);
            // Any non-blank FormInputMode other than "0" counts as form input; null, whitespace or
            // "0" (page input) yields false.
            bool isFormInputMode = !string.IsNullOrWhiteSpace(FormInputMode) && FormInputMode.Trim() != "0" ? true : false; //界面输入设置，0-》页面输入，1-》单据输入

            // Visibility needs the global IsShowInnerTitle switch, ShowTitle equal to 1 and a
            // caption all at once.
            jsonMetaData.Put("istitlevisble", bHasPermission);//单据体标题是否有菜单权限
            jsonMetaData.Put("title", titleValue);//单据体表头显示的标题
            jsonMetaData.Put("isforminputmode", isFormInputMode);//是否为单据输入方式
            return jsonMetaData;
        }
    }
}
