/*
 * Holds one row of the T_AP_MatchControl table as an ORM data entity. Each of the eight properties
 * reads and writes a private field. When a new value differs from the stored one, the setter
 * raises PropertyChanged with the property's own name. The class has no other logic and only
 * carries values between the ORM and its callers. FId is the only property whose SimpleProperty
 * attribute passes true as its first argument; every other column is mapped by alias alone.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// 核销控制表
    /// </summary>
    [Serializable, DataEntityType(Alias = "T_AP_MatchControl")]
    public class MatchControl : ClrDataEntity
    {
        /// <summary>
        /// Backing fields for the mapped properties below. The long fields start at 0 and the
        /// string fields start at null until the ORM or a caller sets them.
        /// </summary>
        private long _fid;
        private string _matchType;
        private long _orgId;
        private string _computeId;
        private long _sumBillCount;
        private long _noMatchCount;
        private string _recordTablen;
        private string _matchLogTable;

        /// <summary>
        /// The Alias strings here and below have to match the column names in T_AP_MatchControl, or
        /// loading and saving will not line up with the table.
        /// </summary>
        [SimpleProperty(true, Alias = "FId")]
        public long FId  //核销控制表的FId，一个核销拍以及在表中有一条对应的记录
        {
            get { return _fid; }
            set
            {
                // An equal value returns early, so no event fires. For strings, == compares text,
                // so assigning a new string with the same characters raises nothing, while
                // changing null to an empty string does raise an event.
                if (value == _fid)
                {
                    return;
                }
                _fid = value;
                // The event carries the property name rather than the alias. For FId the two
                // happen to be spelled the same.
                this.OnPropertyChanged(new PropertyChangedEventArgs("FId"));
            }
        }

        [SimpleProperty( Alias = "FMatchType")]
        public string MatchType
        {
            get { return _matchType; }
            set
            {
                if (value == _matchType)
                {
                    return;
                }
                _matchType = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("MatchType"));
            }
        }

        [SimpleProperty(Alias = "FOrgId")]
        public long OrgId   //核销控制表的OrgId，一个核销拍以及在表中有一条对应的记录中的OrgId
        {
            get { return _orgId; }
            set
            {
                if (value == _orgId)
                {
                    return;
                }
                _orgId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("OrgId"));
            }
        }

        [SimpleProperty(Alias = "FCOMPUTEID")]
        public string ComputeId //核销计算的唯一计算Id
        {
            get { return _computeId; }
            set
            {
                if (value == _computeId)
                {
                    return;
                }
                _computeId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ComputeId"));
            }
        }

        /// <summary>
        /// SumBillCount and NoMatchCount are independent longs. Nothing in this class ties them
        /// together or keeps NoMatchCount at or below SumBillCount.
        /// </summary>
        [SimpleProperty(Alias = "FSumBillCount")]
        public long SumBillCount
        {
            get { return _sumBillCount; }
            set
            {
                if (value == _sumBillCount)
                {
                    return;
                }
                _sumBillCount = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SumBillCount"));
            }
        }

        /// <summary>
        /// Setting 0 on a new instance raises no event, because 0 is already the field's default.
        /// </summary>
        [SimpleProperty( Alias = "FNoMatchCount")]//核销池中未被核销的单据数量
        public long NoMatchCount
        {
            get { return _noMatchCount; }
            set
            {
                if (value == _noMatchCount)
                {
                    return;
                }
                _noMatchCount = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("NoMatchCount"));
            }
        }

        /// <summary>
        /// Typed as a string, so the setter compares it by text like the other string columns.
        /// </summary>
        [SimpleProperty(Alias = "FRecordTablen")]
        public string RecordTablen //计算核销记录表的数量
        {
            get { return _recordTablen; }
            set
            {
                if (value == _recordTablen)
                {
                    return;
                }
                _recordTablen = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("RecordTablen"));
            }
        }

        /// <summary>
        /// The property, alias and event name all differ in form here: MatchLogTable for the
        /// property and event, FMatchLogTable for the column.
        /// </summary>
        [SimpleProperty(Alias = "FMatchLogTable")]
        public string MatchLogTable //核销日志表的表名
        {
            get { return _matchLogTable; }
            set
            {
                if (value == _matchLogTable)
                {
                    return;
                }
                _matchLogTable = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("MatchLogTable"));
            }
        }
    }
}
