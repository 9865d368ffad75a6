/*
 * Converts an Activity element into a WfActivityDefine model, copying only its id and display
 * name.
 */
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Workflow.Model;


namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 扩展服务模型中Activity节点功能（临时性措施）
    /// 通过扩展方法实现扩展
    /// </summary>
    public static class ExActivity
    {
        /// <summary>
        /// 转化为Model
        /// </summary>
        public static IActivityDefine ConvertModel(this Activity activity)
        {
            // A null activity gives a null model, so callers such as ExProcess.ConvertModel may
            // store null entries.
            IActivityDefine actModel = null;

            if (activity != null)
            {
                actModel = new WfActivityDefine();
                actModel.ActivityDefineId = activity.ActivityId;
                actModel.ActivityName = activity.DisplayName;
            }
            return actModel;
        }
    }
}
