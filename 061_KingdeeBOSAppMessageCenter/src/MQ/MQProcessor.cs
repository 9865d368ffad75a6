/*
 * Drains a message queue on one dedicated thread. Start launches DoProcess, which repeatedly
 * dequeues an item, builds a receiver for its ItemType, hands the receiver the item, then sleeps.
 * Start and Stop take a lock on the queue object and coordinate through the _running flag, so a
 * second Start while running does nothing. Stop then waits for the worker to exit.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.MQ;
using System;
using System.Threading;

namespace Kingdee.BOS.App.MessageCenter.MQ
{
    public class MQProcessor : IMQProcessor
    {
        private bool _running = false;
        private Thread _thread = null;
        private IMessageQueue _messageQueue;

        public MQProcessor(IMessageQueue messageQueue)
        {
            _messageQueue = messageQueue;
        }

        public void Start()
        {
            lock (this._messageQueue)
            {
                if (_running)
                {
                    return;
                }
                _running = true;
                _thread = new Thread(this.DoProcess);
                _thread.Start();
            }
        }

        public void Stop()
        {
            lock (this._messageQueue)
            {
                if (_running)
                {
                    _running = false;
                }
            }

            // The Join happens outside the lock. The worker notices the cleared flag only after
            // finishing its current message and its 300 ms sleep, so Stop can block for that long.
            WaitToStop();
        }

        public void Notify()
        {
        }

        public void WaitToStop()
        {
            if (_thread == null)
            {
                return;
            }
            try
            {
                _thread.Join();
            }
            catch
            {
            }
        }

        private void DoProcess()
        {
            while (_running)
            {
                MQMessageItem messageItem = null;
                // At most one item is taken per pass. With the 300 ms pause, throughput is capped
                // near three messages a second, plus whatever time the receiver takes.
                if (_messageQueue.Count > 0)
                {
                    messageItem = _messageQueue.Dequeue();
                    IMessageReceiver messageReceiver = new MessageReceiverFactory().Create(messageItem.ItemType);
                    if (messageReceiver != null)
                    {
                        MessageReceivedEventArgs messageEventArgs = new MessageReceivedEventArgs()
                        {
                            Context = messageItem.Context,
                            MessageItem = messageItem
                        };
                        // Receiver exceptions are logged and swallowed so that one bad message
                        // does not end the loop.
                        try
                        {
                            messageReceiver.MessageReceived(messageEventArgs);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex, "the message receiver call is error.");
                        }
                    }
                }
                Thread.Sleep(300);
            }
            _thread = null;
        }
    }
}
