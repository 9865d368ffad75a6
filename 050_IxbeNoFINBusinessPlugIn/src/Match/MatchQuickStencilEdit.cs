/*
 * Builds a quick write-off screen with a debit grid and a credit grid. The columns of these grids
 * are cloned at runtime from two source bill forms, and each key gets a "D" or "C" suffix.
 * OnSetBusinessInfo clones the fields and OnSetLayoutInfo clones their appearances, adds the match
 * columns and creates the grids. BeforeBindData then reads the caller's bill ids and the saved
 * quick-match settings, and fills the grids through GetQuickBillData, which also keeps each side's
 * query rows in DebitDate or CrebitDate. The verify button copies the grid ticks back into those
 * rows, starts network control per organization, calls the quick match service and commits the
 * network control afterwards.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Model.ListFilter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.ARAP;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using Kingdee.BOS.Core.Validation;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    /// <summary>
    /// Derived screens change the behaviour by overriding MatchType, MatchWizardFromId,
    /// FilterFromId and PermissonFormID, and the empty hooks ResultRowData, SelectReverse and
    /// SetSumFieldValue. Many methods below read these values instead of fixed form ids. The filter
    /// buttons are the exception: they pick forms from MatchType directly.
    /// </summary>
    [Description("快速核销业务")]
    public class MatchQuickStencilEdit : MatchPublicBillEdit
    {
        /// <summary>
        /// 核销类型：1:应付核销；2：应收核销 3：发票核销，暂时不支持核销余额
        /// </summary>
        protected virtual string MatchType
        {
            // "3" is neither "1" nor "5". So DebitFromId and CebitFromId resolve to the receivable
            // side, and the verify button sets the match method id to 60.
            get { return "3"; }
        }

        /// <summary>
        /// 生成业务单据日期1
        /// </summary>
        protected DateTime MinGenBussinessDate { get; set; }

        protected Dictionary<string, Action<string, string, DynamicObject, int>> SetFieldValue;

        #region 核销界面基础数据
        /// <summary>
        /// Working copy of the form's business info, which receives the cloned and suffixed fields.
        /// CreateLayoutInfo and CreateFieldApp look fields up here by their suffixed keys, so it
        /// must be filled in OnSetBusinessInfo before OnSetLayoutInfo uses it.
        /// </summary>
        private BusinessInfo _businessInfo;
        /// <summary>
        /// Working copy of the layout. SetColumnVisiable, CreateGrid and BeforeBindData read the
        /// entry appearances held inside it.
        /// </summary>
        private LayoutInfo _layoutInfo;
        protected List<long> lstOrgPermisinfosAll;  // 有组织数据权限的 财务组织
        protected DynamicObjectCollection permissionOrgSettleInfos;  // 有组织权限的结算组织 集合 
        protected List<long> lstSettlesOrgPermissionIDs; //有查看权限的结算组织ID集合
        protected FilterParameter DebitFilterPara
        {
            get { return _debitFilterPara; }
            set { _debitFilterPara = value; }
        }
        protected FilterParameter CreditFilterPara
        {
            get { return _creditFilterPara; }
            set { _creditFilterPara = value; }
        }
        /// <summary>
        /// Last filter returned by the debit filter dialog. While both this and the credit filter
        /// are null, refreshData falls back to the default filter, and NetworkControl and
        /// SetGenBussinessDate take organizations only from a filter that is set.
        /// </summary>
        private FilterParameter _debitFilterPara;   //存储借方的过滤参数
        private FilterParameter _creditFilterPara;  //存储贷方的过滤参数

        /// <summary>
        /// Visible columns of the saved debit filter scheme, in scheme order. SetColumnVisiable
        /// uses the position of a key in this list as the column's tab order.
        /// </summary>
        protected List<ColumnField> fieldDebit;
        protected List<ColumnField> fieldCrebit;

        private FormOperation formOperation;
        private CheckResult CheckResult;
        protected LayoutInfo layoutInfo_ParentD;
        protected LayoutInfo layoutInfo_ParentC;
        protected string parent_settleOrgId;
        private bool isRefresh;

        /// <summary>
        /// 转换的表单Id
        /// </summary>
        protected virtual string MatchWizardFromId
        {
            get { return "AP_PayMatck"; }
        }

        #endregion

        #region 快速核销所需基础数据
        /// <summary>
        /// Quick match settings per side. BeforeBindData fills only the side the parent form
        /// belongs to and leaves the other null, and refreshData reloads from whichever config
        /// exists.
        /// </summary>
        protected QuickParam quickParamConfigD { get; set; }   //存储借方快速核销配置参数
        protected QuickParam quickParamConfigC { get; set; }   //存储贷方快速核销配置参数
        #endregion

        #region 过滤产生的核销参数

        /// <summary>
        /// 对账截至日期
        /// </summary>
        public DateTime MaxDate
        {
            get { return _maxDate; }
            set { _maxDate = value; }
        }
        /// <summary>
        /// 借方单据类型
        /// </summary>
        public string DebitFromId
        {
            get
            {
                if (MatchType == "1")
                {
                    return "AP_Payable";
                }
                return "AR_receivable";
            }
        }
        /// <summary>
        /// 贷方单据类型
        /// </summary>
        public string CebitFromId
        {
            get
            {
                if (MatchType == "1")
                {
                    return "AP_PAYBILL";
                }
                return "AR_RECEIVEBILL";
            }
        }
        #endregion

        protected virtual string FilterFromId
        {
            get { return "AP_PayMatchFilter"; }
        }

        /// <summary>
        /// 权限表单ID
        /// </summary>
        protected virtual string PermissonFormID
        {
            get { return "AP_PaySpecial"; }
        }

        /// <summary>
        /// Filled with "D" then "C" by the constructor. AddCustomField walks this list, so each
        /// match column is made once per grid.
        /// </summary>
        public List<string> Suffixs = new List<string>();
        public List<string> showBaseField = new List<string>();
        public List<string> AmountFields = new List<string> ();
        public List<string> AmountCurFields = new List<string> ();
        public List<string> AmountLocalFields = new List<string> ();
        public List<string> AmountSetLocalFields = new List<string> ();
        public List<string> QTYFields = new List<string> ();
        public List<string> PriceFields = new List<string> ();
        public List<string> sumField = new List<string>();

        /// <summary>
        /// Key of the header field holding the business date for the generated bills.
        /// IsAllowSelected, SetGenBussinessDate, SetGenBussinessWhenBeforeUpdate and Match all read
        /// it.
        /// </summary>
        protected string FGenDate = "FGenDate";

        /// <summary>
        /// Suffix added to every cloned debit key. Later code drops it with Key.Remove(Key.Length -
        /// 1, 1), which restores the source key only because each suffix is one character: "FDATED"
        /// becomes "FDATE".
        /// </summary>
        protected string DebitSuffix = "D";
        protected string CrebitSuffix = "C";
        /// <summary>
        /// Copies of the source forms' field appearances, made in OnSetBusinessInfo and kept for
        /// OnSetLayoutInfo, so both passes walk the same appearance lists.
        /// </summary>
        protected List<FieldAppearance> listAppD = new List<FieldAppearance>();
        protected List<FieldAppearance> listAppC = new List<FieldAppearance>();

        #region 组织关账与启用
        /// <summary>
        /// 财务组织关账日期
        /// </summary>
        protected Dictionary<long, DateTime> CloseDateInfos = new Dictionary<long, DateTime>();
        /// <summary>
        /// 财务组织启用日期
        /// </summary>
        protected Dictionary<long, DateTime> StartDateInfos = new Dictionary<long, DateTime>();
        /// <summary>
        /// Earliest allowed generation date per organization id, filled by SetDateValueForOrgID and
        /// read by GetManClosDate. SetGenBussinessDate returns at once while it is empty.
        /// </summary>
        protected Dictionary<long, DateTime> SetCloseDateValueByOrgID
        {
            get { return _closeDateValueByOrgID; }
            set { _closeDateValueByOrgID = value; }
        }
        private Dictionary<long, DateTime> _closeDateValueByOrgID = new Dictionary<long, DateTime>();
        #endregion

        /// <summary>
        /// Base data fields cloned into each grid, collected by CreateBusinessInfo. AddBaseValue
        /// preloads the objects these fields reference before grid rows are written.
        /// </summary>
        private List<BaseDataField> dBaseDateFieldDic = new List<BaseDataField>();
        private List<BaseDataField> cBaseDateFieldDic = new List<BaseDataField>();
        /// <summary>
        /// Maps each suffixed base data field key to a second map, from referenced object id text
        /// to the loaded object. SetEntityData fills a base data cell only when its id is found
        /// here.
        /// </summary>
        private Dictionary<string, Dictionary<string, DynamicObject>> dBaseDateFieldValueDic = new Dictionary<string, Dictionary<string, DynamicObject>>();
        private Dictionary<string, Dictionary<string, DynamicObject>> cBaseDateFieldValueDic = new Dictionary<string, Dictionary<string, DynamicObject>>();
        /// <summary>
        /// Bill ids and entry ids passed in by the opening form under "MatchFids" and
        /// "MatchFEntryIds". BeforeBindData loads data only when the id list has entries, and
        /// GetQuickParam copies the entry ids into every config it builds.
        /// </summary>
        protected List<string> fidList = new List<string>();    //存储借方过滤表单单据ID
        protected List<string> fentryidList = new List<string>();    //存储借方过滤表单单据ID

        /// <summary>
        /// Suffixed keys of the eight match columns per grid. SetColumnVisiable skips these keys,
        /// so a saved column scheme never hides or reorders them.
        /// </summary>
        private List<string> addDFieldList = new List<string>();    //存储借方自定义字段
        private List<string> addCFieldList = new List<string>();    //存储贷方自定义字段

        private List<string> FormIds = new List<string>() { "AP_PAYBILL", "AP_REFUNDBILL", "AR_RECEIVEBILL", "AR_REFUNDBILL" };

        protected string DebitEntryKey = "FDebitEntry";
        protected string CreditEntryKey = "FCreditEntry";
        protected string MatchScheme = "FMatchScheme";
        //借方过滤数据存储
        protected Dictionary<string, DynamicObjectCollection> DebitDate = new Dictionary<string, DynamicObjectCollection>();
        //贷方过滤数据存储
        protected Dictionary<string, DynamicObjectCollection> CrebitDate = new Dictionary<string, DynamicObjectCollection>();

        private DateTime _maxDate = default(DateTime);  //对账截至日期

        /// <summary>
        /// Id of the chosen match scheme. It is read from FMatchScheme at each toolbar click, and 0
        /// means no scheme is chosen.
        /// </summary>
        public long SelectedSchemeId;

        /// <summary>
        /// The amount lists decide which precision each copied amount gets in SetEntityData.
        /// AmountFields and AmountCurFields are rounded with the row's FAmountDigits;
        /// AmountLocalFields and AmountSetLocalFields are rounded with FAmount_LCDigits.
        /// AddCustomField also hangs each list under its own currency field.
        /// </summary>
        public MatchQuickStencilEdit()
        {
            #region 金额类型字段
            AmountFields.Add("FALLAMOUNTFOR");
            AmountFields.Add("FTaxAmountFor");
            AmountFields.Add("FMATCHNOTAXAMOUNT");
            AmountFields.Add("FPAYAMOUNTFOR");
            AmountFields.Add("FNOTWRITTENOFFAMOUNTFOR_P");
            AmountFields.Add("FRELATEHADPAYAMOUNT_P");
            AmountFields.Add("FRECTOTALAMOUNTFOR");
            AmountFields.Add("FRECEIVEAMOUNTFOR_H");

            AmountLocalFields.Add("FTaxAmount");
            AmountLocalFields.Add("FALLAMOUNT");
            AmountLocalFields.Add("FNOTAXAMOUNT");
            AmountLocalFields.Add("FPAYAMOUNT");
            AmountLocalFields.Add("FRECTOTALAMOUNT");
            AmountLocalFields.Add("FRECEIVEAMOUNT");
            AmountLocalFields.Add("FRECEIVEAMOUNT_H");

            AmountCurFields.Add("FREALRECAMOUNTFOR");
            AmountCurFields.Add("FREALRECAMOUNTFOR_D");
            AmountCurFields.Add("FSETTLERECAMOUNTFOR");
            AmountCurFields.Add("FRECAMOUNTFOR");
            AmountCurFields.Add("FRECAMOUNTFOR_E");

            AmountSetLocalFields.Add("FRECAMOUNT");
            AmountSetLocalFields.Add("FREALRECAMOUNT_H");
            #endregion

            Suffixs.Add(DebitSuffix);   //D
            Suffixs.Add(CrebitSuffix);
        }
        /// <summary>
        /// Passes the opening form's name to the license check for view-only operations. The name
        /// is "" when any link of the metadata chain is null.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            var formId = "";
            if (e.OpenParameter?.FormMetaData?.BusinessInfo?.GetForm()?.Name != null)
            {
                formId = e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name.ToString();
            }
            LicenseVerifier.CheckViewOnlyOperation(e.Context, formId);
        }
        private bool firstEntry = true;
        /// <summary>
        /// 表单绑定数据前事件
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            // Reading the open parameters and loading the grids happens on the first bind only.
            // The flag is cleared before any work is done, so a failure here is not run again on a
            // later bind. The permission lookups after this block run on every bind.
            if (firstEntry)
            {
                try
                {
                    firstEntry = false;
                    fidList = this.View.OpenParameter.GetCustomParameter("MatchFids") as List<string>;
                    fentryidList = this.View.OpenParameter.GetCustomParameter("MatchFEntryIds") as List<string>;
                    string parentformID = this.View.OpenParameter.GetCustomParameter("ParentformID").ToString();
                    this.parent_settleOrgId = this.View.OpenParameter.GetCustomParameter("parent_SettleOrgID").ToString();
                    object objdirection = this.View.OpenParameter.GetCustomParameter("Direction");
                    // isNew true loads the user's saved quick-match header and entries, together
                    // with the visible fields of both grids. The two filter scheme ids in the
                    // result then choose the column set of each grid.
                    QuickParam q = GetQuickParam(fidList, this._layoutInfo.GetEntityAppearance(this.DebitEntryKey).Layoutinfo.GetFieldAppearances(), this._layoutInfo.GetEntityAppearance(this.CreditEntryKey).Layoutinfo.GetFieldAppearances(), parentformID, true, objdirection);
                    this.fieldDebit = this.GetDefaultField(this.DebitFromId, q.h_ffilterschemeId1); //借方字段
                    if (this.fieldDebit != null)
                    {
                        List<string> newfieldList = this.fieldDebit.Select(f => { return f.Key.ToUpperInvariant(); }).ToList();
                        if (newfieldList != null)
                        {
                            // "1" selects the debit grid and "-1" the credit grid.
                            // GetQuickBillData and ShowFilterBill use the same direction codes.
                            this.SetColumnVisiable("1", newfieldList);
                        }
                    }
                    this.fieldCrebit = this.GetDefaultField(this.CebitFromId, q.h_ffilterschemeId2); //贷方字段
                    if (this.fieldCrebit != null)
                    {
                        List<string> newfieldList = this.fieldCrebit.Select(f => { return f.Key.ToUpperInvariant(); }).ToList();
                        if (newfieldList != null)
                        {
                            this.SetColumnVisiable("-1", newfieldList);
                        }
                    }
                    string direction = "1";
                    // A payable or receivable parent puts its bills on the debit side, and any
                    // other parent puts them on the credit side. The chosen side keeps a copy of
                    // the config for refreshData.
                    if (parentformID == "AR_receivable" || parentformID == "AP_Payable")
                    {
                        this.quickParamConfigD = (QuickParam)ObjectUtils.CreateCopy(q);
                        direction = "1";
                    }
                    else
                    {
                        this.quickParamConfigC = (QuickParam)ObjectUtils.CreateCopy(q);
                        direction = "-1";
                    }
                    this.View.Model.SetValue("FMatchScheme", q.h_fmatchSchemeID);
                    // Without bill ids from the caller, both grids stay empty until a filter
                    // dialog returns.
                    if (fidList.Count() > 0)
                    {
                        this.GetQuickBillData(q, null, direction);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }

            // Collects the organizations the user may see for PermissonFormID, narrows them in
            // GetOrganization to those whose FORGFUNCTIONS text contains 107, and stores their ids
            // for GetManClosDate.
            this.formOperation = MatchServiceHelper.GetMatchFormOperation(View.Context, View.Model.BusinessInfo.GetForm().Id);

            lstOrgPermisinfosAll = CommonServiceHelper.GetPermissionOrgIdList(Context, PermissonFormID, "59c5e82ba0344251b3a27d24f7627ea5");

            permissionOrgSettleInfos = GetOrganization(View.Context, lstOrgPermisinfosAll);

            lstSettlesOrgPermissionIDs = GetSettleOrgsPermissonValue();   //获得结算组织集合
        }
        /// <summary>
        /// Builds a filter model on the AR_QuickMatchFilter metadata and points it at the given
        /// bill form. After loading that form's schemes, returns the parameter the model gives.
        /// refreshData uses this before any filter dialog has returned.
        /// </summary>
        private FilterParameter GetDefaultFilterParamer(string formid)
        {
            // 方案过滤参数
            ListFilterModel defaultFilterModel = new ListFilterModel();
            // 默认实例化属性 基本信息 及 关联界面
            FormMetadata formMetadata = MetaDataServiceHelper.Load(this.Context, "AR_QuickMatchFilter", true) as FormMetadata;
            BusinessInfo businessInfo = formMetadata.BusinessInfo;
            defaultFilterModel.SetContext(this.Context, businessInfo, businessInfo.GetForm().GetForgaldeRoProvider());
            defaultFilterModel.FormId = formid;
            defaultFilterModel.GetSchemeList();
            return defaultFilterModel.GetFilterParameter();
        }
        /// <summary>
        /// 获取结算组织集合的值
        /// </summary>
        /// <returns></returns>
        protected List<long> GetSettleOrgsPermissonValue()
        {
            // Reads FORGID from each row GetOrganization returned. LINQ throws on a null source,
            // so permissionOrgSettleInfos must be filled first, as BeforeBindData does.
            return permissionOrgSettleInfos.Select(p => Convert.ToInt64(p["FORGID"])).ToList();
        }

        /// <summary>
        /// 创建分录实体
        /// </summary>
        protected void CreateBusinessInfo(string suffix, string entrykey, BusinessInfo businfo, List<FieldAppearance> listApp)
        {
            // 获取当前实体的Entity对象（业务信息类 BusinessInfo 的实例对象中的 GetEntity 方法可以通过实体ID来返回实体对象）
            Entity entity = _businessInfo.GetEntity(entrykey);

            // Keeps visible, non-proxy fields. On the debit side these come from the header and
            // three more entities; on the credit side they come from the header and the receive
            // bill entry. CreateLayoutInfo uses the same condition, so each appearance it keeps
            // has a renamed field to bind to.
            List<FieldAppearance> Apps = listApp.Where(p => p.IsBillVisible() && !(p.Field is ProxyField) && (suffix.Equals("D") ? p.EntityKey.ToUpperInvariant().Equals("FBILLHEAD") || p.EntityKey.ToUpperInvariant().Equals("FENTITYPLAN") || p.EntityKey.ToUpperInvariant().Equals("FSUBHEADFINC")|| p.EntityKey.ToUpperInvariant().Equals("FSUBHEADSUPPILER"): p.EntityKey.ToUpperInvariant().Equals("FBILLHEAD") || p.EntityKey.ToUpperInvariant().Equals("FRECEIVEBILLENTRY"))).ToList();
            foreach (var app in Apps)
            {
                bool isBaseDateField = false;
                // The field comes from the copied business info passed in, not from the
                // appearance. Renaming and retargeting it therefore does not touch the appearance
                // list.
                Field field = businfo.GetField(app.Key);

                // Multi-value base data, multi assistant, attachment, image and related flex group
                // fields are not cloned into the grids.
                if (!(field is MulBaseDataField || field is MulAssistantField || field is AttachmentsField || field is ImageField ||field is RelatedFlexGroupField))
                {
                    // Dropping the lookup filters stops the source form's lookup conditions from
                    // applying to the grid cell. The controlling key gets the same suffix so it
                    // points at the renamed sibling: "FCURRENCYID" becomes "FCURRENCYIDD".
                    if (field is BaseDataField)
                    {
                        // 基础资料字段将引用关系置空
                        ((BaseDataField)field).AdvancedFilters = null;
                        ((BaseDataField)field).Filter = "";
                        isBaseDateField = true;
                        if (!string.IsNullOrEmpty(field.ControlFieldKey))
                        {
                            field.ControlFieldKey += suffix;
                        }
                    }
                    if (field is BaseDataPropertyField)
                    {
                        field.ControlFieldKey += suffix;
                    }
                    // A property field is kept only when the field it reads from is also among the
                    // kept appearances. Otherwise it would point at a column the grid does not
                    // have.
                    if (field is BasePropertyField)
                    {
                        if (!Apps.Exists(p => p.Key.ToUpperInvariant().ToString().Equals(field.ControlFieldKey.ToUpperInvariant().ToString())))
                            continue;
                    }
                    if (field is ItemClassField)
                    {
                        if (!string.IsNullOrEmpty(field.ControlFieldKey))
                        {
                            field.ControlFieldKey += suffix;
                        }
                    }
                    if (field is OrgField)
                    {
                        OrgField orgField = field as OrgField;
                        if (!string.IsNullOrWhiteSpace(orgField.OrgBizRelField))
                        {
                            orgField.OrgBizRelField = orgField.OrgBizRelField + suffix;
                        }
                    }
                    // 函数不显示，设置为null
                    if (field.DefValue != null && field.DefValue is FunctionDefaultValue)
                    {

                        FunctionDefaultValue defaultValue = field.DefValue as FunctionDefaultValue;
                        // Only defaults computed by the GetFieldValue function are dropped. Other
                        // function defaults stay on the cloned field.
                        if (defaultValue.FunctionName == "GetFieldValue")
                        {
                            field.DefValue = null;
                        }
                    }
                    // 分录等 FName字段(因为字段标识包含下划线，所以FName字段无法读取，这部分无效) || FName字段就是PropertyField,这个也符合上面的判断条件
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.FieldName) || field is BasePropertyField)
                    {
                        // Each kept field moves onto the grid entity under a suffixed key. It
                        // stops firing update events and is made optional, so a cloned column
                        // never requires input.
                        field.FireUpdateEvent = 0;
                        field.ChildrenFields.Clear();   //清除子属性，否则会影响到单据的子属性内容
                        field.EntityKey = entrykey;     //重置实体
                        field.Entity = entity;
                        field.Key = field.Key + suffix; //Key结尾增加后缀
                        field.PropertyName = field.PropertyName;

                        field.MustInput = 0;
                        field.DisplayOrder = 10;
                        // Base data fields are recorded per side so that AddBaseValue can preload
                        // the objects they reference in one call per field.
                        if (isBaseDateField)
                        {
                            if (suffix == "D")
                            {
                                dBaseDateFieldDic.Add((BaseDataField)field);
                            }
                            else
                            {
                                cBaseDateFieldDic.Add((BaseDataField)field);
                            }
                        }

                        // 将字段设置进去
                        _businessInfo.Add(field);
                    }

                }
            }
        }
        /// <summary>
        /// 将获取到的参数转换成系统枚举类型
        /// </summary>
        /// <param name="typeNum">参数</param>
        /// <returns></returns>
        public string ConvertFieldType(int typeNum)
        {
            // Maps a SQL storage type to a type code. int and bigint give "1", datetime gives "2",
            // decimal gives "3", and every other value, the char types included, gives "4".
            string type = "4";
            switch ((SqlStorageType)typeNum)
            {
                case SqlStorageType.Sqlint:
                case SqlStorageType.Sqlbigint:
                    type = "1";
                    break;
                case SqlStorageType.Sqldatetime:
                    type = "2";
                    break;
                case SqlStorageType.Sqldecimal:
                    type = "3";
                    break;
                case SqlStorageType.Sqlvarchar:
                case SqlStorageType.Sqlchar:
                case SqlStorageType.Sqlnvarchar:
                    type = "4";
                    break;
                default:
                    type = "4";
                    break;
            }
            return type;
        }
        protected void CreateLayoutInfo(string suffix, string entrykey, List<FieldAppearance> listApp)
        {

            List<FieldAppearance> Apps = listApp.Where(p => p.IsBillVisible() && !(p.Field is ProxyField) && (suffix.Equals("D") ? p.EntityKey.ToUpperInvariant().Equals("FBILLHEAD") || p.EntityKey.ToUpperInvariant().Equals("FENTITYPLAN") || p.EntityKey.ToUpperInvariant().Equals("FSUBHEADFINC") || p.EntityKey.ToUpperInvariant().Equals("FSUBHEADSUPPILER") : p.EntityKey.ToUpperInvariant().Equals("FBILLHEAD") || p.EntityKey.ToUpperInvariant().Equals("FRECEIVEBILLENTRY"))).ToList();
            foreach (var app in Apps)
            {
                // Unlike CreateBusinessInfo, this changes the appearance object itself, which is a
                // copy made in OnSetBusinessInfo. It then rebinds the appearance to the field
                // stored in _businessInfo under the new suffixed key.
                Field field = app.Field;
                if (!(field is MulBaseDataField || field is MulAssistantField || field is AttachmentsField || field is ImageField ||field is RelatedFlexGroupField))
                {
                    if (field is BasePropertyField)
                    {
                        if (!Apps.Exists(p => p.Key.ToUpperInvariant().ToString().Equals(app.Field.ControlFieldKey.ToUpperInvariant().ToString())))
                            continue;
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.FieldName) || field is BasePropertyField)
                    {
                        ((ControlAppearance)app).EntityKey = entrykey;
                        ((Appearance)app).Width = new LocaleValue("100", View.Context.UserLocale.LCID);
                        app.Key = app.Key + suffix; //Key结尾增加后缀
                        ((Appearance)app).Locked = -1;//排除锁定，避免转换时需要编辑某些字段无法编辑
                        app.Field = _businessInfo.GetField(app.Key);
                        _layoutInfo.Add(app);
                    }

                }
            }
        }
        /// <summary>
        /// Works on copies of the view's business info and of both source forms, because
        /// CreateBusinessInfo renames and retargets the fields it takes. The debit pass and the
        /// credit pass both add into the same _businessInfo. That object is then set as both
        /// business infos of the form.
        /// </summary>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            _businessInfo = (BusinessInfo)ObjectUtils.CreateCopy(View.BusinessInfo);

            FormMetadata formD = MetaDataServiceHelper.Load(this.Context, DebitFromId, true) as FormMetadata;
            listAppD = (List<FieldAppearance>)ObjectUtils.CreateCopy(formD.GetLayoutInfo().GetFieldAppearances());
            this.CreateBusinessInfo(DebitSuffix, DebitEntryKey, (BusinessInfo)ObjectUtils.CreateCopy(formD.BusinessInfo), listAppD);
            FormMetadata formC = MetaDataServiceHelper.Load(this.Context, CebitFromId, true) as FormMetadata;
            listAppC = (List<FieldAppearance>)ObjectUtils.CreateCopy(formC.GetLayoutInfo().GetFieldAppearances());
            this.CreateBusinessInfo(CrebitSuffix, CreditEntryKey, (BusinessInfo)ObjectUtils.CreateCopy(formC.BusinessInfo), listAppC);
            e.BusinessInfo = _businessInfo;
            e.BillBusinessInfo = _businessInfo;
        }
        /// <summary>
        /// Depends on _businessInfo, listAppD and listAppC from OnSetBusinessInfo. The match
        /// columns and their key lists are made before the cloned appearances are added. The grids
        /// are created last, once the layout is complete.
        /// </summary>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            _layoutInfo = (LayoutInfo)ObjectUtils.CreateCopy(View.OpenParameter.FormMetaData.GetLayoutInfo());

            this.AddCustomField();
            AddCustomFieldList();
            this.CreateLayoutInfo(DebitSuffix, DebitEntryKey, listAppD);
            this.CreateLayoutInfo(CrebitSuffix, CreditEntryKey, listAppC);
            e.LayoutInfo = _layoutInfo;
            e.BillLayoutInfo = _layoutInfo;
            this.CreateGrid(DebitEntryKey, DebitSuffix);
            this.CreateGrid(CreditEntryKey, CrebitSuffix);
        }
        /// <summary>
        /// Adds eight match columns to each grid. The tick column is a check box that fires update
        /// events. FTHEMATCHAMOUNT also fires them and stays editable; the other decimal columns
        /// fire none and are locked.
        /// </summary>
        private void AddCustomField()
        {
            // After adding the columns, each pass lists the amount columns as children of their
            // currency field and sets that field as their controlling key. CreateGrid later uses
            // the controlling key as the precision source.
            foreach (string suffix in Suffixs)
            {
                var field = new Field() { Key = "FISMATCH", FieldName = "FISMATCH", PropertyName = "FISMATCH", Name = new LocaleValue("") };
                field.DisplayOrder = 0;
                View.BusinessInfo.Add(CreateBooleanField(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, field));
                _layoutInfo.Add(CreateBooleanFieldApp(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, field));

                var theMatchAmountField = new Field() { Key = "FTHEMATCHAMOUNT", FieldName = "FTHEMATCHAMOUNT", PropertyName = "FTHEMATCHAMOUNT", Name = new LocaleValue(ResManager.LoadKDString("本次核销金额", "0032904000023978", SubSystemType.FIN)) };
                field.DisplayOrder = 1;
                View.BusinessInfo.Add(CreateDecimalField(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, theMatchAmountField, true));
                _layoutInfo.Add(CreateDecimalFieldApp(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, theMatchAmountField, true, true));

                var orderIndexField = new Field() { Key = "FORDERINDEX", FieldName = "FORDERINDEX", PropertyName = "FORDERINDEX", Name = new LocaleValue("FORDERINDEX") };
                orderIndexField.DisplayOrder = 2;
                View.BusinessInfo.Add(CreateIntField(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, orderIndexField));
                _layoutInfo.Add(CreateIntFieldApp(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, orderIndexField));


                var matchAmountField = new Field() { Key = "FMATCHAMOUNT", FieldName = "FMATCHAMOUNT", PropertyName = "FMATCHAMOUNT", Name = new LocaleValue(ResManager.LoadKDString("金额", "0032904000023979", SubSystemType.FIN)) };
                field.DisplayOrder = 4;
                View.BusinessInfo.Add(CreateDecimalField(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, matchAmountField,false));
                _layoutInfo.Add(CreateDecimalFieldApp(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, matchAmountField, true,false));


                // FMAXMATCHAMOUNT is built with Visible 29, as are FORDERINDEX and the two digit
                // columns. CreateGrid turns that value into a hidden column.
                var maxMatchAmountField = new Field() { Key = "FMAXMATCHAMOUNT", FieldName = "FMAXMATCHAMOUNT", PropertyName = "FMAXMATCHAMOUNT", Name = new LocaleValue(ResManager.LoadKDString("最大核销金额", "0032904000023980", SubSystemType.FIN)) };
                maxMatchAmountField.DisplayOrder =5;
                View.BusinessInfo.Add(CreateDecimalField(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, maxMatchAmountField,false));
                _layoutInfo.Add(CreateDecimalFieldApp(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, maxMatchAmountField, false,false));

                var wOffAmountForField = new Field() { Key = "FWOFFAMOUNTFOR", FieldName = "FWOFFAMOUNTFOR", PropertyName = "FWOFFAMOUNTFOR", Name = new LocaleValue(ResManager.LoadKDString("已核销金额", "0032904000023981", SubSystemType.FIN)) };
                wOffAmountForField.DisplayOrder = 6;
                View.BusinessInfo.Add(CreateDecimalField(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, wOffAmountForField, false));
                _layoutInfo.Add(CreateDecimalFieldApp(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, wOffAmountForField, true, false));

                var amountDigitsField = new Field() { Key = "FAMOUNTDIGITS", FieldName = "FAMOUNTDIGITS", PropertyName = "FAMOUNTDIGITS", Name = new LocaleValue("FAMOUNTDIGITS") };
                amountDigitsField.DisplayOrder = 7;
                View.BusinessInfo.Add(CreateIntField(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, amountDigitsField));
                _layoutInfo.Add(CreateIntFieldApp(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, amountDigitsField));

                var amountLcDigitsField = new Field() { Key = "FAMOUNT_LCDIGITS", FieldName = "FAMOUNT_LCDIGITS", PropertyName = "FAMOUNT_LCDIGITS", Name = new LocaleValue("FAMOUNT_LCDIGITS") };
                amountLcDigitsField.DisplayOrder =7;
                View.BusinessInfo.Add(CreateIntField(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, amountLcDigitsField));
                _layoutInfo.Add(CreateIntFieldApp(suffix.Equals("D") ? DebitEntryKey : CreditEntryKey, amountLcDigitsField));

                // The debit grid's transaction currency is FCURRENCYID and the credit grid's is
                // FSETTLECUR. For example, the credit FALLAMOUNTFORC hangs under FSETTLECURC.
                string key = "FCURRENCYID";
                if (suffix.Equals("D"))
                {
                    key = "FCURRENCYID";
                }
                else
                {
                    key = "FSETTLECUR";
                }
                Field businessInfoField = _businessInfo.GetField(key + suffix);
                if (businessInfoField != null)
                {
                    foreach (string fieldKey in AmountFields)
                    {
                        Field amountField = _businessInfo.GetField(fieldKey + suffix);
                        if (amountField != null)
                        {
                            amountField.ControlFieldKey = key + suffix;
                            businessInfoField.ChildrenFields.Add(amountField);
                        }
                    }
                }

                // Local amounts follow the same pattern: FMAINBOOKSTDCURRIDD on the debit side and
                // FSETTLEMAINBOOKIDC on the credit side. A grid without the field skips the group.
                string mainBookCurrKey = "FMAINBOOKSTDCURRID";
                if (suffix.Equals("D"))
                {
                    mainBookCurrKey = "FMAINBOOKSTDCURRID";
                }
                else
                {
                    mainBookCurrKey = "FSETTLEMAINBOOKID";
                }
                Field mainBookCurrField = _businessInfo.GetField(mainBookCurrKey + suffix);
                if (mainBookCurrField != null)
                {
                    foreach (string fieldKey in AmountLocalFields)
                    {
                        Field amountField = _businessInfo.GetField(fieldKey + suffix);
                        if (amountField != null)
                        {
                            amountField.ControlFieldKey = mainBookCurrKey + suffix;
                            mainBookCurrField.ChildrenFields.Add(amountField);
                        }
                    }
                }
                // These two groups use one key for both sides. A grid that has no FCURRENCYID or
                // FMAINBOOKCURID with its suffix skips the group.
                string currencyKey = "FCURRENCYID";
                Field currencyField = _businessInfo.GetField(currencyKey + suffix);
                if (currencyField != null)
                {
                    foreach (string fieldKey in AmountCurFields)
                    {
                        Field amountField = _businessInfo.GetField(fieldKey + suffix);
                        if (amountField != null)
                        {
                            amountField.ControlFieldKey = currencyKey + suffix;
                            currencyField.ChildrenFields.Add(amountField);
                        }
                    }
                }
                string mainBookCurKey = "FMAINBOOKCURID";
                Field mainBookCurField = _businessInfo.GetField(mainBookCurKey + suffix);
                if (mainBookCurField != null)
                {
                    foreach (string fieldKey in AmountSetLocalFields)
                    {
                        Field amountField = _businessInfo.GetField(fieldKey + suffix);
                        if (amountField != null)
                        {
                            amountField.ControlFieldKey = mainBookCurKey + suffix;
                            mainBookCurField.ChildrenFields.Add(amountField);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the suffixed keys of the eight columns AddCustomField creates. They must match
        /// those keys exactly, because SetColumnVisiable compares appearance keys against them and
        /// GetQuickParam hands them to the data service.
        /// </summary>
        private void AddCustomFieldList()
        {
            //借方字段
            addDFieldList.Clear();
            List<string> dFieldList = new List<string>();
            dFieldList.Add("FISMATCH" + DebitSuffix);
            dFieldList.Add("FTHEMATCHAMOUNT"+ DebitSuffix);
            dFieldList.Add("FORDERINDEX" + DebitSuffix);
            dFieldList.Add("FMATCHAMOUNT" + DebitSuffix);
            dFieldList.Add("FMAXMATCHAMOUNT" + DebitSuffix);
            dFieldList.Add("FWOFFAMOUNTFOR" + DebitSuffix);
            dFieldList.Add("FAMOUNTDIGITS" + DebitSuffix);
            dFieldList.Add("FAMOUNT_LCDIGITS" + DebitSuffix);
            addDFieldList = (List<string>)ObjectUtils.CreateCopy(dFieldList);

            //贷方字段
            addCFieldList.Clear();
            List<string> cFieldList = new List<string>();
            cFieldList.Add("FISMATCH" + CrebitSuffix);
            cFieldList.Add("FTHEMATCHAMOUNT" + CrebitSuffix);
            cFieldList.Add("FORDERINDEX" + CrebitSuffix);
            cFieldList.Add("FMATCHAMOUNT" + CrebitSuffix);
            cFieldList.Add("FMAXMATCHAMOUNT" + CrebitSuffix);
            cFieldList.Add("FWOFFAMOUNTFOR" + CrebitSuffix);
            cFieldList.Add("FAMOUNTDIGITS" + CrebitSuffix);
            cFieldList.Add("FAMOUNT_LCDIGITS" + CrebitSuffix);
            addCFieldList = (List<string>)ObjectUtils.CreateCopy(cFieldList);
        }

        /// <summary>
        /// 查询财务组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        protected DynamicObjectCollection GetOrganization(Context ctx, List<long> lstAllOrgIDS)
        {
            // Loads id, number and name of the organizations in the permitted id list whose
            // FORGFUNCTIONS text contains 107. An empty list turns into "FORGID = -1 " through
            // GetSettleInFilter.
            List<SelectorItemInfo> selectorItemInfos = new List<SelectorItemInfo>()
            {
                new SelectorItemInfo("FORGID"), new SelectorItemInfo("FNUMBER"), new SelectorItemInfo("FNAME")
            };

            string str = this.GetSettleInFilter("FORGID", lstAllOrgIDS);

            str += string.Format(" AND FORGFUNCTIONS LIKE '%{0}%' ", 107L);

            QueryBuilderParemeter parameter = new QueryBuilderParemeter()
            {
                FormId = "ORG_Organizations",
                SelectItems = selectorItemInfos,
                FilterClauseWihtKey = str
            };
            DynamicObjectCollection dyncCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameter);

            return dyncCollection;
        }

        /// <summary>
        /// Builds an IN condition: key "FORGID" with [1, 2] gives "FORGID in (1,2)". A null or
        /// empty list gives an equality with -1 instead, because SQL does not accept an empty IN
        /// list.
        /// </summary>
        protected string GetSettleInFilter(string key, List<long> valList)
        {
            if (valList == null || ListUtils.IsEmpty(valList))
            {
                return string.Format("{0} = -1 ", key);
            }

            return string.Format("{0} in ({1})", key, string.Join<long>(",", valList));
        }

        /// <summary>
        /// Loads the saved filter scheme with this form id and scheme id. Single quotes in both
        /// values are doubled so they stay inside the SQL literals. Returns null when no row exists
        /// or its Scheme text is empty, and BeforeBindData checks for that null.
        /// </summary>
        private List<ColumnField> GetDefaultField(string formid, string fschemeid)
        {
            List<SelectorItemInfo> selector = new List<SelectorItemInfo>();
            selector.Add(new SelectorItemInfo("FSchemeName"));
            selector.Add(new SelectorItemInfo("FSchemeDescription"));
            selector.Add(new SelectorItemInfo("FIsDefault"));
            selector.Add(new SelectorItemInfo("FUserID"));
            selector.Add(new SelectorItemInfo("FIsShare"));
            selector.Add(new SelectorItemInfo("FNextEntryScheme"));
            selector.Add(new SelectorItemInfo("FSeq"));
            selector.Add(new SelectorItemInfo("FShareUser"));
            selector.Add(new SelectorItemInfo("FScheme"));

            DynamicObject _dynamicObject = BusinessDataServiceHelper.Load(Context, "BOS_FilterScheme", selector, OQLFilter.CreateHeadEntityFilter(string.Format("FFormId = '{0}'   and Fschemeid='{1}' ", (formid ?? "").Replace("'", "''"), (fschemeid ?? "").Replace("'", "''")))).FirstOrDefault();

            if (_dynamicObject == null)
            {
                return null;
            }
            FilterScheme scheme = new FilterScheme(_dynamicObject);
            //序列化
            ServiceFactory.GetSchemeDataService(Context);
            if (!string.IsNullOrEmpty(scheme.Scheme))
            {
                // The scheme text is XML. Its ColumnSetting part decides which grid columns are
                // visible.
                DcxmlSerializer xmlSerializer = new DcxmlSerializer(new PreInsertDataDcxmlBinder());
                object schemeObj = xmlSerializer.DeserializeFromString(scheme.Scheme, null);
                return GetFilterByColumnSetting(schemeObj as SchemeEntity, "D");
            }
            return null;
        }

        /// <summary>
        /// Parses ColumnSetting as a JSON array. "F" gives the key with "_FName" removed; "V" 1
        /// means visible, and a missing "V" also counts as visible. Only visible items with a key
        /// are returned, and ColIndex keeps the position in the full array. So
        /// [{F:"FA"},{F:"FB_FName",V:0},{F:"FC_FName",V:1}] gives FA at 0 and FC at 2.
        /// </summary>
        private List<ColumnField> GetFilterByColumnSetting(SchemeEntity se, String suffix)
        {
            List<ColumnField> columnList = new List<ColumnField>();
            if (se != null && se.ColumnSetting != null)
            {
                // A null scheme or null setting returns an empty list. SetColumnVisiable then
                // hides every grid column except the match columns.
                JSONArray colJson = new JSONArray(se.ColumnSetting);
                for (int i = 0; i < colJson.Count; i++)
                {
                    var item = (Dictionary<string, object>)colJson[i];
                    ColumnField col = new ColumnField() { };

                    if (item.ContainsKey("F"))
                    {
                        col.Key = ((JSONObject)item).GetString("F").Replace("_FName", "");
                    }
                    if (item.ContainsKey("V"))
                    {
                        col.Visible = (int)item["V"] == 1;
                    }
                    else
                    {
                        col.Visible = true;
                    }
                    col.ColIndex = i;

                    if (col.Visible && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(col.Key))
                    {
                        columnList.Add(col);
                    }

                }
            }
            return columnList;
        }
        /// <summary>
        /// Builds the client definition of one grid from its entry appearance and sends it with
        /// CreateDyanmicList. The form state service records the same call. Rows are keyed by
        /// FIndex, start at row 0 and are paged by the entry's PageRows.
        /// </summary>
        public void CreateGrid(string entryKey, string suffix)
        {
            string colDataIndex = "";
            FieldAppearance fieldAppearance;
            List<string> qtyfields = new List<string>();
            List<string> amountFields = new List<string>();
            List<string> priceFields = new List<string>();

            // Keys are suffixed and upper-cased to match the columns' dataIndex values. QTYFields
            // and PriceFields get no entries in this class, so here only AmountFields columns
            // receive a precision source.
            foreach (string field in this.QTYFields)
            {
                qtyfields.Add((field + suffix).ToUpperInvariant());
            }
            foreach (string field in this.AmountFields)
            {
                amountFields.Add((field + suffix).ToUpperInvariant());
            }
            foreach (string field in this.PriceFields)
            {
                priceFields.Add((field + suffix).ToUpperInvariant());
            }
            JSONObject entryGridObj = _layoutInfo.GetEntityAppearance(entryKey).CreateControl();
            entryGridObj.Put("primaryKey", "FIndex");
            entryGridObj.Put("indexKey", "FIndex");
            entryGridObj.Put("startRow", 0);

            entryGridObj.Put("pageSize", this._layoutInfo.GetEntityAppearance(entryKey).PageRows);

            JSONArray columnArray = (JSONArray)entryGridObj["columns"];
            foreach (JSONObject columnObj in columnArray)
            {
                // 查询dataIndex是否为qtyFields指定字段
                if (columnObj.TryGetValue("dataIndex", "", out colDataIndex))
                {

                    fieldAppearance = _layoutInfo.GetFieldAppearance(colDataIndex);

                    if (fieldAppearance != null)
                    {
                        // Visible 29, which CreateIntFieldApp and the hidden decimal columns use,
                        // becomes a hidden column. Quantity and amount editors take precision from
                        // the controlling field at index 1, and price editors at index 2.
                        if (fieldAppearance.Visible == 29) { columnObj.Put("visible", false); }
                        JSONObject json = (JSONObject)columnObj["editor"];

                        if (qtyfields.Contains(colDataIndex) || amountFields.Contains(colDataIndex))
                        {
                            json.Put("precisionField", fieldAppearance.Field.ControlFieldKey);
                            json.Put("precisionIndex", 1);
                        }
                        else if (priceFields.Contains(colDataIndex))
                        {
                            json.Put("precisionField", fieldAppearance.Field.ControlFieldKey);
                            json.Put("precisionIndex", 2);
                        }
                    }
                }
            }
            EntryGrid entryGrid = View.GetControl<EntryGrid>(entryKey);
            IDynamicFormState state = View.GetService<IDynamicFormState>();
            state.PreInvokeControlMethod(this._layoutInfo.GetEntityAppearance(entryKey), "CreateDyanmicList", new object[] { entryGridObj });
            entryGrid.InvokeControlMethod("CreateDyanmicList", new object[] { entryGridObj, "" });
        }
        /// <summary>
        /// 单据工具栏点击
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // The scheme id is refreshed on every toolbar click, before any branch reads it.
            DynamicObject dyScheme = this.View.Model.GetValue(this.MatchScheme) as DynamicObject;
            this.SelectedSchemeId = (dyScheme == null) ? 0
                : Convert.ToInt64(dyScheme["Id"]);

            switch (e.BarItemKey)
            {
                case "tbVerifyQ":
                    // The method id becomes 60 except for type "5" outside ER_ManualMatch, where
                    // it keeps its earlier value. Match passes it on as MatchMethodID.
                    if (MatchType != "5" || (MatchType == "5" && StringUtils.EqualsIgnoreCase(View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch")))
                    {
                        lMethodID = 60;
                    }
                    // 预付货款确认核销必须要选择一种核销方案
                    if (MatchWizardFromId == "AP_PayMatck" || MatchWizardFromId == "AP_BillingMatck" || MatchWizardFromId == "AR_Matck"
                        || MatchWizardFromId == "AR_BillingMatck" || (MatchWizardFromId == "ER_MatchWizard"
                        && StringUtils.EqualsIgnoreCase(View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch")))
                    {
                        // For the listed wizard forms a match scheme is required. Without one the
                        // click is cancelled before any network control is started.
                        if (SelectedSchemeId == 0)
                        {
                            e.Cancel = true;
                            View.ShowMessage(ResManager.LoadKDString("请选择核销方案", "003192000022643", SubSystemType.FIN));
                            return;
                        }
                    }
                    Match();
                    break;
                case "tbUpFilter":
                    // The filter buttons act only for types "1" and "3". For any other type these
                    // branches do nothing.
                    if (MatchType.Equals("1"))
                        ShowFilterBill("1", "AP_Payable");
                    else if (MatchType.Equals("3"))
                        ShowFilterBill("1", "AR_receivable");
                    break;
                case "tbDownFilter":
                    if (MatchType.Equals("1"))
                        ShowFilterBill("-1", "AP_PAYBILL");
                    else if (MatchType.Equals("3"))
                        ShowFilterBill("-1", "AR_RECEIVEBILL");
                    break;
                case "tbRefresh":
                    this.refreshData();
                    break;
                case "tbQPARAM":
                    ShowQuickParam();
                    break;
                case "tbViewCheckResult":
                    ShowCheckResult();
                    break;
                default:
                    break;
            }


        }
        /// <summary>
        /// Reloads the grids. Before any filter dialog has returned, only the side that came from
        /// the parent reloads, using a copy of its config and the default filter. Afterwards each
        /// side that has a config reloads with its stored filter and the stored config object
        /// itself.
        /// </summary>
        private void refreshData()
        {
            if (_debitFilterPara == null && _creditFilterPara == null)
            {

                if (this.quickParamConfigD != null)
                {
                    if (this.quickParamConfigD.matchFids.Count > 0)
                    {
                        FilterParameter defaultFilterParam;
                        if (MatchType == "1")
                        {
                            defaultFilterParam = GetDefaultFilterParamer("AP_Payable");
                        }
                        else
                        {
                            defaultFilterParam = GetDefaultFilterParamer("AR_receivable");
                        }
                        // curFormId is written on the stored config before the copy is made, so
                        // the copy queries the payable or receivable form.
                        this.quickParamConfigD.curFormId = (this.MatchType == "1" ? "AP_Payable" : "AR_receivable");
                        this.GetQuickBillData((QuickParam)ObjectUtils.CreateCopy(this.quickParamConfigD), defaultFilterParam, "1");
                    }
                }
                else if (this.quickParamConfigC != null)
                {
                    if (this.quickParamConfigC.matchFids.Count > 0)
                    {
                        FilterParameter defaultFilterParam;
                        if (MatchType == "1")
                        {
                            defaultFilterParam = GetDefaultFilterParamer("AP_PAYBILL");
                        }
                        else
                        {
                            defaultFilterParam = GetDefaultFilterParamer("AR_RECEIVEBILL");
                        }
                        this.quickParamConfigC.curFormId = (this.MatchType == "1" ? "AP_PAYBILL" : "AR_RECEIVEBILL");
                        this.GetQuickBillData((QuickParam)ObjectUtils.CreateCopy(this.quickParamConfigC), defaultFilterParam, "-1");
                    }
                }

            }
            else
            {
                if (this.quickParamConfigD != null)
                {

                    this.quickParamConfigD.curFormId = (this.MatchType == "1" ? "AP_Payable" : "AR_receivable");


                    this.GetQuickBillData(this.quickParamConfigD, this._debitFilterPara, "1");


                }
                if (this.quickParamConfigC != null)
                {

                    this.quickParamConfigC.curFormId = (this.MatchType == "1" ? "AP_PAYBILL" : "AR_RECEIVEBILL");
                    this.GetQuickBillData(this.quickParamConfigC, this._creditFilterPara, "-1");
                }

            }
        }
        /// <summary>
        /// Copies ticks from the grid back into the cached query rows, pairing a grid row with its
        /// cached row by FORDERINDEX. A ticked row whose "FID_FFromId" key is in the write-off lock
        /// list gets an error and is left unticked. ResultRowData then lets derived screens copy
        /// more columns.
        /// </summary>
        private void ResultData(Dictionary<string, DynamicObjectCollection> datas, string enrtyKey, string suffix, List<string> writeOffNetworkControl, IOperationResult result)
        {
            DynamicObjectCollection entryDatas=this.View.Model.DataObject[enrtyKey] as DynamicObjectCollection;
            foreach (DynamicObject data in entryDatas)
            {
                long orderIndex = Convert.ToInt64(data["FORDERINDEX"]);
                // Both sides are compared as text, so an order index of 7 matches a cached 7
                // whatever numeric type the cached value has.
                DynamicObject dataSource = datas[suffix].Where(d => ((object)d["FORDERINDEX"]).ToString().Equals(orderIndex.ToString())).FirstOrDefault();
                //判断是否参与核销
                if (writeOffNetworkControl.Contains(dataSource["FID"] + "_" + dataSource["FFromId"]) && Convert.ToBoolean(data["FISMATCH"]))
                {
                    result.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, orderIndex.ToString(), string.Format(ResManager.LoadKDString("单据【{0}】正在转销中，不允许快速核销！", "003192000024575", SubSystemType.FIN), data["BillNO"]), ResManager.LoadKDString("核销失败", "003192000009378", SubSystemType.FIN), ErrorLevel.Error));
                    dataSource["FISMATCH"] = false;
                    continue;
                }
                dataSource["FISMATCH"] = Convert.ToBoolean(data["FISMATCH"]);
                ResultRowData(dataSource, data, suffix);
            }
        }

        /// <summary>
        /// 获取参与核销的行映射关系
        /// </summary>
        /// <param name="data">真实数据对象</param>
        /// <param name="enrtyData">参与核销的行对象</param>
        /// <param name="suffix">后缀</param>
        protected virtual void ResultRowData(DynamicObject data, DynamicObject enrtyData, string suffix)
        { 
        }

        /// <summary>
        /// 核销
        /// </summary>
        private void Match()
        {
            // Network control comes first. If any organization is reported as blocked, the results
            // started so far are committed and the match stops before any row is read.
            Dictionary<long, bool> orgNetResult = NetworkControl();
            if (orgNetResult.Values.Any(v => v))
            {
                CommitNetworkControl();
                View.ShowMessage(ResManager.LoadKDString("核销失败", "003192000009378", SubSystemType.FIN));
                return;
            }
            List<string> writeOffNetworkControl = WriteOffNetworkControl();
            List<Dictionary<string, DynamicObjectCollection>> matchParameters = new List<Dictionary<string, DynamicObjectCollection>>();
            // 记录信息
            IOperationResult result = new OperationResult();
            // DebitDate and CrebitDate hold the rows of each side's last query. Both go to the
            // service, one dictionary per side.
            if (DebitDate != null)
            {
                ResultData(DebitDate, this.DebitEntryKey, this.DebitSuffix, writeOffNetworkControl, result);
                matchParameters.Add(DebitDate);
            }
            if (CrebitDate != null)
            {
                ResultData(CrebitDate, this.CreditEntryKey, CrebitSuffix, writeOffNetworkControl, result);
                matchParameters.Add(CrebitDate);
            }
            long debitCount = 0;
            long crebitCount = 0;
            if (DebitDate != null)
            {
                // Counts cached rows, across every collection in the dictionary, whose FISMATCH
                // value converts to the text "1".
                debitCount = DebitDate.Values.SelectMany(r => r, (r, d) => new { r, d }).Where(a => ((object)a.d["FISMATCH"]).ToString().Equals("1")).Select(a => a.d).ToList().Count();
            }
            if (CrebitDate != null)
            {
                crebitCount = CrebitDate.Values.SelectMany(r => r, (r, d) => new { r, d }).Where(a => ((object)a.d["FISMATCH"]).ToString().Equals("1")).Select(a => a.d).ToList().Count();
            }
            if (debitCount == 0 && crebitCount == 0)
            {
                if (result.ValidationErrors.Count > 0)
                {
                    ShowMessage(result);
                }
                else
                {
                    string message = ResManager.LoadKDString("没有选择数据，请重新选择。", "003192000022408", SubSystemType.FIN);
                    this.View.ShowMessage(message);
                }
                return;
            }
            // More than 5000 selected rows on either side stops the match. The network control is
            // committed before returning.
            if (debitCount > 5000 || crebitCount > 5000)
            {
                string message = ResManager.LoadKDString("所选参与核销的借方or贷方单据超过5000条，不能进行核销。", "003192000022409", SubSystemType.FIN);
                this.View.ShowMessage(message);
                CommitNetworkControl();
                return;
            }
            // The generation date comes from FGenDate and the batch flag from FBatchGeneRecord,
            // which is false when absent. The scheme id is sent only for the wizard forms that
            // required one at the toolbar click.
            MatchParameters parameters = new MatchParameters();
            parameters.MatchType = this.MatchType;
            parameters.SpecialMatch = true;
            parameters.UserId = View.Context.UserId;
            parameters.MatchFromId = this.MatchWizardFromId;
            parameters.BatchGeneRecord = this.View.Model.DataObject.GetValue<bool>("FBatchGeneRecord", false);
            parameters.GenBillDate = Convert.ToDateTime(View.Model.GetValue(FGenDate));
            parameters.MatchMethodID = lMethodID;
            if (MatchWizardFromId == "AP_PayMatck" || MatchWizardFromId == "AP_BillingMatck" || MatchWizardFromId == "AR_Matck"
                || MatchWizardFromId == "AR_BillingMatck" || (MatchWizardFromId == "ER_MatchWizard"
                && StringUtils.EqualsIgnoreCase(View.BillBusinessInfo.GetForm().Id, "ER_ManualMatch")))
            {
                parameters.SelectedSchemeId = new List<object> { SelectedSchemeId };
            }
           
            if (matchParameters.Count == 0)
            {
                return;
            }

            // Errors collected by ResultData are appended to the service result, so one message
            // shows both. After the match the grids reload from the service.
            try
            {
                IOperationResult newResult = MatchServiceHelper.QuickMatch(View.Context, parameters, matchParameters);
                newResult.ValidationErrors.AddRange(result.ValidationErrors);
                ShowMessage(newResult);
                //核销结束后刷新
                refreshData();
            }
            catch (Exception ex)
            {
                //检查日结结账天数不合法
                if (ex.Message.Contains("ERR:"))
                {
                    // Messages containing "ERR:" are shown as an error dialog. Every other
                    // exception is wrapped in KDException and rethrown.
                    View.ShowErrMessage(ex.Message, "");
                }
                else
                {
                    throw new KDException("", ex.Message);
                }
            }
            finally
            {
                // Runs on success and on failure: it keeps the check result for the view button
                // and commits the network control started in NetworkControl.
                this.CheckResult = parameters.CheckResult;
                CommitNetworkControl();
            }
        }

        /// <summary>
        /// 进行网控
        /// </summary>
        /// <returns></returns>
        private Dictionary<long, bool> NetworkControl()
        {
            // Collects the isolation organizations of both filters without duplicates. When
            // neither filter gives any, the current organization is used instead. In the service's
            // map, true marks an organization that is already blocked.
            List<long> orgs = new List<long>();
            AddSettOrgs(orgs, _debitFilterPara);
            AddSettOrgs(orgs, _creditFilterPara);

            if (orgs.Count == 0)
            {
                orgs.Add(Context.CurrentOrganizationInfo.ID);
            }

            Dictionary<long, bool> orgNetResult =
                MatchServiceHelper.MatchNetworkControl(View.Context, orgs, MatchType);

            FormMetadata formMetadata = MetaDataServiceHelper.Load(View.Context, View.BillBusinessInfo.GetForm().Id, true) as FormMetadata;
            List<FormOperation> mutexOperations = new List<FormOperation>();
            mutexOperations.Add(formOperation);

            // For each free organization a mutex network control on this form's match operation is
            // started. Its result is kept for CommitNetworkControl, and the map becomes true when
            // the start failed. So {1: false, 2: true}, with org 1 starting successfully, stays
            // {1: false, 2: true}, which makes Match stop.
            networkCtrlResults = new List<NetworkCtrlResult>();
            foreach (var orgId in orgs)
            {
                if (!orgNetResult[orgId])
                {
                    NetworkCtrlResult networkResult = NetControlServiceHelper.GetMutexOperationNetCtlResult(
                        View.Context, formMetadata, formOperation, mutexOperations, orgId.ToString());
                    networkCtrlResults.Add(networkResult);
                    orgNetResult[orgId] = !networkResult.StartSuccess;
                }
            }
            return orgNetResult;
        }

        /// <summary>
        /// 转销网控记录
        /// </summary>
        /// <returns>单据id列表</returns>
        private List<string> WriteOffNetworkControl()
        {
            // Reads the ids recorded by the write-off process in the network control object table
            // and splits the comma-separated text. ResultData compares each entry with a ticked
            // row's "FID_FFromId".
            List<string> billIds = new List<string>();
            // 获取转销过程中记录的网控信息
            string objectSql = "SELECT FID FROM T_BAS_NETWORKCTRLOBJECT where FMETAOBJECTID ='ARAP_MatchLockRecord_Temp' and FTYPE='100'";
            var zxBillids = NetControlServiceHelper.GetZXRecordBillNOFromNetControl(Context, objectSql);
            billIds = zxBillids.Split(',').ToList();
            return billIds;
        }

        /// <summary>
        /// Finds the latest organization date behind each filter and takes the later of the two as
        /// the minimum generation date. If FGenDate is earlier, it is raised to that date. Example:
        /// debit orgs give day 10, credit orgs day 12 and FGenDate is day 11, so the minimum and
        /// FGenDate both become day 12.
        /// </summary>
        protected void SetGenBussinessDate()
        {
            if (SetCloseDateValueByOrgID.Count == 0)
            {
                return;
            }
            DateTime tempSelected = Convert.ToDateTime(View.Model.GetValue(FGenDate));
            DateTime tempCloseDate;    //关账日期
            tempCloseDate = default(DateTime);
            DateTime tempStartDate;     //启用日期
            tempStartDate = default(DateTime);

            //根据过滤把单据这列获取
            if (_debitFilterPara != null)
            {
                tempCloseDate = GetManClosDate(_debitFilterPara);
            }
            if (_creditFilterPara != null)
            {
                tempStartDate = GetManClosDate(_creditFilterPara);
            }
            tempCloseDate = (tempCloseDate < tempStartDate) ? tempStartDate : tempCloseDate;
            MinGenBussinessDate = tempCloseDate;
            if (tempSelected < tempCloseDate)
            {
                this.View.Model.SetValue(FGenDate, tempCloseDate);
            }
        }

        /// <summary>
        /// 获取过滤到的单据所在组织的关账日期
        /// </summary>
        private DateTime GetManClosDate(FilterParameter fFilterPara)
        {
            //过滤到的单据
            String cusDataArry = fFilterPara.CustomFilter["FSETTLEORGID"].ToString();
            // The filter's FSETTLEORGID value is split on commas. Each part goes through
            // Convert.ToInt64, which throws on a non-numeric part.
            string[] strArry = cusDataArry.Split(',');
            DateTime closeDate = default(DateTime);    //关账日期
            closeDate = default(DateTime);

            // An org that is outside the permitted settlement orgs or has no known date is
            // skipped, and the orgs after it in the filter are still considered.
            foreach (var Orgid in strArry)
            {
                long orgId = Convert.ToInt64(Orgid);
                //过滤到的单据所在的结算组织必须具有权限
                if (lstSettlesOrgPermissionIDs.Any(p => p == orgId))
                {
                    //之前检查的组织经过核算后才有关账日期
                    if (SetCloseDateValueByOrgID.Keys.Any(p => p == orgId))
                    {
                        // Keeps the latest date among permitted organizations that have one.
                        // default(DateTime) comes back when no organization qualifies. Example:
                        // "101,102", with 101 at day 5 and 102 at day 8 but 102 not permitted,
                        // gives day 5.
                        var closeDate_test = SetCloseDateValueByOrgID[orgId];
                        if (closeDate_test > closeDate)
                        {
                            closeDate = closeDate_test;
                        }
                    }
                }
            } return closeDate;   //该日期要小于生成的业务日期

        }

        /// <summary>
        /// 设置组织Id对应的日期值
        /// </summary>
        protected void SetDateValueForOrgID()
        {
            // Close dates are stored one day later, so the minimum generation date is the day
            // after the close: a close on day 30 gives day 31. They are added before the start
            // dates.
            foreach (var item in CloseDateInfos)
            {
                SetCloseDateValueByOrgID.AddWithoutExists(item.Key, item.Value.AddDays(1.0));
            }
            foreach (var item in StartDateInfos)
            {
                SetCloseDateValueByOrgID.AddWithoutExists(item.Key, item.Value);
            }
        }
        /// <summary>隐藏单据列表的工具栏菜单</summary>
        /// <param name="e">用户界面建立参数</param>
        public void OnHideBillListToolBar(CustomUIMetaDataArgs e)
        {
            FormMetadata meta = e.FormMetadata;
        }
        /// <summary>
        /// Opens the quick match filter dialog floating over this page for the given bill form.
        /// Each bill form gets its own page id and each direction its own cache id, so the debit
        /// and credit dialogs keep separate state.
        /// </summary>
        protected virtual void ShowFilterBill(string billDirection, string formId) //借方 "1"；贷方 "-1"
        {
            ListFilterShowParameter para = new ListFilterShowParameter();
            string filterFormId = "AR_QuickMatchFilter";
            // 单据类型
            para.BillFormId = formId;
            // 过滤方案的过滤ID
            para.FormId = filterFormId;

            // 父页面
            para.ParentPageId = View.PageId;
            // 弹出过滤界面不想复用同一个页面，防止列表界面数据显示异常
            para.PageId = View.PageId + "_Filter" + formId;
            para.OpenStyle.ShowType = ShowType.Floating;
            para.CustomParams.Add("BillDirection", billDirection);
            para.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            if (StringUtils.EqualsIgnoreCase(billDirection, "1"))
            {
                para.OpenStyle.CacheId = string.Format("{0}{1}", View.PageId, "_up");
            }
            else if (StringUtils.EqualsIgnoreCase(billDirection, "-1"))
            {
                para.OpenStyle.CacheId = string.Format("{0}{1}", View.PageId, "_down");
            }
            // When the dialog returns a FilterParameter, that side's columns follow the returned
            // scheme. A fresh config is built without saved settings or bill ids, and the filter
            // is stored for refreshData before the grid reloads. Any other return value changes
            // nothing.
            View.ShowForm(para, (result) =>
            {
                FilterParameter queryParam = result.ReturnData as FilterParameter;
                if (queryParam != null)
                {
                    List<string> newfieldList;
                    if (billDirection == "1")
                    {
                        this.fieldDebit = this.GetFilterByColumnSetting(queryParam.SchemeEntity, this.DebitSuffix);//借方字段
                        newfieldList = this.fieldDebit.Select(nf => { return nf.Key.ToUpperInvariant(); }).ToList();
                        this.SetColumnVisiable(billDirection, newfieldList);
                        quickParamConfigD = this.GetQuickParam(null, this._layoutInfo.GetEntityAppearance(this.DebitEntryKey).Layoutinfo.GetFieldAppearances(), this._layoutInfo.GetEntityAppearance(this.CreditEntryKey).Layoutinfo.GetFieldAppearances(), formId, false);
                        _debitFilterPara = queryParam;
                        this.GetQuickBillData(quickParamConfigD, queryParam, billDirection);
                    }
                    else
                    {
                        this.fieldCrebit = this.GetFilterByColumnSetting(queryParam.SchemeEntity, this.CrebitSuffix);//贷方字段
                        newfieldList = this.fieldCrebit.Select(nf => { return nf.Key.ToUpperInvariant(); }).ToList();
                        this.SetColumnVisiable(billDirection, newfieldList);
                        quickParamConfigC = this.GetQuickParam(null, this._layoutInfo.GetEntityAppearance(this.DebitEntryKey).Layoutinfo.GetFieldAppearances(), this._layoutInfo.GetEntityAppearance(this.CreditEntryKey).Layoutinfo.GetFieldAppearances(), formId, false);
                        _creditFilterPara = queryParam;
                        this.GetQuickBillData(quickParamConfigC, queryParam, billDirection);
                    }


                }
            });
        }

        /// <summary>
        /// Shows each grid column whose key, with the suffix removed and upper-cased, is in
        /// newfieldList, and hides the others. The shown column's tab and z-order index is its
        /// position in the list. Example: ["FBILLNO","FDATE"] shows FBILLNOD at 0 and FDATED at 1
        /// on the debit grid. Match columns are left untouched.
        /// </summary>
        private void SetColumnVisiable(string billDirection, List<string> newfieldList)
        {
            string entryKey = "";
            if (billDirection == "1")
            {
                entryKey = this.DebitEntryKey;
            }
            else
            {
                entryKey = this.CreditEntryKey;
            }
            EntityAppearance entryAppearance = _layoutInfo.GetEntityAppearance(entryKey);
            List<FieldAppearance> Apps = entryAppearance.Layoutinfo.GetFieldAppearances();
            foreach (var app in Apps)
            {
                if (billDirection == "1" ? addDFieldList.Contains(app.Key) : addCFieldList.Contains(app.Key)) continue;
                if (newfieldList.Contains(app.Key.Remove(app.Key.Length - 1, 1).ToUpperInvariant()))
                {
                    int index = newfieldList.IndexOf(app.Key.Remove(app.Key.Length - 1, 1).ToUpperInvariant());
                    app.ListTabIndex = index;
                    app.ZOrderIndex = index;//设置字段的顺序，与报表字段顺序一致
                    View.GetControl(app.Key).Visible = true;
                }
                else
                { View.GetControl(app.Key).Visible = false; }
            }
        }

        /// <summary>
        /// With isNew, the first saved header row for this match type and user fills the h_ fields,
        /// and all saved entries fill h_entryList. Without a saved row, or with isNew false, those
        /// stay unset. Bill ids, entry ids, visible fields, match column lists and the parent
        /// settlement organization are set in every case. Any failure is replaced by one localized
        /// message.
        /// </summary>
        protected QuickParam GetQuickParam(List<string> fidlist, List<FieldAppearance> masterFields, List<FieldAppearance> subFields, string curFormID, bool isNew, object amountDirection = null)
        {

            try
            {
                QuickParam c = new QuickParam();
                if (isNew)
                {
                    DynamicObjectCollection dyc = MatchServiceHelper.GetQuickParamList(View.Context, this.MatchType, Context.UserId.ToString());
                    if (dyc != null && dyc.Count > 0)
                    {
                        c.h_fid = Convert.ToInt64(dyc[0]["fid"]);
                        c.h_fmatchType = dyc[0]["fmatchType"].ToString();
                        c.h_fisOpen = dyc[0]["fisOpen"].ToString();
                        c.h_fmatchSchemeID = dyc[0]["fmatchSchemeID"].ToString();
                        c.h_fsettleOrgKey = dyc[0]["fsettleOrgKey"].ToString();
                        c.h_fpayOrgKey = dyc[0]["fpayOrgKey"].ToString();
                        c.h_fcontactUnitKey = dyc[0]["fcontactUnitKey"].ToString();
                        c.h_fcurrencyKey = dyc[0]["fcurrencyKey"].ToString();
                        c.h_fcreatorID = dyc[0]["fcreatorID"].ToString();
                        c.h_fcreateDateTime = Convert.ToDateTime(dyc[0]["fcreateDate"]);
                        c.h_fmoditierID = dyc[0]["fmodifierID"].ToString();
                        c.h_fmodifyDate = Convert.ToDateTime(dyc[0]["fmodifyDate"]);
                        c.h_ffilterschemeId1 = dyc[0]["ffilterschemeId1"].ToString();
                        c.h_ffilterschemeId2 = dyc[0]["ffilterschemeId2"].ToString();
                        c.amountDir = (amountDirection != null ? amountDirection.ToString() : "");
                        List<QuickParamEntry> entryList = new List<QuickParamEntry>();
                        DynamicObjectCollection dye = MatchServiceHelper.GetQuickParamListEntry(View.Context, this.MatchType, Context.UserId.ToString());
                        QuickParamEntry entryConfig = null;
                        foreach (DynamicObject dy in dye)
                        {
                            entryConfig = new QuickParamEntry();
                            entryConfig.e_fentryID = Convert.ToInt64(dy["fentryID"]);
                            entryConfig.e_fid = Convert.ToInt64(dy["fid"]);
                            entryConfig.e_fseq = Convert.ToInt64(dy["fseq"]);
                            entryConfig.e_fformID1 = dy["fformID1"].ToString();
                            entryConfig.e_fieldKey1 = dy["ffieldKey1"].ToString();
                            entryConfig.e_fformID2 = dy["fformID2"].ToString();
                            entryConfig.e_fieldKey2 = dy["ffieldKey2"].ToString();
                            entryConfig.e_fisEnable = dy["fisEnable"].ToString();
                            entryConfig.e_tableName1 = dy["ftablename1"].ToString();
                            entryConfig.e_tableName2 = dy["ftablename2"].ToString();
                            entryList.Add(entryConfig);
                        }
                        c.h_entryList = entryList;
                    }
                }
                c.matchFids = fidlist;
                c.matchFentryids = this.fentryidList;
                c.masterField = masterFields.Where(p => p.IsBillVisible()).Select(p => p.Field).ToList();
                c.subField = subFields.Where(p => p.IsBillVisible()).Select(p => p.Field).ToList();
                c.curFormId = curFormID;
                c.customFieldList = this.addDFieldList;
                c.customsubFieldList = addCFieldList;
                c.settleOrgId = parent_settleOrgId;
                return c;

            }
            catch (Exception)
            {
                throw new Exception(ResManager.LoadKDString("获取快速核销匹配参数出现了错误，请联系管理员进行查看!", "0032904000023982", SubSystemType.FIN));
            }
        }
        /// <summary>
        /// Clears the grid of the given direction and resets it to page 0 before querying. The
        /// result is keyed by form id. A null or empty result clears both grids and both caches, so
        /// Match then finds no selected rows.
        /// </summary>
        protected virtual void GetQuickBillData(QuickParam qparam, FilterParameter filterPara, string billDirection)
        {
            try
            {
                string sqlformId = "";
                string sqlFields = "";

                if (billDirection.Equals("1"))
                {
                    qparam.suffixs = DebitSuffix;
                        this.View.Model.DeleteEntryData(DebitEntryKey);
                    this.View.GetEntryState(DebitEntryKey).CurrentPageIndex = 0;
                }
                else
                {
                    qparam.suffixs = CrebitSuffix;
                        this.View.Model.DeleteEntryData(CreditEntryKey);
                    this.View.GetEntryState(CreditEntryKey).CurrentPageIndex = 0;
                }
                Dictionary<string, DynamicObjectCollection> sqlDatas = MatchServiceHelper.GetQuickBillData(View.Context, qparam, filterPara);
                if (sqlDatas != null && sqlDatas.Count > 0)
                {
                    // sqlFields and sqlformId are still empty here. SetEntityData replaces them
                    // with the grid key and suffix it derives from each form id.
                    this.SetEntityData(sqlFields, sqlformId, sqlDatas);
                }
                else
                {
                    this.View.Model.DeleteEntryData(DebitEntryKey);
                    View.GetEntryState(DebitEntryKey).CurrentPageIndex = 0;
                    this.View.Model.DeleteEntryData(CreditEntryKey);
                    View.GetEntryState(CreditEntryKey).CurrentPageIndex = 0;
                    DebitDate.Clear();
                    CrebitDate.Clear();

                }

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the counterpart form. For type "1", a payable gives AP_PAYBILL and anything else
        /// gives AP_Payable. For other types, a receivable gives AR_RECEIVEBILL and anything else
        /// gives AR_receivable. The test ignores case, so "ap_payable" also gives AP_PAYBILL.
        /// </summary>
        private string GetSubformid(string matchtypeid, string formid)
        {
            if (matchtypeid == "1")
            {
                if (formid.ToUpperInvariant() == "AP_PAYABLE")
                {
                    return "AP_PAYBILL";
                }
                else
                {
                    return "AP_Payable";
                }
            }
            else
            {
                if (formid.ToUpperInvariant() == "AR_RECEIVABLE")
                {
                    return "AR_RECEIVEBILL";
                }
                else
                {
                    return "AR_receivable";
                }
            }
        }

        /// <summary>
        /// Hook called for each cached row just before its grid row is created. The base version
        /// does nothing.
        /// </summary>
        protected virtual void SelectReverse(DynamicObject data)
        { 
        }

        /// <summary>
        /// Hook called after a grid is filled and the sum fields are reset to 0. This class passes
        /// null for datas.
        /// </summary>
        protected virtual void SetSumFieldValue(string entitySuffix, Dictionary<long, DynamicObject> datas)
        { 
        }

        /// <summary>
        /// For each form id in the result, picks the grid, clears it, replaces that side's cache
        /// with the rows and writes every visible column of each row. Payable and receivable rows
        /// go to the debit grid, and payment and receipt rows to the credit grid. The whole fill
        /// runs between BeginIniti and EndIniti.
        /// </summary>
        private void SetEntityData(string entityKey, string entitySuffix, Dictionary<string, DynamicObjectCollection> dicdatas)
        {

            try
            {
                if (dicdatas == null)
                    return;
                Model.BeginIniti();
                foreach (var formid in dicdatas.Keys)
                {
                    string settleorgid = "";
                    if (formid.Equals("AR_receivable") || formid.Equals("AP_Payable"))
                    {
                        entityKey = this.DebitEntryKey;
                        entitySuffix = this.DebitSuffix;
                        settleorgid = "FSETTLEORGIDD";
                        this.View.Model.DeleteEntryData(entityKey);
                        View.GetEntryState(entityKey).CurrentPageIndex = 0;
                        DebitDate.Clear();
                        DebitDate.Add(entitySuffix, dicdatas[formid]);
                    }
                    else if (formid.Equals("AP_PAYBILL") || formid.Equals("AR_RECEIVEBILL"))
                    {
                        entityKey = this.CreditEntryKey;
                        entitySuffix = this.CrebitSuffix;
                        settleorgid = "FPAYORGIDC";
                        this.View.Model.DeleteEntryData(entityKey);
                        View.GetEntryState(entityKey).CurrentPageIndex = 0;
                        CrebitDate.Clear(); CrebitDate.Add(entitySuffix, dicdatas[formid]);
                    }
                    if (dicdatas[formid] == null || dicdatas[formid].Count == 0)
                    {
                        View.UpdateView(entityKey);
                    }
                    else
                    {
                        // i is the index of the grid row just created. It stays in step because
                        // the grid was cleared above and rows are appended in order.
                        int i = 0;
                        // Preloads the referenced base data once per result set, so cells are
                        // filled from the maps instead of one load per row.
                        AddBaseValue(entitySuffix, dicdatas[formid]);
                        foreach (DynamicObject data in dicdatas[formid])
                        {
                            this.SelectReverse(data);
                            this.View.Model.CreateNewEntryRow(entityKey);
                            var apps = this.View.LayoutInfo.GetEntityAppearance(entityKey).Layoutinfo.GetFieldAppearances();
                            List<Field> fs = apps.Where(f => f.IsBillVisible()).Select(f => f.Field).ToList();

                            // In the Lite edition the settlement organization is set through the
                            // model first. "FSETTLEORGIDD" takes the row's "FSETTLEORGID"; on the
                            // credit side, "FPAYORGIDC" takes "FPAYORGID".
                            if (Context.ProductEdition == ProductEdition.Lite)
                            {
                                View.Model.SetValue(settleorgid, data[settleorgid.Remove(settleorgid.Length - 1, 1)], i);
                            }

                            DynamicObjectCollection dataObject = View.Model.DataObject[entityKey] as DynamicObjectCollection;
                            foreach (var f in fs)
                            {
                                // Each column reads the row value under its key without the
                                // suffix, and null values and property fields are skipped. Amounts
                                // are rounded with the row's FAmountDigits or FAmount_LCDigits.
                                // Other values are stored as they are.
                                if (data[f.Key.Remove(f.Key.Length - 1, 1)] != null)
                                {
                                    if (!(f is BasePropertyField))
                                    {
                                        if (f is CheckBoxField) //CheckBoxField无法再下面的报错，必须用set方法修改其值
                                        {
                                            this.Model.BeginIniti();
                                            View.Model.SetValue(f.Key, data[f.Key.Remove(f.Key.Length - 1, 1)], i);
                                            this.Model.EndIniti();
                                        }
                                        else if (f is BaseDataField)
                                        {
                                            // The cell gets the preloaded object and its "_Id"
                                            // gets the raw id, but only when AddBaseValue found
                                            // that id. Otherwise the cell stays empty.
                                            this.Model.BeginIniti();
                                            if (entitySuffix == "D")
                                            {
                                                if (dBaseDateFieldValueDic.Keys.Contains(f.Key) && dBaseDateFieldValueDic[f.Key].Keys.Contains(data[f.Key.Remove(f.Key.Length - 1, 1)].ToString()))
                                                {
                                                    View.Model.SetValue(f.Key, dBaseDateFieldValueDic[f.Key][data[f.Key.Remove(f.Key.Length - 1, 1)].ToString()], i);
                                                    View.Model.SetValue(f.Key + "_Id", data[f.Key.Remove(f.Key.Length - 1, 1)], i);
                                                }
                                            }
                                            else
                                            {
                                                if (cBaseDateFieldValueDic.Keys.Contains(f.Key) && cBaseDateFieldValueDic[f.Key].Keys.Contains(data[f.Key.Remove(f.Key.Length - 1, 1)].ToString()))
                                                {
                                                    View.Model.SetValue(f.Key, cBaseDateFieldValueDic[f.Key][data[f.Key.Remove(f.Key.Length - 1, 1)].ToString()], i);
                                                    View.Model.SetValue(f.Key + "_Id", data[f.Key.Remove(f.Key.Length - 1, 1)], i);
                                                }
                                            }
                                            this.Model.EndIniti();
                                        }
                                        else if (AmountFields.Contains(f.Key.Remove(f.Key.Length - 1, 1)) || AmountCurFields.Contains(f.Key.Remove(f.Key.Length - 1, 1)))
                                        {
                                            (dataObject[i])[f.PropertyName] = GetValueWithScale(data[f.Key.Remove(f.Key.Length - 1, 1)], Convert.ToInt16(data["FAmountDigits"]));
                                        }
                                        else if (AmountLocalFields.Contains(f.Key.Remove(f.Key.Length - 1, 1)) || AmountSetLocalFields.Contains(f.Key.Remove(f.Key.Length - 1, 1)))
                                        {
                                            (dataObject[i])[f.PropertyName] = GetValueWithScale(data[f.Key.Remove(f.Key.Length - 1, 1)], Convert.ToInt16(data["FAmount_LCDigits"]));
                                        }
                                        else
                                        {
                                            (dataObject[i])[f.PropertyName] = data[f.Key.Remove(f.Key.Length - 1, 1)];
                                        }
                                    }
                                }
                            }
                            i++;
                        }
                        // After all rows are written, each listed sum field is set to 0 and
                        // redrawn, then SetSumFieldValue may recompute it.
                        foreach (var f in sumField)
                        {
                            View.Model.SetValue(f, 0);
                            View.UpdateView(f);
                        }
                        SetSumFieldValue(entitySuffix, null);
                        View.UpdateView(entityKey);
                    }
                }
                Model.EndIniti();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// For each base data field of the side, the distinct non-empty ids in its column are
        /// loaded through the cache in one call. The objects are indexed by id text under the
        /// field's suffixed key. The side's map is cleared first, so it holds only the current
        /// result. Example: ids 5, 5 and 7 in column FX load two objects under "FXD".
        /// </summary>
        protected void AddBaseValue(string suffix, DynamicObjectCollection listobj)
        {
            DynamicObject[] bill;
            object[] colObjs;
            if (suffix == "D")
            {
                this.dBaseDateFieldValueDic.Clear();
                foreach (var bf in dBaseDateFieldDic)
                {
                    colObjs = listobj.Select(k => (object)k[bf.Key.Remove(bf.Key.Length - 1, 1)]).Distinct().ToArray();
                    // Empty ids are dropped before the load, so only real references are
                    // requested.
                    colObjs = colObjs.Where(s => !string.IsNullOrEmpty(s.ToString())).ToArray();
                    bill = BusinessDataServiceHelper.LoadFromCache(this.Context, colObjs, bf.RefFormDynamicObjectType);
                    Dictionary<string, DynamicObject> _accData;
                    if (bill != null && bill.Count() > 0)
                    {
                        foreach (var org in bill)
                        {
                            _accData = new Dictionary<string, DynamicObject>();
                            if (dBaseDateFieldValueDic.Keys.Contains(bf.Key))
                            {
                                dBaseDateFieldValueDic[bf.Key].Add(((Object)org["Id"]).ToString(), org);
                            }
                            else
                            {
                                _accData.Add(((Object)org["Id"]).ToString(), org);
                                dBaseDateFieldValueDic.Add(bf.Key, _accData);
                            }
                        }
                    }
                }
            }
            else
            {
                this.cBaseDateFieldValueDic.Clear();
                foreach (var bf in cBaseDateFieldDic)
                {
                    colObjs = listobj.Select(k => (object)k[bf.Key.Remove(bf.Key.Length - 1, 1)]).Distinct().ToArray();
                    colObjs = colObjs.Where(s => !string.IsNullOrEmpty(s.ToString())).ToArray();
                    bill = BusinessDataServiceHelper.LoadFromCache(this.Context, colObjs, bf.RefFormDynamicObjectType);
                    if (bill != null && bill.Count() > 0)
                    {
                        Dictionary<string, DynamicObject> _accData = new Dictionary<string, DynamicObject>();
                        foreach (var org in bill)
                        {
                            if (cBaseDateFieldValueDic.Keys.Contains(bf.Key))
                            {
                                cBaseDateFieldValueDic[bf.Key].Add(((Object)org["Id"]).ToString(), org);
                            }
                            else
                            {
                                _accData.Add(((Object)org["Id"]).ToString(), org);
                                cBaseDateFieldValueDic.Add(bf.Key, _accData);
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 获取指定精度的值
        /// </summary>
        /// <param name="oldValue">旧值</param>
        /// <param name="sacle">精度</param>
        /// <returns></returns>
        protected object GetValueWithScale(object oldValue, Int16 sacle)
        {
            // A null, empty or blank input gives the text "0". Otherwise FINCommonFunc formats the
            // value with the given number of decimals, and that text is returned.
            string newvalue = "0";
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(oldValue))
            {
                return newvalue;
            }
            newvalue = FINCommonFunc.GetAmountValueWithScale(oldValue, sacle);
            return newvalue;
        }
        /// <summary>
        /// Match method id sent to the service. It is 0 until the verify button sets it.
        /// </summary>
        private long lMethodID;

        /// <summary>
        /// Opens the quick match settings form in a new main tab and passes it the current match
        /// type.
        /// </summary>
        private void ShowQuickParam()
        {
            DynamicFormShowParameter para = new DynamicFormShowParameter();
            para.FormId = "AR_QUICKPARAMSET";
            para.ParentPageId = View.PageId;
            para.CustomComplexParams.Add("QuickMatchType", MatchType);
            para.OpenStyle.ShowType = ShowType.MainNewTabPage;

            View.ShowForm(para);
        }

        /// <summary>快速核销，反核销上次核销结果</summary>
        private void ShowCheckResult()
        {
            // Shows the check result kept by the last Match call. When there is none or it has no
            // details, a message is shown instead.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(CheckResult) || CheckResult.CheckResultDetail.Count <= 0)
            {
                View.ShowMessage(ResManager.LoadKDString("没有可显示的检查结果", "003192000024709", SubSystemType.FIN));
                return;
            }

            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "CheckResultAnalysis";
            param.ParentPageId = View.PageId;
            param.CustomComplexParams.Add("CheckResult", CheckResult);
            View.ShowForm(param);
        }

        /// <summary>
        /// Network control results started by the last NetworkControl call. The field is null
        /// before the first call, and CommitNetworkControl then does nothing.
        /// </summary>
        private List<NetworkCtrlResult> networkCtrlResults;

        private void CommitNetworkControl()
        {
            if (networkCtrlResults == null)
            {
                return;
            }
            NetControlServiceHelper.BatchCommitNetCtrl(Context, networkCtrlResults);
        }

        /// <summary>
        /// Adds the filter's isolation organizations that are not yet in the list. A null filter
        /// adds nothing.
        /// </summary>
        private void AddSettOrgs(List<long> orgs, FilterParameter filterPara)
        {
            //对账过滤界面允许没传值
            if (filterPara == null)
            {
                return;
            }

            foreach (var item in filterPara.IsolationOrgList)
            {
                long orgId = Convert.ToInt64(item);
                if (!orgs.Any(p => p == orgId))
                {
                    orgs.Add(orgId);
                }
            }

        }
        /// <summary>
        /// 过滤是否允许勾选
        /// </summary>
        /// <param name="e"></param>
        protected void IsAllowSelected(BeforeUpdateValueEventArgs e)
        {
            // Only a tick on FISMATCHD or FISMATCHC is checked; unticking passes, and so does any
            // other field. A tick is cancelled when the row's suffixed FDate is after the
            // generation date, and the same day is allowed. Example: generation date day 10 allows
            // a row of day 10 and cancels one of day 11.
            string selectedDateKey = "FDate";
            bool ifSelcet = false;
            if (e.Key.Equals("FISMATCH" + DebitSuffix))
            {
                ifSelcet = true;
                selectedDateKey += DebitSuffix;
            }
            if (!ifSelcet)
            {
                if (e.Key.Equals("FISMATCH" + CrebitSuffix))
                {
                    ifSelcet = true;
                    selectedDateKey += CrebitSuffix;
                }
            }
            if (!ifSelcet)
            {
                return;
            }
            // A value of "0" means the box is being cleared, which is always allowed.
            if (!(((e.Value).ToString() == "0") ? false : true)) //在把勾选去掉的时候直接进行下一步
            {
                return;
            }
            object selectedDate = View.Model.GetValue(selectedDateKey, e.Row);
            // A row without a date can always be ticked.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(selectedDate)) return;
            string billDateString = ""; DateTime billDate = Convert.ToDateTime(selectedDate);
            billDateString = billDate.ToShortDateString();

            object genDate = View.Model.GetValue(this.FGenDate, 0); //生成单据业务日期
            string errmsg = "";
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(genDate))
            {
                errmsg = ResManager.LoadKDString("请设置生成单据的业务日期", "003192000009380", SubSystemType.FIN);
                this.View.ShowMessage(errmsg);
                e.Cancel = true;
            }
            string genDateString = Convert.ToDateTime(genDate).ToShortDateString();
            //生成的业务日期可以与单据的业务日期相等
            if (Convert.ToDateTime(genDate).Date < billDate.Date)
            {
                errmsg = ResManager.LoadKDString("选择单据的业务日期不能大于{0}", "003192000014955", SubSystemType.FIN);
                errmsg = string.Format(errmsg, genDateString);
                this.View.ShowMessage(errmsg);
                e.Cancel = true;
            }

        }

        /// <summary>
        /// 过滤是否允许勾选：控制生成业务单据的日期不能随意的修改
        /// </summary>
        /// <param name="e"></param>
        protected void SetGenBussinessWhenBeforeUpdate(BeforeUpdateValueEventArgs e)
        {
            // Guards FGenDate changes. A date before MinGenBussinessDate is cancelled with a
            // message. When the date moves earlier, ticked rows dated after the new date are
            // unticked on both grids. A value that does not parse becomes DateTime.MinValue.
            if (!e.Key.Equals(this.FGenDate))
            {
                return;
            }
            DateTime tempSelected;
            DateTime.TryParse(e.Value.ToString(), out tempSelected);

            string errmsg = "";
            if (tempSelected < this.MinGenBussinessDate)
            {
                errmsg = ResManager.LoadKDString("生成核销单的业务日期不能小于:", "003192000009379", SubSystemType.FIN);
                this.View.ShowMessage(errmsg + this.MinGenBussinessDate.ToShortDateString());
                e.Cancel = true;
            }

            object tempData = View.Model.GetValue(this.FGenDate, 0);

            if (tempData == null) { return; }
            DateTime cloneData = Convert.ToDateTime(tempData);
            // Moving the date later, or keeping it, leaves all ticks alone.
            if (cloneData <= tempSelected) { return; }

            this.UnSelectData(this.DebitEntryKey, this.DebitSuffix, tempSelected);
            this.UnSelectData(this.CreditEntryKey, this.CrebitSuffix, tempSelected);

        }

        /// <summary>
        /// Unticks each ticked row whose suffixed FDate is after newValue. Rows on the same day
        /// stay ticked. Example: newValue day 10 unticks a row dated day 11.
        /// </summary>
        private void UnSelectData(string entryKeys, string entrysSuffix, DateTime newValue)
        {
            int count = 0;

            count = this.View.Model.GetEntryRowCount(entryKeys);

            DateTime tempSelected; tempSelected = default(DateTime);
            string selectedDateKey = "FDate"; selectedDateKey += entrysSuffix;
            bool ifSelect = false;

            for (int index = 0; index < count; index++)
            {
                ifSelect = Convert.ToBoolean(this.View.Model.GetValue("FISMATCH" + entrysSuffix, index));
                if (ifSelect == true)
                {
                    tempSelected = Convert.ToDateTime(this.View.Model.GetValue(selectedDateKey, index));
                    if (newValue < tempSelected)
                    {
                        this.View.Model.SetValue("FISMATCH" + entrysSuffix, false, index);
                    }
                }
            }

        }
        /// <summary>
        /// 新增原始界面没有的自定义字段
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="newfield"></param>
        /// <param name="field"></param>
        private void CreateField(string entryKey, Field newfield, Field field)
        {
            // Copies name, column name, property name and controlling key onto the new field. The
            // name is set only in the user's language, and the key gets the grid's suffix:
            // "FISMATCH" on the credit grid becomes "FISMATCHC".
            field.EntityKey = entryKey;
            LocaleValue locale = new LocaleValue();
            locale.Add(new KeyValuePair<int, string>(View.Context.UserLocale.LCID, (string)newfield.Name));
            field.Name = locale;
            field.FieldName = newfield.FieldName;
            if (entryKey.Equals(this.DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = newfield.Key + this.DebitSuffix;
            }
            else
            {
                field.Key = newfield.Key + this.CrebitSuffix;
            }

            field.FieldName = newfield.FieldName;
            field.PropertyName = newfield.PropertyName;
            field.ControlFieldKey = newfield.ControlFieldKey;
        }
        private Field CreateTextField(string entryKey, Field newfield)
        {
         
            var field = new TextField();
            CreateField(entryKey, newfield, field);

            return field;
        }
        private Field CreateBooleanField(string entryKey, Field newfield)
        {
            var field = new Kingdee.BOS.Core.Metadata.FieldElement.CheckBoxField();
            field.FireUpdateEvent = 1;
            CreateField(entryKey, newfield, field);
            return field;
        }
        /// <summary>
        /// Decimal columns hold 23 digits with 10 after the point and show zeros. Update events
        /// fire only when isUpdateEvent is true.
        /// </summary>
        private Field CreateDecimalField(string entryKey, Field newfield,bool isUpdateEvent)
        {
            var field = new DecimalField();
            if (isUpdateEvent)
            {
                field.FireUpdateEvent = 1;
            }
            else {
                field.FireUpdateEvent = 0;
            }
            CreateField(entryKey, newfield, field);
            field.FieldPrecision = 23;
            field.ZeroShow = 1;
            field.FieldScale = 10;
            return field;
        }
        private Field CreateDecimalField(string entryKey, Field newfield)
        {
            var field = new DecimalField();
           
            CreateField(entryKey, newfield, field);
            field.FieldPrecision = 23;
            field.ZeroShow = 1;
            field.FieldScale = 10;
            return field;
        }
        private Field CreateIntField(string entryKey, Field newfield)
        {
            Field field = new IntegerField();
            field.FireUpdateEvent = 0;
            CreateField(entryKey, newfield, field);
            return field;
        }
        private Field CreateDateField(string entryKey, Field newfield)
        {
            var field = new DateField();
            CreateField(entryKey, newfield, field);
            return field;
        }

        /// <summary>
        /// Gives the appearance the same suffixed key CreateField gives the field, plus a width of
        /// 100 in the user's language. It then binds the appearance to the field stored under that
        /// key in _businessInfo.
        /// </summary>
        private void CreateFieldApp(string entryKey, Field newfield, FieldAppearance field)
        {

            field.EntityKey = entryKey;
            LocaleValue locale = new LocaleValue();
            LocaleValue widthLocale = new LocaleValue();
            locale.Add(new KeyValuePair<int, string>(View.Context.UserLocale.LCID, (string)newfield.Name));
            field.Caption = locale;

            widthLocale.Add(new KeyValuePair<int, string>(View.Context.UserLocale.LCID, "100"));
            field.Width = widthLocale;
            if (entryKey.Equals(this.DebitEntryKey, StringComparison.OrdinalIgnoreCase))
            {
                field.Key = newfield.Key + this.DebitSuffix;
            }
            else
            {
                field.Key = newfield.Key + this.CrebitSuffix;
            }
            field.Field = _businessInfo.GetField(field.Key);
        }
        private FieldAppearance CreateTextFieldApp(string entryKey, Field newfield)
        {
            var field = new TextFieldAppearance();
            CreateFieldApp(entryKey, newfield, field);

            return field;
        }
        private FieldAppearance CreateBooleanFieldApp(string entryKey, Field newfield)
        {
            var field = new CheckBoxFieldAppearance();
            field.Visible = -1;
            CreateFieldApp(entryKey, newfield, field);
            return field;
        }
        /// <summary>
        /// isVisiable false gives Visible 29, which CreateGrid hides. islock true gives Locked 0,
        /// and false gives -1.
        /// </summary>
        private FieldAppearance CreateDecimalFieldApp(string entryKey, Field newfield,bool isVisiable,bool islock)
        {
            var field = new DecimalFieldAppearance();
            if(isVisiable)
            { field.Visible = -1; }
            else
            { field.Visible = 29; }

            if (islock)
            { field.Locked = 0; }
            else
            { field.Locked = -1; }
            CreateFieldApp(entryKey, newfield, field);
            return field;
        }
        private FieldAppearance CreateDecimalFieldApp(string entryKey, Field newfield)
        {
            var field = new DecimalFieldAppearance();
           
            CreateFieldApp(entryKey, newfield, field);
            return field;
        }
        private FieldAppearance CreateIntFieldApp(string entryKey, Field newfield)
        {
            FieldAppearance field = new Kingdee.BOS.Core.Metadata.FieldElement.IntegerFieldAppearance();
            // Integer columns get Visible 29, so CreateGrid always hides them.
            field.Visible = 29;
            CreateFieldApp(entryKey, newfield, field);
            return field;
        }
        private FieldAppearance CreateDateFieldApp(string entryKey, Field newfield)
        {
            var field = new DateFieldAppearance();
            CreateFieldApp(entryKey, newfield, field);
            return field;
        }
        protected virtual int FireUpdateEvent(Field newfield)
        {
            return -1;
        }
        protected virtual int FieldLocked(Field newfield)
        {
            return -1;
        }
    }
}
