/*
 * Converts a Process element into a WfProcessVersion by converting each activity and each line
 * through their own ConvertModel extensions. The resulting lists keep the source order and are set
 * even when the process has no activities or lines.
 */
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Workflow.Model;


namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 扩展服务模型中Process节点功能（临时性措施）
    /// 通过扩展方法实现扩展
    /// </summary>
    public static class ExProcess
    {
        /// <summary>
        /// 转化为Model
        /// </summary>
        public static IProcessVersion ConvertModel(this Process process)
        {
            // A null process gives null; otherwise both lists are assigned and may be empty.
            IProcessVersion proVersion = null;
            if (process != null)
            {
                proVersion = new WfProcessVersion();
                proVersion.ProcessVersionId = process.ProcessId;

                List<IActivityDefine> lstActivity = new List<IActivityDefine>();
                if (process.Activities != null)
                {
                    foreach (var activity in process.Activities)
                    {
                        // The activity converter returns null for a null activity, so any null in
                        // Activities becomes a null entry here; the same holds for the lines
                        // below.
                        lstActivity.Add(activity.ConvertModel());
                    }
                }
                proVersion.ActivityList = lstActivity;

                List<ILineDefine> lstLine = new List<ILineDefine>();
                if (process.Lines != null)
                {
                    foreach (var line in process.Lines)
                    {
                        lstLine.Add(line.ConvertModel());
                    }
                }
                proVersion.LineList = lstLine;
            }
            return proVersion;
        }
    }
}
