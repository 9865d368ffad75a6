/*
 * Tracks repeated connection failures and decides whether another attempt is allowed. On a failure
 * the caller sets LastErrorDate to a time, and on a success to null. The setter adjusts a private
 * counter, and IsTryToConnct reads both the counter and the date.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.Network
{
    public class ConnectFailtureInfo
    {
        private DateTime? _lastErrorDate;

        private int ErrorConnectionTimes { get; set; }

        public DateTime? LastErrorDate
        {
            get
            {
                return _lastErrorDate;
            }
            set
            {
                if (value.HasValue)
                {
                    this.ErrorConnectionTimes++;//一次失败次数+1
                }
                else if (ErrorConnectionTimes > 1)
                {
                    // A success lowers the count only while it is above 1, so after any failure
                    // the count stays at least 1.
                    ErrorConnectionTimes--;//一次成功次数-1
                }

                _lastErrorDate = value;
            }
        }

        public bool IsTryToConnct
        {
            get
            {
                //未设置说明没有出现过异常,可以继续连接
                if (!LastErrorDate.HasValue)
                {
                    return true;
                }

                //1小时内未成功连接3次,不能继续连接
                TimeSpan tsBetween = DateTime.Now - LastErrorDate.Value;
                // Example: four failures with no success give a count of 4, so attempts are
                // blocked until an hour after the latest failure.
                if (tsBetween.TotalHours < 1 && ErrorConnectionTimes > 3)
                {
                    return false;
                }

                return true;
            }
        }
    }
}
