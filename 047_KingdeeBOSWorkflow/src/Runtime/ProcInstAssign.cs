/*
 * Holds the state of one process instance and decides whether a requested Resume, Pause or Abort
 * may proceed from that state. ChangeStatus computes the answer, stores it in IsSuccess, and
 * reports through needRecover whether activities and assignments must be regenerated after a
 * resume. GetTargetStateByProcessType maps the same operation to the state an instance moves to.
 * For an Abort on a Starting instance the elapsed time comes from the CreateTime and Now
 * properties, not from the system clock, so both must be set before calling ChangeStatus.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.WorkflowMember;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Runtime
{
    public class ProcInstAssign
    {
        /// <summary>
        /// 主键ID，实体的唯一标识；
        /// </summary>
        public string ProcInstId { get; set; }

        public string Number { get; set; }

        public int FailedActId { get; set; }

        public bool FailedByNoMember { get; set; }

        public Dictionary<int, List<UserMember>> NextActHandler { get; set; }

        private ProcessStateType _state;

        /// <summary>
        /// 实例状态；
        /// </summary>
        public ProcessStateType State
        {
            get => _state;
            set => _state = value;
        }

        public bool IsException { get; set; }

        /// <summary>
        /// 状态变更失败时的异常（有则该实例按失败显示其消息）
        /// </summary>
        public System.Exception InnerException { get; set; }

        /// <summary>
        /// 创建成功；
        /// </summary>
        public bool IsSuccess { get; private set; }

        public System.DateTime CreateTime { get; set; }
        public System.DateTime Now { get; set; }
        public string SubmitStatusKey { get; set; }

        /// <summary>
        /// 状态转移操作；
        /// </summary>
        /// <param name="processType">操作类型；</param>
        /// <param name="needRecover">存在异常消息状态，成功后需要重新生成活动与任务</param>
        /// <returns>状态变更的结果；</returns>
        public bool ChangeStatus(ProcInstanceStateType processType, out bool needRecover)
        {
            bool changed = false;
            //标识是否需要重新恢复
            needRecover = false;

            switch (processType)
            {
                case ProcInstanceStateType.Resume:
                    // Resume is allowed from Paused, from Exception, or from Running when
                    // IsException is set; e.g. Running without IsException gives false.
                    changed = (IsException && State == ProcessStateType.Running)
                            || State == ProcessStateType.Exception
                            || State == ProcessStateType.Paused;
                    break;
                case ProcInstanceStateType.Pause:
                    changed = State == ProcessStateType.Running;
                    break;
                case ProcInstanceStateType.Abort:
                    changed = (State == ProcessStateType.Running)
                            || (State == ProcessStateType.Exception)
                            || (State == ProcessStateType.Paused);
                    // A Starting instance may be aborted only after more than ten minutes; e.g.
                    // CreateTime 08:00 and Now 08:10:30 give 10.5 minutes and allow it, while
                    // exactly 10 minutes does not.
                    if (State == ProcessStateType.Starting)
                    {
                        //执行启动操作已经10分钟任然是发起中状态，则有异常
                        var created = this.CreateTime;
                        // Turning both tick counts into TimeSpans and subtracting matches Now
                        // minus CreateTime; Duration makes it absolute, so the order of the two
                        // times does not matter.
                        var it = new System.TimeSpan(created.Ticks);
                        var now = Now;
                        var it2 = new System.TimeSpan(now.Ticks);
                        var sub = it2.Subtract(it).Duration();
                        if (sub.TotalMinutes > 10)
                        {
                            changed = true;
                        }
                    }
                    break;
            }

            //消息表存在异常状态，需要重新生成活动
            if (changed && processType == ProcInstanceStateType.Resume)
            {
                //执行实例操作存在异常，或者实例为异常状态，需要重新生成活动
                if ((IsException && State == ProcessStateType.Running) || (State == ProcessStateType.Exception))
                {
                    needRecover = true;
                }
            }

            // Overwritten on every call; an operation type not handled above leaves changed false,
            // so IsSuccess becomes false.
            IsSuccess = changed;
            return changed;
        }


        /// <summary>
        /// 根据操作类型，获取实例的转移目标状态
        /// </summary>
        /// <param name="processType"></param>
        /// <returns></returns>
        public static ProcessStateType GetTargetStateByProcessType(ProcInstanceStateType processType)
        {
            ProcessStateType targetState;
            switch (processType)
            {
                case ProcInstanceStateType.Resume:
                    targetState = ProcessStateType.Running;
                    break;
                case ProcInstanceStateType.Pause:
                    targetState = ProcessStateType.Paused;
                    break;
                case ProcInstanceStateType.Abort:
                    //都更改正中在终止中，防止实例操作一直在进行【防止上次实例操作未处理完】
                    targetState = ProcessStateType.Aborting;
                    break;
                // Any operation other than the three handled ones throws with a localized message.
                default:
                    throw new System.Exception(ResManager.LoadKDString("未封装的流程实例操作", "002531030017278"/*未封装的流程实例操作*/, SubSystemType.WF));
            }

            return targetState;
        }
    }
}
