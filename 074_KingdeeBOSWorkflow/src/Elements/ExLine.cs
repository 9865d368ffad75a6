/*
 * Converts a Line element into a WfLineDefine model that carries its id, name, source and target
 * activity ids, and a cloned copy of each of its transition conditions.
 */
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Workflow.Model;


namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 扩展服务模型中Line节点功能（临时性措施）
    /// 通过扩展方法实现扩展
    /// </summary>
    public static class ExLine
    {
        /// <summary>
        /// 转化为Model
        /// </summary>
        public static ILineDefine ConvertModel(this Line line)
        {
            ILineDefine lineModel = null;

            if (line != null)
            {
                lineModel = new WfLineDefine();
                lineModel.LineDefineId = line.LineId;
                lineModel.LineName = line.DisplayName;
                lineModel.SourceActivityId = line.SourceId;
                lineModel.TargetActivityId = line.TargetId;

                // The condition list is always set, so a line without conditions ends up with an
                // empty list rather than null.
                var lstTranCondition = new List<ICustomizeCondition>();
                if (line.TransitionCondition != null && line.TransitionCondition.CustomizeConditionRows != null)
                {
                    ICustomizeCondition tranCondition;
                    foreach (var item in line.TransitionCondition.CustomizeConditionRows)
                    {
                        // Each condition is cloned, so later changes to the model's conditions do
                        // not reach the Line it was built from.
                        tranCondition = (item as WfCustomizeCondition).Clone() as ICustomizeCondition;
                        lstTranCondition.Add(tranCondition);
                    }
                }
                lineModel.CustomizeConditionList = lstTranCondition;
            }
            return lineModel;
        }
    }
}
