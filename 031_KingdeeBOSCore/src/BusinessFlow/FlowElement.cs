/*
 * Models a business flow chart as a list of nodes and a list of lines that link nodes by integer
 * id, and answers graph queries over the two lists. Each navigation method turns a line's source
 * or target id back into a node through TryGetNode(int, ...), so a line whose end id matches no
 * node is skipped rather than reported. Validate runs the graph rules in a fixed order: node
 * count, duplicate nodes, per-node checks, per-line checks, then the entry bill's outgoing line.
 * All errors are collected in the caller's ValidationResult instead of being thrown. Static
 * helpers build the Dcxml serializer for the chart and convert a string to and from UTF-8 Base64.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 业务流程
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class FlowElement
    {
        /// <summary>
        /// 流程Id
        /// </summary>
        [SimpleProperty(true)]
        public string Id { get; set;}

        /// <summary>
        /// Created once in the constructor and exposed only through a getter, so callers change the
        /// flow by adding to or removing from this same list; every query below reads it directly.
        /// </summary>
        private List<NodeElement> _nodes;

        /// <summary>
        /// 节点列表
        /// </summary>
        [CollectionProperty()]
        public List<NodeElement> Nodes 
        {
            // Returns the live list, not a copy, so edits made through it are seen at once by all
            // lookups and by Validate.
            get { return _nodes; }
        }

        /// <summary>
        /// Same ownership as _nodes; a line refers to its end nodes by NodeId, not by object
        /// reference.
        /// </summary>
        private List<LineElement> _lines;

        /// <summary>
        /// 连线列表
        /// </summary>
        [CollectionProperty()]
        public List<LineElement> Lines 
        {
            get { return _lines; }
        }

        public FlowElement()
        {
            // Both lists are created here and assigned nowhere else in this class, which lets
            // every method iterate them without a null check.
            _nodes = new List<NodeElement>();
            _lines = new List<LineElement>();
        }

        /// <summary>
        /// 获取节点最大序号
        /// </summary>
        /// <returns></returns>
        public int GetMaxNodeSeq()
        {
            // Starts at 0, so an empty list, or ids that are all 0 or negative, yields 0; with
            // NodeIds 3, 7 and 5 the loop keeps 3, then 7, then leaves 7.
            int maxId = 0;
            if (_nodes.Count > 0)
            {
                foreach (NodeElement n in _nodes)
                {
                    if (maxId < n.NodeId)
                    {
                        maxId = n.NodeId;
                    }
                }
            }

            return maxId;
        }

        /// <summary>
        /// 获取连线最大序号
        /// </summary>
        /// <returns></returns>
        public int GetMaxLineSeq()
        {
            // Same scan over LineId: lines numbered 2 and 9 give 9, and no lines gives 0.
            int maxId = 0;
            if (_lines.Count > 0)
            {
                foreach (LineElement l in _lines)
                {
                    if (maxId < l.LineId)
                    { 
                        maxId = l.LineId; 
                    }
                }
            }

            return maxId;
        }

        /// <summary>
        /// 获取节点与连线中最大序号
        /// </summary>
        /// <returns></returns>
        public int GetMaxSeq()
        {
            int maxId = 0;
            if (_nodes.Count > 0)
            {
                foreach (NodeElement n in _nodes)
                {
                    if (maxId < n.NodeId)
                    {
                        maxId = n.NodeId;
                    }
                }
            }
            if (_lines.Count > 0)
            {
                foreach (LineElement l in _lines)
                {
                    if (maxId < l.LineId)
                    { 
                        maxId = l.LineId; 
                    }
                }
            }
            return maxId;
        }

        /// <summary>
        /// 判断是否存在某单据
        /// </summary>
        /// <param name="formId">单据ID</param>
        /// <returns></returns>
        public bool ExistBill(string formId)
        {
            // Linear scan comparing each node's GetKey() with formId ignoring case; stops at the
            // first match and returns false for an empty node list.
            foreach (NodeElement n in _nodes)
            {
                if (StringUtils.EqualsIgnoreCase(n.GetKey(), formId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断是否存在某子流程
        /// </summary>
        /// <param name="flowId">流程ID</param>
        /// <returns></returns>
        public bool ExistPartnerFlow(string flowId)
        {
            // Uses the same key test as ExistBill, so any node whose GetKey() equals flowId
            // counts, whatever kind of node it is.
            foreach (NodeElement n in _nodes)
            {
                if (StringUtils.EqualsIgnoreCase(n.GetKey(), flowId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 尝试从当前流程图获取节点数据
        /// </summary>
        /// <param name="nodeKey">
        /// nodeKey 如果是单据：nodeKey 为该单的formId；
        /// nodeKey 如果是子流程：nodeKey 为该子流程的businessFlowId；
        /// </param>
        /// <param name="outNodes"></param>
        /// <returns></returns>
        public bool TryGetNode(string nodeKey, out List<NodeElement> outNodes)
        {
            // The out list is created before any check, so callers get an empty list, not null,
            // whenever the method returns false.
            outNodes = new List<NodeElement>();
            // A null, empty or whitespace key returns false without scanning.
            if (string.IsNullOrWhiteSpace(nodeKey))
            {
                return false;
            }

            // Collects every node whose key matches, not just the first, because duplicate nodes
            // can exist until Validate reports them.
            foreach (NodeElement n in _nodes)
            {
                string objectType = n.GetKey();
                if (StringUtils.EqualsIgnoreCase(nodeKey, objectType))
                {
                    outNodes.Add(n);
                }
            }

            if (outNodes.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 尝试从当前流程图获取节点数据
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="outNode"></param>
        /// <returns></returns>
        public bool TryGetNode(int nodeId, out NodeElement outNode)
        {
            // Returns the first node with this id; outNode stays null when none matches.
            outNode = null;
            foreach (NodeElement n in _nodes)
            {
                if (nodeId == n.NodeId)
                {
                    outNode = n;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 尝试从当前流程图获取连线数据,按照连线id匹配
        /// </summary>
        /// <param name="lineId">连线ID</param>
        /// <param name="outLine">连线</param>
        /// <returns></returns>
        public bool TryGetLine(int lineId, out LineElement outLine)
        {
            // Returns the first line with this LineId; outLine stays null when none matches.
            outLine = null;
            foreach (LineElement l in _lines)
            {
                if (l.LineId == lineId)
                {
                    outLine = l;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 尝试从当前流程图获取连线数据,按照连线头部尾部节点ID匹配
        /// </summary>
        /// <param name="sourceNodeId">连线头部节点ID</param>
        /// <param name="targetNodeId">连线尾部节点ID</param>
        /// <param name="outLine">连线</param>
        /// <returns></returns>
        public bool TryGetLine(int sourceNodeId, int targetNodeId, out LineElement outLine)
        {
            // Both ends must match and direction counts: asking for source 1 and target 2 does not
            // find a line from node 2 to node 1.
            outLine = null;
            foreach (LineElement l in _lines)
            {
                int lineSourceId = l.SourceNodeId;
                if (lineSourceId.Equals(sourceNodeId))
                {
                    if (l.TargetNodeId.Equals(targetNodeId))
                    {
                        outLine = l;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 尝试从当前流程图获取连线数据,按照连线源头部和目标头部节点标识匹配
        /// </summary>
        /// <param name="sourceNodeKey">源头部节点标识</param>
        /// <param name="targetNodeKey">目标头部节点标识</param>
        /// <param name="outLines">获取的连线集合</param>
        /// <returns></returns>
        public bool TryGetLines(string sourceNodeKey, string targetNodeKey, out List<LineElement> outLines)
        {
            // The out list is always a new list, even when false is returned.
            outLines = new List<LineElement>();
            if (string.IsNullOrWhiteSpace(sourceNodeKey) || string.IsNullOrWhiteSpace(targetNodeKey))
            {
                return false;
            }

            NodeElement outSourceNode, outEndNode;
            // Each line's end ids are resolved to nodes first, so a line pointing at a missing
            // node is skipped; keys are compared here with string.Equals, which is case-sensitive,
            // unlike the key lookups above.
            foreach (LineElement l in this._lines)
            {
                outSourceNode = null;
                outEndNode = null;
                if (TryGetNode(l.SourceNodeId, out outSourceNode) &&
                    TryGetNode(l.TargetNodeId, out outEndNode))
                {
                    // The whitespace check above ensures sourceNodeKey and targetNodeKey are not
                    // null here, so these Equals calls cannot throw on the key itself.
                    if (sourceNodeKey.Equals(outSourceNode.GetKey()) &&
                        targetNodeKey.Equals(outEndNode.GetKey()))
                    {
                        outLines.Add(l);
                    }
                }
            }
            if (outLines.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据某个单据实体获取，流到当前单据的来源单据节点。
        /// </summary>
        /// <param name="formId">单据实体标识</param>     
        /// <returns></returns>
        public List<NodeElement> GetSourceLinkToMe(string formId)
        {
            // Results follow node order, then line order, and the same upstream node appears once
            // per incoming line that reaches a matched node.
            List<NodeElement> res = new List<NodeElement>();
            // Every node whose key matches formId ignoring case is used, so duplicated bill nodes
            // all contribute their upstream nodes.
            NodeElement[] nodes = _nodes.Where(p => StringUtils.EqualsIgnoreCase(p.GetKey(), formId)).ToArray();
            foreach (NodeElement node in nodes)
            {
                // Incoming lines are those whose TargetNodeId equals this node's id; ToArray takes
                // them before the inner loop runs.
                LineElement[] lineArr = _lines.Where(p => p.TargetNodeId.Equals(node.NodeId)).ToArray();
                foreach (LineElement line in lineArr)
                {
                    NodeElement upNodeEle = null;
                    // A line whose source id matches no node adds nothing.
                    if (TryGetNode(line.SourceNodeId, out upNodeEle))
                    {
                        res.Add(upNodeEle);
                    }                  
                }
            }
            return res;
        }

        /// <summary>
        /// 根据某个节点实体获取，流到当前单据的来源单据节点
        /// </summary>
        /// <param name="nodeId">节点编号</param>     
        /// <returns></returns>
        public List<NodeElement> GetSourceLinkToMe(int nodeId)
        {
            // An unknown nodeId leaves the result empty instead of failing.
            List<NodeElement> res = new List<NodeElement>();
            NodeElement node = null;
            if (TryGetNode(nodeId, out node))
            {
                LineElement[] lineArr = _lines.Where(p => p.TargetNodeId.Equals(node.NodeId)).ToArray();
                foreach (LineElement line in lineArr)
                {
                    NodeElement upNodeEle = null;
                    if (TryGetNode(line.SourceNodeId, out upNodeEle))
                    {
                        res.Add(upNodeEle);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// 根据某个单据实体获取，流向下游单据列表。
        /// </summary>
        /// <param name="formId">单据标识</param>     
        /// <returns></returns>
        public List<NodeElement> GetTargetLinkFromMe(string formId)
        {
            // Mirror of GetSourceLinkToMe(string): follows outgoing lines (SourceNodeId equals the
            // node id) and collects their target nodes.
            List<NodeElement> res = new List<NodeElement>();
            NodeElement[] nodes = _nodes.Where(p => StringUtils.EqualsIgnoreCase(p.GetKey(), formId)).ToArray();
            foreach (NodeElement node in nodes)
            {
                LineElement[] lineArr = _lines.Where(p => p.SourceNodeId.Equals(node.NodeId)).ToArray();
                foreach (LineElement line in lineArr)
                {
                    NodeElement downNodeEle = null;
                    if (TryGetNode(line.TargetNodeId, out downNodeEle))
                    {
                        res.Add(downNodeEle);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// 根据某个节点实体获取，流向下游单据列表。
        /// </summary>
        /// <param name="nodeId">节点编号</param>     
        /// <returns></returns>
        public List<NodeElement> GetTargetLinkFromMe(int nodeId)
        {
            // An unknown nodeId gives an empty list; TryGetTargetBillFlowId uses a non-empty
            // result to tell that a bill still has downstream nodes.
            List<NodeElement> res = new List<NodeElement>();
            NodeElement node = null;
            if (TryGetNode(nodeId, out node))
            {
                LineElement[] lineArr = _lines.Where(p => p.SourceNodeId.Equals(node.NodeId)).ToArray();
                foreach (LineElement line in lineArr)
                {
                    NodeElement downNodeEle = null;
                    if (TryGetNode(line.TargetNodeId, out downNodeEle))
                    {
                        res.Add(downNodeEle);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// 获取流程图中最末位置单据
        /// </summary>     
        /// <returns></returns>
        public List<NodeElement> GetLastNodes()
        {
            List<NodeElement> res = new List<NodeElement>();
            foreach (NodeElement node in _nodes) 
            {
                // Both tests scan all lines for each node, so cost grows with nodes times lines.
                LineElement hisNodeLine = _lines.FirstOrDefault(line => line.TargetNodeId == node.NodeId);
                LineElement toNodeLine = _lines.FirstOrDefault(line => line.SourceNodeId == node.NodeId);
                if (hisNodeLine != null && toNodeLine == null)
                    res.Add(node);
            }
            return res;
        }

        /// <summary>
        /// 尝试获取连线目标单据流程Id
        /// </summary>
        /// <param name="line">目标连线</param>
        /// <param name="targetBillFlowId">获取的目标单据流程Id</param>
        /// <returns></returns>
        public bool TryGetTargetBillFlowId(LineElement line, out string targetBillFlowId)
        {
            // Starts as string.Empty and is only replaced on the branches below that set it.
            targetBillFlowId = string.Empty;
            NodeElement targetBillEle = null;
            // False is returned only when the line's target id matches no node.
            if (!TryGetNode(line.TargetNodeId, out targetBillEle))
            {//根据连线目标节点取节点实例
                return false;
            }
            
            // A subflow target yields its own key, which per TryGetNode's notes is that subflow's
            // business flow id.
            if (targetBillEle is PartnerFlowNodeElement)
            {//目标为子流程
                targetBillFlowId = targetBillEle.GetKey();
                return true;
            }
            else
            {//目标为单据
                //向下寻找单据
                List<NodeElement> temp = GetTargetLinkFromMe(targetBillEle.NodeId);
                // A target bill with any downstream node keeps the business inside this flow, so
                // the result is this flow's Id.
                if (temp.Count > 0)
                {//向下发现单据
                    targetBillFlowId = this.Id;
                    return true;
                }
                else
                {//该单据已经是末端节点
                    //单据有“为业务终点”属性，则取当前流程Id
                    if (((BillNodeElement)targetBillEle).IsTerminateBusiness)
                    {
                        // A dead-end bill marked as the business end point also resolves to this
                        // flow's Id.
                        targetBillFlowId = this.Id;
                        return true;
                    }
                }
            }
            // Also reached for a dead-end bill without the end-point flag, in which case
            // targetBillFlowId is still string.Empty.
            return true;
        }

        /// <summary>
        ///  校验业务流程
        /// </summary>
        /// <param name="res"></param>
        public void Validate(ValidationResult res)
        {
            //1.关系设计中业务流程至少包含两个及以上的节点（包括子流程节点）
            if (this._nodes.Count() < 2)
            {
                // With fewer than two nodes the method returns right after this error, so no other
                // rule runs on an empty or single-node flow.
                res.AddError(
                    new ValidationError
                    {
                        ObjectId = this.Id,
                        ErrorMessage = ResManager.LoadKDString("业务流程至少包含两个及以上的节点(包括子流程节点);", "014010000001806", SubSystemType.CORE)
                    });
                return;
            }

            //2.相同节点校验
            //相同单据
            List<IGrouping<string, NodeElement>> sameBillEles = this._nodes.Where(t => t is BillNodeElement)
                .GroupBy(
                    t => ((BillNodeElement)t).FormId
                ).Where(
                    g => g.Count() > 1
                ).ToList();
            // One error per repeated FormId, naming the first node in its group; three nodes for
            // the same bill still give only one error.
            foreach (var gro in sameBillEles)
            {
                BillNodeElement sameBillEle = gro.First() as BillNodeElement;
                res.AddError(
                        new ValidationError
                        {
                            ObjectId = this.Id,
                            ErrorMessage = string.Format(ResManager.LoadKDString("流程中存在多个相同的单据节点({0});", "014010000001807", SubSystemType.CORE), sameBillEle.DisplayName)
                        });
            }
            //相同子流程
            List<IGrouping<string, NodeElement>> samePartnerFlowEles = this._nodes.Where(t => t is PartnerFlowNodeElement)
                .GroupBy(
                    t => ((PartnerFlowNodeElement)t).BusinessFlowId
                ).Where(
                    g => g.Count() > 1
                ).ToList();
            // Same rule for subflow nodes, grouped by BusinessFlowId.
            foreach (var gro in samePartnerFlowEles)
            {
                PartnerFlowNodeElement samePartnerFlowEle = gro.First() as PartnerFlowNodeElement;
                res.AddError(
                        new ValidationError
                        {
                            ObjectId = this.Id,
                            ErrorMessage = string.Format(ResManager.LoadKDString("流程中存在多个相同的子流程节点({0});", "014010000001808", SubSystemType.CORE), samePartnerFlowEle.DisplayName)
                        });
            }
            //节点单据校验
            if (this._nodes.Where(t => t is BillNodeElement).GroupBy(t => (BillNodeElement)t).Any(g => g.Count() > 1))
            {
                res.AddError(
                    new ValidationError
                    {
                        ObjectId = this.Id,
                        ErrorMessage = ResManager.LoadKDString("业务流程至少包含两个及以上的节点(包括子流程节点);", "014010000001806", SubSystemType.CORE)
                    });
                return;
            }
            //3.节点校验
            this._nodes.ForEach(t => ValidateNode(res, t));

            //4.连线校验
            this._lines.ForEach(t => ValidataLine(res, t));

            //5.入口单据不能没有流出连线  入口单据（小簿单据）可以不参与关系设计，若参与设计，则不能没有流出连线（可以进入子流程）
            BillNodeElement entryNode = this.Nodes.Where(t => t is BillNodeElement).FirstOrDefault(o => ((BillNodeElement)o).FormId == this.ObjectTypeId) as BillNodeElement;

            // The entry node is the first bill node whose FormId equals ObjectTypeId with exact,
            // case-sensitive comparison; when there is none, this check is skipped. This error's
            // ObjectId is the node id, while the checks above use the flow Id.
            if (entryNode != null && !this._lines.Any(t => t.SourceNodeId == entryNode.NodeId))
            {
                res.AddError(
                    new ValidationError
                    {
                        ObjectId = entryNode.NodeId.ToString(),
                        ErrorMessage = ResManager.LoadKDString("入口单据不能没有流出连线;", "014010000001809", SubSystemType.CORE)
                    });
            }
        }

        /// <summary>
        ///  节点校验
        /// </summary>
        /// <param name="res"></param>
        private void ValidateNode(ValidationResult res, NodeElement node)
        {
            // The node's own checks run first; the next three graph checks are chained with
            // else-if, so a node gets at most one of them, while the end-point check below is
            // separate.
            node.Validate(res);
            // A node with no line at either end gets only this error.
            if (!this._lines.Any(t => t.SourceNodeId == node.NodeId || t.TargetNodeId == node.NodeId))
            {//没有任何连线
                res.AddError(
                    new ValidationError
                    {
                        ObjectId = node.NodeId.ToString(),
                        ErrorMessage = "[" + node.DisplayName + "]" + ResManager.LoadKDString("没有任何连线;", "014010000001810", SubSystemType.CORE)
                    });
            }
            else if (node is PartnerFlowNodeElement && this._lines.Any(t => t.SourceNodeId == node.NodeId))
            { //子流程只能是结束节点，不能有流出连线
                // A subflow node that is the source of any line is rejected, since subflows must
                // sit at the end of the flow.
                res.AddError(
                    new ValidationError
                    {
                        ObjectId = node.NodeId.ToString(),
                        ErrorMessage = "[" + node.DisplayName + "]" + ResManager.LoadKDString("连线错误,子流程只能位于流程末端节点;", "014010000001811", SubSystemType.CORE)
                    });
            }
            else if (!this._lines.Any(t => t.TargetNodeId == node.NodeId) && !node.Equals(Nodes.Where(t => t is BillNodeElement).FirstOrDefault(o => ((BillNodeElement)o).FormId == this.ObjectTypeId) as BillNodeElement))
            {//没有任何入口连线不是入口节点的
                // Any node without an incoming line is rejected unless it is the entry bill, found
                // by the same FormId rule as in Validate; when no entry bill exists, Equals
                // compares with null and is false, so every node lacking an incoming line gets
                // this error.
                res.AddError(
                    new ValidationError
                    {
                        ObjectId = node.NodeId.ToString(),
                        ErrorMessage = "[" + node.DisplayName + "]" + ResManager.LoadKDString("没有任何流入连线;", "014010000001812", SubSystemType.CORE)
                    });
            }

            // A bill flagged as business end point with an outgoing line gets this error as well
            // as any one from the chain above.
            if (node is BillNodeElement && ((BillNodeElement)node).IsTerminateBusiness && this._lines.Any(t => t.SourceNodeId == node.NodeId))
            {//业务终点节点不应该再有流出连线
                res.AddError(
                    new ValidationError
                    {
                        ObjectId = node.NodeId.ToString(),
                        ErrorMessage = ResManager.LoadKDString("业务终点节点", "014010000001813", SubSystemType.CORE) + "[" + node.DisplayName + "]" + ResManager.LoadKDString("不能有任何流出连线;", "014010000001814", SubSystemType.CORE)
                    });
            }
        }

        /// <summary>
        ///  连线校验
        /// </summary>
        /// <param name="res"></param>
        private void ValidataLine(ValidationResult res, LineElement line)
        {
            // The line's own checks run first; the extra rules below apply only to jump lines.
            line.Validate(res);

            if (line.IsJumpLine)
            {
                // The target node is looked up by the line's TargetNodeId.
                var targetNode = this.Nodes.First(t => t.NodeId == line.TargetNodeId);
                //1.跳转连线不能连接子流程
                if (targetNode is PartnerFlowNodeElement)
                {
                    // A jump line into a subflow returns right after this error, so the downstream
                    // rule is not checked for it.
                    res.AddError(
                    new ValidationError
                    {
                        ObjectId = line.LineId.ToString(),
                        ErrorMessage = ResManager.LoadKDString("[跳转连线]不能连接子流程;", "014010000001815", SubSystemType.CORE)
                    });
                    return;
                }
                //2.跳转连线的指向单据不能再有下游单据
                if (this._lines.Any(t => t.SourceNodeId == targetNode.NodeId))
                {
                    // A jump target must be an end node: any outgoing line from it adds this
                    // error, once per jump line, so two jump lines into the same node give two
                    // errors.
                    res.AddError(
                    new ValidationError
                    {
                        ObjectId = line.LineId.ToString(),
                        ErrorMessage = "[" + targetNode.DisplayName + "]" + ResManager.LoadKDString("连线错误,[跳转连线]的指向单据不能再有下游单据;", "014010000001816", SubSystemType.CORE)
                    });
                }
            }
        }

        /// <summary>
        /// 关系设计器对应的主对象类型Id
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public LocaleValue Name { get; set; }
        /// <summary>
        /// 返回流程图Dcxml序列化对象
        /// </summary>
        /// <returns></returns>
        public static DcxmlSerializer GetDcxmlSerializer()
        {
            // A new binder and serializer pair is built on each call, so callers do not share one
            // instance.
            DcxmlBinder binder = new BusinessFlowDcxmlBinder();
            DcxmlSerializer serializer = new DcxmlSerializer(binder);
            return serializer;
        }

        /// <summary>
        /// 将属性字符串序列化
        /// </summary>
        public static string SerializeToBase64(string xml)
        {
            // Encodes the string's UTF-8 bytes as Base64; for example "ab" becomes bytes 0x61
            // 0x62, encoded as "YWI=".
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(xml));
        }

        /// <summary>
        /// 将Base64的属性字符串反序列化
        /// </summary>
        public static string DeserializeFromBase64(string base64Code)
        {
            // Reverses SerializeToBase64; input that is not valid Base64 makes
            // Convert.FromBase64String throw a FormatException.
            var bytes = Convert.FromBase64String(base64Code);
            // Decodes the whole byte array back to text, so a round trip through both helpers
            // returns the original string.
            return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }
    }
}
