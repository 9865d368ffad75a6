/*
 * Static helpers for pushing, that is converting, source bills into target bills from either a
 * list view or a bill view. GetTargetBills drives the first stage: it collects source rows through
 * TryGetSourceData and asks ConvertServiceHelper for the convert business flows for the source
 * form, selected entry entity and rows. It then lets view plug-ins change the bills, rows, replace
 * relations and target organisations through FireOnShowConvertOpFormEvent.
 * FireOnGetConvertRuleEvent and FireOnChangeConvertRuleEnumListEvent let plug-ins pick or list
 * conversion rules. ShowResult opens the converted data, passing it to the new form through
 * view.Session. Plug-in events go through the DynamicFormViewPlugInProxy taken from the view's
 * services, and each event method skips its plug-in call when that proxy is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 列表/单据下推操作的辅助类
    /// </summary>
    public static class PushHelper
    {
        /// <summary>
        /// 尝试获取下推源数据（列表/单据界面下推）
        /// </summary>
        /// <param name="view">获取下推源数据的界面</param>
        /// <param name="operation">下推数据的操作</param>
        /// <param name="errorMessage">提示消息</param>
        /// <returns>下推源数据</returns>
        public static ListSelectedRow[] TryGetSourceData(IDynamicFormView view,
            FormOperation operation, ref string errorMessage)
        {
            // Returns null with errorMessage set when the view cannot push. It returns null with
            // no message when the view is neither a list view nor a bill view.
            ListSelectedRow[] selectedRows = null;
            if (view is IListViewService)
            {
                var listView = view as IListView;
                if (listView.SelectedRowsInfo == null || listView.SelectedRowsInfo.Count == 0)
                {
                    errorMessage = ResManager.LoadKDString("请选择下推数据行！", "002012030003490", SubSystemType.BOS);
                    return selectedRows;
                }
                // The rows passed on come from CommonUtils.GetPermissionRows with the operation's
                // permission item id, not straight from SelectedRowsInfo.
                selectedRows = CommonUtils.GetPermissionRows(listView, operation.PermissionItemId);
            }
            else if (view is IBillView)
            {
                IBillView billView = view as IBillView;
                // A bill view may only push a record that was loaded from the database and has no
                // unsaved edits. Each failing case sets its own save-first message.
                if (!billView.Model.DataObject.DataEntityState.FromDatabase)
                {
                    errorMessage = ResManager.LoadKDString("单据没保存，请保存后，再下推！", "002012030003493", SubSystemType.BOS);
                    return selectedRows;
                }
                if (billView.Model.DataChanged)
                {
                    errorMessage = ResManager.LoadKDString("内容已经修改，请保存后，再下推！", "002012030003496", SubSystemType.BOS);
                    return selectedRows;
                }
                // Builds one selected row from the primary key as a string, an empty string, 0 and
                // the bill's form id.
                string selectedKeyValue = billView.Model.GetPKValue().ToString();
                ListSelectedRow selectedRow =
                    new ListSelectedRow(selectedKeyValue, string.Empty, 0, billView.BillBusinessInfo.GetForm().Id);
                selectedRows = new ListSelectedRow[] { selectedRow };
            }
            return selectedRows;
        }

        /// <summary>
        /// 获取下推涉及的指定的实体
        /// </summary>
        /// <param name="view">当前界面</param>
        /// <returns>选中的分录实体标识</returns>
        public static string GetSelectedEntityKey(IDynamicFormView view)
        {
            // Only list views give an entry key: the first selected filter entity that resolves to
            // an EntryEntity is used. Bill views, and lists with no selected entry entity, return
            // an empty string, which GetTargetBills passes on as EntityKey.
            if (view is IListViewService)
            {
                var listView = view as IListView;
                var selectedEntity = listView.Model.FilterParameter.SelectedEntities;
                foreach (var filterInfo in selectedEntity)
                {
                    var entity = view.BillBusinessInfo.GetEntity(filterInfo.Key);
                    if (filterInfo.Selected && entity is EntryEntity)
                    {
                        return entity.Key;
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 获取下推目标单据
        /// </summary>
        /// <param name="view">当前页面</param>
        /// <param name="operation">下推操作</param>
        /// <param name="errorMessage">错误信息</param>
        /// <param name="getFlowResult">下推结果</param>
        /// <param name="bills">下推规则</param>
        /// <param name="replaceRelations">替代关系</param>
        /// <param name="optionalTargetOrgIds">可选的目标组织Ids</param>
        /// <param name="thisViewSelectedRows">选中行</param>
        /// <param name="selectedRows">选中行</param>
        /// <returns>是否下推成功</returns>
        public static bool GetTargetBills(IDynamicFormView view, FormOperation operation,
            ref string errorMessage, out GetConvertBusinessFlowsResult getFlowResult, 
            out List<ConvertBillElement> bills, out List<ReplaceRelation> replaceRelations,
            out Dictionary<string, List<long>> optionalTargetOrgIds, out ListSelectedRow[] thisViewSelectedRows,
            out ListSelectedRow[] selectedRows)
        {
            // Every out value is set before any early return. Only getFlowResult can come back
            // null, and it does so when no source rows were found.
            getFlowResult = null;
            bills = new List<ConvertBillElement>();
            replaceRelations = new List<ReplaceRelation>();
            optionalTargetOrgIds = new Dictionary<string, List<long>>();
            // selectedRows begins as the same array as thisViewSelectedRows. A plug-in may later
            // replace selectedRows, while thisViewSelectedRows keeps the view's own selection for
            // the caller.
            thisViewSelectedRows = TryGetSourceData(view, operation, ref errorMessage);
            selectedRows = thisViewSelectedRows;
            if (thisViewSelectedRows == null || thisViewSelectedRows.Length == 0)
            {
                // The generic message is used only when TryGetSourceData gave no reason of its
                // own.
                if (string.IsNullOrWhiteSpace(errorMessage))
                {
                    errorMessage = ResManager.LoadKDString("不符合下推条件，无法下推！", "002012030003481", SubSystemType.BOS);
                }
                return false;
            }

            string sourceFormId = view.BillBusinessInfo.GetForm().Id;
            GetConvertBusinessFlowsArgs args = new GetConvertBusinessFlowsArgs 
            { 
                FormId = sourceFormId, 
                EntityKey = PushHelper.GetSelectedEntityKey(view), 
                Operation = FormOperationEnum.Push, 
                SelectedRows = selectedRows
            };
            // Flows are requested for the Push operation with the source form id, the entry key
            // and the rows selected so far.
            getFlowResult = ConvertServiceHelper.GetConvertBusinessFlows(view.Context, args);
            bills = getFlowResult.Bills;

            //处理替代关系和源单转换规则
            if (!PushHelper.FireOnShowConvertOpFormEvent(view, sourceFormId, ref bills, ref selectedRows, 
                out replaceRelations, out optionalTargetOrgIds))
            {
                // When a plug-in cancels, false is returned without setting errorMessage, so the
                // message may be empty.
                return false;
            }

            // Checked after the plug-in step, because a plug-in can replace or empty the bill
            // list.
            if (bills == null || bills.Count == 0)
            {
                errorMessage = ResManager.LoadKDString("不能下推，没有适用的单据转换流程！", "002012030003484", SubSystemType.BOS);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 显示转换结果单据
        /// </summary>
        /// <param name="view">当前页面</param>
        /// <param name="objs">结果</param>
        /// <param name="targetFormId">目标单据表单标识</param>
        /// <param name="operationResult">操作结果</param>
        public static void ShowResult(IDynamicFormView view, DynamicObject[] objs, string targetFormId,
            ConvertOperationResult operationResult)
        {
            // The new form is linked to the current page through ParentPageId. The number of
            // converted objects decides what opens: one, several, or nothing.
            BillShowParameter param = new BillShowParameter();
            param.ParentPageId = view.PageId;
            // A single result opens the target bill directly as a new record created by conversion
            // push, with navigation off. The object and the validation errors go into the session
            // under fixed keys, and the result key's name is passed under "_ConvertSessionKey".
            // These keys are the same on every call, so a later push overwrites them.
            if (objs.Length == 1)
            {
                param.Status = OperationStatus.ADDNEW;
                param.CreateFrom = CreateFrom.ConvertPush;
                param.AllowNavigation = false;
                string convertSessionKey = "_ConvertSessionKey";
                string convertResultKey = "ConverOneResult";
                string convertValidationInfoKey = "ConvertValidationInfo";
                param.CustomParams.Add(convertSessionKey, convertResultKey);
                view.Session[convertValidationInfoKey] = operationResult.ValidationErrors;
                view.Session[convertResultKey] = objs[0];
                param.FormId = targetFormId;
                param.LayoutId = GetLayoutID(view, targetFormId, objs[0]);
            }
            else if (objs.Length > 1)
            {
                // Several results open BOS_ConvertResultForm instead. The whole array and the
                // validation errors are put in the session, and the target form id is passed as
                // "_ConvertResultFormId".
                param.FormId = "BOS_ConvertResultForm";
                string convertResultKey = "ConvertResults";
                string convertValidationInfoKey = "ConvertValidationInfo";
                view.Session[convertResultKey] = objs;
                view.Session[convertValidationInfoKey] = operationResult.ValidationErrors;
                param.CustomParams.Add("_ConvertResultFormId", targetFormId);
            }
            else
            {
                // An empty result array opens no form.
                return;
            }
            // Floating is the default, and SetShowType may change it to Default.
            param.OpenStyle.ShowType = ShowType.Floating;
            PushHelper.SetShowType(view, param);
            view.ShowForm(param);
        }

        /// <summary>
        /// 通知界面插件替代关系和下推规则
        /// </summary>
        /// <param name="view">当前表单界面</param>
        /// <param name="formId">当前单据表单标识</param>
        /// <param name="bills">下推规则</param>
        /// <param name="selectedRows">选中行</param>
        /// <param name="replaceRelations">替代关系</param>
        /// <param name="optionalTargetOrgIds">可选的目标组织Ids</param>
        /// <returns>是否继续下推</returns>
        public static bool FireOnShowConvertOpFormEvent(IDynamicFormView view, 
            string formId, ref List<ConvertBillElement> bills, ref ListSelectedRow[] selectedRows, 
            out List<ReplaceRelation> replaceRelations, out Dictionary<string, List<long>> optionalTargetOrgIds)
        {
            // The out collections are set before the proxy check, so the no-plug-in path returns
            // empty collections and leaves bills and selectedRows unchanged.
            replaceRelations = new List<ReplaceRelation>();
            optionalTargetOrgIds = new Dictionary<string, List<long>>();
            var pluginProxy = PushHelper.GetEventsProxy(view);
            if (pluginProxy == null)
            {
                return true;
            }

            // The plug-in gets the same list and dictionary instances that were just created, so
            // it can fill them in place or replace them. All four values are read back from args
            // afterwards.
            var args = new ShowConvertOpFormEventArgs(FormOperationEnum.Push, bills);
            args.SelectedRows = selectedRows;
            args.ReplaceRelations = replaceRelations;
            args.OptionalTargetOrgIds = optionalTargetOrgIds;
            // The proxy is cast to the list or bill proxy type to match the view type.
            if (view is IListView)
            {
                (pluginProxy as ListViewPlugInProxy).FireOnShowConvertOpForm(args);
            }
            else
            {
                (pluginProxy as BillViewPlugInProxy).FireOnShowConvertOpForm(args);
            }
            if (args.Cancel)
            {
                return false;
            }
            // If a plug-in sets Bills to a collection that is not a List of ConvertBillElement,
            // this yields null, which GetTargetBills reports as no usable conversion flow.
            bills = args.Bills as List<ConvertBillElement>;
            selectedRows = args.SelectedRows;
            replaceRelations = args.ReplaceRelations;
            optionalTargetOrgIds = args.OptionalTargetOrgIds;

            return true;
        }

        /// <summary>
        /// 通知插件，下推规则的枚举变化了
        /// </summary>
        /// <param name="view">当前表单界面</param>
        /// <param name="convertRules">下推规则列表</param>
        /// <param name="listEnum">枚举列表</param>
        /// <returns>更新后的枚举</returns>
        public static List<EnumItem> FireOnChangeConvertRuleEnumListEvent(IDynamicFormView view,
            List<ConvertRuleElement> convertRules, List<EnumItem> listEnum)
        {
            // Without a proxy the given list is returned unchanged. Otherwise the result is
            // whatever list the plug-in leaves on ConvertRuleEnumList, which may be a different
            // instance.
            var pluginProxy = PushHelper.GetEventsProxy(view);
            {
                if (pluginProxy == null)
                {
                    return listEnum;
                }
                ChangeConvertRuleEnumListEventArgs args = new ChangeConvertRuleEnumListEventArgs(convertRules, listEnum);
                pluginProxy.FireChangeConvertRuleEnumList(args);
                return args.ConvertRuleEnumList;
            }
        }

        /// <summary>
        /// 下推/拆单时，通知当前界面取转换规则
        /// </summary>
        /// <param name="view">当前表单界面</param>
        /// <param name="targetFormId">目标表单标识</param>
        /// <param name="sourceFormId">当前表单标识</param>
        /// <param name="rules">转换规则</param>
        /// <param name="rule">当前转换规则</param>
        /// <param name="thisViewSelectedRows">当前界面选择行</param>
        /// <param name="selectedRows">下推选中行</param>
        /// <returns>转换规则</returns>
        public static ConvertRuleElement FireOnGetConvertRuleEvent(IDynamicFormView view, string targetFormId,
            string sourceFormId, List<ConvertRuleElement> rules, ConvertRuleElement rule, ListSelectedRow[] thisViewSelectedRows, 
            ref ListSelectedRow[] selectedRows)
        {
            // Without a proxy the rule and selectedRows passed in are returned unchanged.
            // Otherwise the plug-in sees all rules, the current rule and both row sets, and may
            // replace the rule and the rows to push.
            var pluginProxy = PushHelper.GetEventsProxy(view);
            if (pluginProxy != null)
            {
                GetConvertRuleEventArgs args = new GetConvertRuleEventArgs(sourceFormId, targetFormId, FormOperationEnum.Push, rules, rule);
                args.ThisViewSelectedRows = thisViewSelectedRows;
                args.SelectedRows = selectedRows;
                if (view is IListView)
                {
                    (pluginProxy as ListViewPlugInProxy).FireOnGetConvertRule(args);
                }
                else
                {
                    (pluginProxy as BillViewPlugInProxy).FireOnGetConvertRule(args);
                }
                rule = args.Rule as ConvertRuleElement;
                selectedRows = args.SelectedRows;
            }
            return rule;
        }

        /// <summary>
        /// 获取插件代理
        /// </summary>
        /// <param name="view">当前表单界面</param>
        /// <returns>插件代理</returns>
        public static DynamicFormViewPlugInProxy GetEventsProxy(IDynamicFormView view)
        {
            // The event methods treat a null result here as meaning there are no plug-ins to
            // notify.
            return view.GetService<DynamicFormViewPlugInProxy>();
        }

        /// <summary>
        /// 读取业务对象信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">表单标识</param>
        /// <returns>业务对象</returns>
        public static BusinessInfo ReadBusinessInfo(Context ctx, string formId)
        {
            // Reads the metadata from the form metadata cache rather than building it for each
            // call.
            FormMetadata meta = FormMetaDataCache.GetCachedFormMetaData(ctx, formId);
            return meta.BusinessInfo;
        }

        /// <summary>
        /// Keeps Default display when the view's own "openstyle" custom parameter is Default, and
        /// otherwise checks only the direct parent view's parameter. In every other case the
        /// Floating style set by ShowResult stays.
        /// </summary>
        private static void SetShowType(IDynamicFormView view, BillShowParameter param)
        {
            OpenStyle optionStye = view.OpenParameter.GetCustomParameter("openstyle") as OpenStyle;
            if (optionStye != null && optionStye.ShowType == ShowType.Default)
            {
                param.OpenStyle.ShowType = ShowType.Default;
                return;
            }

            if (view.ParentFormView != null)
            {
                OpenStyle parentOptionStyle = view.ParentFormView.OpenParameter.GetCustomParameter("openstyle") as OpenStyle;
                if (parentOptionStyle != null && parentOptionStyle.ShowType == ShowType.Default)
                {
                    param.OpenStyle.ShowType = ShowType.Default;
                }
            }
        }

        /// <summary>
        /// Picks the layout for a single converted bill. It prefers the bill type whose Id matches
        /// the object's bill type id, provided BillTypeIsNormal accepts it. Failing that it takes
        /// the field's default type, then the first item from BuildEnumList(false). It returns that
        /// type's LayoutSolution Id, or an empty string when the form has no bill type field, the
        /// field has no bill types, no type is found or the type has no layout solution.
        /// </summary>
        private static string GetLayoutID(IDynamicFormView view, string targetFormId, DynamicObject obj)
        {
            string layoutID = string.Empty;
            BusinessInfo businessInfo = FormMetaDataCache.GetCachedFormMetaData(view.Context, targetFormId).BusinessInfo;
            BillTypeField billTypeField = businessInfo.GetFieldList().FirstOrDefault(p => p is BillTypeField) as BillTypeField;
            if (billTypeField != null)
            {
                DynamicObject billType = null;
                if (billTypeField.BillTypeInfo.Count > 0)
                {
                    // 如果目标单有单据类型，将源单单据类型对应的目标单据类型设为默认
                    var billTypeID = billTypeField.RefIDDynamicProperty.GetValue(obj);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeID))
                    {
                        billType = billTypeField.BillTypeInfo.FirstOrDefault(p => p["Id"].ToString().Equals(billTypeID));
                        if (!billTypeField.BillTypeIsNormal(billType))
                        {
                            billType = null;
                        }
                    }
                    if (billType == null)
                    {
                        billType = billTypeField.GetDefaultBillTypeInfo();
                    }
                    if (billType == null)
                    {
                        // 若获取不到，选择第一个
                        List<EnumItem> items = billTypeField.BuildEnumList(false);
                        if (items != null && items.Count > 0)
                        {
                            billType = billTypeField.BillTypeInfo.Find(p => p["Id"].Equals(items[0].EnumId));
                        }
                    }
                    if (billType != null)
                    {
                        DynamicObject layoutSolution = billType["LayoutSolution"] as DynamicObject;
                        if (layoutSolution != null)
                        {
                            layoutID = layoutSolution["Id"].ToString();
                        }
                    }
                }
            }
            return layoutID;
        }
    }
}
