/*
 * Static helpers for mobile forms: function-permission checks, lookups of the organizations a user
 * may act in, layout id resolution, building show parameters for pop-up pages, joining operation
 * errors into one text, and reading system parameters. The permission path runs from
 * CheckOpPermission, which finds the operation's permission item in the form metadata, into one of
 * the CheckPermission overloads. Each overload fills a BusinessObject with the form id, an
 * organization and, where given, bill data, then passes it to
 * PermissionServiceHelper.FuncPermissionAuth. GetPermissionByFormIdInSession keeps yes/no answers
 * in the HTTP session, and ToggleCurrentOrganizationInfo replaces the current organization on the
 * Context passed in, which later calls reading that Context see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.ThirdSystem;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects.MainConsole;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.Mobile;
using IxbeNo.Core.Mobile.Const;

namespace IxbeNo.Core.Mobile.Utils
{
    /// <summary>
    /// Has no fields and every method is static, so each call works from its arguments and the
    /// platform services it calls, and no call order is required between methods.
    /// </summary>
    public class MobBusinessUtils
    {
        #region permission
        /// <summary>
        /// 权限校验，返回校验对象
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="formMeta">单据元数据</param>
        /// <param name="billDataEntity">具体单据数据</param>
        /// <param name="opNumber">操作标识</param>
        public static PermissionAuthResult CheckOpPermission(Context ctx, FormMetadata formMeta, DynamicObject billDataEntity, string opNumber)
        {
            // Starts as a blank result so the no-permission branch can mark it passed. An opNumber
            // the form does not define makes GetOperation return null, which is treated the same
            // as an operation with no permission item: the check passes.
            PermissionAuthResult result = new PermissionAuthResult();
            Form billFormMeta = formMeta.BusinessInfo.GetForm();
            FormOperation currOp = billFormMeta.GetOperation(opNumber);
            if (currOp == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(currOp.PermissionItemId))
            {
                // 不需要权限
                result.Passed = true;
            }
            else
            {
                // Hands over to the bill-data overload, which takes the organization from the
                // bill's own organization field rather than from the caller.
                result = CheckPermission(ctx, formMeta, billDataEntity, currOp.PermissionItemId);
            }
            return result;
        }

        /// <summary>
        /// 权限校验，返回校验对象
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="formMeta">单据元数据</param>
        /// <param name="orgId">组织Id</param>
        /// <param name="opNumber">操作标识</param>
        public static PermissionAuthResult CheckOpPermission(Context ctx, FormMetadata formMeta, long orgId, string opNumber)
        {
            // Same lookup as the bill-data version, except that the caller names the organization
            // directly.
            PermissionAuthResult result = new PermissionAuthResult();
            Form billFormMeta = formMeta.BusinessInfo.GetForm();
            FormOperation currOp = billFormMeta.GetOperation(opNumber);
            if (currOp == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(currOp.PermissionItemId))
            {
                // 不需要权限
                result.Passed = true;
            }
            else
            {
                // Hands over to the organization-id overload. Passing orgId 0 there makes it a
                // form-level check with no organization attached.
                result = CheckPermission(ctx, formMeta, orgId, currOp.PermissionItemId);
            }
            return result;
        }

        /// <summary>
        /// 权限校验，返回校验对象
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="formMeta">单据元数据</param>
        public static PermissionAuthResult CheckPermission(Context ctx, FormMetadata formMeta, long orgId, string perItemId)
        {
            // Chooses how the BusinessObject is built. With orgId 0 it carries no organization.
            // Otherwise the id must be in the user's organization list from GetUserOrg, or a
            // failed result is returned without calling FuncPermissionAuth. For example, orgId 100
            // against a user who has organizations 1 and 2 gives Passed false with 100 in the
            // message.
            BusinessObject billObj = null;
            if (orgId == 0)
            {
                billObj = new BusinessObject();
                billObj.Id = formMeta.Id;
                billObj.PermissionControl = formMeta.BusinessInfo.GetForm().SupportPermissionControl;
            }
            else
            {
                // 判断组织是否包含在有权限的组织列表里面
                List<Organization> organizations = PermissionServiceHelper.GetUserOrg(ctx);
                if (organizations != null && organizations.Any())
                {
                    // Matches on Organization.Id. The first match supplies both the id and the
                    // display name that are put on the BusinessObject.
                    Organization org = organizations.Where(o => o.Id == orgId).FirstOrDefault();
                    if (org != null)
                    {
                        billObj = new BusinessObject(org.Id);
                        // The organization is registered under the fixed key "FOrgId", in both the
                        // name and the value dictionaries, whatever the form's own organization
                        // field is called.
                        billObj.OrgFieldAndName.Add("FOrgId", org.Name);
                        billObj.OrgFieldAndValue.Add("FOrgId", org.Id);
                    }
                    else
                    {
                        // The user has organizations, but not the requested one.
                        return new PermissionAuthResult()
                        {
                            Message = string.Format(ResManager.LoadKDString("没有组织Id为{0}的权限，请联系系统管理员。", "002405000004335", SubSystemType.BOS), orgId),
                            Passed = false
                        };
                    }
                }
                else
                {
                    // The user has no organizations at all, so any non-zero orgId fails with the
                    // same message as the not-found case.
                    return new PermissionAuthResult()
                    {
                        Message = string.Format(ResManager.LoadKDString("没有组织Id为{0}的权限，请联系系统管理员。", "002405000004335", SubSystemType.BOS), orgId),
                        Passed = false
                    };
                }
            }
            // Runs for both branches. In the orgId 0 branch it writes the same two values that
            // were already set.
            billObj.Id = formMeta.Id;
            billObj.PermissionControl = formMeta.BusinessInfo.GetForm().SupportPermissionControl;
            // The platform service makes the actual decision for the form, organization and
            // permission item.
            PermissionAuthResult result = PermissionServiceHelper.FuncPermissionAuth(ctx, billObj, perItemId);
            // A message from the service is kept as it is. Only a blank one is replaced with a
            // text naming the permission item, which costs an extra load in GetPermissionName.
            if (!result.Passed && ObjectUtils.IsNullOrEmptyOrWhiteSpace(result.Message))
            {
                result.Message = string.Format(ResManager.LoadKDString("没有{0}权限，请联系系统管理员。", "002405000003967", SubSystemType.BOS), GetPermissionName(ctx, perItemId));
            }
            return result;
        }

        /// <summary>
        /// 权限校验，返回校验对象
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="formMeta">单据元数据</param>
        /// <param name="billDataEntity">具体单据数据</param>
        /// <param name="perItemId">权限点Id</param>
        public static PermissionAuthResult CheckPermission(Context ctx, FormMetadata formMeta, DynamicObject billDataEntity, string perItemId)
        {
            // Works out the organization from the bill data when it is given. The key of the
            // organization field depends on the form's ElementType: UseOrgFieldKey for 400, the
            // main organization field's key for 100. For any other type the key stays empty.
            BusinessObject billObj = null;
            if (billDataEntity != null)
            {
                DynamicObject orgDataEntity = null;
                string orgKey = string.Empty;
                string orgName = string.Empty;
                long orgId = 0;
                string billNo = string.Empty;
                if (formMeta.BusinessInfo.GetForm().ElementType == 400)
                {
                    orgKey = formMeta.BusinessInfo.GetForm().UseOrgFieldKey;
                }
                else if (formMeta.BusinessInfo.GetForm().ElementType == 100)
                {
                    if (formMeta.BusinessInfo.MainOrgField != null)
                    {
                        orgKey = formMeta.BusinessInfo.MainOrgField.Key;
                    }
                }
                // If no field is found for the key, orgId stays 0 and the check falls back to a
                // BusinessObject built with 0.
                var currOrgField = formMeta.BusinessInfo.GetField(orgKey);
                if (currOrgField != null)
                {
                    // The field value must be a DynamicObject. A plain value or an empty reference
                    // leaves orgId at 0.
                    orgDataEntity = currOrgField.GetFieldValue(billDataEntity) as DynamicObject;
                    if (orgDataEntity != null)
                    {
                        // The organization's primary key is read as long, and its display name is
                        // read from the "Name" property.
                        orgId = OrmUtils.GetPrimaryKeyValue<long>(orgDataEntity);
                        orgName = Convert.ToString(orgDataEntity["Name"]);
                    }
                }
                // A non-zero organization is registered under the form's own field key, unlike the
                // orgId overload, which uses "FOrgId".
                if (orgId != 0)
                {
                    // 多组织的情况，使用业务数据的主业务组织
                    billObj = new BusinessObject();
                    billObj.OrgFieldAndName.Add(orgKey, orgName);
                    billObj.OrgFieldAndValue.Add(orgKey, orgId);
                }
                else
                {
                    // This branch is reached only with orgId 0, so the BusinessObject is built
                    // with organization 0.
                    billObj = new BusinessObject(orgId);
                }
                // The bill's numeric primary key is passed as text, so key 1001 becomes "1001".
                billObj.pkId = Convert.ToString(OrmUtils.GetPrimaryKeyValue<long>(billDataEntity));
                // The bill number is attached, keyed by the bill-number field's key, only when the
                // form has such a field.
                Field field = formMeta.BusinessInfo.GetBillNoField();
                if (field != null)
                {
                    billNo = Convert.ToString(field.GetFieldValue(billDataEntity));
                    billObj.BillNoFieldAndValue.Add(field.Key, billNo);
                }
            }
            else
            {
                //未传入单据数据，则使用当前组织
                billObj = new BusinessObject(ctx.CurrentOrganizationInfo.ID);
            }

            // Form id and the permission-control flag are set after either branch, so both paths
            // send them to the service.
            billObj.Id = formMeta.Id;
            billObj.PermissionControl = formMeta.BusinessInfo.GetForm().SupportPermissionControl;
            PermissionAuthResult result = PermissionServiceHelper.FuncPermissionAuth(ctx, billObj, perItemId);
            if (!result.Passed && ObjectUtils.IsNullOrEmptyOrWhiteSpace(result.Message))
            {
                result.Message = string.Format(ResManager.LoadKDString("没有{0}权限，请联系系统管理员。", "002405000003967", SubSystemType.BOS), GetPermissionName(ctx, perItemId));
            }
            return result;
        }

        /// <summary>
        /// 获取权限点名字
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="perItemId">权限点Id</param>
        private static string GetPermissionName(Context ctx, string perItemId)
        {
            // Loads the permission-item form metadata from the cache, then loads the single record
            // whose key is perItemId, and returns its Name to build the denial message.
            var formMetadata = FormMetaDataCache.GetCachedFormMetaData(ctx, FormIdConst.SEC_PermissionItem);
            DynamicObject perDataEntity = BusinessDataServiceHelper.LoadSingle(ctx, perItemId, formMetadata.BusinessInfo.GetDynamicObjectType());
            return Convert.ToString(perDataEntity["Name"]);
        }

        /// <summary>
        /// The lightest check: the BusinessObject carries only the form id, with no organization,
        /// bill data or permission-control flag. Only Passed is returned and any message is
        /// dropped.
        /// </summary>
        public static bool CheckPermission(Context ctx, string sFormId, string sPerItemId)
        {
            Context formCtx = ctx;
            BusinessObject formObject = new BusinessObject();
            formObject.Id = sFormId;
            PermissionAuthResult permitResult = PermissionServiceHelper.FuncPermissionAuth(formCtx, formObject, sPerItemId);
            return permitResult.Passed;
        }

        /// <summary>
        ///  检查单据权限
        /// </summary>
        /// <param name="context">当前http上下文</param>
        /// <param name="bosCtx">使用单据权限操作对象</param>
        /// <param name="formId">使用单据权限formid</param>
        /// <returns>true:有权限;false:无权限</returns>
        public static bool GetPermissionByFormIdInSession(HttpContext context, Context bosCtx, string formId, string sPerItemId)
        {
            bool hasPermission = false;
            // The cache key joins user, form and permission item. User 5, form "F1" and item "I1"
            // give "5_F1_I1", so different users in the same session do not share answers.
            string formKey = string.Format("{0}_{1}_{2}", bosCtx.UserId, formId, sPerItemId);
            var chachObj = context.Session[formKey];
            if (chachObj != null)
            {
                // Once an entry is stored, later calls with the same key read it and do not call
                // the permission service.
                hasPermission = Convert.ToBoolean(chachObj);
            }
            else
            {
                hasPermission = CheckPermission(bosCtx, formId, sPerItemId);
                // Both true and false answers are stored.
                context.Session[formKey] = hasPermission;
            }
            return hasPermission;
        }

        /// <summary>
        /// 根据单据标识和权限标识，获取有权限的所有组织及名称
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<long> GetPermissionsOrgs(Context ctx, IEnumerable<string> permissionIds, string formId)
        {
            // The form id is the only information passed. The permission service decides which
            // organizations come back.
            BusinessObject kingobj = new BusinessObject
            {
                Id = formId
            };
            var orgids = new List<long>();
            // Union merges each item's organizations without duplicates. Items giving {1,2} and
            // {2,3} produce {1,2,3}. An empty permissionIds gives an empty result.
            foreach (var per in permissionIds)
            {
                orgids = orgids.Union(PermissionServiceHelper.GetPermissionOrg(ctx, kingobj, per)).ToList();
            }

            return orgids.Distinct();

        }

        /// <summary>
        /// 根据单据标识和权限标识，获取有权限的所有组织及名称
        /// </summary>
        /// <returns></returns>
        public static DynamicObject[] GetPermissionOrgsInfo(Context ctx, string sFormId, string sPerItemId)
        {
            var orgids = GetPermissionsOrgs(ctx, new[] { sPerItemId }, sFormId);
            if (orgids == null)
            {
                return null;
            }

            // The ids are boxed into object[] because LoadFromCache takes its keys in that form.
            // When there are no ids, null is returned rather than an empty array, so callers must
            // handle null.
            object[] dataArray = orgids.Distinct().Select(p => (object)p).ToArray();
            if (dataArray.Length == 0)
            {
                return null;
            }
            // Organization records are loaded through the "ORG_Organizations" form's entity type,
            // so the returned objects carry that form's properties.
            FormMetadata meta = MetaDataServiceHelper.Load(ctx, "ORG_Organizations", true) as FormMetadata;
            DynamicObject[] orgDataEntity = BusinessDataServiceHelper.LoadFromCache(ctx, dataArray, meta.BusinessInfo.GetDynamicObjectType()); ;
            return orgDataEntity;
        }
        #endregion

        #region 其他
        /// <summary>
        /// 获取给定单据的布局GUID 根据指定单据元数据或者从控制器的元数据取
        /// </summary>
        /// <param name="meta">单据元数据</param>
        /// <param name="billTypeId">单据类型ID，为空或者没找到时，默认取第一个单据类型的布局元数据</param>
        public static string GetMetaDataLayoutId(FormMetadata meta, string billTypeId)
        {
            // Returns the layout id from the first BillTypeField in the field list. With a
            // billTypeId, the entry whose "Id" equals it is used. Without one, the field's default
            // bill type is used. An empty string comes back when there is no bill-type field, when
            // a given id matches nothing (the default is not used then), or when the entry has no
            // LayoutSolution.
            if (meta == null)
            { throw new ArgumentNullException("meta"); }

            string layoutId = string.Empty;
            DynamicObject targetBillTypeItem = null;

            BillTypeField billTypeField = meta.BusinessInfo.GetFieldList().FirstOrDefault(p => p is BillTypeField) as BillTypeField;
            if (billTypeField != null)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeId))
                {
                    var list = billTypeField.BuildEnumList(false);
                    if (list != null && list.Count > 0)
                    {
                        // Find is only attempted when the field's enum list is non-empty. The
                        // match uses object Equals, so the stored Id must equal the string value.
                        targetBillTypeItem = billTypeField.BillTypeInfo.Find(p => p["Id"].Equals(billTypeId));
                    }
                }
                else
                {
                    targetBillTypeItem = billTypeField.GetDefaultBillTypeInfo();
                }
            }

            if (targetBillTypeItem != null)
            {
                var layout = targetBillTypeItem["LayoutSolution"] as DynamicObject;
                if (layout != null)
                {
                    layoutId = Convert.ToString(layout["Id"]);
                }
            }

            return layoutId;
        }

        #region 示例
        /// <summary>
        /// （示意用）打开远程URL
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="url">URL</param>
        /// <param name="title">页面标题</param>
        /// <param name="replace">替换当前显示的页面</param>
        public static void LinkToUrl(IMobileView view, string url, string title, bool replace = false)
        {
            // Builds a one-element JSON array holding url, title and an explicit isReplace flag,
            // and queues it on the view as the client action "openUrlWindow".
            JSONArray param = new JSONArray();
            JSONObject obj = new JSONObject();
            obj.Put("url", url);
            obj.Put("title", title);
            if (replace)
            {
                obj.Put("isReplace", true);
            }
            else
            {
                obj.Put("isReplace", false);
            }

            param.Add(obj);
            view.AddAction("openUrlWindow", param);
        }

        /// <summary>
        /// （示意用）获取 JSON格式的币别信息（精度。。。）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="currencyId">币别ID</param>
        public static JSONObject GetJsonCurrency(Kingdee.BOS.Context ctx, long currencyId)
        {
            // Queries five columns of "BD_Currency" for one currency. The filter is formatted from
            // a long, for example "FCURRENCYID = 7". No row gives null. Otherwise the first row is
            // copied into JSON under readable key names.
            List<SelectorItemInfo> select = new List<SelectorItemInfo>();
            select.Add(new SelectorItemInfo("FCURRENCYID"));
            select.Add(new SelectorItemInfo("FPRICEDIGITS"));
            select.Add(new SelectorItemInfo("FAMOUNTDIGITS"));
            select.Add(new SelectorItemInfo("FName"));
            select.Add(new SelectorItemInfo("FSYSMBOL"));

            QueryBuilderParemeter para = new QueryBuilderParemeter();
            para.FormId = "BD_Currency";
            para.SelectItems = select;
            para.FilterClauseWihtKey = string.Format("FCURRENCYID = {0}", currencyId);
            DynamicObjectCollection data = QueryServiceHelper.GetDynamicObjectCollection(ctx, para);
            if (data == null || data.Count == 0)
            {
                return null;
            }

            DynamicObject dyn = data.FirstOrDefault();
            JSONObject jo = new JSONObject();
            jo.Put("CurrencyId", dyn["FCURRENCYID"]);
            jo.Put("PriceDigits", dyn["FPRICEDIGITS"]);
            jo.Put("AmountDigits", dyn["FAMOUNTDIGITS"]);
            jo.Put("Name", dyn["FName"]);
            // The output key is written exactly as "Sysmbol", so consumers must read that
            // spelling.
            jo.Put("Sysmbol", dyn["FSYSMBOL"]);

            return jo;
        }
        #endregion

        /// <summary>
        /// 获取错误信息
        /// </summary>
        public static string GetErrMsgFromOperationResult(string errMsg, IOperationResult result)
        {
            // Puts errMsg first, then takes messages from one source in the result, in priority
            // order: interaction context with a sponsor, then validation errors, then operate
            // results. A result holding both validation errors and operate results shows only the
            // validation messages. errMsg is appended without a newline, so the next message
            // continues on the same line.
            StringBuilder sb = new StringBuilder();
            if (!errMsg.IsNullOrEmptyOrWhiteSpace())
            {
                sb.Append(errMsg);
            }

            if (result != null)
            {
                // The operation result is read through IInteractionResult to reach its interaction
                // context and sponsor.
                if ((result as IInteractionResult).InteractionContext != null &&
                    (result as IInteractionResult).Sponsor != null)
                {
                    // Uses the interaction's SimpleMessage, or a generic "interaction check
                    // failed" text when that is null.
                    sb.AppendLine(((IInteractionResult)result).InteractionContext.SimpleMessage ?? ResManager.LoadKDString("单据交互校验不通过！", "002405000003917", SubSystemType.BOS));
                }
                else if (result.ValidationErrors != null && result.ValidationErrors.Count > 0)
                {
                    foreach (ValidationErrorInfo error in result.ValidationErrors)
                    {
                        sb.AppendLine(error.Message);
                    }
                }
                else if (result.OperateResult != null && result.OperateResult.Count > 0)
                {
                    foreach (OperateResult error in result.OperateResult)
                    {
                        sb.AppendLine(error.Message);
                    }
                }
            }

            // If nothing was collected, or only whitespace, the localized "unknown error" text is
            // returned, so the result is never empty.
            string apologyMsg = sb.ToString();
            if (!apologyMsg.IsNullOrEmptyOrWhiteSpace())
            {
                return apologyMsg;
            }
            else
            {
                return ResManager.LoadKDString("未知错误", "002405000003916", SubSystemType.BOS);
            }
        }

        /// <summary>
        /// 切换当前组织
        /// </summary>
        /// <param name="ctx"></param>
        public static void ToggleCurrentOrganizationInfo(Context ctx, long orgId)
        {
            // Does nothing for 0 or for the organization that is already current. An id missing
            // from the user's organizations also leaves the context unchanged, with no error.
            if (orgId == 0 || orgId == ctx.CurrentOrganizationInfo.ID) { return; }

            // 通过重置登录信息中的当前组织，确保当前被修改的组织是有权限的
            var organizations = PermissionServiceHelper.GetUserOrg(ctx);
            if (organizations != null && organizations.Any())
            {
                Organization org = organizations.FirstOrDefault(x => x.Id == orgId);
                if (org != null)
                {
                    // Builds a new OrganizationInfo from the permitted organization's data, so
                    // every later use of this Context, such as CheckPermission without bill data,
                    // sees the new organization.
                    ctx.CurrentOrganizationInfo = new OrganizationInfo()
                    {
                        ID = org.Id,
                        Name = org.Name,
                        FunctionIds = org.FunctionIds,
                        AcctOrgType = org.AcctOrgType
                    };
                }
            }
        }

        /// <summary>
        /// 弹出页面非全屏重新构建
        /// </summary>
        /// <returns></returns>
        public static DynamicFormShowParameter ReBuildModelParameter(IDynamicFormView view, DynamicFormShowParameter showParameter)
        {
            // One new GUID serves both as the pop-up's PageId and as the value of the
            // "MobileViewClose" close option, which ties the client-side close callback to this
            // page.
            string uuid = Convert.ToString(Guid.NewGuid());
            showParameter.PageId = uuid;
            showParameter.ParentPageId = view.PageId;
            // The page is shown as a masked simple window under the calling view's page.
            showParameter.OpenStyle.ShowType = ShowType.MaskSimpleWindow;
            //增加对应关闭方法
            JSONObject layerOptions = new JSONObject();
            JSONObject endFunOption = new JSONObject();
            JSONObject endFunParam = new JSONObject();
            endFunParam["formId"] = showParameter.FormId;
            endFunOption.Put("key", "MobileViewClose");
            endFunOption.Put("value", uuid);
            layerOptions.Put("endFunOption", endFunOption);
            layerOptions.Put("useCancelCallback", true);
            // Layer options are attached only to MobileShowParameter and MobileListShowParameter.
            // Other parameter types get page ids and size but no close callback.
            if (showParameter is MobileShowParameter)
            {
                MobileShowParameter mobileParam = showParameter as MobileShowParameter;
                mobileParam.LayerOptions = layerOptions;
            }
            else if (showParameter is MobileListShowParameter)
            {
                MobileListShowParameter mobileParam = showParameter as MobileListShowParameter;
                mobileParam.LayerOptions = layerOptions;
            }
            //获取单据布局的宽高
            FormMetadata formMeta = FormMetaDataCache.GetCachedFormMetaData(view.Context, showParameter.FormId);
            // Width and height come from the "_Bill" appearance of the first layout. With no
            // layout or no such appearance, the sizes the caller set stay unchanged.
            List<LayoutInfo> layoutInfos = formMeta.GetLayoutInfos();
            if (layoutInfos != null && layoutInfos.Count > 0)
            {
                LayoutInfo layoutInfo = layoutInfos.FirstOrDefault();
                Appearance appearance = layoutInfo.Appearances.Where(x => x.Key == "_Bill").FirstOrDefault();
                if (appearance != null)
                {
                    showParameter.Width = (int)appearance.Width;
                    showParameter.Height = (int)appearance.Height;
                }
            }
            return showParameter;
        }

        /// <summary>
        /// 将普通参数强转为移动端参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static DynamicFormShowParameter ParseToMobileParameter(DynamicFormShowParameter param)
        {
            // Copies the parameter by serializing it to JSON and reading it back as the mobile
            // type. List parameters are tested first so they become MobileListShowParameter. A
            // null param fails both tests and returns null.
            string jsonData = KDObjectConverter.SerializeObject(param);
            DynamicFormShowParameter mobParam = null;
            if (param is ListShowParameter)
            {
                mobParam = KDObjectConverter.DeserializeObject<MobileListShowParameter>(jsonData);
            }
            else if (param is DynamicFormShowParameter)
            {
                mobParam = KDObjectConverter.DeserializeObject<MobileShowParameter>(jsonData);
            }
            else
            {
                return null;
            }
            // The custom dictionaries are emptied and refilled from the source, so their entries
            // are the source's own values rather than the serialized copies.
            mobParam.CustomParams.Clear();
            mobParam.CustomComplexParams.Clear();
            foreach (var item in param.CustomParams)
            {
                mobParam.CustomParams.Add(item.Key, item.Value);
            }
            foreach (var item in param.CustomComplexParams)
            {
                mobParam.CustomComplexParams.Add(item.Key, item.Value);
            }
            // Resets the copy to the default show type and zero width and height, with no
            // synchronous callback, so none of the source's pop-up settings carry over.
            mobParam.SyncCallBackAction = false;
            mobParam.OpenStyle.ShowType = ShowType.Default;
            mobParam.Height = 0;
            mobParam.Width = 0;
            return mobParam;
        }
        /// <summary>
        /// 读取系统参数（泛型）
        /// </summary>
        /// <typeparam name="T">返回值类型</typeparam>
        /// <param name="ctx">上下文信息</param>
        /// <param name="orgId">组织ID</param>
        /// <param name="cateGroy">参数类别</param>
        /// <param name="paraKey">参数key</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public static T GetSystemPara<T>(Context ctx, long orgId, string cateGroy, string paraKey, T defaultValue = default(T))
        {
            // Reads the parameter for the given organization and category, passing 0 as the third
            // argument. For string T, a null, empty or whitespace value returns defaultValue, so
            // "" with default "x" gives "x". For other T, only null falls back, and any other
            // value goes to ExtendUtil.TryPareValue together with the default.
            var tValue = SystemParameterServiceHelper.GetParamter(ctx, orgId, 0, cateGroy, paraKey);
            if (typeof(T) == typeof(string))
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tValue))
                {
                    return ExtendUtil.TryPareValue<T>(tValue, defaultValue);
                }
                else
                {
                    return defaultValue;
                }
            }
            if (tValue != null)
            {
                return ExtendUtil.TryPareValue<T>(tValue, defaultValue);
            }
            else
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// 获取供需跳页链接
        /// </summary>
        /// <param name="supplyType">供或者需</param>
        /// <returns>跳转链接</returns>
        public static string GetJumpSupplyUrl(Context ctx, MobileEnums.SupplyDemandType supplyType)
        {
            // Returns an empty string unless the context has a ThirdApp. Otherwise the AppPortUrl
            // is trimmed of spaces and any trailing '?' before "?corpid=" is appended, so a base
            // that already ends in '?' does not get a second one. The enum value is formatted into
            // jump by its member name.
            MobileManagerUrl mbUrl = ThirdPartySystegaldeRoHelper.GetManagerUrl(ctx);
            string url = "";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ctx.ThirdApp))
            {
                url = string.Format(mbUrl.AppPortUrl.Trim().TrimEnd(new char[] { '?' }) + "?corpid={0}&" + "appid={1}&jump={2}&type=1", ctx.ThirdApp.eid, LightAppIdConst.SupplyDemand, supplyType);
            }
            return url;
        }
        #endregion
    }
}
