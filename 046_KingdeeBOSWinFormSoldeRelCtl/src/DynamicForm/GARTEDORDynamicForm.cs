//注意：引入的命名空间能不能与其它公共类冲突，例如ExcelHelper和System.IO
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid; 
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraGrid.Columns;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.AttributeBinding;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FormElement;
using Appearance = Kingdee.BOS.Core.Metadata.Appearance;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm
{
    /// <summary>
    /// 动态表单基类，只包含界面处理相关的内容
    /// </summary>
    public partial class GARTEDORDynamicForm : KDDynamicForm
    {
        /// <summary>
        /// Loaded once in the constructor. LayoutInfos reads from it, so it must be set before
        /// RegistButtonEventHandler runs.
        /// </summary>
        private FormMetadata _formMetaData;
        private BusinessInfo _businessInfo;
        private AttributeBindingManager _attributeBindingManager;
        private ValueBindingManager _valueBindingManager;
        /// <summary>
        /// Holds null until OnLoad creates an empty object of the business info's dynamic type. The
        /// bill form later replaces it with a loaded or saved record.
        /// </summary>
        private DynamicObject _dataObject;
        private OperationStatus _operationStatus;

        private DynamicFormShowParameter _showParameter;
        #region 属性
        public DynamicObject DataObject
        {
            get { return _dataObject; }
            set { _dataObject = value; }
        }

        public BusinessInfo BusinessInfo
        {
            get { return _businessInfo; }
        }

        public OperationStatus OperationStatus
        {
            get { return _operationStatus; }
            set { _operationStatus = value; }
        }


        /// <summary>
        /// Passes straight through to the metadata. RegistButtonEventHandler walks these layouts to
        /// find button appearances.
        /// </summary>
        public List<LayoutInfo> LayoutInfos
        {
            get { return _formMetaData.LayoutInfos; }
        }

        public ValueBindingManager ValueBindingManager
        {
            get { return _valueBindingManager; }
            set { _valueBindingManager = value; }
        }

        public DynamicFormShowParameter ShowParameter
        {
            get { return _showParameter; }
            set { _showParameter = value; }
        }

        #endregion 

        /// <summary>
        /// The constructor fetches the form metadata by FormId through the metadata service proxy
        /// and keeps its BusinessInfo. It then creates the attribute binding manager, registers
        /// every field's attributes and wires every button. The value binding manager does not
        /// exist until OnLoad, so GetValue, SetValue and CheckMustInput work only after the form
        /// has loaded.
        /// </summary>
        public GARTEDORDynamicForm(DynamicFormShowParameter showParameter)
            : base(showParameter.FormId)
        {
            _showParameter = showParameter;

            MetadataServiceProxy client = new MetadataServiceProxy();
            _formMetaData = client.GetFormMetadata( _showParameter.FormId, true);
            _businessInfo = _formMetaData.BusinessInfo;
             
            _attributeBindingManager = new AttributeBindingManager(this);
            SetFieldAtrribute();
            RegistButtonEventHandler();
        }
       
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
        }

        /// <summary>
        /// Order matters here: the empty data object and the value binding manager must both exist
        /// before SetDefaultValue, because the defaults are written through that manager.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _dataObject = new DynamicObject(_businessInfo.GetDynamicObjectType());
            _valueBindingManager = new ValueBindingManager(this);
            SetDefaultValue();
        }

    


        /// <summary>
        /// Gives public access to the base form's GetControl lookup, which finds a control by its
        /// metadata key.
        /// </summary>
        public T GetRealControl<T>(string key) where T : Control
        {
            return GetControl<T>(key);
        }

        public Field GetField(string fieldKey)
        {
            return BusinessInfo.GetField(fieldKey);
        }

        public void ShowMessage(string msg)
        {
            ShowMsgHelper.ShowMessage(msg);
        }

        public void ShowMessage(string msg, System.Windows.Forms.MessageBoxButtons buttons)
        {
            ShowMsgHelper.ShowMessage(msg, buttons);
        }

        /// <summary>
        /// Resolves the key to a Field through BusinessInfo, then reads the bound value for that
        /// field through ValueBindingManager.
        /// </summary>
        public object GetValue(string fieldKey)
        {
            Field field =GetField(fieldKey);
          return  ValueBindingManager.GetValue(field); 
        }

        /// <summary>
        /// Resolves the key to a Field, then writes the value through ValueBindingManager. Callers
        /// go by key and never touch Field objects.
        /// </summary>
        public void SetValue(string fieldKey, object value)
        {
            Field field = GetField(fieldKey);
        ValueBindingManager.SetValue(field,value); 
        }

        #region 注册相关
        /// <summary>
        /// 设置字段元数据属性，比如是否必录是否只读
        /// </summary>
        private void SetFieldAtrribute()
        {
            // Runs from the constructor, before any value binding exists, so this pass only
            // registers attributes for each field in the business info.
            List<Field> fields = _businessInfo.GetFieldList();
            foreach (Field field in fields)
            {
                _attributeBindingManager.RegistFieldAttribute(field);
            }
        }

        /// <summary>
        /// 将元数据中设置的默认值，设置到表单值上面
        /// </summary>
        private void SetDefaultValue()
        {
            List<Field> fields = _businessInfo.GetFieldList();
            foreach (Field field in fields)
            {
                // There are two guards. A field with no DefValue is skipped, and so is a DefValue
                // whose Value is null, empty or whitespace. For example, a default of "   " is not
                // written, and the field keeps what the fresh data object holds.
                if (field.DefValue != null)
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.DefValue.Value))
                    {
                        _valueBindingManager.SetValue(field, field.DefValue.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Buttons are found by their appearance key. Each button's Name is then set to that key,
        /// so an override of ButtonClick can tell which button was pressed from the sender's Name.
        /// </summary>
        private void RegistButtonEventHandler()
        {
            //将Button按钮的Click事件绑定到表单上的ButtonClick函数
            foreach (LayoutInfo layoutInfo in LayoutInfos)
            {
                foreach (Appearance appearance in layoutInfo.Appearances)
                {
                    if (appearance is ButtonAppearance)
                    {
                        KDWorkButton btn = GetRealControl<KDWorkButton>(appearance.Key);
                        btn.Click += ButtonClick;
                        btn.Name = appearance.Key;
                    }
                }
            }
        }
        #endregion 

        /// <summary>
        /// A height or width of 0 in the show parameter means keep the form's current size for that
        /// dimension.
        /// </summary>
        private void InitByShowParamter()
        {
            if (ShowParameter.Height != 0)
            {
                this.Height = ShowParameter.Height;
            }

            if (ShowParameter.Width != 0)
            {
                this.Width = ShowParameter.Width;
            }
        }
        #region 虚函数，表单中某事件响应 函数则替换相关的虚函数
        /// <summary>
        /// Every button found in the layouts is routed here. The base does nothing; a derived form
        /// overrides this and reads the key from the sender's Name.
        /// </summary>
        public virtual void ButtonClick(object sender,EventArgs e)
        {
            
        }

        /// <summary>
        /// 字段值更新之前事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void BeforUpdateVaule(Field sender, BeforUpdateVauleEventArgs e)
        {
        }

        /// <summary>
        /// 字段值更新事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void DataChanged(Field sender, DataChangedEventArgs e)
        {
        }

        /// <summary>
        /// F7打开前选择的事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
        }

        /// <summary>
        /// An empty hook. It receives the field and a filter string, which starts empty and which a
        /// derived form may change.
        /// </summary>
        public virtual void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberEventArgs e)
        {
        }
        #endregion 

        #region 工具函数
        /// <summary>
        /// Checks each must-input field whose bound value is null, empty or whitespace. Every such
        /// field, not just the first one, gets the localized "{0}必录" text on its editor inside the
        /// item container. The method returns false when any field is missing. Error text on fields
        /// that are now filled is not cleared here.
        /// </summary>
        public virtual bool CheckMustInput()
        {
            List<Field> fields = _businessInfo.GetFieldList();
            List<string> notInputFieldNames = new List<string>();
            foreach (Field field in fields)
            {
                if (field.IsMustInput())
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_valueBindingManager.GetValue(field)))
                    {
                        notInputFieldNames.Add(field.Name);
                        BaseEdit control = (BaseEdit)GetRealControl<KDItemContainer>(field.Key).Control;
                        control.ErrorText = string.Format(ResManager.LoadKDString("{0}必录", "002417030020330", SubSystemType.WinForm), field.Name);
                    }
                }
            }

            if (notInputFieldNames.Count > 0)
            {
                return false;
            }

            return true;
        }
        #endregion
    }

    /// <summary>
    /// 单据窗体，包含操作相关功能，生成单据元数据下来的界面带校验的窗体应继承此类
    /// </summary>
    public class GARTEDORBillForm :  GARTEDORDynamicForm
    {
        /// <summary>
        /// Created in OnLoad from BusinessInfo, so it is null while only the constructor has run.
        /// </summary>
        public Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.Operation.OperationManager OperationManager { get; set; }
        /// <summary>
        /// Takes a BillShowParameter so that InitByShowParameter can later cast ShowParameter back
        /// to that type.
        /// </summary>
        public GARTEDORBillForm(Kingdee.BOS.Core.Bill.BillShowParameter showParameter)
            : base(showParameter)
        {
            
        }
        /// <summary>
        /// The base OnLoad first builds the empty, defaulted data object. The operation manager is
        /// created next. Only then is a record loaded by key, so a loaded record replaces the
        /// defaults.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            OperationManager = new Operation.OperationManager(BusinessInfo);
     
            InitByShowParameter();
        }

        /// <summary>
        /// The status comes from the show parameter. Any status other than ADDNEW loads the record
        /// named by PKey; VIEW then also locks every field. For example, VIEW with a key loads the
        /// record and then locks the form, while ADDNEW keeps the defaults and stays editable.
        /// </summary>
        private void InitByShowParameter()
        {
            Kingdee.BOS.Core.Bill.BillShowParameter showParameter = (Kingdee.BOS.Core.Bill.BillShowParameter)ShowParameter;
            //设置当前窗口操作状态
            OperationStatus = showParameter.Status;
            //根据状态载入数据
            if (OperationStatus != OperationStatus.ADDNEW)
            {
                String pId = showParameter.PKey;
                InitDataOfForm(pId);
            }
            //查看状态下锁定界面
            if (OperationStatus == Kingdee.BOS.Core.Metadata.OperationStatus.VIEW)
            {
                LockAllField();
            }
        }
        /// <summary>
        /// 根据主键值加载界面数据
        /// </summary>
        /// <param name="pkId"></param>
        public void InitDataOfForm(string pkId)
        {
            // With an empty or whitespace key, the form keeps its current data object and its
            // bound values unchanged.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkId))
            {
                return;
            }

            BusinessDataServiceProxy client = new BusinessDataServiceProxy();
            
            // The record is loaded by key as an object of the business info's type. When nothing
            // comes back, the method returns before DataObject or the controls are touched.
            Kingdee.BOS.Orm.DataEntity.DynamicObject dataObject = client.Load(pkId, BusinessInfo.GetDynamicObjectType());
            if (dataObject == null)
            {
                return;
            }
            this.DataObject = dataObject;
            RefreshByDataObject(); 
        }
        #region 工具函数 
        /// <summary>
        /// 让单据上所有的界面字段变成只读状态
        /// </summary>
        public virtual void LockAllField()
        {
            // Sets ReadOnly on the editor inside each field's item container. There is no
            // per-field exception.
            List<Field> fields = BusinessInfo.GetFieldList();
            foreach (Field field in fields)
            {
                BaseEdit control = (BaseEdit)GetRealControl<KDItemContainer>(field.Key).Control;
                control.Properties.ReadOnly=true;
            }
        }


        /// <summary>
        ///将单据字段的操作类型值更新成当前的BillDataObject中的值
        /// </summary>
        public   void RefreshByDataObject()
        {
            // Each field's value is read from the data object by the field's PropertyName. A base
            // data field's value is wrapped in a BaseDataFieldValue whose ValueType is
            // DynamicObject; every other field passes the raw property value to the binding
            // manager.
            Orm.DataEntity.DynamicObject dataObject = this.DataObject;
            object value;
            foreach (Field field in BusinessInfo.GetFieldList())
            {
                value = dataObject[field.PropertyName];
                if (field is BaseDataField)
                {
                    value = new BaseDataFieldValue() { ValueType = BaseDataFieldValueType.DynamicObject, Value = value };
                }
                ValueBindingManager.SetValue(field, value);
            }
        }
        #region 保存数据
        /// <summary>
        /// Sends BusinessInfo and DataObject to the business data service. On success, DataObject
        /// is replaced by the object the service returns, but the controls are not refreshed from
        /// it here. On any exception, a localized message is shown and DataObject keeps the unsaved
        /// object.
        /// </summary>
        public virtual void Save()
        {

            BusinessDataServiceProxy client = new BusinessDataServiceProxy();
            try
            {
                DataObject = client.Save(BusinessInfo, DataObject);
            }
            catch (Exception)
            {
                this.ShowMessage(ResManager.LoadKDString("保存出错", "002417030020329", SubSystemType.WinForm));
            }
        }
        #endregion 
        #endregion 
    }

    #region 事件参数
    /// <summary>
    /// These arguments carry the old and new value of a field, together with a cancel flag that a
    /// handler may set.
    /// </summary>
    public class BeforUpdateVauleEventArgs : System.EventArgs
    {
        private bool _isCancle;
        /// <summary>
        /// 是否取消修改值
        /// </summary>
        public bool IsCancle
        {
            get { return _isCancle; }
            set { _isCancle = value; }
        }

        private object _oldValue;
        /// <summary>
        /// 原来的字段值
        /// </summary>
        public object OldVaue
        {
            get { return _oldValue; }
            set { _oldValue = value; }
        }

        private object _newValue;
        /// <summary>
        /// 修改的字段值
        /// </summary>
        public object NewValue
        {
            get { return _newValue; }
            set { _newValue = value; }
        }
    }

    /// <summary>
    /// The only payload is the field's value.
    /// </summary>
    public class DataChangedEventArgs : System.EventArgs
    {
        private object _value;

       public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    /// <summary>
    /// Filter starts as an empty string rather than null, so a handler can append to it directly.
    /// </summary>
    public class BeforeF7SelectEventArgs : System.EventArgs
    {
        private bool _isCancle;
        public bool IsCancle
        {
            get { return _isCancle; }
            set { _isCancle = value; }
        }
        private string _filter = string.Empty;
        /// <summary>
        /// 过滤的条件
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        private Field _field;
        public Field Field
        {
            get { return _field; }
            set { _field = value; }
        }
    }

    /// <summary>
    /// Carries the same filter and field as the F7 arguments, but has no cancel flag.
    /// </summary>
    public class BeforeSetItemValueByNumberEventArgs : System.EventArgs
    {
        private string _filter = string.Empty;
        /// <summary>
        /// 过滤的条件
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        private Field _field;
        public Field Field
        {
            get { return _field; }
            set { _field = value; }
        }
    }
    #endregion  

    #region 列表窗口

    /// <summary>
    /// A selection dialog that lists rows in a grid beside a tree and returns the chosen row
    /// through DialogResult.
    /// </summary>
    public class GARTEDORListForm : Kingdee.BOS.WinForm.Ctrl.KDDynamicForm
    {
        private GridView _gridViewList;
        private KDTreeView _treeList;
        private string _headKey = string.Empty;
        private string _entryKey = string.Empty;


        public GARTEDORListForm(String formId)
            : base(formId)
        {
        }

        /// <summary>
        /// Controls are found by the fixed keys FBtnOK, FBtnCancel, FEntityMain and FTreeView. The
        /// grid is made read-only, with whole-row multi-selection and no new-item row. The tree is
        /// made read-only, with no columns or lines, and its nodes are cleared.
        /// </summary>
        protected override void InitializeComponent()
        {
            KDWorkButton btnOk = GetControl<KDWorkButton>("FBtnOK");
            btnOk.Click += new EventHandler(BtnOkClick);
            KDWorkButton btnCancel = GetControl<KDWorkButton>("FBtnCancel");
            btnCancel.Click += new EventHandler(BtnCancelClick);

            GridControl gridlist = GetControl<GridControl>("FEntityMain");
            _gridViewList = (GridView)gridlist.MainView;
            _gridViewList.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.CellFocus;
            _gridViewList.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.None;
            _gridViewList.OptionsBehavior.Editable = false;
            _gridViewList.OptionsView.ShowDetailButtons = false;
            _gridViewList.OptionsSelection.MultiSelect = true;
            _gridViewList.OptionsSelection.EnableAppearanceFocusedCell = false;
            _gridViewList.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
            _treeList = GetControl<KDTreeView>("FTreeView");
            _treeList.OptionsBehavior.Editable = false;
            _treeList.OptionsSelection.EnableAppearanceFocusedRow = false;

            _treeList.OptionsView.ShowColumns = false;
            _treeList.OptionsView.ShowHorzLines = false;
            _treeList.OptionsView.ShowIndicator = false;
            _treeList.OptionsView.ShowVertLines = false;

            _treeList.ClearNodes();

            var barManager = this.BarMenu;
        }

        

        private void BtnOkClick(object sender, EventArgs e)
        {
            OpenSelectedRow();
        }

        /// <summary>
        /// Setting DialogResult to Cancel and hiding the form ends a modal show, so the caller sees
        /// Cancel.
        /// </summary>
        private void BtnCancelClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        private void gridViewList_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Checks run in order: a row must be selected, the user needs Edit permission on
        /// GARTEDOR_Report, and the report must not be disabled. The dialog closes with OK only after
        /// all three pass.
        /// </summary>
        private void OpenSelectedRow()
        {
            DynamicObject row = GetSelectedRow() as DynamicObject;
            if (row == null)
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("没有选择任何行！", "002417030020331", SubSystemType.WinForm));
                return;
            }

            string errorMessage;
            if (!PermissionAuthHelper.FunPermissionAuth("GARTEDOR_Report", "Edit", out errorMessage))
            {
                ShowMsgHelper.ShowMessage(errorMessage);
                return;
            }
            //选中的报表状态为“禁用”时，不允许打开报表
            if (row["ForbidStatus"].ToString() == "B")
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("选中报表处于禁用状态，打开失败！","002417030020332",SubSystemType.WinForm));
                return;
            }

            // The hook receives the chosen row before DialogResult is set to OK.
            BeforeOpenSelected(new BeforOpenSelectedEventArgs(row));
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        /// <summary>
        /// Even though multi-select is on, only the row for the first handle in GetSelectedRows is
        /// returned. The method returns null when nothing is selected or when that row is not a
        /// DynamicObject.
        /// </summary>
        public DynamicObject GetSelectedRow()
        {
            if (_gridViewList.SelectedRowsCount > 0)
            {
                int[] selRows = _gridViewList.GetSelectedRows();

                DynamicObject row = _gridViewList.GetRow(selRows[0]) as DynamicObject;
         
                return row;
            }

            return null;
        }

        public virtual void BeforeOpenSelected(BeforOpenSelectedEventArgs e)
        {

        }

    }

    /// <summary>
    /// IsCancle starts as false, and SelectedRow is the row that passed the checks in
    /// OpenSelectedRow.
    /// </summary>
    public class BeforOpenSelectedEventArgs : EventArgs
    {
        public DynamicObject SelectedRow { get; set; }
        public bool IsCancle { get; set; }
        public BeforOpenSelectedEventArgs(DynamicObject selectedRow)
        {
            this.SelectedRow = selectedRow;
            this.IsCancle = false;
        }
    }

    #endregion
}
