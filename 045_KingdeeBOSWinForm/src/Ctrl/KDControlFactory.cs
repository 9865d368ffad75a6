/*
 * Maps xtype strings from a JSON control configuration to WinForms control classes and builds the
 * matching control. RegisterDefaultControlType fills a static dictionary that every factory
 * instance shares, and RegisterControlType adds or replaces single entries in it. The table must
 * be filled before CreateControl is called, or every lookup falls through to the fallback control.
 * CreateControl reads the xtype, may rewrite it from the showEditButton or isMulti flags, creates
 * an instance of the registered class, passes it the configuration and returns its Control. An
 * xtype with no entry gets a KDOtherCtl instead.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.Ctrl.HtmlCtrl;
using Kingdee.BOS.WinForm.Ctrl.MobileCtrl;
using Kingdee.BOS.WinForm.CommonFilter;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 控件工厂
    /// </summary>
    public class KDControlFactory
    {

        #region 静态常量

        /// <summary>
        /// 控件类型集合<ControlType,ClassObject>
        /// 【业务方自己有需要扩展控件类型，可调用以下类进行注册】
        /// </summary>
        private static Dictionary<string, Type> controlTypes = new Dictionary<string, Type>();
        #endregion

        #region 构造方法

        /// <summary>
        /// The single factory returned by GetInstance; the factory keeps no state of its own,
        /// because the type table is static.
        /// </summary>
        private static KDControlFactory instance;

        /// <summary>
        /// 获取工厂实例
        /// </summary>
        public static KDControlFactory GetInstance()
        {
            // Only the first call creates the instance; each later call returns that same object.
            if (instance == null)
            {
                instance = new KDControlFactory();
            }
            return instance;
        }

        #endregion

        #region 业务自定义控件注册
        /// <summary>
        /// 注册默认控件类型
        /// 增加别名，兼容目前工作流发布后打开的窗体中通过字符串而不是枚举取到的控件类型
        /// </summary>
        public static void RegisterDefaultControlType()
        {
            //注册布局
            RegisterControlType("kditemcontainer", typeof(KDItemContainer));

            //日期控件，基础类型
            RegisterControlType("timefield", typeof(KDTimePicker));
            // Aliases share one class: both date keys here create a KDDatePicker, so the class
            // alone does not show which key was used.
            RegisterControlType("datefield", typeof(KDDatePicker));
            RegisterControlType("datetimefield", typeof(KDDatePicker));  //工作流按钮点击后打开的窗体上的日期控件类型名称为datetimefield

            //文本框，基础类型
            RegisterControlType("textfield", typeof(KDTextField));
            RegisterControlType("kdflextextfield", typeof(KDTextField));
            RegisterControlType("numberfield", typeof(KDFloatTextField));  //通过字符串得到控件类型名称
            RegisterControlType("bosf7field", typeof(KDBizPromptBox));
            // combinedfield gets the same plain KDTextField as textfield, but only the exact
            // textfield key is redirected by the showEditButton check in CreateControl.
            RegisterControlType("combinedfield", typeof(KDTextField));

            //下拉菜单，基础类型
            RegisterControlType("kdcombo", typeof(KDComboBox));
            // kdeditcombo builds the same KDComboBox as kdcombo, but CreateControl's isMulti
            // switch tests only the kdcombo key, so an editable combo stays single-select even
            // with isMulti set.
            RegisterControlType("kdeditcombo", typeof(KDComboBox));  //通过字符串得到控件类型名称”kdeditcombo“
            // kdmulticombo is also the target of the isMulti rewrite in CreateControl, so removing
            // it would send multi-select combos to the fallback control.
            RegisterControlType("kdmulticombo", typeof(KDMultiComboBox));
            RegisterControlType("kdmultiselorg", typeof(KDMultiComboBox)); //多选组织使用多选下拉菜单，区别在于第一项是全选

            //编辑框，基础类型
            RegisterControlType("kdtextarea", typeof(KDTextArea));
            RegisterControlType("kdradio", typeof(KDRadioButton));
            RegisterControlType("kdcheckbox", typeof(KDCheckBox));
            RegisterControlType("kdswitchbutton", typeof(KDCheckBox));  //工作流打开的窗体上，字段控件反序列化为KDSwitchButton的XT属性”kdswitchbutton“

            //按钮，基础类型
            RegisterControlType("label", typeof(KDLabel));
            RegisterControlType("kdlinkbutton", typeof(KDLinkButton));
            RegisterControlType("kdbutton", typeof(KDWorkButton));
            // kdbuttonedit is the target of the textfield rewrite in CreateControl; without this
            // entry, text fields with showEditButton would get the fallback control.
            RegisterControlType("kdbuttonedit", typeof(KDButtonEdit));
            RegisterControlType("kdtogglebutton", typeof(KDToggleButton));

            //分割线
            RegisterControlType("kdseparator", typeof(KDSeparator));
            //注册主布局
            RegisterControlType("kdexpandcontainer", typeof(KDContainer));
            RegisterControlType("kdcontainer", typeof(KDContainer));
            RegisterControlType("tabpanel", typeof(KDTabbedPane));
            RegisterControlType("kdtabpage", typeof(KDTabPage));
            RegisterControlType("panel", typeof(KDPanel));
            // prodspanel and schmnupanel build the same KDPanel as panel.
            RegisterControlType("prodspanel", typeof(KDPanel));
            RegisterControlType("schmnupanel", typeof(KDPanel));
            RegisterControlType("mainpanel", typeof(KDMainPanel));

            //注册表格控件
            RegisterControlType("kdgrid", typeof(KDTable));
            // The tree and gantt grid keys build the same KDTable as kdgrid.
            RegisterControlType("kdtreegrid", typeof(KDTable));
            RegisterControlType("kdganttgrid", typeof(KDTable));
            //注册图片控件
            //【图片，图形，印章】
            RegisterControlType("kdrect", typeof(KDRect));  //通过字符串得到控件类型名称
            RegisterControlType("kdpicfield", typeof(KDPicture));
            RegisterControlType("kdwatermark", typeof(KDPicture));
            RegisterControlType("kdesignature", typeof(KDPicture));
            RegisterControlType("kdoffice", typeof(KDOffice));
            RegisterControlType("kdattachment", typeof(KDAccessoryPanel));
            RegisterControlType("kdtablelayoutpanel", typeof(KDTableLayoutPanel));
            //树形结构
            RegisterControlType("kdtree", typeof(KDTreeView));
            RegisterControlType("kdlistview", typeof(KDListView));
            RegisterControlType("kdsplitcontainer", typeof(KDSplitContainer));

            //注册多语言控件
            //【文本，多行文本】            
            RegisterControlType("kdlangtextfield", typeof(KDMultiLangBox));
            RegisterControlType("kdlangtextarea", typeof(KDMultiLangBox));
            //常用工具条
            RegisterControlType("kdtoolbar", typeof(KDToolBar));

            // These four filter-panel classes come from the CommonFilter namespace imported above.
            RegisterControlType("kdfcpgrid", typeof(ConditionPanel));
            RegisterControlType("kdsp", typeof(CommonFilterSortPanel));
            RegisterControlType("kdsummary", typeof(CommonFilterSummaryPanel));
            RegisterControlType("kdshc", typeof(CommonFilterVisiblePanel));

            RegisterControlType("kdsubheadentity", typeof(KDSubHeadEntity));
            RegisterControlType("kdtitle", typeof(KDTitle));
            RegisterControlType("kdcolor", typeof(KDColor));
            RegisterControlType("kdpopupcolor", typeof(KDPopupColor));
            // passwordbox and xmlfield both map to the plain KDTextField.
            RegisterControlType("passwordbox", typeof(KDTextField));
            RegisterControlType("xmlfield", typeof(KDTextField));
            RegisterControlType("multixmlfield", typeof(KDMultiLangBox));
            RegisterControlType("kdfileupload", typeof(KDFileUpload));

            //工作流设计器
            RegisterControlType("kdworkflowchart", typeof(KDPanel));
            //动态连接文本控件
            RegisterControlType("kddynamictextfield", typeof(KDTextArea));
            //旧工作流设计器
            RegisterControlType("kdflowdesigner", typeof(KDPanel));
            RegisterControlType("kdprogressbar", typeof(KDProgressBar));

            RegisterControlType("kdpropertygrid", typeof(KDPropertyGridExt));

            //流式布局控件
            RegisterControlType("kdflowlayoutpanel", typeof(KDFlowLayoutPanel));

            // Both mobile list keys build one KDMobileListview.
            RegisterControlType("kdmobilegridlist", typeof(KDMobileListview));
            RegisterControlType("kdmobilelistview", typeof(KDMobileListview));

            //流程待办卡片-进度文本
            RegisterControlType("kdprogresstext", typeof(KDTextField));

            RegisterControlType("kdmobileentry", typeof(KDMobileEntry));
            RegisterControlType("kdmobilelistfield", typeof(KDMobileListField));

            //富文本框
            RegisterControlType("kdrichedit", typeof(KDRichEdit));

            // The seven keys from kdmap through kdbarchart all share KDMobileCommonControl.
            RegisterControlType("kdmap", typeof(KDMobileCommonControl));
            RegisterControlType("kdpointlinechart", typeof(KDMobileCommonControl));
            RegisterControlType("kdhistogram", typeof(KDMobileCommonControl));
            RegisterControlType("kdpiechart", typeof(KDMobileCommonControl));
            RegisterControlType("kdradarchart", typeof(KDMobileCommonControl));
            RegisterControlType("kdcalendar", typeof(KDMobileCommonControl));
            RegisterControlType("kdbarchart", typeof(KDMobileCommonControl));
            RegisterControlType("kdmobileexpandablelistview", typeof(KDMobileExpandableListView));
            //桌面版报表图形化
            RegisterControlType("kdchart", typeof(KDHtmlCommonControl));

            //桌面版列表页签联动
            RegisterControlType("kdcolpager", typeof(KDHtmlCommonControl));

            //桌面版悬浮面板
            RegisterControlType("kddoublepanel", typeof(KDDoublePanel));

            //属性设置栏
            RegisterControlType("kdpropertyvaluebar", typeof(KDHtmlCommonControl));

            //状态追踪栏
            RegisterControlType("kdstatustracker", typeof(KDHtmlCommonControl));

            //开关栏
            RegisterControlType("kdswitchbar", typeof(KDPanel));

            RegisterControlType("kdtablefield", typeof(KDPanel));
            //图片轮播控件
            RegisterControlType("kdpicturescroll", typeof(KDPicture));
            //工作流对象属性栏
            RegisterControlType("kdfilterpanelview", typeof(KDFlowLayoutPanel));
            //桌面版高级查询B7控件
            RegisterControlType("kdbosf7editfield", typeof(KDBizPromptBox));
            RegisterControlType("kdechartsfield", typeof(KDMobileCommonControl));
            //高级设计器图表控件
            RegisterControlType("kdbarchartfield", typeof(KDMobileCommonControl));
            // The chart keys ending in field also build KDMobileCommonControl, the same class as
            // their shorter names above.
            RegisterControlType("kdhistogramchartfield", typeof(KDMobileCommonControl));
            RegisterControlType("kdpointlinechartfield", typeof(KDMobileCommonControl));
            RegisterControlType("kdpiechartfield", typeof(KDMobileCommonControl));
            RegisterControlType("kdradarchartfield", typeof(KDMobileCommonControl));

            //报表图形化菜单栏
            RegisterControlType("kdtabmenu", typeof(KDPanel));

            //录音播放
            RegisterControlType("kdaudioplay", typeof(KDTextField));

            //附件列表
            RegisterControlType("kdattachlist", typeof(KDAttachmentList));

            //流式布局面板
            RegisterControlType("kdflexlayoutpanel", typeof(KDFlowLayoutPanel));

            //折叠式布局面板  i18n-zh：【折叠式布局面板】is Accordion
            RegisterControlType("kdaccordionpanel", typeof(KDFlowLayoutPanel));

            //原来通过工作流提交后打开的窗体无法保存，因为窗体上使用的附件名类型名称为”kdmobattach“
            RegisterControlType("kdmobattach", typeof(KDLinkButton));

            //新版旋转框
            RegisterControlType("kdspinfield", typeof(KDSpinEdit));

            //大文本提示(智能服务
            RegisterControlType("kdlargetexttips", typeof(KDLargeTextField));

            //【菜单】
            RegisterControlType("kdlayermenu", typeof(KDWorkButton));

        }

        /// <summary>
        /// 注册控件类型
        /// </summary>
        public static void RegisterControlType(string xType, Type t)
        {
            // The indexer adds a new key or replaces an existing one, so a call made after
            // RegisterDefaultControlType overrides the default class for that xtype. The class is
            // not checked here; one without a public parameterless constructor, or one that does
            // not implement IKDControl, only fails later in CreateControl. Keys use the
            // dictionary's default ordinal comparer, so "TextField" and "textfield" are separate
            // entries.
            controlTypes[xType] = t;
        }

        #endregion

        #region 加载控随任务

        /// <summary>
        /// 加载控件任务
        /// </summary>
        public Control CreateControl(JSONObject config)
        {


            Type t = null;
            // The xtype selects the class; if it is null, the TryGetValue lookup further down
            // throws ArgumentNullException.
            string xType = config.GetString("xtype");

            #region  a.将showEditButton属性转化为独立的编辑按钮的控件

            // TryGetValue writes null to obj when the key is absent, and Convert.ToBoolean(null)
            // is false, so a missing flag means no rewrite. A string value such as "true" is
            // parsed, while a string that is not a boolean makes Convert.ToBoolean throw
            // FormatException.
            object obj = false;
            ((Dictionary<string, object>)config).TryGetValue("showEditButton", out obj);

            // Example: {xtype:"TextField", showEditButton:true} matches here because this
            // comparison ignores case, and xType becomes "kdbuttonedit", which then builds a
            // KDButtonEdit.
            if (StringUtils.EqualsIgnoreCase(xType, "textfield") && Convert.ToBoolean(obj))
            {
                xType = "kdbuttonedit";
            }

            #endregion

            #region b.当下拉菜单为多选时，使用多选菜单

            // Only the exact kdcombo key is checked; kdeditcombo and kdmultiselorg keep their own
            // entries.
            if (StringUtils.EqualsIgnoreCase(xType, "kdcombo"))
            {
                obj = false;
                ((Dictionary<string, object>)config).TryGetValue("isMulti", out obj);
                if (Convert.ToBoolean(obj))
                {
                    // Example: {xtype:"kdcombo", isMulti:"true"} ends with xType "kdmulticombo"
                    // and therefore a KDMultiComboBox.
                    xType = "kdmulticombo";
                }
            }

            #endregion

            #region c.初始化控件的方法
            IKDControl ctrl;
            // The lookup uses the possibly rewritten xType, so both redirects above depend on
            // their target keys being registered.
            if (controlTypes.TryGetValue(xType, out t))
            {
                // Activator.CreateInstance needs a public parameterless constructor on the
                // registered class, and the cast throws InvalidCastException if that class does
                // not implement IKDControl.
                ctrl = (IKDControl)Activator.CreateInstance(t);
                // The new control receives the configuration twice, first through its own
                // LoadSubConfig and then through KDControlUtil.LoadConfig; the fallback branch
                // skips the first step.
                ctrl.LoadSubConfig(config);

                KDControlUtil.LoadConfig(ctrl, config);

                // The caller receives the Control from GetControl rather than the IKDControl
                // object itself.
                return ctrl.GetControl();

            }

            else
            {
                // Any unregistered xtype ends here, including every xtype when
                // RegisterDefaultControlType has not run. CreateControl therefore returns a
                // control for any non-null xtype instead of failing.
                ctrl = new KDOtherCtl();
                KDControlUtil.LoadConfig(ctrl, config);
                return ctrl.GetControl();
            }

            #endregion
        }
        #endregion
    }
}
