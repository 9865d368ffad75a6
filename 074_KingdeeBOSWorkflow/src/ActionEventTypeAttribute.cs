using System;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 动作执行事件的类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited=true)]
    public class ActionEventTypeAttribute : System.Attribute
    {
        /// <summary>
        /// 动作事件类型
        /// </summary>
        public ActionEventType ActionEventType { get; private set; }

        /// <summary>
        /// 流程实例在该动作事件所属的活动实例上，是否能被撤销
        /// 该属性只有在<see cref="ActionEventType"/> == <see cref="ActionEventType.Interactive"/>时有效
        /// </summary>
        public bool CanCancel { get; private set; }

        /// <summary>
        /// 动作事件类型描述对象的构造函数
        /// 构造后的动作事件对象可以被撤销
        /// </summary>
        /// <param name="actionEventType">动作事件类型</param>
        public ActionEventTypeAttribute(ActionEventType actionEventType)
        {
            // This overload always makes the event cancellable, so non-interactive events built
            // with it also report CanCancel as true.
            this.ActionEventType = actionEventType;
            this.CanCancel = true;
        }

        /// <summary>
        /// 动作事件类型描述对象的构造函数
        /// </summary>
        /// <param name="actionEventType">动作事件类型</param>
        /// <param name="canCancel">流程实例在该动作事件所属的活动实例上，是否能被撤销
        /// 该属性只有在<paramref name="actionEventType"/> == <see cref="ActionEventType.Interactive"/>时有效
        /// </param>
        public ActionEventTypeAttribute(ActionEventType actionEventType, bool canCancel)
        {
            // canCancel is stored for any event type even though it only matters for Interactive
            // events; callers reading CanCancel must check the type themselves.
            this.ActionEventType = actionEventType;
            this.CanCancel = canCancel;
        }
    }
}
