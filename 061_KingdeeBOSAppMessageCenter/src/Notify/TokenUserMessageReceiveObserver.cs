/*
 * Observes messages for one user's login token in one data center and stores every received
 * message item in an IMessageNotifyContainer. Its key joins the data center id, token and user id
 * with underscores. Its expiry is the container's last stored time plus a timeout.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Container;
using Kingdee.BOS.Core.MessageCenter;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Notify
{
    public class TokenUserMessageReceiveObserver : IMessageReceiveObserver
    {
        private string _key;

        protected DateTime _startTime;

        protected DateTime _lastTime;

        protected TimeSpan _timeOut;

        /// <summary>
        /// 数据中心Id
        /// </summary>
        public string DbId { get; private set; }

        /// <summary>
        /// 用户登录的口令
        /// </summary>
        public string Token { get; private set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; private set; }

        /// <summary>
        /// 消息集装箱
        /// </summary>
        public IMessageNotifyContainer MessageContainer { get; set; }

        public TokenUserMessageReceiveObserver(string dbId, string token, long userId)
        {
            DbId = dbId;
            Token = token;
            UserId = userId;
            MessageContainer = new MessageNotifyContainer(dbId, token);
            // For dbId "db1", token "t" and user 5, the key is "db1_t_5".
            _key = string.Format("{0}_{1}_{2}", dbId, token,userId);
            // The timeout defaults to 30 minutes. The app setting, read as whole minutes, replaces
            // it only when it parses as an integer above 3, so "10" gives 10 minutes while "3" or
            // "abc" keep 30.
            _timeOut = new TimeSpan(0, 30, 0);
            var timeOutStr = KDConfiguration.Current.GetAppSettingItemValue("_messageTokenObserverTimeOut");
            if(!string.IsNullOrEmpty(timeOutStr))
            {
                var _timeOutInt = 0 ;
                if (int.TryParse(timeOutStr, out _timeOutInt))
                {
                    if (_timeOutInt > 3)
                    {
                        _timeOut = new TimeSpan(0, _timeOutInt, 0);
                    }
                }
            }
        }

        /// <summary>
        /// This overload takes the container from the caller and keeps the fixed 30-minute timeout
        /// without reading the app setting.
        /// </summary>
        public TokenUserMessageReceiveObserver(string dbId, string token, long userId, IMessageNotifyContainer messageContainer)
        {
            DbId = dbId;
            Token = token;
            UserId = userId;
            MessageContainer = messageContainer;
            _key = string.Format("{0}_{1}_{2}", dbId, token, userId);
            _timeOut = new TimeSpan(0, 30, 0);
        }

        public string GetKey()
        {
            return _key;
        }

        public DateTime GetTimeOut()
        {
            // Expiry is measured from the container's last stored time, not from when the observer
            // was created.
            return MessageContainer.GetValueLastTime().Add(_timeOut);
        }

        public long GetUserId()
        {
            return UserId;
        }

        public void Recevie(MessageItem messageItem)
        {
            MessageContainer.Add(messageItem);
        }

        public void Recevie(List<MessageItem> messageItems)
        {
            MessageContainer.Add(messageItems);
        }
    }
}
