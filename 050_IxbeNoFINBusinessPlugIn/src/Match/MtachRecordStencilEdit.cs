/*
 * Shows match records in one flat, editable list and lets the user reverse selected records. When
 * the form's metadata is set up, the code copies the form's own business and layout info, adds ID,
 * select and match-type columns, and flattens the fields of the record form's entities into the
 * single entry `FRecordEntry`. Most base-data fields become text columns, and the matching select
 * list is built up in `_fieldNames`. On bind, `_matchpara` is settled. The code then either loads
 * at once or opens a filter dialog; the filter result, with the org and user data rules added,
 * feeds `LoadData`. Toolbar keys are dispatched through `dctAction`. `UnVerify` checks
 * permissions, sorts the selected rows into blocked groups and groups passed to `UnMatch` by match
 * type, then clears cost data on source bills of the records that succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.Core.Object;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using IxbeNo.FIN.Core;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Core.SqlBuilder;
using System.Data;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS;
using Kingdee.BOS.Core.BackData;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// 核销记录模版
    /// </summary>
    [System.ComponentModel.Description("核销记录模版")]
    public class MtachRecordStencilEdit : MatchPublicBillEdit
    {
        /// <summary>
        /// 过滤条件
        /// </summary>
        private FilterParameter _filterPara;

        /// <summary>
        /// 需要查询的字段
        /// </summary>
        private string _fieldNames = null;

        /// <summary>
        /// 按钮事件
        /// </summary>
        private Dictionary<string, System.Action> dctAction;

        /// <summary>
        /// 是否坏账损失手工核销
        /// </summary>
        public bool _isBadDebtHand = false;

        /// <summary>
        /// 是否坏账收回手工核销
        /// </summary>
        public bool _isBadDebtRecoverHand = false;

        /// <summary>
        /// 传入的FunctionId的lyout
        /// </summary>
        private LayoutInfo _funcLayoutinfo = null;

        /// <summary>
        /// 传入的FunctionId的业务对象
        /// </summary>
        private BusinessInfo _funcInfo = null;

        /// <summary>
        /// 业务对象模型
        /// </summary>
        private BusinessInfo _businessInfo;

        /// <summary>
        /// 核销业务参数
        /// </summary>
        private MatchCalParameters _matchpara = null;

        /// <summary>
        /// 传入业务对象的字段
        /// </summary>
        private List<Field> _fields = null;

        /// <summary>
        /// 核销字段属性
        /// </summary>
        private Dictionary<string, MatchFieldConfig> _matchFields = null;

        /// <summary>
        /// 主键字段
        /// </summary>
        protected virtual string FromIdFieldKey
        {
            // Column read by `ShowBill` to get the form id of the bill to open; a null value in
            // this column makes the double-click do nothing.
            get { return "FSourceFromId"; }
        }

        /// <summary>
        /// 单据ID字段
        /// </summary>
        protected virtual string BillIdFieldKey
        {
            // Column read by `ShowBill` for the primary key handed to the bill form as `PKey`.
            get { return "FSRCBILLID"; }
        }

        /// <summary>
        /// Form whose metadata supplies the columns in `OnSetBusinessInfo`. It is also the bill
        /// form of the filter dialog, the form passed to `LoadData`, and the key under which
        /// `UnVerify` lists record ids in `CallBillInfo`.
        /// </summary>
        protected virtual string MatchRecordId
        {
            get { return "AP_MatchRecord"; }
        }

        /// <summary>
        /// Filter form opened by `ShowFilter`; its returned `FilterParameter` becomes
        /// `_filterPara`.
        /// </summary>
        protected virtual string MatchRecordFilterFormId
        {
            get { return "AP_OrgIsolationFilter"; }
        }

        /// <summary>
        /// Key of the one entry that all flattened columns are moved into; every grid, export and
        /// selection call in this class addresses rows through it.
        /// </summary>
        protected string EntryKey
        {
            get { return "FRecordEntry"; }
        }

        /// <summary>
        /// 核销序号
        /// </summary>
        protected string MatchSeq
        {
            // Column whose value groups rows into one match: ticking or unticking a row in
            // `DataChanged` copies the tick to every row with the same value here.
            get
            {
                return "FVERIFYSEQ";
            }
        }

        /// <summary>
        /// 是否内部清理功能；反核销后将内部清理选框取消勾选（入口参数）
        /// </summary>
        protected virtual Boolean IsInnerClearFun
        {
            // Passed unchanged to `UnMatch` as `InnerClear`; the base value is false, so only an
            // overriding subclass turns it on.
            get { return false; }
        }

        /// <summary>
        /// Drives two things: the default `FilterWriteOff` (method 40 included or excluded) in
        /// `BeforeBindData`, and the `WriteOff` flag sent to `UnMatch`.
        /// </summary>
        protected virtual Boolean IsWriteOff
        {
            get { return false; }
        }

        /// <summary>
        /// 是否是关联查询的进入
        /// </summary>
        public bool IsRelateQuery
        {
            // Set only by `SetFormTitleName`. It is true when the open parameter `para` held a
            // `MatchCalParameters`, and false otherwise.
            get;
            set;
        }

        /// <summary>
        /// 内部清理类型【T-内部清理单，F-自定义类型】
        /// </summary>
        public string InnerType
        {
            get;
            set;
        }

        /// <summary>
        /// 核销方式
        /// </summary>
        public int matchMethodId
        {
            get;
            set;
        }

        /// <summary>
        /// Stays 0 unless `OnInitialize` sets it to 3 for a related query; it is forwarded to
        /// `UnMatch` as `ReversedOperationType`.
        /// </summary>
        private int _reversedOperationType
        {
            get;
            set;
        }

        /// <summary>
        /// Toolbar keys are upper case because `BarItemClick` upper-cases the clicked key before
        /// looking it up in `dctAction`.
        /// </summary>
        private String KEY_MNU_FILTER = "TBFILTER";

        private String KEY_MNU_REFRESH = "TBREFRESH";

        private String KEY_MNU_BILL = "TBBILL";

        private String KEY_MNU_UNVERIFY = "TBUNVERIFY";

        private String KEY_SELECTKEY = "FSelect";

        private String KEY_MATCHTYPE = "FMatchType";

        /// <summary>
        /// Maps a column key to allowed ids for `takeId`; it starts empty.
        /// </summary>
        private Dictionary<String, List<Int32>> dataRuleDic = new Dictionary<String, List<int>>();

        /// <summary>
        /// Captions or keys of columns that stand for base data. It starts with one entry and grows
        /// in `OnSetBusinessInfo`. `BeforeEntityExport` matches a column's localized name against
        /// this list to decide whether to take the caption from the layout.
        /// </summary>
        private List<String> _baseFieldName = new List<string>() { "FCONTACTUNITTYPE" };

        /// <summary>
        /// 单据字段按钮事件
        /// </summary>
        public MtachRecordStencilEdit()
        {
            // Each toolbar key maps to a parameterless handler; refresh simply reruns `LoadData`
            // with the current `_matchpara` and `_filterPara`.
            dctAction = new Dictionary<string, System.Action>();
            dctAction.Add(KEY_MNU_FILTER, ShowFilter);
            dctAction.Add(KEY_MNU_BILL, ShowBill);
            dctAction.Add(KEY_MNU_UNVERIFY, UnVerify);
            dctAction.Add(KEY_MNU_REFRESH, LoadData);

            // Per-column value writers used when rows are filled: the select column is always
            // reset to false, quantity and amount columns go to the inherited quantity and amount
            // setters, and lot and auxiliary-property columns map to setters with empty bodies.
            rowValueSetters.Add(KEY_SELECTKEY, SetSelectValue);
            rowValueSetters.Add("FBASICUNITQTY", SetQtyValue);
            rowValueSetters.Add("FPRICEQTY", SetQtyValue);
            rowValueSetters.Add("FCUROPENQTY", SetQtyValue);
            rowValueSetters.Add("FOPENQTY", SetQtyValue);
            rowValueSetters.Add("FNOTOPENQTY", SetQtyValue);
            rowValueSetters.Add("FBILLAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FCUROPENAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FOPENAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FNOTOPENAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FPLANAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FCURWRITTENOFFAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FWRITTENOFFAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FNOTWRITTENOFFAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FAMOUNTFOR", SetAmountValue);
            rowValueSetters.Add("FCURDIFFAMOUNT", SetAmountValue);
            rowValueSetters.Add("FLOT", SetLotValue);
            rowValueSetters.Add("FAUXPROPID", SetAuxpropValue);

            // Same column-to-writer mapping for the overloads that write into a `DynamicObject`
            // instead of a view row. The compiler picks each overload from the delegate type of
            // the dictionary it is added to.
            CreateFieldValue.Add(KEY_SELECTKEY, SetSelectValue);
            CreateFieldValue.Add("FBASICUNITQTY", SetQtyValue);
            CreateFieldValue.Add("FPRICEQTY", SetQtyValue);
            CreateFieldValue.Add("FCUROPENQTY", SetQtyValue);
            CreateFieldValue.Add("FOPENQTY", SetQtyValue);
            CreateFieldValue.Add("FNOTOPENQTY", SetQtyValue);
            CreateFieldValue.Add("FBILLAMOUNTFOR", SetAmountValue);
            CreateFieldValue.Add("FCUROPENAMOUNTFOR", SetAmountValue);
            CreateFieldValue.Add("FOPENAMOUNTFOR", SetAmountValue);
            CreateFieldValue.Add("FNOTOPENAMOUNTFOR", SetAmountValue);
            CreateFieldValue.Add("FPLANAMOUNTFOR", SetAmountValue);
            CreateFieldValue.Add("FCURWRITTENOFFAMOUNTFOR", SetAmountValue);
            CreateFieldValue.Add("FWRITTENOFFAMOUNTFOR", SetAmountValue);
            CreateFieldValue.Add("FNOTWRITTENOFFAMOUNTFOR", SetAmountValue);
            CreateFieldValue.Add("FAMOUNTFOR", SetAmountValue);
            CreateFieldValue.Add("FCURDIFFAMOUNT", SetAmountValue);
            CreateFieldValue.Add("FLOT", SetLotValue);
            CreateFieldValue.Add("FAUXPROPID", SetAuxpropValue);

            //默认内部清理单
            InnerType = "F";

            //添加基础资料
            showBaseField.Add("FLOCALCURRID");
            // Keys in `showBaseField` are kept as real base-data fields rather than turned into
            // text columns. `SetEntityDate` loads the referenced objects for these keys from the
            // cache. `InnerType` above defaults to "F", which ends up in the `FISCLEARINNER`
            // filter.
            showBaseField.Add("FPRICEUNITID");
        }

        /// <summary>
        /// 数据未初始化的时候，初始化单据属性
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            //坏账损失手工核销
            if (null != _matchpara && _matchpara.CallBillInfo.Count > 0)
            {
                // A caller that passed record ids (non-empty `CallBillInfo`) also decides the
                // bad-debt loss and bad-debt recovery flags; `LoadData` later copies these flags
                // back onto the parameter.
                _isBadDebtHand = _matchpara.IsBadDebt;
                _isBadDebtRecoverHand = _matchpara.IsBadDebtRecover;
            }

            //核销主界面过滤条件
            if (null == _matchpara)
            {
                // No caller parameter: defaults are built from this form's match type, `InnerType`
                // and `IsWriteOff`. For example, with `InnerType` "F" the inner-clear filter is
                // `FISCLEARINNER='F'`.
                _matchpara = new MatchCalParameters();
                _matchpara.MatchType = this.MatchType;
                _matchpara.FilterInnerClear =
                    string.Format("FISCLEARINNER='{0}'", this.InnerType);
                _matchpara.WriteOff = this.IsWriteOff;

                // Bad-debt flags come from the form id here, so the two bad-debt record forms load
                // with their flags set and any other form loads with both false.
                _isBadDebtHand = this._businessInfo.GetForm().Id == "AR_BadDebtLossHandleRecRecord";
                _isBadDebtRecoverHand = this._businessInfo.GetForm().Id == "AR_BADDEBTRECOVERRECRECORD";

                // 只有核销记录表有核销方式过滤功能
                if (_matchpara.MatchType != "5")
                {
                    // Match type "5" gets no method filter. Otherwise a write-off form keeps only
                    // method 40 (`FMatchMethodID = 40`) and any other form excludes it
                    // (`FMatchMethodID != 40`).
                    string writeOff = IsWriteOff ? "=" : "!=";
                    _matchpara.FilterWriteOff = string.Format("FMatchMethodID {0} {1}", writeOff, "40");
                }
            }

            // A caller parameter whose first `CallBillInfo` key is blank gets the same default
            // inner-clear and write-off filters as the no-parameter case.
            if (_matchpara.CallBillInfo.Count > 0)
            {
                // `CallBillInfo.First()` is only reached when the count is above zero, so an empty
                // dictionary never reaches this check.
                if (string.IsNullOrWhiteSpace(_matchpara.CallBillInfo.First().Key))
                {
                    _matchpara.FilterInnerClear =
                        string.Format("FISCLEARINNER='{0}'", this.InnerType);
                    // 只有核销记录表有核销方式过滤功能
                    if (_matchpara.MatchType != "5")
                    {
                        string writeOff = IsWriteOff ? "=" : "!=";
                        _matchpara.FilterWriteOff = string.Format("FMatchMethodID {0} {1}", writeOff, "40");
                    }
                }
            }

            // Runs last, so both branches see the final `_matchpara`.
            LoadSchemeAndShowFilter();
        }

        protected void LoadSchemeAndShowFilter()
        {
            // A related query already carries its records in `_matchpara`, so it loads straight
            // away. Any other opening shows the filter first and loads only after the user
            // confirms.
            if (this.IsRelateQuery)
            {
                LoadData();
            }
            else
            {
                ShowFilter();
            }
        }

        /// <summary>
        /// 界面初始化activate事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Base initialization runs first so the entry grid exists before its double-click
            // event is switched on.
            base.OnInitialize(e);

            //取明细分录双击事件开启
            this.View.GetControl<EntryGrid>(EntryKey).SetFireDoubleClickEvent(true);

            // `_matchpara` is null when the form is opened without a `para` parameter of this
            // type. `SetFormTitleName` must run after this read because it derives `IsRelateQuery`
            // from it.
            _matchpara = this.View.OpenParameter.GetCustomParameter("para") as MatchCalParameters;
            SetFormTitleName();

            // For a related query with no caller records, or with a non-blank first key, the
            // unverify button is renamed to the generic reverse-operation text and the reverse
            // type becomes 3. A blank first key keeps the default button and type 0.
            if (this.IsRelateQuery)
            {
                //根据核销记录表的功能ID，改变反核销的名称
                if (_matchpara.CallBillInfo.Count <= 0 || !string.IsNullOrWhiteSpace(_matchpara.CallBillInfo.First().Key))
                {
                    View.GetMainBarItem("tbUnVerify").Text = ResManager.LoadKDString("反操作", "003192000017785", SubSystemType.FIN, new object[] { });
                    _reversedOperationType = 3;
                }
            }
        }

        /// <summary>
        /// 读取字段属性
        /// </summary>
        private void ReadcMatchFields()
        {
            // Loads the configs once per form instance; later calls reuse the dictionary.
            if (null == _matchFields)
            {
                // Only configs for the current match type are read, limited to `FDOCUMENTSTATUS`
                // 'C' and `FFORBIDSTATUS` 'A'.
                MatchFieldConfig[] configs =
                    MatchServiceHelper.GetMatchFieldConfigs(this.Context, string.Format("FMatchType = '{0}' AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ", this.MatchType));
                // Lookups ignore case, so a config named with different casing still matches a
                // field key. A `FieldName` that appears twice makes `Add` throw.
                _matchFields = new Dictionary<string, MatchFieldConfig>(StringComparer.OrdinalIgnoreCase);
                foreach (var item in configs)
                {
                    _matchFields.Add(item.FieldName, item);
                }
            }
        }

        /// <summary>
        /// 设置核销记录的标题名字
        /// </summary>
        private void SetFormTitleName()
        {
            // Resets first, so the flag ends true only when a parameter object was actually passed
            // in.
            this.IsRelateQuery = false;

            if (null == _matchpara)
            {
                return;
            }

            this.IsRelateQuery = true;

            string formId = this.View.OpenParameter.FormId;
            // Starts as a single space, which the whitespace check below treats as empty. A form
            // id outside the four listed cases therefore leaves the existing title unchanged.
            string titleName = " ";
            switch (formId)
            {
                case "AP_MatchPayRecord":
                    titleName = ResManager.LoadKDString("应付付款核销记录", "003192000019015", SubSystemType.FIN, new object[] { });
                    break;
                case "AP_MatchOpenRecord":
                    titleName = ResManager.LoadKDString("应付开票核销记录", "003192000019016", SubSystemType.FIN, new object[] { });
                    break;
                case "AR_MatchRecRecord":
                    titleName = ResManager.LoadKDString("应收收款核销记录", "003192000019017", SubSystemType.FIN, new object[] { });
                    break;
                case "AR_MatchOpenRecord":
                    titleName = ResManager.LoadKDString("应收开票核销记录", "003192000019018", SubSystemType.FIN, new object[] { });
                    break;

                default:
                    break;
            }

            // With a blank first caller key, the title is chosen again from the same four form
            // ids, giving the same result as the switch above.
            if (_matchpara.CallBillInfo.Count > 0)
            {
                if (string.IsNullOrWhiteSpace(_matchpara.CallBillInfo.First().Key))
                {
                    switch (formId)
                    {
                        case "AP_MatchPayRecord":
                            titleName = ResManager.LoadKDString("应付付款核销记录", "003192000019015", SubSystemType.FIN, new object[] { });
                            break;
                        case "AP_MatchOpenRecord":
                            titleName = ResManager.LoadKDString("应付开票核销记录", "003192000019016", SubSystemType.FIN, new object[] { });
                            break;
                        case "AR_MatchRecRecord":
                            titleName = ResManager.LoadKDString("应收收款核销记录", "003192000019017", SubSystemType.FIN, new object[] { });
                            break;
                        case "AR_MatchOpenRecord":
                            titleName = ResManager.LoadKDString("应收开票核销记录", "003192000019018", SubSystemType.FIN, new object[] { });
                            break;

                        default:
                            break;
                    }
                }
            }


            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(titleName))
                return;

            // The title is stored with the current user's locale id only.
            this.View.SetFormTitle(new LocaleValue(titleName, this.Context.UserLocale.LCID));
        }

        /// <summary>
        /// 取数前修改表头信息
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            // The export reads field metadata from the business info and captions from the entry's
            // layout controls, so both must already hold the flattened columns.
            var entity = this.View.BusinessInfo.GetEntity(EntryKey);
            var entries = this.View.LayoutInfo.GetEntityAppearance(EntryKey).Layoutinfo.Controls;
            //列表导出
            _fields = entity.Fields;
            //排除不导出的字段
            var notExportFields = new List<string>() { KEY_SELECTKEY };
            //业务对象模型
            var entryData = (DynamicObjectCollection)this.Model.DataObject[EntryKey];
            // Every row of the entry is exported, selected or not.
            e.DataSource[EntryKey] = entryData.ToList();
            //构建导出的表头
            List<ExcelField> columns = new List<ExcelField>();

            // The select checkbox column is left out; field keys are compared without case.
            foreach (var field in _fields.Where(p => !notExportFields.Exists(x => x.EqualsIgnoreCase(p.Key))))
            {
                // Builds the header caption. `CreateField` sets a built column's name to its key,
                // so a text column keyed `FX_FName` has the caption `FX_FName`, which matches the
                // entry added to `_baseFieldName` and takes the branch below.
                string caption = System.Convert.ToString(field.Name[this.Context.UserLocale.LCID]);
                // For base-data-derived columns, the header uses the caption `OnSetLayoutInfo`
                // copied from the original appearance, and no column type is given. A field with
                // no layout control under its key would leave `info` null.
                if (_baseFieldName.Contains(caption))
                {
                    //基础资料、核算维度、往来单位类别等
                    var info = entries.Where(x => x.Key.EqualsIgnoreCase(field.Key))
                    .FirstOrDefault();
                    columns.Add(new ExcelField()
                    {
                        Caption = (string)info.Caption,
                        FieldName = field.PropertyName
                    });
                }
                else
                {
                    // Ordinary columns keep their own name and pass their property type so the
                    // export can format the values.
                    columns.Add(new ExcelField()
                    {
                        Caption = (string)field.Name,
                        FieldName = field.PropertyName,
                        ColumnType = field.DynamicProperty.PropertyType
                    });
                }
            }

            // Headers are keyed by entry, matching the data source above.
            e.Headers[EntryKey] = columns;
            // The file name is the form title followed by the server time as `yyyyMMddHHmmssff`,
            // so each export in the same second gets a different hundredths suffix.
            e.CustomFileName = string.Format("{0}{1}", this.View.GetFormTitle(), TimeServiceHelper.GetSystemDateTime(this.Context).ToString("yyyyMMddHHmmssff"));
        }

        /// <summary>
        /// 注册菜单事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Keys not in `dctAction` run no local handler. The base handler runs after the local
            // one for every key.
            System.Action action = null;
            if (dctAction.TryGetValue(e.BarItemKey.ToUpperInvariant(), out action))
            {
                action();
            }
            base.BarItemClick(e);
        }

        /// <summary>
        /// 单据字段控件修改事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            // The base handler runs first. The rest reacts only to the select column.
            base.DataChanged(e);
            // The page state gives the page number and rows per page, used to detect a tick on the
            // last row of the current page.
            var state = this.View.GetEntryState(EntryKey);
            if (e.Field.Key.Equals(KEY_SELECTKEY, StringComparison.OrdinalIgnoreCase))
            {
                // The tick propagates if it is on the current row or on the last row of the page.
                // For example, page index 0 with 50 rows per page makes row 49 qualify even when
                // it is not current.
                if (this.View.Model.GetEntryCurrentRowIndex(EntryKey) == e.Row ||
                    e.Row == (state.CurrentPageIndex + 1) * state.PageRows - 1) //选中的是最后一行
                {
                    // Reads the new tick state and the row's match sequence; every row with this
                    // sequence is made to agree.
                    bool isSelect = Convert.ToBoolean(this.View.Model.GetValue(KEY_SELECTKEY, e.Row));
                    long currentSeq = Convert.ToInt64(this.View.Model.GetValue(MatchSeq, e.Row));
                    var entity = this.View.Model.BusinessInfo.GetEntity(EntryKey);
                    DynamicObjectCollection _dys = this.View.Model.GetEntityDataObject(entity);
                    var field = this.View.Model.BusinessInfo.GetField(KEY_SELECTKEY);
                    var _field = this.View.Model.BusinessInfo.GetField(MatchSeq);
                    if (_dys.Count > 0)
                    {
                        List<int> updatenumber = new List<int>();
                        int index = 0;
                        foreach (var dy in _dys)
                        {
                            // Rows already in the target state are skipped. Values are written
                            // straight to the data object rather than through `Model.SetValue`,
                            // and only changed rows are remembered.
                            if (_field.DynamicProperty.GetValue<long>(dy) == currentSeq && field.DynamicProperty.GetValue<bool>(dy) != isSelect)
                            {
                                field.DynamicProperty.SetValue(dy, isSelect);
                                updatenumber.Add(index);
                            }
                            index++;
                        }

                        if (updatenumber.Count > 0)
                        {
                            foreach (var item in updatenumber)
                            {
                                // Each changed row is redrawn on its own, because the direct
                                // writes above do not refresh the grid.
                                this.View.UpdateView(EntryKey, item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置BusinessInfo
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // Match field configs must be loaded before the loop below, which reads `_matchFields`
            // to choose each base-data column's display property.
            ReadcMatchFields();
            //得到传入功能的主对象
            var info = MetaDataServiceHelper.GetFormMetaData(this.View.Context, MatchRecordId);
            //初始化业务对象
            _businessInfo = this.View.OpenParameter.FormMetaData.BusinessInfo.CreateCopy() as BusinessInfo;
            // Supplies the entities that are flattened. `_funcLayoutinfo` comes from the same
            // metadata and is walked later by `OnSetLayoutInfo`.
            _funcInfo = info.BusinessInfo.CreateCopy() as BusinessInfo;
            _funcLayoutinfo = info.GetLayoutInfo().CreateCopy() as LayoutInfo;
            // The target entry of this form; moved fields are re-pointed to it.
            Entity entity = _businessInfo.GetEntity(EntryKey);
            //需要查询的字段
            _fieldNames = string.Format("FId,FCURRENCYID.FAMOUNTDIGITS as {0}", "FAmountDigits");
            // Only for match types "2" and "4" is the base unit precision selected, under the
            // alias `FBASICUNITIDDigits`.
            if (MatchType.Equals("2") || MatchType.Equals("4"))//核销类型为开票核销。
            {
                _fieldNames = string.Format("{0},FBASICUNITID.FPrecision as {1}", _fieldNames, "FBASICUNITIDDigits");
            }
            // Adds the synthetic id, select and match-type columns; `_fieldNames` already selects
            // `FId`.
            _businessInfo.Add(this.CreateIntField("FId"));
            //添加选择字段
            _businessInfo.Add(this.CreateBoolField(KEY_SELECTKEY));
            //核销类型
            _businessInfo.Add(this.CreateTextField(KEY_MATCHTYPE));
            //添加字段
            string field = string.Empty;
            Field newField = null;
            // The loop visits the record form's entities in order and appends to `_fieldNames`, so
            // the select list and the columns stay in step.
            foreach (Entity item in _funcInfo.Entrys)
            {
                // Entities of element type 60502 are skipped; `OnSetLayoutInfo` skips appearances
                // of that type too, so both sides hold the same set of fields.
                if (item.ElementType == 60502)
                {
                    continue;
                }

                // Lot and related-flex-group fields fall into the empty branch and get neither a
                // column nor a select item.
                foreach (Field fld in item.Fields)
                {
                    {
                        //暂时不考虑特性字段
                        if (fld is LotField || fld is RelatedFlexGroupField)
                        {
                        }
                        else
                        {
                            if (fld is BaseDataField || fld is BillTypeField)
                            {
                                //下拉字段
                                if (showBaseField.Contains(fld.Key))
                                {
                                    // A listed base-data field is moved into this form's entry and
                                    // selected by its bare key. Its name goes into
                                    // `_baseFieldName` so the export uses the layout caption.
                                    fld.EntityKey = this.EntryKey;
                                    fld.Entity = entity;
                                    _businessInfo.Add(fld);
                                    _baseFieldName.Add((string)fld.Name);
                                    _fieldNames += ", " + fld.Key;
                                }
                                else
                                {
                                    // Chooses the property shown for the base data: the config's
                                    // `ShowName`, else `FDATAVALUE` for assistant fields, else
                                    // `FName`; a blank `ShowName` also falls back to `FName`.
                                    field = _matchFields.ContainsKey(fld.Key) ? _matchFields[fld.Key].ShowName : fld is AssistantField ? "FDATAVALUE" : "FName";
                                    if (string.IsNullOrWhiteSpace(field))
                                    {
                                        field = "FName";//SDK 不支持列表column设置为null，IDE没有构建无法操作。
                                    }

                                    //基础资料是文本，显示控件。
                                    string s = fld.Key + "_" + field;
                                    // Two select items and two text columns come out of one field.
                                    // With key `FX` and no config, this appends `,FX.FName as
                                    // FX_FName,FX`, giving text columns `FX_FName` for the name
                                    // and `FX` for the raw id.
                                    _fieldNames += "," + fld.Key + "." + field + " as " + s;
                                    newField = this.CreateTextField(s);//创建的是基础资料名称
                                    _businessInfo.Add(newField);
                                    _baseFieldName.Add(s);

                                    //Id
                                    _fieldNames += "," + fld.Key;
                                    newField = this.CreateTextField(fld.Key);
                                    _businessInfo.Add(newField);
                                }
                            }
                            else if (fld is BasePropertyField)
                            {
                                //基本属性项
                                field = _matchFields.ContainsKey(fld.Key) ? _matchFields[fld.Key].ShowName : "FName";
                                // A base-property field is read through its controlling field
                                // (`ControlFieldKey.property as Key`) and becomes one text column
                                // under its own key, marked in `_baseFieldName`.
                                if (string.IsNullOrWhiteSpace(field))
                                {
                                    field = "FName";//SDK 不支持列表column设置为null，IDE没有构建无法操作。
                                }

                                _fieldNames += "," + fld.ControlFieldKey + "." + field + " as " + fld.Key;
                                newField = this.CreateTextField(fld.Key);
                                _businessInfo.Add(newField);
                                _baseFieldName.Add(fld.Key);//锁行设置为不可修改
                            }
                            else if (fld is ItemClassTypeField)
                            {
                                //基本属性项
                                _fieldNames += "," + fld.Key;
                                // An item-class-type field is selected raw and shown as a text
                                // column under its own key.
                                newField = this.CreateTextField(fld.Key);
                                _businessInfo.Add(newField);

                            }
                            else
                            {
                                // Any other field is selected raw and moved into this form's entry
                                // with its original type.
                                _fieldNames += "," + fld.Key;

                                fld.EntityKey = this.EntryKey;
                                fld.Entity = entity;
                                _businessInfo.Add(fld);
                            }
                        }
                    }
                }
            }

            // The same object serves as both form and bill business info, so later `BusinessInfo`
            // and `BillBusinessInfo` lookups see the same columns.
            e.BusinessInfo = _businessInfo;
            e.BillBusinessInfo = _businessInfo;
        }

        /// <summary>
        /// 设置控件的inflayout
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // Starts from this form's own layout and adds one appearance per column created in
            // `OnSetBusinessInfo`, in the same classification order.
            LayoutInfo layoutinfo = this.View.OpenParameter.FormMetaData.GetLayoutInfo().CreateCopy() as LayoutInfo;
            //添加ID列
            layoutinfo.Add(this.CreateIntFieldApp("FId"));
            //添加选择列
            layoutinfo.Add(this.CreateBooleanFieldApp(KEY_SELECTKEY));
            //添加字段
            string field = string.Empty;
            // Reused for each text appearance built in the loop.
            FieldAppearance fldApp;
            // Walks every appearance of the record form's layout, across entities, which is why
            // the element-type and lot checks below repeat those of the business-info loop.
            foreach (FieldAppearance apperance in _funcLayoutinfo.GetFieldAppearances())
            {
                if (apperance.Field.Entity.ElementType == 60502)
                {
                    continue;
                }

                //暂时不考虑特性字段
                if (apperance is LotFieldAppearance || apperance is RelatedFlexGroupFieldAppearance)
                {
                    // Same skip as the empty branch in `OnSetBusinessInfo`; without it the layout
                    // would point at fields that were never added.
                    continue;
                }

                if (apperance is BaseDataFieldAppearance || apperance is BillTypeFieldAppearance)
                {
                    // A listed base-data appearance is rebound to the field instance now living in
                    // `_businessInfo`, locked with `Locked` set to -1, 100 wide, and placed in
                    // this entry.
                    if (showBaseField.Contains(apperance.Key))
                    {
                        //下拉字段
                        apperance.Field = _businessInfo.GetField(apperance.Key);//每次赋值都覆盖一次。
                        apperance.EntityKey = this.EntryKey;
                        apperance.Width = new LocaleValue("100", this.View.Context.UserLocale.LCID);
                        apperance.Locked = -1;

                        layoutinfo.Add(apperance);
                    }
                    else
                    {
                        // The display property must be chosen exactly as in `OnSetBusinessInfo`.
                        // Otherwise the key `K_property` would not match any added field, and
                        // `CreateFieldApp` would find no field.
                        field = _matchFields.ContainsKey(apperance.Key) ? _matchFields[apperance.Key].ShowName : apperance is AssistantFieldAppearance ? "FDATAVALUE" : "FName";
                        if (string.IsNullOrWhiteSpace(field))
                        {
                            field = "FName";//SDK 不支持列表column设置为null，IDE没有构建无法操作。
                        }

                        //基础资料是文本，显示控件。
                        string s = apperance.Key + "_" + field;

                        //基础资料转换成文本
                        fldApp = CreateTextApp(s);
                        // The text column keeps the original caption and visibility but is locked.
                        fldApp.Caption = apperance.Caption;
                        fldApp.Visible = apperance.Visible;
                        fldApp.Locked = -1;
                        layoutinfo.Add(fldApp);
                    }
                }
                else if (apperance is BasePropertyFieldAppearance)
                {
                    //基本属性项
                    fldApp = CreateTextApp(apperance.Key);
                    // Base-property columns become locked text columns keyed by the field key,
                    // matching the text field added earlier.
                    fldApp.Caption = apperance.Caption;
                    fldApp.Visible = apperance.Visible;
                    fldApp.Locked = -1;
                    layoutinfo.Add(fldApp);
                }
                else if (apperance is ItemClassTypeAppearance)
                {
                    //构建文本
                    fldApp = CreateTextApp(apperance.Key);
                    // Item-class-type columns get the same locked text treatment.
                    fldApp.Caption = apperance.Caption;
                    fldApp.Visible = apperance.Visible;
                    fldApp.Locked = -1;
                    layoutinfo.Add(fldApp);
                }
                else
                {
                    // Other appearances are rebound to the moved field, placed in this entry,
                    // locked and set 100 wide.
                    apperance.Field = _businessInfo.GetField(apperance.Key);
                    apperance.EntityKey = this.EntryKey;
                    apperance.Width = new LocaleValue("100", this.View.Context.UserLocale.LCID);
                    apperance.Locked = -1;
                    layoutinfo.Add(apperance);
                }
            }

            // As with the business info, the one layout is used as both form and bill layout.
            e.LayoutInfo = layoutinfo;
            e.BillLayoutInfo = layoutinfo;
            // The grid's columns are rebuilt from the final entry appearance so the dynamic
            // columns show up.
            this.View.GetControl<EntryGrid>(EntryKey).CreateDyanmicList(layoutinfo.GetEntityAppearance(EntryKey));
        }

        /// <summary>
        /// 记录行双击，跳转至单据 ID
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // Opens the source bill of the current row; `ShowBill` does nothing unless that row's
            // select box is ticked.
            ShowBill();
        }

        /// <summary>
        /// 构建公用权限列
        /// </summary>
        /// <param name="layoutinfos"></param>
        protected override void CreateprivateColumn(LayoutInfo layoutinfos)
        {
            //添加ID列
            layoutinfos.Add(this.CreateIntFieldApp("FId"));
            //添加选择列
            layoutinfos.Add(this.CreateBooleanFieldApp(KEY_SELECTKEY));
        }

        /// <summary>
        /// The filter dialog reuses this page's id with a `_Filter` suffix and caches under this
        /// page id.
        /// </summary>
        private void ShowFilter()
        {
            ListFilterShowParameter fp = new ListFilterShowParameter();
            fp.BillFormId = MatchRecordId;
            fp.FormId = MatchRecordFilterFormId;
            fp.ParentPageId = this.View.PageId;
            fp.PageId = this.View.PageId + "_Filter";
            fp.OpenStyle.CacheId = this.View.PageId;

            // The callback acts only when the dialog returns a `FilterParameter`; any other return
            // data leaves the list untouched.
            this.View.ShowForm(fp, (result) =>
            {
                // Record ids passed in by a caller are cleared, so the reload is driven only by
                // the chosen filter.
                object rData = result.ReturnData;
                if (rData is FilterParameter)
                {
                    //清除取明细的数据
                    //重新加载
                    (_matchpara as MatchParameters).CallBillInfo.Clear();

                    // The user's column choice rebuilds the entry columns through the inherited
                    // `CreateColumn` before data is loaded.
                    FilterParameter filterPara = rData as FilterParameter;
                    List<ColumnField> lstField = filterPara.ColumnInfo;
                    //重新创建列
                    this.CreateColumn(EntryKey, lstField);
                    // Kept for refresh; `LoadData` passes it to the service on every later load.
                    _filterPara = filterPara;
                    //核销入口
                    if (_matchpara.MatchType == "1"
                        || _matchpara.MatchType == "2"
                        || _matchpara.MatchType == "3"
                        || _matchpara.MatchType == "4")
                    {
                        // Match types "1" to "4" get the org and verifier data-rule conditions
                        // appended to this fresh filter string. Other types load with the filter
                        // as returned.
                        GetFilterPara();
                    }

                    // Always reloads after a confirmed filter.
                    LoadData();
                }
            });
        }
        /// <summary>
        /// Checks every distinct match method of the selected rows and adds one error per method
        /// that fails. It returns false if any method failed; `result` collects the messages either
        /// way.
        /// </summary>
        protected bool CheckPerssionUnVerifyRecord(List<string> MatchMethodLst, ref IOperationResult result)
        {
            string formId;
            string permission;
            bool ret = true;
            bool retAll = true;
            foreach (string MatchMethod in MatchMethodLst)
            {
                // Methods 10, 20, 30 and any unknown method give the reverse-match message; 40
                // gives the reverse write-off message; 50 gives the reverse clear message.
                switch (MatchMethod)
                {
                    case "10"://核销
                    case "20":// 核销
                    case "30":// 核销
                        // `GetPerssionFormID` picks the form and permission item that each method
                        // is checked against.
                        formId = GetPerssionFormID(this.View.OpenParameter.FormId, MatchMethod, out permission);
                        ret = CheckPerssionMethod(formId, permission);
                        if (!ret)
                        {
                            result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", ResManager.LoadKDString("您没有反核销的权限。", "003192000017786", SubSystemType.FIN, new object[] { }), "", ErrorLevel.Error));
                            result.IsSuccess = false;
                        }
                        // Once false, `retAll` stays false; later passes cannot reset it. For
                        // example, methods ["10", "40"] with only 40 denied return false with one
                        // message.
                        retAll = (retAll) ? ret : retAll;
                        break;
                    case "40":// 转销
                        formId = GetPerssionFormID(this.View.OpenParameter.FormId, MatchMethod, out permission);
                        ret = CheckPerssionMethod(formId, permission);
                        if (!ret)
                        {
                            result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", ResManager.LoadKDString("您没有反转销的权限。", "003192000017787", SubSystemType.FIN, new object[] { }), "", ErrorLevel.Error));
                            result.IsSuccess = false;
                        }
                        retAll = (retAll) ? ret : retAll;
                        break;
                    case "50":// 清理
                        formId = GetPerssionFormID(this.View.OpenParameter.FormId, MatchMethod, out permission);
                        ret = CheckPerssionMethod(formId, permission);
                        if (!ret)
                        {
                            result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", ResManager.LoadKDString("您没有反清理的权限。", "003192000017788", SubSystemType.FIN, new object[] { }), "", ErrorLevel.Error));
                            result.IsSuccess = false;
                        }
                        retAll = (retAll) ? ret : retAll;
                        break;
                    default:
                        formId = GetPerssionFormID(this.View.OpenParameter.FormId, MatchMethod, out permission);
                        ret = CheckPerssionMethod(formId, permission);
                        if (!ret)
                        {
                            result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", ResManager.LoadKDString("您没有反核销的权限。", "003192000017786", SubSystemType.FIN, new object[] { }), "", ErrorLevel.Error));
                            result.IsSuccess = false;
                        }
                        retAll = (retAll) ? ret : retAll;
                        break;
                }
            }

            return retAll;
        }
        /// <summary>
        /// Asks for a function permission on the given form, using this view's subsystem id and
        /// `PermissionControl` 1.
        /// </summary>
        private bool CheckPerssionMethod(string strFormId, string strPermissionItemId)
        {
            BusinessObject userObject = new BusinessObject();
            userObject.Id = strFormId;
            userObject.SubSystemId = this.View.OpenParameter.SubSystemId;
            userObject.PermissionControl = 1;
            PermissionAuthResult res = PermissionServiceHelper.FuncPermissionAuth(this.Context, userObject, strPermissionItemId);
            return res.Passed;
        }
        /// <summary>
        /// Chooses the form a reverse operation is authorized against, and the permission item
        /// through the out parameter. The caller's form id is upper-cased only for matching; the
        /// original casing is returned where it is passed through.
        /// </summary>
        private string GetPerssionFormID(string strFormId, string MatchMethod, out string strPermissionItemId)
        {
            string strOPerFormId = "";
            switch (strFormId.ToUpperInvariant())
            {
                //应收内部清理记录、应付内部清理记录
                case "AR_IVCLEARRECORD":
                // Both inner-clear record forms of a side are checked against that side's
                // inner-clear record form, whatever the method.
                case "AR_INNERCLEARRECORD":
                    {
                        strOPerFormId = "AR_InnerClearRecord";//应收内部清理
                        strPermissionItemId = "39580e6007a7478ab3142ef89ba3fd3a";//反内部清理
                        break;
                    }
                case "AP_IVCLEARRECORD":
                case "AP_INNERCLEARRECORD":
                    {
                        strOPerFormId = "AP_InnerClearRecord";//应付内部清理
                        strPermissionItemId = "39580e6007a7478ab3142ef89ba3fd3a";//反内部清理
                        break;
                    }
                //应收转销记录、应付转销记录
                case "AR_WRITEOFFRECORDDYNAMICFORM":
                // Write-off record forms are checked against themselves with the write-off
                // permission item.
                case "AP_WRITEOFFRECORDDYNAMICFORM":
                    {
                        strOPerFormId = strFormId;//应收、应付转销记录
                        strPermissionItemId = "548004c21749ea";//新增或删除
                        break;
                    }
                default:
                    {
                        // Other forms depend on the method. 10, 20, 30 and unknown methods keep
                        // the current form; 40 and 50 switch to the write-off or inner-clear form
                        // of the side.
                        switch (MatchMethod)
                        {
                            case "10"://核销
                            case "20":// 核销
                            case "30":// 核销
                                strOPerFormId = strFormId;//收款、付款、开票核销记录
                                strPermissionItemId = "70363e96f5a243f58ccd2b0a2564a75f";//核销
                                break;
                            case "40":// 转销
                                // Subsystem id "5" selects the receivable side. For example,
                                // method 40 with id "5" checks `AR_WriteOffRecordDynamicForm`, and
                                // any other id checks `AP_WriteOffRecordDynamicForm`.
                                if (this.View.OpenParameter.SubSystemId == "5")
                                {
                                    strOPerFormId = "AR_WriteOffRecordDynamicForm";//应收转销记录
                                }
                                else
                                {
                                    strOPerFormId = "AP_WriteOffRecordDynamicForm";//应付转销记录
                                }
                                strPermissionItemId = "548004c21749ea";//新增或删除
                                break;
                            case "50":// 清理
                                if (this.View.OpenParameter.SubSystemId == "5")
                                {
                                    strOPerFormId = "AR_InnerClearRecord";//应收内部清理
                                }
                                else
                                {
                                    strOPerFormId = "AP_InnerClearRecord";//应付内部清理
                                }
                                strPermissionItemId = "39580e6007a7478ab3142ef89ba3fd3a";//反内部清理

                                break;
                            default:
                                strOPerFormId = strFormId;
                                strPermissionItemId = "70363e96f5a243f58ccd2b0a2564a75f";
                                break;

                        }
                        break;
                    }
            }
            return strOPerFormId;
        }
        /// <summary>
        /// Returns the distinct match methods of the selected rows, in first-seen order.
        /// </summary>
        private List<string> GetMatchMethodLst(DynamicObjectCollection dys)
        {
            List<string> list = new List<string>();
            foreach (var dy in dys)
            {
                // With match type "5" nothing is collected, so no method permission is checked for
                // that type.
                if ((_matchpara.MatchType != "5") && Convert.ToBoolean(dy[KEY_SELECTKEY]) && !list.Contains(dy["FMATCHMETHODID"].ToString()))
                {
                    list.Add(dy["FMATCHMETHODID"].ToString());
                }
            }
            return list;
        }
        /// <summary>
        /// 反核销
        /// </summary>
        protected void UnVerify()
        {
            //检查功能权限
            LicenseVerifier.CheckViewOnlyOperation(Context, ResManager.LoadKDString("反操作", "003192000017785", SubSystemType.FIN, new object[] { }));
            // Collects permission, validation and `UnMatch` messages; it is shown once at the end
            // or at an early return.
            IOperationResult result = new OperationResult();

            var entity = this.View.Model.BusinessInfo.GetEntity(EntryKey);

            var _dys = this.View.Model.GetEntityDataObject(entity);
            // Record ids to reverse, grouped by the row's match type; each group becomes one
            // `UnMatch` call.
            Dictionary<string, List<long>> dic = new Dictionary<string, List<long>>();
            // Rows with methods 71 to 74 on an open record form, held for `UnFinMatchProcess`
            // instead of `UnMatch`.
            HashSet<long> canntUnVerifyRecords = new HashSet<long>();
            // Open record forms for the red-offset check. `Contains` on this comma-joined string
            // matches any form id that is a substring of it.
            string fmatchType = "AP_MatchOpenRecord,AR_MatchOpenRecord";
            // Distinct methods of the selected rows, used only for the permission check just
            // below.
            List<string> list = GetMatchMethodLst(_dys);
            // Sent to every `UnMatch` call as `IsBadDebtRecover`.
            bool isBadDebtRecover = this.View.BusinessInfo.GetForm().Id.Equals("AR_BADDEBTRECOVERRECRECORD");
            int currentMatchMethodId = 0;
            int generateWay;
            // Selected rows of match type "4" from certain receivable and invoice sources, grouped
            // by source form id; used for the voucher check and for cost clearing after the
            // reversal.
            Dictionary<string, List<DynamicObject>> dctOpenLogEntry = new Dictionary<string, List<DynamicObject>>();

            // Permission is checked before any row is examined; a single denied method stops the
            // whole operation.
            if (!CheckPerssionUnVerifyRecord(list, ref result))
            {
                ShowMessage(result);
                return;
            }

            //审核自动核销的记录
            List<long> lstFinMatch = new List<long>();
            //不允许反核销的记录
            List<long> lstSysMatch = new List<long>();
            // Bad-debt loss records whose bill is already joined to a receipt, keyed by record id
            // with the source bill number for the message.
            Dictionary<long, string> dctConsumption = new Dictionary<long, string>();
            //按类型记录前台提示信息
            Dictionary<int, List<string>> dctErrorMsg = new Dictionary<int, List<string>>();
            // Message buckets by source bill number: 1 the write-off bill has other matches, 2 the
            // period is closed, 3 a red invoice was pushed, 4 a red financial bill was pushed.
            dctErrorMsg.Add(1, new List<string>());
            dctErrorMsg.Add(2, new List<string>());
            dctErrorMsg.Add(3, new List<string>());
            dctErrorMsg.Add(4, new List<string>());
            // Distinct settlement orgs of the selected rows, used for the voucher parameter and
            // the close dates.
            List<long> settleOrgIds = _dys.Where(dy => Convert.ToBoolean(dy[KEY_SELECTKEY])).Select(dy => Convert.ToInt64(dy["FSETTLEORGID"])).Distinct().ToList();
            Dictionary<long, bool> dctUnMatchChkVch = new Dictionary<long, bool>();
            //获取反核销校验凭证参数值
            if (this.View.Model.BusinessInfo.GetForm().Id == "AR_MatchOpenRecord")
            {
                // Only `AR_MatchOpenRecord` reads the per-org flag `FUnMatchCheckVched`. For other
                // forms the dictionary stays empty and `CheckBillVch` checks nothing.
                dctUnMatchChkVch = GetOrgParameter(this.Context, settleOrgIds, "AR_SystemParameter", "FUnMatchCheckVched");
            }
            // Marks a row as already handled by the red-offset branch so it is not queued for
            // `UnMatch`.
            bool isExecuted = false;
            string strFormId;
            // Record ids blocked by pushed red invoices, grouped by match type, removed from `dic`
            // after the loop.
            Dictionary<string, List<long>> isSuccessMatchIds = new Dictionary<string, List<long>>();
            // Each selected row lands in exactly one outcome: reported, silently skipped, parked
            // for later handling, or queued in `dic`.
            foreach (DynamicObject dy in _dys)
            {
                if (Convert.ToBoolean(dy[KEY_SELECTKEY]))
                {
                    // Despite its name, `dynamicFormId` holds the row's settlement org id and is
                    // used to look up the close date.
                    long dynamicFormId = Convert.ToInt64(dy["FSETTLEORGID"]);
                    var dylineId = Convert.ToInt64(dy["FId"]);
                    var matchType = dy[KEY_MATCHTYPE].ToString();
                    // Rows matched automatically on approval (`FIsJoinMatch`) are never reversed
                    // here; each id is reported once at the end.
                    if (Convert.ToBoolean(dy["FIsJoinMatch"]))//自动关闭
                    {
                        if (!lstFinMatch.Any(p => p == dylineId))
                        {
                            lstFinMatch.Add(dylineId);
                        }
                        continue;
                    }
                    string srcBillNo = dy["FSRCBILLNO"].ToString();
                    string srcBillId = dy["FSRCBILLID"].ToString();
                    string srcRowId = dy["FSRCROWID"].ToString();
                    string sourceFormId = dy["FSourceFromId"].ToString();
                    string targetFormId = dy["FTARGETFROMID"].ToString();

                    // Collected before the method checks below, so a row can land here even if it
                    // is later skipped. The source form ids are compared with exact casing.
                    if (matchType == "4")//应收核销，且来源单据是财务应收、销售发票
                    {
                        if (sourceFormId == "AR_receivable" || sourceFormId == "IV_SALESIC" || sourceFormId == "IV_SALESOC")
                        {
                            if (dctOpenLogEntry.ContainsKey(sourceFormId))
                            {
                                dctOpenLogEntry[sourceFormId].Add(dy);
                            }
                            else
                            {
                                dctOpenLogEntry[sourceFormId] = new List<DynamicObject> { dy };
                            }
                        }
                    }
                    // Match type "5" skips every method rule below and goes straight to the
                    // red-offset check.
                    if (matchType != "5")
                    {
                        currentMatchMethodId = Convert.ToInt32(dy["FMATCHMETHODID"]);
                        generateWay = Convert.ToInt32(dy["FGenbillTypeID"]);
                        if (currentMatchMethodId == 40)
                        {
                            // A method-40 record not produced by write-off (`FGenbillTypeID` other
                            // than 3) is skipped with no message.
                            if (generateWay != 3)
                            {//如果不是由转销产生的转销记录，则反转销按钮不可用
                                continue;
                            }
                            else
                            {
                                // A write-off bill that appears in more than one match log goes to
                                // bucket 1 and is skipped.
                                var counts = CommonServiceHelper.GetMatchLogCounts(this.Context, srcBillId, sourceFormId);
                                if (counts > 1)
                                {
                                    dctErrorMsg[1].Add(srcBillNo);
                                    continue;
                                }
                                else if (sourceFormId == "AR_RECEIVEBILL" || sourceFormId == "AP_PAYBILL")
                                {
                                    var pushDate = Convert.ToDateTime(dy["FSRCDATE"]);
                                    // Close dates are read for all selected orgs and looked up by
                                    // this row's org. A close date later than the bill date
                                    // `FSRCDATE` puts the bill in bucket 2.
                                    var closeDates = GetCloseDate(settleOrgIds, matchType);
                                    if (closeDates.ContainsKey(dynamicFormId))
                                    {
                                        if (closeDates[dynamicFormId].CompareTo(pushDate) > 0)
                                        {
                                            dctErrorMsg[2].Add(srcBillNo);
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                        // For methods 20, 25, 30, 35 and 60, only invoice-to-receivable (type "4")
                        // or invoice-to-payable (type "2") rows are checked for pushed red
                        // documents.
                        if (currentMatchMethodId == 20 || currentMatchMethodId == 25 || currentMatchMethodId == 30 || currentMatchMethodId == 35 || currentMatchMethodId == 60)
                        {
                            if ((matchType == "4" && sourceFormId.ToUpperInvariant() != "AR_RECEIVABLE" && targetFormId.ToUpperInvariant() == "AR_RECEIVABLE")  //应收发票核销
                                  || (matchType == "2" && sourceFormId.ToUpperInvariant() != "AP_PAYABLE" && targetFormId.ToUpperInvariant() == "AP_PAYABLE"))//应付发票核销
                            {
                                var strwhere = $"fid = {srcBillId} and fentryid = {srcRowId}";
                                var propertiesFields = "FPUSHREDQTY";
                                // Invoice sources are checked by pushed red quantity; any other
                                // source is checked by pushed red amount.
                                if (sourceFormId.ToUpperInvariant() == "IV_SALESOC" || sourceFormId.ToUpperInvariant() == "IV_SALESIC" || sourceFormId.ToUpperInvariant() == "IV_PURCHASEOC" || sourceFormId.ToUpperInvariant() == "IV_PURCHASEIC")
                                {
                                    propertiesFields = "FPUSHREDQTY";
                                }
                                else
                                {
                                    propertiesFields = "FPUSHREDAMOUNTFOR";
                                }
                                var qb = new QueryBuilderParemeter { FormId = sourceFormId, SelectItems = SelectorItemInfo.CreateItems(propertiesFields), FilterClauseWihtKey = strwhere };
                                var obj = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qb).FirstOrDefault();
                                // A non-zero pushed value sends the record to `isSuccessMatchIds`
                                // and bucket 3 and skips it.
                                if (Convert.ToDecimal(obj[propertiesFields]) != 0)//由对应的红蓝发票核销产生的
                                {
                                    if (!isSuccessMatchIds.Keys.Any(p => p.Equals(matchType)))
                                    {
                                        isSuccessMatchIds.Add(matchType, new List<long>());
                                    }
                                    if (!isSuccessMatchIds[matchType].Any(p => p == dylineId))
                                    {
                                        isSuccessMatchIds[matchType].Add(dylineId);
                                    }
                                    dctErrorMsg[3].Add(srcBillNo);
                                    continue;
                                }
                            }
                        }
                        //坏账损失单已关联坏账收回单的，记录下来不反核销
                        if (currentMatchMethodId == 81 && sourceFormId.ToUpperInvariant() == "AR_BADDEBTLOSS")
                        {
                            // Bad-debt loss records (method 81) are looked up for a joined receipt
                            // bill number; a non-empty one is recorded once per record. The row is
                            // not skipped here.
                            strFormId = sourceFormId;
                            string propertiesFields = "FJOINRECEIVEBILLNO";//设置查询字段
                            string strwhere = $"fid = {srcBillId} ";
                            var qb = new QueryBuilderParemeter
                            {
                                FormId = strFormId,
                                SelectItems = SelectorItemInfo.CreateItems(propertiesFields),
                                FilterClauseWihtKey = strwhere//过滤条件
                            };
                            var obj = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qb).FirstOrDefault();
                            if ((null != obj) && null != obj["FJOINRECEIVEBILLNO"] && obj["FJOINRECEIVEBILLNO"].ToString().Length > 0 && !dctConsumption.ContainsKey(dylineId))
                            {
                                dctConsumption.Add(Convert.ToInt64(dylineId), srcBillNo);
                            }
                        }
                    }

                    // Reset for every row, so a previous row's red-offset outcome does not carry
                    // over.
                    isExecuted = false;
                    if (dy.DynamicObjectType.Properties.Contains("FMATCHMETHODID"))
                    {
                        currentMatchMethodId = Convert.ToInt32(dy["FMATCHMETHODID"]);
                        // Methods 71 to 74 never reach `UnMatch`. On open record forms they are
                        // either blocked by a pushed red quantity (bucket 4) or parked in
                        // `canntUnVerifyRecords`; on other forms they are reported through
                        // `lstSysMatch`.
                        if (currentMatchMethodId >= 71 && currentMatchMethodId <= 74)//发票红字抵扣
                        {
                            if (fmatchType.Contains(this.View.BillBusinessInfo.GetForm().Id))
                            {
                                var strwhere = $"fid = {srcBillId} and fentryid = {srcRowId}";
                                var propertiesFields = "FPUSHREDQTY";
                                var qb = new QueryBuilderParemeter { FormId = sourceFormId, SelectItems = SelectorItemInfo.CreateItems(propertiesFields), FilterClauseWihtKey = strwhere };
                                var obj = QueryServiceHelper.GetDynamicObjectCollection(this.Context, qb).FirstOrDefault();
                                if (Convert.ToDecimal(obj[propertiesFields]) != 0)//由对应的红字发票核销匹配产生的
                                {
                                    dctErrorMsg[4].Add(srcBillNo);
                                    continue;
                                }
                                canntUnVerifyRecords.Add(dylineId);
                            }
                            else if (!lstSysMatch.Contains(dylineId))
                            {
                                lstSysMatch.Add(dylineId);
                            }
                            isExecuted = true;
                        }

                    }
                    // Queued once per record id under its match type.
                    if (!isExecuted)
                    {
                        if (!dic.Keys.Any(p => p.Equals(matchType)))
                        {
                            dic.Add(matchType, new List<long>());
                        }
                        if (!dic[matchType].Any(p => p == dylineId))
                        {
                            dic[matchType].Add(dylineId);
                        }
                    }
                }
            }

            // Receivable rows are filtered down to the bills `GetFinAR` returns before the voucher
            // check and cost clearing see them.
            RetainFinAR(dctOpenLogEntry);
            // A voucher found on any checked bill stops the whole operation before any `UnMatch`
            // call.
            if (!CheckBillVch(result, dctOpenLogEntry, dctUnMatchChkVch))
            {
                ShowMessage(result);
                return;
            }

            //去除红字发票关联的核销
            foreach (var matchType in isSuccessMatchIds.Keys)
            {
                // Takes out records blocked by red invoices, in case any reached the queue.
                if (dic.ContainsKey(matchType))
                {
                    foreach (var longNumber in isSuccessMatchIds[matchType])
                    {
                        dic[matchType].Remove(longNumber);
                    }
                }
            }

            //消耗取数关联核销不反核销
            foreach (var longNumber in dctConsumption.Keys)
            {
                // Bad-debt records joined to a receipt are removed from the type "3" group only.
                if (dic["3"].Contains(longNumber))
                {
                    dic["3"].Remove(longNumber);
                }
            }

            // One UnMatch call is made per match type. Each call's result is merged into `result`.
            foreach (var item in dic)
            {
                // Every queued group gets identical flags; only the match type and the id list
                // differ.
                MatchParameters parameter = new MatchParameters();
                parameter.MatchType = item.Key;
                parameter.UserId = this.View.Context.UserId;
                parameter.IsUnMatch = true;
                parameter.InnerClear = this.IsInnerClearFun;
                parameter.WriteOff = this.IsWriteOff;
                parameter.ReversedOperationType = this._reversedOperationType;

                // The record ids are listed under `MatchRecordId`; a group whose list is empty
                // causes no service call.
                parameter.CallBillInfo.Add(this.MatchRecordId, new List<long>());
                parameter.IsBadDebtRecover = isBadDebtRecover;
                foreach (long li in item.Value)
                {
                    parameter.CallBillInfo[this.MatchRecordId].Add(li);
                }

                if (parameter.CallBillInfo[this.MatchRecordId].Count > 0)
                {
                    IOperationResult unMatchResult = MatchServiceHelper.UnMatch(this.View.Context, parameter);
                    result.MergeResult(unMatchResult);
                }
            }

            // Parked red-offset records are handled only when no row hit bucket 4, and only with
            // the extra permission item on the hook-match form. The base `UnFinMatchProcess`
            // returns an empty result.
            if (canntUnVerifyRecords.Count > 0 && dctErrorMsg[4].Count <= 0)
            {
                if (this.CheckPermission("580dcddeb8fbce"))
                {
                    result.MergeResult(this.UnFinMatchProcess(canntUnVerifyRecords));
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("您没有反核销的权限", "003192000032091", SubSystemType.FIN, new object[] { }));
                }
            }

            // Must follow the `UnMatch` calls: `ClearBillCost` reads the successful records from
            // `result.OperateResult`.
            this.ClearBillCost(result, dctOpenLogEntry);
            // Approval-matched records are reported as errors by record id; the bucket messages
            // below use source bill numbers.
            foreach (var id in lstFinMatch)
            {
                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", string.Format(ResManager.LoadKDString("核销记录[{0}]为审核自动核销，不允许直接反核销。请通过反审核单据进行反核销。", "003192000014983", SubSystemType.FIN, new object[] { }), id), "", ErrorLevel.Error));
                result.IsSuccess = false;
            }

            #region 提示信息
            // Each bucket adds one error per entry and marks the result as failed, even when other
            // rows were reversed.
            foreach (var item in dctErrorMsg[1])
            {
                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", string.Format(ResManager.LoadKDString("转销单{0}已参与其他核销，不允许直接反转销，请先反核销后再反转销", "003192000022290", SubSystemType.FIN, new object[] { }), item), "", ErrorLevel.Error));
                result.IsSuccess = false;
            }

            foreach (var item in lstSysMatch)
            {

                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", string.Format(ResManager.LoadKDString("核销记录[{0}]为暂估核销生成的收付款核销记录，不允许直接反核销，请先反核销对应的开票核销记录", "003192000024389", SubSystemType.FIN, new object[] { }), item), "", ErrorLevel.Error));
                result.IsSuccess = false;
            }

            foreach (var item in dctErrorMsg[2])
            {

                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", string.Format(ResManager.LoadKDString("单据：{0}所在期间已结账，不允许反转销", "003182000009442", SubSystemType.FIN, new object[] { }), item), "", ErrorLevel.Error));
                result.IsSuccess = false;
            }

            foreach (var item in dctErrorMsg[3])
            {
                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", string.Format(ResManager.LoadKDString("单据：{0}已下推红字发票，请先删除红字发票，才允许反核销", "003192000031994", SubSystemType.FIN, new object[] { }), item), "", ErrorLevel.Error));
                result.IsSuccess = false;
            }

            foreach (var item in dctErrorMsg[4])
            {
                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", string.Format(ResManager.LoadKDString("单据：{0}已下推红字财务，请先删除红字财务，才允许反核销", "003192000038548", SubSystemType.FIN, new object[] { }), item), "", ErrorLevel.Error));
                result.IsSuccess = false;
            }
            foreach (var item in dctConsumption.Values)
            {
                result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", string.Format(ResManager.LoadKDString("单据：{0}已关联坏账收回单，请先反核销坏账收回记录，才允许反核销", "003192030032203", SubSystemType.FIN, new object[] { }), item), "", ErrorLevel.Error));
                result.IsSuccess = false;
            }
            #endregion
            // The result is shown and the list reloaded whether or not anything was reversed.
            ShowMessage(result);
            LoadData();
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstOrgId"></param>
        /// <param name="category"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected virtual Dictionary<long, bool> GetOrgParameter(Context ctx, List<long> lstOrgId,
            string category,
            string key)
        {
            // Turns the per-org parameter values into flags, keyed by org id.
            Dictionary<long, bool> dctFinInfo = new Dictionary<long, bool>();

            Dictionary<long, object> dct =
                SystemParameterServiceHelper.GetParamter(ctx, lstOrgId, 0, category, key);
            foreach (var kv in dct)
            {
                // A null value counts as false; any other value goes through `Convert.ToBoolean`.
                if (kv.Value == null)
                {
                    dctFinInfo[kv.Key] = false;
                }
                else
                {
                    dctFinInfo[kv.Key] = Convert.ToBoolean(kv.Value);
                }
            }

            return dctFinInfo;
        }

        /// <summary>
        /// 保留应收中的系统产生的财务应收
        /// </summary>
        /// <param name="dctOpenLogEntry"></param>
        protected virtual void RetainFinAR(Dictionary<string, List<DynamicObject>> dctOpenLogEntry)
        {
            // Only the `AR_receivable` group is narrowed; other source forms pass through
            // unchanged.
            if (dctOpenLogEntry != null && dctOpenLogEntry.Count > 0)
            {
                if (dctOpenLogEntry.ContainsKey("AR_receivable"))
                {
                    // Distinct source bill ids of the group are sent to `GetFinAR`, and only rows
                    // whose bill comes back are kept. If none come back, the group stays as an
                    // empty list.
                    List<long> lstFinARIds =
                        this.GetFinAR(dctOpenLogEntry["AR_receivable"].Select(p => Convert.ToInt64(p["FSRCBILLID"]))
                            .Distinct().ToList());
                    dctOpenLogEntry["AR_receivable"] = dctOpenLogEntry["AR_receivable"].Where(
                            p => lstFinARIds.Contains(Convert.ToInt64(p["FSRCBILLID"])
                            ))
                        .ToList();
                }
            }
        }



        /// <summary>
        /// 校验单据是否已生成凭证，销售发票检查下级单据、销售出库
        /// </summary>
        /// <param name="dctOpenLogEntry"></param>
        protected virtual bool CheckBillVch(IOperationResult result, Dictionary<string, List<DynamicObject>> dctOpenLogEntry, Dictionary<long, bool> dctUnMatchChkVch)
        {
            // Returns false if any checked bill already has a voucher, adding one error per such
            // bill.
            bool retAll = true;
            //前台提示信息
            string errMsg = ResManager.LoadKDString("单据：{0}已生成凭证，需要删除凭证，才允许反核销", "003192030033020", SubSystemType.FIN, new object[] { });
            Dictionary<long, object> dctBillInfo;

            // One voucher query per source form.
            foreach (var pair in dctOpenLogEntry)
            {
                dctBillInfo = new Dictionary<long, object>();
                foreach (var item in pair.Value)
                {
                    long orgID = Convert.ToInt64(item["FSETTLEORGID"]);
                    bool chkVchdelete = false;
                    // A row is checked only if its org has the flag set to true; orgs missing from
                    // the dictionary are not checked.
                    if (dctUnMatchChkVch.ContainsKey(orgID))
                    {
                        chkVchdelete = dctUnMatchChkVch[orgID];
                    }
                    if (chkVchdelete)
                    {
                        var id = Convert.ToInt64(item["FSRCBILLID"]);
                        var billNo = item["FSRCBILLNO"];
                        dctBillInfo[id] = billNo;
                    }
                }
                // Bill ids are already unique as dictionary keys; the bill number is kept for the
                // message.
                if (dctBillInfo != null && dctBillInfo.Count > 0)
                {
                    Dictionary<long, bool> dctJudgeIsGenerate = CommonServiceHelper.JudgeIsGenerateVoucher(this.Context, pair.Key, dctBillInfo.Keys.Distinct().ToList());
                    foreach (var item in dctJudgeIsGenerate)
                    {
                        // A voucher id the service returns without a collected number prints an
                        // empty bill number.
                        if (item.Value)
                        {
                            result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", string.Format(errMsg, dctBillInfo.ContainsKey(item.Key) ? dctBillInfo[item.Key] : string.Empty), "", ErrorLevel.Error));
                            result.IsSuccess = false;
                            retAll = false;
                        }
                    }
                }
            }
            return retAll;
        }

        /// <summary>
        /// 处理单据最后操作时间
        /// </summary>
        /// <param name="result"></param>
        /// <param name="dctOpenLogEntry"></param>
        protected virtual void ClearBillCost(IOperationResult result,
            Dictionary<string, List<DynamicObject>> dctOpenLogEntry)
        {
            // `Number` of each successful operate result is read as a record id, so it must hold
            // one.
            List<long> lstSuccessRecordId =
                result.OperateResult.Where(p => p.SuccessStatus).Select(p => Convert.ToInt64(p.Number)).ToList();

            List<long> lstEntryIds;
            List<long> lstIds;

            //核销日志数据
            Dictionary<long, List<DynamicObject>> dctResult;
            //列表的key=单据类型
            foreach (var keyValuePair in dctOpenLogEntry)
            {
                // For each source form, ids of successful records are mapped to their source rows.
                // `lstEntryIds` collects bill ids (`FSRCBILLID`) and `lstIds` collects entry row
                // ids (`FSRCROWID`).
                lstEntryIds = new List<long>();
                lstIds = new List<long>();
                //核销日志数据
                dctResult =
                    keyValuePair.Value.GroupBy(x => Convert.ToInt64(x["FId"])).ToDictionary(x => x.Key, y => y.ToList());
                //更新单据最后日志时间
                foreach (var kv in dctResult)
                {
                    // Rows of records whose reversal failed are left out, so their bills keep
                    // their cost data.
                    if(lstSuccessRecordId.Contains(kv.Key))
                    {
                        lstEntryIds.AddRange(kv.Value.Select(p=>Convert.ToInt64(p["FSRCBILLID"])).ToList());
                        lstIds.AddRange(kv.Value.Select(p => Convert.ToInt64(p["FSRCROWID"])).ToList());
                    }    
                }

                // Cost amounts and cost rows are cleared per entry row first.
                if (lstIds.Count > 0)
                {
                    //清空单据操作日志
                    this.ClearBillCostData(keyValuePair.Key, lstIds.Distinct().ToList());
                }
                // For receivables, the linked sales invoice entries are cleared too; an empty list
                // returns at once.
                if(keyValuePair.Key == "AR_receivable")
                {
                    this.ClearFinARDown(lstIds.Distinct().ToList());
                }
 

                //清空单据最后日志时间
                if (lstEntryIds.Count > 0)
                {
                    // Runs after the cost rows are deleted, because `ClearBillCostDate` only
                    // resets bills with no cost rows left.
                    this.ClearBillCostDate(keyValuePair.Key, lstEntryIds.Distinct().ToList());
                }
            }
        }

        /// <summary>
        /// Finds the sales invoice entries linked to the given receivable entry ids and clears
        /// their cost data and cost dates as `IV_SALESIC`.
        /// </summary>
        protected virtual void ClearFinARDown(List<long> lstEntry)
        {
            if (lstEntry != null && lstEntry.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                List<SqlParam> pars = new List<SqlParam>();
                // The id list goes in as one array parameter, which the SQL expands into a table.
                pars.Add(new SqlParam("@FID", KDDbType.Int64Array, lstEntry.ToArray()));

                sb.AppendFormat("select t4.FID,t4.FENTRYID from T_AR_RECEIVABLE t1 ");
                sb.AppendFormat("inner join T_AR_RECEIVABLEENTRY t2 on t1.fid=t2.fid ");
                sb.AppendFormat("inner join {0} ta on t2.FENTRYID=ta.FID ", StringUtils.GetSqlWithCardinality(lstEntry.Count, "@FID", 1, true));
                // The link table ties each receivable entry to a sales invoice entry; only links
                // whose source table name starts with the receivable entry table are used.
                sb.AppendFormat("inner join T_IV_SALESICENTRY_LK t3 on t2.fid=t3.fsbillid and t2.fentryid=t3.fsid and t3.FSTABLENAME like 't_AR_receivableEntry%' ");
                sb.AppendFormat("inner join T_IV_SALESICENTRY t4 on t3.fentryid=t4.fentryid ");
                var tables = DBServiceHelper.ExecuteDynamicObject(this.Context, sb.ToString(), null, null, CommandType.Text, pars.ToArray());

                if(tables != null && tables.Count > 0 )
                {
                    // Entry ids feed the cost-row clearing, and invoice header ids feed the
                    // cost-date reset.
                    this.ClearBillCostData("IV_SALESIC", tables.Select(p=>Convert.ToInt64(p["FENTRYID"])).Distinct().ToList());
                    this.ClearBillCostDate("IV_SALESIC", tables.Select(p => Convert.ToInt64(p["FID"])).Distinct().ToList());
                }    
            }
        }

        /// <summary>
        /// Returns the given receivable ids whose header has `fsetaccounttype` '3' and
        /// `fbusinesstype` 'BZ'. A null or empty list returns an empty list.
        /// </summary>
        protected virtual List<long> GetFinAR(List<long> lstIds)
        {
            List<long> lstResult = new List<long>();
            if (lstIds != null && lstIds.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                List<SqlParam> pars = new List<SqlParam>();
                pars.Add(new SqlParam("@FID", KDDbType.Int64Array, lstIds.ToArray()));

                sb.AppendFormat("select fid from {0} ", "T_AR_RECEIVABLE");
                sb.AppendFormat("where fsetaccounttype='3' and fbusinesstype='BZ' and exists ( ");

                // The array parameter is split by `fn_StrSplit`, and the cardinality hint is set
                // to the list size.
                sb.AppendFormat("    select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where {1}.FID=tid.FID ", lstIds.Count, "T_AR_RECEIVABLE");
                sb.AppendFormat(" ) ");
                var tables = DBServiceHelper.ExecuteDynamicObject(this.Context, sb.ToString(), null, null, CommandType.Text, pars.ToArray());

                if (tables != null && tables.Count > 0)
                {
                    lstResult =  tables.Select(p => Convert.ToInt64(p["fid"])).Distinct().ToList();
                }
            }
                
                // Duplicate ids collapse, and the order follows the query.
                return lstResult;
        }

        /// <summary>
        /// 清空单据操作日志(删除冗余数据)
        /// </summary>
        /// <param name="formId">单据FormID</param>
        /// <param name="lstEntry">操作日志ID</param>
        protected virtual void ClearBillCostData(string formId, List<long> lstEntry)
        {
            // A null or empty list runs no SQL.
            if (lstEntry != null && lstEntry.Count > 0)
            {
                // `AR_receivable` uses the receivable tables; any other form id, including other
                // invoice forms, uses the sales invoice tables.
                string billEntryTable = "T_AR_RECEIVABLEENTRY";
                string billCostTable = "T_AR_SOCCOSTENTRY";
                if (formId != "AR_receivable")
                {
                    billEntryTable = "T_IV_SALESICENTRY";
                    billCostTable = "T_IV_SOCCOSTENTRY";
                }

                StringBuilder sb = new StringBuilder();
                List<SqlParam> pars = new List<SqlParam>();
                pars.Add(new SqlParam("@FID", KDDbType.Int64Array, lstEntry.ToArray()));

                // First sets the cost sum on the listed entries to zero.
                sb.AppendFormat("update {0} set FCOSTAMTSUM=0  ", billEntryTable);
                sb.AppendFormat("where exists ( ");

                sb.AppendFormat("    select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where {1}.FENTRYID=tid.FID ", lstEntry.Count, billEntryTable);
                sb.AppendFormat(" ) ");

                DBServiceHelper.Execute(this.Context, sb.ToString(), pars);

                // A fresh parameter list is built for the second statement, which deletes cost
                // rows whose `FDENTRYID` is in the list.
                sb = new StringBuilder();
                pars = new List<SqlParam>();
                pars.Add(new SqlParam("@FID", KDDbType.Int64Array, lstEntry.ToArray()));

                sb.AppendFormat("delete from {0} ", billCostTable);
                sb.AppendFormat("where exists ( ");
                sb.AppendFormat("    select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where {1}.FDENTRYID=tid.FID ", lstEntry.Count, billCostTable);
                sb.AppendFormat(" ) ");

                DBServiceHelper.Execute(this.Context, sb.ToString(), pars);
            }
        }

        /// <summary>
        /// 清空单据最后日志时间
        /// </summary>
        /// <param name="formId">单据FormID</param>
        /// <param name="lstIds">单据ID</param>
        protected virtual void ClearBillCostDate(string formId, List<long> lstIds)
        {
            // Takes bill header ids; a null or empty list runs no SQL.
            if (lstIds != null && lstIds.Count > 0)
            {
                // Same table choice as `ClearBillCostData`, using the header `_O` table for the
                // dates.
                string billTable = "T_AR_RECEIVABLE_O";
                string billCostTable = "T_AR_SOCCOSTENTRY";
                if (formId != "AR_receivable")
                {
                    billTable = "T_IV_SALESIC_O";
                    billCostTable = "T_IV_SOCCOSTENTRY";
                }

                StringBuilder sb = new StringBuilder();
                List<SqlParam> pars = new List<SqlParam>();
                pars.Add(new SqlParam("@FID", KDDbType.Int64Array, lstIds.ToArray()));

                // Nulls both cost dates, but only on the listed bills.
                sb.AppendFormat("update {0} set FGETCOSTLASTEDDATE=null,FCOSTCALDATE=null ", billTable);
                sb.AppendFormat("where exists ( ");
                sb.AppendFormat("    select 1 from (select /*+ cardinality(b {0})*/ FID from TABLE(fn_StrSplit(@FID, ',',1)) b) tid where {1}.FID=tid.FID ", lstIds.Count, billTable);
                sb.AppendFormat(" ) ");

                // Bills that still have a cost row keep their dates. For example, when only one of
                // two entries was cleared, the bill keeps its dates.
                sb.AppendFormat(" and not exists (select 1 from {0} t1 where t1.FID={1}.FID) ", billCostTable, billTable);

                DBServiceHelper.Execute(this.Context, sb.ToString(), pars);
            }
        }

        /// <summary>
        /// 特殊权限处理
        /// </summary>
        /// <param name="permissionItem"></param>
        /// <returns></returns>
        private bool CheckPermission(string permissionItem)
        {
            // `AP_MatchOpenRecord` checks the payable hook-match form; every other form checks the
            // receivable one.
            string strSourceFormCode = string.Empty;
            if (this.View.BillBusinessInfo.GetForm().Id.Equals("AP_MatchOpenRecord"))
                strSourceFormCode = "AP_HookMatch";
            else
                strSourceFormCode = "AR_HookMatch";
            BusinessObject userObject = new BusinessObject();
            userObject.Id = strSourceFormCode;
            // Unlike `CheckPerssionMethod`, no subsystem id or permission-control flag is set on
            // the object.
            var res = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, userObject, permissionItem);

            return res.Passed;
        }

        /// <summary>
        /// 反核销完成之后的处理
        /// </summary>
        /// <returns>返回结果</returns>
        protected virtual IOperationResult UnFinMatchProcess(HashSet<long> records)
        {
            // Does nothing in this class and returns an empty result; a subclass can do the
            // reversal for records with methods 71 to 74.
            return new OperationResult();
        }

        /// <summary>
        /// 权限处理
        /// </summary>
        /// <param name="DataRuleFormId"></param>
        /// <param name="idName"></param>
        /// <returns></returns>
        public List<int> GetDataRule(string DataRuleFormId, string idName)
        {
            // Same as the three-argument overload, dropping the flag.
            bool needSetFilter = false;
            return GetDataRule(DataRuleFormId, idName, ref needSetFilter);
        }

        /// <summary>
        /// The flag tells "no rule" (false, empty list) apart from "a rule that allows nothing"
        /// (true, empty list), which `GetFilterPara` turns into `1=2`.
        /// </summary>
        public List<int> GetDataRule(string DataRuleFormId, string idName, ref bool haveSetFilter)
        {
            // Reset at the start, so a caller reusing one variable gets this call's answer.
            haveSetFilter = false;
            string filterString = string.Empty;
            string msg = string.Empty;
            List<int> lst = new List<int>();
            //获得用户权限
            DataRuleFilterParamenter paramenter = new DataRuleFilterParamenter(DataRuleFormId);

            // The rule is evaluated in lookup mode, with this form as parent.
            paramenter.ParentFormId = this.View.Model.BusinessInfo.GetForm().Id;
            paramenter.IsLookUp = true;
            var ar = PermissionServiceHelper.LoadDataRuleFilter(this.Context, paramenter);
            // Without a rule filter string, the ids are not queried at all.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ar.FilterString))
            {
                haveSetFilter = true;
                filterString += ar.FilterString;

                var builder = new QueryBuilderParemeter { FormId = DataRuleFormId, SelectItems = SelectorItemInfo.CreateItems(idName), FilterClauseWihtKey = filterString };
                var collection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder);
                // Ids of the rule form that pass the rule, converted to int.
                lst = collection.Select(item => Convert.ToInt32(item[idName])).ToList();
            }
            return lst;
        }



        /// <summary>
        /// 取出符合数据权限的Id集合
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="dataRuleDic"></param>
        /// <returns></returns>
        private List<DynamicObject> takeId(List<DynamicObjectCollection> datas, Dictionary<string, List<int>> dataRuleDic)
        {
            // Flattens the collections, then keeps only rows whose value under each key is in that
            // key's id list, applying the keys one after another.
            List<DynamicObject> allObject = dynamicList(datas);
            foreach (var type in dataRuleDic.Keys)
            {
                allObject = dataRule(allObject, dataRuleDic[type], type);
            }
            return allObject;
        }

        /// <summary>
        /// Concatenates the collections in order without removing anything.
        /// </summary>
        private List<DynamicObject> dynamicList(List<DynamicObjectCollection> datas)
        {
            List<DynamicObject> allObject = new List<DynamicObject>();
            foreach (DynamicObjectCollection data in datas)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    allObject.Add(data[i]);
                }
            }
            return allObject;
        }

        /// <summary>
        /// The output follows the id list first, then the input order, and a row appears once per
        /// matching id, so a repeated id repeats the row. Rows matching no id are dropped.
        /// </summary>
        private List<DynamicObject> dataRule(List<DynamicObject> allObject, List<int> dataRuleList, String key)
        {
            List<DynamicObject> resultData = new List<DynamicObject>();
            for (int i = 0; i < dataRuleList.Count; i++)
            {
                foreach (DynamicObject dy in allObject)
                {
                    if (Convert.ToInt32(dy[key]) == dataRuleList[i])
                    {
                        resultData.Add(dy);
                    }
                }
            }
            return resultData;
        }
        #region 核销记录表数据加载
        /// <summary>
        /// 载入数据
        /// </summary>
        private void LoadData()
        {
            (_matchpara as MatchParameters).IsBadDebt = _isBadDebtHand;
            (_matchpara as MatchParameters).IsBadDebtRecover = _isBadDebtRecoverHand;
            // The bad-debt flags are written onto the parameter before every load. `_filterPara`
            // is null in a related query until the user runs a filter.
            var dys = MatchServiceHelper.LoadData(this.View.Context, _matchpara, MatchRecordId, _fieldNames, _filterPara);
            var data = dynamicList(dys);
            //构建分录
            Entity entity = View.Model.BusinessInfo.GetEntity(EntryKey);
            SetEntityDate(data, entity);
        }

        /// <summary>
        /// 设置单据体行数据列表
        /// </summary>
        /// <param name="data"></param>
        /// <param name="entity"></param>
        private void SetEntityDate(List<DynamicObject> data, Entity entity)
        {
            // Caches the referenced base-data objects per listed column, keyed by id.
            Dictionary<string, Dictionary<long, DynamicObject>> dctDymicObject = new Dictionary<string, Dictionary<long, DynamicObject>>();
            BaseDataField field;
            List<object> lstId;
            DynamicObject[] orgData;
            // Only listed keys that are base-data fields of field types 48, 52, 56 or 127 get a
            // cache; other listed keys fall through to `SetRowDate`.
            foreach (string key in this.showBaseField)
            {
                field = this.View.Model.BillBusinessInfo.GetField(key) as BaseDataField;
                if (null != field)
                {
                    if (field.FieldType == 48 || field.FieldType == 52
                        || field.FieldType == 56 || field.FieldType == 127)
                    {
                        dctDymicObject.Add(key, new Dictionary<long, DynamicObject>());
                        lstId = new List<object>();
                        //构建数据源
                        foreach (var dy in data)
                        {
                            // Blank ids and "0" are skipped, and each id is loaded once.
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dy[key]) &&
                                Convert.ToString(dy[key]) != "0" && !lstId.Contains(dy[key]))
                            {
                                lstId.Add(dy[key]);
                            }
                        }
                        if (lstId.Count > 0)
                        {
                            orgData = BusinessDataServiceHelper.LoadFromCache(this.Context, lstId.ToArray(), field.RefFormDynamicObjectType);
                            if (null != orgData && orgData.Count() > 0)
                            {
                                foreach (var org in orgData)
                                {
                                    // Objects are indexed by their `Id` for the per-row lookup
                                    // below.
                                    dctDymicObject[key].AddWithoutExists(Convert.ToInt64(org["Id"]), org);
                                }
                            }
                        }
                    }
                }
            }

            //清除选中行（实时更新，加快了性能。）
            this.View.Model.DeleteEntryData(EntryKey);

            // The existing rows were just deleted, so this starts at 0. The batch-created rows are
            // then filled from this index upward.
            int rowIndex = this.View.Model.GetEntityDataObject(entity).Count;
            //赋值
            this.View.Model.BeginIniti();
            if (data.Count > 0)
            {
                // All rows are created in one call inside the init bracket, and the view is
                // refreshed once at the end.
                this.View.Model.BatchCreateNewEntryRow(EntryKey, data.Count);
            }

            foreach (var da in data)
            {
                foreach (Field fld in entity.Fields)
                {
                    // Cached base-data columns without their own writer get both the object and
                    // its `_Id` value. An id missing from the cache leaves that cell empty.
                    if (!rowValueSetters.Keys.Contains(fld.Key) && this.showBaseField.Contains(fld.Key) && dctDymicObject.Keys.Contains(fld.Key))
                    {
                        if (dctDymicObject[fld.Key].ContainsKey(Convert.ToInt64(da[fld.Key])))
                        {
                            this.View.Model.SetValue(fld.Key, dctDymicObject[fld.Key][Convert.ToInt64(da[fld.Key])], rowIndex);
                            this.View.Model.SetValue(fld.Key + "_Id", da[fld.Key], rowIndex);
                        }
                    }
                    else
                    {
                        // Every other column, including those with writers in `rowValueSetters`,
                        // goes through the inherited `SetRowDate`.
                        SetRowDate(fld.Key, fld.Key, "", rowIndex, da);
                    }
                }

                rowIndex++;
            }
            this.View.Model.EndIniti();
            this.View.UpdateView(EntryKey);
            this.View.UpdateViewState();
        }

        /// <summary>
        /// 显示单据/回单列表
        /// </summary>
        private void ShowBill()
        {

            // Acts only on the current row, and only when its select box is ticked.
            int i = View.Model.GetEntryCurrentRowIndex(EntryKey);
            if (!Convert.ToBoolean(View.Model.GetValue(KEY_SELECTKEY, i)))
            {
                return;
            }
            object fromId = View.Model.GetValue(FromIdFieldKey, i);
            if (null == fromId)
            {
                return;
            }
            string fbillId = View.Model.GetValue(BillIdFieldKey, i).ToString();
            string fbillFormId = fromId.ToString();

            // Asks for the archive end date of the bill's form.
            var dictJudgeBackDate = BackDataServiceHelper.GetBackDataEndDate(this.Context, new List<string> { fromId.ToString() });

            if (dictJudgeBackDate.Keys.Contains(fromId.ToString()))
            {
                var fBillDate = Convert.ToDateTime(View.Model.GetValue("FSRCDATE", i).ToString());
                // A bill dated before the archive end date is refused. For example, with end date
                // D, a bill dated D minus one day is refused and a bill dated D opens.
                if (fBillDate <= dictJudgeBackDate[fromId.ToString()].EndDate.AddDays(-1))
                {
                    var result = new OperationResult();
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "1", ResManager.LoadKDString("该单据已归档，无法查看！", "003192000028184", SubSystemType.FIN, new object[] { }), "", ErrorLevel.Error));
                    // The refusal travels as an error entry while `IsSuccess` stays true;
                    // `ShowMessage` is what displays it.
                    result.IsSuccess = true;
                    ShowMessage(result);
                    return;
                }
            }

            ShowBill(fbillId, fbillFormId);
        }

        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="fbillid"></param>
        /// <param name="fbillformid"></param>
        private void ShowBill(string fbillid, string fbillformid)
        {
            // No form id means nothing to open.
            if (ObjectUtils.IsNullOrEmpty(fbillformid))
            {
                return;
            }

            var f = new BillShowParameter();
            f.FormId = fbillformid;
            f.ParentPageId = View.PageId;
            // The bill opens in edit status in a new main tab, with navigation to other records
            // turned off.
            f.Status = OperationStatus.EDIT;
            f.AllowNavigation = false;
            f.OpenStyle.ShowType = ShowType.MainNewTabPage;
            f.PKey = fbillid;
            View.ShowForm(f);
        }

        /// <summary>
        /// 关闭前，批量赋值
        /// </summary>
        /// <param name="datas"></param>
        private void SetEntityDate(List<DynamicObjectCollection> datas)
        {
            //清除选中行（实时更新，加快了性能。）
            this.View.Model.DeleteEntryData(EntryKey);

            // Clears the entry, then appends each collection through the per-row overload inside
            // one init bracket, refreshing once at the end.
            Entity billEntry = View.Model.BusinessInfo.GetEntity(EntryKey);
            View.Model.BeginIniti();

            foreach (var data in datas)
            {
                SetEntityDate(data, billEntry);
            }
            View.Model.EndIniti();

            View.UpdateView(EntryKey);
            View.UpdateViewState();
        }

        /// <summary>
        ///刷新数据状态之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterUpdateViewState(EventArgs e)
        {
            base.AfterUpdateViewState(e);
        }

        /// <summary>
        /// 创建行
        /// </summary>
        /// <param name="datas"></param>
        private void createEntryData(List<DynamicObjectCollection> datas)
        {
            // Fills the entry's data collection directly: it is cleared and rebuilt through the
            // `DynamicObject` overload, without creating view rows.
            Entity entity = View.Model.BusinessInfo.GetEntity(EntryKey);
            DynamicObjectCollection entryData = View.Model.GetEntityDataObject(entity);
            entryData.Clear();

            foreach (var data in datas)
            {
                SetEntityDate(data, entity, entryData);
            }
        }

        /// <summary>
        /// 设置单据体行数据列表
        /// </summary>
        /// <param name="data"></param>
        /// <param name="entity"></param>
        private void SetEntityDate(DynamicObjectCollection data, Entity entity)
        {
            // Appends after any existing rows, creating one view row per record before its values
            // are written.
            int rowIndex = this.View.Model.GetEntityDataObject(entity).Count;
            //赋值
            foreach (var da in data)
            {
                this.View.Model.CreateNewEntryRow(EntryKey);
                foreach (Field fld in entity.Fields)
                {
                    //赋值逻辑此处使用的UI模型，可能存在多语言问题
                    SetRowDate(fld.Key, fld.Key, "", rowIndex, da);
                }
                rowIndex++;
            }
        }

        /// <summary>
        /// 创建行
        /// </summary>
        /// <param name="data"></param>
        private void SetEntityDate(DynamicObjectCollection data, Entity entity, DynamicObjectCollection entryData)
        {
            DynamicObject newdataEntityD;
            foreach (var da in data)
            {
                // Builds a row object of the entry's item type and fills it with the field-aware
                // `SetRowDate` overload before adding it.
                newdataEntityD = entryData.DynamicCollectionItemPropertyType.CreateInstance() as DynamicObject;//构建强类型
                foreach (Field fld in entity.Fields)
                {
                    //赋值逻辑此处使用的UI模型，可能存在多语言问题
                    SetRowDate(fld.Key, fld.Key, "", newdataEntityD, da, fld);
                }
                entryData.Add(newdataEntityD);
            }
        }

        #region  操作字段

        /// <summary>
        /// The helpers below give each built field its key as key, property name and display name.
        /// That shared name is what the caption matching in `BeforeEntityExport` relies on.
        /// </summary>
        private Kingdee.BOS.Core.Metadata.FieldElement.Field CreateIntField(string keyName)
        {
            Field newField = new IntegerField();
            CreateField(newField, keyName);
            return newField;
        }

        private Kingdee.BOS.Core.Metadata.FieldElement.Field CreateBoolField(string keyName)
        {
            var newField = new CheckBoxField();
            CreateField(newField, keyName);
            // Set on the select column; `DataChanged` handles that column to keep rows of one
            // match in step.
            newField.FireUpdateEvent = 1;//设置选择控件变更事件，重构核销记录表权限
            return newField;
        }

        private Kingdee.BOS.Core.Metadata.FieldElement.Field CreateTextField(string keyName)
        {
            Field newField = new TextField();
            CreateField(newField, keyName);
            return newField;
        }

        private void CreateField(Field field, string keyName)
        {
            field.EntityKey = this.EntryKey;
            field.Name = new LocaleValue(keyName, this.View.Context.UserLocale.LCID);
            field.Key = keyName;
            field.PropertyName = keyName;
        }

        /// <summary>
        /// The id column is created with `Visible` set to 29.
        /// </summary>
        private FieldAppearance CreateIntFieldApp(string keyName)
        {
            FieldAppearance fldApp = new IntegerFieldAppearance();
            CreateFieldApp(fldApp, keyName);
            fldApp.Visible = 29;//改为隐藏FID
            return fldApp;
        }

        private FieldAppearance CreateBooleanFieldApp(string keyName)
        {
            FieldAppearance fldApp = new CheckBoxFieldAppearance();
            CreateFieldApp(fldApp, keyName);
            // Text edit style 0 on the select column.
            fldApp.TextEditStyle = 0;//列表主题用，不显示文本。
            return fldApp;
        }

        private FieldAppearance CreateTextApp(string keyName)
        {
            FieldAppearance fldApp = new TextFieldAppearance();
            CreateFieldApp(fldApp, keyName);
            return fldApp;
        }

        /// <summary>
        /// The select column is 50 wide and all others 100.
        /// </summary>
        private void CreateFieldApp(FieldAppearance field, string keyName)
        {
            field.EntityKey = this.EntryKey;
            if (keyName.Equals(KEY_SELECTKEY, StringComparison.OrdinalIgnoreCase))
            {
                field.Width = new LocaleValue("50", this.View.Context.UserLocale.LCID);
            }
            else
            {
                field.Width = new LocaleValue("100", this.View.Context.UserLocale.LCID);
            }
            field.Key = keyName;
            // The field is looked up in `_businessInfo` by key, so `OnSetBusinessInfo` must have
            // added a field with that key first, or the appearance gets no field.
            field.Field = _businessInfo.GetField(keyName);
        }

        #endregion

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        private void SetSelectValue(string key, string fieldName, DynamicObject data, int row)
        {
            // Every loaded row starts unticked, so no earlier selection survives a reload.
            View.Model.SetValue(key, false, row);
        }
        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        private void SetSelectValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
            // Same reset for rows built as data objects.
            entryData[key] = false;
        }

        /// <summary>
        /// 权限检查
        /// </summary>
        /// <returns></returns>
        protected bool CheckPerssionUnClear(string subSystemID, string periMissionFormID)
        {
            // Checks the fixed permission item against the given form and subsystem, with
            // `PermissionControl` 1.
            string strFormId = periMissionFormID;
            string strPermissionItemId = "39580e6007a7478ab3142ef89ba3fd3a";//反内部清理
            BusinessObject userObject = new BusinessObject();
            userObject.Id = strFormId;
            userObject.SubSystemId = subSystemID;
            userObject.PermissionControl = 1;
            PermissionAuthResult res = PermissionServiceHelper.FuncPermissionAuth(this.Context, userObject, strPermissionItemId);
            return res.Passed;
        }

        /// <summary>
        /// 权限检查
        /// </summary>
        /// <returns></returns>
        protected bool CheckPerssion(string subSystemID, string permissionFormID)
        {
            // Runs the same check as `CheckPerssionUnClear`, with the same permission item.
            string strFormId = permissionFormID;
            string strPermissionItemId = "39580e6007a7478ab3142ef89ba3fd3a";//反内部清理
            BusinessObject userObject = new BusinessObject();
            userObject.Id = strFormId;
            userObject.SubSystemId = subSystemID;
            userObject.PermissionControl = 1;
            PermissionAuthResult res = PermissionServiceHelper.FuncPermissionAuth(this.Context, userObject, strPermissionItemId);
            return res.Passed;

        }

        /// <summary>
        /// 动态列表打开
        /// </summary>
        /// <param name="formID"></param>
        protected void OpernDynamicForm(string formID)
        {
            // Opens the given form as a plain dynamic form in a new main tab, child to this page.
            DynamicFormShowParameter popFormView = new DynamicFormShowParameter();
            popFormView.FormId = formID;
            popFormView.ParentPageId = this.View.PageId;
            popFormView.OpenStyle.ShowType = ShowType.MainNewTabPage;
            View.ShowForm(popFormView);
        }

        /// <summary>
        /// 批号控件赋值
        /// </summary>
        protected void SetLotValue(string key, string fieldName, DynamicObject data, int row)
        {
        }
        /// <summary>
        /// 批号控件赋值
        /// </summary>
        protected void SetLotValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
        }

        /// <summary>
        /// 辅助属性赋值
        /// </summary>
        protected void SetAuxpropValue(string key, string fieldName, DynamicObject data, int row)
        {
        }
        /// <summary>
        /// 辅助属性赋值
        /// </summary>
        protected void SetAuxpropValue(string key, string fieldName, DynamicObject data, DynamicObject entryData)
        {
        }
        /// <summary>
        ///  取出对应的结账日期
        /// </summary>
        /// <param name="settleOrgIds"></param>
        /// <param name="matchType"></param>
        /// <returns></returns>
        private Dictionary<long, DateTime> GetCloseDate(List<long> settleOrgIds, string matchType)
        {
            // Returns the latest close date per org, taken from two sources.
            Dictionary<long, DateTime> dctResult = new Dictionary<long, DateTime>();
            // First source: the close end date from category "CN" for each org.
            DynamicObjectCollection closeDate = CommonServiceHelper.GetParamterByCtgOrgAcct(this.Context, "CN", 0, settleOrgIds, "CNCloseAcctEndDate");

            foreach (DynamicObject data in closeDate)
            {
                dctResult.AddWithoutExists(Convert.ToInt64(data["FOrgID"]), Convert.ToDateTime(data["FValue"]));
            }

            //总账业务系统已结帐日期
            string subId = "AP";
            // Second source: the latest close date of the AP subsystem, or of AR when the match
            // type is "3".
            if (matchType == "3")
            {
                subId = "AR";
            }
            DynamicObjectCollection accts = CommonServiceHelper.GetLastestCloseAcctDate(this.Context, settleOrgIds, subId);
            foreach (DynamicObject data in accts)
            {
                long orgId = Convert.ToInt64(data["FOrgID"]);
                // When both sources have a date for an org, the later one wins. For example, a
                // "CN" date before the AR date leaves the AR date in force.
                if (dctResult.ContainsKey(orgId))
                {
                    DateTime dt = Convert.ToDateTime(data["FEndDate"]);
                    if (dt.CompareTo(dctResult[orgId]) > 0)
                    {
                        dctResult[orgId] = dt;
                    }
                }
                else
                {
                    dctResult.Add(Convert.ToInt64(data["FOrgID"]), Convert.ToDateTime(data["FEndDate"]));
                }
            }
            return dctResult;
        }


        /// <summary>
        /// 增加权限过滤条件
        /// </summary>
        private void GetFilterPara()
        {
            // One flag is shared by both rule lookups; each `GetDataRule` call resets it before
            // use.
            bool needSetFilter = false;
            //获取组织权限
            List<int> lstOrg = GetDataRule("ORG_Organizations", "FORGID", ref needSetFilter);
            // Nothing is added when there is no org rule. A rule with no allowed orgs adds `1=2`,
            // so no rows match.
            if (lstOrg.Count() > 0 || needSetFilter)
            {
                // An empty filter gets the bare condition; otherwise it is appended with `and`.
                // For example, orgs 1 and 2 on an empty filter give `  FSETTLEORGID in (1,2) `.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_filterPara.FilterString))
                {
                    _filterPara.FilterString =
                        (needSetFilter && lstOrg.Count() == 0) ? " 1=2 " :
                        string.Format("  FSETTLEORGID in ({0}) ", string.Join(",", lstOrg));
                }
                else
                {
                    _filterPara.FilterString +=
                        (needSetFilter && lstOrg.Count() == 0) ? " and 1=2 " :
                        string.Format(" and FSETTLEORGID in ({0}) ", string.Join(",", lstOrg));
                }
            }
            //获取核算人权限
            List<int> lstUser = GetDataRule("SEC_User", "FUSERID", ref needSetFilter);
            // The user rule works the same way on `FVERIFIERID`, appended after any org condition.
            if (lstUser.Count() > 0 || needSetFilter)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_filterPara.FilterString))
                {
                    _filterPara.FilterString =
                        (needSetFilter && lstUser.Count() == 0) ? " 1=2 " :
                        string.Format(" FVERIFIERID in ({0}) ", string.Join(",", lstUser));
                }
                else
                {
                    _filterPara.FilterString +=
                        (needSetFilter && lstUser.Count() == 0) ? " and 1=2 " :
                        string.Format(" and FVERIFIERID in ({0}) ", string.Join(",", lstUser));
                }
            }
        }
        #endregion
    }
}
