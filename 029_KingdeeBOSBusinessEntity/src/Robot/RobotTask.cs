/*
 * Typed view over a robot-task DynamicObject; the data package remains the only storage, and
 * Parameter reads and writes its "Parameter" property directly.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.Robot
{
    /// <summary>
    /// 机器人任务（BAS_ROBOTMSGTASK 的数据包视图）
    /// </summary>
    [Serializable]
    public class RobotTask : DynamicObjectView
    {
        public RobotTask(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator RobotTask(DynamicObject obj)
        {
            // A null package converts to null rather than to a view wrapping null.
            return obj == null ? null : new RobotTask(obj);
        }

        /// <summary>
        /// 任务参数（JSON 字符串）
        /// </summary>
        public string Parameter
        {
            get
            {
                // Convert.ToString turns a null value into an empty string, so this getter never
                // returns null.
                return Convert.ToString(this.DataEntity["Parameter"]);
            }
            set
            {
                this.DataEntity["Parameter"] = value;
            }
        }
    }
}
