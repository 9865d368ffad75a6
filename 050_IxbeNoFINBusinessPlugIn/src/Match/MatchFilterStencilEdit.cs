/*
 * Sets up a filter dialog that opens before a matching list and prepares what that list later
 * filters, sorts and shows. OnInitialize reads the MtachType and BillDirection open parameters and
 * loads the bill-select configuration. When a parent view exists, it also merges the permitted
 * organizations and loads their start dates, then fills the bill-type, settle-org and, for type
 * "5", currency combos. From the debit or credit entry of the business and layout info passed in,
 * it builds the filter, sort and column lists. The fields _configs, lstOrginfos and StartDateInfos
 * must be filled in OnInitialize before BeforeBindData and AfterCreateNewData read them, and
 * baseDataTempTable is filled in AfterBindData for the lookup handlers. Later events narrow the
 * lookups by settle organization, group flag and permission temp tables, keep range fields in
 * order and set FDateFrom to the latest start date of the chosen organizations.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Objects.BillUserParameter;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// 核销过滤条件界面插件
    /// </summary>
    [Description("核销过滤界面模版")]
    public class MatchFilterStencilEdit : AbstractCommonFilterPlugIn
    {
        /// <summary>
        /// Key of the contact-unit-type field, whose value is a form id such as BD_Customer.
        /// GetCustomFilterList also puts this key among the filter fields kept by
        /// FilterFieldsReLoad.
        /// </summary>
        protected const string FCONTACTUNITTYPE = "FCONTACTUNITTYPE";

        /// <summary>
        /// Set in OnInitialize from the BillDirection open parameter, defaulting to "1". "1"
        /// selects the FDebitEntry fields in InitFilterFieldList and any other value selects
        /// FCreditEntry. BeforeBindData hides controls for "1", and also for "-1" on some forms.
        /// </summary>
        private string _billDirection;

        /// <summary>
        /// Bill-select configuration loaded once in OnInitialize. Its ObjectInfo list fills the
        /// FBillSelect combo and the default selection in BeforeBindData, so BeforeBindData must
        /// not run before OnInitialize has set it.
        /// </summary>
        private MatchObjecTask<List<MatchBillSelect>> _configs;

        /// <summary>
        /// Organizations found through one or two permission items, merged so each ID appears once.
        /// It is set only when the dialog has a parent view and stays null otherwise.
        /// </summary>
        protected List<OrganizationInfo> lstOrginfos;

        /// <summary>
        /// One row per organization with its start date. BindComboxOrg and AfterCreateNewData read
        /// its ForgID column, and SetFSatrtDate reads FORGID and FVALUE. It stays null when there
        /// is no parent view.
        /// </summary>
        protected DynamicObjectCollection StartDateInfos;

        /// <summary>
        /// Permission temp tables for the base data of the mapped form, loaded in AfterBindData.
        /// BeforeF7Select turns them into EXISTS filters for contact units, departments and
        /// business staff.
        /// </summary>
        protected List<BaseDataTempTable> baseDataTempTable;

        /// <summary>
        /// 权限项编码
        /// </summary>
        protected virtual string PermissionItemCode
        {
            // Default permission item passed to GetPermissionOrgList when the permission form id
            // matches none of the cases in OnInitialize. A derived class can return its own code.
            get { return "59c5e82ba0344251b3a27d24f7627ea5"; }
        }

        /// <summary>
        /// 系统类别
        /// </summary>
        public string SystemKey { get; set; }

        /// <summary>
        /// 开始日期参数
        /// </summary>
        public string StartDateKey { get; set; }

        /// <summary>
        /// 往来单位系统类型-客户系统类型
        /// </summary>
        protected int CustomerType
        {
            get
            {
                // Loads the BD_Customer metadata again on every read and returns its form
                // StrategyType. BeforeF7Select, BeforeSetItemValueByNumber and MultiSeleContact
                // only compare the result with 1.
                var businessObject = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "BD_Customer", true);
                return businessObject.BusinessInfo.GetForm().StrategyType;
            }
        }

        /// <summary>
        /// 往来单位系统类型-供应商系统类型
        /// </summary>
        protected int SupplyerType
        {
            get
            {
                // Same pattern for BD_Supplier: the metadata is loaded on each read and its
                // StrategyType is compared with 1 by the lookup handlers.
                var businessObject = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "BD_Supplier", true);
                return businessObject.BusinessInfo.GetForm().StrategyType;
            }

        }

        /// <summary>
        /// 往来单位系统类型-部门系统类型
        /// </summary>
        protected int DepartmentType
        {
            get
            {
                // Same pattern for BD_Department, loaded on each read and compared with 1.
                var businessObject = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "BD_Department", true);
                return businessObject.BusinessInfo.GetForm().StrategyType;
            }
        }

        protected int OthersType
        {
            get
            {
                // Same pattern for FIN_OTHERS, loaded on each read and compared with 1 alongside
                // the other three types.
                var businessObject = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "FIN_OTHERS", true);
                return businessObject.BusinessInfo.GetForm().StrategyType;
            }
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime starteDate { get; set; }

        /// <summary>
        /// 核销类型视图
        /// </summary>
        public string MatchType_View { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            //根据传递进来的formId决定当前模板单据信息（应收、应付核销，预收冲应收、预付冲应付核销，应收转应付，应付转应收）
            ChooseMatchType(e.Paramter.FormId);
            //初始化参数
            MatchParameters matchParameters = new MatchParameters();
            // The key is read exactly as MtachType. A caller that passes another key gets the
            // default type "1".
            object matchObj = this.View.OpenParameter.GetCustomParameter("MtachType", true);
            if (matchObj != null)
            {
                matchParameters.MatchType = matchObj.ToString();
                // MatchType_View holds the same value so TreeNodeClick can skip type "5" later
                // without the local MatchParameters object.
                MatchType_View = matchObj.ToString();//初始化核销类型视图
            }
            else
            {
                matchParameters.MatchType = "1";
                MatchType_View = "1";
            }

            // Direction parameter for the match. A missing value falls back to "1", which makes
            // InitFilterFieldList read the debit entry.
            object otherObj = this.View.OpenParameter.GetCustomParameter("BillDirection", true);
            if (otherObj != null)
            {
                _billDirection = otherObj.ToString();
            }
            else
            {
                _billDirection = "1";
            }
            // Copied into matchParameters so the configuration service call below receives both
            // type and direction.
            matchParameters.BillDirection = _billDirection;

            //获取核销选择单据配置项
            string billForm = this.View.Model.BusinessInfo.GetForm().Id;
            //呆账核销、清收
            _configs = billForm.Equals("AR_BADDEBTRECOVERFILTER")
                ? MatchServiceHelper.GetDebtLossMatchBillConfig(this.View.Context, matchParameters)
                : MatchServiceHelper.GetMatchBillConfig(this.View.Context, matchParameters);
            //绑定单据类型
            this.BindComboxByKey(_configs.ObjectInfo, "FBillSelect");

            // Permission organizations, start dates and the settle-org combo need the parent view,
            // because GetPermissionFormID and GetStartDate read its form id. Without a parent
            // view, lstOrginfos and StartDateInfos stay null and the settle-org combo is not
            // filled here.
            if (this.View.ParentFormView != null)
            {
                // Starts from the overridable default and may be replaced below depending on the
                // parent form.
                string currPermissionCode = PermissionItemCode;
                // An empty related code means only one permission item is checked, so the merge
                // block below is skipped.
                string currRelPermissionCode = string.Empty;
                // Returns the parent form id, with the two inner clear forms mapped to their
                // special ids, so the comparisons below see the mapped id.
                string currFormID = this.GetPermissionFormID();
                //如果当前对象为应收核销、应付核销，是应收冲应收等的核销，权限项可查询到应收单、应付单
                if (StringUtils.EqualsIgnoreCase(currFormID, "AP_PaySpecial") ||
                    StringUtils.EqualsIgnoreCase(currFormID, "AR_RecSpecial") || StringUtils.EqualsIgnoreCase(currFormID, "AP_HookMatch") || StringUtils.EqualsIgnoreCase(currFormID, "AR_HookMatch"))
                {
                    // For the four forms in this branch, organizations from two permission items
                    // are combined. The codes are passed through as they stand.
                    currPermissionCode = "580dcd5cb8fbca";
                    currRelPermissionCode = "580dcd73b8fbcc";
                }
                //如果是应收转应付或应付转应收，使用应收转应付、应付转应收权限项
                else if (StringUtils.EqualsIgnoreCase(currFormID, "AP_BillingSpecial") ||
                         StringUtils.EqualsIgnoreCase(currFormID, "AR_BillingSpecial"))
                {
                    // The two billing-special forms also use a pair of permission items, so this
                    // branch ends with a merged list as well.
                    currPermissionCode = "5afce60f46619a";
                    currRelPermissionCode = "5afce62b46619d";
                }
                else if (StringUtils.EqualsIgnoreCase(currFormID, "AR_BadDebtLossHandleList")) //判断呆账行政处理
                {
                    // The next two forms have one permission item each, so currRelPermissionCode
                    // stays empty and no merge happens.
                    currPermissionCode = "5e0ead240e5818";
                }
                else if (StringUtils.EqualsIgnoreCase(currFormID, "AR_BADDEBTRECOVER")) //判断呆账冲销
                {
                    currPermissionCode = "5fb60734649326";
                }

                // 根据当前的核销权限项获取当前组织
                lstOrginfos = CommonServiceHelper.GetPermissionOrgList(this.View.Context, this.GetPermissionFormID(), currPermissionCode);
                //如果有多张权限表，则将另一张权限表中数据
                if (!string.IsNullOrWhiteSpace(currRelPermissionCode))
                {
                    // Organizations from the second permission item, queried against the same
                    // mapped form id.
                    var lstOrginfos2 = CommonServiceHelper.GetPermissionOrgList(this.View.Context, this.GetPermissionFormID(), currRelPermissionCode);
                    // Replaces a null first list with an empty one so the Add calls below can run.
                    lstOrginfos = lstOrginfos == null ? new List<OrganizationInfo>() : lstOrginfos;
                    //如果有其他权限的组织，将其放到另一个集合对象中，并剔除重复对象
                    if (lstOrginfos2 != null && lstOrginfos2.Count > 0)
                    {
                        // Appends only organizations whose ID is not yet present. For example, IDs
                        // {1,2} and {2,3} give {1,2,3}, and the first list's order is kept.
                        foreach (var orgInfo in lstOrginfos2)
                        {
                            if (!lstOrginfos.Any(item => item.ID == orgInfo.ID))
                            {
                                lstOrginfos.Add(orgInfo);
                            }
                        }
                    }
                }
                //获取系统开始日期
                GetStartDate(matchParameters);
                //绑定结算组织信息
                BindComboxOrg(lstOrginfos, "FSETTLEORGID");
            }
            //默认货币下拉信息
            if (matchParameters.MatchType == "5") { InitSettleCurrencyIds(); }

            // Runs whether or not a parent view exists. For type "5", InitFilterFieldList builds
            // only the sort and column lists and skips the filter fields.
            this.InitFilterFieldList(View, matchParameters.MatchType, null);
        }

        /// <summary>
        /// 单据类型选择，根据传递formId选择匹配的模版
        /// </summary>
        /// <param name="formId"></param>
        private void ChooseMatchType(string formId)
        {
            // Maps each filter form id to the form id the common filter model works with. Any
            // other id leaves the model's FormId unchanged. GetBaseDataTempTable repeats the same
            // four pairs, so both must change together.
            switch (formId)
            {
                case "AR_RecMatchFilter":
                    ((ICommonFilterModelService)this.Model).FormId = "AR_RecSpecial";
                    break;
                case "AP_PayMatchFilter":
                    ((ICommonFilterModelService)this.Model).FormId = "AP_PaySpecial";
                    break;
                case "AR_BillingMatchFilter":
                    ((ICommonFilterModelService)this.Model).FormId = "AR_BillingSpecial";
                    break;
                case "AP_BillingMatchFilter":
                    ((ICommonFilterModelService)this.Model).FormId = "AP_BillingSpecial";
                    break;
            }
        }

        /// <summary>
        /// 初始化结算币别信息
        /// </summary>
        private void InitSettleCurrencyIds()
        {
            // Loads the currency items and replaces the items of the FCURRENCYID combo in row 0.
            // OnInitialize calls it only for match type "5".
            List<EnumItem> enumItems = GetCurrencyIds(this.View.Context);
            ComboFieldEditor comboFieldEditor = this.View.GetFieldEditor<ComboFieldEditor>("FCURRENCYID", 0);
            comboFieldEditor.SetComboItems(enumItems);
        }

        /// <summary>
        /// 获取币种信息
        /// </summary>
        protected List<EnumItem> GetCurrencyIds(Context ctx)
        {
            // Returns an empty list when the query finds no currency.
            var items = new List<EnumItem>();
            var fieldList = new List<SelectorItemInfo>();
            fieldList.Add(new SelectorItemInfo("FCODE"));
            fieldList.Add(new SelectorItemInfo("FNUMBER"));
            fieldList.Add(new SelectorItemInfo("FNAME"));
            // Queries BD_Currency, keeping only rows whose FDOCUMENTSTATUS is 'C'.
            var queryParam = new QueryBuilderParemeter
            {
                FormId = "BD_Currency",
                SelectItems = fieldList,
                FilterClauseWihtKey = " FDOCUMENTSTATUS = 'C' "
            };
            // The query runs with the plugin's own Context.
            DynamicObjectCollection datasource = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryParam);
            foreach (DynamicObject dynamicObject in datasource)
            {
                // EnumId and Value both hold the currency FNUMBER, so the combo stores that
                // number. The caption is FNAME in the user's locale.
                EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
                {
                    EnumId = ((object)dynamicObject["FNUMBER"]).ToString(),
                    Value = ((object)dynamicObject["FNUMBER"]).ToString(),//保存BOS编码
                    Caption = new LocaleValue(Convert.ToString(dynamicObject["FNAME"]), base.Context.UserLocale.LCID)
                };
                items.Add(enumItem);
            }
            return items;
        }

        /// <summary>
        /// 初始化过滤条件列表
        /// </summary>
        public void InitFilterFieldList(IDynamicFormView filterView, string matchtype, List<string> entities = null)
        {
            //获取核销通用列表模版信息：业务模型，布局
            var businessInfo = filterView.OpenParameter.GetCustomParameter("Business") as BusinessInfo;
            // The caller passes the list's business and layout info as open parameters "Business"
            // and "LayoutInfo".
            var layoutInfo = filterView.OpenParameter.GetCustomParameter("LayoutInfo") as LayoutInfo;
            // If either is missing, the method returns without building any filter, sort or column
            // fields.
            if (ObjectUtils.IsNullOrEmpty(businessInfo) || ObjectUtils.IsNullOrEmpty(layoutInfo))
            {
                return;
            }
            List<Field> fieldList;
            List<Appearance> appearanceList;
            // "1" reads the FDebitEntry fields and appearances. Every other value, including "-1",
            // reads FCreditEntry.
            if ((string)_billDirection == "1")//基数为借
            {
                fieldList = ((Entity)businessInfo.GetEntryEntity("FDebitEntry")).Fields;
                appearanceList = ((EntityAppearance)layoutInfo.GetEntryEntityAppearance("FDebitEntry")).Layoutinfo.Appearances;
            }
            else
            {
                fieldList = ((Entity)businessInfo.GetEntryEntity("FCreditEntry")).Fields;
                appearanceList = ((EntityAppearance)layoutInfo.GetEntryEntityAppearance("FCreditEntry")).Layoutinfo.Appearances;
            }

            var commonFilterModelService = (ICommonFilterModelService)filterView.Model;

            // Types other than "5" also build the filter fields and then reorder them. Type "5"
            // goes straight to the sort and column setup.
            if (matchtype != "5")//核销过滤
            {
                // Filter metadata is fetched with an empty key, using the parent view's context.
                var filterMetaData = CommonFilterServiceHelper.GetFilterMetaData(View.ParentFormView.Context, "");
                //传过来的是与核销过滤通用列表关联的form的数据模型信息，从这个对象中获取layoutinfo模版布局信息
                FormMetadata filterformMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, filterView.Model.BusinessInfo.GetForm().Id, true);
                //核销过滤初始化
                InitFilterObject(filterformMetadata, businessInfo, filterView, appearanceList, filterMetaData, fieldList);
                //按照查询条件顺序进行重载
                FilterFieldsReLoad();

            }
            //排序字段初始化
            InitSortObject(commonFilterModelService, fieldList, appearanceList);
            //列表显示字段初始化
            InitColumnObject(commonFilterModelService, fieldList, appearanceList);
        }

        /// <summary>
        /// 核销过滤栏位初始化
        /// </summary>
        /// <param name="filterformMetadata"></param>
        /// <param name="businessInfo"></param>
        /// <param name="filterView"></param>
        /// <param name="appearanceList"></param>
        /// <param name="filterMetaData"></param>
        /// <param name="fields"></param>
        private void InitFilterObject(FormMetadata filterformMetadata, BusinessInfo businessInfo, IDynamicFormView filterView, List<Appearance> appearanceList, FilterMetaData filterMetaData, List<Field> fields)
        {
            #region 将过滤条件中，应收/应付明细中的字段

            // Both the batch filter object and the plain filter object get the same metadata, so
            // the two grids filled later describe fields the same way.
            var commonFilterModelService = (ICommonFilterModelService)filterView.Model;
            ((FilterObject)commonFilterModelService.BatchFilterObject).FilterMetaData = filterMetaData;
            commonFilterModelService.FilterObject.FilterMetaData = filterMetaData;


            string fieldKey;
            FieldAppearance appearance;
            // Walks every field of the chosen entry and turns each one that qualifies into a
            // filter field.
            foreach (Field selectField in fields)
            {
                //不把代理字段放到栏目列表
                if (selectField is ProxyField)
                    continue;
                // Fields the passed business info cannot resolve by key are skipped.
                fieldKey = selectField.Key;
                if (businessInfo.GetField(fieldKey) == null)
                {
                    continue;
                }
                // Looks up the layout appearance with the same key as the field.
                var myAppearance = appearanceList.FirstOrDefault(o => o.Key == selectField.Key);


                appearance = myAppearance as FieldAppearance;
                // A field without a field appearance, or whose appearance is not filter-visible,
                // is left out of both filter lists.
                if (appearance == null || !appearance.IsFilterVisible())
                    continue;

                FilterField filterfield;
                // A base data field becomes a lookup filter field on its source display name and
                // is stored as varchar. Other fields keep their own storage type.
                if (selectField is BaseDataField)
                {
                    filterfield = new FilterLookUpField();
                    ((FilterLookUpField)filterfield).LookUpField = (ILookUpField)selectField;
                    ((FilterLookUpField)filterfield).SrcFieldName = ((BaseDataField)selectField).SrcDisplayFieldName;
                    filterfield.FieldType = SqlStorageType.Sqlvarchar;
                    filterfield.FieldName = selectField.FieldName;
                }
                else
                {
                    filterfield = new FilterField();
                    filterfield.FieldType = (SqlStorageType)selectField.FieldType;
                    filterfield.FieldName = selectField.FieldName;
                }
                // The compare operators and the filter editor come from the layout appearance of
                // the entry field.
                filterfield.CompareGroupID = appearance.Field.ConditionType;
                filterfield.Editor = appearance.CreateFilterEditorControl();
                // Fields named in GetCustomFilterList are rebuilt from a field of this dialog's
                // own business info, found under the key from switchKey. For example, FCONTACTUNIT
                // uses FCONTACTUNITFrom and its appearance from the filter form's layout.
                if (GetCustomFilterList(this.Context).Contains(selectField.FieldName))
                {
                    var fild = this.View.BusinessInfo.GetField(switchKey(selectField.FieldName));

                    // If the dialog has no such field, the filter field built above is kept.
                    if (fild != null)
                    {
                        FieldAppearance fieldAppearance = filterformMetadata.GetLayoutInfo().GetFieldAppearance(switchKey(selectField.FieldName));
                        filterfield = CreateFilterField((Field)fild.Clone(), fieldAppearance, selectField.FieldName);
                    }
                }

                // Caption, key and entity always come from the entry field, even when the filter
                // field was rebuilt. The key is set to FieldName, which is what FilterFieldsReLoad
                // matches against the custom list.
                filterfield.Caption = selectField.Name;
                filterfield.Key = selectField.FieldName;
                filterfield.EntityKey = selectField.EntityKey;
                // A second field with the same FieldName is skipped. Both filter objects receive
                // the same FilterField instance.
                if (!((FilterObject)commonFilterModelService.BatchFilterObject).AllFilterFieldList.Exists((FilterField t) => t.FieldName == filterfield.FieldName))
                {
                    ((FilterObject)commonFilterModelService.BatchFilterObject).AddField(filterfield);

                    commonFilterModelService.FilterObject.AddField(filterfield);
                }
            }

            ((FilterObject)commonFilterModelService.BatchFilterObject).SetSelectEntity(null);

            // Both filter objects are reset to no selected entity once all fields are added.
            commonFilterModelService.FilterObject.SetSelectEntity(null);
            #endregion
        }

        /// <summary>
        /// 字段替换
        /// </summary>
        /// <param name="key"></param>
        private string switchKey(string key)
        {
            // Maps an entry field name to the range field of this dialog. For example,
            // FBUSINESSERID maps to FPurchaserFrom and FBUSINESSDEPTID to FPurchaseDEPTFrom. Keys
            // not listed come back unchanged.
            switch (key)
            {
                case "FCONTACTUNIT":
                    key = "FCONTACTUNITFrom";
                    break;
                case "FBUSINESSORGID":
                    // FBUSINESSORGID is mapped only when ProductEdition is 0. In any other edition
                    // the key stays FBUSINESSORGID and is looked up as is.
                    if (this.Context.ProductEdition == 0)
                    {
                        key = "FPurchaseOrgFrom";
                    }
                    break;
                case "FBUSINESSERID":
                    key = "FPurchaserFrom";
                    break;
                case "FBUSINESSDEPTID":
                    key = "FPurchaseDEPTFrom";
                    break;
            }
            return key;
        }

        /// <summary>
        /// 核销过滤栏位排序
        /// </summary>
        private void FilterFieldsReLoad()
        {
            // Reorders the filter fields built by InitFilterObject to follow GetCustomFilterList
            // and drops every field that list does not name.
            var commonFilterModelService = (ICommonFilterModelService)this.Model;
            var filterFileds = ((FilterObject)commonFilterModelService.BatchFilterObject).AllFilterFieldList;

            // Nothing is built when no filter fields exist, and in that case the grids are not
            // refreshed either.
            if (filterFileds == null || filterFileds.Count == 0)
            {
                return;
            }
            // The fields are copied to an array first, because the same list is cleared on the
            // next lines.
            FilterField[] arrayOfFilterField = new FilterField[filterFileds.Count];
            filterFileds.CopyTo(arrayOfFilterField);
            ((FilterObject)commonFilterModelService.BatchFilterObject).AllFilterFieldList.Clear();
            ((FilterObject)commonFilterModelService.BatchFilterObject).FilterFieldList.Clear();
            commonFilterModelService.FilterObject.AllFilterFieldList.Clear();
            commonFilterModelService.FilterObject.FilterFieldList.Clear();
            // Goes through the keys in list order and adds the first field whose Key matches,
            // ignoring case. For example, if FSOURCETYPE and FSRCBILLNO were added in reverse
            // order, FSRCBILLNO comes first afterwards. A key with no built field is skipped.
            FilterField test;
            foreach (var key in GetCustomFilterList(this.Context))
            {
                test = arrayOfFilterField.Where(p => p.Key.EqualsIgnoreCase(key)).FirstOrDefault();
                if (test != null)
                {
                    ((FilterObject)commonFilterModelService.BatchFilterObject).AllFilterFieldList.Add(test);
                    ((FilterObject)commonFilterModelService.BatchFilterObject).FilterFieldList.Add(test);
                    commonFilterModelService.FilterObject.AllFilterFieldList.Add(test);
                    commonFilterModelService.FilterObject.FilterFieldList.Add(test);
                }
            }

            //重载
            BatchFilterGrid batchFilterGrid = this.View.GetControl<BatchFilterGrid>(CommonFilterConst.ControlKey_BatchFilterGrid);
            // Pushes the rebuilt lists to the batch filter grid and the plain filter grid so they
            // show the new order.
            batchFilterGrid.SetFilterFields(((FilterObject)((ICommonFilterModelService)this.Model).BatchFilterObject).GetAllFilterFieldList());
            FilterGrid filterGrid = this.View.GetControl<FilterGrid>(CommonFilterConst.ControlKey_FilterGrid);
            filterGrid.SetFilterFields(((ICommonFilterModelService)this.Model).FilterObject.GetAllFilterFieldList());
        }

        /// <summary>
        /// 生成过滤字段
        /// </summary>
        /// <param name="field"></param>
        /// <param name="fieldappearance"></param>
        private FilterField CreateFilterField(Field field, FieldAppearance fieldappearance, string keyName)
        {
            // Returns null for a missing field. InitFilterObject calls it only after checking the
            // field is not null.
            if (field == null)
            {
                return null;
            }
            // The result is always a lookup filter field. For a base data field its FieldName gets
            // the suffix "_FNAME", for example FCONTACTUNITFrom_FNAME, and the source display name
            // is used.
            FilterField filterfield = new FilterLookUpField();
            if (field is BaseDataField)
            {
                ((FilterLookUpField)filterfield).LookUpField = (ILookUpField)field;
                ((FilterLookUpField)filterfield).SrcFieldName = ((BaseDataField)field).SrcDisplayFieldName;
                filterfield.FieldName = field.FieldName + "_FNAME";
            }
            else if (field is ItemClassTypeField)
            {
                ((FilterLookUpField)filterfield).SrcFieldName = ((ItemClassTypeField)field).FieldName;
                filterfield.FieldName = field.FieldName;
            }

            // The storage type, compare group, editor and flex parent key are set the same way for
            // both field kinds.
            filterfield.FieldType = (SqlStorageType)field.FieldType;
            filterfield.CompareGroupID = fieldappearance.Field.ConditionType;
            filterfield.Editor = fieldappearance.CreateFilterEditorControl();
            filterfield.FlexParentFieldKey = field.ControlFieldKey;
            return filterfield;
        }

        /// <summary>
        /// 获取过滤字段对象
        /// </summary>
        protected static List<string> GetCustomFilterList(Context ctx)
        {
            // Builds a new list on every call. The order of the keys sets the order of the filter
            // fields in FilterFieldsReLoad.
            List<string> customFilterList = null;
            //SCM版本不需要采购组织过滤条件
            if (ctx.ProductEdition == 1)
            {
                // With ProductEdition 1 the list has six keys and leaves out FBUSINESSORGID. In
                // every other edition it has seven keys.
                customFilterList = new List<string>()
                {
                    "FSRCBILLNO", "FSOURCETYPE", FCONTACTUNITTYPE, "FCONTACTUNIT", "FBUSINESSERID", "FBUSINESSDEPTID"
                };
            }
            else
            {
                customFilterList = new List<string>()
                {
                    "FSRCBILLNO", "FSOURCETYPE", FCONTACTUNITTYPE, "FCONTACTUNIT", "FBUSINESSERID", "FBUSINESSORGID","FBUSINESSDEPTID"
                };
            }
            return customFilterList;
        }

        /// <summary>
        /// 排序初始化
        /// </summary>
        /// <param name="commonFilterModelService"></param>
        /// <param name="fieldList"></param>
        /// <param name="appearanceList"></param>
        private void InitSortObject(ICommonFilterModelService commonFilterModelService, List<Field> fieldList, List<Appearance> appearanceList)
        {
            // Adds one sort field per entry field, except the FTheIsMatchC and FTheIsMatchD keys.
            SortField exportField;
            foreach (Field filed in fieldList)
            {
                if (filed.Key == "FTheIsMatchC")
                    continue;
                if (filed.Key == "FTheIsMatchD")
                    continue;
                exportField = new SortField();
                exportField.Key = filed.Key;
                exportField.FieldName = filed.FieldName;
                exportField.EntityKey = filed.EntityKey;
                exportField.Caption = filed.Name;
                // A field whose appearance Visible is -1 is always added. Any other value is added
                // only on AR_BADDEBTRECOVERFILTER and only if Visible is int.MaxValue. For
                // example, Visible 0 is skipped on every form.
                if (appearanceList.FirstOrDefault(o => o.Key == filed.Key).Visible != -1)
                {
                    if (!this.View.Model.BusinessInfo.GetForm().Id.Equals("AR_BADDEBTRECOVERFILTER"))
                        continue;
                    if (appearanceList.FirstOrDefault(o => o.Key == filed.Key).Visible != int.MaxValue)
                        continue;
                }
                commonFilterModelService.SortObject.AddField(exportField);
            }
            // The sort object is set to an empty selected entity after the fields are added.
            commonFilterModelService.SortObject.SetSelectEntity("");
            //手动将数据设置到排序面板上
            SortSet sortList = this.View.GetControl<SortSet>(CommonFilterConst.ControlKey_Sort);
            // The sort panel is filled by hand, and only when the control exists on this form.
            if (sortList != null)
            {
                sortList.SetSortFields(commonFilterModelService.SortObject.GetAllSortFields());
            }
        }

        /// <summary>
        /// 字段设置初始化
        /// </summary>
        /// <param name="commonFilterModelService"></param>
        /// <param name="fieldList"></param>
        /// <param name="appearanceList"></param>
        private void InitColumnObject(ICommonFilterModelService commonFilterModelService, List<Field> fieldList, List<Appearance> appearanceList)
        {
            // Builds the column list with the same visibility rule and skipped keys as
            // InitSortObject, plus two more exclusions.
            ColumnField columnField;
            foreach (Field filed in fieldList)
            {
                if (filed.Key == "FTheIsMatchC")
                    continue;
                if (filed.Key == "FTheIsMatchD")
                    continue;
                // Visible -1 is always shown. Other values are shown only on
                // AR_BADDEBTRECOVERFILTER and only when Visible is int.MaxValue.
                if (appearanceList.FirstOrDefault(o => o.Key == filed.Key).Visible != -1)
                {
                    if (!this.View.Model.BusinessInfo.GetForm().Id.Equals("AR_BADDEBTRECOVERFILTER"))
                        continue;
                    if (appearanceList.FirstOrDefault(o => o.Key == filed.Key).Visible != int.MaxValue)
                        continue;
                }
                // On AR_BadDebtLossFilter the FPURPOSEIDD column is left out.
                if (this.View.BusinessInfo.GetForm().Id == "AR_BadDebtLossFilter" && filed.Key == "FPURPOSEIDD")
                    continue;
                // Any key that contains FSOURCEFORMID, not only an exact match, is left out of the
                // columns.
                if (filed.Key.Contains("FSOURCEFORMID"))//过滤特有字段
                    continue;
                // Each added column starts visible and visible by default. Its column index comes
                // from the field's ListTabIndex.
                columnField = new ColumnField
                {
                    Caption = filed.Name,
                    Key = filed.Key,
                    FieldName = filed.FieldName,
                    EntityKey = filed.EntityKey,
                    Visible = true,
                    DefaultVisible = true,
                    ColIndex = filed.ListTabIndex
                };

                commonFilterModelService.ColumnObject.AddField(columnField);
            }
            commonFilterModelService.ColumnObject.SetSelectEntity("");
            //添加显示隐藏字段
            FieldShowHide showHide = this.View.GetControl<FieldShowHide>(CommonFilterConst.ControlKey_FieldShowHide);
            if (showHide != null)
            {
                // Fills the show/hide panel with the column list, and only when that control
                // exists.
                showHide.SetShowHideFields(commonFilterModelService.ColumnObject.GetAllFieldList(true));
            }
        }

        /// <summary>
        /// For the listed range fields, the field key is upper-cased before the comparison, and
        /// IsIsolationOrg is set to false before the lookup list opens.
        /// </summary>
        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            var fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FPURCHASEDEPTFROM":
                case "FPURCHASEDEPTTO":
                case "FPURCHASERFROM":
                case "FPURCHASERTO":
                case "FMATERIALIDFROM":
                case "FMATERIALIDTO":
                case "FCONTACTUNITFROM":
                case "FCONTACTUNITTO":
                    e.IsIsolationOrg = false;
                    break;
            }
        }

        /// <summary>
        /// 过滤表格中选择源单类型时，按已选单据类型过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeFilterGridF7Select(BeforeFilterGridF7SelectEventArgs e)
        {
            base.BeforeFilterGridF7Select(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FSOURCETYPE_FNAME":
                    // FBillSelect holds comma-separated form ids. For example, "AR_A,AR_B" becomes
                    // the filter FBillFormID in ('AR_A','AR_B').
                    String[] todos = ((Object)this.View.Model.DataObject["FBillSelect"]).ToString().Split(',');

                    // Split always returns at least one element, so this branch always runs. An
                    // empty FBillSelect gives FBillFormID in ('').
                    if (todos.Length > 0)
                    {
                        string todosAll = "";
                        for (int i = 0; i < todos.Length; i++)
                        {
                            // Each id is wrapped in single quotes, and any quote inside it is
                            // doubled. A trailing comma is left at the end and cut off below.
                            todosAll = todosAll + "'" + todos[i].Replace("'", "''") + "'" + ",";
                        }
                        // The filter is assigned, not appended, so it replaces any filter already
                        // on the list parameter.
                        e.ListFilterParameter.Filter = string.Format("FBillFormID in ({0})", todosAll.Substring(0, todosAll.Length - 1));
                    }
                    break;

            }
        }

        /// <summary>
        /// 在基础资料选择器 F7 Select 之前触发
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            var fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FMATERIALIDFROM":
                case "FMATERIALIDTO":
                    // Material range lookups keep only rows whose create org equals their use org.
                    // The condition is joined with AND when a filter already exists.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                    {
                        e.ListFilterParameter.Filter = " FCreateOrgId = FUseOrgId ";
                    }
                    else
                    {
                        e.ListFilterParameter.Filter += " AND FCreateOrgId = FUseOrgId  ";
                    }
                    break;
                case "FCONTACTUNITFROM":
                case "FCONTACTUNITTO":
                    //遵循禁用集团客户数据属性
                    if (this.View.Model.BillBusinessInfo.GetField("FGroupCustomer") != null && BillExtension.GetValue<bool>(this.View.Model, "FGroupCustomer", 0, false) && StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Customer"))
                    {
                        // The group-customer condition is added only when the dialog has a
                        // FGroupCustomer field, that field is checked and the contact type is
                        // BD_Customer.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                        {
                            e.ListFilterParameter.Filter += " FIsGroup='1' ";
                        }
                        else
                        {
                            e.ListFilterParameter.Filter += " AND FIsGroup='1' ";
                        }
                    }
                    //往来单位类型为上述系统类型时，不再追加组织及数据权限过滤
                    if ((StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue("FCONTACTUNITTYPE")), "BD_Customer") && CustomerType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue("FCONTACTUNITTYPE")), "BD_Supplier") && SupplyerType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue("FCONTACTUNITTYPE")), "BD_Department") && DepartmentType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue("FCONTACTUNITTYPE")), "FIN_OTHERS") && OthersType == 1) ||
                        StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Empinfo"))
                    {
                        // When the selected type's StrategyType is 1, or the type is BD_Empinfo,
                        // the handler returns. The org filter and the temp-table filter below are
                        // then both skipped.
                        return;
                    }
                    // Keeps only the numeric ids of the settle orgs. For example, " 100, abc,200"
                    // becomes "100,200".
                    string organInfo = ToSafeIdList(Convert.ToString(this.View.Model.GetValue("FSETTLEORGID")));
                    // Without any usable settle org the handler returns, so the temp-table filter
                    // is skipped as well.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(organInfo))
                        return;

                    // On ER_MatchFilter the use-org condition is left out, but the temp-table
                    // filter below still applies.
                    if (this.View.Model.BillBusinessInfo.GetForm().Id != "ER_MatchFilter")
                    {
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                        {
                            e.ListFilterParameter.Filter = $" FUseOrgId in ({organInfo}) ";
                        }
                        else
                        {
                            e.ListFilterParameter.Filter += $" AND FUseOrgId in ({organInfo}) ";
                        }
                    }

                    // Only customer and supplier types get the permission temp-table filter here.
                    // Other contact types get none.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseDataTempTable) && baseDataTempTable.Count > 0)
                    {
                        if (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Customer"))
                        {
                            // An EXISTS filter over the customer temp tables, joined with AND when
                            // a filter already exists. It is skipped when it comes back empty.
                            string customerSQL = GetFilterSQLByTempBaseDataTable("BD_Customer", baseDataTempTable);
                            if (!string.IsNullOrWhiteSpace(customerSQL))
                            {
                                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                                    e.ListFilterParameter.Filter = customerSQL;
                                else
                                    e.ListFilterParameter.Filter = e.ListFilterParameter.Filter + " AND " + customerSQL;
                            }
                        }
                        else if (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Supplier"))
                        {
                            // Same for suppliers. The local is named customerSQL but holds the
                            // supplier condition.
                            string customerSQL = GetFilterSQLByTempBaseDataTable("BD_Supplier", baseDataTempTable);
                            if (!string.IsNullOrWhiteSpace(customerSQL))
                            {
                                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                                    e.ListFilterParameter.Filter = customerSQL;
                                else
                                    e.ListFilterParameter.Filter = e.ListFilterParameter.Filter + " AND " + customerSQL;
                            }
                        }
                    }
                    break;
                case "FPURCHASEDEPTFROM":
                case "FPURCHASEDEPTTO":
                    var bigobjects_FPURCHASEDEPTFROM = baseDataTempTable;

                    // Department lookups get the EXISTS filter built on FDEPTID from the
                    // BD_Department temp tables.
                    var FPURCHASEDEPTFROM = GetFilterSQLByTempBaseDataTable("BD_Department", bigobjects_FPURCHASEDEPTFROM);
                    if (!string.IsNullOrWhiteSpace(FPURCHASEDEPTFROM))
                    {
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                            e.ListFilterParameter.Filter = FPURCHASEDEPTFROM;
                        else
                            e.ListFilterParameter.Filter = e.ListFilterParameter.Filter + " AND " + FPURCHASEDEPTFROM;
                    }
                    break;
                case "FPURCHASERFROM":
                case "FPURCHASERTO":
                    var bigobjects_FPURCHASERFROM = baseDataTempTable;

                    // Business staff lookups are filtered on FID by the FIN_BusinessStaff temp
                    // tables.
                    var FPURCHASERFROM = GetFilterSQLByTempBaseDataTable("FIN_BusinessStaff", bigobjects_FPURCHASERFROM);
                    if (!string.IsNullOrWhiteSpace(FPURCHASERFROM))
                    {
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.ListFilterParameter.Filter))
                            e.ListFilterParameter.Filter = FPURCHASERFROM;
                        else
                            e.ListFilterParameter.Filter = e.ListFilterParameter.Filter + " AND " + FPURCHASERFROM;
                    }
                    break;
                case "FCONTACTUNITMUL":
                    // The multi-select contact field opens its own list through MultiSeleContact.
                    MultiSeleContact();
                    break;
            }
        }

        /// <summary>
        /// 仅保留数字形式的组织内码
        /// </summary>
        private static string ToSafeIdList(string ids)
        {
            // Trims every comma-separated part and keeps only those that parse as long, then joins
            // them again with commas. Empty parts are dropped.
            return string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out long _)));
        }

        /// <summary>
        /// 根据往来单位类型，获取往来单位的单据窗口id
        /// </summary>
        private string GetContactTypeFormId()
        {

            // 往来单位类型id
            string formId = string.Empty;
            // Returns the type as one of the five listed form ids when it matches one of them,
            // ignoring case. Any other value gives an empty string.
            string contactUnitType = ((object)this.View.Model.GetValue(FCONTACTUNITTYPE)).ToString();
            if (StringUtils.EqualsIgnoreCase(contactUnitType, "BD_Supplier"))
            {
                formId = "BD_Supplier";
            }
            else if (StringUtils.EqualsIgnoreCase(contactUnitType, "BD_Customer"))
            {
                formId = "BD_Customer";
            }
            else if (StringUtils.EqualsIgnoreCase(contactUnitType, "BD_Department"))
            {
                formId = "BD_Department";
            }
            else if (StringUtils.EqualsIgnoreCase(contactUnitType, "BD_Empinfo"))
            {
                formId = "BD_Empinfo";
            }
            else if (StringUtils.EqualsIgnoreCase(contactUnitType, "FIN_OTHERS"))
            {
                formId = "FIN_OTHERS";
            }
            return formId;
        }

        /// <summary>
        /// 多选联系单位
        /// </summary>
        private void MultiSeleContact()
        {
            // 获取往来单位类型FormId
            string formId = this.GetContactTypeFormId();
            // 未维护往来单位类型，则不弹单
            if (formId.Trim().Length == 0)
            {
                // When there is no known contact type, the multi-select field is cleared and no
                // list opens.
                this.View.Model.SetValue("FCONTACTUNITMUL", string.Empty);
                this.View.UpdateView("FCONTACTUNITMUL");
                return;
            }
            // canClear decides whether the list is limited to the settle orgs. It is turned off
            // for an empty settle org, for BD_Empinfo, and for a type whose StrategyType is 1.
            bool canClear = true;
            string organInfo = Convert.ToString(this.View.Model.GetValue("FSETTLEORGID"));
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(organInfo))
                canClear = false;
            if (IsEmpinfo())
            {
                canClear = false;
            }
            if ((IsCustomer() && CustomerType == 1) || (IsSupplyer() && SupplyerType == 1) || (StringUtils.EqualsIgnoreCase(((object)this.View.Model.GetValue(FCONTACTUNITTYPE)).ToString(), "BD_Department") && DepartmentType == 1) || (StringUtils.EqualsIgnoreCase(((object)this.View.Model.GetValue(FCONTACTUNITTYPE)).ToString(), "FIN_OTHERS") && OthersType == 1))
            {
                canClear = false;
            }
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = formId;
            listShowParameter.ParentPageId = View.PageId;
            listShowParameter.MultiSelect = true;
            listShowParameter.IsShowApproved = true;
            listShowParameter.PageId = Guid.NewGuid().ToString();
            // The saved form size is used only when both width and height are above zero.
            FormParaSetting formParaSetting = UserParamterServiceHelper.LoadFormParaSetting(base.Context, formId);
            if (formParaSetting != null && formParaSetting.Width > 0.0 && formParaSetting.Heigth > 0.0)
            {
                listShowParameter.Height = (int)formParaSetting.Heigth;
                listShowParameter.Width = (int)formParaSetting.Width;
            }
            listShowParameter.IsSaveFormSize = true;
            listShowParameter.OpenStyle.ShowType = ShowType.Modal;
            listShowParameter.IsLookUp = true;
            if (canClear)
            {
                // The raw FSETTLEORGID text is passed as the list's use orgs, without the numeric
                // filtering of ToSafeIdList.
                listShowParameter.MutilListUseOrgId = organInfo;
            }
            this.View.ShowForm(listShowParameter, delegate (FormResult result)
            {
                object returnData = result.ReturnData;
                // Only a selected-row collection is handled. Closing the list without rows leaves
                // FCONTACTUNITMUL unchanged.
                if (returnData is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection collection = returnData as ListSelectedRowCollection;
                    List<string> gridNumbers = new List<string>();
                    if (collection != null && collection.Count > 0)
                    {
                        foreach (var item in collection)
                        {
                            // The numbers are joined in selection order. For example, rows C001
                            // and C002 give "C001,C002".
                            gridNumbers.Add(item.Number);
                        }
                        this.View.Model.SetValue("FCONTACTUNITMUL", String.Join(",", gridNumbers));
                        this.View.UpdateView("FCONTACTUNITMUL");
                    }
                }
            });
        }

        protected bool IsEmpinfo()
        {
            bool isCustomer = false;
            // True when the contact type is BD_Empinfo, ignoring case. MultiSeleContact uses it to
            // drop the org limit.
            string contactUnitType = ((object)this.View.Model.GetValue(FCONTACTUNITTYPE)).ToString();
            if (StringUtils.EqualsIgnoreCase(contactUnitType, "BD_Empinfo"))
            {
                isCustomer = true;
            }
            return isCustomer;
        }

        protected bool IsCustomer()
        {
            bool isCustomer = false;
            // True when the contact type is BD_Customer, ignoring case.
            string contactUnitType = ((object)this.View.Model.GetValue(FCONTACTUNITTYPE)).ToString();
            if (StringUtils.EqualsIgnoreCase(contactUnitType, "BD_Customer"))
            {
                isCustomer = true;
            }
            return isCustomer;
        }

        protected bool IsSupplyer()
        {
            bool isCustomer = false;
            // True when the contact type is BD_Supplier, ignoring case.
            string contactUnitType = ((object)this.View.Model.GetValue(FCONTACTUNITTYPE)).ToString();
            if (StringUtils.EqualsIgnoreCase(contactUnitType, "BD_Supplier"))
            {
                isCustomer = true;
            }
            return isCustomer;
        }

        /// <summary>
        /// Applies the same material, group and use-org conditions as BeforeF7Select when a number
        /// is typed straight into a field. No temp-table filter is added here.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // 需要做组织过滤的字段集合

            switch (e.BaseDataFieldKey.ToUpperInvariant())
            {
                case "FMATERIALIDFROM":
                case "FMATERIALIDTO":
                    // Typed material numbers resolve only to rows whose create org equals their
                    // use org.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Filter))
                    {
                        e.Filter = $" FCreateOrgId = FUseOrgId ";
                    }
                    else
                    {
                        e.Filter += $" AND FCreateOrgId = FUseOrgId  ";
                    }
                    break;
                case "FCONTACTUNITFROM":
                case "FCONTACTUNITTO":
                    //遵循禁用集团客户数据属性
                    if (this.View.Model.BillBusinessInfo.GetField("FGroupCustomer") != null && BillExtension.GetValue<bool>(this.View.Model, "FGroupCustomer", 0, false) && StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Customer"))
                    {
                        // Same group-customer rule as the lookup handler, applied to the
                        // typed-number filter.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Filter))
                        {
                            e.Filter += " FIsGroup='1' ";
                        }
                        else
                        {
                            e.Filter += " AND FIsGroup='1' ";
                        }
                    }
                    //往来单位类型为上述系统类型时，不再追加组织过滤
                    if ((StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue("FCONTACTUNITTYPE")), "BD_Customer") && CustomerType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue("FCONTACTUNITTYPE")), "BD_Supplier") && SupplyerType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue("FCONTACTUNITTYPE")), "BD_Department") && DepartmentType == 1) ||
                        (StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue("FCONTACTUNITTYPE")), "FIN_OTHERS") && OthersType == 1) ||
                        StringUtils.EqualsIgnoreCase(Convert.ToString(this.View.Model.GetValue(FCONTACTUNITTYPE)), "BD_Empinfo"))
                    {
                        // Types whose StrategyType is 1, and BD_Empinfo, get no org condition.
                        return;
                    }
                    // Only numeric settle-org ids go into the FUseOrgId condition. An empty result
                    // adds no condition.
                    string organInfo = ToSafeIdList(Convert.ToString(this.View.Model.GetValue("FSETTLEORGID")));
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(organInfo))
                        return;

                    // ER_MatchFilter leaves out the use-org condition for typed numbers, just as
                    // the lookup handler does.
                    if (this.View.Model.BillBusinessInfo.GetForm().Id != "ER_MatchFilter")
                    {
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Filter))
                        {
                            e.Filter = $" FUseOrgId in ({organInfo}) ";
                        }
                        else
                        {
                            e.Filter += $" AND FUseOrgId in ({organInfo}) ";
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 新建数据后默认当前组织为结算组织
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // The current organization is set as settle org only when StartDateInfos has a row for
            // it. This keeps the default within the combo filled by BindComboxOrg.
            if (StartDateInfos != null && StartDateInfos.Any(p => Convert.ToInt64(p["ForgID"]) == this.View.Context.CurrentOrganizationInfo.ID))
            {
                this.View.Model.SetValue("FSETTLEORGID", (Object)this.View.Context.CurrentOrganizationInfo.ID);
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The temp tables are loaded after binding, so BeforeF7Select can use them once the
            // user opens a lookup.
            baseDataTempTable = GetBaseDataTempTable();

            // If FIsOpenBill exists, is true and its control is hidden, FOpenMatchStatus is set to
            // "C" and the flag is cleared.
            if (this.View.Model.BusinessInfo.ContainsKey("FIsOpenBill") &&
                Convert.ToBoolean(this.View.Model.GetValue("FIsOpenBill")) &&
                !this.View.GetControl("FIsOpenBill").Visible)
            {
                this.View.Model.SetValue("FOpenMatchStatus", "C");
                this.View.Model.SetValue("FIsOpenBill", false);
            }
        }

        /// <summary>
        /// 绑定数据前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            // Builds the default FBillSelect value as a comma-separated list of form ids with a
            // trailing comma.
            string billselect = "";
            bool defaulBillselect = true;
            IEnumerable<MatchBillSelect> list;
            // On AR_BADDEBTRECOVERFILTER every configuration entry is taken. On other forms only
            // entries whose IsSelect is "1" are taken.
            if (this.View.Model.BusinessInfo.GetForm().Id.Equals("AR_BADDEBTRECOVERFILTER"))
            {
                list = _configs.ObjectInfo.Select(r => r);
            }
            else
            {
                list = _configs.ObjectInfo.Where(r => r.IsSelect == "1");
            }

            foreach (MatchBillSelect matchBillSelect in list)
            {
                // ER_HisBorrow is left out here, as in BindComboxByKey, so the default never names
                // a value the combo lacks.
                if (!StringUtils.EqualsIgnoreCase(matchBillSelect.BillFromId, "ER_HisBorrow"))//都没有费用借批的单据
                {
                    // For example, selected entries AR_A and AR_B give "AR_A,AR_B,". The trailing
                    // comma is removed when the value is set.
                    billselect = billselect + matchBillSelect.BillFromId + ",";
                }
            }
            // The form id is tested as a substring of the joined text, so both named filter forms
            // enter this block.
            if ("AR_RecMatchFilter,AP_PayMatchFilter".Contains(this.View.BusinessInfo.GetForm().Id))
            {
                //历史选择的单据类型仍在当前配置中时，保留历史选择
                string allList = string.Join(",", _configs.ObjectInfo.Select(r => r.BillFromId).ToArray());
                // The earlier FBillSelect value is kept when any non-blank entry of it occurs in
                // the joined list of all configured ids.
                String[] oldBillSelectList = ((Object)this.View.Model.DataObject["FBillSelect"]).ToString().Split(',');
                foreach (string bill in oldBillSelectList)
                {
                    if (allList.Contains(bill) && !string.IsNullOrWhiteSpace(bill))
                    {
                        defaulBillselect = false;
                        break;
                    }
                }
            }
            if (defaulBillselect)
            {
                // Writes the default selection only when no earlier selection was kept, and strips
                // the final comma.
                this.View.Model.SetValue("FBillSelect", billselect.Remove(billselect.Length - 1, 1));
            }

            //核销方向为1时隐藏费用单据选项
            if (_billDirection.Equals("1"))
            {
                // Direction "1" hides the expense-bill option on every form.
                this.View.GetControl("FIsExpenseBill").Visible = false;
            }

            if (!"AR_RecMatchFilter,AP_PayMatchFilter".Contains(this.View.BusinessInfo.GetForm().Id))
            {
                // On forms outside the two named ones, direction "-1" hides the expense-bill
                // option and the FPAYORGFrom and FPAYORGTo range.
                if (_billDirection.Equals("-1"))
                {
                    this.View.GetControl("FIsExpenseBill").Visible = false;
                    this.View.GetControl("FPAYORGFrom").Visible = false;
                    this.View.GetControl("FPAYORGTo").Visible = false;
                }
            }

            //对SCM不显示
            if (Context.ProductEdition == 1)
            {
                //SCM核销过滤界面结算组织不可输入
                this.View.GetControl("FSETTLEORGID").Enabled = false;
                // With ProductEdition 1 the settle org cannot be edited, and on AR_RecMatchFilter
                // the group-customer flag is also disabled.
                if (this.View.BusinessInfo.GetForm().Id.Equals("AR_RecMatchFilter"))
                {
                    this.View.GetControl("FGroupCustomer").Enabled = false;
                }
            }
        }

        /// <summary>
        /// 更新单据体数据前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // After the base handling, IsStartDateRight can cancel an update that clears
            // FDateFrom.
            base.BeforeUpdateValue(e);
            //开始日期不允许为空
            IsStartDateRight(e);
        }

        #region 方法
        /// <summary>
        /// 获取各组织的开始日期
        /// </summary>
        /// <param name="para"></param>
        protected void GetStartDate(MatchParameters para)
        {
            // Uses the merged permission organizations as the orgs to query, so it must run after
            // lstOrginfos is built in OnInitialize.
            List<long> orgids = lstOrginfos.Select(p => Convert.ToInt64(p.ID)).ToList();
            // Defaults to AP and APStartDate. Any parent form id that contains "AR", such as
            // AR_RecSpecial, switches to AR and ARStartDate.
            SystemKey = "AP";
            StartDateKey = "APStartDate";
            string formid = this.View.ParentFormView.Model.BusinessInfo.GetForm().Id;
            if (formid.Contains("AR"))
            {
                SystemKey = "AR";
                StartDateKey = "ARStartDate";
            }
            // Type "5" reads start dates by org list from a separate service. Other types read the
            // StartDateKey parameter of SystemKey, passing 0 with the org ids.
            if (para.MatchType == "5")//多组织核销时使用不同的开始日期表取值
            {
                StartDateInfos = CommonServiceHelper.GetSystermStartDateByOrgList(this.Context, orgids);
            }
            else
            {
                StartDateInfos = CommonServiceHelper.GetParamterByCtgOrgAcct(this.Context, this.SystemKey, 0, orgids, this.StartDateKey);
            }
        }

        /// <summary>
        /// 绑定组织下拉列表
        /// </summary>
        /// <param name="orginfos">组织列表对象</param>
        /// <param name="key">需要绑定列表的key</param>
        private void BindComboxOrg(List<OrganizationInfo> orginfos, string key)
        {
            // Adds only the permission orgs that have a start date row, comparing ids as strings.
            // For example, orgs 1, 2 and 3 with rows for 1 and 3 give a combo with 1 and 3.
            List<EnumItem> items = new List<EnumItem>();
            if (orginfos != null && orginfos.Count > 0)
            {
                EnumItem item;
                foreach (OrganizationInfo orginfo in orginfos)
                {
                    if (StartDateInfos.Any(p => ((Object)p["ForgID"]).ToString() == orginfo.ID.ToString()))
                    {
                        item = new EnumItem();
                        item.EnumId = orginfo.ID.ToString();
                        item.Value = orginfo.ID.ToString();
                        item.Caption = new LocaleValue(orginfo.Name, this.View.Context.UserLocale.LCID);
                        items.Add(item);
                    }
                }
            }
            // The combo items are always replaced. With no orgs given, the combo ends up empty.
            ComboFieldEditor filedEditor = this.View.GetControl<ComboFieldEditor>(key);
            filedEditor.SetComboItems(items);
        }

        /// <summary>
        /// 绑定过滤选择单据
        /// </summary>
        /// <param name="configs"></param>
        /// <param name="controlKey"></param>
        private void BindComboxByKey(List<MatchBillSelect> configs, string controlKey)
        {
            // Turns each configuration entry except ER_HisBorrow into a combo item, using
            // BillFromId as id and value and BillName as caption. An empty or null list clears the
            // combo.
            List<EnumItem> items = new List<EnumItem>();
            if (configs != null && configs.Count > 0)
            {
                EnumItem item;
                foreach (MatchBillSelect c in configs)
                {
                    if (!StringUtils.EqualsIgnoreCase(c.BillFromId, "ER_HisBorrow"))//都没有费用借批的单据
                    {
                        item = new EnumItem();
                        item.EnumId = c.BillFromId;
                        item.Value = c.BillFromId;
                        item.Caption = c.BillName;
                        items.Add(item);
                    }
                }

            }
            ComboFieldEditor filedEditor = this.View.GetControl<ComboFieldEditor>(controlKey);
            filedEditor.SetComboItems(items);
        }

        /// <summary>
        /// 获取FormId
        /// </summary>
        /// <returns></returns>
        protected string GetPermissionFormID()
        {
            // Both inner clear forms are mapped to their special inner ids. Every other parent
            // form id is returned unchanged. Reading ParentFormView means a parent view must
            // exist.
            string baseFormID = this.View.ParentFormView.Model.BusinessInfo.GetForm().Id;
            string currFormID = baseFormID.Equals("AP_InnerIVClear")
                ? "AP_PaySpecialInner"
                : baseFormID;
            currFormID = currFormID.Equals("AR_InnerIVClear")
                ? "AR_PaySpecialInner"
                : currFormID;
            return currFormID;
        }

        /// <summary>
        /// 字段值变属性变动后触发
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            // The range sync runs before the start-date update for each changed field.
            base.DataChanged(e);
            this.SetDataToByFrom(e.Field.Key);
            SetFSatrtDate(e);

        }

        /// <summary>
        /// 截止值为空时，设置与起始值相同
        /// </summary>
        /// <param name="sFieldKEy"></param>
        protected void SetDataToByFrom(string sFieldKEy)
        {
            // Derives the matching To key by replacing "From". For example, FPurchaserFrom gives
            // FPurchaserTo.
            DynamicObject oldData = this.View.Model.GetValue(sFieldKEy) as DynamicObject;
            string keyTo = sFieldKEy.Replace("From", "To");
            // When a From field changes and its To field is empty, the To field takes the same
            // value.
            if (sFieldKEy.Contains("From"))
            {
                DynamicObject newData = this.View.Model.GetValue(keyTo) as DynamicObject;
                if (newData == null)
                {
                    this.View.Model.SetValue(keyTo, oldData);
                }
            }
            // Any key containing FCONTACTUNIT is checked here. For FCONTACTUNITTYPE, or a To key
            // that Replace leaves unchanged, the two objects are not both distinct base-data rows,
            // so nothing changes.
            if (sFieldKEy.Contains("FCONTACTUNIT"))
            {
                DynamicObject newData = this.View.Model.GetValue(keyTo) as DynamicObject;
                if (oldData != null && newData != null)
                {
                    string fromNumber = Convert.ToString(oldData["Number"]);
                    string toNumber = Convert.ToString(newData["Number"]);
                    // If the From number sorts after the To number, To is raised to From. For
                    // example, From C010 and To C002 set To to C010.
                    if (String.Compare(fromNumber, toNumber) > 0)
                    {
                        this.View.Model.SetValue(keyTo, oldData);
                    }



                }
            }

        }

        /// <summary>
        /// 根据结算组织带出开始日期规则：以最大开始日期为准
        /// </summary>
        /// <param name="e"></param>
        protected void SetFSatrtDate(DataChangedEventArgs e)
        {
            // Runs only for changes to FSETTLEORGID, and needs StartDateInfos to have at least one
            // row.
            if (!e.Field.Key.Equals("FSETTLEORGID"))
                return;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(StartDateInfos) ||
                StartDateInfos.Count <= 0)
                return;
            // The new value is taken as a comma-separated list of org ids.
            string orgid = ((Object)e.NewValue).ToString();
            List<string> settleOrgIds = orgid.ToList(",");

            for (int i = 0; i < settleOrgIds.Count; i++)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(settleOrgIds[i]))
                {
                    // Looks up each org's start row by FORGID. Orgs without a row leave starteDate
                    // as it was.
                    DynamicObject setegOrgInfo = StartDateInfos.Where(p => Convert.ToInt64(p["FORGID"]).Equals(Convert.ToInt64(settleOrgIds[i]))).FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(setegOrgInfo))
                    {
                        DateTime startDate = Convert.ToDateTime(setegOrgInfo["FVALUE"]);
                        // The first org seeds the value and later orgs raise it. For example,
                        // start dates d1 before d2 give d2. If the first org has no row, the
                        // comparison starts from the value held before this call.
                        if (i == 0)
                            starteDate = startDate;
                        if (startDate > starteDate)
                            starteDate = startDate;
                    }
                }
            }
            // FDateFrom is written even when no org matched, and then receives the starteDate
            // still held from before.
            this.Model.SetValue("FDateFrom", (Object)starteDate);
        }
        #endregion

        #region 校验
        /// <summary>
        /// 校验开始日期不为空
        /// </summary>
        /// <param name="e"></param>
        protected void IsStartDateRight(BeforeUpdateValueEventArgs e)
        {
            // Only FDateFrom is checked. A null or blank value shows the message and cancels the
            // update, so the old date stays.
            if (!e.Key.Equals("FDateFrom"))
                return;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
            {
                this.View.ShowMessage(ResManager.LoadKDString("开始日期不能为空", "003192000014953", SubSystemType.FIN));
                e.Cancel = true;
            }
        }
        #endregion

        /// <summary>
        /// 单击TreeView节点时重新设置过滤表格的行
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            // Type 5 has no filter grid rows built, so it is skipped. Note that the plain grid is
            // given rows through SetFilterRows.
            if (!MatchType_View.Equals("5"))//核销过滤
            {
                // The rows come from the model's current filter objects, so both grids show the
                // rows of the node that was clicked.
                BatchFilterGrid batchFilterGrid = this.View.GetControl<BatchFilterGrid>(CommonFilterConst.ControlKey_BatchFilterGrid);
                batchFilterGrid.SetFilterRows(((FilterObject)((ICommonFilterModelService)this.Model).BatchFilterObject).GetFilterRows());
                FilterGrid filterGrid = this.View.GetControl<FilterGrid>(CommonFilterConst.ControlKey_FilterGrid);
                filterGrid.SetFilterRows(((ICommonFilterModelService)this.Model).FilterObject.GetFilterRows());
            }

        }

        /// <summary>
        /// 组装通过临时表过滤的sql语句
        /// </summary>
        /// <param name="type"></param>
        /// <param name="baseDataTempTable"></param>
        /// <returns></returns>
        protected string GetFilterSQLByTempBaseDataTable(string type, List<BaseDataTempTable> baseDataTempTable)
        {
            // Returns an empty string when the type is not one of the five mapped ones or no temp
            // table has that form id. Callers then add no condition.
            StringBuilder condition = new StringBuilder();
            var wheres = baseDataTempTable.Where(P => P.BaseDataFormId == type);
            if (wheres != null)
            {
                string localFildeMapping = string.Empty;
                // The local column that each form id is matched against: FCUSTID, FSUPPLIERID,
                // FDEPTID, FID or FENTRYID.
                switch (type)
                {
                    case "BD_Customer":
                        localFildeMapping = "FCUSTID";
                        break;
                    case "BD_Supplier":
                        localFildeMapping = "FSUPPLIERID";
                        break;
                    case "BD_Department":
                        localFildeMapping = "FDEPTID";
                        break;
                    case "FIN_BusinessStaff":
                        localFildeMapping = "FID";
                        break;
                    case "BD_OperatorGroup":
                        localFildeMapping = "FENTRYID";
                        break;
                }
                if (!string.IsNullOrWhiteSpace(localFildeMapping))
                {
                    foreach (var item in wheres)
                    {
                        // Each matching temp table adds one EXISTS clause, and they are joined
                        // with AND.
                        if (condition.Length > 0)
                            condition.Append(" AND ");
                        // For example, a customer temp table T1 with key FID gives EXISTS(SELECT 1
                        // FROM T1 DEP WHERE DEP.FID= FCUSTID), with the extra whitespace kept in
                        // the text.
                        condition.AppendFormat(" EXISTS(\r\n\t                                            SELECT 1 FROM {0} DEP WHERE DEP.{1}= {2}  \r\n                                            )", item.TempTable, item.PKFieldName, localFildeMapping);
                    }
                }
            }
            return condition.ToString();
        }

        /// <summary>
        /// 获取基础资料数据权限临时表，作为单据的数据权限过滤
        /// </summary>
        /// <returns></returns>
        protected List<BaseDataTempTable> GetBaseDataTempTable()
        {
            // The four filter forms are mapped to the same form ids as in ChooseMatchType before
            // the permission service is asked. Any other form uses its own id.
            List<BaseDataTempTable> bigobjects = null;
            var form = this.View.BusinessInfo.GetForm().Id;
            if (this.View.BusinessInfo.GetForm().Id == "AR_RecMatchFilter")
            {
                form = "AR_RecSpecial";
            }
            else if (this.View.BusinessInfo.GetForm().Id == "AP_PayMatchFilter")
            {
                form = "AP_PaySpecial";
            }
            else if (this.View.BusinessInfo.GetForm().Id == "AR_BillingMatchFilter")
            {
                form = "AR_BillingSpecial";
            }
            else if (this.View.BusinessInfo.GetForm().Id == "AP_BillingMatchFilter")
            {
                form = "AP_BillingSpecial";
            }
            // The permission service returns the base-data temp tables for that form, and
            // AfterBindData stores the result in baseDataTempTable.
            bigobjects = ServiceFactory.GetService<IPermissionService>(this.View.Context).GetBaseDataTempTable(this.View.Context, form);
            return bigobjects;
        }

    }
}
