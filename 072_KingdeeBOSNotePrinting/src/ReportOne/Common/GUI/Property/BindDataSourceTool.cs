/*
 * Keeps three cascading combo boxes in step: a data source list, a first-level field list and a
 * second-level sub-field list. Each box is wrapped in a ControlState, stored in StyleManager,
 * whose refresh action reloads its items from the data manager. The refresh runs synchronously
 * while Initing is set and on a background task otherwise, with the results marshalled back
 * through the invoke control. Selection changes cascade: a new data source reloads both field
 * lists, and a new first field reloads the sub-field list. When a box gets focus it becomes
 * editable, and each keystroke filters its items. SetBindValue must be called before the handlers
 * react, since the constructor leaves CancelEventHandler set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property
{
    /// <summary>
    /// 绑定数据源工具（带搜索框）
    /// </summary>
    internal class BindDataSourceTool : IDisposable, IBindDataSourceTool
    {
        /// <summary>
        /// 需刷新异步UI控件
        /// </summary>
        private Control InvokeCtrl;
        /// <summary>
        /// Cancelled by Dispose; background refreshes check it before loading and before posting to
        /// the UI, so no work is posted after disposal.
        /// </summary>
        private CancellationTokenSource CancelTokenSource;
        /// <summary>
        /// Created with the cancellation token, so tasks queued after Cancel are not started.
        /// </summary>
        private TaskFactory TaskFactory;
        /// <summary>
        /// 数据管理
        /// </summary>

        public IR1DataManager DataManager
        {
            // Assigned only through SetBindValue; the item loaders dereference it, so a refresh of
            // any list before SetBindValue has run would have no manager to read from.
            get => dataManager; private set => dataManager = value;
        }


        #region 绑定对象
        
        /// <summary>
        /// 当前数据源绑定值
        /// </summary>
        private DataExtend DataSourceValue
        {
            get
            {
                // Reads the stored SelectValue rather than the control's current item, so while
                // the user is typing in the box the value still reflects the last committed
                // choice.
                var ctrl = GetControlStyle(CtrlType.DataSource);
                if (ctrl == null) return null;
                // The blank " " placeholder item is a string, so choosing it makes this cast yield
                // null, which the loaders treat as "no data source".
                return ctrl.SelectValue as DataExtend;
            }
        }

        /// <summary>
        /// 当前基础资料绑定值
        /// </summary>
        private Field BaseDataValue
        {
            get
            {
                var ctrl = GetControlStyle(CtrlType.FirstFieldNode);
                if (ctrl == null) return null;
                return ctrl.SelectValue as Field;
            }
        }

        /// <summary>
        /// 当前子值绑定值
        /// </summary>
        private Field SubFieldValue
        {
            get
            {
                var ctrl = GetControlStyle(CtrlType.SecondFieldNode);
                if (ctrl == null) return null;
                return ctrl.SelectValue as Field;
            }
        }
        #endregion

        #region ui样式

        /// <summary>
        /// 控件样式管理
        /// </summary>
        public readonly ConcurrentDictionary<CtrlType, ControlState> StyleManager = new ConcurrentDictionary<CtrlType, ControlState>();

        /// <summary>
        /// 是否取消事件处理器
        /// </summary>
        public bool CancelEventHandler { get => cancelEventHandler; set => cancelEventHandler = value; }

        /// <summary>
        /// 初始化中
        /// </summary>
        public bool Initing { get => initing; set => initing = value; }

        #endregion

        /// <summary>
        /// 当前数据源类型下可选的数据源
        /// </summary>
        private List<DataExtend> AllDataExtend = new List<DataExtend>();

        #region 构造

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="comboDataSource"></param>
        /// <param name="comboFirstField"></param>
        /// <param name="comboSecondField"></param>
        /// <param name="invokeCtrl"></param>
        public BindDataSourceTool(ComboBox comboDataSource, ComboBox comboFirstField,
            ComboBox comboSecondField, Control invokeCtrl)
        {
            // Handlers stay inert from construction until SetBindValue clears this flag, so
            // registering and styling the boxes fires no cascade.
            this.CancelEventHandler = true;
            // While Initing is true, refresh actions run synchronously on the caller's thread
            // instead of on the task factory.
            this.Initing = true;
            RegistControlStyle(CtrlType.DataSource, comboDataSource);
            RegistControlStyle(CtrlType.FirstFieldNode, comboFirstField);
            RegistControlStyle(CtrlType.SecondFieldNode, comboSecondField);
            this.InvokeCtrl = invokeCtrl;
            this.CancelTokenSource = new CancellationTokenSource();
            this.TaskFactory = new TaskFactory(CancelTokenSource.Token);
            // Must follow the three registrations, because it only wires the states already
            // present in StyleManager.
            BindEventHandler();
        }

        #endregion

        #region 逻辑方法

        /// <summary>
        /// 设置取消事件处理
        /// </summary>
        /// <param name="val"></param>
        public void SetCancelEventHandler(bool val)
        {
            // Lets the owner mute or resume every handler at once, for example while it changes
            // the boxes itself.
            this.CancelEventHandler = val;
        }

        /// <summary>
        /// 注册控件样式
        /// </summary>
        /// <param name="ctrlType"></param>
        /// <param name="comboBox"></param>
        /// <returns></returns>
        private ControlState RegistControlStyle(CtrlType ctrlType, ComboBox comboBox)
        {
            // None is never registered, so callers get null for it.
            if (ctrlType == CtrlType.None) return null;
            if (!StyleManager.ContainsKey(ctrlType))
            {
                // The action reads Initing when it runs, not when it is created, so the same
                // action refreshes inline during SetBindValue and in the background afterwards.
                Action<ControlState> action = (ControlState ctrlState) =>
                {
                    if (Initing)
                    {
                        // Inline path: items are reloaded from the data manager (reload true) and
                        // bound directly to the control, then the finish event is set so
                        // WaitFinish and Updateing see the refresh as done.
                        RefreshBindDataItems(ctrlState, false, true, null);
                        ctrlState.SetRefreshFinish();
                    }
                    else
                    {
                        TaskFactory.StartNew(() =>
                        {
                            // Background path: the reload runs on a worker thread and
                            // BindComboBoxItem posts the item swap to the UI thread through
                            // InvokeCtrl.
                            RefreshBindDataItems(ctrlState, true, true, null);
                            ctrlState.SetRefreshFinish();
                        });
                    }
                };

                // The update delegate returns the existing value, so if the key were already
                // present the first registered state would be kept.
                StyleManager.AddOrUpdate(ctrlType, new ControlState(ctrlType, comboBox, action), (k, v) => v);
            }
            return StyleManager[ctrlType];
        }

        /// <summary>
        /// 获取控件数据列表方法
        /// </summary>
        /// <param name="ctrlState"></param>
        /// <returns></returns>
        private Func<bool, List<object>> GetAllItemsFunc(ControlState ctrlState)
        {
            if (ctrlState == null) return null;
            switch (ctrlState.CtrlType)
            {
                case CtrlType.DataSource:
                    // ToList<object> builds a new list on each call, so callers can filter or add
                    // items without touching the cached lists.
                    return (bool reload) => GetAllDataExtend(reload).ToList<object>();
                case CtrlType.FirstFieldNode:
                    return (bool reload) => GetCurBaseDataFieldItems(reload).ToList<object>();
                case CtrlType.SecondFieldNode:
                    return (bool reload) => GetCurSubFieldItems(reload).ToList<object>();
            }
            return null;
        }

        /// <summary>
        /// 获取控件样式
        /// </summary>
        /// <param name="ctrlType"></param>
        /// <returns></returns>
        private ControlState GetControlStyle(CtrlType ctrlType)
        {
            if (ctrlType == CtrlType.None) return null;
            if (StyleManager.TryGetValue(ctrlType, out ControlState state))
            {
                return state;
            }
            return null;
        }

        /// <summary>
        /// 设置绑定值
        /// </summary>
        /// <param name="dataManager"></param>
        /// <param name="dataSourceName"></param>
        /// <param name="field"></param>
        public void SetBindValue(IR1DataManager dataManager, string dataSourceName, Field field)
        {
            this.CancelEventHandler = false;
            this.Initing = true;
            this.DataManager = dataManager;
            // A null name leaves the data source selection cleared.
            DataExtend dataExtend = dataSourceName != null ? DataManager.GetDataExtend(dataSourceName) : null;
            var dataSource = GetControlStyle(CtrlType.DataSource);
            if (dataSource != null)
            {
                // The items are reloaded first, inline because Initing is set, so the list already
                // holds dataExtend when it is selected on the next line.
                dataSource.RefreshBindItem();
                // Setting the control's item raises SelectedIndexChanged, which both stores the
                // value and runs DataSource_SelectedIndexChanged to reload the two field lists.
                dataSource.SetSelectValue(dataExtend, true);
                if (dataSource.Control == null)
                {
                    // With no control there is no SelectedIndexChanged event, so the cascade is
                    // started by hand.
                    DataSource_SelectedIndexChanged(null, EventArgs.Empty);
                }
            }
            var firstField = GetControlStyle(CtrlType.FirstFieldNode);
            var secondField = GetControlStyle(CtrlType.SecondFieldNode);
            if (field == null)
            {
                firstField?.SetSelectValue(null, true);
                secondField?.SetSelectValue(null, true);
            }
            else
            {
                // The field list of the named data source is used both to find the field's parent
                // base data field and, for workflow sources, to find the entry named by the
                // field's prefix.
                var fieldItems = DataManager.GetObject(dataSourceName) as List<Field>;
                //先判断是不是基础数据单字段
                var isBaseField= DataSourceUtil.IsBaseDataField(field,fieldItems,out var baseDataField);
                if (isBaseField)
                {
                    // Selecting the first field fires FirstField_SelectedIndexChanged, which
                    // reloads the sub-field list inline, so the second box contains field's
                    // siblings before field is selected below.
                    if (baseDataField != null) firstField?.SetSelectValue(baseDataField, true);
                }

                //工作流
                if (dataSourceName!=null&&dataSourceName.Contains("workflow."))
                {
                    if (fieldItems != null)
                    {
                        Field baseDataBind;
                        // For a field named "F1_Name", the key is "F1"; a name without '_' is used
                        // whole. A missing match gives null, which clears the first box.
                        var key = field.Name.Split('_')[0];
                        baseDataBind = fieldItems.FirstOrDefault(p => p.Name.Equals(key));
                        firstField?.SetSelectValue(baseDataBind, true);
                    }
                }

                // Done last so that it lands in the sub-field list already rebuilt for the chosen
                // first field.
                secondField?.SetSelectValue(field, true);
            }
            // From here on, refresh actions run on the task factory.
            this.Initing = false;
        }

        /// <summary>
        /// 绑定事件处理器
        /// </summary>
        private void BindEventHandler()
        {
            foreach (var item in StyleManager)
            {
                if (item.Value == null) continue;
                BindEventHandler(item.Value);
            }
        }
        private void BindEventHandler(ControlState ctrlState)
        {
            if (ctrlState == null || ctrlState.Control == null) return;
            // The boxes start as non-editable lists; ControlEnter switches to an editable box and
            // ControlLeave switches back.
            ctrlState.Control.DropDownStyle = ComboBoxStyle.DropDownList;
            // The created handlers are kept on the ControlState because the same delegate
            // instances are needed to unsubscribe them later in RemoveEventHandler and in the
            // Enter and Leave handlers.
            ctrlState.CommonSelectIndexChanged = SelectIndexChanged(ctrlState);
            ctrlState.CommonEnter = ControlEnter(ctrlState);
            ctrlState.CommonLeave = ControlLeave(ctrlState);
            // TextUpdate is only created here; it is attached on Enter and detached on Leave, so
            // filtering runs only while the box has focus.
            ctrlState.CommonTextUpdate = TextUpdate(ctrlState);
            // Attached before the type-specific handler, so for a given control the stored value
            // is updated before the cascade handler runs.
            ctrlState.Control.SelectedIndexChanged += ctrlState.CommonSelectIndexChanged;
            ctrlState.Control.Enter += ctrlState.CommonEnter;
            ctrlState.Control.Leave += ctrlState.CommonLeave;

            BindSpecialCtrlHandler(ctrlState);
        }

        private void BindSpecialCtrlHandler(ControlState ctrlState)
        {
            switch (ctrlState.CtrlType)
            {
                case CtrlType.DataSource:
                    // Each box gets its own cascade handler: a data source change reloads both
                    // field lists, and a first-field change reloads only the sub-field list.
                    ctrlState.Control.SelectedIndexChanged += DataSource_SelectedIndexChanged;
                    break;
                case CtrlType.FirstFieldNode:
                    ctrlState.Control.SelectedIndexChanged += FirstField_SelectedIndexChanged;
                    break;
                case CtrlType.SecondFieldNode:
                    ctrlState.Control.SelectedIndexChanged += SubField_SelectedIndexChanged;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 删除事件处理器
        /// </summary>
        private void RemoveEventHandler(ControlState ctrlState)
        {
            if (ctrlState == null || ctrlState.Control == null) return;
            ctrlState.Control.SelectedIndexChanged -= ctrlState.CommonSelectIndexChanged;
            ctrlState.Control.Enter -= ctrlState.CommonEnter;
            ctrlState.Control.Leave -= ctrlState.CommonLeave;
            RemoveSpecialCtrlHandler(ctrlState);
        }

        private void RemoveSpecialCtrlHandler(ControlState ctrlState)
        {
            switch (ctrlState.CtrlType)
            {
                case CtrlType.DataSource:
                    ctrlState.Control.SelectedIndexChanged -= DataSource_SelectedIndexChanged;
                    break;
                case CtrlType.FirstFieldNode:
                    ctrlState.Control.SelectedIndexChanged -= FirstField_SelectedIndexChanged;
                    break;
                case CtrlType.SecondFieldNode:
                    ctrlState.Control.SelectedIndexChanged -= SubField_SelectedIndexChanged;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 刷新绑定数据
        /// </summary>
        /// <param name="ctrlState"></param>
        /// <param name="background">是否后台处理</param>
        /// <param name="reload">是否重新加载数据源</param>
        /// <param name="text"></param>
        private void RefreshBindDataItems(ControlState ctrlState, bool background, bool reload, string text)
        {
            var func = GetAllItemsFunc(ctrlState);
            if (func == null) return;
            if (background)
            {
                // A refresh queued before Dispose stops here instead of calling the data manager.
                if (CancelTokenSource.IsCancellationRequested) return;
            }
            var enumer = new List<object>();
            // A blank first entry lets the user clear the selection. For text "ab", the list
            // becomes " " followed by every item whose string form contains "ab", compared
            // case-sensitively.
            enumer.Add(" ");
            foreach (var item in func(reload))
            {
                // A null or empty text keeps every item, which is the case for every refresh
                // except text filtering.
                if (string.IsNullOrEmpty(text) || item.Object2String().Contains(text))
                {
                    enumer.Add(item);
                }
            }
            this.BindComboBoxItem(ctrlState, enumer, background);
        }

        /// <summary>
        /// 绑定列表值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctrlState"></param>
        /// <param name="itemList"></param>
        /// <param name="background"></param>
        private void BindComboBoxItem<T>(ControlState ctrlState, List<T> itemList, bool background)
        {
            // States registered with a null combo box have nothing to bind.
            if (ctrlState.Control == null) return;
            if (background)
            {
                if (CancelTokenSource.IsCancellationRequested) return;
                // Without a control to marshal through, the background result is dropped rather
                // than touching the combo box from a worker thread.
                if (InvokeCtrl == null)
                {
                    return;
                }
                // BeginInvoke queues the swap on the UI thread and returns at once, and any
                // exception raised while swapping is swallowed there.
                InvokeCtrl.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        ctrlState.Control.Items.Clear();
                        itemList.ForEach(item => ctrlState.Control.Items.Add(item));
                    }
                    catch (Exception)
                    {
                        //ignore
                    }
                }));
            }
            else
            {
                // Direct path, used during Initing and by text filtering; it runs on the caller's
                // thread.
                ctrlState.Control.Items.Clear();
                itemList.ForEach(item => ctrlState.Control.Items.Add(item));
            }
        }

        /// <summary>
        /// 公共获取焦点进入搜索输入框事件
        /// </summary>
        /// <param name="ctrlState"></param>
        /// <returns></returns>
        private EventHandler ControlEnter(ControlState ctrlState)
        {
            return (object sender, EventArgs e) =>
            {
                if (this.CancelEventHandler) return;
                // Becomes editable so the user can type a filter; ControlLeave restores
                // DropDownList.
                ctrlState.Control.DropDownStyle = ComboBoxStyle.DropDown;
                // A zero timeout only polls the refresh event and does not block the UI thread.
                ctrlState.WaitFinish(TimeSpan.Zero);
                // If a cascade update is under way and no refresh is pending, the box is left
                // editable but not wired for filtering.
                if (ctrlState.Updateing) return;
                ctrlState.Control.TextUpdate += ctrlState.CommonTextUpdate;
                // Takes the control's current item as the stored value when the box gets focus.
                ctrlState.SetSelectValue(ctrlState.ControlSelectItem, false);
            };
        }

        /// <summary>
        /// 公共失去控件焦点请求切换数据源事件
        /// </summary>
        /// <param name="ctrlState"></param>
        /// <returns></returns>
        private EventHandler ControlLeave(ControlState ctrlState)
        {
            return (object sender, EventArgs e) =>
            {
                if (this.CancelEventHandler) return;
                // Stops filtering first, so rebuilding the item list below cannot re-enter the
                // text handler.
                ctrlState.Control.TextUpdate -= ctrlState.CommonTextUpdate;
                var listFun = GetAllItemsFunc(ctrlState);
                if (listFun == null) return;
                try
                {
                    // Enter is unsubscribed while the list is rebuilt and the style is changed,
                    // then re-added in finally, so the Enter handler cannot run in the middle of
                    // the rebuild.
                    ctrlState.Control.Enter -= ctrlState.CommonEnter;
                    ctrlState.Updateing = true;
                    // Uses the cached list (reload false), so restoring the unfiltered items after
                    // typing does not reload from the data manager.
                    var currentItems = listFun(false);
                    // The list is only restored if the stored value can be reselected from it;
                    // otherwise the control keeps its filtered items.
                    if (ctrlState.SelectValue == null || currentItems.Contains(ctrlState.SelectValue))
                    {
                        try
                        {
                            // Makes DataSource_SelectedIndexChanged and
                            // FirstField_SelectedIndexChanged return early, so restoring items
                            // does not reload the dependent boxes or clear their selections.
                            ctrlState.CancelBindItemRefresh = true;
                            ctrlState.Control.Items.Clear();
                            // The restored list has no blank placeholder, unlike lists built by
                            // RefreshBindDataItems.
                            currentItems.ForEach(x => ctrlState.Control.Items.Add(x));
                            // Reselects the committed value, so text typed without picking an item
                            // is discarded when the box loses focus.
                            ctrlState.ControlSelectItem = ctrlState.SelectValue;
                        }
                        finally
                        {
                            ctrlState.CancelBindItemRefresh = false;
                        }
                    }
                }
                finally
                {
                    ctrlState.Updateing = false;
                    ctrlState.Control.DropDownStyle = ComboBoxStyle.DropDownList;
                    ctrlState.Control.Enter += ctrlState.CommonEnter;
                }
            };
        }

        /// <summary>
        /// 公共选择对象改变事件
        /// </summary>
        /// <param name="ctrlState"></param>
        /// <returns></returns>
        private EventHandler SelectIndexChanged(ControlState ctrlState)
        {
            return (object sender, EventArgs e) =>
            {
                // Skipped while a cascade update holds the box, so that clearing and refilling
                // items does not overwrite the stored value with a transient item.
                if (this.CancelEventHandler) return;
                if (ctrlState.Updateing) return;
                ctrlState.SetSelectValue(ctrlState.ControlSelectItem, false);
            };
        }

        private EventHandler TextUpdate(ControlState ctrlState)
        {
            return (object sender, EventArgs e) =>
            {
                if (this.CancelEventHandler) return;
                if (ctrlState.Updateing) return;
                try
                {
                    string text = null;
                    try
                    {
                        // A failure to read Text is ignored; filtering then falls back to the full
                        // cached list.
                        text = ctrlState.Control.Text;
                    }
                    catch (Exception)
                    {
                    }
                    // Inline and without reload: filters the cached list from the last full
                    // refresh.
                    RefreshBindDataItems(ctrlState, false, false, text);
                    // Puts the caret after the typed text (length 3 for "abc"), so rebinding the
                    // items does not move it and typing can continue.
                    ctrlState.Control.SelectionStart = text == null ? 0 : text.Length;
                    // Opens the list so the filtered matches are visible while typing.
                    ctrlState.Control.DroppedDown = true;
                }
                finally
                {
                    ctrlState.Control.Cursor = Cursors.Default;
                }
            };
        }

        /// <summary>
        /// 获取当前数据源下所有数据源
        /// </summary>
        /// <param name="reload">是否重新加载</param>
        protected List<DataExtend> GetAllDataExtend(bool reload)
        {
            if (reload)
            {
                // Replaces the cache only on reload; calls with reload false return the previous
                // result, which is empty until the first reload.
                AllDataExtend = DataManager.GetAllDataExtends(new string[] { "param.context" }).ToList();
            }
            return AllDataExtend;
        }

        /// <summary>
        /// 数据源改变事件
        /// </summary>
        private void DataSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CancelEventHandler) return;
            var dataSourceStyle = GetControlStyle(CtrlType.DataSource);
            // Set while ControlLeave restores this box's items, so that restore does not trigger a
            // cascade.
            if (dataSourceStyle.CancelBindItemRefresh) return;
            var firstFieldStyle = GetControlStyle(CtrlType.FirstFieldNode);
            var secondFieldStyle = GetControlStyle(CtrlType.SecondFieldNode);
            try
            {
                if (firstFieldStyle != null)
                {
                    firstFieldStyle.Updateing = true;
                    firstFieldStyle.RefreshBindItem();
                    // Clears the stored first field without touching the control, so the sub-field
                    // reload below sees no base data and falls back to simple fields.
                    firstFieldStyle.SetSelectValue(null, false);
                }
                if (secondFieldStyle != null)
                {
                    secondFieldStyle.Updateing = true;
                    // Reloads the sub-field list after the first field was cleared. While a
                    // background refresh is pending, Updateing reads false.
                    secondFieldStyle.RefreshBindItem();
                }
            }
            finally
            {
                if (firstFieldStyle != null)
                {
                    // Released in finally so that an exception during a reload cannot leave the
                    // boxes ignoring user selections.
                    firstFieldStyle.Updateing = false;
                }
                if (secondFieldStyle != null)
                {
                    secondFieldStyle.Updateing = false;
                }
            }
        }
        /// <summary>
        /// 从当前数据源下加载基础资料字段
        /// </summary>
        /// <returns></returns>
        private List<Field> LoadBaseDataField()
        {
            var result = new List<Field>();
            if (DataSourceValue == null) return result;
            // The data manager returns the data source's fields as an object; anything other than
            // a List<Field> gives an empty result.
            var fieldItems = DataManager.GetObject(DataSourceValue.Name) as List<Field>;
            if (fieldItems == null) return result;
            foreach (var item in fieldItems)
            {
                if (item == null) continue;
                // Only fields carrying a FieldObject are offered in the first box.
                if (item.FieldObject == null) continue;
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// 获取当前绑定源下的所有基础资料字段项
        /// </summary>
        /// <param name="reload"></param>
        /// <returns></returns>
        protected List<Field> GetCurBaseDataFieldItems(bool reload)
        {
            if (reload)
            {
                CurBaseDataFieldItems = LoadBaseDataField();
            }
            return CurBaseDataFieldItems;
        }

        /// <summary>
        /// 当前绑定的基础资料对象
        /// </summary>
        private List<Field> CurBaseDataFieldItems = new List<Field>();

        /// <summary>
        /// 基础资料下拉框选择值改变事件
        /// </summary>
        private void FirstField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CancelEventHandler) return;
            var firstFieldStyle = GetControlStyle(CtrlType.FirstFieldNode);
            // Also returns while ControlLeave is restoring the first box's items.
            if (firstFieldStyle == null || firstFieldStyle.CancelBindItemRefresh) return;
            var secondFieldStyle = GetControlStyle(CtrlType.SecondFieldNode);
            if (secondFieldStyle == null) return;
            try
            {
                secondFieldStyle.Updateing = true;
                // The reload only changes the list; the stored sub-field value is not cleared
                // here.
                secondFieldStyle.RefreshBindItem();
            }
            finally
            {
                secondFieldStyle.Updateing = false;
            }

        }

        /// <summary>
        /// 从当前数据源下加载基础资料子字段
        /// </summary>
        /// <returns></returns>
        private List<Field> LoadSubField()
        {
            var result = new List<Field>();
            if (DataSourceValue == null) return result;
            List<Field> mcFields;
            mcFields = DataManager.GetObject(DataSourceValue.Name) as List<Field>;
            
            if (mcFields == null) return result;
            // Without a usable base data field, the second box lists the data source's simple
            // fields, as decided by DataSourceUtil.IsSimleField.
            if (BaseDataValue == null || BaseDataValue.FieldObject == null)
            {
                mcFields.ForEach(x =>
                {
                    if (DataSourceUtil.IsSimleField(x)) result.Add(x);
                });
                return result;
            }
            if (DataSourceValue.NodeType == DataSourceType.Workflow)
            {
                var workflowData =
                    mcFields.Where(x => x != null && x.Name != null && x.Name.StartsWith(BaseDataValue.Name+"_"));
                result.AddRange(workflowData);
                return result;
            }
            // Non-workflow sources take the children of the chosen base data field.
            result.AddRange(GetBaseDataFields(BaseDataValue, mcFields));
            return result;
        }

        /// <summary>
        /// 获取基础资料字段
        /// </summary>
        /// <param name="notePrintField"></param>
        /// <param name="mcFields"></param>
        /// <returns></returns>
        private List<Field> GetBaseDataFields(Field notePrintField, List<Field> mcFields)
        {
            var result = new List<Field>();
            var fields = DataSourceUtil.GetSubField(notePrintField, mcFields);
            // Sub-fields found in the data source's own list take precedence; only when none are
            // found is the result filled from metadata instead.
            if (fields.Count > 0)
            {
                result.AddRange(fields);
            }
            else
            {
                DataSourceUtil.GetSubFieldByMetaData(notePrintField, result);
            }

            return result;
        }

        /// <summary>
        /// 当前绑定的基础资料子字段对象
        /// </summary>
        private List<Field> CurSubFieldItems = new List<Field>();

        /// <summary>
        /// 获取当前子字段列表类型节点下的所有子字段
        /// </summary>
        /// <param name="reload"></param>
        /// <returns></returns>
        protected List<Field> GetCurSubFieldItems(bool reload)
        {
            if (reload)
            {
                CurSubFieldItems = LoadSubField();
                // Except uses default equality and also yields each remaining field only once, so
                // the sub-field list never repeats an entry or shows a field already offered in
                // the first box.
                if (!(CurBaseDataFieldItems.IsEmpty() || CurSubFieldItems.IsEmpty()))
                {
                    // Skipped when either list is empty, so the loaded sub-fields are kept
                    // unchanged in that case.
                    CurSubFieldItems = CurSubFieldItems.Except(CurBaseDataFieldItems).ToList();
                }
            }

            return CurSubFieldItems;
        }

        /// <summary>
        /// 子字段下拉框选择值改变事件
        /// </summary>
        private void SubField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CancelEventHandler)
            {
                return;
            }

        }

        #endregion

        #region 释放

        public void Dispose()
        {
            if (CancelTokenSource != null)
            {
                // Cancelling stops refreshes queued on the task factory and makes running ones
                // return before they post to the UI.
                CancelTokenSource.Cancel();
            }

            foreach (var item in StyleManager)
            {
                if (item.Value == null) continue;
                // Unsubscribes with the delegate instances stored on each state, matching those
                // added in BindEventHandler.
                RemoveEventHandler(item.Value);
            }
        }

        #endregion

        #region 嵌套类型
        /// <summary>
        /// 控件类型
        /// </summary>
        public enum CtrlType
        {
            /// <summary>
            /// 未知
            /// </summary>
            None,
            /// <summary>
            /// 数据源
            /// </summary>
            DataSource,
            /// <summary>
            /// 字段节点
            /// </summary>
            FirstFieldNode,
            /// <summary>
            /// 基础子字段
            /// </summary>
            SecondFieldNode
        }

        /// <summary>
        /// 控件状态
        /// </summary>
        public class ControlState
        {
            /// <summary>
            /// Supplied by RegistControlStyle; it reloads the items and must end by calling
            /// SetRefreshFinish.
            /// </summary>
            private readonly Action<ControlState> _refreshAct;
            private bool _updateing = false;
            private object _selectValue;
            /// <summary>
            /// Starts signalled, meaning no refresh is pending. RefreshBindItem resets it, and the
            /// refresh action sets it again when it is done.
            /// </summary>
            private readonly ManualResetEvent _finishcondition;
            private CtrlType ctrlType;
            private ComboBox comboBox;
            private bool cancelBindItemRefresh;

            /// <summary>
            /// The type and control are fixed here, and their property setters are private, so a
            /// state stays tied to one combo box.
            /// </summary>
            public ControlState(CtrlType ctrlType, ComboBox comboBox, Action<ControlState> refreshAct)
            {
                this.CtrlType = ctrlType;
                this.Control = comboBox;
                _refreshAct = refreshAct;
                _finishcondition = new ManualResetEvent(true);
            }

            /// <summary>
            /// 判断方法事件处理器
            /// </summary>
            public EventHandler CommonSelectIndexChanged;

            public EventHandler CommonEnter;

            public EventHandler CommonLeave;

            public EventHandler CommonTextUpdate;
            /// <summary>
            /// 控件类型
            /// </summary>
            public CtrlType CtrlType { get => ctrlType; private set => ctrlType = value; }
            /// <summary>
            /// 绑定的控件
            /// </summary>
            public ComboBox Control { get => comboBox; private set => comboBox = value; }
            /// <summary>
            /// 在用户更新中,不能接收用户切换请求,不能刷新绑定值
            /// </summary>
            public bool Updateing
            {
                get
                {
                    // True only when the flag is set and no refresh is pending. For example, after
                    // RefreshBindItem has reset the event and before the refresh finishes, this
                    // reads false even though the flag is set.
                    return _updateing && WaitFinish(TimeSpan.Zero);
                }
                set => _updateing = value;
            }
            /// <summary>
            /// 取消绑定控件数据刷新
            /// </summary>
            public bool CancelBindItemRefresh { get => cancelBindItemRefresh; set => cancelBindItemRefresh = value; }

            /// <summary>
            /// 绑定选择值，绑定数据源
            /// </summary>
            public object SelectValue
            {
                get
                {
                    return _selectValue;
                }
            }

            /// <summary>
            /// With updateControl false only the stored value changes; with true the control is
            /// also moved, which raises SelectedIndexChanged and its handlers.
            /// </summary>
            public void SetSelectValue(object value, bool updateControl)
            {
                _selectValue = value;
                if (updateControl) ControlSelectItem = value;
            }

            /// <summary>
            /// 获取或设置值，会更新控件，绑定值
            /// </summary>
            public object ControlSelectItem
            {
                get
                {
                    if (Control == null) return null;
                    // Null when there is no control, no selection or no items; a selected blank "
                    // " placeholder is returned as that string.
                    return Control.SelectedIndex == -1 || Control.Items.Count <= 0 ? null : Control.SelectedItem;
                }
                set
                {
                    if (Control == null) return;
                    if (value == null)
                    {
                        // Clearing uses index -1 instead of assigning null to SelectedItem.
                        Control.SelectedIndex = -1;
                        return;
                    }
                    Control.SelectedItem = value;
                }
            }

            public void RefreshBindItem()
            {
                // Reset before the action runs, so Updateing and WaitFinish see a refresh in
                // progress until the action calls SetRefreshFinish.
                _finishcondition.Reset();
                if (_refreshAct != null)
                {
                    _refreshAct(this);
                    return;
                }
                // With no action there is nothing to wait for, so the event is set again at once.
                SetRefreshFinish();
            }

            public bool WaitFinish(TimeSpan timeSpan)
            {
                // Returns true if no refresh is pending within the timeout; with TimeSpan.Zero it
                // returns immediately.
                return _finishcondition.WaitOne(timeSpan);
            }

            public bool SetRefreshFinish()
            {
                // Releases waiters and lets Updateing report the stored flag again.
                return _finishcondition.Set();
            }
        }

        #endregion



        /// <summary>
        /// 数据管理
        /// </summary>
        private IR1DataManager dataManager;
        /// <summary>
        /// 是否取消事件处理器
        /// </summary>
        private bool cancelEventHandler;
        /// <summary>
        /// 初始化中
        /// </summary>
        private bool initing;
    }
}
