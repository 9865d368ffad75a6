/*
 * ORM-mapped row of table T_HS_APPPLUGINENTRY: an entry id and a config id, an enabled flag stored
 * as a one-character fixed-length string, a policy type string and a plug-in class name string.
 * HsAppPlugInObj holds these rows in its CfgEntrys collection. Setters store only a changed value
 * and, unlike AcctgPerformance, raise no PropertyChanged.
 */
using System;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    [Serializable]
    [DataEntityType(Alias = "T_HS_APPPLUGINENTRY")]
    public class HsAppPlugInEntryObj : ClrDataEntity
    {
        #region Private Fields

        /// <summary>
        /// _configId uses the same FCONFIGID alias as HsAppPlugInObj.FCfgId.
        /// </summary>
        private long _configId;
        private long _entryId;
        /// <summary>
        /// 是否启用
        /// </summary>
        private Boolean _isEnable;
        /// <summary>
        /// 业务触发点类型
        /// </summary>
        private string _policyType;
        /// <summary>
        /// 扩展插件类名
        /// </summary>
        private string _plugIn;
        #endregion Private Fields

        #region Constructors

        public HsAppPlugInEntryObj() : base()
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Both EntryId and ConfigID pass the key flag true, so both FENTRYID and FCONFIGID are
        /// marked as key columns.
        /// </summary>
        [SimpleProperty(true, Alias = "FENTRYID")]
        public long EntryId
        {
            get
            {
                return this._entryId;
            }
            set
            {
                // The inequality check only skips a store of the same value; without a
                // notification it has no other effect.
                if (value != this._entryId)
                {
                    this._entryId = value;
                }
            }
        }
        [SimpleProperty(true, Alias = "FCONFIGID")]
        public long ConfigID
        {
            get
            {
                return this._configId;
            }
            set
            {
                // Any long, including 0, is accepted.
                if (value != this._configId)
                {
                    this._configId = value;
                }
            }
        }
        /// <summary>
        /// 是否启用
        /// </summary>
        [SimpleProperty(Alias = "FISENABLE", DbType = System.Data.DbType.StringFixedLength, Size = 1)]
        public Boolean IsEnable
        {
            get
            {
                return this._isEnable;
            }
            set
            {
                // The mapping declares a fixed-length string of size 1 for this bool, so it is
                // stored as a single character; the ORM converts between bool and that character.
                if (value == this._isEnable)
                {
                    return;
                }
                else
                {
                    this._isEnable = value;

                }
            }
        }
        /// <summary>
        /// 业务触发点类型
        /// </summary>
        [SimpleProperty(Alias = "FPOLICYTYPE", DbType = System.Data.DbType.StringFixedLength)]
        public string PolicyType
        {
            get
            {
                return this._policyType;
            }
            set
            {
                // No length or value check: any string, including null, is stored as given.
                if (value == this._policyType)
                {
                    return;
                }
                else
                {
                    this._policyType = value;

                }
            }
        }
        /// <summary>
        /// 扩展插件类名
        /// </summary>
        [SimpleProperty(Alias = "FPLUGIN", DbType = System.Data.DbType.StringFixedLength)]
        public string PlugIn
        {
            get
            {
                return this._plugIn;
            }
            set
            {
                // PlugIn holds a class name as text only; nothing here loads or checks it.
                if (value == this._plugIn)
                {
                    return;
                }
                else
                {
                    this._plugIn = value;

                }
            }
        }
        #endregion
    }
}
