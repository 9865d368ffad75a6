/*
 * Default robot task worker. Execute does nothing and ExecuteFromCloudHub returns an empty reply;
 * both are virtual for subclasses. SendMsgToRobot queues outgoing messages in the view's session
 * under the "RobotMsgs" key, so messages from several calls build up in one list.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Robot
{
    public class AbstractRobotTaskWorkerPlugIn : IRobotTaskWorker
    {
        public virtual void Execute(IDynamicFormView view, Kingdee.BOS.BusinessEntity.Robot.RobotTask taskObj)
        {
        }

        public virtual RobotReplyMessage ExecuteFromCloudHub(Context ctx, Kingdee.BOS.BusinessEntity.Robot.RobotTask taskObj)
        {
            return new RobotReplyMessage();
        }

        /// <summary>
        /// 向云端机器人服务器发送消息
        /// </summary>
        protected void SendMsgToRobot(IDynamicFormView view, Kingdee.BOS.BusinessEntity.Robot.RobotMsg msg)
        {
            List<Kingdee.BOS.BusinessEntity.Robot.RobotMsg> listMsg = null;
            if (view.Session.ContainsKey("RobotMsgs"))
            {
                // If the key holds anything other than a message list, the as-cast yields null and
                // a new list later replaces that value.
                listMsg = view.Session["RobotMsgs"] as List<Kingdee.BOS.BusinessEntity.Robot.RobotMsg>;
            }
            if (listMsg == null)
            {
                listMsg = new List<Kingdee.BOS.BusinessEntity.Robot.RobotMsg>();
            }

            listMsg.Add(msg);

            // Storing the list back is needed when it was just created; for an existing list this
            // writes the same reference again.
            view.Session["RobotMsgs"] = listMsg;
        }
    }
}
