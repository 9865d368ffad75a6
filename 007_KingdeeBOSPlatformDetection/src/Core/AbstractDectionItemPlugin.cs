/*
 * Base class for detection item plugins. Initialize stores the context, finds the task item whose
 * TaskItemID matches currentItemId, and copies that item's ItemParam into Parameters. Subclasses
 * supply ValidateParameters, Detect and Repair; AutoRepair does nothing unless overridden.
 * ParameterIsNotEmpty and SetTaskItemMsg write state and messages back onto that same TaskItem, so
 * they need Initialize to have run and found a matching item.
 */
using System.Linq;
using Kingdee.BOS.Resource;
using Kingdee.BOS.PlatformDetection.Contracts;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.PlatformDetection.Core
{
    /// <summary>
    /// 检测项目插件基础基类
    /// 开发检测插件时可以继承此基类
    /// </summary>
    public abstract class AbstractDectionItemPlugIn : IDectionItemPlugIn
    {

        #region implement IDectionItemPlugIn

        /// <summary>
        /// 检测任务信息，插件内部可直接使用
        /// </summary>
        protected IDectionTaskItem TaskItem { get; private set; }

        /// <summary>
        /// 参数
        /// </summary>
        protected string Parameters { get; set; }

        /// <summary>
        /// 检测器业务上下文信息
        /// </summary>
        protected Context Context { get; private set; }
        /// <summary>
        /// 当前检测器初始化方法
        /// 设计此方法可以有效地减少继承类中对检测器的各种属性的验证，令此检测器插件开发变得简单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskInfo"></param>
        /// <param name="currentItemId"></param>
        public virtual void Initialize(Context ctx, IDectionTaskModel taskInfo, string currentItemId)
        {
            Context = ctx;
            // FirstOrDefault takes the first match when ids repeat, and gives null when none
            // matches.
            TaskItem = taskInfo.TaskItems.FirstOrDefault(m => StringUtils.EqualsIgnoreCase(m.TaskItemID, currentItemId));

            // With no task item or no project item, Parameters is left unchanged, which is null on
            // a new instance.
            if (TaskItem != null)
            {
                if (TaskItem.ProjectItemModel != null)
                {
                    Parameters = TaskItem.ProjectItemModel.ItemParam;
                }
            }
        }

        /// <summary>
        /// 验证参数的有效性。
        /// </summary>
        /// <returns></returns>
        public abstract bool ValidateParameters();

        /// <summary>
        /// 检测过程
        /// </summary>
        public abstract void Detect();

        /// <summary>
        /// 修复过程
        /// </summary>
        public abstract void Repair();

        /// <summary>
        /// 自动修复过程
        /// </summary>
        public virtual void AutoRepair()
        {

        }

        #endregion implement IDectionItemPlugIn

        protected bool ParameterIsNotEmpty()
        {
            // Blank parameters mark the item as Error with a localized message and return false,
            // so a subclass can return this result from ValidateParameters.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Parameters))
            {
                this.TaskItem.ItemState = DectionTaskItemState.Error;
                this.TaskItem.ItemMsg = ResManager.LoadKDString("必须填写参数", "00218119030033148", SubSystemType.PLATFORM);

                return false;
            }

            return true;
        }

        protected void SetTaskItemMsg()
        {
            // The item counts as passed when it has no details or every detail is Normal, for
            // example 3 details that are all Normal.
            if (ListUtils.IsEmpty(this.TaskItem.TaskDetails.AsEnumerable()) 
                || this.TaskItem.TaskDetails.Count(m=>m.ResultType == DectionResultType.Normal)== this.TaskItem.TaskDetails.Count)
            {
                // The pass message is set only when no message exists yet, so an earlier message,
                // such as the one from ParameterIsNotEmpty, is kept.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.TaskItem.ItemMsg))
                {
                    this.TaskItem.ItemMsg = ResManager.LoadKDString("检测通过", "00218119030033149", SubSystemType.PLATFORM);
                }
            }
            else
            {
                // This appends to any existing message and counts only non-Normal details. With 5
                // details of which 2 are Normal, it reports 3.
                this.TaskItem.ItemMsg += string.Format(
                    ResManager.LoadKDString("共检测出{0}条结果。", "00218119030033150", SubSystemType.PLATFORM), 
                    this.TaskItem.TaskDetails.Count(m=>m.ResultType!= DectionResultType.Normal));
            }

        }
    }
}
