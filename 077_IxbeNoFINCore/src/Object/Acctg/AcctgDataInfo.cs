/*
 * Maps one row of T_CB_ACCTGINFO to an ORM data entity holding a business system, accounting
 * organization and policy name, year, period, period close date and cloud type. Every property
 * follows the same pattern: a backing field with a default, and a setter that returns early when
 * the new value equals the stored one. Otherwise the setter stores the value and raises
 * PropertyChanged with the property's name, so change tracking sees only real changes.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>
    ///     核算缓存对象
    /// </summary>
    [Serializable, DataEntityType(Alias = "T_CB_ACCTGINFO")]
    public class AcctgDataInfo : ClrDataEntity
    {
        /// <summary>
        /// Id is the only property marked as primary key in its SimpleProperty attribute and maps
        /// to FID; it stays 0 until assigned.
        /// </summary>
        private long _Id = 0;

        /// <summary>
        ///     ID
        /// </summary>
        [SimpleProperty(true, Alias = "FID")]
        public long Id
        {
            get { return _Id; }
            set
            {
                // Assigning the same value raises no event, so setting 0 on a fresh entity does
                // nothing.
                if (value == this._Id)
                    return;
                this._Id = value;
                // The string passed must match the property name exactly, or listeners watching Id
                // will miss the change.
                base.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }

        /// <summary>
        ///     业务系统
        /// </summary>
        private string _acctgSysName = null;

        /// <summary>
        ///     业务系统
        /// </summary>
        [SimpleProperty(false, Alias = "FACCTGSYSNAME")]
        public string AcctgSysName
        {
            get { return _acctgSysName; }
            set
            {
                // String equality compares contents, so an equal but separate string instance
                // raises nothing, and null to null is skipped as well.
                if (value == this._acctgSysName)
                    return;
                this._acctgSysName = value;
                base.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AcctgSysName"));
            }
        }

        /// <summary>
        ///     核算组织
        /// </summary>
        private string _acctgOrgName = null;

        /// <summary>
        ///     核算组织
        /// </summary>
        [SimpleProperty(false, Alias = "FACCTGORGNAME")]
        public string AcctgOrgName
        {
            get { return _acctgOrgName; }
            set
            {
                if (value == this._acctgOrgName)
                    return;
                this._acctgOrgName = value;
                base.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AcctgOrgName"));
            }
        }

        /// <summary>
        ///     会计政策
        /// </summary>
        private string _acctgPolicyName = null;

        /// <summary>
        ///     会计政策
        /// </summary>
        [SimpleProperty(false, Alias = "FACCTGPOLICYNAME")]
        public string AcctgPolicyName
        {
            get { return _acctgPolicyName; }
            set
            {
                if (value == this._acctgPolicyName)
                    return;
                this._acctgPolicyName = value;
                base.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("AcctgPolicyName"));
            }
        }

        /// <summary>
        ///     年
        /// </summary>
        private int _year = 0;

        /// <summary>
        ///     年
        /// </summary>
        [SimpleProperty(false, Alias = "FYEAR")]
        public int Year
        {
            get { return _year; }
            set
            {
                // Year and Period have no range check; any int, including 0 or 13, is stored.
                if (value == this._year)
                    return;
                this._year = value;
                base.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Year"));
            }
        }

        /// <summary>
        ///     期间
        /// </summary>
        private int _period = 0;

        /// <summary>
        ///     期间
        /// </summary>
        [SimpleProperty(false, Alias = "FPERIOD")]
        public int Period
        {
            get { return _period; }
            set
            {
                if (value == this._period)
                    return;
                this._period = value;
                base.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Period"));
            }
        }

        /// <summary>
        ///     期间结束日
        /// </summary>
        private DateTime _dateTime = new DateTime();
        /// <summary>
        ///     期间结束日
        /// </summary>
        [SimpleProperty(false, Alias = "FCLOSEDATE")]
        public DateTime CloseDate
        {
            // The backing field starts at DateTime's default, 0001-01-01, so an entity never given
            // a close date holds that value rather than null.
            get { return _dateTime; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // counts as unchanged and raises no event.
                if (value == this._dateTime)
                    return;
                this._dateTime = value;
                base.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CloseDate"));
            }
        }

        /// <summary>
        ///     云类型
        /// </summary>
        private string _publicCloudType = null;

        /// <summary>
        ///     云类型
        /// </summary>
        [SimpleProperty(false, Alias = "FPUBLICCLOUDTYPE")]
        public string PublicCloudType
        {
            get { return _publicCloudType; }
            set
            {
                if (value == this._publicCloudType)
                    return;
                this._publicCloudType = value;
                base.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("PublicCloudType"));
            }
        }
    }
}
