/*
 * Base class for NLP task workers that send an incoming command to a handler delegate looked up by
 * command name in CommandMethods. ExcuteFromNLP checks the task, finds the handler, runs it and
 * wraps the reply in NLPReturnData with success set. Each failure path returns a result with only
 * error_desc set. Exceptions from the lookup or the handler are logged and turned into such a
 * result rather than rethrown.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Robot;
using static Kingdee.BOS.BusinessEntity.Robot.NLPEnums;
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Robot.NLP
{
    /// <summary>
    /// NLP任务处理基类插件
    /// </summary>
    public abstract class AbstractNLPTaskWorkerPlugIn : INLPTaskWorker
    {
        /// <summary>
        /// 命令和NLPTaskMethod列表
        /// </summary>
        public abstract IDictionary<string, Func<Context, RobotTask, ChatbotEntrance, NLPReplyMessage>> CommandMethods { get; }

        /// <summary>
        /// 将Nlp转入的消息内容处理
        /// </summary>
        /// <param name="entrance">入口：BOT、群、其他待定</param>
        public NLPReturnData<NLPReplyMessage> ExcuteFromNLP(Context ctx, string appId, string command, RobotTask task, ChatbotEntrance entrance)
        {
            // A null task returns before any lookup, so handlers are never called with a null
            // task.
            if (task == null)
            {
                return new NLPReturnData<NLPReplyMessage>() { error_desc = "获取指令任务失败" };
            }

            try
            {
               
                Func<Context,RobotTask, ChatbotEntrance, NLPReplyMessage> method;
                // The null, empty and null-command checks run before TryGetValue, because a
                // standard Dictionary throws ArgumentNullException when TryGetValue gets a null
                // key.
                if (CommandMethods == null
                    || !CommandMethods.Any()
                    || command == null
                    || !CommandMethods.TryGetValue(command, out method))
                {
                    return new NLPReturnData<NLPReplyMessage>() { error_desc = $"无法识别当前意图[{appId}]，指令[{command}]" };
                }

                var replyData = method(ctx, task, entrance);
                // A handler that returns null counts as a failure, so success is true only when
                // data is non-null.
                if (replyData == null)
                {
                    return new NLPReturnData<NLPReplyMessage>() { error_desc = $"无法获取当前意图[{appId}]，指令[{command}]的返回结果" };
                }

                return new NLPReturnData<NLPReplyMessage>()
                {
                    data = replyData,
                    success = true
                };
            }
            catch (Exception ex)
            {
                // The exception message goes to the log together with appId and command, and also
                // into error_desc for the caller.
                LoggerWithContext.Error(ctx, "NLP", $"ExcuteFromNLP failed, appid:{appId}, command:{command}. reason:{ex.Message}", ex);
                return new NLPReturnData<NLPReplyMessage>() { error_desc = $"系统发生未知异常：{ex.Message}" };
            }
           
        }
    }
}
