/*
 * Maps one row of table T_HS_OUTACCTG, each property bound to a column alias by SimpleProperty.
 * The row carries an ID, date, year and period, an accounting progress value, start and end times,
 * a compute ID, a dimension ID and three boolean flags. Every setter follows one pattern: return
 * early when the new value equals the stored one, otherwise store it and raise OnPropertyChanged
 * with the property's name. Listeners therefore see only real changes, once for each.
 */
using System;
using System.ComponentModel;
using System.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>
    /// 暂估中间结果集
    /// </summary>
    [Serializable, DataEntityType(Alias="T_HS_OUTACCTG")]
    public class Hs_OutAcctgTable : ClrDataEntity
    {
        /// <summary>
        /// Backing fields, written only by the matching setters so that each change goes through
        /// the notification path.
        /// </summary>
        private long _acctgId;
        private DateTime _date;
        private int _year;
        private int _period;
        private int _acctgSchedule;    
        private DateTime _acctgStartdate;
        private DateTime _acctgEnddate;
        private string _computeId;
        private long _dimensionId;
        private bool _isAcctgForOver;//是否业务跨期
        private bool _isSeriousErr;//是否存在严重错误    
        private bool _isAcctging;
        #region
        /// <summary>
        /// 库存内码
        /// </summary>
        [SimpleProperty(true, Alias = "FID")]
        public long AcctgId
        {
            get
            {
                return _acctgId;
            }
            set
            {
                // Same-value guard: setting AcctgId to 5 twice raises one notification, not two.
                if (value == _acctgId)
                {
                    return;
                }
                _acctgId = value;
                // The event argument is a string literal, so renaming the property also requires
                // updating this string, or listeners receive a stale name.
                OnPropertyChanged(new PropertyChangedEventArgs("AcctgId"));
            }
        }

        /// <summary>
        /// 日期
        /// </summary>
        [SimpleProperty(Alias = "FDATE")]
        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                // DateTime equality compares ticks only, so a value with equal ticks but a
                // different Kind counts as unchanged and raises nothing.
                if (value == _date)
                {
                    return;
                }
                _date = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Date"));
            }
        }

        /// <summary>
        /// 年度
        /// </summary>
        [SimpleProperty(Alias = "FYEAR")]
        public int Year
        {
            get
            {
                return _year;
            }
            set
            {
                if (value == _year)
                {
                    return;
                }
                // No range check: any int, including 0 or negative values, is stored as given.
                _year = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Year"));
            }
        }

        /// <summary>
        /// 会计期间
        /// </summary>
        [SimpleProperty(Alias = "FPERIOD")]
        public int Period
        {
            get
            {
                return _period;
            }
            set
            {
                if (value == _period)
                {
                    return;
                }
                // Period is not checked against the year's period count, so a value such as 13 is
                // accepted unchanged.
                _period = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Period"));
            }
        }

        /// <summary>
        /// 是否核算中
        /// </summary>
        [SimpleProperty(Alias = "FISACCTGING", DbType = DbType.StringFixedLength, Size = 1)]
        public bool IsAcctging
        {
            get
            {
                return _isAcctging;
            }
            set
            {
                // Held as a bool here, although the mapping declares a one-character fixed-length
                // string column. The conversion between the two happens outside this class.
                if (value == _isAcctging)
                {
                    return;
                }
                _isAcctging = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsAcctging"));
            }
        }

        /// <summary>
        /// 核算进度
        /// </summary>
        [SimpleProperty(Alias = "FACCTGSCHEDULE")]
        public int AcctgSchedule
        {
            get
            {
                return _acctgSchedule;
            }
            set
            {
                if (value == _acctgSchedule)
                {
                    return;
                }

                // The progress value has no bounds and need not only increase; any change, upward
                // or downward, raises a notification.
                _acctgSchedule = value;
                OnPropertyChanged(new PropertyChangedEventArgs("AcctgSchedule"));
            }
        }

        /// <summary>
        /// 开始核算时间
        /// </summary>
        [SimpleProperty(Alias = "FACCTGSTARTDATE")]
        public DateTime AcctgStartDate
        {
            get
            {
                return _acctgStartdate;
            }
            set
            {
                if (value == _acctgStartdate)
                {
                    return;
                }
                // Start and end times are set independently; nothing here checks that the start
                // precedes the end.
                _acctgStartdate = value;
                OnPropertyChanged(new PropertyChangedEventArgs("AcctgStartDate"));
            }
        }

        /// <summary>
        /// 结束核算时间
        /// </summary>
        [SimpleProperty(Alias = "FACCTGENDDATE")]
        public DateTime AcctgEndDate
        {
            get
            {
                return _acctgEnddate;
            }
            set
            {
                if (value == _acctgEnddate)
                {
                    return;
                }
                _acctgEnddate = value;
                OnPropertyChanged(new PropertyChangedEventArgs("AcctgEndDate"));
            }
        }

        /// <summary>
        /// 核算运算ID,用于记录日志
        /// </summary>
        [SimpleProperty(Alias = "FCOMPUTEID")]
        public string ComputeId
        {
            get
            {
                return _computeId;
            }
            set
            {
                // String == compares by value, so null to null returns early, while null to an
                // empty string counts as a change and raises the event.
                if (value == _computeId)
                {
                    return;
                }
                _computeId = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ComputeId"));
            }
        }

        /// <summary>
        /// 维度ID
        /// </summary>
        [SimpleProperty(Alias = "FDIMENSIONID")]
        public long DimensionId
        {
            get
            {
                return _dimensionId;
            }
            set
            {
                if (value == _dimensionId)
                {
                    return;
                }
                // Any long is stored, including 0.
                _dimensionId = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DimensionId"));
            }
        }

        /// <summary>
        /// 是否存在严重错误
        /// </summary>
        [SimpleProperty(Alias = "FISSERIOUSERR", DbType = DbType.StringFixedLength, Size = 1)]
        public bool IsSeriousErr
        {
            get
            {
                return _isSeriousErr;
            }
            set
            {
                if (value == _isSeriousErr)
                {
                    return;
                }
                // Stored like the other flags, as a single-character column. Only a real change
                // from false to true or back raises the event.
                _isSeriousErr = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsSeriousErr"));
            }
        }

        /// <summary>
        /// 是否业务跨期
        /// </summary>
        [SimpleProperty(Alias = "FISACCTGFOROVER", DbType = DbType.StringFixedLength, Size = 1)]
        public bool IsAcctgForOver
        {
            get
            {
                return _isAcctgForOver;
            }
            set
            {
                if (value == _isAcctgForOver)
                {
                    return;
                }
                // The inline field comment names this flag's meaning; the setter applies the same
                // guard as the other flags.
                _isAcctgForOver = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsAcctgForOver"));
            }
        }
        #endregion
    }
}
