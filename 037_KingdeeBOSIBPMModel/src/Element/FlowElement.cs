/*
 * A flow definition that holds its nodes, lines, variables and settings, and checks the shape of
 * the node graph. Validate first counts start and end nodes by runtime type. It then checks lines
 * by numeric node id, treating 1 as the start node, 2 as the end node and 0 as no node. Every
 * problem is added to the ValidationResult under ProcDefId instead of stopping at the first.
 * ResetValue takes the source's node and line lists by reference, so both objects then share the
 * same collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

using Kingdee.BOS.Resource;
using System.Xml.Serialization;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.IBPM.Model.Element
{
    [Serializable]
    [DataEntityType]
    public class FlowElement : BaseElement
    {
        /// <summary>
        /// Nodes and lines start as empty lists so the getters and Validate can enumerate them
        /// without null checks; Variables is not set here and stays null until assigned.
        /// </summary>
        public FlowElement()
        {
            _nodes = new List<NodeElement>();
            _lines = new List<LineElement>();
            Config = new FlowConfig();
        }

        /// <summary>
        /// 所关联的流程类型ID FK
        /// </summary>
        [SimpleProperty(true)]
        public string ProcDefId
        {
            get; set;
        }

        public string ProcVerId
        {
            get; set;
        }

        /// <summary>
        /// 编号
        /// </summary>
        [SimpleProperty]
        public string Number
        {
            get; set;
        }

        /// <summary>
        /// 名称
        /// </summary>
        [SimpleProperty]
        public LocaleValue DisplayName
        {
            get; set;
        }


        /// <summary>
        /// 备注
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description
        {
            get; set;
        }

        /// <summary>
        /// 流程设置
        /// </summary>
        [ComplexProperty]
        public FlowConfig Config { get; set; }

        /// <summary>
        /// Backing list for Lines; only the constructor and ResetValue replace it, while callers
        /// can still add to or remove from the returned list.
        /// </summary>
        private List<LineElement> _lines;

        /// <summary>
        /// 连线
        /// </summary>
        [CollectionProperty]
        public List<LineElement> Lines
        {
            get
            {
                return _lines;
            }
        }

        /// <summary>
        /// Backing list for Nodes, replaced only by the constructor and ResetValue.
        /// </summary>
        private List<NodeElement> _nodes;
        /// <summary>
        /// 节点
        /// </summary>
        [CollectionProperty]
        public List<NodeElement> Nodes
        {
            get
            {
                return _nodes;
            }
        }

        /// <summary>
        /// 流程变量
        /// </summary>
        [CollectionProperty]
        public List<Variable> Variables { get; set; }

        public override void ResetValue(BaseElement elem)
        {
            base.ResetValue(elem);
            FlowElement v = elem as FlowElement;
            if (v == null)
            {
                return;
            }
            this.ProcDefId = v.ProcDefId;
            this.Number = v.Number;
            this.DisplayName = v.DisplayName;
            this.Description = v.Description;
            this.Config = v.Config;

            // The lists are assigned, not cloned, so adding a node through either element
            // afterwards changes both.
            this._lines = v.Lines;
            this._nodes = v.Nodes;
        }

        public override void Validate(ValidationResult res)
        {
            base.Validate(res);
            #region 开始节点个数
            // No start node and more than one start node each add their own error; exactly one
            // adds none. The end-node count below follows the same rule.
            int countOfStart = Nodes.Count(m => m is StartNodeElement);
            if (countOfStart == 0)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = ProcDefId,
                    ErrorMessage = "流程缺少开始节点。"
                });
            }
            if (countOfStart > 1)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId =ProcDefId,
                    ErrorMessage = "流程只能有一个开始节点。"
                });
            }
            #endregion

            #region 结束节点个数
            int countOfEnd = Nodes.Count(m => m is EndNodeElement);
            if (countOfEnd == 0)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = ProcDefId,
                    ErrorMessage = "流程缺少结束节点。"
                });
            }
            if (countOfEnd > 1)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = ProcDefId,
                    ErrorMessage = "流程只能有一个结束节点。"
                });
            }
            #endregion

            #region 端节点不能为空验证

            // A line with 0 at either end counts as unconnected, and each such line adds one error
            // that names its LineId.
            List<LineElement> lines = _lines.Where(m => m.SourceNodeId == 0 || m.TargetNodeId == 0).ToList();
            foreach (var item in lines)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = ProcDefId,
                    ErrorMessage = string.Format("连线两端都必须有节点。LineId={0}", item.LineId)
                });
            }
            #endregion

            #region 引用开始、结束节点的线验证
            //开始节点只有一条, 节点Id=1
            //结束节点只有一条 节点Id=2
            int countOfStartLines = _lines.Count(m => m.SourceNodeId == 1 || m.TargetNodeId == 1);
            // A line touching node 1 at either end passes this check, so a line that only enters
            // node 1 also satisfies it.
            if (countOfStartLines == 0)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId =ProcDefId,
                    ErrorMessage = "开始节点必须有连线。"
                });
            }

            // Only lines whose target is node 2 count as reaching the end node.
            int countOfEndLines = _lines.Count(m => m.TargetNodeId == 2);
            if (countOfEndLines == 0)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = ProcDefId,
                    ErrorMessage = "结束节点必须有连线。"
                });
            }
            // Any number of lines leaving node 2 produce a single error.
            int countOfEndSourceLines = _lines.Count(m => m.SourceNodeId == 2);
            if (countOfEndSourceLines > 0)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = ProcDefId,
                    ErrorMessage = "结束节点不能有连出线。"
                });
            }
            #endregion

            #region 没有连入线或连出线的节点

            List<int> tempNodeIds = _lines.Select(m => m.SourceNodeId).ToList();
            List<NodeElement> temp = Nodes.Where(m => m.NodeId != 2 && !tempNodeIds.Contains(m.NodeId)).ToList();
            //判断是否有非结束节点的节点，没有作为出线的起点
            foreach (var item in temp)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = ProcDefId,
                    ErrorMessage = string.Format("节点{0}没有连出线。NodeId={1}", item.DisplayName, item.NodeId)
                });
            }

            // The same test on targets, now exempting node 1: with the lines above the targets are
            // {3, 2}, so nodes 3 and 2 pass.
            tempNodeIds = _lines.Select(m => m.TargetNodeId).ToList();
            temp = Nodes.Where(m => m.NodeId != 1 && !tempNodeIds.Contains(m.NodeId)).ToList();
            //判断是否有非开始节点的节点，没有作为入线的终点
            foreach (var item in temp)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = ProcDefId,
                    ErrorMessage = string.Format("节点{0}没有连入线。NodeId={1}", item.DisplayName, item.NodeId)
                });
            }
            #endregion
        }
    }
}
