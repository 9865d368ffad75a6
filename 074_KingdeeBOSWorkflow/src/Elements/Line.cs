using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 连接线：从来源活动到目标活动的流转路线，可带流转条件
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class Line : WorkflowElementWithParent
    {
        public Line()
        {
            // -1 marks an unassigned id, like ActivityId and ActionEventId.
            LineId = -1;
            DisplayName = new LocaleValue();
        }

        /// <summary>
        /// 连接线序号
        /// </summary>
        [SimpleProperty(true)]
        public int LineId { get; set; }

        /// <summary>
        /// 连接线显示名
        /// </summary>
        [SimpleProperty]
        public LocaleValue DisplayName { get; set; }

        /// <summary>
        /// 连接线描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 来源活动Id
        /// </summary>
        [SimpleProperty]
        public int? SourceId { get; set; }

        /// <summary>
        /// 目标活动Id
        /// </summary>
        [SimpleProperty]
        public int? TargetId { get; set; }

        /// <summary>
        /// 是否默认路径
        /// </summary>
        [SimpleProperty]
        public bool IsDefault { get; set; }

        /// <summary>
        /// 流程图中可隐藏此连线（流程的CanHideLinesVisible打开时）
        /// </summary>
        [SimpleProperty]
        public bool CanHide { get; set; }

        /// <summary>
        /// 流转条件
        /// </summary>
        [ComplexProperty]
        public RuleExpression TransitionCondition { get; set; }

        /// <summary>
        /// 生成测试用的连接线（测试流程中条件已转为规则动作，连线不再带条件）
        /// </summary>
        public Line CreateTestElement()
        {
            return new Line
            {
                LineId = LineId,
                DisplayName = DisplayName,
                SourceId = SourceId,
                TargetId = TargetId,
                IsDefault = IsDefault,
                CanHide = CanHide
            };
        }
    }
}
