/*
 * Contract behavior that makes this attribute the error handler of every service channel
 * dispatcher it is applied to. Unhandled exceptions are logged and sent to the caller as
 * FaultException<ServiceFault>, carrying the exception message and a new Guid. Exceptions that are
 * already FaultException pass through unchanged. The client side and validation hooks do nothing.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Rpc
{
    /// <summary>
    /// 标在服务契约上：服务端未处理的异常记入日志，并以FaultException&lt;ServiceFault&gt;（消息为异常消息）返回给调用方。
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = true)]
    public sealed class RpcServiceErrorAttribute : Attribute, IContractBehavior, IErrorHandler
    {
        public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
        {
            // Runs only when the service is built, so callers using this contract on the client
            // side are not affected.
            dispatchRuntime.ChannelDispatcher.ErrorHandlers.Add(this);
        }

        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }

        public bool HandleError(Exception error)
        {
            Logger.Error("Rpc", error.Message, error);
            // Returning true tells WCF the error is handled, so it does not abort the session and
            // instance context.
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            // A FaultException thrown on purpose keeps its own fault message and detail.
            if (error is FaultException)
            {
                return;
            }
            // A new Id is made for each fault; the logged entry does not carry it.
            ServiceFault detail = new ServiceFault { MessageText = error.Message, Id = Guid.NewGuid() };
            FaultException<ServiceFault> faultException = new FaultException<ServiceFault>(detail, new FaultReason(error.Message));
            MessageFault messageFault = faultException.CreateMessageFault();
            // The reply uses the request's message version and the fault's own action.
            fault = Message.CreateMessage(version, messageFault, faultException.Action);
        }
    }
}
