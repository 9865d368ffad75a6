/*
 * Shows the pass-round record of an assignment as a grid of routes and messages. Initialize reads
 * the "assignid" and "messageid" parameters. On new data the pass-round is loaded, its routes are
 * grouped by parent route id, and they are linked into a tree of PassRoundTreeNode. The roots to
 * show are then chosen, and one row per message is written in depth-first order. With no message
 * id all top-level routes are shown; with one, only the route holding that message and the routes
 * below it. A row double-click or the view button opens that row's message in a read-only tab.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.Assignment
{
    /// <summary>
    /// 传阅记录
    /// </summary>
    [Description("传阅记录")]
    public class PassRoundRecordsEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Both ids stay empty when the parameter is absent; an empty _messageId means every
        /// top-level route is shown.
        /// </summary>
        private string _assignId = string.Empty;
        private string _messageId = string.Empty;
        /// <summary>
        /// Set in CopyDataToGrid and used by CopyRow to resolve both sender and receiver ids, so it
        /// must be assigned before any CopyRow call.
        /// </summary>
        private BaseDataField _senderFld;
        /// <summary>
        /// Zero-based indexes of rows that hold sender messages, collected by CopyRow and read by
        /// ExpandedRow.
        /// </summary>
        private List<int> _parentRows = new List<int>();

        public override void OnInitialize(InitializeEventArgs e)
        {
            object assignid = e.Paramter.GetCustomParameter("assignid");
            if (assignid != null)
            {
                this._assignId = Convert.ToString(assignid);
            }
            object messageid = e.Paramter.GetCustomParameter("messageid");
            if (messageid != null)
            {
                this._messageId = Convert.ToString(messageid);
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            this.InitMessageGrid();
        }
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            string messageId = string.Empty;
            // Takes the message id from the clicked row; ShowMessageForm ignores a blank id.
            messageId = Convert.ToString(this.Model.GetValue("FMessageId", e.Row));
            this.ShowMessageForm(messageId);
        }
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbView"))
            {
                string messageId = string.Empty;
                // Uses the current row of FEntity, and a blank id makes the button do nothing.
                messageId = Convert.ToString(this.Model.GetValue("FMessageId", this.Model.GetEntryCurrentRowIndex("FEntity")));
                if (string.IsNullOrWhiteSpace(messageId))
                {
                    return;
                }
                this.ShowMessageForm(messageId);
            }
        }
        private void InitMessageGrid()
        {
            PassRoundServiceArgs args = new PassRoundServiceArgs();
            args.AssignId = this._assignId;
            args.SrcMessageId = this._messageId;

            // A null result returns early and leaves the grid empty.
            PassRound passRound = PassRoundServiceHelper.LoadPassRound(this.Context, args);
            if (passRound == null)
            {
                return;
            }

            Dictionary<string, List<PassRoundRoute>> dctRoutes = new Dictionary<string, List<PassRoundRoute>>();
            List<PassRoundRoute> firstRoutes = new List<PassRoundRoute>();
            Dictionary<string, string> dctMessageMap = new Dictionary<string, string>();
            // Example: route A with no SrcRouteId and routes B and C with SrcRouteId A give
            // firstRoutes [A] and dctRoutes {A: [B, C]}.
            this.GroupRoutes(passRound, ref firstRoutes, ref dctRoutes, ref dctMessageMap);

            List<PassRoundTreeNode> firstNodes = new List<PassRoundTreeNode>();
            Dictionary<string, PassRoundTreeNode> dctAllNodes = new Dictionary<string, PassRoundTreeNode>();
            // Turns the grouping into linked nodes; dctAllNodes ends up indexing every node by
            // route id for FindShowNodes.
            this.BuildTree(firstRoutes, dctRoutes, ref firstNodes, ref dctAllNodes);

            List<PassRoundTreeNode> showNodes = this.FindShowNodes(dctMessageMap, firstNodes, dctAllNodes);

            this.CopyDataToGrid(showNodes);
        }

        private void ShowMessageForm(string messageId)
        {
            if (!string.IsNullOrWhiteSpace(messageId))
            {
                // Checks that the message still exists before opening it, and shows a warning
                // instead if it has been deleted.
                DynamicObject dynamicObject = BusinessDataServiceHelper.LoadSingle(this.Context, messageId, Message.MessageDynamicObjectType);
                if (dynamicObject == null)
                {
                    var warnningMsg = ResManager.LoadKDString("消息详情已经被删除，无法查看！", "002406030026755", SubSystemType.WF, new object[0]);
                    View.ShowMessage(warnningMsg);
                    return;
                }
                BillShowParameter showParameter = new BillShowParameter();
                showParameter.FormId = WFBillConst.PassRoundMsg;
                showParameter.CustomParams.Add("msgtype", "1");
                showParameter.CustomParams.Add("updatestatus", "false");
                // A fresh GUID gives each opened message its own page id.
                showParameter.PageId = Guid.NewGuid().ToString();
                showParameter.PKey = messageId;
                showParameter.Status = OperationStatus.VIEW;
                showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
                this.View.ShowForm(showParameter);
            }
        }
        private void GroupRoutes(PassRound passRound, ref List<PassRoundRoute> firstRoutes, ref Dictionary<string, List<PassRoundRoute>> dctRoutes, ref Dictionary<string, string> dctMessageMap)
        {
            foreach (DynamicObject obj in passRound.Routes)
            {
                PassRoundRoute route = (PassRoundRoute)obj;
                string srcRouteId = route.SrcRouteId;
                // A route with a blank SrcRouteId has no parent and becomes a root.
                if (string.IsNullOrWhiteSpace(srcRouteId))
                {
                    firstRoutes.Add(route);
                }
                else
                {
                    List<PassRoundRoute> lstRoutes = null;
                    if (!dctRoutes.TryGetValue(srcRouteId, out lstRoutes))
                    {
                        lstRoutes = new List<PassRoundRoute>();
                        dctRoutes.Add(srcRouteId, lstRoutes);
                    }
                    lstRoutes.Add(route);
                }
                // The message-to-route map is built only when a message id was given, since
                // FindShowNodes uses it only then.
                if (!string.IsNullOrWhiteSpace(this._messageId))
                {
                    string routeId = route.Id;
                    foreach (DynamicObject messageObject in route.Messages)
                    {
                        PassRoundMessage message = (PassRoundMessage)messageObject;
                        string messageId = message.MessageId;
                        // The indexer overwrites, so a message id found in several routes maps to
                        // the last route seen.
                        dctMessageMap[messageId] = routeId;
                    }
                }
            }
        }

        private void BuildTree(List<PassRoundRoute> firstRoutes, Dictionary<string, List<PassRoundRoute>> dctRoutes, ref List<PassRoundTreeNode> firstNodes, ref Dictionary<string, PassRoundTreeNode> dctAllNodes)
        {
            foreach (var route in firstRoutes)
            {
                PassRoundTreeNode node = new PassRoundTreeNode();
                node.RouteId = route.Id;
                node.Route = route;
                firstNodes.Add(node);
                // A duplicate root route id replaces the earlier entry in dctAllNodes.
                dctAllNodes[node.RouteId] = node;

                this.FindChildren(node, dctRoutes, dctAllNodes, 0);
            }
        }
        private List<PassRoundTreeNode> FindShowNodes(Dictionary<string, string> dctMessageMap, List<PassRoundTreeNode> firstNodes, Dictionary<string, PassRoundTreeNode> dctAllNodes)
        {
            List<PassRoundTreeNode> showNodes = new List<PassRoundTreeNode>();
            // Without a message id, every root is shown and its subtree follows through CopyRow.
            if (string.IsNullOrWhiteSpace(this._messageId))
            {
                return firstNodes;
            }

            string routeId = string.Empty;
            // If no route contains the message, an empty list is returned and the grid stays
            // empty.
            if (!dctMessageMap.TryGetValue(this._messageId, out routeId))
            {
                return showNodes;
            }
            PassRoundTreeNode node = null;
            if (!dctAllNodes.TryGetValue(routeId, out node))
            {
                return showNodes;
            }
            // Only the route holding the message is a root here; CopyRow still writes all of its
            // descendants beneath it.
            showNodes.Add(node);

            return showNodes;
        }
        private void FindChildren(PassRoundTreeNode parent, Dictionary<string, List<PassRoundRoute>> dctRoutes, Dictionary<string, PassRoundTreeNode> dctAllNodes, int depth)
        {
            string parentRouteId = parent.RouteId;
            // A node with a blank route id cannot have children, because dctRoutes keys are never
            // blank.
            if (string.IsNullOrWhiteSpace(parentRouteId))
            {
                return;
            }

            List<PassRoundRoute> lstRoutes = null;
            if (dctRoutes.TryGetValue(parentRouteId, out lstRoutes))
            {
                foreach (var childRoute in lstRoutes)
                {
                    PassRoundTreeNode node = new PassRoundTreeNode();
                    node.RouteId = childRoute.Id;
                    node.Route = childRoute;
                    node.Parent = parent;
                    // Dictionary.Add throws if two child routes of the same parent share a route
                    // id.
                    parent.Children.Add(node.RouteId, node);
                    dctAllNodes[node.RouteId] = node;
                    // The depth is captured before RecursionLimitUtils.Run takes depth by ref, so
                    // each child recurses one level below the depth its parent was called with.
                    var currDepth = depth;

                    // Each child's subtree is built through RecursionLimitUtils.Run with a limit
                    // of 1000.
                    RecursionLimitUtils.Run(ref depth, 1000, () =>
                    {
                        this.FindChildren(node, dctRoutes, dctAllNodes, currDepth + 1);
                    });
                }
            }
        }

        private void CopyDataToGrid(List<PassRoundTreeNode> showNodes)
        {
            // The sender field is looked up once here, before any CopyRow call uses it.
            Entity entity = this.View.BillBusinessInfo.GetEntity("FEntity");
            this._senderFld = this.View.BillBusinessInfo.GetField("FSenderId") as BaseDataField;
            DynamicObjectCollection rows = this.Model.GetEntityDataObject(entity);
            // seq is passed by ref through every CopyRow call, so numbering runs on across all
            // roots and subtrees, starting at 1.
            int seq = 1;
            foreach (var node in showNodes)
            {
                // Each shown root starts at depth 0.
                int depth = 0;
                this.CopyRow(entity, rows, node, ref seq, ref depth);
            }
        }
        private void CopyRow(Entity entity, DynamicObjectCollection rows, PassRoundTreeNode node, ref int seq, ref int depth)
        {
            //1000层限制，防止超长流程出现栈溢出
            var maxDepth = 1000;
            // The check compares the value before the increment, so calls entering with depth 0
            // through 1000 proceed and one entering with 1001 throws.
            if (depth++ > maxDepth)
            {
                throw new KDException("BOS", string.Format(ResManager.LoadKDString("操作执行失败，当前操作中的递归调用方法{0}已超过{1}层限制，参数: {2}。", "00215190000007135", SubSystemType.WF), "CopyRow", maxDepth, ""));
            }

            PassRoundRoute route = node.Route;
            //自身的RouteId
            string routeId = node.RouteId;
            string srcRouteId = route.SrcRouteId;
            //发送者
            long senderId = route.SenderId;
            //接收者
            long receiverId = route.ReceiverId;

            DynamicObject senderObj = null;
            DynamicObject receiverObj = null;
            // Sender and receiver ids are both resolved through the sender field's referenced
            // type; a missing entry leaves the object null while the raw id is still written.
            DynamicObject[] dycObj = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { senderId }, this._senderFld.RefFormDynamicObjectType);
            if (dycObj != null && dycObj.Length > 0)
            {
                senderObj = dycObj[0];
            }
            dycObj = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { receiverId }, this._senderFld.RefFormDynamicObjectType);
            if (dycObj != null && dycObj.Length > 0)
            {
                receiverObj = dycObj[0];
            }

            List<PassRoundMessage> senderMsgs = new List<PassRoundMessage>();
            List<PassRoundMessage> receiverMsgs = new List<PassRoundMessage>();
            List<PassRoundMessage> allMsgs = new List<PassRoundMessage>();
            // A MsgType of "0" marks a sender message, and any other value is treated as a reply.
            foreach (DynamicObject obj in route.Messages)
            {
                PassRoundMessage message = (PassRoundMessage)obj;
                string msgType = message.MsgType;
                if (msgType == Convert.ToString(0))
                {
                    senderMsgs.Add(message);
                }
                else
                {
                    receiverMsgs.Add(message);
                }
            }
            // All sender messages come before all replies, so within a route the replies are
            // written after the messages they answer.
            allMsgs.AddRange(senderMsgs);
            allMsgs.AddRange(receiverMsgs);


            foreach (var message in allMsgs)
            {
                DynamicObject row = new DynamicObject(entity.DynamicObjectType);
                row["Seq"] = seq;
                row["FRowType"] = 1;
                string msgType = message.MsgType;

                if (msgType == Convert.ToString(0))
                {
                    row["FRouteId"] = routeId;
                    row["FSrcRouteId"] = srcRouteId;
                    row["FSenderId_Id"] = senderId;
                    row["FSenderId"] = senderObj;
                    row["FReceiverId_Id"] = receiverId;
                    row["FReceiverId"] = receiverObj;


                    // seq is 1-based while the grid index is 0-based; a sender message written
                    // with seq 3 records row index 2.
                    this._parentRows.Add(seq - 1);
                }
                else
                {
                    // A reply row uses its own message id as the route id and points FSrcRouteId
                    // at the route, with sender and receiver swapped so the replier appears as the
                    // sender.
                    row["FRouteId"] = message.Id;
                    row["FSrcRouteId"] = routeId;
                    row["FSenderId_Id"] = receiverId;
                    row["FSenderId"] = receiverObj;
                    row["FReceiverId_Id"] = senderId;
                    row["FReceiverId"] = senderObj;
                }
                row["FMsgType"] = message.MsgType;
                row["FTitle"] = message.Title;
                string strContent = message.Content == null ? string.Empty : message.Content;
                // A null Content becomes empty, and CR and LF are replaced by spaces so the text
                // stays on one line.
                row["FContent"] = strContent.Replace("\r", " ").Replace("\n", " ");
                row["FCreateTime"] = message.CreateTime;
                row["FMessageId"] = message.MessageId;

                rows.Add(row);

                seq++;
            }

            // Children are written after the node's own messages, giving depth-first pre-order
            // rows.
            foreach (var kvp in node.Children)
            {
                PassRoundTreeNode child = kvp.Value;
                // Each child gets its own copy of the already incremented depth, so siblings start
                // at the same level; a root at depth 0 passes 1 to each child.
                var currDepth = depth;
                this.CopyRow(entity, rows, child, ref seq, ref currDepth);
            }
        }
        private void ExpandedRow()
        {
            TreeEntryGrid entryGrid = this.View.GetControl<TreeEntryGrid>("FEntity");
            foreach (int row in this._parentRows)
            {
                entryGrid.ExpandedRow(row);
            }
        }
    }

    /// <summary>
    /// Tree node for one route. Children are keyed by route id and created in the constructor, so
    /// the collection is never null.
    /// </summary>
    class PassRoundTreeNode
    {
        public string RouteId { get; set; }
        public PassRoundRoute Route { get; set; }
        public PassRoundTreeNode Parent { get; set; }
        public Dictionary<string, PassRoundTreeNode> Children { get; set; }

        public PassRoundTreeNode()
        {
            this.Children = new Dictionary<string, PassRoundTreeNode>();
        }
    }
}
