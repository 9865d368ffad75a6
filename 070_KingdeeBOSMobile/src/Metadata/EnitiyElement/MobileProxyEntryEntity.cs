/*
 * Describes a mobile entry entity that can be linked to a source entry entity. SourceEntityKey
 * reports the linked entity's key whenever SourceEntryEntity is set and otherwise falls back to
 * the stored string. EntryDetailFormId holds the detail form identifier.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Mobile.Metadata.EnitiyElement
{
    /// <summary>
    /// 移动分录实体
    /// </summary>
    [Serializable()]
    public class MobileProxyEntryEntity : EntryEntity
    {
        public MobileProxyEntryEntity()
            : this("")
        {
        }

        public MobileProxyEntryEntity(String key)
            : base(key)
        {
        }

        #region properties
        /// <summary>
        /// Backing value for SourceEntityKey, read only while no SourceEntryEntity object is
        /// assigned.
        /// </summary>
        private string _sourceEntityKey;

        /// <summary>
        /// 移动基础资料字段的源实体标识
        /// <br/>
        /// 指向当前实体中的另一实体元数据主键（例如移动单据体中的服务标签）
        /// </summary>
        [SimpleProperty]
        public String SourceEntityKey
        {
            get
            {
                // The live reference wins: with SourceEntryEntity keyed "A" and "B" stored here,
                // the getter returns "A".
                if (this.SourceEntryEntity != null)
                {
                    return this.SourceEntryEntity.Key;
                }

                return this._sourceEntityKey;
            }

            // Setting the key does not touch SourceEntryEntity, so a later read may still return
            // the linked entity's key.
            set { this._sourceEntityKey = value; }
        }

        /// <summary>
        /// 移动分录的源分录
        /// </summary>
        public EntryEntity SourceEntryEntity
        {
            get;
            set;
        }

        /// <summary>
        /// 移动端详情表单标识
        /// </summary>
        [SimpleProperty]
        public string EntryDetailFormId { get; set; }
        #endregion
    }
}
