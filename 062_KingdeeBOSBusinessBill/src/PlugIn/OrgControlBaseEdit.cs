/*
 * Enforces organization control on a base-data edit form. It refuses to open or copy a new record
 * when the user's current organization may not create it, fills the create and use organization
 * fields with permitted values, and shows, hides or locks menus and fields according to the
 * base-data control strategy. PreOpenForm and OnInitialize cache the metadata, field keys and
 * strategy type that the later handlers read. CheckCreateRight and CheckCopyRight set
 * needToSetCreateAndUserOrg, and AfterCreateNewData reads it, so those checks must run before the
 * organization fields are filled. BeforeUpdateValue intercepts changes to main-organization fields
 * and re-applies them after clearing the bill. BeforeDoOperation refuses to delete records already
 * allocated to other organizations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.BasedataController.Args;
using Kingdee.BOS.BusinessEntity.Organizations;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    /// <summary>
    /// Bill plug-in whose fields hold per-view state. The handlers below fill that state in event
    /// order: PreOpenForm, OnInitialize, OnLoad, AfterCreateNewData, then the bind and update
    /// events.
    /// </summary>
    public class OrgControlBaseEdit : Core.Bill.PlugIn.AbstractBillPlugIn
    {
        /// <summary>
        /// 创建组织字段标示
        /// </summary>
        private string createOrgFieldKey;

        /// <summary>
        /// 使用组织字段标示
        /// </summary>
        private string useOrgFieldKey;

        /// <summary>
        /// 是否用更改组织时弹出确认框
        /// </summary>
        private bool _showConfirmDialogWhenChangeOrg = true;

        /// <summary>
        /// 层级类型
        /// 1.以上都没有、2.基础资料组织共享分配、3.基础资料组织控制
        /// </summary>
        private int strategyType;

        /// <summary>
        /// 是否允许下发
        /// </summary>
        private int bCanIssue;

        /// <summary>
        /// 业务对象元数据，上下文BillBusinessInfo
        /// </summary>
        private BusinessInfo businessInfo;

        /// <summary>
        /// Every OrgField of the bill, in GetFieldList order, collected in OnInitialize.
        /// CheckAllOrgFieldValue walks this list to clear organizations that lack the required
        /// functions.
        /// </summary>
        List<OrgField> _orgFields = new List<OrgField>();
        /// <summary>
        /// Cache for ReadOrgInfo, keyed by organization id. An entry is added only when a load
        /// finds a row, so an id that finds nothing is queried again on every call.
        /// </summary>
        Dictionary<long, Organization> _dctOrganization = new Dictionary<long, Organization>();

        /// <summary>
        /// Set to true by CheckCreateRight or CheckCopyRight when the user is the administrator or
        /// the checked organization is among the creatable ones. Nothing here resets it.
        /// AfterCreateNewData fills the organization fields only while it is true.
        /// </summary>
        private bool needToSetCreateAndUserOrg;

        /// <summary>
        /// While false, BeforeUpdateValue lets a main-organization change through instead of
        /// cancelling it. The handler clears it around its own SetValue calls so that those writes
        /// are not intercepted a second time.
        /// </summary>
        private bool trigChange = true;

        /// <summary>
        /// 打开窗体前，在窗体打开前操作窗体控件
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>
        /// 注册监听事件 
        /// 功能快捷键由插件支持，快捷键的事件注册需要在PreOpenForm事件中完成
        /// 设置治理规则
        /// 参数调优
        /// 可以设置界面控制状态 如 e.Cancel = true等
        /// </remarks>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // Cached before the base call so that GetfuncNames and InitBaseDataControl can read
            // the metadata. Both fall back to View.BusinessInfo when this field is still null.
            this.businessInfo = e.OpenParameter.FormMetaData.BusinessInfo;
            base.PreOpenForm(e);

            // Only a fresh add is checked here. Edit and view statuses, and a context whose string
            // form equals Copy (ignoring case), skip the check; copy rights are checked later in
            // AfterCreateNewData.
            if (e.OpenParameter.Status != OperationStatus.ADDNEW || StringUtils.EqualsIgnoreCase(e.Context.ToString(), "Copy"))
            {
                return;
            }

            string message = string.Empty;
            // CheckRight supplies its own message when the organization is disabled or unapproved.
            // When it returns false without a message, no creatable organization was found, so the
            // generic list of reasons is built instead.
            if (!this.CheckCreateRight(e.Context, e.OpenParameter, ref message))
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(message))
                {
                    message = this.GenMessage(e.Context, e.OpenParameter.FormMetaData.Name.ToString(), ((BillOpenParameter)e.OpenParameter).CreateFrom, e.OpenParameter.FormMetaData.BusinessInfo.GetForm().CreateOrgFieldKey);
                }
                //不允许新增,抛出异常
                throw new KDBusinessException("####", message);
            }
        }

        /// <summary>
        /// Builds a multi-line localized explanation of why an add or copy is refused. The copy
        /// text refers to the selected record's use organization, and the other text refers to the
        /// user's organization. The third reason is appended only when GetfuncNames returns a
        /// non-empty list of function names.
        /// </summary>
        private string GenMessage(Context ctx, string Name, CreateFrom createForm, string createOrgFieldKey)
        {
            string operation = string.Empty;
            StringBuilder strMessage = new StringBuilder();
            string funcNames = this.GetfuncNames(ctx, createOrgFieldKey);//获取职能信息      
            if (createForm == CreateFrom.Copy)
            {
                operation = ResManager.LoadKDString("复制", "002012030003592", SubSystemType.BASE);
                strMessage.AppendLine(string.Format(ResManager.LoadKDString("您不能{0}“{1}”，可能原因如下：", "002012030003595", SubSystemType.BASE), operation, Name));
                strMessage.AppendLine(string.Format(ResManager.LoadKDString("1.　您在所选记录的使用组织下没有“{0}”的新增权限；", "002012030003598", SubSystemType.BASE), Name));
                strMessage.AppendLine(string.Format(ResManager.LoadKDString("2.　基础资料控制策略中，未将所选记录的使用组织指定为“{0}”的创建组织；", "002012030003601", SubSystemType.BASE), Name));

                if (!StringUtils.IsEmpty(funcNames))
                {
                    strMessage.AppendLine(string.Format(ResManager.LoadKDString("3.　您在所选记录的使用组织需要具备以下职能：{0}。", "002012030003604", SubSystemType.BASE), funcNames));
                }
            }
            else
            {
                operation = ResManager.LoadKDString("新增", "002012030003334", SubSystemType.BASE);
                strMessage.AppendLine(string.Format(ResManager.LoadKDString("您不能{0}【{1}】，可能原因如下：", "002012030003607", SubSystemType.BASE), operation, Name));
                strMessage.AppendLine(string.Format(ResManager.LoadKDString("1.　您没有【{0}】的新增权限；", "002012030003610", SubSystemType.BASE), Name));
                strMessage.AppendLine(string.Format(ResManager.LoadKDString("2.　基础资料控制策略中，未将您的组织指定为【{0}】的创建组织；", "002012030003613", SubSystemType.BASE), Name));

                if (!StringUtils.IsEmpty(funcNames))
                {
                    strMessage.AppendLine(string.Format(ResManager.LoadKDString("3.　【{0}】的创建组织需要具备以下职能：{1}。", "002012030003616", SubSystemType.BASE), Name, funcNames));
                }
            }

            return strMessage.ToString();
        }
        /// <summary>
        /// 获取相应主数据的职能信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgKey"></param>
        /// <returns></returns>
        private string GetfuncNames(Context ctx, string orgKey)
        {
            List<OrgFuncs> funcs = OrganizationServiceHelper.GetOrgFuncsInfo(ctx);
            if (this.businessInfo == null)
            {
                this.businessInfo = this.View.BusinessInfo;
            }

            OrgField orgField = this.businessInfo.GetField(orgKey) as OrgField;
            if (orgField == null || StringUtils.IsEmpty(orgField.OrgFuncs))
            {
                return null;
            }

            // Names follow the order of the ids in the field. An id that matches several entries
            // in funcs adds a name for each one.
            string[] strFuncs = orgField.OrgFuncs.Split(',');

            List<string> funcName = new List<string>();
            foreach (string strFunc in strFuncs)
            {
                foreach (OrgFuncs func in funcs)
                {
                    if (func.Id.ToString() == strFunc.Trim())
                    {
                        funcName.Add(func.Name);
                    }
                }
            }

            return string.Join(ResManager.LoadKDString("，", "002012030011989", SubSystemType.BASE), funcName);
        }

        /// <summary>
        /// 初始化事件，初始化窗体级别数据
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>
        /// 分录的Index是从0开始的
        /// </remarks>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            string formId = e.Paramter.FormId;

            this.createOrgFieldKey = this.View.BusinessInfo.GetForm().CreateOrgFieldKey;
            this.useOrgFieldKey = this.View.BusinessInfo.GetForm().UseOrgFieldKey;

            this.strategyType = this.GetBaseDataType(formId);
            this.bCanIssue = this.View.BillBusinessInfo.GetForm().IsCanIssue;

            _orgFields = new List<OrgField>(from p in this.View.BillBusinessInfo.GetFieldList()
                                            where p is OrgField
                                            select (OrgField)p);
        }

        public override void AfterBindData(EventArgs e)
        {
            // Recomputed after every bind and every view-state update, so the menus and field
            // locks follow changes in status.
            SetControlVisible();
            base.AfterBindData(e);
        }

        public override void AfterUpdateViewState(EventArgs e)
        {
            SetControlVisible();
            base.AfterUpdateViewState(e);
        }

        /// <summary>
        /// The Allocate menu is visible only when strategyType is 2 and the form cannot issue. The
        /// Issue menu is shown when the form can issue. For example, with strategy 2 and IsCanIssue
        /// 0, Allocate is shown; with IsCanIssue 1, Allocate is hidden and Issue is shown. A
        /// single-organization context then overrides both and disables the organization fields.
        /// </summary>
        private void SetControlVisible()
        {
            BarDataManager menu = this.View.LayoutInfo.GetFormAppearance().Menu;
            if (this.strategyType != 2 || this.View.BillBusinessInfo.GetForm().IsCanIssue == 1)
            {
                FormOperation.SetMenuVisibleByOperationId(this.View, menu, FormOperation.GetAllocateOperationId(), false);
            }
            else
            {
                FormOperation.SetMenuVisibleByOperationId(this.View, menu, FormOperation.GetAllocateOperationId(), true);
            }

            if (this.View.BillBusinessInfo.GetForm().IsCanIssue == 1)
            {
                FormOperation.SetMenuVisibleByOperationId(this.View, menu, FormOperation.GetIssueOperationId(), true);
            }

            // In a single-organization context both menus are hidden again and both organization
            // fields are disabled, whatever the branches above chose.
            if (!this.Context.IsMultiOrg)
            {
                if (!string.IsNullOrWhiteSpace(this.createOrgFieldKey))
                {
                    this.View.StyleManager.SetEnabled(this.createOrgFieldKey, null, false);
                }
                if (!string.IsNullOrWhiteSpace(this.useOrgFieldKey))
                {
                    this.View.StyleManager.SetEnabled(this.useOrgFieldKey, null, false);
                }
                FormOperation.SetMenuVisibleByOperationId(this.View, menu, FormOperation.GetAllocateOperationId(), false);
                if (this.View.BillBusinessInfo.GetForm().IsCanIssue == 1)
                {
                    FormOperation.SetMenuVisibleByOperationId(this.View, menu, FormOperation.GetIssueOperationId(), false);
                }
            }
            // Field locking depends on the saved create and use organizations, so it is applied
            // only when an existing record is being edited.
            if (this.View.OpenParameter.Status == OperationStatus.EDIT && this.strategyType == 2)
            {
                this.InitBaseDataControl(this.View.BusinessInfo.GetForm());
            }
            //如果是复制则禁用控制组织
            if (this.View.OpenParameter.CreateFrom == CreateFrom.Copy)
            {
                // A copied record keeps its create organization: the control keyed FCreateOrgId is
                // disabled.
                this.View.GetControl("FCreateOrgId").Enabled = false;
            }
        }

        /// <summary>
        /// 新建单据数据包加载后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            string message = string.Empty;
            if (this.View.OpenParameter.CreateFrom == CreateFrom.Copy)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.createOrgFieldKey) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.useOrgFieldKey))
                {
                    return;//对于不允许多组织的基础资料直接返回
                }
                if (this.Model.GetValue(this.useOrgFieldKey) == null)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("使用组织没有值，不能复制。", "002012030003619", SubSystemType.BASE), ResManager.LoadKDString("不能复制", "002012030003622", SubSystemType.BASE), MessageBoxOptions.OK,
                       (msgResult) =>
                       {
                           this.View.Close();
                       }, MessageBoxType.Advise);
                    return;
                }

                //获取基础资料的业务主组织(复制的使用组织)
                long BCTRLType = Convert.ToInt32(((DynamicObject)this.Model.GetValue(this.useOrgFieldKey))["ID"]);
                if (!this.CheckCopyRight(this.Context, this.Model.BillBusinessInfo.GetForm().Id, BCTRLType, ref message))//检查复制权限	当前前组织无创建权限时，禁止复制	
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(message))
                    {
                        message = this.GenMessage(this.Context, this.View.BillBusinessInfo.GetForm().Name, CreateFrom.Copy, this.View.BillBusinessInfo.GetForm().CreateOrgFieldKey);
                    }

                    this.View.ShowWarnningMessage(message, ResManager.LoadKDString("不允许复制", "002012030003625", SubSystemType.BASE), MessageBoxOptions.OK,
                       (msgResult) =>
                       {
                           this.View.Close();
                       }, MessageBoxType.Advise);
                }
                if (string.IsNullOrWhiteSpace(this.createOrgFieldKey))
                {
                    //对于不存在创建组织字段的基础资料,直接返回
                    return;
                }
                // The create organization is filled only when it is empty and a right check set
                // the flag. SetOrgValue writes the value only if the id is among the valid
                // candidates.
                if (this.needToSetCreateAndUserOrg && ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Model.GetValue(this.createOrgFieldKey)))
                {
                    this.SetOrgValue(this.createOrgFieldKey, BCTRLType);
                }
                return;
            }
            // Unlike PreOpenForm, this path shows a warning instead of throwing, so the new record
            // is already bound when the user sees the reasons.
            if (!this.CheckCreateRight(this.Context, this.View.OpenParameter, ref message))	//没有新增权限或没有创建组织配置时，禁止新增	
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(message))
                {
                    message = this.GenMessage(this.Context, this.View.BillBusinessInfo.GetForm().Name, CreateFrom.Default, this.View.BillBusinessInfo.GetForm().CreateOrgFieldKey);
                }

                this.View.ShowWarnningMessage(message, ResManager.LoadKDString("不允许新增", "002012030003628", SubSystemType.BASE), MessageBoxOptions.OK,
                    (msgResult) =>
                    {
                        this.View.Close();
                    }, MessageBoxType.Advise);
            }
            if (string.IsNullOrWhiteSpace(this.createOrgFieldKey))
            {
                //对于不存在创建组织字段的基础资料,直接返回
                return;
            }
            // Example: with current organization 100 and an empty create organization, both fields
            // become 100 if 100 is a valid candidate. With create organization 200 and an empty
            // use organization, the use organization becomes 200 if 200 is valid.
            if (this.needToSetCreateAndUserOrg)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Model.GetValue(this.createOrgFieldKey)))
                {
                    this.SetCreateAndUseOrg(this.Context.CurrentOrganizationInfo.ID);
                }
                else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Model.GetValue(this.useOrgFieldKey)))
                {
                    long BCTRLType = Convert.ToInt32(((DynamicObject)this.Model.GetValue(this.createOrgFieldKey))["ID"]);
                    this.SetOrgValue(this.useOrgFieldKey, BCTRLType);
                }
            }
            // Runs only on the add path, because the copy path has already returned.
            this.CheckAllOrgFieldValue();
        }

        /// <summary>
        /// 检上基础资料组织控制
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formOpenParameter"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool CheckCreateRight(Context context, DynamicFormOpenParameter formOpenParameter, ref string message)
        {
            BusinessInfo businessInfo = formOpenParameter.FormMetaData.BusinessInfo;
            string formId = businessInfo.GetForm().Id;
            long orgID = context.CurrentOrganizationInfo.ID;
            //检查组织是否为空
            if (!this.CheckRight(context, ref message))
            {
                return false;
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(businessInfo.GetForm().CreateOrgFieldKey))
            {
                //没有创建组织控制,直接返回true
                return true;
            }
            //根据业务对象标识查找用户可创建的业务组织,如带出为空,则说明无新增权限
            string func_id = "fce8b1aca2144beeb3c6655eaf78bc34";//创建组织职能
            BillOpenParameter billFormParam = formOpenParameter as BillOpenParameter;
            // For records created from a subsystem, an empty function id is passed, so creatable
            // organizations are looked up without a function filter.
            if (billFormParam != null && billFormParam.CreateFrom == CreateFrom.SubSystem)//上查的创建组织不考虑职能
            {
                func_id = "";
            }
            DynamicObject[] createOrg = OrganizationServiceHelper.GetCreateOrg(context, formId, func_id);
            // Ids are compared as text, ignoring case, so a numeric 100 matches a returned "100".
            if (context.UserId == FormConst.AdministratorID || createOrg.Where((orgobj) => orgobj["Id"] != null && (orgobj["Id"]).ToString().EqualsIgnoreCase(orgID.ToString())).Count() > 0)
            {
                this.needToSetCreateAndUserOrg = true;
            }
            if (createOrg.Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 复制权限控制
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formId"></param>
        /// <param name="orgID"></param>
        /// <returns></returns>
        private bool CheckCopyRight(Context context, string formId, long orgID, ref string message)
        {

            if (!this.CheckRight(context, ref message))
            {
                return false;
            }
            DynamicObject[] createOrgObjs = OrganizationServiceHelper.GetCreateOrg(context, formId, "fce8b1aca2144beeb3c6655eaf78bc34");

            if (context.UserId == FormConst.AdministratorID || createOrgObjs.Where(orgobj => orgobj["Id"] != null && (orgobj["Id"]).ToString().EqualsIgnoreCase(orgID.ToString())).Count() > 0)
            {
                this.needToSetCreateAndUserOrg = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查组织权限
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool CheckRight(Context context, ref string message)
        {
            BusinessInfo busInfo = FormMetaDataCache.GetCachedFormMetaData(context, "ORG_Organizations").BusinessInfo;
            DynamicObject orgObject = BusinessDataServiceHelper.LoadSingle(context, context.CurrentOrganizationInfo.ID, busInfo.GetDynamicObjectType());
            Organization org = new Organization(orgObject);
            if (org.ForbidStatus != "A" || org.DocumentStatus != "C")
            {
                message = ResManager.LoadKDString("当前组织未审核或已被禁用，不允许新增。", "002012030003631", SubSystemType.BASE);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The use organization is written directly, without its own validity check, and only after
        /// the create organization was accepted and a use field exists.
        /// </summary>
        private bool SetCreateAndUseOrg(long orgID)
        {
            bool bRes = this.SetOrgValue(this.createOrgFieldKey, orgID);
            if (bRes && !string.IsNullOrWhiteSpace(this.useOrgFieldKey))
            {
                this.View.Model.SetValue(this.useOrgFieldKey, orgID);
            }
            return bRes;
        }

        /// <summary>  
        /// 获取基础资料字段的有效权限组织
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private DynamicObject[] GetValidOrg(string key)
        {
            BaseDataField baseField = (BaseDataField)this.View.BillBusinessInfo.GetField(key);
            FormMetadata formObj = FormMetaDataCache.GetCachedFormMetaData(this.Context, baseField.LookUpObject.FormId);
            BusinessInfo busInfo = formObj.BusinessInfo;
            DynamicObject dataObject = (DynamicObject)this.Model.GetEntityDataObject(baseField.Entity, 0);
            string filter = baseField.Controller.BuildCoreFilter(new BuildCoreFilterArgs(this.View.Model, baseField, dataObject));

            List<SelectorItemInfo> selectorItems = new List<SelectorItemInfo>();
            selectorItems.Add(new SelectorItemInfo(baseField.LookUpObject.PkFieldName));
            return BusinessDataServiceHelper.Load(this.Context, busInfo, selectorItems, OQLFilter.CreateHeadEntityFilter(filter));
        }

        /// <summary>
        /// 设置组织值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool SetOrgValue(string key, long value)
        {
            DynamicObject[] validOrgObjs = this.GetValidOrg(this.createOrgFieldKey);
            if (validOrgObjs.Select(dos => Convert.ToInt64(dos["Id"])).Where(dos => dos == value).Count() > 0)
            {
                this.View.Model.SetValue(key, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the same candidate query as GetValidOrg, but for the given key, and returns on the
        /// first row whose Id equals value.
        /// </summary>
        private bool IsValidOrg(string key, long value)
        {
            BaseDataField baseField = (BaseDataField)this.View.BillBusinessInfo.GetField(key);
            FormMetadata formObj = FormMetaDataCache.GetCachedFormMetaData(this.Context, baseField.LookUpObject.FormId);
            BusinessInfo busInfo = formObj.BusinessInfo;
            DynamicObject dataObject = (DynamicObject)this.Model.GetEntityDataObject(baseField.Entity, 0);
            string filter = baseField.Controller.BuildCoreFilter(new BuildCoreFilterArgs(this.View.Model, baseField, dataObject));

            List<SelectorItemInfo> selectorItems = new List<SelectorItemInfo>();
            selectorItems.Add(new SelectorItemInfo(baseField.LookUpObject.PkFieldName));
            DynamicObject[] orgs = BusinessDataServiceHelper.Load(this.Context, busInfo, selectorItems, OQLFilter.CreateHeadEntityFilter(filter));
            foreach (DynamicObject dyn in orgs)
            {
                if (Convert.ToInt64(dyn["Id"]) == value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 改变值前事件处理，可更改、取消要更新的值等操作
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(Core.DynamicForm.PlugIn.Args.BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);

            // 检查是多组织字段
            OrgField orgField = this.Model.BillBusinessInfo.GetField(e.Key) as OrgField;

            //创建组织发生变更,将使用组织设置为与创建组织等值
            if (StringUtils.EqualsIgnoreCase(e.Key, this.createOrgFieldKey) && !StringUtils.EqualsIgnoreCase(this.createOrgFieldKey, this.useOrgFieldKey))
            {
                this.View.Model.SetValue(this.useOrgFieldKey, e.Value);
            }

            if (orgField != null && orgField.IsMainOrg == 1)
            {
                // 修改的值
                long oldId = GetBaseId(this.Model.GetValue(e.Key, e.Row));
                long newId = GetBaseId(e.Value);

                // An empty old value is an initial assignment, so it passes through without
                // clearing the bill.
                if (oldId == 0)
                {
                    return;
                }

                if (oldId == newId)
                {
                    // 相同的值不做任何处理
                    return;
                }
                if (!trigChange)
                {
                    return;
                }
                // Cancelled so that the new organization is applied only by the branches below,
                // after the bill has been cleared.
                e.Cancel = true;
                // The import flag is a custom open parameter, compared with TRUE ignoring case. An
                // import always clears the bill and applies the new organization without asking.
                object value = this.View.OpenParameter.GetCustomParameter("IsImport");
                if (value != null && value.ToString().EqualsIgnoreCase("TRUE"))
                {
                    trigChange = false;
                    BillManager.ClearBill(this.View);
                    this.Model.SetValue(this.createOrgFieldKey, newId);
                    trigChange = true;
                    return;
                }
                if (!_showConfirmDialogWhenChangeOrg || this.Context.ServiceType == WebType.Mobile)
                {
                    if (this.Context.ServiceType != WebType.Mobile)
                    {
                        BillManager.ClearBill(this.View);//移动端一直提示内容是否被丢弃，切换至APP首页获取外来数据时也会调用 
                    }
                    trigChange = false;
                    this.Model.SetValue(this.createOrgFieldKey, newId);
                    trigChange = true;
                    return;
                }
                // 弹出确认框
                this.View.ShowMessage(ResManager.LoadKDString("主业务组织已改变，系统将创建新单，是否继续？", "002012030003634", SubSystemType.BASE), MessageBoxOptions.YesNo, (result) =>
                    {
                        if (result == Core.DynamicForm.MessageBoxResult.Yes)
                        {
                            trigChange = false;
                            BillManager.ClearBill(this.View);
                            this.Model.SetValue(this.createOrgFieldKey, newId);
                            trigChange = true;
                        }
                        else
                        {
                            trigChange = false;
                            this.Model.SetValue(this.createOrgFieldKey, oldId);
                            trigChange = true;
                        }
                        this.View.UpdateView();
                    });
            }
        }

        /// <summary>
        /// 取基础资料的标识
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static long GetBaseId(object value)
        {
            DynamicObject dataItem = value as DynamicObject;
            object tmp;
            if (dataItem != null)
            {
                tmp = OrmUtils.GetPrimaryKeyValue(dataItem);
            }
            else
            {
                tmp = value;
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmp))
            {
                return 0;
            }

            return Convert.ToInt64(tmp);
        }

        /// <summary>
        /// 打开完成前事件
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>
        /// 每个插件都只是附着在据此上面的
        /// 加载数据完成
        /// 业务数据
        /// 动态表单
        /// 可以修改界面状态，锁定界面状态，修改界面状态是锁定的
        /// </remarks>
        public override void OnLoad(EventArgs e)
        {
            // 是否可以下发
            if (bCanIssue == 1 && this.View.Model.GetPKValue() != null && this.IsIssueBaseData(this.View.Model.GetPKValue().ToString()))
            {
                this.View.OpenParameter.Status = OperationStatus.VIEW;
            }

            // 表单注册参数中加载是否弹出确认框
            if (this.View.OpenParameter.GetCustomParameter("ShowConfirmDialogWhenChangeOrg") != null)
            {
                _showConfirmDialogWhenChangeOrg = Convert.ToBoolean(this.View.OpenParameter.GetCustomParameter("ShowConfirmDialogWhenChangeOrg"));
            }
        }

        /// <summary>
        /// 判断基础资料是否可下发
        /// </summary>
        /// <param name="pkIDs"></param>
        /// <returns></returns>
        private bool IsIssueBaseData(string pkIDs)
        {
            //目标组织
            List<long> longOrgIds = new List<long>();
            longOrgIds.Add(this.Context.CurrentOrganizationInfo.ID);
            return OrganizationServiceHelper.IsIssueData(this.Context, this.View.BillBusinessInfo, pkIDs, longOrgIds);
        }

        /// <summary>
        /// 为基础资料的字段设置属性
        /// </summary>
        /// <param name="form"></param>
        private void InitBaseDataControl(Form form)
        {
            string formId = form.Id;
            if (string.IsNullOrWhiteSpace(this.createOrgFieldKey) && string.IsNullOrWhiteSpace(this.useOrgFieldKey))
            {
                return;
            }
            DynamicObject useOrg = (DynamicObject)this.Model.GetValue(this.useOrgFieldKey);
            DynamicObject createOrg = (DynamicObject)this.Model.GetValue(this.createOrgFieldKey);
            if (useOrg == null || createOrg == null)
            {
                return;
            }
            long userOrgId = Convert.ToInt64(useOrg["Id"]);
            long createOrgId = Convert.ToInt64(createOrg["Id"]);
            if (userOrgId == createOrgId)
            {
                return;
            }
            HashSet<string> fieldKeys = OrganizationServiceHelper.GetBDCtrlUnLockFieldList(this.Context, formId, createOrgId, userOrgId);
            if (this.businessInfo == null)
            {
                this.businessInfo = this.View.BusinessInfo;
            }
            foreach (Field field in this.businessInfo.GetFieldList())
            {
                //使用组织相同的基础资料不能分配 视图字段mobilebilltype 脚本引用类型不一致
                if (field != null && !fieldKeys.Contains(field.Key) && !(field is ProxyField))
                {
                    this.View.StyleManager.SetEnabled(field, "lockUseOrgFields", false);
                }
            }
        }

        /// <summary>
        /// 操作执行之前事件，可准备操作相关数据，包括插件传入的操作参数
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // The operation code is upper-cased, so "Delete" and "delete" both match.
            switch (e.Operation.FormOperation.Operation.ToUpper())
            {
                case "DELETE":
                    if (this.strategyType == 2)/*基础资料组织分配*/
                    {
                        //用来拼接删除的ID
                        string val = Convert.ToString(this.View.Model.GetPKValue());
                        if (string.IsNullOrWhiteSpace(val))
                        {
                            return;
                        }
                        // A string key is quoted and its single quotes are doubled: ab'c becomes
                        // 'ab''c'. A numeric key is passed bare.
                        if (this.View.BillBusinessInfo.GetForm().PkFieldType == EnumPkFieldType.STRING)
                        {
                            val = "'" + val.Replace("'", "''") + "'";
                        }
                        // Deletion is cancelled when the service reports that the record has been
                        // allocated to other organizations.
                        if (OrganizationServiceHelper.IsAllocatedRecord(this.Context, this.View.BillBusinessInfo, val.ToString()))
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("该基础资料已经分配给其他组织使用，不允许删除！", "002012030003637", SubSystemType.BASE), MessageBoxType.Notice);
                            e.Cancel = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 获取基础资料的借用情况
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private int GetBaseDataType(string formId)
        {
            return OrganizationServiceHelper.GetBaseDataType(this.Context, formId);
        }

        /// <summary>
        /// 检查所有主业务组织，如果对应的组织为停用禁用或无职能权力的组织，则将值置空。
        /// </summary>
        private void CheckAllOrgFieldValue()
        {
            foreach (var orgField in this._orgFields)
            {
                if (!this.CheckOrgFieldValue(orgField))
                {
                    this.Model.SetValue(orgField.Key, null);
                }
            }
        }

        /// <summary>
        /// 检查多组织字段的职能权限
        /// </summary>
        /// <param name="orgField"></param>
        private bool CheckOrgFieldValue(OrgField orgField)
        {
            bool result = true;
            Organization org = null;
            DynamicObject orgObj = this.Model.GetValue(orgField.Key) as DynamicObject;
            // 逻辑如下：引用一个基础资料，如果配置了此基础资料的组织职能控制，则当前服务端的结放数据应该带有RefProperties属性，如果存在则取其值，如果不存在，则只能调取服务端取值。
            if (orgObj != null && Convert.ToInt64(orgObj[0]) != 0)
            {
                if (orgField.RefProperties.ExistsKey("FOrgFunctions)"))//控制组织职能
                {
                    org = new Organization(orgObj);
                }
                else
                {
                    org = this.ReadOrgInfo(Convert.ToInt64(orgObj[0]));
                }
                string orgFunctions = org.OrgFunctions;
                result = CheckContainsOrgFunsinfo(orgField.OrgFuncs, orgFunctions);
            }
            return result;
        }

        /// <summary>
        /// 检查是否包含相应的职能信息
        /// </summary>
        /// <param name="strOrgFun">所指定的职能信息</param>
        /// <param name="strOrgFuncs">本身的职能信息</param>
        /// <returns></returns>
        internal static bool CheckContainsOrgFunsinfo(string strOrgFun, string strOrgFuncs)
        {
            if (string.IsNullOrWhiteSpace(strOrgFun))
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(strOrgFuncs) && !string.IsNullOrWhiteSpace(strOrgFun))
            {
                return false;
            }

            bool result = false;
            //字段默认得到的结果是带，号的
            string[] strOrgFuns = strOrgFuncs.Split(new string[] { "," }, StringSplitOptions.None);
            string[] strOrgFunses = strOrgFun.Split(new string[] { "," }, StringSplitOptions.None);
            for (int i = 0; i < strOrgFuns.Length; i++)
            {
                foreach (string funs in strOrgFunses)
                {
                    if (strOrgFuns[i].EqualsIgnoreCase(funs))
                    {
                        result = true;
                        return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 加载业务组织
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns></returns>
        private Organization ReadOrgInfo(long orgId)
        {
            Organization result = null;
            this._dctOrganization.TryGetValue(orgId, out result);
            if (result != null)
            {
                return result;
            }

            List<SelectorItemInfo> selector = new List<SelectorItemInfo>();
            selector.Add(new SelectorItemInfo("FOrgID"));
            selector.Add(new SelectorItemInfo("FNumber"));
            selector.Add(new SelectorItemInfo("FName"));
            selector.Add(new SelectorItemInfo("FOrgFunctions"));
            OQLFilter filter = new OQLFilter();

            OQLFilterHeadEntityItem filterItem = new OQLFilterHeadEntityItem();
            filterItem.FilterString = " FOrgID=" + orgId;
            filter.Add(filterItem);

            Core.DynamicForm.IDynamicFormView dynamicFormView = this.View as Core.DynamicForm.IDynamicFormView;
            DynamicObject[] objs = BusinessDataServiceHelper.Load(dynamicFormView.Context, "ORG_Organizations", selector, filter);
            if (objs.Length > 0)
            {
                result = new Organization(objs[0]);
                this._dctOrganization.Add(orgId, result);
            }
            return result;
        }
    }
}
