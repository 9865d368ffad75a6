/*
 * Describes one row of the T_BF_NETWORKCTRL table as an ORM data entity: a user, from a computer
 * name and IP, holding a token on an object type and bill under a WBRuleId, with an operation
 * description, a time and a request id. Each public property is backed by a private field and
 * bound to one column through its SimpleProperty alias. Every setter follows the same pattern. It
 * returns early when the new value equals the stored one. Otherwise it stores the value and raises
 * PropertyChanged with the property's own name through the ClrDataEntity base, so listeners see
 * only real changes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Data;
using System.ComponentModel;

namespace Kingdee.BOS.Core.NetworkCtrl
{
    /// <summary>
    /// The DataEntityType alias binds this class to the T_BF_NETWORKCTRL table, and each
    /// SimpleProperty alias below binds one property to one column. Renaming a property therefore
    /// keeps its column, but changing an alias moves it.
    /// </summary>
    [Serializable, DataEntityType(Alias = "T_BF_NETWORKCTRL")]
    public class BFNetworkCtrlObject : ClrDataEntity
    {
        /// <summary>
        /// Backing fields hold the values directly; writing them bypasses the change notification
        /// that the property setters raise.
        /// </summary>
        private string _id;
        private int _userId;
        private string _wbRuleId;
        private string _objectTypeId;
        private string _billId;
        private string _token;
        private string _computerName;
        private string _ip;
        private string _operationDesc;
        private DateTime _time;
        private string _requstId;
        /// <summary>
        /// Id is the only property whose SimpleProperty attribute gets true as its first argument;
        /// its column is FID.
        /// </summary>
        [SimpleProperty(true, Alias = "FID", DbType = DbType.String)]
        public string Id
        {
            get
            {
                return this._id;
            }
            set
            {
                // String == compares by value, so assigning an equal string, or null over null,
                // returns here without raising PropertyChanged.
                if (value == this._id)
                {
                    return;
                }
                this._id = value;
                // The event carries the name as a literal string, so it must be edited together
                // with the property name or name-based listeners will miss the change.
                base.OnPropertyChanged(new PropertyChangedEventArgs("Id"));
            }
        }
        [SimpleProperty(Alias = "FUSERID", DbType = DbType.Int32)]
        public int UserId
        {
            get
            {
                return this._userId;
            }
            set
            {
                // For int, Equals compares the numeric value; for example, setting 5 when 5 is
                // stored raises nothing.
                if (value.Equals(this._userId))
                {
                    return;
                }
                this._userId = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("UserId"));
            }
        }

        [SimpleProperty(Alias = "FWBRULEID", DbType = DbType.String)]
        public string WBRuleId
        {
            get
            {
                return this._wbRuleId;
            }
            set
            {
                if (value == this._wbRuleId)
                {
                    return;
                }
                this._wbRuleId = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("WBRuleId"));
            }
        }

        [SimpleProperty(Alias = "FOBJECTTYPEID", DbType = DbType.String)]
        public string ObjectTypeId
        {
            get
            {
                return this._objectTypeId;
            }
            set
            {
                if (value == this._objectTypeId)
                {
                    return;
                }
                this._objectTypeId = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("ObjectTypeId"));
            }
        }

        [SimpleProperty(Alias = "FBILLID", DbType = DbType.String)]
        public string BillID
        {
            get
            {
                return this._billId;
            }
            set
            {
                if (value == this._billId)
                {
                    return;
                }
                this._billId = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("BillID"));
            }
        }
        [SimpleProperty(Alias = "FTOKEN", DbType = DbType.String)]
        public string Token
        {
            get
            {
                return this._token;
            }
            set
            {
                if (value == this._token)
                {
                    return;
                }
                this._token = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("Token"));
            }
        }
        [SimpleProperty(Alias = "FCOMPUTERNAME", DbType = DbType.String)]
        public string ComputerName
        {
            get
            {
                return this._computerName;
            }
            set
            {
                if (value == this._computerName)
                {
                    return;
                }
                this._computerName = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("ComputerName"));
            }
        }
        [SimpleProperty(Alias = "FIP", DbType = DbType.String)]
        public string IP
        {
            get
            {
                return this._ip;
            }
            set
            {
                if (value == this._ip)
                {
                    return;
                }
                this._ip = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("IP"));
            }
        }

        [SimpleProperty(Alias = "FOPERATIONDESC", DbType = DbType.String)]
        public string OperationDesc
        {
            get
            {
                return this._operationDesc;
            }
            set
            {
                if (value == this._operationDesc)
                {
                    return;
                }
                this._operationDesc = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("OperationDesc"));
            }
        }
        [SimpleProperty(Alias = "FTIME", DbType = DbType.DateTime)]
        public DateTime Time
        {
            get
            {
                return this._time;
            }
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs from the stored one
                // only in Kind counts as equal and raises no event.
                if (value.Equals(this._time))
                {
                    return;
                }
                this._time = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("Time"));
            }
        }
        /// <summary>
        /// The property is spelled RequstId while its column alias is FREQUESTID; the event string
        /// below uses the property spelling.
        /// </summary>
        [SimpleProperty(Alias = "FREQUESTID", DbType = DbType.String)]
        public string RequstId
        {
            get
            {
                return this._requstId;
            }
            set
            {
                if (value == this._requstId)
                {
                    return;
                }
                this._requstId = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("RequstId"));
            }
        }
    }

}
