/*
 * Builds operation pick-lists for a form, moves participant receivers between per-type handlers
 * and a design view, and checks function permissions for workflow plug-ins. FormOperationsLoader
 * keeps only operations whose operation type has a service invoke class, and drops those flagged
 * "IsForbidWFService:1". ParticipantHelper routes receivers to each registered handler, refreshes
 * tree captions with row counts, and resolves the posts a user may approve under delegation. It
 * also embeds participant sub-forms in a panel, passing large data through the parent view's
 * Session under keys that PlugInConst also names. WorkflowPermissionHelper checks function
 * permissions for a toolbar button, for adding new records and for a workflow template.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Org;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.PlugIns.Participant;
using Kingdee.BOS.Workflow.PlugIns.ParticipantMember;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.Workflow.Extends.Elements;
using Kingdee.XT.Open;
namespace Kingdee.BOS.Workflow.PlugIns.PlugInHelper
{
    /// <summary>
    /// Plain holder that pairs a variable key with its referenced base-data form id and participant
    /// type; the constructor stores all three exactly as given.
    /// </summary>
    class VariableParticipantInfo
    {
        public string Key { get; set; }

        public string RefBDFormId { get; set; }

        public Kingdee.BOS.Workflow.Models.EnumStatus.ParticipantType ParticipantType { get; set; }

        public VariableParticipantInfo(string key, string bdFormId, Kingdee.BOS.Workflow.Models.EnumStatus.ParticipantType participantType)
        {
            this.Key = key;
            this.RefBDFormId = bdFormId;
            this.ParticipantType = participantType;
        }
    }

    public static class FormOperationsLoader
    {

        /// <summary>
        /// Convenience overload that passes isExcept false, so
        /// WorkflowPlugInHelper.ExceptOperations is never consulted.
        /// </summary>
        public static List<EnumItem> BuildOperationEnumList(Context ctx, string formId)
        {
            return BuildOperationEnumList(ctx, formId, false);
        }

        public static List<EnumItem> BuildOperationEnumList(Context ctx, string formId, bool isExcept)
        {
            // The list starts with a default EnumItem so the first choice is blank; when the form
            // metadata cannot be loaded, that blank item is all the caller gets.
            List<EnumItem> dataSource = new List<EnumItem>
            {
                new EnumItem()
            };
            // The type pattern covers both a null result and metadata that is not FormMetadata,
            // and both return the list holding only the blank item.
            if (!(MetaDataServiceHelper.Load(ctx, formId, true) is FormMetadata formMetadata))
            {
                return dataSource;
            }

            // Reads every BOS_FormOperationType row and keeps the ids whose ServiceInvokeClass is
            // not blank; only operations backed by such a type reach the list. The list is
            // searched linearly for each form operation.
            var formOperationAll = BusinessDataServiceHelper.Load(ctx, "BOS_FormOperationType", SelectorItemInfo.CreateItems("FID,FServiceInvokeClass"))
                .Where(m => !string.IsNullOrWhiteSpace(Convert.ToString(m["ServiceInvokeClass"])))
                .Select(m => Convert.ToInt64(m["Id"]))
                .ToList();

            // An operation is kept when its OperationId is in that id list, when it is not in
            // ExceptOperations (checked only if isExcept is true), and when its parameter
            // expression lacks "IsForbidWFService:1". A null parameter or a null expression counts
            // as allowed. Value and EnumId both hold the operation code, and Caption holds its
            // display name.
            dataSource.AddRange(from m in formMetadata.BusinessInfo.GetForm().FormOperations
                                where m != null
                                    && formOperationAll.Contains(m.OperationId)
                                    && (!isExcept
                                    || !WorkflowPlugInHelper.ExceptOperations.Contains(m.Operation))
                                    && (m.Parmeter == null || m.Parmeter.ExpressValue == null || !m.Parmeter.ExpressValue.Contains("IsForbidWFService:1"))
                                select new EnumItem(new DynamicObject(EnumItem.EnumItemType))
                                {
                                    Value = m.Operation,
                                    EnumId = m.Operation,
                                    Caption = m.OperationName
                                });

            return dataSource;
        }

        /// <summary>
        /// Same filtering as the three-argument overload, except that oldOperation survives the
        /// forbid flag. For example, if oldOperation is "Audit" and Audit's expression contains
        /// "IsForbidWFService:1", Audit is still listed, so a previously saved choice stays
        /// selectable. A blank oldOperation gives no exemption.
        /// </summary>
        public static List<EnumItem> BuildOperationEnumList(Context ctx, string formId, bool isExcept, string oldOperation)
        {
            // The blank first item is built explicitly with an empty id, value and caption instead
            // of using the default constructor alone.
            EnumItem enumItem = new EnumItem();
            enumItem.EnumId = string.Empty;
            enumItem.Value = string.Empty;
            enumItem.Caption = new LocaleValue(string.Empty);
            List<EnumItem> dataSource = new List<EnumItem>
            {
                enumItem
            };
            if (!(MetaDataServiceHelper.Load(ctx, formId, true) is FormMetadata formMetadata))
            {
                return dataSource;
            }

            var formOperationAll = BusinessDataServiceHelper.Load(ctx, "BOS_FormOperationType", SelectorItemInfo.CreateItems("FID,FServiceInvokeClass"))
                .Where(m => !string.IsNullOrWhiteSpace(Convert.ToString(m["ServiceInvokeClass"])))
                .Select(m => Convert.ToInt64(m["Id"]))
                .ToList();

            dataSource.AddRange(from m in formMetadata.BusinessInfo.GetForm().FormOperations
                                where m != null
                                && formOperationAll.Contains(m.OperationId)
                                && (!isExcept
                                    || !WorkflowPlugInHelper.ExceptOperations.Contains(m.Operation))
                                && (StringUtils.EqualsIgnoreCase(m.Operation, oldOperation) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(oldOperation)
                                    || m.Parmeter == null || m.Parmeter.ExpressValue == null || !m.Parmeter.ExpressValue.Contains("IsForbidWFService:1"))
                                select new EnumItem(new DynamicObject(EnumItem.EnumItemType))
                                {
                                    Value = m.Operation,
                                    EnumId = m.Operation,
                                    Caption = m.OperationName
                                });

            return dataSource;
        }
    }

    public class ParticipantHelper
    {
        /// <summary>
        /// Walks every registered participant type in manager order and concatenates each handler's
        /// receivers read from the view. Complex handlers get the design context first, because
        /// they need it to resolve receivers.
        /// </summary>
        internal static IEnumerable<IMember> GetReceiverValue(IDynamicFormView view, FlowDesignContextData flowDesignContextData, ParticipantTypeManager typeManager)
        {
            var values = new List<IMember>();
            foreach (ParticipantTypeInfo participantTypeInfo in typeManager.GetTypeInfos())
            {
                IMemberHandler memberHandler = typeManager.GetHandler(participantTypeInfo.Id);
                if (memberHandler is IComplexMemberHandler complexHandler)
                {
                    complexHandler.FlowDesignContextData = flowDesignContextData;
                }

                values.AddRange(memberHandler.GetReceivers(view));
            }

            return values;
        }

        internal static void SetReceiverValue(IDynamicFormView view, IEnumerable<IMember> receivers, FlowDesignContextData flowDesignContextData, ParticipantTypeManager typeManager)
        {
            foreach (ParticipantTypeInfo participantTypeInfo in typeManager.GetTypeInfos())
            {
                IMemberHandler memberHandler = typeManager.GetHandler(participantTypeInfo.Id);
                // Members are matched to a handler by exact runtime type, so a subclass of
                // MemberType is not routed to it, and members whose type matches no handler are
                // dropped. Every handler is called, even when its array is empty.
                IMember[] values = receivers.Where(t => t.GetType() == memberHandler.MemberType).ToArray();
                if (memberHandler is IComplexMemberHandler complexHandler)
                {
                    complexHandler.FlowDesignContextData = flowDesignContextData;
                }
                memberHandler.SetReceivers(view, values);
            }

            // Tree captions are refreshed only after all handlers have written their rows, so the
            // counts reflect the new receivers.
            RefreshParticipantTree(view, typeManager);
        }

        /// <summary>
        /// Rewrites each type's tree node caption as "Name(count)", for example "Department(3)",
        /// where count is the handler's entity row count in this view.
        /// </summary>
        internal static void RefreshParticipantTree(IDynamicFormView view, ParticipantTypeManager typeManager, string treeKey = "FTreeParticipantType")
        {
            TreeView treeView = view.GetControl<TreeView>(treeKey);
            foreach (ParticipantTypeInfo participantTypeInfo in typeManager.GetTypeInfos())
            {
                IMemberHandler memberHandler = typeManager.GetHandler(participantTypeInfo.Id);
                int childCount = memberHandler.GetEntityRowCount(view);
                TreeNode treeNode = new TreeNode
                {
                    id = participantTypeInfo.TreeNodeKey,
                    text = string.Format("{0}({1})", participantTypeInfo.Name, childCount)
                };
                treeView.RefreshNode(participantTypeInfo.TreeNodeKey, treeNode);
            }
        }


        /// <summary>
        /// Variant for ParticipantDesignManager. A non-blank participantTypeId, compared
        /// case-insensitively, limits the refresh to that one type, and a blank id refreshes all of
        /// them. Counts come from the handler's batch-setting child page.
        /// </summary>
        internal static void RefreshParticipantTree(IDynamicFormView view, ParticipantDesignManager typeManager, string treeKey = "FTreeParticipantType", string participantTypeId = "")
        {
            TreeView treeView = view.GetControl<TreeView>(treeKey);
            foreach (ParticipantTypeInfo participantTypeInfo in typeManager.GetTypeInfos())
            {
                if (string.IsNullOrWhiteSpace(participantTypeId)
                    || StringUtils.EqualsIgnoreCase(participantTypeId, participantTypeInfo.Id))
                {
                    IMemberHandler memberHandler = typeManager.GetHandler(participantTypeInfo.Id);
                    IDynamicFormView pageView = null;
                    // With no BatchSettingPageId, pageView stays null and null is passed to
                    // GetEntityRowCount.
                    if (!string.IsNullOrWhiteSpace(memberHandler.BatchSettingPageId))
                    {
                        pageView = view.GetView(memberHandler.BatchSettingPageId);
                    }

                    int childCount = memberHandler.GetEntityRowCount(pageView);
                    TreeNode treeNode = new TreeNode
                    {
                        id = participantTypeInfo.TreeNodeKey,
                        text = string.Format("{0}({1})", participantTypeInfo.Name, childCount)
                    };
                    treeView.RefreshNode(participantTypeInfo.TreeNodeKey, treeNode);
                }
            }
        }

        /// <summary>
        /// Removes every row of the entry grid.
        /// </summary>
        internal static void DeleteEntryRows(IDynamicFormView view, string entryKey)
        {
            int count = view.Model.GetEntryRowCount(entryKey);
            // Rows are deleted from last to first so the remaining indexes stay valid; deleting
            // upward would shift rows down and skip every other one.
            for (int i = count - 1; i >= 0; i--)
            {
                view.Model.DeleteEntryRow(entryKey, i);
            }
        }

        /// <summary>
        /// Each element is expected to be an array with the key at index 1 and the name at index 2.
        /// The first case-insensitive key match wins, and name is null when nothing matches; no
        /// success flag is returned.
        /// </summary>
        internal static void TryFindVarNameByKey(JSONArray designContextData, string key, out string name)
        {
            foreach (JSONArray json in designContextData)
            {
                if (StringUtils.EqualsIgnoreCase(json[1].ToString(), key))
                {
                    name = json[2].ToString();
                    return;
                }
            }

            name = null;
        }

        public static IEnumerable<IMember> GetParticipantReceivers(ApprovalAction approvalAction)
        {
            // Reads the constant value of the action's Participants and materialises it so the
            // count can be tested.
            ActionParticipant[] actionParticipants = approvalAction.Participants.GetConstValue<IEnumerable<ActionParticipant>>().ToArray();
            // Receivers are returned only when exactly one participant is configured; zero or
            // several participants yield null, which callers must handle.
            if (actionParticipants.Length == 1)
            {
                return actionParticipants[0].Receivers;
            }
            return null;
        }

        /// <summary>
        /// Runs the variable, department and report-line checks in that order and stops at the
        /// first failure. The variable and report-line handlers receive the design context, while
        /// the department handler does not.
        /// </summary>
        internal static bool CheckParticipant(IDynamicFormView view, FlowDesignContextData flowDesignContextData)
        {
            // 检查变量
            if (!new VariableHandler { FlowDesignContextData = flowDesignContextData }.CheckParticipant(view))
            {
                return false;
            }

            // 检查部门
            DepartmentHandler departmentHandler = new DepartmentHandler();
            if (!departmentHandler.CheckParticipant(view))
            {
                return false;
            }

            // 检查汇报线
            if (!new ReportLineHandler { FlowDesignContextData = flowDesignContextData }.CheckParticipant(view))
            {
                return false;
            }

            return true;
        }

        // 根据审批代理，处理岗位数据获取历史岗位时使用
        public static List<KeyValuePair<int, string>> GetValidPosts(Context ctx, string assignId)
        {
            // 查询委托人
            long usedUserId = ConsignServiceHelper.GetConsignorByAssign(ctx, assignId, ctx.UserId);
            // A consignor id of 0 means no delegation applies to this assignment, so the current
            // user's own posts are used.
            if (usedUserId == 0)
                usedUserId = ctx.UserId;

            // 获取当前默认主岗
            var userPostList = WorkflowParticipantServiceHelper.GetUserPostList(ctx, usedUserId);

            // 当前条件默认主岗锁定
            // 岗位锁定
            var receiverIds = WorkflowParticipantServiceHelper.GetReceiverPostId(ctx, assignId, ctx.UserId);

            // When the assignment locks no receiver posts, every post of the user is valid.
            if (receiverIds.Length == 0)
            {
                return userPostList.ToList();
            }

            //大部分情况走，多选支持任一条件
            var users = receiverIds.Join(userPostList, r => r, u => u.Key, (r, u) => u).ToList();
            // The join keeps the user's posts whose id appears in receiverIds, in receiverIds
            // order; duplicates there repeat entries, which Distinct removes. Example: receiverIds
            // [5,7] and posts {(7,"A"),(9,"B")} give [(7,"A")]. With no overlap, the method falls
            // back to all of the user's posts.
            if (users.Count > 0)
            {
                return users.Distinct().ToList();
            }

            return userPostList.Distinct().ToList();
        }

        // 是否弹出岗位选择框
        public static bool IsShowApprovalPostSelect(Context ctx, string assignId)
        {
            // Pass-through to the workflow participant service, which decides whether the approver
            // must pick a post.
            return WorkflowParticipantServiceHelper.IsShowApprovalPostSelect(ctx, assignId);
        }

        // 根据审批代理，处理岗位数据获取历史岗位时使用
        public static List<KeyValuePair<int, string>> GetValidPostsByOrg(Context ctx, string assignId, long orgId)
        {
            // 查询委托人
            long usedUserId = ConsignServiceHelper.GetConsignorByAssign(ctx, assignId, ctx.UserId);
            // Same delegation fallback as GetValidPosts; only the post lookup is narrowed to
            // orgId, while the receiver posts are fetched without an organisation filter.
            if (usedUserId == 0)
                usedUserId = ctx.UserId;

            // 获取当前默认主岗
            var userPostList = WorkflowParticipantServiceHelper.GetUserPostListByOrg(ctx, usedUserId, orgId);

            // 当前条件默认主岗锁定
            // 岗位锁定
            var receiverIds = WorkflowParticipantServiceHelper.GetReceiverPostId(ctx, assignId, ctx.UserId);

            if (receiverIds.Length == 0)
            {
                return userPostList.ToList();
            }

            //大部分情况走，多选支持任一条件
            var users = userPostList.Join(receiverIds, u => u.Key, r => r, (u, r) => u).ToList();
            // Here the join is driven by userPostList, so the result follows the user's post order
            // rather than receiverIds order as in GetValidPosts.
            if (users.Count > 0)
            {
                return users.Distinct().ToList();
            }

            return userPostList.Distinct().ToList();
        }

        public static void ShowPostListForm(IDynamicFormView view, List<KeyValuePair<int, string>> posts, Action<FormResult> callBack)
        {
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "WF_D_PostList";
            // The posts travel as serialized text in the "PostList" custom parameter of the
            // WF_D_PostList form, and callBack receives that form's result when it closes.
            showParameter.CustomParams.Add("PostList", KDObjectConverter.SerializeObject(posts));
            view.ShowForm(showParameter, callBack);
        }

        public static string ShowParticipantWithSchemeForm(IDynamicFormView parentView, string containerPanel, string billFormId
            , List<ActionParticipant> participants, FlowDesignContextData flowDesignContext)
        {
            string panelKey = containerPanel;
            // An empty string tells the caller that the panel key is not in the layout and nothing
            // was shown; otherwise the returned GUID is the page id of the embedded form.
            if (parentView.LayoutInfo.GetAppearance(panelKey) == null)
            {
                return string.Empty;
            }

            // session 数据会导致传参很大，主要是排除受理人数据，
            parentView.Session["_WF_Participants"] = participants;
            // These key strings repeat the PlugInConst session names, so renaming one means
            // renaming both. They are written before ShowForm so they are in place when the child
            // form opens.
            parentView.Session["_WF_FlowDesignContextData"] = flowDesignContext;

            string pageId = Guid.NewGuid().ToString();
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = PlugInConst.ParticipantWithScheme_FormId;
            showParameter.PageId = pageId;
            showParameter.CustomParams.Add("FormID", billFormId);
            // InContainer together with TagetKey embeds the form inside the named panel instead of
            // opening a separate window.
            showParameter.OpenStyle.ShowType = ShowType.InContainer;
            showParameter.OpenStyle.TagetKey = panelKey;
            parentView.ShowForm(showParameter);
            return pageId;
        }

        /// <summary>
        /// Counterpart of ShowParticipantWithSchemeForm: it stores a bare member list under
        /// "_WF_Members" and opens the participant-only form in the same way.
        /// </summary>
        public static string ShowParticipantOnlyForm(IDynamicFormView parentView, string containerPanel, string billFormId
            , List<IMember> members, FlowDesignContextData flowDesignContext)
        {
            string panelKey = containerPanel;
            if (parentView.LayoutInfo.GetAppearance(panelKey) == null)
            {
                return string.Empty;
            }

            // session 数据会导致传参很大，主要是排除受理人数据，
            parentView.Session["_WF_Members"] = members;
            parentView.Session["_WF_FlowDesignContextData"] = flowDesignContext;

            string pageId = Guid.NewGuid().ToString();
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.FormId = PlugInConst.ParticipantOnly_FormId;
            showParameter.PageId = pageId;
            showParameter.CustomParams.Add("FormID", billFormId);
            showParameter.OpenStyle.ShowType = ShowType.InContainer;
            showParameter.OpenStyle.TagetKey = panelKey;
            parentView.ShowForm(showParameter);
            return pageId;
        }
    }

    /// <summary>
    /// Shared key names for session entries, custom parameters and form ids used by the participant
    /// forms.
    /// </summary>
    public class PlugInConst
    {
        #region sessionkey
        public const string Participants_SessionName = "_WF_Participants";
        public const string Members_SessionName = "_WF_Members";
        public const string FlowDesignContextData_SessionName = "_WF_FlowDesignContextData";
        #endregion

        #region customparameter
        public const string ParticipantTypeId_ParameterName = "ParticipantTypeId";

        public const string ParticipantWrapperClass_Key = "ParticipantWrapperClass";
        #endregion

        #region formid
        public const string ParticipantEdit_FormId = "WF_D_Participant";
        public const string ParticipantOnly_FormId = "WF_D_ParticipantOnly"; // WF_D_ParticipantOnly  只有处理人 用于会前
        public const string ParticipantWithScheme_FormId = "WF_D_ParticipantWithScheme"; // 带有方案的处理人 用于会中、会后
        #endregion
    }

    public static class WorkflowPermissionHelper
    {

        /// <summary>
        /// 针对菜单按钮的权限控制；采用批量功能权限校验；将不具备权限进行隐藏
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formId"></param>
        /// <param name="permissionId"></param>
        /// <param name="barItemKey"></param>
        public static void RightCheckForBarItem(IDynamicFormView view, string formId, string permissionId, string barItemKey)
        {
            var ctx = view.Context;
            PermissionAuthResult permResult;

            BusinessObject boj = new BusinessObject { Id = formId };
            // Checks the permission item against formId and sets the button's Enabled flag from
            // Passed, so a failed check greys the button out.
            permResult = PermissionServiceHelper.FuncPermissionAuth(ctx, boj, permissionId);

            // 根据针对权限的校验是否成功，设置按钮的可用性
            view.GetMainBarItem(barItemKey).Enabled = permResult.Passed;
        }


        public static bool CheckTheAddNewPermission(Context ctx, FormMetadata meta)
        {
            // Returns false when the form has no AddNew operation, and true when that operation
            // carries no permission item. Otherwise it runs a function-permission check. If that
            // check reports PermissionAuth, the result passes only when the current organisation
            // is among the granted OrgActions; if not, Passed is used.
            bool passed = false;
            var addNewOperation = meta.BusinessInfo.GetForm().GetOperation(FormOperationEnum.AddNew.ToString());
            if (addNewOperation == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(addNewOperation.PermissionItemId))
            {
                passed = true;
            }
            else
            {
                BusinessObject boj = new BusinessObject
                {
                    Id = meta.Id,
                    PermissionControl = meta.BusinessInfo.GetForm().SupportPermissionControl
                };
                PermissionAuthResult result = PermissionServiceHelper.FuncPermissionAuth(ctx, boj, addNewOperation.PermissionItemId);
                if (result.PermissionAuth)
                {
                    //当前组织可用
                    passed = result.OrgActions.Any(p => p.Id == ctx.CurrentOrganizationInfo.ID);
                }
                else
                {
                    passed = result.Passed;
                }
            }

            return passed;
        }

        public static bool CheckTheWorkflowPermission(Context ctx, string templateId)
        {
            // Delegates entirely to the workflow template service's user-permission validation for
            // the given template id.
            return WorkflowTemplateServiceHelper.ValidateUserPermission(ctx, templateId);
        }
    }
}
