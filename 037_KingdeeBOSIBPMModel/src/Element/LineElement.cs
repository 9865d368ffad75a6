/*
 * A directed line from SourceNodeId to TargetNodeId, identified by LineId, with an optional
 * condition id and condition expression. A node id of 0 marks an end that is not connected, which
 * Validate reports under the line's own id. ResetValue copies every line field, including the ids,
 * from another line.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.IBPM.Model.Element
{
    [Serializable]
    [DataEntityType]
    public class LineElement : BaseElement
    {
        /// <summary>
        /// 连线ID，FormID本单据内唯一
        /// </summary>
        [SimpleProperty(true)]
        public int LineId
        {
            get; set;
        }

        /// <summary>
        /// 连线名称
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
        /// 起始节点编码
        /// </summary>
        [SimpleProperty]
        public int SourceNodeId
        {
            get; set;
        }

        /// <summary>
        /// 终点节点编码
        /// </summary>
        [SimpleProperty]
        public int TargetNodeId
        {
            get; set;
        }

        /// <summary>
        /// 迁移条件ID
        /// </summary>
        [SimpleProperty]
        public string ConditionId
        {
            get; set;
        }

        /// <summary>
        /// 迁移条件
        /// </summary>
        [ComplexProperty]
        public RuleExpression TransitionCondition { get; set; }

        public override void ResetValue(BaseElement elem)
        {
            base.ResetValue(elem);
            LineElement v = elem as LineElement;
            if (v == null)
            {
                return;
            }
            this.LineId = v.LineId;
            this.DisplayName = v.DisplayName;
            this.Description = v.Description;
            this.SourceNodeId = v.SourceNodeId;
            this.TargetNodeId = v.TargetNodeId;
            this.ConditionId = v.ConditionId;
            // The condition object is assigned, not cloned, so both lines then refer to the same
            // expression.
            this.TransitionCondition = v.TransitionCondition;
        }

        public void Validate(ValidationResult res)
        {
            // Either end being 0 adds one error with the LineId as its ObjectId, whereas
            // FlowElement.Validate reports the same case under ProcDefId. The message is a
            // localised resource string.
            if (this.SourceNodeId == 0 || this.TargetNodeId == 0)
            {
                res.AddError(new ValidationError()
                {
                    ObjectId = this.LineId.ToString(),
                    ErrorMessage = ResManager.LoadKDString("连线两端不能没有单据或者子流程;", "014010000001818", (SubSystemType)12),
                });
            }
        }
    }
}
