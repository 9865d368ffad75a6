/*
 * Holds the log service settings under Config: received and accepted cache sizes, both 100 by
 * default, and a timer due time and period of 60,000 each. The properties are virtual, and
 * TryFlush can set any of them by exact name.
 */
namespace Kingdee.BOS.BusinessEntity.OSS.Configs
{
    public class OSLogServiceConfig : Config
    {
       int _receivedCacheSize = 100;
        public virtual int ReceivedCacheSize
        {
            get { return _receivedCacheSize; }
            set { _receivedCacheSize = value; }
        }

        int _acceptedCacheSize =100;
        public virtual int AcceptedCacheSize
        {
            get { return _acceptedCacheSize; }
            set { _acceptedCacheSize = value; }
        }

        long _timerDueTime = 60 * 1000;
        public virtual long TimerDueTime
        {
            get { return _timerDueTime; }
            set { _timerDueTime = value; }
        }

        long _timerPeriod = 60 * 1000;
        public virtual long TimerPeriod
        {
            get { return _timerPeriod; }
            set { _timerPeriod = value; }
        }
    }
}
