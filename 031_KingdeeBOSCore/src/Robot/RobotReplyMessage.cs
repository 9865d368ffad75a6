/*
 * Two serializable reply shapes. RobotReplyMessage holds a title, message text, task type, message
 * type and a continue flag; AIReplyMessage pairs a type string with content of any type.
 */
using System;

namespace Kingdee.BOS.Core.Robot
{
    [Serializable]
    public class RobotReplyMessage
    {
        public RobotReplyMessage()
        {
            // Parameterless construction yields task type "2"; the other constructor stores
            // whatever string it receives, including null.
            this.TaskType = "2";
        }

        public RobotReplyMessage(string tasktype)
        {
            this.TaskType = tasktype;
        }

        /// <summary>
        /// title
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// 任务类型 2， Show; 3, Robot
        /// </summary>
        public string TaskType
        {
            get;
            set;
        }

        /// <summary>
        /// MessageType {text, parameters}
        /// </summary>
        public string MessageType
        {
            get;
            set;
        }

        public bool IsContinue
        {
            get;
            set;
        }
    }


    [Serializable]
    public class AIReplyMessage
    {
        public AIReplyMessage()
        {

        }

        /// <summary>
        /// Stores both values as given, with no checks; the parameterless constructor leaves both
        /// null.
        /// </summary>
        public AIReplyMessage(object content, string type)
        {
            this.type = type;
            this.content = content;
        }


        public string type { get; set; }

        public object content { get; set; }
    }
    
}
