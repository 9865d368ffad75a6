/*
 * Shows a dialog that previews one mobile form, chosen from a list, at a selected Android or iOS
 * screen size, and fills its text fields with data from a bill. Selecting a form or size calls
 * RefreshPreviewPanel, which detaches the old panels and calls InitPreviewPanel. InitPreviewPanel
 * gets the form's JSON metadata, cached per form id, and sizes a new preview panel from
 * GetPreviewPnlSize. MobileUIBuilder then adds the form's controls, and the background worker is
 * started. The worker runs LoadBillData, and its completed handler either restarts for a form
 * picked during the load (_pendingMeta) or calls BindDataToControl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
namespace Kingdee.BOS.WinForm.Ctrl.MobileCtrl4Preview
{
    /// <summary>
    /// 对应移动单据
    /// </summary>
    public class KDMobileForm
    {
        public string FormId { get; set; }
        public string FormName { get; set; }
        /// <summary>
        /// When set, InitPreviewPanel converts this metadata with GetJSONMeta instead of asking the
        /// metadata service for preview metadata by FormId.
        /// </summary>
        public FormMetadata FormMetaData { get; set; }
        /// <summary>
        /// Instances are added to the form combo box as items, so this supplies the form name as
        /// each item's text.
        /// </summary>
        public override string ToString()
        {
            return this.FormName;
        }
    }

    public partial class frmPreviewMobileFormFrame : KDDynamicForm
    {
        private KDPanel _pnl;
        private System.ComponentModel.IContainer components;
        private ExtUIBuilder _uiBuilder;
        private KDComboBox ComBoxForm;
        private KDLabel LblType;
        private KDRadioButton RadioForm;
        private KDRadioButton RadioList;
        private KDRadioButton RadioAndroid;
        private KDRadioButton RadioIOS;
        private KDRadioButton RadioAndroidH5W3;
        private KDRadioButton RadioAndroidH16W9;
        private KDRadioButton RadioAndroidH3W2;
        private KDRadioButton RadioIOSH3W2;
        private KDRadioButton RadioIOSH16W9;
        private KDPanel PnlAndroidSize;
        private KDPanel PnlIOSSize;
        /// <summary>
        /// Divisor set by GetPreviewPnlSize: the device resolution is divided by it to get the
        /// preview panel's size, e.g. 960x640 at rate 2 gives 480x320.
        /// </summary>
        private double SizeRate { get; set; }
        /// <summary>
        /// Cleared when DoWork starts and set in the completed handler; OnClosed checks it together
        /// with IsBusy before asking the worker to cancel.
        /// </summary>
        private bool _backWorkIsCompleted;
        private KDPanel pnlPreview;
        private KDPanel pnlTopMenu;
        private KDPanel pnlTopMenuNomal;
        private KDLabel lblFormName;
        /// <summary>
        /// True while OnLoad runs. RefreshPreviewPanel returns early while it is set, so the
        /// selection change raised while the combo box is filled does not build the preview a
        /// second time.
        /// </summary>
        private bool IsOnLoading { get; set; }
        /// <summary>
        /// 是否正在初始化formComBox
        /// </summary>
        private bool IsInitingFormComBox { get; set; }
        /// <summary>
        /// Runs LoadBillData off the UI thread. InitPreviewPanel starts it only when it is idle; a
        /// form chosen while it is busy waits in _pendingMeta.
        /// </summary>
        private BackgroundWorker _backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Form being previewed, set by InitFromComBox and by the combo selection handler; while
        /// null, InitPreviewPanel does nothing.
        /// </summary>
        private KDMobileForm _targetForm;
        /// <summary>
        /// Metadata of a form selected while a load was running. The completed handler takes its
        /// bill form id and key from it and starts the next load. OnClosed clears it so that no new
        /// load starts after closing.
        /// </summary>
        private JSONObject _pendingMeta;
        /// <summary>
        /// Form id of the bill whose data fills the preview, read from the metadata's billFormId;
        /// when empty, LoadBillData loads nothing.
        /// </summary>
        private string BillFormId { get; set; }
        /// <summary>
        /// Primary key of the preview bill, read from previewBillPkId; LoadBillData replaces 0 with
        /// 100001.
        /// </summary>
        private int PkValue { get; set; }
        /// <summary>
        /// 预览设置转换的元数据
        /// </summary>
        private Dictionary<string, JSONObject> _dctMeta = new Dictionary<string, JSONObject>();
        /// <summary>
        /// 从API获取的业务数据
        /// </summary>
        private Dictionary<string, DynamicObject> _dctBillData = new Dictionary<string,DynamicObject>();
        /// <summary>
        /// 关联单据的元数据信息
        /// </summary>
        private Dictionary<string, BusinessInfo> _dctSrcBillBusinessInfo = new Dictionary<string,BusinessInfo>();
        /// <summary>
        /// 关联字段key与预览页面控件相关键的映射关系
        /// </summary>
        private Dictionary<string, string> _srcFieldsMapingFields = new Dictionary<string, string>();
        /// <summary>
        /// Distinct bill field keys taken from the fieldsMap values, in the order first met;
        /// BindDataToControl walks these.
        /// </summary>
        private List<string> _srcFieldKeys = new List<string>();
        /// <summary>
        /// Bill loaded by LoadBillData and read by BindDataToControl; null means there is nothing
        /// to bind.
        /// </summary>
        DynamicObject _billDy = null;
        BusinessInfo _srcBusInfo = null;
        List<KDMobileForm> _formLst = new List<KDMobileForm>();
        private string _currentFormId = string.Empty;
        /// <summary>
        /// Height of the top bar; the preview panel is placed two pixels above its bottom edge.
        /// </summary>
        int _topMenuHeight = 40;
        /// <summary>
        /// Width of the bar's left button panel; the title label leaves this width plus the left
        /// margin free on each side.
        /// </summary>
        int _topMenuNomalWidth = 37;
        int _topMenuNomalHeight = 29;
        int _topMenuNomalLeft = 15;

        /// <summary>
        /// The list holds only this form, and its id is also the initial selection.
        /// </summary>
        public frmPreviewMobileFormFrame(KDMobileForm form) : this(new List<KDMobileForm> { form }, form.FormId) { }
        public frmPreviewMobileFormFrame(List<KDMobileForm> formLst, string currentFormId)
            : base("BOS_PreviewMobFormFrame")
        {
            this._formLst.Clear();
            this._formLst = formLst;
            // Picks the initial combo selection; if it is empty or not in the list, the first form
            // is used.
            this._currentFormId = currentFormId;
        }
        /// <summary>
        /// Looks up the designed controls by key and wires their events. The form/list radios and
        /// the type label are hidden. Android and the 3:2 size on both platforms start checked, and
        /// the iOS size panel is hidden, so the first preview is 480x320 at rate 1. The worker is
        /// set to accept cancellation.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.ComBoxForm = this.GetControl<KDItemContainer>("FFormID").Control as KDComboBox;
            ComBoxForm.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            ComBoxForm.SelectedValueChanged += new EventHandler(ComBoxForm_SelectedValueChanged);
            LblType = this.GetControl<KDLabel>("FLabType");
            LblType.Visible = false;
            RadioForm = this.GetControl<KDItemContainer>("FRadForm").Control as KDRadioButton;
            RadioList = this.GetControl<KDItemContainer>("FRadList").Control as KDRadioButton;
            RadioForm.Click += new EventHandler(RadioForm_Click);
            RadioList.Click += new EventHandler(RadioList_Click);
            RadioForm.Checked = true;
            RadioForm.Visible = false;
            RadioList.Visible = false;
            RadioAndroid = this.GetControl<KDItemContainer>("FRadAndroid").Controls[0] as KDRadioButton;
            RadioIOS = this.GetControl<KDItemContainer>("FRadIOS").Controls[0] as KDRadioButton;
            RadioAndroid.Click += new EventHandler(RadioAndroid_Click);
            RadioIOS.Click += new EventHandler(RadioIOS_Click);
            RadioAndroid.Checked = true;
            RadioAndroidH5W3 = this.GetControl<KDItemContainer>("FAndroidH5W3").Controls[0] as KDRadioButton;
            RadioAndroidH16W9 = this.GetControl<KDItemContainer>("FAndroidH16W9").Controls[0] as KDRadioButton;
            RadioAndroidH3W2 = this.GetControl<KDItemContainer>("FAndroidH3W2").Controls[0] as KDRadioButton;
            RadioAndroidH5W3.Click += new EventHandler(RadioSize_Click);
            RadioAndroidH16W9.Click += new EventHandler(RadioSize_Click);
            RadioAndroidH3W2.Click += new EventHandler(RadioSize_Click);
            RadioAndroidH3W2.Checked = true;
            RadioIOSH3W2 = this.GetControl<KDItemContainer>("FIOSH3W2").Controls[0] as KDRadioButton;
            RadioIOSH16W9 = this.GetControl<KDItemContainer>("FIOSH16W9").Controls[0] as KDRadioButton;
            RadioIOSH3W2.Click += new EventHandler(RadioSize_Click);
            RadioIOSH16W9.Click += new EventHandler(RadioSize_Click);
            RadioIOSH3W2.Checked = true;
            PnlAndroidSize = this.GetControl<KDPanel>("FAndroidSize");
            PnlIOSSize = this.GetControl<KDPanel>("FIOSSize");
            PnlIOSSize.Visible = false;
            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker_DoWork);
            _backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
            _backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
        }
        /// <summary>
        /// Sets a fixed, centred, non-resizable window, then fills the combo box and builds the
        /// first preview. IsOnLoading brackets these steps, so any selection change raised by
        /// InitFromComBox does not reach InitPreviewPanel; it runs once here.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            IsOnLoading = true;
            base.OnLoad(e);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            _pnl = this.GetControl<KDPanel>("FPanelPreview");
            _pnl.BorderStyle = BorderStyles.NoBorder;
            _pnl.BackColor = Color.Transparent;
            InitFromComBox();
            InitPreviewPanel();
            IsOnLoading = false;
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // With _pendingMeta null, a load that finishes after closing cannot start another one.
            _pendingMeta = null;
            if (_backgroundWorker.IsBusy && !_backWorkIsCompleted)
            {
                // Cancelling sets CancellationPending, which makes the completed handler skip
                // binding.
                _backgroundWorker.CancelAsync();
            }
            _dctMeta = null;
            _dctSrcBillBusinessInfo = null;
            _dctBillData = null;
            _srcFieldsMapingFields = null;
        }
        /// <summary>
        /// Adds every form object to the combo box, then selects the form matching _currentFormId,
        /// or the first item otherwise, and records it as _targetForm. With an empty list nothing
        /// is selected and _targetForm stays null.
        /// </summary>
        private void InitFromComBox()
        {
            ComBoxForm.Properties.Items.Clear();
            foreach (var item in _formLst)
            {
                ComBoxForm.Properties.Items.Add(item);
            }

            if (_formLst.Count <= 0) return;
            var formIdLst = _formLst.Select(p => p.FormId).ToList();
            if (!string.IsNullOrEmpty(_currentFormId) && formIdLst.Contains(_currentFormId))
            {
                this._targetForm = this._formLst.FirstOrDefault(p => p.FormId == _currentFormId);
                this.ComBoxForm.SelectedItem = this._targetForm;
                return;
            }
            // Example: forms A and B with current id C; C is not found, so A is selected and
            // becomes the target.
            ComBoxForm.SelectedIndex = 0;
            this._targetForm = this._formLst.FirstOrDefault();
        }
        /// <summary>
        /// Records the chosen form, or null when the edit value is not a KDMobileForm, then
        /// rebuilds the preview.
        /// </summary>
        void ComBoxForm_SelectedValueChanged(object sender, EventArgs e)
        {
            var form = this.ComBoxForm.EditValue as KDMobileForm;
            if (form == null)
            {
                this._targetForm = null;
            }
            else
            {
                this._targetForm = form;
            }
            // Returns before the rebuild while IsInitingFormComBox is set; RefreshPreviewPanel
            // adds its own IsOnLoading guard.
            if (this.IsInitingFormComBox) return;
            RefreshPreviewPanel();
        }
        /// <summary>
        /// Builds the preview for _targetForm. It gets the metadata and sets up the bill id and key
        /// for loading, and inverts the field map. It then builds the top bar and a new preview
        /// panel sized for the chosen device, has MobileUIBuilder add the form's controls and
        /// starts the data load.
        /// </summary>
        private void InitPreviewPanel()
        {
            if (_targetForm == null) return;
            // Cached metadata is reused when the user returns to a form or changes size, with no
            // further service call or conversion.
            var hasMetaBool = _dctMeta.TryGetValue(_targetForm.FormId, out JSONObject metaObj);
            if (!hasMetaBool)
            {
                if (_targetForm.FormMetaData == null)
                {
                    // No metadata object on the form, so ask the metadata service for the form's
                    // mobile preview metadata in JSON format.
                    var svProxy = new MetadataServiceProxy();
                    svProxy.Format = MessageFormats.Json;
                    metaObj = svProxy.GetMobUIMetadata4Preview(_targetForm.FormId);
                }
                else
                {
                    metaObj = GetJSONMeta(_targetForm.FormMetaData);
                }
                this._dctMeta.Add(_targetForm.FormId, metaObj);
            }
            // While a load is running, BillFormId and PkValue are not changed under it. The
            // metadata waits in _pendingMeta for the completed handler, and a later selection
            // replaces an earlier pending one.
            if (_backgroundWorker.IsBusy)
            {
                _pendingMeta = metaObj;
            }
            else
            {
                BillFormId = metaObj.GetValue<string>("billFormId", string.Empty);
                PkValue = metaObj.GetValue<int>("previewBillPkId", 0);
            }

            // fieldsMap maps preview control keys to bill field keys, and it is inverted here:
            // each distinct bill field key maps to the first control key met. Example: {A:"F1",
            // B:"F1"} gives keys [F1] and F1→A, so control B gets no value.
            var fieldsMapObj = metaObj.GetValue<JSONObject>("fieldsMap", new JSONObject());
            var keysLst = fieldsMapObj.Keys.ToList();
            _srcFieldKeys.Clear();
            _srcFieldsMapingFields.Clear();
            foreach (var key in keysLst)
            {
                var val = fieldsMapObj.GetValue<string>(key, string.Empty);
                if (!_srcFieldKeys.Contains(val))
                {
                    _srcFieldKeys.Add(val);
                }
                if (!_srcFieldsMapingFields.ContainsKey(val))
                {
                    _srcFieldsMapingFields.Add(val, key);
                }
            }
            var billTitle = metaObj.GetValue<string>("billTitle", "");
            InitTopMenuPanel(billTitle);
            // InitTopMenuPanel sets the title only when it first creates the label, so it is set
            // here on every rebuild.
            lblFormName.Text = billTitle;
            var billRectObj = metaObj.GetValue<JSONObject>("billRect", new JSONObject());
            // A new panel is created on each call; RefreshPreviewPanel removes the previous one
            // from _pnl before calling here.
            this.pnlPreview = new KDPanel();
            this.pnlPreview.BorderStyle = BorderStyles.NoBorder;
            this.pnlPreview.BackColor = Color.White;
            // size holds {height, width} in device pixels, which are divided by SizeRate and
            // floored. Example: iOS 16:9 gives 1136/2=568 by 640/2=320, and Android 16:9 gives
            // floor(854/1.5)=569 by 320.
            int[] size = GetPreviewPnlSize();
            int height = Convert.ToInt32(Math.Floor((double)size[0] / this.SizeRate));
            int width = Convert.ToInt32(Math.Floor((double)size[1] / this.SizeRate));
            this.pnlPreview.Height = height;
            this.pnlPreview.Width = width;
            // Centres the preview horizontally in the host panel; the top bar gets the same left
            // so the two line up.
            this.pnlPreview.Left = (this._pnl.Width - this.pnlPreview.Width) / 2;

            this.pnlTopMenu.Width = width;
            this.pnlTopMenu.Left = (this._pnl.Width - this.pnlPreview.Width) / 2;
            // Centres the button panel vertically in the bar: (40-29)/2 = 5.
            this.pnlTopMenuNomal.Top = (this.pnlTopMenu.Height - this.pnlTopMenuNomal.Height) / 2;
            this.pnlTopMenuNomal.Left = _topMenuNomalLeft;
            // For width 320 the title is 320-37*2-15*2 = 216 wide and starts at 37+15+2 = 54,
            // clear of the button on each side.
            this.lblFormName.Width = width - this._topMenuNomalWidth * 2 - this.pnlTopMenuNomal.Left * 2;
            this.lblFormName.Left = this._topMenuNomalWidth + this.pnlTopMenuNomal.Left + 2;
            this._pnl.Controls.Add(pnlTopMenu);
            this._pnl.Controls.Add(pnlPreview);
            var previewParameters = new MobileFormPreviewParameters { Width = width, Height = height, SizeRate = this.SizeRate };
            components = new System.ComponentModel.Container();
            _uiBuilder = new MobileUIBuilder(metaObj, this.pnlPreview, components, previewParameters);
            _uiBuilder.AddControls();
            // With the bar height at 40, Top is 38, so the form overlaps the bar's bottom two
            // pixels.
            this.pnlPreview.Top = _topMenuHeight - 2;
            // If a load is still running, no new one starts here; the completed handler starts a
            // load for the latest form instead of binding.
            if (_backgroundWorker.IsBusy == false)
            {
                // DoWork runs LoadBillData on a worker thread; the controls just built are filled
                // in the completed handler.
                _backgroundWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Creates the top bar, its title label and its button panel on the first call only; later
        /// calls leave them unchanged, so formName affects only the first label text.
        /// </summary>
        private void InitTopMenuPanel(string formName)
        {
            if (pnlTopMenu == null)
            {
                this.pnlTopMenu = new KDPanel();
                this.pnlTopMenu.BorderStyle = BorderStyles.NoBorder;
                this.pnlTopMenu.Appearance.Image = Kingdee.BOS.WinForm.Properties.Resources.mobtopmenu;
                this.pnlTopMenu.BackColor = Color.White;
                this.pnlTopMenu.ForeColor = Color.White;
                this.pnlTopMenu.Height = _topMenuHeight;
                if (this.lblFormName == null)
                {
                    this.lblFormName = new KDLabel();
                    this.lblFormName.BorderStyle = BorderStyle.None;
                    this.lblFormName.Text = formName;
                    this.lblFormName.Height = _topMenuHeight;
                    this.lblFormName.TextAlign = ContentAlignment.MiddleCenter;
                    this.lblFormName.Font = new System.Drawing.Font("SimSun", 12F, FontStyle.Bold);
                    this.lblFormName.BackColor = Color.Transparent;
                    this.lblFormName.ForeColor = Color.White;
                    this.pnlTopMenu.Controls.Add(this.lblFormName);
                }
                if (this.pnlTopMenuNomal == null)
                {
                    this.pnlTopMenuNomal = new KDPanel();
                    this.pnlTopMenuNomal.BorderStyle = BorderStyles.NoBorder;
                    this.pnlTopMenuNomal.Appearance.Image = Kingdee.BOS.WinForm.Properties.Resources.mobtopmenu_normal;
                    this.pnlTopMenuNomal.BackColor = Color.White;
                    this.pnlTopMenuNomal.ForeColor = Color.White;
                    this.pnlTopMenuNomal.Height = _topMenuNomalHeight;
                    this.pnlTopMenuNomal.Width = _topMenuNomalWidth;
                    this.pnlTopMenu.Controls.Add(this.pnlTopMenuNomal);
                }

            }

        }
        /// <summary>
        /// Writes the loaded bill's values into preview text fields. For each mapped bill field
        /// key, it reads a display string from the bill header, or from the first row of the
        /// field's entry collection. It passes the string to SetFieldValue under the mapped control
        /// key. Business info comes from the cache, or is loaded and cached when missing.
        /// </summary>
        private void BindDataToControl()
        {
            if (_billDy == null) return;
            bool hasMeta = this._dctSrcBillBusinessInfo.TryGetValue(this.BillFormId, out _srcBusInfo);
            if (!hasMeta)
            {
                MetadataServiceProxy msProxy = new MetadataServiceProxy();
                FormMetadata srcFormMeta = msProxy.Load(this.BillFormId, true) as FormMetadata;
                this._srcBusInfo = srcFormMeta.BusinessInfo;
                this._dctSrcBillBusinessInfo.Add(BillFormId, this._srcBusInfo);
            }
            foreach (var key in this._srcFieldKeys)
            {
                Field field = _srcBusInfo.GetField(key);
                string val = string.Empty;
                if (field.Entity is HeadEntity)
                {
                    val = GetFieldValueFromDynamicObj(_billDy, field);
                }
                else
                {
                    // Entry rows are read from the collection stored under the entity's dynamic
                    // object type name; a missing or empty collection leaves the value empty,
                    // which SetFieldValue ignores.
                    DynamicObjectCollection doLst = _billDy[field.Entity.DynamicObjectType.Name] as DynamicObjectCollection;
                    //无条件取第一个实体分录做为数据源，如果是多条分录，强列推荐使用从表体字段
                    if (doLst != null && doLst.Count > 0)
                    {
                        val = GetFieldValueFromDynamicObj(doLst[0], field);
                    }
                }
                var prevwKey = string.Empty;
                // Every key in _srcFieldKeys was put into this map in InitPreviewPanel, so the
                // lookup yields the preview control to fill.
                if(this._srcFieldsMapingFields.TryGetValue(key, out prevwKey))
                {
                    this.SetFieldValue(prevwKey, val);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. It resets the bill and business info, then returns if no bill
        /// form id is set. Otherwise it takes the bill from the cache, or loads the business info
        /// (cached) and then the bill by PkValue through the business data service. The cache is
        /// keyed by bill form id alone, so a later form pointing to the same bill form with another
        /// key gets the bill already cached.
        /// </summary>
        private void LoadBillData()
        {
            _billDy = null;
            _srcBusInfo = null;
            if (string.IsNullOrEmpty(this.BillFormId)) return;
            // A missing or zero previewBillPkId falls back to key 100001.
            if (this.PkValue == 0) PkValue = 100001;
            bool hasData = this._dctBillData.TryGetValue(this.BillFormId, out _billDy);
            if (!hasData)
            {
                bool hasMeta = this._dctSrcBillBusinessInfo.TryGetValue(this.BillFormId, out _srcBusInfo);
                if (!hasMeta)
                {
                    MetadataServiceProxy msProxy = new MetadataServiceProxy();
                    FormMetadata srcFormMeta = msProxy.Load(this.BillFormId, true) as FormMetadata;
                    this._srcBusInfo = srcFormMeta.BusinessInfo;
                    if (!this._dctSrcBillBusinessInfo.ContainsKey(this.BillFormId))
                    {
                        this._dctSrcBillBusinessInfo.Add(BillFormId, this._srcBusInfo);
                    }
                }
                var api = new BusinessDataServiceProxy();
                _billDy = api.Load(this.PkValue, this._srcBusInfo.GetDynamicObjectType());
                if (!this._dctBillData.ContainsKey(this.BillFormId))
                {
                    _dctBillData.Add(this.BillFormId, _billDy);
                }
            }
        }

        /// <summary>
        /// Turns a field's stored value into display text by field kind. Base data fields show a
        /// property of the referenced record, and multi-select, status and combo fields show item
        /// names. Date-time fields show yyyy-MM-dd, and all other fields use ToString. A null
        /// base-data, date-time or other value yields an empty string.
        /// </summary>
        private string GetFieldValueFromDynamicObj(DynamicObject obj, Field field)
        {
            string result = string.Empty;
            if (field is BaseDataField)
            {
                var refObj = field.GetFieldValue(obj) as DynamicObject;
                if (refObj != null)
                {
                    // SrcDisplayFieldName selects which property of the referenced record is
                    // shown.
                    result = (field as BaseDataField).GetRefPropertyValue(refObj, (field as BaseDataField).SrcDisplayFieldName).ToString();
                }
            }
            else if (field is MulComboField)//多选枚举
            {
                var mulField = (MulComboField)field;
                var mulPorpertyVal = obj[field.PropertyName];
                result = mulField.GetMulEnumItemName(mulPorpertyVal);
            }
            else if (field is BillStatusField)//状态
            {
                var statusField = (BillStatusField)field;
                var docStatusPropertyVal = obj[field.PropertyName];
                result = statusField.GetStatusName(docStatusPropertyVal);
            }
            else if (field is ComboField)//枚举值
            {
                var comboField = (ComboField)field;
                object comboFieldVal = field.GetFieldValue(obj);
                result = comboField.GetEnumItemName(comboFieldVal);
            }
            else if (field is DateTimeField)
            {
                result = SetDateTimeField(obj, field, result);
            }
            else
            {
                var objVal = field.GetFieldValue(obj);
                if (objVal != null)
                {
                    result = objVal.ToString();
                }
            }

            return result;

        }

        /// <summary>
        /// Returns the passed-in result unchanged when the value is null; otherwise it converts the
        /// value to a date and keeps only the yyyy-MM-dd part, dropping the time.
        /// </summary>
        private static string SetDateTimeField(DynamicObject obj, Field field, string result)
        {
            var objVal = field.GetFieldValue(obj);
            if (objVal != null)
            {
                var valDate = Convert.ToDateTime(objVal);
                result = Convert.ToDateTime(objVal).ToString("yyyy-MM-dd");
            }

            return result;
        }

        /// <summary>
        /// Only item containers wrapping a KDMobileTextField4Preview receive text. Empty values,
        /// other control types and keys with no control are left as built.
        /// </summary>
        private void SetFieldValue(string key, string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            Control tbxCtl = _uiBuilder.GetControl(key);
            if ((tbxCtl is KDMobileItemContainer4Preview)
                && (((KDMobileItemContainer4Preview)tbxCtl).Control is KDMobileTextField4Preview)
                && (((KDMobileItemContainer4Preview)tbxCtl).Control as KDMobileTextField4Preview) != null)
            {
                ((KDMobileItemContainer4Preview)tbxCtl).Control.Text = value;
            }
        }

        /// <summary>
        /// Rebuilds the preview after a form or size change. It does nothing during OnLoad;
        /// otherwise it detaches the current top bar and preview panel from the host, then calls
        /// InitPreviewPanel.
        /// </summary>
        private void RefreshPreviewPanel()
        {
            if (this.IsOnLoading) return;
            if (this._pnl.Controls.Contains(this.pnlTopMenu))
            {
                this._pnl.Controls.Remove(this.pnlTopMenu);
            }
            if (this._pnl.Controls.Contains(this.pnlPreview))
            {
                this._pnl.Controls.Remove(this.pnlPreview);
            }
            InitPreviewPanel();
        }
        /// <summary>
        /// Clears the list option and rebuilds the preview.
        /// </summary>
        private void RadioForm_Click(object sender, EventArgs e)
        {
            RadioList.Checked = false;
            RefreshPreviewPanel();
        }
        private void RadioList_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Switches to Android: shows the Android size panel, resets the size to Android 3:2 and
        /// rebuilds. RadioIOSH3W2 is also checked, but GetPreviewPnlSize tests the Android sizes
        /// first, so the preview is 480x320 at rate 1.
        /// </summary>
        private void RadioAndroid_Click(object sender, EventArgs e)
        {
            SetRadioCheckState(RadioIOS, false);
            PnlAndroidSize.Visible = true;
            PnlIOSSize.Visible = false;
            SetRadioCheckState(RadioAndroidH5W3, false);
            SetRadioCheckState(RadioAndroidH16W9, false);
            SetRadioCheckState(RadioAndroidH3W2, true);
            SetRadioCheckState(RadioIOSH3W2, true);
            SetRadioCheckState(RadioIOSH16W9, false);
            RefreshPreviewPanel();
        }
        /// <summary>
        /// Switches to iOS: unchecks every Android size, so GetPreviewPnlSize falls through to iOS
        /// 3:2 (960x640 at rate 2, shown as 480x320). It also moves the iOS size panel to top 105
        /// and rebuilds.
        /// </summary>
        private void RadioIOS_Click(object sender, EventArgs e)
        {
            SetRadioCheckState(RadioAndroid, false);
            PnlIOSSize.Visible = true;
            PnlAndroidSize.Visible = false;
            PnlIOSSize.Top = 105;
            SetRadioCheckState(RadioAndroidH5W3, false);
            SetRadioCheckState(RadioAndroidH16W9, false);
            SetRadioCheckState(RadioAndroidH3W2, false);
            SetRadioCheckState(RadioIOSH3W2,true);
            SetRadioCheckState(RadioIOSH16W9, false);
            RefreshPreviewPanel();
        }
        /// <summary>
        /// Leaves the clicked size as the only checked one across both platforms, because
        /// GetPreviewPnlSize takes the first checked size in a fixed order; then rebuilds.
        /// </summary>
        private void RadioSize_Click(object sender, EventArgs e)
        {
            SetRadioCheckState(RadioAndroidH5W3, false);
            SetRadioCheckState(RadioAndroidH16W9, false);
            SetRadioCheckState(RadioAndroidH3W2, false);
            SetRadioCheckState(RadioIOSH3W2, false);
            SetRadioCheckState(RadioIOSH16W9, false);
            SetRadioCheckState(sender as KDRadioButton, true);
            RefreshPreviewPanel();
        }
        private void SetRadioCheckState(KDRadioButton btn, bool check)
        {
            btn.Checked = check;
        }
        /// <summary>
        /// Returns {height, width} in device pixels for the first checked size, Android sizes
        /// before iOS, and sets SizeRate as a side effect. With none checked it uses 480x320 at
        /// rate 1. Read SizeRate only after this call.
        /// </summary>
        private int[] GetPreviewPnlSize()
        {
            if (RadioAndroidH5W3.Checked)
            {
                this.SizeRate = 1.5;
                return new int[] { 800, 480 }; //height,width
            }
            if (RadioAndroidH16W9.Checked)
            {
                this.SizeRate = 1.5;
                return new int[] { 854, 480 };
            }
            if (RadioAndroidH3W2.Checked)
            {
                this.SizeRate = 1;
                return new int[] { 480, 320 };
            }
            if (RadioIOSH3W2.Checked)
            {
                this.SizeRate = 2;
                return new int[] { 960, 640 };
            }
            if (RadioIOSH16W9.Checked)
            {
                this.SizeRate = 2;
                return new int[] { 1136, 640 };
            }
            this.SizeRate = 1;
            return new int[] { 480, 320 };
        }
        /// <summary>
        /// An exception thrown here reaches the completed handler as e.Error, which stops binding.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            _backWorkIsCompleted = false;
            LoadBillData();
        }
        private void backgroundWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {

        }
        /// <summary>
        /// Raised back on the UI thread after each load. A pending form comes first: its bill id
        /// and key replace the current ones and a new load starts, so the earlier form's data is
        /// not bound. Otherwise the data is bound only when the load was neither cancelled nor
        /// failed.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            _backWorkIsCompleted = true;
            if (_pendingMeta != null)
            {
                var metaObj = _pendingMeta;
                _pendingMeta = null;
                BillFormId = metaObj.GetValue<string>("billFormId", string.Empty);
                PkValue = metaObj.GetValue<int>("previewBillPkId", 0);
                _backgroundWorker.RunWorkerAsync();
                return;
            }
            if (_backgroundWorker.CancellationPending == false && e.Error == null && e.Cancelled == false)
            {
                BindDataToControl();
            }
        }

    }
}
