/*
 * ORM-mapped header row of table T_HS_APPPLUGIN with a config id key, an action type, a plug-in
 * class name and a child collection of HsAppPlugInEntryObj rows. The constructor creates the
 * collection, so CfgEntrys is not null on a new instance. Setters store only changed values and
 * raise no notification.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    [Serializable]
    [DataEntityType(Alias = "T_HS_APPPLUGIN")]
    public class HsAppPlugInObj : ClrDataEntity
    {
        #region Private Fields

        /// <summary>
        /// Backs FCfgId, which maps to the key column FCONFIGID.
        /// </summary>
        private long _FCFGID;

        /// <summary>
        /// 操作类型<核算组织是共享，同一个成本计算类使用的HsAppPlugIn，执行的操作类型操作不一样
        /// </summary>
        private string _actionType;
        /// <summary>
        /// 扩展插件类名
        /// </summary>
        private string _plugIn;
        #endregion Private Fields

        #region Constructors

        public HsAppPlugInObj() : base()
        {
            // Callers can add entries right after construction; the public setter can still
            // replace the collection or set it to null.
            this.CfgEntrys = new DataEntityCollection<HsAppPlugInEntryObj>();
        }

        #endregion Constructors

        #region Public Properties

        [SimpleProperty(true, Alias = "FCONFIGID")]
        public long FCfgId
        {
            get
            {
                return this._FCFGID;
            }
            set
            {
                // Only stores a different value; no notification follows.
                if (value != this._FCFGID)
                {
                    this._FCFGID = value;
                }
            }
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        [SimpleProperty(Alias = "FACTIONTYPE")]
        public string ActionType
        {
            get
            {
                return this._actionType;
            }
            set
            {
                // Action type is free text; this class neither checks nor interprets it.
                if (value == this._actionType)
                {
                    return;
                }
                else
                {
                    this._actionType = value;

                }
            }
        }
        /// <summary>
        /// 扩展插件类名
        /// </summary>
        [SimpleProperty(Alias = "FPLUGIN")]
        public string PlugIn
        {
            get
            {
                return this._plugIn;
            }
            set
            {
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

        /// <summary>
        /// CollectionProperty marks the child collection for the ORM; assigning the auto-property
        /// replaces the instance the constructor created.
        /// </summary>
        [CollectionProperty()]
        public DataEntityCollection<HsAppPlugInEntryObj> CfgEntrys
        {
            get;
            set;
        }
        #endregion
    }
}
