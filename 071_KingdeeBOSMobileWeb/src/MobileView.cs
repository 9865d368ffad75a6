/*
 * Drives a mobile (HTML5) form page on the server: calls from the phone client arrive as method
 * calls, and most of them are wrapped into event-args objects and raised to form plug-ins through
 * EventsProxy. Calls in the other direction queue a named JSON action through AddAction for the
 * client to run. ShowForm and ShowFlexForm decide how child forms open. Bar, slider and tile
 * clicks look up configured operations in the layout and run them through _businessServiceCaller.
 * Scroll paging of list entries keeps its position in the entry's IEntryState. Printing goes
 * through ExportPdf, then either SelectTemplate or PrintBill, and ends in DownLoadFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;

using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Bill.PlugIn;

using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.Web.DynamicForm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Performance;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.Metadata.ControlElement;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.Metadata.EnitiyElement;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Mobile.Metadata.FieldElement;
using Kingdee.BOS.Mobile.DataEnties;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Cache;

namespace Kingdee.BOS.Mobile.Web
{
    ///<summary>
    ///基于HTML5的，移动端基础类型窗体视图。
    ///</summary>
    public class MobileView : DynamicWebFormView, IMobileViewService, IMobileView
    {
        /// <summary>
        /// 菜单缓存健
        /// </summary>
        protected const string C_MENUCACHEKEY = "MobileHtmlMenu";
        /// <summary>
        /// Re-types the base OpenParameter by casting it; if the base holds a parameter of another
        /// type, reading this property throws InvalidCastException.
        /// </summary>
        public new MobileOpenParameter OpenParameter
        {
            get { return (MobileOpenParameter)base.OpenParameter; }
        }

        /// <summary>
        /// Every Fire* call in this class goes through this cast of the base proxy, so the view
        /// must be created with a MobileViewPlugInProxy or each event call throws.
        /// </summary>
        protected new MobileViewPlugInProxy EventsProxy
        {
            get { return (MobileViewPlugInProxy)base.EventsProxy; }
        }

        #region ShowForm
        /// <summary>
        /// Selected group-row indices per expandable-list control, keyed by the lower-cased control
        /// key. Only SetExpandableListRowSelected changes it.
        /// </summary>
        private Dictionary<string, List<int>> _expandableListSelectedGroupRows = new Dictionary<string, List<int>>();
        /// <summary>
        /// Returns the live dictionary rather than a snapshot, so callers see later selection
        /// changes and can change it themselves.
        /// </summary>
        public Dictionary<string, List<int>> ExpandableListSelectedGroupRows
        {
            get { return _expandableListSelectedGroupRows; }
        }

        /// <summary>
        /// Selected child-row indices, keyed the same way. SetExpandableListRowSelected writes here
        /// for any node panel other than "group".
        /// </summary>
        private Dictionary<string, List<int>> _expandableListSelectedChildRows = new Dictionary<string, List<int>>();
        public Dictionary<string, List<int>> ExpandableListSelectedChildRows
        {
            get { return _expandableListSelectedChildRows; }
        }

        /// <summary>
        /// 以模式窗体方式打开目标单据视图。
        /// </summary>
        /// <param name="param">目标模式窗体参数。</param>        
        /// <param name="action">动作执行时执行的回调方法。仅在本动态窗口不可以被缓存时使用。</param>
        /// <returns>模式窗体的返回值。不支持OpenStyle参数中的回调方法(CallBackFunction)，需要使用本函数的第二参数。</returns>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public override void ShowForm(DynamicFormShowParameter param, Action<FormResult> action)
        {

            // 增加点击【F7】后，清除数据使用的标识【Clear】，避免与无匹配数据的场景冲突
            //在【Lookup】动作执行时，生成【ShowParameter】对象时，已为各参数属性赋好值
            //所以，此处不再通过【CallBackFunction】属性判断来赋值
            ListShowParameter lookupListParam = param as ListShowParameter;
            // A lookup list opened without a cache id gets its own PageId as the cache id. This
            // happens before the routing below, so every later branch sees the filled value.
            if (lookupListParam != null && lookupListParam.IsLookUp && ObjectUtils.IsNullOrEmptyOrWhiteSpace(param.OpenStyle.CacheId))
            {
                param.OpenStyle.CacheId = param.PageId;
            }
            // A layer parameter never opens a server form: it becomes a showDynamicForm client
            // action, and the action callback is not called from here.
            if (param is MobileShowLayerParameter)
            {
                // Building the JSON may also rewrite param.OpenStyle.ShowType from Default to
                // NonModal on the caller's object.
                JSONObject layerPara = GetMobileShowLayerParameter((MobileShowLayerParameter)param);//showDynamicForm
                this.AddAction("showDynamicForm", layerPara);

                return;
            }
            // Parameters that CommonHelper says need converting are turned into their mobile form
            // before they are shown.
            if (CommonHelper.IsParseToMobileParameter(param))
            {
                DynamicFormShowParameter newpara = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.ParseToMobileParameter(this, param);
                //开料通日记账传入的showParameter.FormId属性为空,赋FormId值,显示界面
                if (string.IsNullOrWhiteSpace(newpara.FormId))
                {
                    // When the converted parameter comes back without a FormId, the caller's
                    // FormId is copied onto it so the base can still find the form to open.
                    newpara.FormId = param.FormId;
                }
                //主动调用下基类的ShowForm方法，避免循环
                base.ShowForm(newpara, action);
                // Returns after the base call so the converted parameter is shown once and the
                // untouched original is not shown as well.
                return;
            }

            
            // Parameters that need no conversion go straight to the base unchanged.
            base.ShowForm(param, action);
        }

        /// <summary>
        /// Opens the flex-dimension form for one row of a RelatedFlexGroupField. It hands the item
        /// list, a copy of the field appearance and the row index over as complex parameters, and
        /// stores the field's current value in Session under a new page id. After showing the form
        /// it reads the stored open parameter back to make sure a flex plug-in is attached. A null
        /// para does nothing.
        /// </summary>
        protected override void ShowFlexForm(DynamicFormShowParameter para, RelatedFlexGroupField field, int row, List<DynamicObject> objList, Action<FormResult> action)
        {
            if (para != null)
            {
                if (string.IsNullOrEmpty(para.ParentPageId))
                {
                    // The child is tied to this page only when the caller did not name a parent.
                    para.ParentPageId = this.PageId;
                }
                para.CustomComplexParams.Add("__objList", objList);
                //拷贝，避免动态编辑修改控件属性，导致控件的值影响数据包隐藏控件
                var fieldApp = this.LayoutInfo.GetFieldAppearance(field.Key).CreateCopy();
                para.CustomComplexParams.Add("__flexfieldapp", fieldApp);
                para.CustomComplexParams.Add("__rowIndex", row);
                // A fresh GUID page id has to be set before the Session write below, because that
                // Session slot is keyed by this id.
                para.PageId = Guid.NewGuid().ToString();
                DynamicObject dynamicObj = Model.GetEntityDataObject(field.Entity, row);
                // Reads the field's value from the entity object of the given row and stores the
                // CreateCopy result, not the live object, for the child form to pick up under its
                // page id.
                Session[para.PageId] = field.DynamicProperty.GetValue(dynamicObj).CreateCopy();
                para.SyncCallBackAction = false;
                ShowForm(para, action);
                DynamicFormOpenParameter newShowParam;
                // Reads back the open parameter that ShowForm stored in the session manager under
                // the new page id with FormConst.OPEN_PARAM. The lines below depend on ShowForm
                // having stored it.
                CommonSession.GetCurrent(this.Context.UserToken).SessionManager.TryGet<DynamicFormOpenParameter>(para.PageId, FormConst.OPEN_PARAM, out newShowParam);
                List<Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn> plugins = new List<Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn>();
                // The plug-ins already set on the opened form are copied into a local list before
                // it is checked.
                plugins.AddRange(newShowParam.GetCustomParameter(FormConst.PlugIns) as List<Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn>);
                // InitFlexPlugIn runs only when IsExistPlugIn reports none of the wanted plug-ins
                // in the list.
                if (!IsExistPlugIn(plugins))
                {
                    InitFlexPlugIn(plugins);
                }
                Entity fieldEntity = this.BusinessInfo.GetEntity(field.EntityKey);
                // Only entry-entity fields fire EntityRowClick, so the clicked row becomes the
                // entry's current row; header fields skip this step.
                if (fieldEntity is EntryEntity)
                {
                    this.EntityRowClick(field.EntityKey, row);
                }
            }
        }
        /// <summary>
        /// Maps a layer parameter to the showDynamicForm payload. Null or non-positive values are
        /// left out so the client uses its own defaults; for example, Width 0 and Height 350 send
        /// only "height":350.
        /// </summary>
        private JSONObject GetMobileShowLayerParameter(MobileShowLayerParameter param)
        {
            JSONObject result = new JSONObject();

            LayerTpye type = param.LayerType;

            // layerType is always written, whatever the other properties hold.
            result.Put("layerType", param.LayerType);
            if (param.LayerContent != null)
            {
                // The layer content is sent unchanged when it is set.
                result.Put("layerContent", param.LayerContent);//这个要兼容以前聊天背景的逻辑
            }
            if (param.Caption != null)
            {
                result.Put("title", param.Caption);
            }
            if (param.LayerStyle != null)
            {
                result.Put("layerStyle", param.LayerStyle);
            }
            if (param.OpenStyle != null)
            {
                // A Default show type is replaced with NonModal on the parameter object itself, so
                // the caller sees the change after this returns.
                if (param.OpenStyle.ShowType == ShowType.Default)
                {
                    param.OpenStyle.ShowType = ShowType.NonModal;
                }
                result.Put("showType", param.OpenStyle.ShowType);
            }
            // Sizes and offsets are sent only when greater than zero, so 0 and negative values
            // both fall back to the client's layout.
            if (param.Width > 0)
            {
                result.Put("width", param.Width);
            }
            if (param.Height > 0)
            {
                result.Put("height", param.Height);
            }
            if (param.HOffset > 0)
            {
                result.Put("hOffset", param.HOffset);
            }
            if (param.VOffset > 0)
            {
                result.Put("vOffset", param.VOffset);
            }
            if (param.OffsetStyle != null)
            {
                result.Put("offsetStyle", param.OffsetStyle);
            }
            if (param.LayerOptions != null)
            {
                result.Put("layerOptions", param.LayerOptions);
            }
            return result;
        }

        /// <summary>
        /// 显示批量操作结果。支持OpenStyle属性中的回调方法（CallBackFunction）。
        /// </summary>
        /// <param name="operateResults">批量操作结果集合</param>
        /// <param name="formId">批量操作结果界面元数据Id,默认取标准设置的批量操作界面元数据Id</param>
        /// <param name="action">回调方法</param>
        public override void ShowOperateResult(OperateResultCollection operateResults, Action<FormResult> action, string formId = "BOS_BatchTips")
        {
            //批量操作结果展示时添加放入Session中的key
            const string key = "OperationResult";
            // The results go into Session under a fixed key, so each call replaces the results
            // stored by the one before. The result form finds the key through the
            // _ResultSessionKey custom parameter.
            Session[key] = operateResults;

            // Opens MOB_BatchTips as a non-modal 320 by 350 panel docked at the bottom ("b") and
            // tied to this page as parent.
            MobileShowParameter param = new MobileShowParameter();
            param.FormId = "MOB_BatchTips";
            param.ParentPageId = this.PageId;
            param.OpenStyle.ShowType = ShowType.NonModal;
            param.Width = 320;
            param.Height = 350;
            param.OffsetStyle = "b";//底部
            param.CustomParams.Add("_ResultSessionKey", key);
            ShowForm(param, action);
        }
        public override void ShowOperateResult(OperateResultCollection operateResults, string formId = "BOS_BatchTips")
        {
            // The overload without a callback passes null as the action and keeps formId.
            ShowOperateResult(operateResults, null, formId);
        }

        #endregion

        /// <summary>
        /// 许可控制。
        /// </summary>
        /// <param name="mainView"></param>
        /// <param name="param"></param>
        protected override void LicControl(IDynamicFormView mainView, DynamicFormShowParameter param)
        {
            // The license check is handed to the mobile license helper with this view and the show
            // parameter.
            Kingdee.BOS.Web.Mobile.LicenseControl.CheckMobileLicense(this, param);
        }

        protected override void CreateModelData()
        {
            // The base builds the model data first, because the report, chart and CommonHelper
            // steps that follow read the model of this view.
            base.CreateModelData();
            //显示报表
            Mobile.Web.Report.MobileReportHelper.LoadReport(this);
            //显示图表
            Mobile.Web.Report.MobileReportHelper.LoadChart(this);
            // The common mobile hook runs last, after the report and chart data are loaded.
            CommonHelper.OnCreateModelData(this);
        }
        /// <summary>
        /// 移动界面按钮单击处理事件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="menuKey"></param>
        public override void ButtonClick(string key, string menuKey)
        {
            // Filter buttons only reload report and chart data with their filter and return early,
            // so neither the configured bar operations nor base.ButtonClick run for them.
            var btnAppearance = LayoutInfo.GetButtonAppearance(key);
            if (btnAppearance is FilterButtonAppearance)
            {
                Mobile.Web.Report.MobileReportHelper.LoadReport(this, (FilterButtonAppearance)btnAppearance);
                Mobile.Web.Report.MobileReportHelper.LoadChart(this, (FilterButtonAppearance)btnAppearance);
                return;
            }
            //如果容器是列表数据绑定控件，需要先设置焦点行，除了分录的标题加载列表的按钮，这里不考虑标题的扩展按钮，焦点行的问题。
            this.IfContainerIsListTrySetFocusRowIndex(key, menuKey);
            // 配置的菜单和工具栏点击执行业务动作
            InvokeBarItemFormOperation(key);

            // The base handler runs only after the focus row is set and any configured bar
            // operation has run.
            base.ButtonClick(key, menuKey);
        }
        /// <summary>
        /// Treats the menuKey of a click as a zero-based row index and moves the focus of the
        /// owning list entry to that row. The entry key is found from the button's own EntityKey,
        /// else from a layer menu whose entities include the key, else from an entry whose list
        /// menu includes the key.
        /// </summary>
        private void IfContainerIsListTrySetFocusRowIndex(string key, string entryRowIndex)
        {
            ButtonAppearance currentBtnAppearance = this.LayoutInfo.GetButtonAppearance(key);
            // A blank row index means the click did not come from a row, so the focus is left
            // alone.
            if (string.IsNullOrWhiteSpace(entryRowIndex))
            {
                return;
            }
            string entryKey;
            // Keys that are not button appearances are treated as long-press menu items; the
            // header layer menus are searched first.
            if (currentBtnAppearance == null)
            {
                // 长按菜单改造， 长按任何一个list的时候，只要focusInHierachayRowList[longPressItem]表示你是在分录或则标题点击的，则从7.5起点击标题任一位置也会获得焦点。
                var appearancePageHeader = (from m in this.LayoutInfo.Appearances
                                            where m is LayerMenuAppearance
                                            select m).Where(t => (t is LayerMenuAppearance) && ((LayerMenuAppearance)t).Entities.Any(v => v.Key == key)).FirstOrDefault() as ControlAppearance;
                // When no layer menu owns the key, the list menus (ListMenuValue) of the mobile
                // entry appearances are searched.
                if (appearancePageHeader == null)
                {
                    var appearance = (from m in this.LayoutInfo.Appearances
                                      where m is MobileEntryEntityBaseAppearance
                                      select m).Where(t => (t is MobileEntryEntityBaseAppearance) &&
                                          ((MobileEntryEntityBaseAppearance)t).ListMenuValue != null && ((MobileEntryEntityBaseAppearance)t).ListMenuValue.Any(v => v.Key == key)).FirstOrDefault() as MobileEntryEntityBaseAppearance;
                    entryKey = appearance == null ? null : appearance.Key;
                }
                else
                {
                    entryKey = appearancePageHeader.EntityKey;
                }
            }
            else
            {
                entryKey = ((ControlAppearance)currentBtnAppearance).EntityKey;
            }
            // No owning entry was found, so there is no grid whose focus could be set.
            if (string.IsNullOrWhiteSpace(entryKey))
            {
                return;
            }
            Appearance appearance1 = this.LayoutInfo.GetAppearance(entryKey);
            if (appearance1 == null)
            {
                return;
            }
            // Only list-view, proxy-entry and grid-list entries take a focus row here; other entry
            // appearances are ignored.
            if (appearance1 is MobileListViewEntityAppearance
                || appearance1 is MobileProxyEntryEntityAppearance
                || appearance1 is MobileGridListEntityAppearance)
            {
                var entryGrid = GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>(entryKey);
                if (entryGrid == null)
                {
                    return;
                }
                int row = 0;
                // Non-numeric or negative indexes are ignored. For example, "abc" and "-1" both
                // return with no change.
                if (!int.TryParse(entryRowIndex, out row) || row < 0)
                {
                    return;
                }

                //这里是从0开始记录行的索引的，所以+1才是真实行的索引。
                entryGrid.SetFocusRowIndex(row + 1);
            }
        }

        /// <summary>
        /// For list-like entries the page index is set back to 0 before the redraw, so a refreshed
        /// list starts again at its first page instead of the page last scrolled to.
        /// </summary>
        public override void UpdateView(string key)
        {
            var appearance = this.LayoutInfo.GetAppearance(key);
            if (appearance != null)
            {
                if (appearance is MobileListViewEntityAppearance
                    || appearance is MobileProxyEntryEntityAppearance
                    || appearance is MobileGridListEntityAppearance)
                {
                    IEntryState state = this.GetEntryState(key);
                    state.CurrentPageIndex = 0;
                }
            }
            base.UpdateView(key);
        }

        /// <summary>
        /// For a text-type base-data field (EditBaseDataField), the value is stored as display text
        /// on Model.DataObject, and the id property gets a new empty DynamicObject of the
        /// referenced type. The row argument is not used on this path; every other field goes to
        /// the base.
        /// </summary>
        public override void UpdateValue(string key, int row, object value)
        {
            Field field = this.BusinessInfo.GetField(key);
            if (field is EditBaseDataField)
            {
                EditBaseDataField ebdField = field as EditBaseDataField;
                ebdField.TextDynamicProperty.SetValue(this.Model.DataObject, value);
                DynamicObject newdo = new DynamicObject(ebdField.RefFormDynamicObjectType);
                ebdField.DynamicProperty.SetValue(this.Model.DataObject, newdo);
            }
            else
                base.UpdateValue(key, row, value);
        }

        /// <summary>
        /// Buttons are skipped because their visibility comes from the operation settings of their
        /// placeholder, so base.SetControlStatus must not override it.
        /// </summary>
        protected override void SetControlStatus(ControlAppearance ctl)
        {
            if (ctl is ButtonAppearance)
            {
                //按钮的显示状态由占位类型的“操作类型（operationInfo）”控制，不应该在servcie.js中对其进行干预
                return;
            }
            base.SetControlStatus(ctl);
        }

        /// <summary>
        /// 发送请求到客户前端，设置焦点。注意：适用于无表体的单据与其他界面类型,以及标准动态表单。
        /// </summary>
        protected override void SetActions()
        {
            // The base actions are queued first; the focus request on FBILLHEADROOT is then set on
            // FormState.
            base.SetActions();

            JSONObject jo = new JSONObject();
            jo.Put("key", "FBILLHEADROOT");
            FormState.SetFocus(jo);
        }
        /// <summary>
        /// 工具栏按钮点击处理事件。
        /// </summary>
        /// <param name="entryKey">分录控件Key。</param>
        /// <param name="barItemKey">工具栏Key。</param>
        public override void EntryBarItemClick(string entryKey, string barItemKey)
        {
            // The five paging keys (see IsEntryPageChangedButton) are handled only by the data
            // binder's page change and never reach the bar-item logic.
            if (this.IsEntryPageChangedButton(barItemKey))
            {
                //分录自动分页方式下单据体分页按钮的处理(上一页、下一页、首页、末页、调整每页行数)
                this.DataBinder.ChangedPage(entryKey, barItemKey);
                return;
            }
            //为了支持工具栏粘贴。
            BarDataManager entryDataManager = null;
            // The long-click menu of a list-view or proxy entry is used as the bar data manager.
            // Any other entry appearance passes null.
            EntryEntityAppearance appearance = LayoutInfo.GetEntryEntityAppearance(entryKey);
            if (appearance is MobileListViewEntityAppearance)
            {
                entryDataManager = ((MobileListViewEntityAppearance)appearance).LongClickMenu;
            }
            else if (appearance is MobileProxyEntryEntityAppearance)
            {
                entryDataManager = ((MobileProxyEntryEntityAppearance)appearance).LongClickMenu;
            }
            BarItemClick(entryKey, barItemKey, entryDataManager, 1);
        }
        public override void MainBarItemClick(string barItemKey)
        {
            // The base handles every main bar item first; "__FloatBar", compared without regard to
            // case, then also opens MOB_About.
            base.MainBarItemClick(barItemKey);

            if (StringUtils.EqualsIgnoreCase(barItemKey, "__FloatBar"))
            {
                MobileShowParameter para = new MobileShowParameter();
                para.FormId = "MOB_About";
                ShowForm(para, delegate(FormResult result)
                {
                    return;
                });
            }
        }

        /// <summary>
        /// Serves the client's request for a block of entry rows. GetEntryData gets the zero-based
        /// start, and EntityRefresh gets start + 1, so start 0 and limit 20 give a refresh
        /// beginning at 1 with 20 rows.
        /// </summary>
        public void GetEntryData(string key, int start, int limit)
        {
            //调用服务端插件api：获取分录数据
            GetEntryDataEventArgs e = new GetEntryDataEventArgs(key, start, limit);
            EventsProxy.FireGetEntryData(e);

            //调用服务端插件api：刷新单据层分录数据
            Kingdee.BOS.Mobile.PlugIn.Args.EntityRefreshEventArgs eventArgs = new Kingdee.BOS.Mobile.PlugIn.Args.EntityRefreshEventArgs(key, start + 1, limit);
            //此动作放在服务端的首次取数以后调用，避免前端死循环取数。
            EventsProxy.FireEntityRefresh(eventArgs);

            EntryEntityAppearance entryAppearance = LayoutInfo.GetEntryEntityAppearance(key);
            // Asks FormState to remove the pending appendRows pre-method for this entry's control
            // once the rows have been served.
            this.FormState.RemoveInvokeControlPreMethod(entryAppearance, "appendRows");
        }
        /// <summary> 
        /// 当基础档案中的扩展功能插入的时候，如果对应扩展功能字段修改则自动往主单值对象中插入相关属性，主要用于草稿保存和校验。此方法适用于非移动界面
        /// </summary>
        /// <param name="key">已配置的相关维度名控件主数据Key</param>
        /// <param name="value">值</param>
        /// <param name="row">单据体行号</param>
        public virtual void FlexTriggerClickBak(string key, string value, int row)
        {
            //必须先传入两个，否则后续代码数组溢出
            int seqsubitemId = -1;
            // Both out values are filled by GetInUseFlexItemInfo; their starting value is -1.
            int seqsubitemEntity = -1;

            List<DynamicObject> objList = new List<DynamicObject>();
            // The key must name a RelatedFlexGroupField; the field's RelatedBaseDataFlexGroupField
            // names the base-data field that the dimensions hang on.
            RelatedFlexGroupField rfgField = this.BusinessInfo.GetField(key) as RelatedFlexGroupField;
            DynamicObject dynamicObject = this.Model.GetValue(rfgField.RelatedBaseDataFlexGroupField, row) as DynamicObject;
            // GetBaseDataValue returns "-1" when this row has no base-data object, which is tested
            // just below.
            String basedataValue = GetBaseDataValue(dynamicObject);
            // With no base data chosen there is nothing to pick dimensions for, so a notice is
            // shown and no form opens.
            if (basedataValue == "-1")
            {
                this.ShowMessage(ResManager.LoadKDString("没有录入关联基础资料信息，请核实！", "002130030012238", SubSystemType.BOS), MessageBoxType.Notice);
                return;
            }
            else
            {
                BaseDataField bdField = this.BusinessInfo.GetField(rfgField.RelatedBaseDataFlexGroupField) as BaseDataField;
                Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeFlexSelectEventArgs e1 = new Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeFlexSelectEventArgs(rfgField.RelatedBDFlexItemLinkField, key, row);
                // Plug-ins can cancel the selection or add a filter through BeforeFlexSelect
                // before any items are loaded.
                EventsProxy.FireBeforeFlexSelect(e1);
                if (e1.Cancel)
                {
                    return;
                }
                // A null plug-in filter is passed on as an empty string.
                string filter = e1.Filter == null ? "" : e1.Filter;
                objList = bdField.Controller.GetInUseFlexItemInfo(this.Context, this.BusinessInfo, rfgField, dynamicObject, filter, out seqsubitemId, out seqsubitemEntity);
                // The picker opens only when at least one in-use flex item exists; a null or empty
                // list leads to the notice in the else branch.
                if (objList != null && objList.Count > 0)
                {
                    // Opens the flex form as a modal form and passes the item list, the field
                    // appearance, its current bind value and the base-data field as complex
                    // parameters.
                    MobileShowParameter param = new MobileShowParameter();
                    param.OpenStyle.ShowType = ShowType.Modal;
                    string flexFormId = CommonHelper.GetFlexFormId(rfgField.RelatedBDFlexItemLinkField);
                    param.FormId = flexFormId;
                    param.CustomComplexParams.Add("flexformid", flexFormId);
                    param.CustomComplexParams.Add("flexs", objList);
                    var fieldApp = this.LayoutInfo.GetFieldAppearance(key) as RelatedFlexGroupFieldAppearance;
                    param.CustomComplexParams.Add("flexfieldapp", fieldApp);
                    JSONObject objs = new JSONObject();
                    // The entity object of the given row is used to build the bind value, so the
                    // picker starts with that row's current dimension values.
                    DynamicObject model = this.Model.GetEntityDataObject(rfgField.Entity, row);
                    ControlBindValueArgs bindValueArgs = new ControlBindValueArgs(this, row, model);
                    objs = fieldApp.GetBindValue(bindValueArgs);
                    param.CustomComplexParams.Add("objs", objs);
                    param.CustomComplexParams.Add("bdField", bdField);
                    // When the picker closes, FlexTriggerCallBack gets the same key and row, so
                    // the values are written back to the row that opened it.
                    this.ShowForm(param, (action) =>
                    {
                        FlexTriggerCallBack(key, row, action);
                    });
                    return;
                }
                else
                {
                    string message = ResManager.LoadKDString("没有维度信息或者所有维度被禁用,不需要录入，请核实！", "002130030012241", SubSystemType.BOS);
                    this.ShowMessage(message, MessageBoxType.Notice);
                    return;
                }
            }
        }
        /// <summary>
        /// 获取基础数据值
        /// </summary>
        /// <returns></returns>
        private String GetBaseDataValue(DynamicObject obj)
        {
            // "-1" is the marker for "no base data". Otherwise the result is the object's Id as
            // text, for example Id 100234 gives "100234".
            String ValueString = "-1";
            if (obj != null)
            {
                ValueString = obj["Id"].ToString();
                if (ValueString == null)
                {
                    ValueString = "-1";
                }
            }
            return ValueString;
        }
        /// <summary>
        /// 简易录入后回调
        /// </summary>
        /// <returns></returns>
        private void FlexTriggerCallBack(string key, int row, FormResult formResult)
        {
            //取消时不返回数据，忽略操作
            if (formResult.ReturnData == null )
            {
                return;
            }
            // Without a flex layout on the appearance there is no way to tell which returned
            // fields belong to it, so nothing is written.
            RelatedFlexGroupFieldAppearance appearance = this.LayoutInfo.GetFieldAppearance(key) as RelatedFlexGroupFieldAppearance;
            if (appearance == null || appearance.RelateFlexLayoutInfo == null)
            {
                return;
            }
            // Reloads the in-use item list with an empty filter and without the before-select
            // event.
            List<DynamicObject> obits1 = getobjList(key, row);
            // The closed picker is expected to return its model, and values are read from it by
            // data-field name.
            IDynamicFormModel dynamicFormModel = formResult.ReturnData as IDynamicFormModel;
            foreach (var item in obits1)
            {
                String dataField = item["FDataFieldName"].ToString();
                var filedValue = dynamicFormModel.GetValue(dataField);
                // Target keys have the form "$$" + field key + "__" + data field; for example,
                // field FAuxProp and data field FFlex1 give "$$FAuxProp__FFlex1".
                var fieldKey = string.Format("$${1}__{0}", dataField, appearance.Field.Key);
                // Only data fields that appear in RelateFlexLayoutInfo are set and redrawn; other
                // returned values are skipped.
                if (appearance.RelateFlexLayoutInfo.ContainsKey(dataField))
                {
                    this.Model.SetValue(fieldKey, filedValue);
                    UpdateView(fieldKey);
                }
            }
            {
                RelatedFlexGroupField field = this.BusinessInfo.GetField(key) as RelatedFlexGroupField;
                DynamicObject mainObj = this.Model.DataObject;
                DynamicObject flexObj = this.Model.GetValue(field.RelatedBaseDataFlexGroupField, row) as DynamicObject;
                // After the dimension values are written, SetFlexObjectId is called with the main
                // object and the flex object of the row so it can set the combination's id.
                CommonHelper.SetFlexObjectId(this.Context, this.BusinessInfo, field, mainObj, flexObj);
            }
            
        }
        /// <summary>
        /// 获取基础资料的对象集合
        /// </summary>
        /// <returns></returns>
        private List<DynamicObject> getobjList(string key, int row)
        {
            //必须先传入两个，否则后续代码数组溢出
            int seqsubitemId = -1;
            int seqsubitemEntity = -1;
            // Repeats the item lookup of FlexTriggerClickBak for a key and row, with an empty
            // filter and no plug-in event.
            List<DynamicObject> objList = new List<DynamicObject>();
            RelatedFlexGroupField rfgField = this.BusinessInfo.GetField(key) as RelatedFlexGroupField;
            DynamicObject dynamicObject = this.Model.GetValue(rfgField.RelatedBaseDataFlexGroupField, row) as DynamicObject;
            BaseDataField bdField = this.BusinessInfo.GetField(rfgField.RelatedBaseDataFlexGroupField) as BaseDataField;
            string filter = "";
            objList = bdField.Controller.GetInUseFlexItemInfo(this.Context, this.BusinessInfo, rfgField, dynamicObject, filter, out seqsubitemId, out seqsubitemEntity);
            return objList;
        }
        /// <summary>
        /// 获取分录取下一页的数据。此方法用于处理了分录的滚动翻页的控件
        /// </summary>
        /// <param name="key">分录控件Key</param>
        /// <param name="start">取数起始序号</param>
        /// <param name="limit">取数总数</param>
        public void GetMoreData(string key, int start, int limit)
        {
            // Loads the next page of a scroll-paged entry and sends it to the client as one
            // appendRows call carrying the rows and their count. The page index moves on by one,
            // the plug-ins get EntityPageChange, and the entry's bind value supplies the rows.
            // Afterwards the index is capped at the last page.
            JSONObject rows = new JSONObject();//存储新数据
            IEntryState state = GetEntryState(key);
            // This increment is the only advance, because GetNextPageIndex below is called with an
            // empty button key and returns the current index unchanged.
            state.CurrentPageIndex = state.CurrentPageIndex + 1;
            EntryEntityAppearance eapp = LayoutInfo.GetEntryEntityAppearance(key);
            if (eapp != null)
            {
                // The page size comes from the entry state, not from the client's limit.
                int pageSize = state.PageRows;
                int currentPageIndex = GetNextPageIndex(key, state, string.Empty, pageSize);
                state.CurrentPageIndex = currentPageIndex;
                // The client's start index is passed on unchanged together with the state's page
                // size.
                PageChangeEventArgs e = new PageChangeEventArgs(key, start, pageSize);
                EventsProxy.FireEntityPageChange(e);

                var boctrl = eapp;
                // Binds the whole entry from the header data object at row 0 and keeps only its
                // "data" part as the payload.
                ControlBindValueArgs args = new ControlBindValueArgs(this, 0, this.Model.DataObject);
                JSONObject result = boctrl.GetBindValue(args);
                if (result.ContainsKey("data"))
                {
                    JSONObject data = result.GetValue<JSONObject>("data", new JSONObject());
                    rows = data;
                }
            }
            // Asks FormState to remove the pending appendRows pre-method for this control before
            // the new appendRows call below is queued.
            this.FormState.RemoveInvokeControlPreMethod(eapp, "appendRows");
            // currrowcount is the size of this batch only; 20 new rows send 20, and a missing rows
            // list becomes an empty array with 0.
            if (rows.ContainsKey("rows"))
            {
                var orows = rows.GetValue<JSONArray>("rows", new JSONArray());
                rows.Put("currrowcount", orows.Count());
            }
            else
            {
                rows.Put("rows", new JSONArray());
                rows.Put("currrowcount", 0);
            }
            FormState.InvokeControlMethod(eapp, "appendRows", new object[] { rows });

            // Caps the index at the last page. For example, 45 rows at 20 per page give 3 pages,
            // so an index of 3 becomes 2.
            int totalPageRows = GetTotalPages(key, state.PageRows);
            if (state.CurrentPageIndex >= totalPageRows)
            {
                state.CurrentPageIndex = totalPageRows - 1;
            }
        }
        /// <summary>
        /// Metro页面中的Item单击事件
        /// </summary>
        /// <param name="key">按钮控件的Key</param>
        /// <param name="position">行</param>
        /// <param name="itemId">项ID</param>
        public virtual void MetroViewItemClick(string key, int position, string itemId)
        {
            // Runs the click actions configured on the tile at the given position, if there are
            // any, and then always raises the plug-in event, so plug-ins see the click even when
            // no actions are configured.
            MetroViewAppearance metroView = LayoutInfo.GetAppearance(key) as MetroViewAppearance;
            if (metroView != null)
            {
                List<MobListGrid> grids = metroView.MobListGridValue;
                // A negative position or an empty tile list skips the configured actions.
                if (grids != null && grids.Count > 0 && position > -1)
                {
                    MobListGrid grid = grids[position];
                    if (grid != null && grid.FClickActions != null && grid.FClickActions.Count > 0)
                    {
                        // Actions run against the first entry of the bill with the tile position
                        // as the row.
                        _businessServiceCaller.InvokeFormBusiness(this, null, grid.FClickActions, 0, this.BillBusinessInfo.Entrys[0].Key, position);
                    }
                }
            }

            MetroViewItemClickEventArgs e = new MetroViewItemClickEventArgs(key, position, itemId);
            EventsProxy.FireMetroViewItemClick(e);
        }
        /// <summary>
        /// Metro页面中的Item删除事件
        /// </summary>
        /// <param name="key">控件的Key</param>
        /// <param name="position">行</param>
        /// <param name="itemId">项ID</param>
        public virtual void MetroViewItemDelete(string key, int position, string itemId)
        {
            // Only raises the delete event; removing the tile is left to the plug-ins.
            MetroViewItemClickEventArgs e = new MetroViewItemClickEventArgs(key, position, itemId);
            EventsProxy.FireMetroViewItemDelete(e);
        }
        /// <summary>
        /// 列表编辑器辅助工具的Item的单击事件
        /// </summary>
        /// <param name="key">控件的Key</param>
        /// <param name="row">行</param>
        /// <param name="value">页签的项名</param>
        public virtual void ListEditViewClick(string key, int row, object value)
        {
            // Forwards the tab item value of the list editor to the plug-ins unchanged.
            ListEditViewClickEventArgs e = new ListEditViewClickEventArgs(key, row, value);
            EventsProxy.FireListEditViewClick(e);
        }

        /// <summary>
        /// 日历视图切换月份按钮的单击事件
        /// </summary>
        /// <param name="key">控件的Key</param>
        /// <param name="calendarDate">选中日期</param>
        public virtual void CalendarViewButtonClick(string key, string calendarDate)
        {
            //获取本月起止日期和上月、下月的起止日期
            CalendarViewClickEventArgs e = new CalendarViewClickEventArgs(key, calendarDate);

            //根据week/month来判断本月起止日期和上月、下月的起止日期
            Kingdee.BOS.Mobile.Metadata.ControlElement.CalendarAppearance calendarAppearance = LayoutInfo.GetControlAppearance(key) as Kingdee.BOS.Mobile.Metadata.ControlElement.CalendarAppearance;
            // CalendarType "0" fills the month bounds and "1" the week bounds into the args before
            // the plug-ins see them; any other type leaves the bounds unset.
            if ("0".Equals(calendarAppearance.CalendarType))
            {
                //日期月份的类型
                GetControl<Kingdee.BOS.Mobile.PlugIn.ControlModel.CalendarView>(key).SetStartAndEndOfMonth(e);
            }
            else if ("1".Equals(calendarAppearance.CalendarType))
            {
                //日期周的类型
                GetControl<Kingdee.BOS.Mobile.PlugIn.ControlModel.CalendarView>(key).SetStartAndEndOfWeek(e);
            }

            //调用服务端插件API：执行插件中配置的操作
            EventsProxy.FireCalendarViewButtonClick(e);
        }

        /// <summary>
        /// 日历视图的日期格子的单击事件
        /// </summary>
        /// <param name="key">控件的Key</param>
        /// <param name="calendarDate">选中日期</param>
        public virtual void CalendarViewCellClick(string key, string calendarDate)
        {
            CalendarViewClickEventArgs e = new CalendarViewClickEventArgs(key, calendarDate);           
            //调用服务端插件api：执行插件中配置的操作
            EventsProxy.FireCalendarViewCellClick(e);
        }


        /// <summary>
        /// 显示工作流图表.返回false则由前台进行页面跳转至工作流页面，
        /// </summary>
        /// <param name="billFormId">业务单据Id</param>
        /// <param name="billId">业务单据内码</param>
        /// <returns>显示成功返回true；显示失败返回false</returns>
        public bool ShowWFChart(string billFormId, string billId)
        {
            // Everything is handled by CommonHelper; its boolean result is returned unchanged.
            return CommonHelper.ShowWFChart(this, billFormId, billId);
        }

        public void ShowWorkflowRouterPath(string prcInstId, string billTypeName)
        {
            // Looks up the document path for the process instance and sends it to the client with
            // the bill type name to show.
            string docuPath = Workflow.ServiceHelper.MobileServiceHelper.GetDocumentPathByInstId(this.Context, prcInstId);

            JSONObject paraData = new JSONObject();
            paraData.Put("docTypeName", billTypeName);
            paraData.Put("routerPath", docuPath);

            this.AddAction("ShowWorkflowRouterPath", paraData);
        }

        /// <summary>
        /// 定位移动端坐标
        /// </summary>
        /// <param name="provider">GPS的获取方式：GPS或者NetWork</param>
        /// <param name="isNeedReturn">是否需要逆定位，True:需要 False:不需要</param>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public void LocateMobileClient(string provider, bool isNeedReturn)
        {
            // The client does the locating; the result comes back through
            // AfterMobileClientLocated.
            JSONObject param = new JSONObject();
            param.Put("provider", provider);
            param.Put("isneedreturn", isNeedReturn);
            this.AddAction("Locate", param);
        }

        /// <summary>微信、App定位返回后调用的函数
        ///  触发外部定位插件的定位成功事件
        /// </summary>
        /// <param name="latitude">纬度坐标</param>
        /// <param name="longitude">经度坐标</param>
        /// <param name="para">定位插件传过来的地址信息:如当前位置，当前建筑数组，当前街道，当前城市等</param>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public void AfterMobileClientLocated(double latitude, double longitude, Object para)
        {
            // The address data is passed to the plug-ins as its ToString() text, not as an object.
            MobileClientLocatedEventArgs e = new MobileClientLocatedEventArgs(latitude, longitude, para.ToString());
            EventsProxy.FireAfterMobileClientLocated(e);
        }

        /// <summary>检索保单（物业）地址的下一级地点
        /// </summary>
        /// <param name="latlng">选中、项目或者默认的经纬度坐标</param>
        /// <param name="type">下一级类型</param>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public void PoiSearch(LatLng latlng, string type)
        {
            // The POI search runs on the client; its results come back through AfterPoiSearch.
            JSONObject param = new JSONObject();
            param.Put("latlng", latlng);
            param.Put("type", type);
            this.AddAction("PoiSearch", param);
        }
        /// <summary>
        /// 滚轮拖动之后落下时反馈给服务端的值
        /// </summary>
        /// <param name="key">滚轮拖动的控件的主数据Key</param>
        /// <param name="currentItem">滚轮落下时的值</param>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public void WheelSelectorScrollingFinished(string key, int currentItem)
        {
            // Passes the index of the item the wheel stopped on to the plug-ins.
            WheelSelectorScrollingFinishedEventArgs eventArgs = new WheelSelectorScrollingFinishedEventArgs(key, currentItem);
            EventsProxy.FireWheelSelectorScrollingFinished(eventArgs);
        }
        /// <summary>
        /// 滚轮拖动之后落下时反馈给服务端的值
        /// </summary>
        /// <param name="key">滚轮拖动的控件的主数据Key</param>
        /// <param name="currentDate">滚轮落下时的值</param>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public void WheelDateScrollingFinished(string key, string currentDate)
        {
            // The date wheel passes the chosen value as a string, not a DateTime.
            WheelDateScrollingFinishedEventArgs eventArgs = new WheelDateScrollingFinishedEventArgs(key, currentDate);
            EventsProxy.FireWheelDateScrollingFinished(eventArgs);
        }

        public virtual void LabelClick(string key, string menuKey)
        {
            // Label clicks carry the menu key through to the plug-ins unchanged.
            LabelClickEventArgs e = new LabelClickEventArgs(key, menuKey);
            EventsProxy.FirelabelClick(e);
        }
        /// <summary>
        /// 扫码（条形码或者二维码）。
        /// </summary>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public void CodeScan()
        {
            // Scanning needs no parameters; the scanned code comes back through AfterCodeScan.
            JSONObject param = new JSONObject();
            this.AddAction("CodeScan", param);
        }

        /// <summary>
        /// 扫描条码后反馈给一脚本的值
        /// </summary>
        /// <param name="code">条码获取的值</param>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public void AfterCodeScan(string code)
        {
            // The scanned text goes to the plug-ins unchanged.
            EventsProxy.FireAfterCodeScan(code);
        }

        /// <summary>
        /// 反馈所有获取绑定设备清单到服务端的值
        /// </summary>
        /// <param name="e">绑定设备清单数组</param>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public void AfterGetDevices(JSONArray e)
        {
            // The device list arrives as a JSON array and is forwarded to the plug-ins as it is.
            EventsProxy.FireAfterGetDevices(e);
        }

        /// <summary>
        /// 从手机端选择图片
        /// </summary>
        /// <param name="targetImg">图片控件</param>
        /// <param name="provider">文件获取的方式：Files（文件）or Images(图片)</param>
        public void ShowSelectPicWindow(string targetImg, string provider)
        {
            // Tells the client which image control to fill and whether to pick files or images.
            JSONObject param = new JSONObject();
            param.Put("targetimg", targetImg);
            param.Put("provider", provider);
            this.AddAction("ShowSelectPicWindow", param);
        }

        /// <summary>
        /// 手机端上传附件后返回的事件
        /// </summary>
        /// <param name="fileInfo">文件信息</param>
        public void AfterFileUploaded(string fileInfo)
        {
        }

        #region 消息中心
        /// <summary>消息
        /// 移动端获取消息
        /// </summary>
        public void GetMobileMessageData(JSONArray paras)
        {
            // The message parameters are sent to the client as they were given.
            this.AddAction("MobileMessage", paras);
        }

        /// <summary>获取消息后执行的操作
        /// 
        /// </summary>
        /// <param name="paras"></param>
        public void AfterGetMessage(Kingdee.BOS.JSON.JSONArray paras)
        {
            //触发插件消息尾部执行的函数
            EventsProxy.FireAfterGetMessage(paras);
        }

        /// <summary>
        /// 打开移动端消息界面
        /// </summary>
        public void OpenMobileMessagepage()
        {
            // Opening the message page needs no parameters, so an empty string is sent.
            AddAction("openMobileMessagePage", "");
        }
        #endregion

        /// <summary>
        /// 关闭前端自定义窗口
        /// </summary>
        public void CloseLayer()
        {
            // An empty JSON object is sent; the client closes its own custom layer.
            JSONObject param = new JSONObject();
            this.AddAction("closeLayer", param);
        }
        /// <summary>
        /// 反馈八个头像返回的控件的值到后端脚本
        /// </summary>
        /// <param name="paras"></param>
        public virtual void AfterMobileUpload(JSONArray paras)
        {
            // Reads key, fieldNameArray and fileCount from every object in the array, so a later
            // object overwrites an earlier one. Missing values stay as an empty key, an empty list
            // and 0.
            string Key = string.Empty;
            List<FiledUploadEntity> piFile = new List<FiledUploadEntity>();
            int FileCount = 0;
            foreach (JSONObject jv in paras)
            {
                if (jv.Keys.Contains("key"))
                {
                    Key = (string)jv["key"];
                }
                if (jv.Keys.Contains("fieldNameArray"))
                {
                    // The file name array is turned back into FiledUploadEntity objects by
                    // serializing it to a JSON string and deserializing that.
                    piFile = KDObjectConverter.DeserializeObject(((JSONArray)jv["fieldNameArray"]).ToJSONString(), typeof(List<FiledUploadEntity>)) as List<FiledUploadEntity>;
                }
                if (jv.Keys.Contains("fileCount"))
                {
                    FileCount = (int)jv["fileCount"];
                }
            }
            MobileUploadEventArgs e = new MobileUploadEventArgs(Key, piFile, FileCount);
            EventsProxy.FireAfterFieldUpload(e);
        }



        /// <summary>
        /// 删除手机端选择的图片
        /// </summary>
        /// <param name="key">控件的ID</param>
        /// <param name="paras">文件的路径（UID）和文件名</param>
        /// <param name="row">行号</param>
        public virtual void MobileDeleteFile(string key, JSONArray paras, int row = -1)
        {

            // Turns the client's file array (path UID and name) into File objects through a JSON
            // string before raising the delete event.
            List<Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File> Listfilelist = new List<Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File>();
            int PiCount = paras.Count;
            Listfilelist = KDObjectConverter.DeserializeObject(paras.ToJSONString(), typeof(List<Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File>)) as List<Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File>;
            MobileDeleteFileEventArgs e = new MobileDeleteFileEventArgs(key, Listfilelist);

            EventsProxy.FireMobileDeleteFile(e);
        }

        public void AfterPoiSearch(JSONArray paras)
        {
            // Each item is serialized and parsed again so the plug-ins receive a uniform array of
            // JSONObject whatever the incoming item type.
            JSONArray array = new JSONArray();
            foreach (var item in paras)
            {
                var jv = JSONObject.Parse(KDObjectConverter.SerializeObject(item));
                array.Add(jv);
            }
          
            EventsProxy.FireAfterPoiSearch(array);
        }

        /// <summary>
        /// 触发节点行被选择的
        /// </summary>
        /// <param name="key"></param>
        /// <param name="rowIndex"></param>
        public void SetExpandableListRowSelected(string key, string nodepanel, int rowIndex, bool bChecked)
        {
            // Keys are lower-cased, so "Tree1" and "tree1" share one selection list; a null key is
            // stored under "".
            string lowerKey = String.IsNullOrEmpty(key) ? "" : key.ToLower();
            //取得当前选中的
            var hasSelectedRows = _expandableListSelectedChildRows;
            // Only the "group" panel (in any case) uses the group dictionary; every other value,
            // including "child", goes to the child dictionary.
            if (nodepanel.Equals("group", StringComparison.OrdinalIgnoreCase))
            {
                hasSelectedRows = _expandableListSelectedGroupRows;
            }
            List<int> targetList;
            if (!hasSelectedRows.TryGetValue(lowerKey, out targetList))
            {
                // Unchecking a row of a control with no list does nothing; a list is created only
                // on the first check.
                if (bChecked)
                {
                    targetList = new List<int>();
                    targetList.Add(rowIndex);
                    hasSelectedRows.Add(lowerKey, targetList);
                }
            }
            else
            {
                if (bChecked)
                {
                    // Duplicates are not added. For example, checking row 3 twice keeps a single
                    // 3.
                    if (!targetList.Contains(rowIndex))
                    {
                        targetList.Add(rowIndex);
                    }
                }
                else
                {
                    // Removes the row if it is present; unchecking a row that was never checked
                    // leaves the list unchanged.
                    targetList.Remove(rowIndex);
                }
            }
        }

        /// <summary>拨打电话
        /// 
        /// </summary>
        /// <param name="tel"></param>
        public void SendCall(String tel)
        {
            // The phone number is sent as the only element of an array.
            JSONArray jv = new JSONArray();
            jv.Add(tel);
            AddAction("SendCall", jv);
        }

        /// <summary>短信发送
        /// 
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="message"></param>
        public void SendSMS(String tel, String message)
        {
        }


        /// <summary>
        /// 手机端扩展表格的事件触发。
        /// </summary>
        /// <param name="key">表格的Key</param>
        /// <param name="row">行数</param>        
        public void TableFieldRowClick(string key, int row)
        {
            // The third event argument is passed as null.
            TableFieldRowClickEventArgs e = new TableFieldRowClickEventArgs(key, row, null);
            EventsProxy.FireTableFieldRowClick(e);
        }

        /// <summary>
        /// control赋值的方法的前事件。
        /// </summary>
        /// <remarks>赋值的目标控件必须属于移动的控件类型</remarks>
        /// <param name="key">要赋值的控件的Key</param>
        /// <param name="value">要赋的值</param>
        public void BeforeControlSetValue(string key, Object value)
        {
            // Lets plug-ins see the value that is about to be assigned to a mobile control.
            BeforeControlSetValueEventArgs eventArgs = new BeforeControlSetValueEventArgs(key, value);
            EventsProxy.FireBeforeControlSetValue(eventArgs);

        }

        /// <summary>
        /// 图表元素点击后事件
        /// </summary>
        /// <param name="key">图表的key</param>
        /// <param name="data">图表点击后返回的数据对象</param>
        public void ChartFieldClick(string key, Object data)
        {
            // The data the client returns for the clicked chart element goes to the plug-ins
            // unchanged.
            ChartFieldClickEventArgs eventArgs = new ChartFieldClickEventArgs(key, data);

            EventsProxy.FireChartFieldClick(eventArgs);
        }

        /// <summary>下载文件到服务器
        /// 
        /// </summary>
        /// <param name="url">下载的路径</param>
        public void DownLoadFile(String url, String extdoc = "")
        {
            // The client gets a two-element array [url, extdoc]; PrintBill passes the file
            // extension, such as ".pdf", as extdoc.
            JSONArray array = new JSONArray();
            array.Add(url);
            array.Add(extdoc);
            AddAction("DownLoadFile", array);
        }

        /// <summary>新建文件，支持将字节信息写到文件中
        /// 
        /// </summary>
        /// <param name="fileBytes">文件的字节数组</param>
        /// <param name="fileName">文件名</param>
        public void CreateFile(byte[] fileBytes, String fileName)
        {
            // Files go into the temp folder under the application's physical path; fileName is
            // joined onto that folder.
            String dirpath = HttpContext.Current.Request.PhysicalApplicationPath + KeyConst.TEMPFILEPATH;
            String path = Path.Combine(dirpath, fileName);
            try
            {
                // A name that resolves outside the temp folder, such as "..\\x.pdf" or an absolute
                // path, returns without writing.
                if (!IsPathInDirectory(dirpath, path))
                {
                    return;
                }
                // An existing file is never overwritten, and null or empty byte arrays create no
                // file.
                if (!System.IO.File.Exists(path) && fileBytes != null && fileBytes.Length > 0)
                {
                    using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        using (BinaryWriter bw = new BinaryWriter(fs))
                        {
                            bw.Write(fileBytes);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private static bool IsPathInDirectory(string dirPath, string filePath)
        {
            // Both paths are made absolute, and one trailing separator is put on the base, so a
            // sibling such as "temp2" does not match the base "temp" by prefix.
            string baseDir = Path.GetFullPath(dirPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(filePath);
            // The comparison ignores case; for example, the base C:\app\temp\ accepts
            // C:\APP\TEMP\a.pdf and rejects C:\app\temp2\a.pdf.
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>报表重新加载数据
        /// 
        /// </summary>
        /// <param name="tablefieldKey"></param>
        public void ReLoadReportData(string tablefieldKey)
        {
            // A blank key, or a key whose appearance is not a TableFieldAppearance, loads nothing.
            if (!string.IsNullOrWhiteSpace(tablefieldKey))
            {
                TableFieldAppearance tablefieldAppearance = this.LayoutInfo.GetAppearance(tablefieldKey) as TableFieldAppearance;
                if (tablefieldAppearance != null)
                {
                    Mobile.Web.Report.MobileReportHelper.LoadReportData(this, tablefieldAppearance);
                }
            }
        }

        public void StartTimer(string timerKey, int interval)
        {
            // The client runs the timer; each tick comes back through TimerTick with the same key.
            JSONObject param = new JSONObject();
            param.Put("key", timerKey);
            param.Put("interval", interval);
            this.AddAction("startTimer", param);
        }

        public void StopTimer(string timerKey)
        {
            // Only the key is needed to stop the client timer.
            JSONObject param = new JSONObject();
            param.Put("key", timerKey);
            this.AddAction("stopTimer", param);
        }

        public void TimerTick(string timerKey)
        {
            // Each client tick is raised to the plug-ins with the timer key.
            EventsProxy.FireTimerTick(timerKey);
        }

        public void AfterVoiceRecognize(string key, string text)
        {
            // The recognized text is passed to the plug-ins with the key of the control.
            AfterVoiceRecognizeEventArgs eventArgs = new AfterVoiceRecognizeEventArgs(key, text);
            EventsProxy.FireAfterVoiceRecognize(eventArgs);
        }

        public void AfterXuntongJSBridge(string bridgename, object data)
        {
            // Bridge name and data go to the plug-ins unchanged.
            AfterXuntongJSBridgeEventArgs eventArgs = new AfterXuntongJSBridgeEventArgs(bridgename, data);
            EventsProxy.FireAfterXuntongJSBridge(eventArgs);
        }


        public void XiaoKRequest(JSONArray data)
        {
            // Plug-ins see the request first; then the first element of the array is sent to
            // AIRobot, and its reply goes back through ResponseXiaoK.
            XiaoKRequestEventArgs eventArgs = new XiaoKRequestEventArgs(data);
            EventsProxy.FireXiaoKRequest(eventArgs);

            var jargs = new JSONArray();
            var aicontroller = new Mobile.Web.AI.AIRobot();
            // The first element must be a JSONObject, because it is cast directly.
            var jrev = aicontroller.RequestAI(this.Context, (JSONObject)data[0]);
            // The single reply is wrapped in an array, the same shape that ResponseXiaoK sends.
            jargs.Add(jrev);
            ResponseXiaoK(jargs);
        }

        public void ResponseXiaoK(JSONArray data)
        {
            // Sends the AI reply array to the client as a responseXiaoK action.
            AddAction("responseXiaoK", data);
        }

        public void OnMobileBackPressed()
        {
            // Plug-ins can cancel the back press; when none does, the view closes.
            OnMobileBackPressedEventArgs e = new OnMobileBackPressedEventArgs();
            EventsProxy.FireOnMobileBackPressed(e);

            if (!e.Cancel)
            {
                this.Close();
            }
        }

        public void AppButtonClick(string key, object data)
        {
            //写入单据体按钮的下标行
            AppButtonClickEventArgs e = new AppButtonClickEventArgs(key, data);
            // Key and data are passed on as they are; any row information is inside data.
            EventsProxy.FireAppButtonClick(e);
        }

        public void MobileListSliderClick(string entryKey, string key, int row)
        {
            // 设置焦点行，跟工具栏按钮那边一致，location.hash寻找的焦点始终差1行
            var entryGrid = GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>(entryKey);
            // The focus row is set to row + 1 before the events and operations below, so they see
            // the swiped row; row 0 sets focus row 1.
            entryGrid.SetFocusRowIndex(row + 1);

            // The plug-in event fires before the slider's configured operations run.
            MobileListSliderClickEventArgs eventArgs = new MobileListSliderClickEventArgs(entryKey, key, row);
            EventsProxy.FireMobileListSliderClick(eventArgs);
            this.InvokeSliderFormOperation(entryKey, key, row);
        }

        /// <summary>
        /// 以IM的方式发送文件
        /// </summary>
        /// <param name="entity">文件信息</param>
        public void OpenBigFile(BigFileEntity entity)
        {
            // The entity is converted to a JSONObject through its own ToJson text and Newtonsoft
            // deserialization.
            JSONObject jo = Newtonsoft.Json.JsonConvert.DeserializeObject<JSONObject>(entity.ToJson());

            AddAction("openBigFile", jo);
        }
        /// <summary>显示键盘
        /// 
        /// </summary>
        [Obsolete("废弃的函数，不支持，请不要调用。")]
        public void ShowKeyboard()
        {
            JSONObject jsb = new JSONObject();
            jsb.Put("type", "0");
            AddAction("showKeyboard", jsb);

        }
        /// <summary>登录退出交易
        /// 
        /// </summary>
        /// <param name="loginpage">登录界面路径</param>
        public void Logoff(string loginpage)
        {
            // The client logoff action, carrying the login page, is queued before the server-side
            // logout.
            JSONArray paras = new JSONArray();
            paras.Add(loginpage);
            AddAction("logoff", paras);

 
            //触发避免重新登录
            VerificationHelper.BusinessObjectUsers.KickOffUser(this.Context, this.Context.UserId, false);
            // After the user is kicked off, the login service logs the context out.
            Kingdee.BOS.ServiceHelper.LoginServiceHelper.Logout(Context);
            //清楚菜单信息
            string cacheKey = C_MENUCACHEKEY;
           
            // The cached menu models are removed only when a user token exists, because the
            // session is looked up by that token.
            if (!string.IsNullOrWhiteSpace(this.Context.UserToken))
            {
                var sessionManager = CommonSession.GetCurrent(this.Context.UserToken).SessionManager;
                // Both the FormModel and MenuFormModel entries under the menu cache key are
                // removed, so the next login builds its menu again.
                sessionManager.Remove(cacheKey, "FormModel");
                sessionManager.Remove(cacheKey, "MenuFormModel");
                if (sessionManager.UECounter != null)
                {
                    // The session's UECounter is committed only when it exists.
                    sessionManager.UECounter.Commit();
                }
            }
        }

        internal void FireBeforeLoadReportData(string key, ref string sql)
        {
            // Plug-ins may replace the report SQL through e.SQL; the replacement is written back
            // through the ref parameter.
            BeforeLoadReportDataEventArgs e = new BeforeLoadReportDataEventArgs(key, sql);
            EventsProxy.FireBeforeLoadReportData(e);
            sql = e.SQL;
        }

        

     
        /// <summary>
        /// 调用工具栏对应的菜单的方法。
        /// </summary>
        /// <param name="key">工具栏菜单项key</param>
        /// <remarks>关于工具栏菜单项key,移动端与桌面端保持一样，如移动端的保存菜单项key与桌面端的是一致的
        /// 目前客户需要的业务多是调用现有的产品功能，如果客户开发的菜单项key跟原来的重名，则覆盖原来的菜单方法，所以开发尽量避免key重名</remarks>
        private void InvokeBarItemFormOperation(string key)
        {
            // Runs the configured operations for a clicked menu key from the first source that has
            // them: the top menu bar items, then the tab-view menu appearances, then the list
            // menus of the entries. Once one source runs, the later ones are not searched.
            Element element = BusinessInfo.GetElement(key);
            //表头配置
            var mainToolBar = ((MobileBillFormAppearance)this.LayoutInfo.GetFormAppearance()).TopMenu;
            if (mainToolBar != null && mainToolBar.BarItems != null)
            {
                // Bar item keys are compared without regard to case.
                BarItem barItem = mainToolBar.BarItems.Where((t) => StringUtils.EqualsIgnoreCase(t.Key, key)).FirstOrDefault();
                // The key "navok" always maps to the FNavOk bar item, even when an item keyed
                // "navok" was found.
                if (StringUtils.EqualsIgnoreCase(key, "navok"))
                {
                    barItem = mainToolBar.BarItems.Where((t) => StringUtils.EqualsIgnoreCase(t.Key, "FNavOk")).FirstOrDefault();
                }
                if (barItem != null)
                {
                    // Top-menu actions run with the first entry of the bill and row 0, then return
                    // so no other source runs.
                    _businessServiceCaller.InvokeFormBusiness(this, null, barItem.ClickActions, 0, this.BillBusinessInfo.Entrys[0].Key, 0);
                    return;
                }
            }

            //Tab页配置
            var appearances = (from t in this.LayoutInfo.Appearances
                               where t is MobileMenuBaseAppearance
                               select t).ToArray();
            // Tab-view menus are searched next; a null result falls through to the entry list
            // menus.
            List<FormBusinessService> operationsParams = Kingdee.BOS.Mobile.Web.OperationHandlers.OperationHandlerHelper.GetTabViewClickActions(appearances, key);

            //如果没有菜单对应的占位符控件，则去Layout中取
            if (operationsParams == null)
            {
                //单据体目录
                var appearance = (from m in this.LayoutInfo.Appearances
                                  where m is MobileEntryEntityBaseAppearance
                                  select m).Where(t => (t is MobileEntryEntityBaseAppearance) &&
                                                        ((MobileEntryEntityBaseAppearance)t).ListMenuValue != null && ((MobileEntryEntityBaseAppearance)t).ListMenuValue.Any(v => v.Key == key)).FirstOrDefault() as MobileEntryEntityBaseAppearance;
                // Only the first entry whose list menu contains the key is used.
                if (appearance != null)
                {
                    operationsParams = Mobile.Web.OperationHandlers.OperationHandlerHelper.GetTabViewClickActions(appearance.ListMenuValue, key);
                }
                
            }
            if (operationsParams != null)
            {
                // Whichever source produced the operations, they run with row 0 of the first
                // entry.
                _businessServiceCaller.InvokeFormBusiness(this, null, operationsParams, 0, this.BillBusinessInfo.Entrys[0].Key, 0);
            }

        }

        private void InvokeSliderFormOperation(string entryKey, string key, int row)
        {
            // Looks up the swiped slider button on the entry's appearance and runs its click
            // actions on the real entry key and row.
            var appearance = LayoutInfo.GetEntityAppearance(entryKey);
            if (appearance == null)
            {
                return;
            }
            List<MobListSlide> slides = null;
            // Only list-view and proxy-entry appearances carry slider buttons; other appearances
            // leave the list null and return below.
            if (appearance is MobileListViewEntityAppearance)
            {
                slides = (appearance as MobileListViewEntityAppearance).MobListSlideValue;
            }
            else if (appearance is MobileProxyEntryEntityAppearance)
            {
                slides = (appearance as MobileProxyEntryEntityAppearance).MobListSlideValue;
            }
            if (ListUtils.IsEmpty(slides))
            {
                return;
            }
            // Slider keys are matched against FKey without regard to case; only the first match
            // runs.
            var slide = slides.Find(slideValue => StringUtils.EqualsIgnoreCase(key, slideValue.FKey));
            if (slide != null && slide.FClickActions != null)
            {
                _businessServiceCaller.InvokeFormBusiness(this, null, slide.FClickActions, 0, entryKey, row);
            }

        }

        private bool IsEntryPageChangedButton(string key)
        {
            // Exactly these five toolbar keys, compared without regard to case, count as paging
            // buttons.
            return "__tbFirstPage".Equals(key, StringComparison.OrdinalIgnoreCase) ||
                        "__tbPreviousPage".Equals(key, StringComparison.OrdinalIgnoreCase) ||
                        "__tbNextPage".Equals(key, StringComparison.OrdinalIgnoreCase) ||
                        "__tbLastPage".Equals(key, StringComparison.OrdinalIgnoreCase) ||
                        "__tbPageSizeChange".Equals(key, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 扩展基础资料多维度控件过滤值
        /// </summary>
        /// <param name="key">反写赋值对象Key</param>
        /// <param name="lookUpField">ILookUpField</param>
        /// <param name="filter">基础资料扩展功能过滤</param>
        /// <returns></returns>
        private string GetFlexLookupFilter(int row, string key, ILookUpField lookUpField, string filter)
        {
            // Builds the list filter for a lookup opened from a flex form: the caller's filter,
            // then the parent's flex filter, joined with " and ". AppendLine puts a newline after
            // the caller's filter. For example, "A=1" and "B=2" give "A=1" + newline + " and B=2".
            StringBuilder fliter = new StringBuilder();
            if (!String.IsNullOrWhiteSpace(filter))
            {
                fliter.AppendLine(filter);
            }
            IDynamicFormView parentView = this.ParentFormView;
            // Without a "key" custom parameter the form was not opened for a flex field, so only
            // the caller's filter is returned.
            if (this.Model.OpenParameter.GetCustomParameter("key") == null)
            {
                return fliter.ToString();
            }
            String parentKey = this.Model.OpenParameter.GetCustomParameter("key").ToString();
            // The flex sub-field key has the form parent key + "__" + key, for example
            // "FAuxProp__FFlex1".
            String fieldKey = string.Format("{0}__{1}", parentKey, key);
            String fliters = "";
            // The parent key names a RelatedFlexGroupField on the parent view; its base-data field
            // on the given row supplies the filter.
            RelatedFlexGroupField rfield = parentView.Model.BusinessInfo.GetElement(parentKey) as RelatedFlexGroupField;
            String basedataField = rfield.RelatedBaseDataFlexGroupField;
            DynamicObject dobj = parentView.Model.GetValue(basedataField, row) as DynamicObject;
            BaseDataField bdfield = (BaseDataField)parentView.BusinessInfo.GetField(basedataField);
            // The parent's base-data controller builds the filter from the parent model, the
            // sub-field key and the lookup field.
            fliters = bdfield.Controller.GetFlexFilter(row, fieldKey, lookUpField, parentView.Model);
            if (!string.IsNullOrWhiteSpace(fliters) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fliter))
            {
                fliter.Append(" and ");
            }
            fliter.Append(fliters);
            return fliter.ToString();
        }

        /// <summary>
        /// 打开辅助资料查询动态单据视图后动作
        /// </summary>
        /// <param name="key">F7控件Key</param>
        /// <param name="row">行号</param>
        /// <param name="param">动态表单显示参数</param>
        /// <param name="lookUpField">ILookUpField</param>
        protected override void AfterDoLookUpBuildParam(string key, int row, DynamicFormShowParameter param, ILookUpField lookUpField = null)
        {
            // Only base-data fields get the mobile lookup settings; other field types leave the
            // parameter unchanged.
            BaseDataField bdField = this.BusinessInfo.GetField(key) as BaseDataField;
            if (bdField != null)
            {
                // The field key and row are stored on the show parameter.
                Mobile.ServiceHelper.MobileServiceHelper.SetFieldKeyToShowParameter(param, key, row);
                // The lookup title is the name of the looked-up object, not the field caption.
                param.Caption = bdField.LookUpObject.Name;

                // Multi-select base-data and assistant fields ask the list for multi-select,
                // unless a value is already set.
                if (bdField is MulBaseDataField || bdField is MulAssistantField)
                {
                    if (!param.CustomParams.ContainsKey("IsMultiSelect"))
                    {
                        param.CustomParams.Add("IsMultiSelect", "true");
                    }
                }

                //如果基础资料中设置了父窗体内码，则查询控件的值需要传到F7列表中
                if (!string.IsNullOrWhiteSpace(bdField.ParentFormId) && !param.CustomParams.ContainsKey("ParentFormId"))
                {
                    // The parent form id is added only once; an existing ParentFormId entry is
                    // kept.
                    param.CustomParams.Add("ParentFormId", bdField.ParentFormId);
                }

                object parentKey = this.Model.OpenParameter.GetCustomParameter(FormConst.FLEXFIELDKEY);
                // Forms opened for a flex field get the combined flex filter; in this case the
                // parameter must be a ListShowParameter, because it is cast directly.
                if (parentKey != null)
                {
                    ListShowParameter lwparam = (ListShowParameter)param;
                    lwparam.ListFilterParameter.Filter = GetFlexLookupFilter(row, key, lookUpField, lwparam.ListFilterParameter.Filter);
                    (param as ListShowParameter).ListFilterParameter.MergeFilter(lwparam.ListFilterParameter);
                }
            }
        }

        /// <summary>
        /// 辅助资料查询返回动态单据视图后的操作
        /// </summary>
        /// <param name="key">F7控件Key</param>
        /// <param name="row">行号</param>
        /// <param name="result">动态表单窗口关闭的返回值</param>
        protected override void AfterDoLookUpAfterShow(string key, int row, FormResult result)
        {
            // A cancelled lookup returns null, and nothing is changed.
            if (result == null || result.ReturnData == null)
            {
                return;
            }
            String rtnValue = result.ReturnData.ToString();
            // The text "Clear" in any case means the user cleared the value; the CacheId rule in
            // ShowForm keeps this apart from the case of no matching data.
            if (StringUtils.EqualsIgnoreCase(rtnValue, "Clear"))
            {
                DoClearF7FieldValue(key, row);
            }
            else
            {
                DoAfterDoLookUpAfterShow(key, row, result);
            }
        }

        private void DoAfterDoLookUpAfterShow(string key, int row, FormResult result)
        {
            // Only text-type base-data fields are handled here; other field types keep what the
            // base did.
            Field field = this.BusinessInfo.GetField(key);
            //文本型基础资料字段返回的是Name
            if (field is EditBaseDataField)
            {
                ListSelectedRowCollection rows = result.ReturnData as ListSelectedRowCollection;
                // No selected rows means there is nothing to write.
                if (rows == null || rows.Count == 0)
                {
                    return;
                }
                EditBaseDataField baseDatafield = field as EditBaseDataField;
                // The first selected row supplies the text: its Number when the display field is
                // FNumber, otherwise its Name.
                if (StringUtils.EqualsIgnoreCase(baseDatafield.SrcDisplayFieldName, "FNumber"))
                {
                    baseDatafield.TextDynamicProperty.SetValue(this.Model.DataObject, rows[0].Number);
                }
                else
                {
                    baseDatafield.TextDynamicProperty.SetValue(this.Model.DataObject, rows[0].Name);
                }
            }
        }

        private void DoClearF7FieldValue(string key, int row)
        {
            // Clears the value of a lookup field and redraws it.
            Field currField = this.BusinessInfo.GetField(key);
            if (currField is MulBaseDataField)
            {
                // Multi-select base-data fields are cleared with an empty string through the
                // model.
                this.Model.SetValue(key, String.Empty, row);
            }
            else
            {
                object emptyValue = "";
                // Other fields are cleared by id with an empty value.
                SetItemValueByID(key, emptyValue, row);
                //多语言基础资料的情况下，把名称的文本动态属性值也清除掉
                if (currField is EditBaseDataField)
                {
                    // The display text of text-type base-data fields is cleared on the header data
                    // object as well.
                    EditBaseDataField text = (EditBaseDataField)currField;
                    text.TextDynamicProperty.SetValue(this.Model.DataObject, "");
                }
            }

            //手机端不需要处理下级框架。

            UpdateView(key, row);
        }

        
        #region 打印

        /// <summary>
        /// 审核打印单据，通过该方法，可以对指定单据导出PDF文件，该PDF导出文件地址返回给移动端下载
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="billId"></param>
        /// <param name="isEnablePrintTemplate"></param>
        public void ExportPdf(string formId, string billId, bool isEnablePrintTemplate)
        {
            // Exports a bill to PDF for download. With template selection enabled and more than
            // one permitted template, a picker opens first; otherwise the bill is printed straight
            // away with the default template "-1". One template is printed directly even when
            // selection is enabled.
            if (StringUtils.IsEmpty(formId))
            {
                return;
            }

            // Only templates this user has permission for are offered.
            Dictionary<string, string> dictTemplate = Kingdee.BOS.ServiceHelper.Report.PrintServiceHelper.GetPermissionTemplates(this.Context, formId, this.Context.UserId);
            //查询出没有找到可用模板
            if (dictTemplate == null || dictTemplate.Count == 0)
            {
                this.ShowErrMessage(ResManager.LoadKDString("没有找到可用打印模板，请先在客户端中配置打印模板！", "00215177030033749", SubSystemType.BOS));
                return;
            }

            // The form metadata comes from the cache and is used to build a bill view for the
            // exporter.
            Kingdee.BOS.Core.Metadata.FormMetadata meta = (Kingdee.BOS.Core.Metadata.FormMetadata)FormMetaDataCache.GetCachedFormMetaData(this.Context, formId);
            Kingdee.BOS.Core.DynamicForm.IDynamicFormView iBillView = GetBillView(Context, meta);
            if (isEnablePrintTemplate && dictTemplate.Count > 1)
            {
                // The picker calls PrintBill itself when it closes, so this call path returns
                // here.
                SelectTemplate(iBillView, dictTemplate, formId, billId);
                return;
            }

            this.PrintBill(iBillView, formId, billId);
        }

        /// <summary>
        /// 导出单据为文件下载到移动端：printType 为文件类型；按打印模板导出的是 PDF（移动单据详情传 "pdf"）
        /// </summary>
        public void ExportFile(string formId, string billId, bool isEnablePrintTemplate, string printType)
        {
            // Passes formId, billId and isEnablePrintTemplate on to ExportPdf.
            this.ExportPdf(formId, billId, isEnablePrintTemplate);
        }

        /// <summary>
        /// Exports one bill as PDF and sends the download to the client. The templateId "-1" lets
        /// the print service choose the items for export. Any other id builds one print item with
        /// that template.
        /// </summary>
        private void PrintBill(Kingdee.BOS.Core.DynamicForm.IDynamicFormView iBillView, string formId, string billId, string templateId = "-1")
        {
            List<string> pkIds = new List<string>();
            pkIds.Add(billId);
            List<Kingdee.BOS.Core.NotePrint.PrintOperationItem> printItems = new List<Kingdee.BOS.Core.NotePrint.PrintOperationItem>();
            if (templateId != "-1")
            {
                //使用的是指定的套打模板编码
                Kingdee.BOS.Core.NotePrint.PrintOperationItem printItem = new Kingdee.BOS.Core.NotePrint.PrintOperationItem();
                printItem.TemplateId = templateId;
                printItem.BillIds = pkIds;
                printItems.Add(printItem);
            }
            else
            {
                Kingdee.BOS.Core.NotePrint.PrintRequest request = new Kingdee.BOS.Core.NotePrint.PrintRequest();
                request.FormId = formId;
                request.BillIds = pkIds;
                request.PrintOperation = Kingdee.BOS.Core.NotePrint.PrintOperation.Export;

                Kingdee.BOS.Core.NotePrint.PrintOperationResult printOperationResult = Kingdee.BOS.ServiceHelper.Report.PrintServiceHelper.GetPrintOperationResult(this.Context, request);
                // A failed or missing service result shows its error message ("未知" when there is
                // no result) and stops.
                if (printOperationResult == null || !printOperationResult.Success)
                {
                    this.ShowErrMessage(string.Format("异常：{0}", printOperationResult == null ? "未知" : printOperationResult.ErrMessage));
                    return;
                }
                // Success with no print items means no template is set up for the bill, so nothing
                // is exported.
                if (printOperationResult.PrintItems == null || printOperationResult.PrintItems.Count == 0)
                {
                    this.ShowErrMessage(ResManager.LoadKDString("您选择的数据都没有设置套打模板,请设置后再导出.", "002012030026869", SubSystemType.BOS));
                    return;
                }
                printItems = printOperationResult.PrintItems;
            }
            try
            {


                // The exporter is created from its type name through TypesContainer.
                Kingdee.BOS.Web.Printing.NoteExportService exportService = Kingdee.BOS.TypesContainer.CreateInstance<Kingdee.BOS.Web.Printing.NoteExportService>("Kingdee.BOS.Web.Printing.NoteExportService,Kingdee.BOS.Web");

                List<string> downFilePaths = exportService.GetExportFiles(iBillView, printItems,
                    Kingdee.BOS.Core.NotePrint.ExportFileType.Pdf, Kingdee.BOS.Core.NotePrint.ExportType.PrintTemplate);

                // Only the first exported file is downloaded; an empty result shows the retry
                // message.
                if (downFilePaths != null && downFilePaths.Count > 0)
                {
                    string newPath = downFilePaths[0];
                    //中文路径编码
                    newPath = HttpUtility.UrlDecode(newPath, System.Text.Encoding.UTF8);
                    // The path is made relative to the parent folder, so the example becomes
                    // "../tempfile/a b.pdf" with extension ".pdf".
                    string filepath = string.Format("../{0}", newPath);
                    DownLoadFile(filepath, Path.GetExtension(filepath));
                }
                else
                {
                    //未能成功导出，请稍后再试。
                    this.ShowMessage(ResManager.LoadKDString("未能成功导出，请稍后再试。", "00215177030033662", SubSystemType.BOS));
                    return;
                }

            }
            catch (Exception e)
            {
                //未能成功导出，请稍后再试。
                this.ShowMessage(ResManager.LoadKDString("未能成功导出，请稍后再试。", "00215177030033662", SubSystemType.BOS));
                // The exception is logged after the retry message is shown to the user.
                Logger.Error("Kingdee.BOS.Business.Bill.Operation", "导出PDF文档异常！", e);
                return;
            }
        }

        private void SelectTemplate(Kingdee.BOS.Core.DynamicForm.IDynamicFormView iBillView, Dictionary<string, string> dictTemplate, string formId, string billId)
        {
            // Builds the template list for the picker with "-1" (the default template) first,
            // followed by each permitted template id and name.
            List<System.Collections.Generic.KeyValuePair<string, string>> listTemplate = new List<System.Collections.Generic.KeyValuePair<string, string>>();
            //默认套打模板
            string defaultName = ResManager.LoadKDString("默认套打模板设置", "00215177030033748", SubSystemType.BOS);
            listTemplate.Add(new System.Collections.Generic.KeyValuePair<string, string>("-1", defaultName));
            foreach (var item in dictTemplate)
            {
                listTemplate.Add(new System.Collections.Generic.KeyValuePair<string, string>(item.Key, item.Value));
            }

            MobileShowParameter param = new MobileShowParameter();
            param.CustomComplexParams.Add("TemplateList", listTemplate);

            // The new page id is used both as the picker's PageId and as the value of the close
            // option below.
            var _pageid = System.Convert.ToString(System.Guid.NewGuid());
            param.FormId = "MOB_PrintTemplate";
            param.PageId = _pageid;
            
            param.ParentPageId = this.PageId;
            param.OpenStyle.ShowType = ShowType.Modal;
            param.LayerOptions = new JSONObject();
            // endFunOption carries the key "MobileViewClose" with the picker's page id;
            // useCancelCallback is set to true.
            JSONObject endFunOption = new JSONObject();
            endFunOption.Put("key", "MobileViewClose");
            endFunOption.Put("value", _pageid);
            param.LayerOptions.Put("endFunOption", endFunOption);
            param.LayerOptions.Put("useCancelCallback", true);
            param.OffsetStyle = "b";//底部

            // The picker's size is taken from the "_Bill" appearance of the first layout in its
            // metadata; when that is not found, no size is set.
            FormMetadata inMeta = (Kingdee.BOS.Core.Metadata.FormMetadata)FormMetaDataCache.GetCachedFormMetaData(this.Context, param.FormId);

            var layoutinfos = inMeta.GetLayoutInfos();
            if (layoutinfos != null && layoutinfos.Count > 0)
            {
                var layoutinfo = layoutinfos.FirstOrDefault();
                var appObject = layoutinfo.Appearances.FirstOrDefault(x => x.Key == "_Bill");
                if (appObject != null)
                {
                    param.Width = (int)appObject.Width;
                    param.Height = (int)appObject.Height;
                }
            }

            this.ShowForm(param, (x) =>
            {
                // An empty return means no template was chosen; "-1" lets the print service pick
                // the default template.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.ReturnData))
                {
                    PrintBill(iBillView, formId, billId, Convert.ToString(x.ReturnData));
                }

            });

        }
        /// <summary>
        /// 根据MobilePrint插件来定制打印方式
        /// 
        /// 打印输出的对象，这个以后需要重定义一下字符串的备注说明
        /// 很有可能直接是二进制流，这个二进制流怎么解析都是问题。
        /// </summary>
        /// <param name="paras"></param>
        public void MobilePrint(Kingdee.BOS.JSON.JSONArray paras)
        {
            // The print payload is sent to the client as it is.
            this.AddAction("MobilePrint", paras);
        }

        public void MobilePrint(Kingdee.BOS.Mobile.Printer.Entities.PrintEntity prtEntity)
        {
            // The print entity is turned into the JSON array form of the overload above.
            this.MobilePrint(prtEntity.ToJSONArray());
        }
        /// <summary>
        /// 反馈是否成功打印
        /// 
        /// 
        /// </summary>
        /// <param name="code"></param>
        public void AfterMobilePrint(String code)
        {
        }
        /// <summary>
        /// 指定套打模版Id，套打打印,
        /// </summary>
        /// <param name="formId">单据数据的数据表单Id</param>
        /// <param name="pkValue">单据数据键值字符串</param>
        /// <param name="noteTemlatedId">套打模版Id</param>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public void MobileNotePrint(String formId, String pkValue, String noteTemlatedId)
        {
            // A single key is wrapped in a one-element list.
            var pkValues = new List<string>(new[] { pkValue });
            GetNotePrintAction(formId, pkValues, noteTemlatedId);
        }
        /// <summary>
        /// 指定套打模版Id，套打打印,
        /// </summary>
        /// <param name="formId">单据数据的数据表单Id</param>
        /// <param name="pkValues">单据数据键值集合</param>
        /// <param name="noteTemlatedId">套打模版Id</param>
        /// <remarks>Multiple-Language-Enabled</remarks>
        public void MobileNotePrint(String formId, List<String> pkValues, String noteTemlatedId)
        {
            // Uses the same path as the single-key overload.
            GetNotePrintAction(formId, pkValues, noteTemlatedId);
        }

        /// <summary>
        /// Renders note-print pages for the given keys and template, converts each page and sends
        /// them to the client in one MobileNotePrint action.
        /// </summary>
        private void GetNotePrintAction(string formId, List<string> pkValues, string noteTemlatedId)
        {
            var meta = MetaDataServiceHelper.Load(this.Context, formId, true) as FormMetadata;
            // Only model types 100 and 400 are accepted; any other type throws a KDException.
            if (meta.ModelTypeId != 100 && meta.ModelTypeId != 400)
            {
                throw new KDException("##MP##", ResManager.LoadKDString("当前表单类型暂不支持", "002426000004419", SubSystemType.BOS));
            }
            // The bill is opened in a view in VIEW status so the print service can read its data.
            var view = Mobile.Web.OperationHandlers.OperationHandlerHelper.OpenWebView(this.Context, meta, OperationStatus.VIEW);
            // The form id for the jobs is taken from the opened view's business info, not from the
            // argument.
            var printJobs = GetPrintJobs(view.BillBusinessInfo.GetForm().Id, pkValues, noteTemlatedId);
            var printService = new Kingdee.BOS.Web.Printing.NotePrintService();
            // GetReportForMobile renders the jobs with mode "print"; its "pagesXaml" array holds
            // one entry per page.
            var pages = printService.GetReportForMobile(view, printJobs, "print");

            var picArray = new JSONArray();
            foreach (var data in pages["pagesXaml"] as JSONArray)
            {
                // Each page is passed through NotePrinterHelper's conversion before it is sent.
                var pic = Web.NotePrinter.NotePrinterHelper.GetReportForMobileConvertXML(data.GetString());
                picArray.Add(pic);
            }
            var commandObj = new JSONObject();
            commandObj["pages"] = picArray;
            // The action key is the id of the first print job.
            commandObj["key"] = printJobs[0].Id;
            this.AddAction("MobileNotePrint", commandObj);
        }

        private List<PrintJob> GetPrintJobs(string formId, List<string> pkValues, string noteTemplateId)
        {
            // One print job per key, in the same order as the keys.
            var list = new List<PrintJob>();
            foreach (var pkValue in pkValues)
            {
                var printJob = GetPrintJob(formId, pkValue, noteTemplateId);
                list.Add(printJob);
            }

            return list;
        }

        private static PrintJob GetPrintJob(string formId, string pkValue, string noteTemplateId)
        {
            // Each job holds a single item for one bill and template, and gets a new GUID as its
            // id.
            var jobItem = new PrintJobItem(pkValue, noteTemplateId)
            {
                FormId = formId,
                BillId = pkValue,
                TemplateId = noteTemplateId
            };
            var jobItems = new List<PrintJobItem> { jobItem };
            return new PrintJob
            {
                Id = System.Guid.NewGuid().ToString(),
                FormId = formId,
                PrintJobItems = jobItems
            };
        }

        /// <summary>
        /// 使用打印指令，主要作为打印插件的使用
        /// </summary>
        /// <param name="data"></param>
        public void MobileNotePrint(string data)
        {
            // Raw printer commands are wrapped in a list and sent without rendering.
            GetNotePrintAction(new List<string> { data });
        }
        /// <summary>
        /// 支持套打指令的移动端打印接口
        /// </summary>
        /// <param name="datas"></param>
        public void MobileNotePrint(List<string> datas)
        {
            GetNotePrintAction(datas);
        }

        /// <summary>
        /// Wraps each command as {"type":"command","data":...} and sends them under a new GUID key.
        /// </summary>
        private void GetNotePrintAction(List<string> datas)
        {
            var array = new JSONArray();
            foreach (var data in datas)
            {
                var obj = new JSONObject();
                obj["type"] = "command";
                obj["data"] = data;
                array.Add(obj);
            }

            var commandObj = new JSONObject();
            commandObj["commands"] = array;
            commandObj["key"] = Guid.NewGuid().ToString();
            this.AddAction("MobileNotePrint", commandObj);
        }

        /// <summary>
        /// 客户端套打打印完成之后的事件
        /// </summary>
        public void AfterMobileNotePrint(string res)
        {
        }
        public void SetPrintConfig(Mobile.Printer.Common.PrintConfigArgs args)
        {
            // Copies each printer setting into the client payload under a fixed camel-case name.
            var obj = new JSONObject();
            obj.Put("companyName", args.CompanyName);
            obj.Put("productModel", args.ProductModel);
            //supported: "bluetooth"，"net"，"usb"
            obj.Put("connectionType", args.ConnectionType);
            obj.Put("bluetoothName", args.BluetoothName);
            obj.Put("mac", args.MAC);
            obj.Put("ip", args.IP);
            obj.Put("port", args.Port);
            obj.Put("vendorId", args.VendorId);
            obj.Put("productId", args.ProductId);
            obj.Put("dpi", args.DPI);
            obj.Put("fontFamily", args.FontFamily);
            this.AddAction("SettingPrintConfig", obj);
        }

        public void AfterSetPrintConfig(bool isSuccess, string msg, object para)
        {
            // The client's result for the config change goes to the plug-ins.
            var e = new AfterSetPrintConfigEventArgs(isSuccess, msg, para);
            EventsProxy.FireAfterSetPrintConfig(e);
        }
        /// <summary>
        /// 获取下一取数页码，主要处理了分录是滚动翻页的
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="state"></param>
        /// <param name="btnKey"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        private int GetNextPageIndex(string entryKey, IEntryState state, string btnKey, int pageSize)
        {
            // Works out the page a paging button leads to, kept within 0 and the last page. For
            // example, 45 rows at 20 per page give 3 pages: from page 2, Next stays 2; from page
            // 0, Previous stays 0; Last gives 2; First gives 0.
            int newPageIndex = state.CurrentPageIndex;
            int totalPageRows = GetTotalPages(entryKey, pageSize);
            switch (btnKey)
            {
                case "__tbPreviousPage":
                    newPageIndex = state.CurrentPageIndex - 1;
                    if (newPageIndex < 0)
                    {
                        newPageIndex = 0;
                    }
                    break;
                case "__tbNextPage":
                    newPageIndex = state.CurrentPageIndex + 1;
                    if (newPageIndex >= totalPageRows)
                    {
                        newPageIndex = totalPageRows - 1;
                    }
                    break;
                case "__tbLastPage":
                    // With page size 0 everything is on one page, so Last means page 0.
                    if (pageSize == 0)
                    {
                        newPageIndex = 0;
                    }
                    else
                    {
                        newPageIndex = totalPageRows - 1;
                    }
                    break;
                case "__tbFirstPage":
                    newPageIndex = 0;
                    break;
                // Any other key, including the empty key used by GetMoreData, keeps the current
                // index.
                default:
                    break;
            }
            return newPageIndex;
        }
        private int GetTotalPages(string entryKey, int pageSize)
        {
            // A page size of zero or less counts as a single page.
            if (pageSize <= 0)
            {
                return 1;
            }
            int totalRows = GetEntryRowCount(entryKey);
            // Rounds up: 45 rows at 20 per page give 2 full pages plus 1, so 3; 40 rows give
            // exactly 2; 0 rows give 0.
            int totalPages = totalRows / pageSize;
            int mod = totalRows % pageSize > 0 ? 1 : 0;
            totalPages += mod;
            return totalPages;
        }
        /// <summary>
        /// Paging reads the row count from the model; an override here changes what GetTotalPages
        /// counts.
        /// </summary>
        protected virtual int GetEntryRowCount(string entryKey)
        {
            return this.Model.GetEntryRowCount(entryKey);
        }

        /// <summary>
        /// 创建手机端本地目录
        /// </summary>
        /// <param name="path"></param>
        public void CreateClientDirectory(string path)
        {
            // The directory is created on the phone, not on the server.
            JSONObject obj = new JSONObject();
            obj.Put("path", path);
            this.AddAction("CreateClientDirectory", obj);
        }
        /// <summary>
        /// 删除手机端本地目录
        /// </summary>
        /// <param name="path"></param>
        public void DeleteClientDirectory(string path)
        {
            // The directory is deleted on the phone.
            JSONObject obj = new JSONObject();
            obj.Put("path", path);
            this.AddAction("DeleteClientDirectory", obj);
        }
        /// <summary>
        /// 清楚手机端指定目录中的文件，只清除指定时间范围内的
        /// </summary>
        /// <param name="path"></param>
        public void ClearClientDirectory(string path, DateTime startTime, DateTime endTime)
        {
            // Only files in the time range from startTime to endTime are meant to be cleared, as
            // the summary above says.
            JSONObject obj = new JSONObject();
            obj.Put("path", path);
            obj.Put("startTime", startTime);
            obj.Put("endTime", endTime);
            this.AddAction("ClearClientDirectory", obj);
        }

        /// <summary>
        /// 下载服务器文件到手机端指定目录，目前暂时还没用
        /// </summary>
        /// <param name="path">手机端目录</param>
        /// <param name="filepath">服务器端文件全路径</param>
        public void DownloadFileToClientDirectory(string path, string filepath)
        {
            // Tells the phone client to fetch a server file into a local directory.
            JSONObject obj = new JSONObject();
            obj.Put("path", path);
            obj.Put("filepath", filepath);
            this.AddAction("DownloadFileToClientDirectory", obj);
        }

        /// <summary>
        /// 设置手机端页面缓存信息，与sessionStore缓存不同，这儿是存储在手机的缓存里面，不管页面是否关闭了都一直存储，下次打开页面还可以取到该缓存值
        /// </summary>
        /// <param name="key">键值</param>
        /// <param name="val">缓存值</param>
        /// <param name="id">缓存key对应的页面ID，带上这个参数时获取的时候key值也要带上，没带上的时候两个都为空</param>
        public void SetClientCache(string key, object val, string id = null)
        {
            // A null id is sent as null; reading or removing the entry must use the same key and
            // id pair.
            JSONObject obj = new JSONObject();
            obj.Put("key", key);
            obj.Put("val", val);
            obj.Put("id", id);
            this.AddAction("setClientCache", obj);
        }

        /// <summary>
        /// 移除指定的手机端页面缓存信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="id"></param>
        public void RemoveClientCache(string key, string id = null)
        {
            // Uses the same key and id pair that SetClientCache stored.
            JSONObject obj = new JSONObject();
            obj.Put("key", key);
            obj.Put("id", id);
            this.AddAction("removeClientCache", obj);
        }

        /// <summary>
        /// 获取指定的手机端页面缓存信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="id"></param>
        public void GetClientCache(string key, string id = null)
        {
            // The value comes back through AfterGetClientCache.
            JSONObject obj = new JSONObject();
            obj.Put("key", key);
            obj.Put("id", id);
            this.AddAction("getClientCache", obj);
        }
        /// <summary>
        /// 获取手机端缓存后执行的操作
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <param name="id"></param>
        public void AfterGetClientCache(string key, object val, string id = null)
        {
            // Object arrays from the client are turned into a JSONArray by a Newtonsoft round
            // trip, so plug-ins get JSON types; other values pass through.
            if (val is object[])
            {
                string serializeObject = Newtonsoft.Json.JsonConvert.SerializeObject(val);
                val = JSONArray.Parse(serializeObject);
            }
            Mobile.PlugIn.MobileClientCacheLoadedEventArgs eventArgs = new PlugIn.MobileClientCacheLoadedEventArgs(key, val, id);
            EventsProxy.FireAfterGetClientCache(eventArgs);
        }
        /// <summary>
        /// 设置手机端缓存后执行的操作
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <param name="id"></param>
        public void AfterSetClientCache(string key, object val, string id = null)
        {
            // Arrays are normalized the same way as in AfterGetClientCache.
            if (val is object[])
            {
                string serializeObject = Newtonsoft.Json.JsonConvert.SerializeObject(val);
                val = JSONArray.Parse(serializeObject);
            }
            Mobile.PlugIn.MobileClientCacheEventArgs eventArgs = new PlugIn.MobileClientCacheEventArgs(key, val, id);
            EventsProxy.FireAfterSetClientCache(eventArgs);
        }
        /// <summary>
        /// 移除手机端缓存后执行的操作
        /// </summary>
        /// <param name="key"></param>
        /// <param name="id"></param>
        public void AfterRemoveClientCache(string key, string id = null)
        {
            // Removal events carry a null value.
            Mobile.PlugIn.MobileClientCacheEventArgs eventArgs = new PlugIn.MobileClientCacheEventArgs(key, null, id);
            EventsProxy.FireAfterRemoveClientCache(eventArgs);
        }

        /// <summary>
        /// 动态创建自定义样式表到页面中
        /// </summary>
        /// <param name="href">文件URL地址</param>
        /// <param name="className">样式表要挂载的CSS窗体，不传默认挂载到当前活动的主窗体上</param>
        public void AddCustomStylesheet(string href, string className = "")
        {
            JSONObject obj = new JSONObject();
            obj.Put("href", href);
            // className is sent only when it is not blank, so the client uses the active main form
            // otherwise.
            if (!string.IsNullOrWhiteSpace(className))
            {
                obj.Put("className", className);
            }
            this.AddAction("addCustomStylesheet", obj);
        }

        /// <summary>
        /// 如果当前在子页面中，允许从当前子页面中找到对应的主窗体，并为其挂载一个双击窗体的样式
        /// </summary>
        /// <param name="className">要挂载的样式名,要求要在CSS中预先定义好</param>
        public void SetActivePageClassName(string className)
        {
            JSONObject obj = new JSONObject();
            obj.Put("className", className);
            // The class name is sent to the client; the client does the work.
            this.AddAction("setActivePageClassName", obj);
        }
        /// <summary>
        /// 设定控件自定义属性
        /// </summary>
        /// <param name="key"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public void SetControlCustomProperty(string key, string propertyName, object value)
        {
            // Sends a single property/value pair for the control at row index 0.
            JSONObject param = new JSONObject();
            param.Put("key", key);
            param.Put("rowIndex", 0);
            JSONArray paramarr = new JSONArray();
            JSONObject po = new JSONObject();
            po.Put("property", propertyName);
            po.Put("value", value);
            paramarr.Add(po);
            param.Put("param", paramarr);
            this.AddAction("setControlCustomProperty", param);
        }
        /// <summary>
        /// 调用手机端插件
        /// </summary>
        /// <param name="actionName"></param>
        /// <param name="param"></param>
        public void InvokeMobileClientAction(string actionName, object param)
        {
            // The client plug-in action name travels in the "actionName" field.
            JSONObject obj = new JSONObject();
            obj.Put("actionName", actionName);
            obj.Put("param", param);
            this.AddAction("invokeMobileClientAction", obj);
        }

        /// <summary>
        /// 调用手机端的js方法
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="param"></param>
        public void InvokeMobileClientJsMethod(string methodName, object param)
        {
            // Same payload as InvokeMobileClientAction; only the client action name differs.
            JSONObject obj = new JSONObject();
            obj.Put("actionName", methodName);
            obj.Put("param", param);
            this.AddAction("invokeMobileClientJsMethod", obj);
        }
        /// <summary>
        /// 监听手机端开放的方法 此方法会按HTTP响应将客户端开放数据返回。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        public void AfterMobileClientRequest(string key, object val)
        {
            // Key and value from the client go to the plug-ins unchanged.
            Mobile.PlugIn.MobileClientRequestEventArgs requestEvent = new Mobile.PlugIn.MobileClientRequestEventArgs(key, val);
            EventsProxy.FireAfterMobileClientRequest(requestEvent);
        }
        /// <summary>
        /// （注入）引入外部HTML片段，跟HTML控件或视图中的内容，通过AddHtmlFragment方法引入的代码
        /// </summary>
        /// <param name="path">文件物理路径，键值Server.MapPath("template/test.html")</param>
        /// <param name="kdid">操作ID</param>       
        public void AddHtmlFragments(string path, string kdid = "")
        {
            // Files loaded through this overload are read as UTF-8.
            AddHtmlFragments(path, System.Text.Encoding.UTF8, kdid);
        }
        /// <summary>
        /// （注入）引入外部HTML片段，跟HTML控件或视图中的内容，通过AddHtmlFragment方法引入的代码
        /// </summary>
        /// <param name="path">文件物理路径，键值Server.MapPath("template/test.html")</param>
        /// <param name="kdid">操作ID</param>
        /// <param name="encoding">文件编码</param>
        public void AddHtmlFragments(string path, Encoding encoding, string kdid = "")
        {
            // The area cache key and the view's type name are passed to the loader with the path
            // and encoding.
            var areaKey = base.Context.GetAreaCacheKey();
            string html = CommonHelper.LoadHtmlFragments(path, encoding, areaKey, this.GetType().FullName);
            JSONObject obj = new JSONObject();
            obj.Put("html", html);
            obj.Put("kdid", kdid);
            this.AddAction("addHtmlFragments", obj);
        }
        /// <summary>
        /// （注入）引入外部HTML片段，跟HTML控件或视图中的内容，通过AddHtmlFragment方法引入的代码
        /// </summary>
        /// <param name="html">html字符串</param>
        /// <param name="kdid">操作ID</param>
        public void AddHtmlFragmentText(string html, string kdid = "")
        {
            // Sends ready-made HTML through the same action that the file overloads use.
            JSONObject obj = new JSONObject();
            obj.Put("html", html);
            obj.Put("kdid", kdid);
            this.AddAction("addHtmlFragments", obj);
        }
        /// <summary>
        /// 页面激活后调用，在短连接中，此方法每次页面激活都会调用，长连接中，会根据激活方式判断
        /// </summary>
        /// <param name="activeMode"></param>
        /// <param name="data"></param>
        public void OnMobilePageActive(int activeMode, object data)
        {
            // The client's int is cast straight to the ActiveMode enum.
            var mode = (MobilePageActiveEventArgs.ActiveMode)activeMode;
            var e = new MobilePageActiveEventArgs(mode);
            this.EventsProxy.FireMobilePageActive(e);
        }

        /// <summary>
        /// 删除代理分录中新增的行
        /// </summary>
        /// <param name="key"></param>
        /// <param name="billRowIndex"></param>
        public void DeleteNewEntryRow(string key, int billRowIndex)
        {
            // Removes the new row from the proxy entry and from its source entry, but only when
            // the given index is the last row of the source entry. For example, with 5 source
            // rows, index 4 is deleted and index 2 changes nothing. Other entity types are
            // ignored.
            MobileProxyEntryEntity proxyEntity = this.BusinessInfo.GetEntity(key) as MobileProxyEntryEntity;
            if (proxyEntity != null)
            {
                // The view has to implement IMobileBillView, because it is cast directly.
                Kingdee.BOS.Mobile.Bill.IMobileBillView billView = (Kingdee.BOS.Mobile.Bill.IMobileBillView)this;
                int billEntryCount = billView.BillModel.GetEntryRowCount(proxyEntity.SourceEntityKey);
                int index = billEntryCount - 1;
                if (billRowIndex >= 0 && billRowIndex == index)
                {
                    this.Model.DeleteEntryRow(key, billRowIndex);
                    //当代理分录中一个空行都没有时，需要重新构造主单据的默认时间等值
                    if (billEntryCount > 0)
                    {
                        // The source entry of the bill loses the same last row and is then
                        // redrawn.
                        billView.BillModel.DeleteEntryRow(proxyEntity.SourceEntityKey, index);
                        billView.BillView.UpdateView(proxyEntity.SourceEntityKey);
                    }
                }
            }
        }

        /// <summary>
        /// 页面下拉刷新
        /// </summary>
        /// <param name="data"></param>
        public void OnPagePullRefresh(object data)
        {
            // Pull-to-refresh carries no data; the plug-ins decide what to reload.
            Mobile.PlugIn.Args.PagePullRefreshEventArgs eventArgs = new Mobile.PlugIn.Args.PagePullRefreshEventArgs();
            EventsProxy.FirePagePullRefresh(eventArgs);
        }
        #endregion
    }
}
