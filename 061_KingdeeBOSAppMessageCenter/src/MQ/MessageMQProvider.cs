/*
 * A process-wide singleton, created by the static constructor, that picks the message transport.
 * The sender factory is chosen anew on every call. Only the app setting value MemoryQueue selects
 * the queued sender; a missing configuration or any other value selects the async sender.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.MessageCenter.MQ.Async;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
   public class MessageMQProvider
    {
       public static MessageMQProvider Instance { get; private set; }

       static MessageMQProvider()
       {
           Instance = new MessageMQProvider();
       }

       internal MessageMQProvider()
       {
       }

       public IMessageSenderFactory GetMessageSenderFactory()
       {
           if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_messagetSendModel") == "MemoryQueue")
           {
               return new MQ.MessageSenderFactory();
           }
           else
           {
               return new Async.AsyncMessageSenderFactory();
           }
       }

       public IMessageReceiverFactory GetMessageReceiverFactory()
       {
           return new MessageReceiverFactory();
       }
    }
}
