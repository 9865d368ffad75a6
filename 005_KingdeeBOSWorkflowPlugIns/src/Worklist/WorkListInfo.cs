/*
 * Holds work list entries (id, display name, group id and home-page visibility) and uses them to
 * build and refresh the left-hand tree of a dynamic form. The two GetTreeNodesByGroupId methods
 * turn the entries of one group into tree nodes, optionally keeping only home-page entries. The
 * RefreshLeftTree methods find the tree control by id and write a count into node texts, using
 * each entry's Name as a format template with a {0} slot, then call UpdateView on that control.
 * RefreshLeftTree refreshes every node from one CenterInfo, while each numbered variant queries
 * CenterServiceHelper for a single node. When grouping by bill type, nodes 11 and 12 take
 * localized resource templates instead, and RefreshUncompletedTreeNodes and
 * RefreshCompletedTreeNodes replace their children with one node per form and rewrite the parent
 * totals, without calling UpdateView themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Utils;

namespace Kingdee.BOS.Workflow.PlugIns.Worklist
{
    /// <summary>
    /// 工作列表信息
    /// </summary>
    internal class WorkListInfo
    {
        /// <summary>
        /// 工作列表信息构造函数
        /// </summary>
        /// <param name="id">工作列表Id</param>
        /// <param name="name">工作列表名称</param>
        /// <param name="groupId">工作列表所属分组Id</param>
        /// <param name="indexVisible">工作列表在首页是否显示 默认参数：false 不显示</param>
        internal WorkListInfo(int id, string name, int groupId, bool indexVisible = false)
        {
            // IndexVisible defaults to false, so an entry built without the last argument is
            // dropped whenever a caller filters for the home page with isIndex true.
            this.Id = id;
            // Name is also used as a string.Format template: the refresh methods insert a count at
            // {0}, and GetTreeNodesByGroupIdEx inserts "*" there.
            this.Name = name;
            this.GroupId = groupId;
            this.IndexVisible = indexVisible;
        }

        /// <summary>
        /// 获取或设置id
        /// </summary>
        internal int Id { get; private set; }

        /// <summary>
        /// 获取或设置display Name
        /// </summary>
        internal string Name { get; private set; }

        /// <summary>
        /// 获取或设置 当前Id所属分组
        /// </summary>
        internal int GroupId { get; private set; }

        /// <summary>
        /// 是否首页
        /// </summary>
        internal bool IndexVisible { get; private set; }

        /// <summary>
        /// 获取弹窗信息
        /// </summary>
        /// <returns>DynamicFormShowParameter</returns>
        internal DynamicFormShowParameter GetShowParameter()
        {
            return null;
        }

        /// <summary>
        /// 去指定工作列表分组
        /// </summary>
        /// <param name="groupId">分组Id</param>
        /// <param name="isIndex">是否待办首页</param>
        /// <param name="dctWorkListInfos">分组字典</param>
        /// <returns>专项流程FTreeView型节点</returns>
        internal static List<TreeNode> GetTreeNodesByGroupIdEx(int groupId,
                                                                      bool isIndex,
                                                                      Dictionary<int,
                                                                      IGrouping<int, WorkListInfo>> dctWorkListInfos)
        {
            // A new list is returned on each call, and its order follows the order of the entries
            // inside the grouping.
            var result = new List<TreeNode>();
            List<WorkListInfo> workListInfos;

            // TryGetValue leaves data null when the group id is absent from the dictionary, and
            // an empty node list is then returned.
            dctWorkListInfos.TryGetValue(groupId, out IGrouping<int, WorkListInfo> data);
            if (data == null)
            {
                return result;
            }


            // With isIndex true, only entries whose IndexVisible is set are kept; otherwise every
            // entry of the group becomes a node.
            if (isIndex)
            {
                workListInfos = data.Where(t => t.IndexVisible).ToList();
            }
            else
            {
                workListInfos = data.ToList();
            }

            foreach (var t in workListInfos)
            {
                // The node id is the numeric Id as text, and the text is Name formatted with "*"
                // as argument 0. A name such as "Pending({0})" shows as "Pending(*)", a name
                // without {0} stays unchanged, and a name with an unmatched brace makes
                // string.Format throw FormatException.
                TreeNode treeNode = new TreeNode()
                {
                    id = t.Id.ToString(),
                    text = string.Format(t.Name,
                        "*")
                };

                result.Add(treeNode);
            }

            return result;
        }

        /// <summary>
        /// 去指定工作列表分组
        /// </summary>
        /// <param name="groupId">分组Id</param>
        /// <param name="isIndex">是否待办首页</param>
        /// <param name="isGroupByBillType">获取TreeNode需要传入isGroupByBillType</param>
        /// <returns>专项流程FTreeView型节点</returns>
        internal static List<TreeNode> GetTreeNodesByGroupId(int groupId,
                                                             bool isIndex,
                                                             bool isGroupByBillType)
        {
            // Unlike GetTreeNodesByGroupIdEx, the entries come from WorkListFactory for the given
            // grouping mode and are filtered by GroupId here, so an unknown group yields an empty
            // list.
            var workListInfos = WorkListFactory.GetWorkListInfos(isGroupByBillType);
            var result = new List<TreeNode>();
            List<WorkListInfo> data;
            if (isIndex)
            {
                data = workListInfos.Where(t => t.GroupId == groupId && t.IndexVisible).ToList();
            }
            else
            {
                data = workListInfos.Where(t => t.GroupId == groupId).ToList();
            }

            foreach (var t in data)
            {
                // The text is Name unchanged: unlike the Ex variant, no argument is substituted
                // into it.
                TreeNode treeNode = new TreeNode()
                {
                    id = t.Id.ToString(),
                    text = t.Name
                };

                result.Add(treeNode);
            }

            return result;
        }

        /// <summary>
        /// 刷新列表中的数量
        /// </summary>
        /// <param name="view">当前视图</param>
        /// <param name="centerInfo">数量数据</param>
        /// <param name="isGroupByBillType">需要传入isGroupByBillType</param>
        internal static void RefreshLeftTree(IDynamicFormView view, CenterInfo centerInfo, bool isGroupByBillType)
        {
            // This overload targets the control id "FTreeView", which is the same id the per-form
            // child refresh methods always use.
            RefreshLeftTree(view, centerInfo, "FTreeView", isGroupByBillType);
        }

        /// <summary>
        /// 刷新列表中的数量
        /// </summary>
        /// <param name="view">当前视图</param>
        /// <param name="centerInfo">数量数据</param>
        /// <param name="updateLeftTreeId">左菜单id</param>
        /// <param name="isGroupByBillType">需要传入isGroupByBillType</param>
        internal static void RefreshLeftTree(IDynamicFormView view, CenterInfo centerInfo, string updateLeftTreeId, bool isGroupByBillType)
        {
            // If the form layout has no control with this id, the method returns without reading
            // any counts, touching any node or calling UpdateView.
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            #region 获取数量
            // This list is loaded once and shared by every GetInfoName lookup below. For the flag
            // in use it must contain ids 13, 14, 15, 61, 62, 23, 24, 27, 127, 22 and 35, and also
            // 11 and 12 when not grouping by bill type; otherwise First throws.
            var workListInfos = WorkListFactory.GetWorkListInfos(isGroupByBillType);

            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//FTreeView 
            // In grouping mode, nodes 11 and 12 take fixed localized templates from ResManager
            // instead of entry names. The uncompleted count goes through
            // CommonHelper.GetRowCountString, while the completed count is formatted as a plain
            // number.
            if (isGroupByBillType)
            {
                ftree.InvokeControlMethod("SetNodeText", new object[]
                        {
                        "11",
                        string.Format(
                            ResManager.LoadKDString(
                            "待处理任务({0})", "002406030003025", SubSystemType.WF),
                            CommonHelper.GetRowCountString(centerInfo.UnCompletedAssignCount))
                        });

                ftree.InvokeControlMethod("SetNodeText", new object[]
                {
                    "12",
                    string.Format(
                        ResManager.LoadKDString(
                        "已处理任务({0})", "002406030003028", SubSystemType.WF), centerInfo.CompletedAssignCount)
                });
            }
            else
            {
                // Without grouping, the same two nodes use entries 11 and 12 as templates, and
                // again only the uncompleted count passes through GetRowCountString.
                ftree.InvokeControlMethod("SetNodeText", new object[]
                {
                    "11",
                    string.Format(GetInfoName(workListInfos, 11), CommonHelper.GetRowCountString(centerInfo.UnCompletedAssignCount))
                });

                ftree.InvokeControlMethod("SetNodeText", new object[]
                {
                    "12",
                    string.Format(GetInfoName(workListInfos, 12), centerInfo.CompletedAssignCount)
                });
            }

            // Each remaining node id is paired with one CenterInfo count and is written the same
            // way in both modes. The node id string and the id given to GetInfoName must stay
            // equal; for example, node "127" is labelled from entry 127 with WFSendMessageCount.
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "13",
                string.Format(GetInfoName(workListInfos, 13), centerInfo.ForwardCount)
            });

            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "14",
                string.Format(GetInfoName(workListInfos, 14), centerInfo.AddsignCount)
            });

            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "15",
                string.Format(GetInfoName(workListInfos, 15), centerInfo.ConsignCount)
            });

            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "61",
                string.Format(GetInfoName(workListInfos, 61), centerInfo.WarnMergeMessageCount)
            });

            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "62",
                string.Format(GetInfoName(workListInfos, 62), centerInfo.ScheduleMsgCount)
            });

            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "23",
                string.Format(GetInfoName(workListInfos, 23), centerInfo.CommonMessageCount)
            });

            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "24",
                string.Format(GetInfoName(workListInfos, 24), centerInfo.WFMessageCount)
            });

            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "27",
                string.Format(GetInfoName(workListInfos, 27), centerInfo.CommonSendMessageCount)
            });

            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "127",
                string.Format(GetInfoName(workListInfos, 127), centerInfo.WFSendMessageCount)
            });

            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "22",
                string.Format(GetInfoName(workListInfos, 22), centerInfo.DelMessageCount)
            });

            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "35",
                string.Format(GetInfoName(workListInfos, 35), centerInfo.ProcInstRunningCount)
            });

            // These calls run after the texts of nodes 11 and 12 were set above, and they write
            // those texts again from the sum of the per-form counts. The last write wins, so in
            // grouping mode the parent totals shown are those sums. Both calls always work on
            // "FTreeView", whatever updateLeftTreeId is.
            if (isGroupByBillType)
            {
                RefreshUncompletedTreeNodes(view, centerInfo.UnCompletedAssignCountInfos, "11");
                RefreshCompletedTreeNodes(view, centerInfo.CompletedAssignCountInfos, "12");
            }
            #endregion

            // UpdateView is called once after all node changes, including those made by the child
            // refresh methods, because those methods do not call UpdateView themselves.
            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上待处理任务的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree11(Context context, IDynamicFormView view, string updateLeftTreeId, bool isGroupByBillType)
        {
            // This is the same guard as in RefreshLeftTree: a missing control id means no service
            // is queried and nothing is updated.
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            var workListInfos = WorkListFactory.GetWorkListInfos(isGroupByBillType);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"

            if (isGroupByBillType)
            {
                // These are per-form counts for the current user. Their sum labels node 11 here,
                // and RefreshUncompletedTreeNodes below writes the same sum again after replacing
                // the children; an empty result gives a total of 0.
                var unCompletedAssignCountInfos = CenterServiceHelper.GetUnCompletedAssignCountInfos(context, context.UserId);
                int sum = unCompletedAssignCountInfos.Any()
                    ? unCompletedAssignCountInfos.Sum(r => r.Count)
                    : 0;

                ftree.InvokeControlMethod("SetNodeText", new object[]
                {
                    "11",
                    string.Format(
                        ResManager.LoadKDString(
                        "待处理任务({0})", "002406030003025", SubSystemType.WF),
                        CommonHelper.GetRowCountString(sum))
                });

                RefreshUncompletedTreeNodes(view, unCompletedAssignCountInfos, "11");
            }
            else
            {
                // Without grouping, a single total from the service is shown, formatted through
                // the name of entry 11, which must exist in the ungrouped list.
                int data = CenterServiceHelper.GetUnCompletedAssignCount(context);

                ftree.InvokeControlMethod("SetNodeText", new object[]
                {
                    "11",
                    string.Format(GetInfoName(workListInfos, 11), CommonHelper.GetRowCountString(data))
                });
            }

            // UpdateView is required here because neither the SetNodeText call nor
            // RefreshUncompletedTreeNodes calls it.
            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上已办任务的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree12(Context context, IDynamicFormView view, string updateLeftTreeId, bool isGroupByBillType)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            var workListInfos = WorkListFactory.GetWorkListInfos(isGroupByBillType);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView" 

            if (isGroupByBillType)
            {
                // These are per-form completed counts for the current user. The total is their
                // plain sum (0 when empty) and is not passed through GetRowCountString, matching
                // how RefreshCompletedTreeNodes formats it.
                var completedAssignCountInfos = CenterServiceHelper.GetCompletedAssignCountInfos(context, context.UserId);
                ftree.InvokeControlMethod("SetNodeText", new object[]
                {
                "12",
                string.Format(
                    ResManager.LoadKDString(
                    "已处理任务({0})", "002406030003028", SubSystemType.WF),
                    completedAssignCountInfos.Any() == true ? completedAssignCountInfos.Sum(r => r.Count): 0)
                });

                RefreshCompletedTreeNodes(view, completedAssignCountInfos, "12");
            }
            else
            {
                // Ungrouped mode queries one completed total and formats it with the name of entry
                // 12.
                ftree.InvokeControlMethod("SetNodeText", new object[]
                {
                    "12",
                    string.Format(GetInfoName(workListInfos, 12), CenterServiceHelper.GetCompletedAssignCount(context))
                });
            }

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上转发任务的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree13(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            // The methods for nodes 13 through 35 each refresh one node and always read names from
            // the ungrouped list (false), so their templates do not depend on the caller's
            // grouping mode. The node id must match the entry id passed to GetInfoName.
            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "13",
                string.Format(GetInfoName(workListInfos, 13), CenterServiceHelper.GetMyForwardCount(context, context.UserId))
            });

            // Each single-node method calls UpdateView on the control it edited, so it can be used
            // on its own to refresh one count.
            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上加签任务的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree14(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            // The add-sign count is queried for context.UserId only after the guard, so the
            // service is not called when the control is absent.
            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "14",
                string.Format(GetInfoName(workListInfos, 14), CenterServiceHelper.GetMyAddsignCount(context, context.UserId))
            });

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上转办任务的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree15(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            // The consign count is read for context.UserId and labelled from entry 15; every other
            // node keeps its current text.
            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "15",
                string.Format(GetInfoName(workListInfos, 15), CenterServiceHelper.GetMyConsignCount(context, context.UserId))
            });

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上提前预警的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree61(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            // GetWarnMergeMessage takes only the context, with no explicit user id, unlike the
            // forward, add-sign and consign counts.
            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "61",
                string.Format(GetInfoName(workListInfos, 61), CenterServiceHelper.GetWarnMergeMessage(context))
            });

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上日程提醒的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree62(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "62",
                string.Format(GetInfoName(workListInfos, 62), CenterServiceHelper.GetSchduleMsgCount(context))
            });

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上通用通知的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree23(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            // Node 23 is labelled from entry 23 and shows the count returned by
            // GetCommonMessageCount, which also takes only the context.
            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "23",
                string.Format(GetInfoName(workListInfos, 23), CenterServiceHelper.GetCommonMessageCount(context))
            });

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上流程通知的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree24(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "24",
                string.Format(GetInfoName(workListInfos, 24), CenterServiceHelper.GetWFMessageCount(context))
            });

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上推送的通用消息的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree27(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "27",
                string.Format(GetInfoName(workListInfos, 27), CenterServiceHelper.GetCommonSendMessageCount(context))
            });

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上推送的流程消息的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree127(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            // The id "127" appears both as the node id and as the entry id; changing one without
            // the other breaks the lookup or labels the wrong node.
            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "127",
                string.Format(GetInfoName(workListInfos, 127), CenterServiceHelper.GetWFSendMessageCount(context))
            });

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上流程废弃的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree22(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "22",
                string.Format(GetInfoName(workListInfos, 22), CenterServiceHelper.GetDelMessageCount(context))
            });

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// 刷新FTreeView上正在发起的数量
        /// </summary>
        /// <param name="context"></param>
        /// <param name="view"></param>
        internal static void RefreshLeftTree35(Context context, IDynamicFormView view, string updateLeftTreeId)
        {
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            var workListInfos = WorkListFactory.GetWorkListInfos(false);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);//"FTreeView"
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                "35",
                string.Format(GetInfoName(workListInfos, 35), CenterServiceHelper.GetProcInstRunningCount(context))
            });

            view.UpdateView(updateLeftTreeId);
        }

        /// <summary>
        /// Returns the Name of the first entry with the given id. If no entry matches,
        /// Enumerable.First throws InvalidOperationException, so every refresh above depends on the
        /// id being present in the list it passes.
        /// </summary>
        private static string GetInfoName(List<WorkListInfo> listInfos,int id)
        {
            return listInfos.First(t => t.Id == id).Name;
        }

        /// <summary>
        /// 待处理--区分业务表单
        /// </summary>
        /// <param name="view"></param>
        /// <param name="items">待处理ById,node,number</param>
        /// <param name="parentNodeId">加载数量到指定节点id</param>
        internal static void RefreshUncompletedTreeNodes(IDynamicFormView view,
            List<AssignCountInfo> items, string parentNodeId)
        {
            // The control id is fixed here rather than taken from the caller. The per-form nodes
            // are refreshed only when the layout has "FTreeView"; otherwise the method returns and
            // changes nothing.
            string updateLeftTreeId = "FTreeView";
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            WorkListFactory.GetWorkListInfos(true);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);

            // One child is built per AssignCountInfo, in the order of items. The id is a fixed
            // prefix plus FormId, Name holds FormId, and the text is FormName followed by the
            // count in parentheses. Because FormName is concatenated into the format string, a
            // brace in a form name is read as format syntax.
            List<TreeNode> nodes = items.Select(r => new TreeNode
            {
                id = "WFUncompletedTreeNode_" + r.FormId,
                text = string.Format(r.FormName + "({0})",
                        CommonHelper.GetRowCountString(r.Count)),
                Name = r.FormId,
            }).ToList();

            // The current node id comes from the view session key "_curNodeId" when that key
            // exists and is non-null, and otherwise stays an empty string; it is passed to
            // ReplaceNodes together with the new children.
            string curNodeId = string.Empty;
            if (view.Session.ContainsKey("_curNodeId") &&
                view.Session["_curNodeId"] != null)
            {
                curNodeId = view.Session["_curNodeId"].ToString();
            }

            // The children of parentNodeId are replaced with the newly built nodes; an empty items
            // list gives an empty child list.
            ftree.ReplaceNodes(parentNodeId, nodes, curNodeId, false);

            // The parent total is the sum of the per-form counts, and 0 when items is empty; for
            // example, counts 2 and 5 give 7, which is then passed through GetRowCountString.
            int data = items.Any() == true
                    ? items.Sum(r => r.Count) : 0;
            // The text is written to node "11" regardless of which parentNodeId was passed.
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                    "11",
                    string.Format(
                        ResManager.LoadKDString(
                        "待处理任务({0})", "002406030003025", SubSystemType.WF),
                        CommonHelper.GetRowCountString(data))
            });
        }

        /// <summary>
        /// 已处理--区分业务表单
        /// </summary>
        internal static void RefreshCompletedTreeNodes(IDynamicFormView view,
            List<AssignCountInfo> items, string parentNodeId)
        {
            // This is the same fixed "FTreeView" guard as in RefreshUncompletedTreeNodes.
            string updateLeftTreeId = "FTreeView";
            if (!view.LayoutInfo.ContainsKey(updateLeftTreeId))
            {
                return;
            }

            WorkListFactory.GetWorkListInfos(true);
            TreeView ftree = view.GetControl<TreeView>(updateLeftTreeId);

            // The nodes are built the same way as in the uncompleted variant but with a different
            // id prefix, so completed and uncompleted children never share node ids; the count is
            // formatted as a plain number.
            List<TreeNode> nodes = items.Select(r => new TreeNode
            {
                id = "WFCompletedTreeNode_" + r.FormId,
                text = string.Format(r.FormName + "({0})",
                        r.Count),
                Name = r.FormId,
            }).ToList();

            string curNodeId = string.Empty;
            if (view.Session.ContainsKey("_curNodeId") &&
                view.Session["_curNodeId"] != null)
            {
                curNodeId = view.Session["_curNodeId"].ToString();
            }

            ftree.ReplaceNodes(parentNodeId, nodes, curNodeId, false);

            // Node "12" is written regardless of parentNodeId, using the plain sum of the counts
            // (0 when items is empty).
            ftree.InvokeControlMethod("SetNodeText", new object[]
            {
                    "12",
                    string.Format(
                        ResManager.LoadKDString(
                        "已处理任务({0})", "002406030003028", SubSystemType.WF),
                        items.Any() == true ? items.Sum(r => r.Count) : 0)
            });
        }
    }
}
