/*
 * Keeps the organization fields of a business bill consistent with its main business organization
 * and with configured inter-organization business relations, and adds lot-number filtering and
 * edit-button visibility rules. On initialize it collects the main org field and all OrgFields. On
 * new data, push, copy, new entry rows and user edits it sets an org value and then cascades into
 * dependent org fields through SetBizRelOrgValue, SetDestOrgValue, SetOrgValue and SetOrg, which
 * call each other recursively. A per-cascade set of field keys stops that recursion from
 * revisiting a field, and the bTrigChange flag makes BeforeUpdateValue stand aside while the
 * plug-in writes values itself. Organization records, relation lists and filtered org groups are
 * cached in instance dictionaries for the life of the view.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.BusinessEntity.Organizations;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.SqlBuilder;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    // base单据，要有主组织，多组织支持
    /// <summary>
    /// 单据编辑界面基类
    /// </summary>
    [System.Serializable]
    public partial class TemplateBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// Every OrgField of the bill, rebuilt in OnInitialize in field-list order;
        /// SetBizRelOrgValue, AfterCreateNewEntryRow and CheckAllOrgFieldValue all walk this list.
        /// </summary>
        List<OrgField> lstOrgFields = new List<OrgField>();
        /// <summary>
        /// The bill's main org field taken from business info; it can be null, so the code checks
        /// it before using it in most places.
        /// </summary>
        private OrgField mainOrgField;
        /// <summary>
        /// While false, BeforeUpdateValue lets org changes through untouched and GetMainOrg keeps
        /// the incoming id. It is set false around the plug-in's own Model.SetValue calls so those
        /// writes do not re-enter the cascade, and set back to true afterwards.
        /// </summary>
        bool bTrigChange = true;
        /// <summary>
        /// Cache used by ReadOrgInfo, keyed by org id; only orgs that were actually found are
        /// stored, so an id with no record is queried again on every call.
        /// </summary>
        Dictionary<long, Organization> dctOrganization = new Dictionary<long, Organization>();

        /// <summary>
        /// 按过滤条件缓存的组织数据
        /// </summary>
        readonly ConcurrentDictionary<string, DynamicObject[]> _dctOrgGroup = new ConcurrentDictionary<string, DynamicObject[]>();
        /// <summary>
        /// Cache used by GetOrgBizRelation, keyed "orgId-way", for example "100-2"; empty result
        /// arrays are stored as well, so a miss is only queried once.
        /// </summary>
        Dictionary<string, OrgBizRelation[]> dctOrgBizRelation = new Dictionary<string, OrgBizRelation[]>();

        int bIssueBase = -1;
        // 记录我们是否已经进行了主业务组织禁用
        bool bPlugLockMainOrgField = false;
        // 记录当前的组织ID
        private long curOrgId = 0;
        // 是否打开批号取消使用控制
        private bool canUseCancelLot = false;

        /// <summary>
        /// Defaults to true and may be overridden in OnLoad from the ShowConfirmDialogWhenChangeOrg
        /// open parameter; when false, a main org change cascades directly instead of asking to
        /// start a new bill.
        /// </summary>
        bool showConfirmDialogWhenChangeOrg = true;

        /// <summary>
        /// 组织间业务关系元数据
        /// </summary>
        private DynamicObjectType bizRelationMetadata;

        /// <summary>
        /// Lazily filled cache for IsListOpenBillStatus; null means the open parameter has not been
        /// read yet.
        /// </summary>
        private bool? _isListOpenBillStatus = null;

        /// <summary>
        /// Reads the BOS_IsListOpenBillStatus custom open parameter once and keeps the result;
        /// Convert.ToBoolean turns a missing (null) parameter into false.
        /// </summary>
        private bool IsListOpenBillStatus
        {
            get
            {
                if (!_isListOpenBillStatus.HasValue)
                {
                    var result = this.View.OpenParameter.GetCustomParameter("BOS_IsListOpenBillStatus");
                    _isListOpenBillStatus = Convert.ToBoolean(result);
                    return _isListOpenBillStatus.Value;
                }
                return _isListOpenBillStatus.Value;
            }
        }

        /// <summary>
        /// Lazily filled cache for IsEnableBillStatus; null means BOS_IsEnableBillStatus has not
        /// been read yet, and a missing parameter later reads as false.
        /// </summary>
        private bool? _isEnableBillStatus = null;

        /// <summary>
        /// 启用在查看、修改状态下的库存单据状态
        /// </summary>
        private bool IsEnableBillStatus
        {
            get
            {
                if (!_isEnableBillStatus.HasValue)
                {
                    var result = this.View.OpenParameter.GetCustomParameter("BOS_IsEnableBillStatus");
                    _isEnableBillStatus = Convert.ToBoolean(result);
                    return _isEnableBillStatus.Value;
                }
                return _isEnableBillStatus.Value;
            }
        }

        /// <summary>
        /// 操作成功后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            // The base handler runs first; the refresh below only happens when this bill was
            // opened from the conversion result form and the operation reported success.
            base.AfterDoOperation(e);
            //操作成功后刷新转换结果界面
            if (this.View.ParentFormView != null
            && this.View.ParentFormView.BillBusinessInfo.GetForm().Id.Equals("BOS_ConvertResultForm")
             && e.OperationResult != null
             && e.OperationResult.IsSuccess)
            {
                // Hands the current data object to the parent form through its session; the
                // operation type stored next and the FireRefreshEntityRow event tell the parent
                // which status text to show for that row.
                this.View.ParentFormView.Session["BOS_ConvertResultForm_RefreshObjectData"] = this.View.Model.DataObject;

                // Only operation ids 1, 8, 26 and 9 are forwarded; any other operation leaves just
                // the data object in the parent session. Each case stores its id, raises
                // FireRefreshEntityRow with a localized status text, and SendDynamicFormAction
                // pushes the parent's pending actions.
                switch (e.Operation.OperationId)
                {
                    case 1L://审核
                        this.View.ParentFormView.Session["BOS_ConvertResultForm_OperationType"] = 1;
                        ((IDynamicFormViewService)this.View.ParentFormView).CustomEvents("", "FireRefreshEntityRow", ResManager.LoadKDString("已审核", "002012030031242"));
                        this.View.SendDynamicFormAction(this.View.ParentFormView);
                        break;
                    case 8L://保存
                        this.View.ParentFormView.Session["BOS_ConvertResultForm_OperationType"] = 8;
                        ((IDynamicFormViewService)this.View.ParentFormView).CustomEvents("", "FireRefreshEntityRow", ResManager.LoadKDString("已生成", "002012030031243"));
                        this.View.SendDynamicFormAction(this.View.ParentFormView);
                        break;
                    case 26L: //重新审核
                        this.View.ParentFormView.Session["BOS_ConvertResultForm_OperationType"] = 26;
                        ((IDynamicFormViewService)this.View.ParentFormView).CustomEvents("", "FireRefreshEntityRow", ResManager.LoadKDString("重新审核", "002012030031244"));
                        this.View.SendDynamicFormAction(this.View.ParentFormView);
                        break;
                    case 9L://提交
                        this.View.ParentFormView.Session["BOS_ConvertResultForm_OperationType"] = 9;
                        ((IDynamicFormViewService)this.View.ParentFormView).CustomEvents("", "FireRefreshEntityRow", ResManager.LoadKDString("已提交", "002012030031245"));
                        this.View.SendDynamicFormAction(this.View.ParentFormView);
                        break;
                }
            }
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The base initialization runs before the org fields are collected, so business info
            // is available here.
            base.OnInitialize(e);

            // Can be null for bills without a main org, which is why later handlers test
            // mainOrgField before use.
            mainOrgField = this.View.BusinessInfo.MainOrgField;

            // Keeps only fields that are OrgField, in the order of the bill's field list; this
            // order decides which dependent field is cascaded first.
            lstOrgFields = new List<OrgField>(
                this.View.BillBusinessInfo.GetFieldList().Where(p => p is OrgField).Select(p => (OrgField)p));

            // 打开批号取消使用控制
            canUseCancelLot = GetLotCancelUseSetting();
        }

        /// <summary>
        /// 新增时重置创建单据的组织
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Resetting curOrgId before a New operation makes AfterCreateNewData fall back to
            // GetMainOrg's choice instead of reusing the org picked when a main-org change last
            // started a new bill.
            if (e.Operation.FormOperation.OperationId == FormOperation.Operation_New)
            {
                curOrgId = 0;
            }
            base.BeforeDoOperation(e);
        }

        /// <summary>
        /// 当前单据编辑界面创建完成后界面初始化值
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // One key set is shared by the main org write and the whole cascade it starts, so each
            // org field is written at most once in this pass.
            base.AfterCreateNewData(e);
            HashSet<string> hasSetOrgFieldRow = new HashSet<string>();
            // 打开批号取消使用控制
            canUseCancelLot = GetLotCancelUseSetting();

            if (null != mainOrgField)
            {
                // Starts from curOrgId, which is nonzero only after the user confirmed a main-org
                // change in BeforeUpdateValue and is reset to 0 before a New operation.
                long orgId = curOrgId;
                // 取下面单据上层传过来的主业务组织
                DynamicObject mainOrgObject = View.Model.GetValue(mainOrgField.Key) as DynamicObject;
                // A main org already present on the new data is kept as it is; only dependent
                // fields are filled, with change events suppressed and forceCover false so
                // dependent fields that already hold a valid value keep it.
                if (mainOrgObject != null)
                {
                    orgId = Convert.ToInt64(mainOrgObject["Id"]);
                    // 如果传过来的主业务组织为空，则按之前逻辑取，如果不为空则按上层传过来的取
                    SetBizRelOrgValue(mainOrgField, orgId, hasSetOrgFieldRow, 0, true, false);

                }
                else
                {
                    // GetMainOrg fills orgId only when it is still 0 and bTrigChange is true;
                    // SetOrgValue then checks the id against the field's allowed org group and
                    // writes 0 instead when it is not in that group.
                    GetMainOrg(ref orgId);
                    SetOrgValue(mainOrgField, orgId, hasSetOrgFieldRow, 0, true);
                    // 创建新单据后，数据是未被改变的
                    this.Model.DataChanged = false;
                }
            }
            // 将单据中所有组织控件当前组织ID进行判断
            CheckAllOrgFieldValue();

            // 解锁主业务组织字段
            if (bPlugLockMainOrgField)
            {
                // AfterLoadData disables the main org editor when a saved bill is shown; when a
                // new bill is then created in the same view, this re-enables it and clears the
                // flag so it is not enabled twice.
                View.GetFieldEditor(mainOrgField.Key, 0).Enabled = true;
                bPlugLockMainOrgField = false;
            }
        }
        /// <summary>
        /// Leaves orgId alone when it is already set or the cascade is suspended. Otherwise it
        /// takes the login org when the main org field requires no org functions, or when the login
        /// org's function ids, joined with commas, satisfy the required functions; in every other
        /// case orgId stays 0.
        /// </summary>
        private void GetMainOrg(ref long orgId)
        {
            //下推的组织已经定义了，上层传值过来的时候，将不再取下面的
            if (orgId != 0 || !bTrigChange)
                return;

            //如果主组织字段的职能字段为空，则可以允许当前的业务组织作为主组织
            if (string.IsNullOrWhiteSpace(Model.BusinessInfo.MainOrgField.OrgFuncs))
            {
                orgId = Convert.ToInt64(this.Context.CurrentOrganizationInfo.ID);
            }
            else if (this.Context.CurrentOrganizationInfo.FunctionIds != null)
            {
                if (OrgControlBaseEdit.CheckContainsOrgFunsinfo(Model.BusinessInfo.MainOrgField.OrgFuncs,
                  string.Join(",", this.Context.CurrentOrganizationInfo.FunctionIds)))
                {
                    orgId = Convert.ToInt64(this.Context.CurrentOrganizationInfo.ID);
                }
            }
        }
        /// <summary>
        /// 当前单据编辑界面分录行创建完成后界面初始化值
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            // For each org field on the new row's entity that has a business relation type, finds
            // its source field: the field named by OrgBizRelField, or the main org field when none
            // is named. It then derives this row's value from the source org.
            var orgFields = this.lstOrgFields.Where(p => StringUtils.EqualsIgnoreCase(p.EntityKey, e.Entity.Key));
            foreach (var orgField in orgFields)
            {
                if (!string.IsNullOrWhiteSpace(orgField.OrgBizRel))
                {
                    OrgField destOrg = null;
                    if (string.IsNullOrWhiteSpace(orgField.OrgBizRelField))
                    {
                        destOrg = this.mainOrgField;
                    }
                    else
                    {
                        destOrg = this.View.BillBusinessInfo.GetField(orgField.OrgBizRelField) as OrgField;
                    }
                    if (destOrg != null)
                    {
                        long orgId = 0;
                        DynamicObject orgObj = null;
                        // When source and target share an entity, the source value is read from
                        // the new row itself; otherwise it is read without a row index, i.e. from
                        // the source's own level.
                        if (StringUtils.EqualsIgnoreCase(destOrg.EntityKey, orgField.EntityKey))
                        {
                            orgObj = this.Model.GetValue(destOrg.Key, e.Row) as DynamicObject;
                        }
                        else
                        {
                            orgObj = this.Model.GetValue(destOrg.Key) as DynamicObject;
                        }
                        if (orgObj != null)
                        {
                            // The first property of the org object is read as its id, the same way
                            // CheckOrgFieldValue reads it.
                            orgId = Convert.ToInt64(orgObj[0]);
                            OrgBizRelation[] orgBizs = this.GetOrgBizRelation(orgId, orgField.OrgBizRelWay);
                            // A fresh key set for this row only, so the new row's cascade is not
                            // blocked by fields written for other rows; change events fire because
                            // IgnoreDataChangeEvent is false.
                            HashSet<string> setOrgFieldRowL = new HashSet<string>();
                            this.SetDestOrgValue(orgField, orgId, orgBizs, setOrgFieldRowL, e.Row, false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 复制数据后
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterCopyData(CopyDataEventArgs e)
        {
            // The base copy handling runs first; the code below only warns and does not change the
            // copied data.
            base.AfterCopyData(e);

            // 非正常单据类型提示
            var billTypeField = this.View.BillBusinessInfo.GetFieldList().FirstOrDefault(p => p is BillTypeField) as BillTypeField;

            if (billTypeField != null && billTypeField.BillTypeInfo != null)
            {
                DynamicObject srcval = billTypeField.GetFieldValue(e.SrcDataObject) as DynamicObject;
                if (srcval != null)
                {
                    // Matches the copied bill type by Id compared as strings. billType stays null
                    // when the source type is not in BillTypeInfo, in which case the warning shows
                    // an empty name.
                    DynamicObject billType = billTypeField.BillTypeInfo.FirstOrDefault(p => ObjectUtils.Object2String(p["Id"]).Equals(ObjectUtils.Object2String(srcval["Id"])));

                    // 非正常单据提示
                    if (!billTypeField.BillTypeIsNormal(billType))
                    {
                        this.View.ShowWarnningMessage(string.Format(ResManager.LoadKDString("单据类型“{0}”已被反审核或失效!", "002012030026297"), billType == null ? string.Empty : billType["Name"]));
                    }
                }
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterBindData(EventArgs e)
        {
            // 下推生成后，根据主业务组织设置相关组织字段的值
            if (this.View.OpenParameter.CreateFrom == CreateFrom.Push && this.mainOrgField != null)
            {
                // A pushed bill gets its main org from the source document; only the dependent org
                // fields are filled here, with data change events firing and forceCover false so
                // valid existing values stay.
                var mainOrgObj = this.Model.GetValue(this.mainOrgField.Key) as DynamicObject;
                if (mainOrgObj != null)
                {
                    var orgId = Convert.ToInt64(mainOrgObj["Id"]);
                    // 设置与主业务组织相关的其他组织字段的值
                    HashSet<string> hasSetOrgFieldRow = new HashSet<string>();
                    SetBizRelOrgValue(this.mainOrgField, orgId, hasSetOrgFieldRow, 0, false, false);
                }
            }

            // 复制新增 校验主业务组织可选范围是否包含已被下推的组织
            if (this.View.OpenParameter.CreateFrom == CreateFrom.Copy && this.mainOrgField != null)
            {
                var mainOrgObj = this.Model.GetValue(this.mainOrgField.Key) as DynamicObject;
                if (mainOrgObj != null)
                {
                    long orgId = Convert.ToInt64(mainOrgObj["Id"]);
                    // Loads the orgs in which the current user may create this form; if the copied
                    // main org is not among them, ShowCopyErrMessage warns and closes the view.
                    DynamicObject[] organizations = OrganizationServiceHelper.GetCreateOrg(this.Context, this.Model.BillBusinessInfo.GetForm().Id, "fce8b1aca2144beeb3c6655eaf78bc34");
                    if (organizations.All(org => Convert.ToInt64(org["Id"]) != orgId))
                    {
                        string Name = (string)this.View.BillBusinessInfo.GetForm().Name;
                        ShowCopyErrMessage(mainOrgObj, Name);
                    }

                }
            }


            // In a non-standard edition without multi-org, or in the standard edition when the
            // bill is not opened for EDIT, every org field and every base data field that looks up
            // organizations is set to the login org and disabled.
            if ((!this.Context.IsMultiOrg && !this.Context.IsStandardEdition())
                || (this.Context.IsStandardEdition() && this.View.OpenParameter.Status != OperationStatus.EDIT))
            {
                List<BaseDataField> lstOrgField = this.Model.BillBusinessInfo.GetFieldList().Where(p => p is OrgField || IsOrgBaseDataField(p)).Select(p => (BaseDataField)p).ToList();
                foreach (BaseDataField org in lstOrgField)
                {
                    var astorg = this.View.GetControl(org.Key) as FieldEditor;
                    // SetUseOrgRefValue also fills any empty org field this field depends on
                    // before writing this one.
                    SetUseOrgRefValue(org);
                    astorg.Enabled = false; //组织、关联组织锁死
                }
            }

            // Edit-button visibility is applied after binding and again after each view state
            // update.
            SetControlVisible();
        }

        /// <summary>
        /// 数据绑定后更新界面完成事件
        /// </summary>
        public override void AfterUpdateViewState(EventArgs e)
        {
            // Reapplies the same edit-button visibility rule that AfterBindData applies.
            SetControlVisible();
        }

        /// <summary>
        ///  根据库存单据状态参数设置编辑按钮是否可见
        /// </summary>
        private void SetControlVisible()
        {
            // 勾选上“系统参数-公共控制参数-启用库存单据状态”、并且列表打开库存单据工具栏是打开的时候才显示该按钮
            bool bEnableStockStatus = IsEnableBillStatus && (IsListOpenBillStatus || KDConfiguration.Current.IsOpenBillByViewOperation);

            // 查看编辑按钮是否显示
            this.View.GetBarItem("", "tbEdit").Visible = bEnableStockStatus;
        }

        /// <summary>
        /// Builds a three-line warning that names the form and the copied main org and lists two
        /// possible reasons; the callback closes the edit view once the user presses OK.
        /// </summary>
        private void ShowCopyErrMessage(DynamicObject mainOrgObj, string Name)
        {
            StringBuilder info = new StringBuilder();

            info.AppendLine(string.Format(ResManager.LoadKDString("您不能复制【{0}】，可能原因如下：", "002012030031842"), Name));
            info.AppendLine(string.Format(ResManager.LoadKDString("1.　您在【{0}】下无【{1}】的{2}权；", "002012030003649"), mainOrgObj["Name"], Name, ResManager.LoadKDString("创建", "002012030003652")));
            info.AppendLine(string.Format(ResManager.LoadKDString("2.　【{0}】无【{1}】主组织所需的组织职能。", "002012030003655"), mainOrgObj["Name"], Name));

            this.View.ShowWarnningMessage(info.ToString(), ResManager.LoadKDString("不允许复制", "002012030003625"), Kingdee.BOS.Core.DynamicForm.MessageBoxOptions.OK, (msgResult) =>
            {
                this.View.Close();
            });
        }


        /// <summary>
        /// 判断字段是否是组织类型机制生成的基础资料字段   controls = "24" listFields = "base:Organization"
        /// </summary>
        /// <param name="field">字段</param>
        /// <returns>Boolean</returns>
        private bool IsOrgBaseDataField(Field field)
        {
            // True only for base data fields whose lookup form is ORG_Organizations or
            // ORG_OrganizationsForSelect, compared case-insensitively; fields without a lookup
            // object return false.
            if (field is BaseDataField)
            {
                if (((BaseDataField)field).LookUpObject != null
                    && (StringUtils.EqualsIgnoreCase(((BaseDataField)field).LookUpObject.FormId, "ORG_Organizations")
                    || StringUtils.EqualsIgnoreCase(((BaseDataField)field).LookUpObject.FormId, "ORG_OrganizationsForSelect")))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 将字段是用组织的对应字段设置为组织控件当前组织
        /// </summary>
        /// <param name="org">组织字段</param>
        public  void SetUseOrgRefValue(BaseDataField org)
        {
            //关联的组织字段为空时，先设置关联的组织字段的值
            if (!org.OrgFieldKey.IsNullOrEmptyOrWhiteSpace() && this.Model.GetValue(org.OrgFieldKey).IsNullOrEmptyOrWhiteSpace())
            {
                // When this field depends on another org field (OrgFieldKey) that is still empty,
                // that field is set first by a recursive call, so a whole chain of dependent
                // fields ends up holding the login org.
                var orgfield = Model.BillBusinessInfo.GetField(org.OrgFieldKey) as BaseDataField;
                SetUseOrgRefValue(orgfield);
            }

            // Multi-select base data fields take an array of ids; single-select fields take the
            // login org id directly.
            if (org is MulBaseDataField)
            {
                this.Model.SetValue(org.Key, new object[] { this.Context.CurrentOrganizationInfo.ID });
            }
            else
            {
                this.Model.SetValue(org.Key, this.Context.CurrentOrganizationInfo.ID);
            }
        }
        /// <summary>
        /// 单据显示到功能窗口后产生此事件，不要在此事件中对界面的单据数据进行修改、重构、是否修改界面焦点等操作。
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void OnLoad(EventArgs e)
        {
            // Only overrides the default when the open parameter is present.
            if(View.OpenParameter.GetCustomParameter("ShowConfirmDialogWhenChangeOrg") != null)
            {
                showConfirmDialogWhenChangeOrg = Convert.ToBoolean(View.OpenParameter.GetCustomParameter("ShowConfirmDialogWhenChangeOrg"));
            }
        }
        /// <summary>
        /// 单据数据加载完成后产生的动作（数据加载成功时调用）
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterLoadData(EventArgs e)
        {
            base.AfterLoadData(e);
            if (null != mainOrgField)
            {
                // Bills loaded from the database get their main org editor disabled;
                // bPlugLockMainOrgField records that this plug-in did it, so AfterCreateNewData
                // can re-enable it later.
                FieldEditor fe = View.GetFieldEditor(mainOrgField.Key, 0);
                //主组织UI置灰
                if (fe != null)
                {
                    fe.Enabled = false;
                    bPlugLockMainOrgField = true;
                }
            }
        }
        /// <summary>
        /// Accepts either a DynamicObject, whose primary key is used, or a raw id value; null
        /// yields 0. For example, an org object with primary key 100 and the plain value 100 both
        /// give 100, so old and new values compare equal whatever form they arrive in.
        /// </summary>
        private static long GetBaseId(object value)
        {
            DynamicObject dyValue = value as DynamicObject;
            object primaryKeyValue;
            if (dyValue != null)
            {
                primaryKeyValue = OrmUtils.GetPrimaryKeyValue(dyValue);
            }
            else
            {
                primaryKeyValue = value;
            }
            if (primaryKeyValue == null)
            {
                return 0L;
            }
            return Convert.ToInt64(primaryKeyValue);
        }

        /// <summary>
        /// Sets the FilterDirty key in the view session after an org change has been applied.
        /// </summary>
        private void SetFilterDirty()
        {
            View.Session["FilterDirty"] = true;
        }

        /// <summary>
        /// 值更新前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Respects a cancellation already made by the base handler or another plug-in.
            base.BeforeUpdateValue(e);
            if (e.Cancel)
            {
                return;
            }
            // Only org fields are handled here; edits to any other field pass through unchanged.
            OrgField orgField = Model.BillBusinessInfo.GetField(e.Key) as OrgField;
            if (null != orgField)
            {
                // While the plug-in itself is writing, the write goes through without triggering a
                // cascade.
                if (!bTrigChange)
                    return;
                // Comparing ids, not objects, means re-selecting the same org is ignored and
                // starts no cascade.
                long oldId = GetBaseId(Model.GetValue(e.Key, e.Row));
                long newId = GetBaseId(e.Value);
                if (oldId == newId)
                {
                    return;
                }
                // The user's edit is cancelled; the plug-in then writes the new id itself with
                // bTrigChange false so it can control the cascade, or defers the write to the
                // confirmation dialog.
                e.Cancel = true;

                HashSet<string> hasSetOrgFieldRow = new HashSet<string>();
                // Imports skip the confirmation dialog: the value is written and cascaded
                // directly, then bTrigChange is restored before returning, and FilterDirty is not
                // set on this path.
                object objValue = View.OpenParameter.GetCustomParameter("IsImport");
                if (objValue != null && StringUtils.EqualsIgnoreCase(objValue.ToString(), "TRUE"))
                {
                    bTrigChange = false;
                    this.Model.SetValue(orgField.Key, newId, e.Row);
                    SetBizRelOrgValue(orgField, newId, hasSetOrgFieldRow, e.Row, false);
                    bTrigChange = true;
                    return;
                }
                else
                {
                    // 主组织变化时创建新单
                    if (orgField.IsMainOrg == 1 && showConfirmDialogWhenChangeOrg && this.Context.ServiceType == WebType.ERP)
                    {
                        // A main org change in the ERP service with the dialog enabled asks
                        // whether to start a new bill; the method returns right after showing the
                        // message, so all state changes happen in the callback.
                        this.View.ShowMessage(
                            ResManager.LoadKDString("主业务组织已改变，系统将创建新单，是否继续？", "002012030003634"),
                            MessageBoxOptions.YesNo, result =>
                            {
                                if (result == MessageBoxResult.Yes)
                                {
                                    // Yes: curOrgId is later read by AfterCreateNewData as the
                                    // starting main org of the fresh bill created by ClearBill,
                                    // and bTrigChange stays false until the view has been updated.
                                    bTrigChange = false;
                                    curOrgId = newId;
                                    ClearBill();
                                    View.UpdateView();
                                    bTrigChange = true;
                                    SetFilterDirty();
                                }
                                else if (result == MessageBoxResult.No)
                                {
                                    // No: the model still holds the old org because the edit was
                                    // cancelled, so the old name and id are pushed back into the
                                    // control to redisplay it; any failure is logged and
                                    // swallowed.
                                    try
                                    {
                                        DynamicObject objTemp = this.Model.DataObject[orgField.PropertyName] as DynamicObject;
                                        if (objTemp != null)
                                        {
                                            List<string> ls = new List<string>();
                                            ls.Add(((object)objTemp["Name"]).ToString());
                                            ls.Add(((object)objTemp["Id"]).ToString());
                                            View.GetControl(orgField.Key).SetCustomPropertyValue("Value", ls);
                                            View.UpdateView();
                                        }
                                    }
                                    catch (Exception ex) { Logger.Error("Multi-Org", ex.Message, ex); }
                                }
                            }
                        );
                        return;
                    }
                    else
                    {
                        // For non-main org fields, or when no dialog applies, the new id is
                        // written and dependent fields are cascaded with data change events
                        // firing.
                        bTrigChange = false;
                        this.Model.SetValue(orgField.Key, newId, e.Row);
                        SetBizRelOrgValue(orgField, newId, hasSetOrgFieldRow, e.Row, false);
                    }
                }
                // Reached only by the direct path above, which restores the flag and marks the
                // filter dirty.
                bTrigChange = true;
                SetFilterDirty();
            }
        }

        /// <summary>
        /// F7帮助弹出前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Only lot fields get the extra filter; other F7 lookups are left to the base handler.
            if (e.BaseDataField is LotField)
            {
                // 增加批号状态判断
                string statusFilter = " (FLotStatus = '1' AND FBizType = '1' ";
                // 未允许使用已取消批号时，只能选择未取消的批号
                if (!canUseCancelLot)
                {
                    statusFilter += " AND FCancelStatus = 'A' ";
                }
                statusFilter += ")";
                // 增加库存组织和物料过滤条件
                var commonFilter = GetLotCommonFilter(e.BaseDataField as LotField, false, e.Row);
                // Without both a stock org and a material on the row, the lookup is blocked and
                // the user is told to enter them first.
                if (string.IsNullOrWhiteSpace(commonFilter))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请先录入批号对应的库存组织和物料！", "002012030003658"));
                    e.Cancel = true;
                    return;
                }
                // The final filter ANDs the org and material filter, the lot status filter, and
                // whatever filter the lookup already had.
                commonFilter = StringUtils.JoinFilterString(commonFilter, statusFilter);
                e.ListFilterParameter.Filter = StringUtils.JoinFilterString(commonFilter, e.ListFilterParameter.Filter);
            }
        }

        /// <summary>
        /// 按编码设置基础数据字段之前 
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (e.BaseDataField is LotField)
            {
                // When a lot is entered by number, only the org and material filter is applied,
                // not the status filter used by the F7 lookup.
                var commonFilter = GetLotCommonFilter(e.BaseDataField as LotField, true, e.Row);
                e.Filter = StringUtils.JoinFilterString(commonFilter, e.Filter);
            }
        }

        /// <summary>
        /// 获取批号字段自定义过滤条件
        /// </summary>
        /// <param name="lotField"></param>
        /// <param name="useNStatusLot"></param>
        /// <returns></returns>
        protected string GetLotCommonFilter(LotField lotField, bool useNStatusLot, int index = -1)
        {
            // An index of -1 means the entry's current row is used.
            int row = index;
            if (row == -1)
            {
                row = Model.GetEntryCurrentRowIndex(lotField.EntityKey);
            }
            // 取库存组织值
            long stockOrgId = 0;
            // OrgFieldKey on the lot field names the stock org field; ControlFieldKey, read next,
            // names the material field.
            DynamicObject data = View.Model.GetValue(lotField.OrgFieldKey, row) as DynamicObject;
            if (data != null && Convert.ToInt64(data["Id"]) > 0)
            {
                stockOrgId = Convert.ToInt64(data["Id"]);
            }

            // 取物料值
            long MaterialId = 0;
            data = View.Model.GetValue(lotField.ControlFieldKey, row) as DynamicObject;
            if (data != null && Convert.ToInt64(data["Id"]) > 0)
            {
                // The filter uses the material's master id (FormConst.MASTER_ID) rather than its
                // row Id.
                MaterialId = Convert.ToInt64(data[FormConst.MASTER_ID]);
            }
            // An empty string tells callers that org or material is missing; BeforeF7Select
            // cancels on it.
            if (stockOrgId < 1 || MaterialId < 1)
            {
                return "";
            }
            string filterStr = " ( ";
            // For example, stockOrgId 100 and master id 2001 produce " (  FUseOrgId = 100 AND
            // FMaterialId = 2001 ) ".
            filterStr += string.Format(" FUseOrgId = {0} AND FMaterialId = {1} ", stockOrgId, MaterialId);
            filterStr += ") ";
            return filterStr;
        }

        #region 下发数据
        /// <summary>
        /// 是否是下发数据
        /// </summary>
        private bool IsIssueBaseData(string pkIDs)
        {
            // Checks the given primary key ids against the login org only.
            List<long> lstOrgID = new List<long>();
            lstOrgID.Add(this.Context.CurrentOrganizationInfo.ID);
            return Kingdee.BOS.ServiceHelper.OrganizationServiceHelper.IsIssueData(this.Context, this.View.BillBusinessInfo, pkIDs, lstOrgID);
        }

        #endregion

        #region 多组织

        /// <summary>
        /// 设置组织值
        /// </summary>
        /// <param name="orgField"></param>
        /// <param name="orgId"></param>
        private bool SetOrgValue(OrgField orgField, long orgId, HashSet<string> hasSetOrgFieldRow, int row = 0, bool IgnoreDataChangeEvent = true, bool forceCover = true)
        {
            // Returns false only when the field is unusable or orgId is outside the allowed org
            // group. The value is cleared to 0 in that second case.
            if (orgField == null || orgField.LookUpObject == null)
                return false;
            //补充0为未授权的情况
            if (orgId == 0)
            {
                // A zero id still goes through SetOrg, which clears the field and cascades with
                // orgId 0.
                SetOrg(orgField, orgId, row, IgnoreDataChangeEvent, 0, forceCover, hasSetOrgFieldRow);
                return true;
            }
            // 如果非强制覆盖并且是有权限值则维持原值
            if (!forceCover && CheckOrgFieldValue(orgField, row))
            {
                // 设置与主业务组织相关的其他组织字段的值
                SetBizRelOrgValue(orgField, orgId, hasSetOrgFieldRow, row, IgnoreDataChangeEvent, forceCover);
                return true;
            }
            // The allowed orgs come from the field's core filter for this row and are cached per
            // filter string.
            DynamicObject[] dycOrgGroup = ReadAgreeWithOrgFieldInfo(orgField, row);
            // When the filter yields no orgs at all, the value is cleared to 0. When orgs exist,
            // orgId is written only if it is among them, otherwise 0 is written and false reports that.
            if (dycOrgGroup.LongLength > 0)
            {
                // For example, with an allowed group {100, 200}: orgId 300 writes 0 and returns
                // false, while orgId 200 writes 200 and returns true.
                Dictionary<long, DynamicObject> tempDic = dycOrgGroup.ToDictionary(obj => Convert.ToInt64(obj["Id"]));

                DynamicObject findValue = null;
                tempDic.TryGetValue(orgId, out findValue);

                SetOrg(orgField, orgId, row, IgnoreDataChangeEvent, findValue == null ? 0 : orgId, forceCover, hasSetOrgFieldRow);
                //检查当前所选组织是否存在主业务组织集合内
                if (findValue == null)
                {
                    return false;
                }
                return true;
            }
            else
            {
                // An empty allowed group clears the field to 0 but still returns true.
                SetOrg(orgField, orgId, row, IgnoreDataChangeEvent, 0, forceCover, hasSetOrgFieldRow);
                return true;
            }
        }
        /// <summary>
        /// Writes ret, which is 0 or orgId, but cascades using orgId even when ret is 0, so
        /// dependent fields are derived from the requested org rather than from what was written.
        /// </summary>
        private void SetOrg(OrgField orgField, long orgId, int row, bool IgnoreDataChangeEvent, long ret, bool forceCover, HashSet<string> hasSetOrgFieldRow)
        {
            //hasSetOrgFieldRow判断是为了防止组织控件关联组织控件时的死递归
            //比如要给C关联的组织B赋值，但组织B关联的组织字段是A，在调用修改组织B的方法时，又会去修改当前行，就会一直循环
            if (hasSetOrgFieldRow != null && hasSetOrgFieldRow.Contains(orgField.Key))
            {
                Logger.Info("Multi-Org", (string)orgField.Name + "[" + orgField.Key + "] row " + row + " had update,not need to continue update this value!");
                return;
            }
            if (IgnoreDataChangeEvent)
            {   //赋值时减少不必要的环节
                // When IgnoreDataChangeEvent is set, BeginIniti and EndIniti bracket the write so
                // that the change does not run the usual data-change handling.
                Model.BeginIniti();
            }
            this.Model.SetValue(orgField.Key, ret, row);
            if (IgnoreDataChangeEvent)
            {   //赋值时减少不必要的环节
                Model.EndIniti();
            }
            // A set created here is local, so the caller never sees it, though the cascade below
            // shares it.
            if (hasSetOrgFieldRow == null)
            {
                hasSetOrgFieldRow = new HashSet<string>();
            }
            // Only the field key is recorded, not the row, so a later attempt on the same field in
            // this cascade is skipped whatever its row; LoopSetDestOrgValue passes a copy per row
            // for that reason.
            hasSetOrgFieldRow.Add(orgField.Key);

            // 设置与主业务组织相关的其他组织字段的值
            SetBizRelOrgValue(orgField, orgId, hasSetOrgFieldRow, row, IgnoreDataChangeEvent, forceCover);
        }

        /// <summary>
        /// 获取组织间业务关系
        /// </summary>
        /// <param name="orgId">组织ID</param>
        /// <param name="orgBizRelWay">组织间业务关系使用方式，1是根据当前组织继续找设置的组织，2是根据找到当前组织设置的组织，组织间结算单是第2种方式</param>
        /// <returns></returns>
        private OrgBizRelation[] GetOrgBizRelation(long orgId, string orgBizRelWay)
        {
            // A cache hit returns the same array object that was stored earlier.
            OrgBizRelation[] dicStt = null;
            this.dctOrgBizRelation.TryGetValue(string.Format("{0}-{1}", orgId, orgBizRelWay), out dicStt);
            if (dicStt != null)
            {
                return dicStt;
            }
            // The relation metadata must exist before LoadFromCache below can load relation
            // objects.
            CreateBizRelationMetadata();
            string strSql = "";
            // Way "2" looks for relations in which orgId is the related org; any other value looks
            // for relations in which orgId is the owning org.
            if (orgBizRelWay == "2")
            {
                strSql = "select FBIZRELATIONID from t_org_bizrelationEntry where FRelationOrgID=@FOrgID";
            }
            else
            {
                strSql = "select FBIZRELATIONID from t_org_bizrelationEntry where FOrgID=@FOrgID";
            }
            SqlParam parOrgID = new SqlParam("@FOrgID", DbType.Int64, orgId);
            DynamicObjectCollection dyBizRelationID = DBServiceHelper.ExecuteDynamicObject(
                this.Context, strSql, null, null, CommandType.Text, parOrgID);
            IEnumerable<object> lstBizRelationID = dyBizRelationID.Select(p => p["FBIZRELATIONID"]);
            // Loads the full relation objects for the ids found and wraps each one in an
            // OrgBizRelation.
            DynamicObject[] dyBizRelation = BusinessDataServiceHelper.LoadFromCache(
                        this.View.Context,
                        lstBizRelationID.ToArray(),
                        bizRelationMetadata);
            dicStt = new OrgBizRelation[dyBizRelation.Length];
            for (int i = 0; i < dyBizRelation.Length; i++)
            {
                dicStt[i] = new OrgBizRelation(dyBizRelation[i]);
            }
            // Stored under the same "orgId-way" key that the lookup at the top uses.
            this.dctOrgBizRelation.Add(string.Format("{0}-{1}", orgId, orgBizRelWay), dicStt);
            return dicStt;
        }
        /// <summary>
        /// 创建组织间业务关系元数据
        /// </summary>
        private void CreateBizRelationMetadata()
        {
            if (this.bizRelationMetadata == null)
            {
                this.bizRelationMetadata = FormMetaDataCache.GetCachedFormMetaData(
                    this.Context, "ORG_BizRelation").BusinessInfo.GetDynamicObjectType();
            }
        }
        /// <summary>
        /// 设置与主业务组织相关其他组织字段的值
        /// </summary>
        /// <param name="orgId">组织ID</param>
        private void SetBizRelOrgValue(OrgField srcOrgField, long orgId, HashSet<string> hasSetOrgFieldRow, int row = 0, bool IgnoreDataChangeEvent = true, bool forceCover = true)
        {
            // For every other org field that has a relation type and depends on the source
            // (IsChildOrgField), fetches relations for orgId and writes a derived value. Same
            // entity: the same row. Header-level target: row 0. Deeper target: only when the
            // source entity lies on the target's parent path or is a sub-head, walking every row
            // between them.
            OrgBizRelation[] orgBizs;
            foreach (OrgField destOrgField in this.lstOrgFields)
            {
                if (!string.Equals(destOrgField.Key, srcOrgField.Key, StringComparison.InvariantCultureIgnoreCase)
                    && !StringUtils.IsEmpty(destOrgField.OrgBizRel)
                    )
                {
                    orgBizs = GetOrgBizRelation(orgId, destOrgField.OrgBizRelWay);
                    if (IsChildOrgField(srcOrgField, destOrgField))
                    {
                        if (srcOrgField.EntityKey == destOrgField.EntityKey)
                        {
                            this.SetDestOrgValue(destOrgField, orgId, orgBizs, hasSetOrgFieldRow, row, IgnoreDataChangeEvent, forceCover);
                        }
                        else
                        {
                            //获取目标组织的EntityKey路径
                            List<string> entityKeyList1 = GetEntityParentList(this.View.BillBusinessInfo, destOrgField.Entity);
                            // An empty path means the target field sits on the header entity.
                            if (entityKeyList1.Count == 0)
                            {
                                this.SetDestOrgValue(destOrgField, orgId, orgBizs, hasSetOrgFieldRow, 0, IgnoreDataChangeEvent, forceCover);
                            }
                            else
                            {
                                // Target fields whose parent path does not include the source
                                // entity, and whose source is not a sub-head, are left unchanged.
                                if (entityKeyList1.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item, srcOrgField.EntityKey)) != null || srcOrgField.Entity is SubHeadEntity)
                                {
                                    //重新调整路径
                                    List<string> entityKeyList = new List<string>();
                                    //源组织的实体
                                    string srcOrgFieldEntryKey = srcOrgField.EntityKey;
                                    if (srcOrgField.Entity is SubHeadEntity)
                                    {
                                        // A sub-head source starts the walk from the first path
                                        // entry, which is the header.
                                        srcOrgFieldEntryKey = entityKeyList1[0];
                                    }
                                    //是否开始计算
                                    bool bStartCalEntity = false;
                                    // Keeps only the entities after the source's. For example, a
                                    // target in sub-entry S under entry E has path [head, E]; with
                                    // a header source this leaves [E], and adding the target's
                                    // entity gives [E, S].
                                    foreach (string item in entityKeyList1)
                                    {
                                        if (bStartCalEntity)
                                        {
                                            entityKeyList.Add(item);
                                        }
                                        if (StringUtils.EqualsIgnoreCase(item, srcOrgFieldEntryKey))
                                        {
                                            //从源组织的实体开始计算
                                            bStartCalEntity = true;
                                        }
                                    }
                                    //将目标组织加入路径
                                    entityKeyList.Add(destOrgField.EntityKey);
                                    // LoopSetDestOrgValue moves the current row of each entity on
                                    // the path, so those row indexes are saved here and restored
                                    // afterwards.
                                    List<EntityRowInfo> lstEntityRowInfo = new List<EntityRowInfo>();
                                    //记录路径的当前行
                                    foreach (string entityKey in entityKeyList)
                                    {
                                        EntityRowInfo entityRowInfo = new EntityRowInfo(entityKey,
                                           this.Model.GetEntryCurrentRowIndex(entityKey), this.Model.GetEntryRowCount(entityKey));
                                        lstEntityRowInfo.Add(entityRowInfo);
                                    }
                                    LoopSetDestOrgValue(entityKeyList, 0, destOrgField, orgId, orgBizs, hasSetOrgFieldRow, IgnoreDataChangeEvent, forceCover);
                                    //赋值后恢复
                                    foreach (EntityRowInfo entityRowInfo in lstEntityRowInfo)
                                    {
                                        this.Model.SetEntryCurrentRowIndex(entityRowInfo.EntityKey, entityRowInfo.RowIndex);
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the source is the main org field and the target names no relation field, or
        /// when the target's OrgBizRelField names the source field, compared case-insensitively.
        /// </summary>
        private bool IsChildOrgField(OrgField srcOrgField, OrgField destOrgField)
        {
            bool bChildOrgField = false;
            bChildOrgField = null != mainOrgField && string.Equals(srcOrgField.Key, mainOrgField.Key, StringComparison.InvariantCultureIgnoreCase)
                && string.IsNullOrWhiteSpace(destOrgField.OrgBizRelField);
            bChildOrgField = bChildOrgField || string.Equals(srcOrgField.Key, destOrgField.OrgBizRelField, StringComparison.InvariantCultureIgnoreCase);
            return bChildOrgField;
        }
        /// <summary>
        /// Makes each row of the entity at loopIndex current, then descends one level; at the last
        /// entity it writes the target on row i with a copy of the key set, so each row is cascaded
        /// separately.
        /// </summary>
        private void LoopSetDestOrgValue(List<string> entityKeies, int loopIndex, OrgField destOrgField, long orgId, OrgBizRelation[] orgBizs, HashSet<string> hasSetOrgFieldRow = null, bool IgnoreDataChangeEvent = true, bool forceCover = true)
        {
            string entityKey = entityKeies[loopIndex];
            //循环改变每行的值
            int count = this.Model.GetEntryRowCount(entityKey);
            for (int i = 0; i < count; i++)
            {
                this.Model.SetEntryCurrentRowIndex(entityKey, i);
                if (loopIndex == entityKeies.Count - 1)
                {
                    HashSet<string> setOrgFieldRowL = new HashSet<string>();
                    foreach (string orgFieldKey in hasSetOrgFieldRow)
                    {
                        setOrgFieldRowL.Add(orgFieldKey);
                    }
                    this.SetDestOrgValue(destOrgField, orgId, orgBizs, setOrgFieldRowL, i, IgnoreDataChangeEvent, forceCover);
                }
                else
                {
                    LoopSetDestOrgValue(entityKeies, loopIndex + 1, destOrgField, orgId, orgBizs, hasSetOrgFieldRow, IgnoreDataChangeEvent, forceCover);
                }
            }
        }
        /// <summary>
        /// Takes the target's relation type entries flagged default (IsDefaultSOrg for way "2",
        /// IsDefault otherwise), maps orgId through GetRelationOrgId and writes the mapped org. For
        /// example, way "1" with a default entry OrgId 100 → RelationOrgId 200 writes 200 for orgId
        /// 100.
        /// </summary>
        private void SetDestOrgValue(OrgField destOrgField, long orgId, OrgBizRelation[] orgBizs, HashSet<string> hasSetOrgFieldRow, int row = 0, bool IgnoreDataChangeEvent = true, bool forceCover = true)
        {
            IEnumerable<OrgBizRelationEntry> orgEntrys;
            if ("2" == destOrgField.OrgBizRelWay)
            {
                orgEntrys = orgBizs
                    .SelectMany(p => p.OrgBizRelationEntrys, (p, a) => new { p, a })
                    .Where(a => a.a.IsDefaultSOrg && a.p.BRTypeId == destOrgField.OrgBizRel)
                    .Select(a => a.a);
            }
            else
            {
                orgEntrys = orgBizs
                    .SelectMany(p => p.OrgBizRelationEntrys, (p, a) => new { p, a })
                    .Where(a => a.a.IsDefault && a.p.BRTypeId == destOrgField.OrgBizRel)
                    .Select(a => a.a);
            }
            // Becomes true only when the field afterwards holds a nonzero id; otherwise
            // SetOrgValue is called again with orgId itself.
            bool bSetSuccess = false;
            if (orgEntrys != null)
            {
                OrgBizRelationEntry[] orgEntry = orgEntrys.ToArray();
                if (orgEntry.Length > 0)
                {
                    long retOrgId = this.GetRelationOrgId(orgEntry, destOrgField.OrgBizRelWay, orgId);
                    if (retOrgId != 0)
                    {
                        //赋值后重新判断是否赋值成功
                        this.SetOrgValue(destOrgField, retOrgId, hasSetOrgFieldRow, row, IgnoreDataChangeEvent, forceCover);
                        object res = this.Model.GetValue(destOrgField);
                        if (res == null || ((DynamicObject)res)["Id"].ToString() == "0")
                            bSetSuccess = false;
                        else
                            bSetSuccess = true;
                    }
                }
            }
            if (!bSetSuccess)
            {
                this.SetOrgValue(destOrgField, orgId, hasSetOrgFieldRow, row, IgnoreDataChangeEvent, forceCover);
            }
        }
        /// <summary>
        /// 获取关联的组织
        /// </summary>
        /// <returns></returns>
        private long GetRelationOrgId(OrgBizRelationEntry[] orgEntry, string orgBizRelWay, long curOrg)
        {
            // The first matching entry wins: way "2" maps an entry's RelationOrgId back to its
            // OrgId, other ways map OrgId to RelationOrgId, and 0 means no entry matched.
            foreach (OrgBizRelationEntry item in orgEntry)
            {
                if (orgBizRelWay == "2" && item.RelationOrgId == curOrg)
                {
                    return item.OrgId;
                }
                if (orgBizRelWay != "2" && item.OrgId == curOrg)
                {
                    return item.RelationOrgId;
                }
            }
            return 0;
        }

        /// <summary>
        /// 清除当前打开页面的数据
        /// </summary>
        private void ClearBill()
        {
            //避免组织变更后状态NULL报错
            this.View.OpenParameter.Status = OperationStatus.ADDNEW;

            // The title becomes the form name plus the New operation's name, and is set only when
            // that operation is found.
            IFormOperation op = null;
            View.TryGetFormOperation(FormOperationEnum.New, out op);
            if (op != null)
            {
                SetFormTitle(op.FormOperation.OperationName);
            }
            // Replaces the bill data in place; the ADDNEW status set above is in place before this
            // runs.
            this.View.CreateNewModelData();
        }

        /// <summary>
        /// 将当前单据包含的组织控件与组织字段中的组织ID进行检验，不符的重置为空
        /// </summary>
        private void CheckAllOrgFieldValue()
        {
            // Clears every org field whose value fails CheckOrgFieldValue, inside BeginIniti and
            // EndIniti so the clears run without the usual change handling.
            this.Model.BeginIniti();
            foreach (OrgField item in lstOrgFields)
            {
                if (!CheckOrgFieldValue(item))
                {
                    this.Model.SetValue(item.Key, null);
                }
            }
            this.Model.EndIniti();
        }

        /// <summary>
        /// 检验组织控件行是否含有权限
        /// </summary>
        /// <param name="orgField">组织控件</param>
        /// <param name="rowid">当前行</param>
        /// <returns></returns>
        private bool CheckOrgFieldValue(OrgField orgField, int rowid = 0)
        {
            // True only when the value has a nonzero id and its org functions satisfy the field's
            // OrgFuncs; the copy rule below can also make a null value pass.
            bool bCheck = false;
            Organization findValue = null;
            DynamicObject orgObj = this.Model.GetValue(orgField.Key, rowid) as DynamicObject;
            if (orgObj != null && Convert.ToInt64(orgObj[0]) != 0)
            {
                // When the field already carries FOrgFunctions as a reference property, the
                // functions are read from the value itself and no query is made.
                if (((BaseDataField)orgField).RefProperties.ExistsKey("FOrgFunctions"))
                {
                    findValue = new Organization(orgObj);
                }
                else
                {
                    findValue = ReadOrgInfo(Convert.ToInt64(orgObj[0]));
                }
                string strConfFunIDs = findValue.OrgFunctions;
                bCheck = OrgControlBaseEdit.CheckContainsOrgFunsinfo(orgField.OrgFuncs, strConfFunIDs);
            }
            // 复制新增时组织为Null不校验，组织中的Null数据是从复制的单据中传来
            if (this.View.OpenParameter.CreateFrom == CreateFrom.Copy && orgField.IsCopyControl() && orgObj == null)
            {
                bCheck = true;
            }
            return bCheck;
        }
        /// <summary>
        /// 读取组织信息
        /// </summary>
        /// <param name="orgId">组织ID</param>
        /// <returns>组织Entity实体</returns>
        private Organization ReadOrgInfo(long orgId)
        {
            // Returns a cached org when one exists; otherwise loads it with the id, number, name
            // and function columns.
            Organization org = null;
            if (dctOrganization.TryGetValue(orgId, out org))
            {
                return org;
            }

            // Only these four columns are loaded, which is all that Organization needs here.
            List<SelectorItemInfo> lstselectorItemInfos = new List<SelectorItemInfo>();

            lstselectorItemInfos.Add(new SelectorItemInfo("FOrgID"));
            lstselectorItemInfos.Add(new SelectorItemInfo("FNumber"));
            lstselectorItemInfos.Add(new SelectorItemInfo("FName"));
            lstselectorItemInfos.Add(new SelectorItemInfo("FOrgFunctions"));//组织信息中有，就不另外读取

            OQLFilter oqlFilter = new OQLFilter();
            OQLFilterHeadEntityItem headEntityFilter = new OQLFilterHeadEntityItem();
            headEntityFilter.FilterString = string.Format(" FOrgID={0}", orgId);
            oqlFilter.Add(headEntityFilter);
            DynamicObject[] objOrg = BusinessDataServiceHelper.Load(
                this.View.Context,
                "ORG_Organizations",
                lstselectorItemInfos
                , oqlFilter);
            // Only a found org is cached and returned; when nothing is found the method returns
            // null.
            if (objOrg.Count() > 0)
            {
                org = new Organization(objOrg[0]);

                dctOrganization.Add(orgId, org);
            }
            return org;
        }

        private readonly object _lockAgreeOrgLoad = new object();

        /// <summary>
        /// 组合查找符合条件的主业务组织
        /// </summary>
        /// <param name="orgField"></param>
        /// <param name="row">当前行</param>
        /// <returns>已加载组织的Object对象集合</returns>
        private DynamicObject[] ReadAgreeWithOrgFieldInfo(OrgField orgField, int row = 0)
        {
            // The row's entity data is passed into the core filter, so filters that depend on row
            // values are built per row.
            DynamicObject currentBillDy = this.Model.GetEntityDataObject(orgField.Entity, row);
            QueryBuilderParemeter paramWithoutCache = new QueryBuilderParemeter();
            //传递formid，由后台自行获取
            paramWithoutCache.FormId = orgField.LookUpObject.FormId;
            paramWithoutCache.FilterClauseWihtKey = orgField.Controller.BuildCoreFilter(new BuildCoreFilterArgs(View.Model, orgField, currentBillDy));
            // The result is cached by filter clause, so rows producing the same filter reuse one
            // loaded org group.
            return _dctOrgGroup.GetOrAdd(paramWithoutCache.FilterClauseWihtKey, BusinessDataServiceHelper.LoadFromCache(this.Context,
                 orgField.RefFormDynamicObjectType, paramWithoutCache));
        }

        //获取指定Entity的所有父级Entity
        private List<string> GetEntityParentList(BusinessInfo info, Entity entity)
        {
            // Returns the ancestor entity keys head-first, without the entity itself: empty for
            // the header, [head] for a sub-head or entry, and [head, …, direct parent] for a
            // sub-entry.
            List<string> entityKeyList = new List<string>();
            HeadEntity headEntity = info.Entrys.Where(p => p is HeadEntity).Select(p => (HeadEntity)p).FirstOrDefault();
            if (entity is HeadEntity)
            {
            }
            else if (entity is SubHeadEntity || entity is EntryEntity)
            {
                entityKeyList.Add(headEntity.Key);
            }
            else if (entity is SubEntryEntity)
            {
                Entity parentEntity = ((SubEntryEntity)entity).ParentEntity;
                do
                {
                    entityKeyList.Add(parentEntity.Key);
                    if (parentEntity is SubEntryEntity)
                    {
                        parentEntity = ((SubEntryEntity)parentEntity).ParentEntity;
                    }
                    else
                    {
                        parentEntity = null;
                    }
                } while (parentEntity != null);
                entityKeyList.Add(headEntity.Key);
            }
            // The list is built from the child upward and reversed here so the header comes first.
            entityKeyList.Reverse();
            return entityKeyList;
        }

        protected void SetFormTitle(LocaleValue OperationTilte)
        {
            // The form name is merged first and the operation name after it with " - " as the
            // separator.
            LocaleValue FormName = this.View.BusinessInfo.GetForm().Name;
            LocaleValue lcTitle = new LocaleValue();
            lcTitle.Merger(FormName, "", true);
            lcTitle.Merger(OperationTilte, " - ", true);
            this.View.SetFormTitle(lcTitle);
        }

        /// <summary>
        /// 获取当前用户批次是否可以取消使用批次控制
        /// </summary>
        /// <returns></returns>
        private bool GetLotCancelUseSetting()
        {
            // 取出当前用户的个人参数表
            var parameterObjectId = "BOS_BillUserParameter";
            // Uses the form's own parameter object when one is set, otherwise
            // BOS_BillUserParameter.
            if (!string.IsNullOrWhiteSpace(this.View.BusinessInfo.GetForm().ParameterObjectId))
            {
                parameterObjectId = this.View.BusinessInfo.GetForm().ParameterObjectId;
            }
            var form = MetaDataServiceHelper.Load(this.Context, parameterObjectId) as FormMetadata;
            // Without parameter metadata, cancelled lots are treated as not usable.
            if (form == null)
            {
                return false;
            }
            bool result = false;
            // Loads the current user's parameters for this form; UseCancelLot counts only when the
            // property exists and holds a non-blank value, and anything else leaves the result
            // false.
            DynamicObject userParameterDataObject = UserParamterServiceHelper.Load(this.Context, form.BusinessInfo, this.Context.UserId, this.View.BusinessInfo.GetForm().Id, "UserParameter");
            if (userParameterDataObject != null
                && userParameterDataObject.DynamicObjectType.Properties.ContainsKey("UseCancelLot")
                && userParameterDataObject["UseCancelLot"] != null // 参数值为空时按FALSE处理
                && !string.IsNullOrWhiteSpace(userParameterDataObject["UseCancelLot"].ToString()))
            {
                result = Convert.ToBoolean(userParameterDataObject["UseCancelLot"]);
            }
            return result;
        }

        #endregion
    }
}
