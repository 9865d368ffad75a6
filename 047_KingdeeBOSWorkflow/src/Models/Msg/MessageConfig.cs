/*
 * Holds the settings for one message push and travels with that push. MessageConfig brings
 * together the send arguments, who receives the message (MsgReceiverArgs), the template and the
 * values to fill it (MsgTemplateArgs), the final Message, the callback stage, the scene and two
 * flags. These classes only hold data and have no logic besides the MessageConfig constructor's
 * defaults.
 */
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Models.Msg
{
    /// <summary>
    /// 消息推送配置项
    /// </summary>
    [Serializable, HotUpdate]
    public class MessageConfig
    {
        /// <summary>
        /// After construction, the three argument objects are non-null and IsContinue is true.
        /// MsgObj stays null and IsFromDefault stays false until set.
        /// </summary>
        public MessageConfig()
        {
            this.SendArgs = new SendMessageArgs();
            this.ReceiverArgs = new MsgReceiverArgs();
            this.TemplateArgs = new MsgTemplateArgs();
            this.IsContinue = true;

        }

        /// <summary>
        /// 参考消息推送接口的入参
        /// 来自后台参数和业务参数
        /// </summary>
        public SendMessageArgs SendArgs { get; set; }


        /// <summary>
        /// 接收人相关参数
        /// </summary>
        public MsgReceiverArgs ReceiverArgs { get; set; }


        /// <summary>
        /// 模板相关参数
        /// </summary>
        public MsgTemplateArgs TemplateArgs { get; set; }


        /// <summary>
        /// 最终推送的消息类型
        /// </summary>
        public Message MsgObj { get; set; }

        /// <summary>
        /// 当前执回调函数时的阶段
        /// </summary>
        public CallBackStage CallBackStage { get; set; }

        /// <summary>
        /// 消息推送完成后，是否继续执操作原先逻辑
        /// </summary>
        public bool IsContinue { get; set; }


        /// <summary>
        /// 当前的消息推送场景
        /// 消息推送应考虑一下几个因素：
        /// 1.消息模板生成规则
        /// 
        /// </summary>
        public MsgScene CurrentScene { get; set; }


        /// <summary>
        /// 是否来源于默认消息规则
        /// </summary>
        public bool IsFromDefault { get; set; }
    }


    /// <summary>
    /// 消息接收人构建模式
    /// </summary>
    [Serializable]
    public class MsgReceiverArgs
    {

        /// <summary>
        /// 接收人是否为发起人
        /// </summary>
        public bool IsOriginator { get; set; }


        /// <summary>
        /// 是否发给待办人
        /// </summary>
        public bool IsToDoer { get; set; }

        /// <summary>
        /// 已办人
        /// </summary>
        public bool IsHandler { get; set; }


        /// <summary>
        /// 接收角色Ids
        /// </summary>
        public List<long> RoleIds { get; set; }


        /// <summary>
        /// 发起人Id
        /// </summary>
        public long OriginatorId { get; set; }


        /// <summary>
        /// 指定接受人
        /// </summary>
        public List<long> Receivers { get; set; }
    }


    /// <summary>
    /// 消息模板构建模式
    /// </summary>
    [Serializable]
    public class MsgTemplateArgs
    {
        /// <summary>
        /// These hold the template identity and the raw title and content text, and the fields
        /// after them carry the bill and workflow values kept alongside.
        /// </summary>
        public long TemplateId { get; set; }
        public string TitleTemplate { get; set; }
        public string ContentTemplate { get; set; }

        public string BillNo { get; set; }

        public string BillName { get; set; }

        public string ObjectTypeId { get; set; }

        public string InstNumber { get; set; }

        public string InstName { get; set; }

        public string Originator { get; set; }

        public string KeyValue { get; set; }

        public string ProcInstId { get; set; }

        /// <summary>
        /// This is a dynamic ORM object, not a typed model. Callers read its fields by name.
        /// </summary>
        public DynamicObject VarObj { get; set; }

        /// <summary>
        /// Both cut flags default to false.
        /// </summary>
        public bool IsTitleCut { get; set; }

        public bool IsContentCut { get; set; }

        public string Reason { get; set; }

        public string Opinion { get; set; }

        public string Handler { get; set; }
    }


}
