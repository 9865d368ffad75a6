/*
 * Holds a list of receiver members as an ORM data entity and exposes its entity type through
 * IDataEntityBase.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    [Serializable]
    [DataEntityType]
    public class WarnMessageMembers : IDataEntityBase
    {
        /// <summary>
        /// Not serialized, so a deserialized copy starts with no cached type and rebuilds it on
        /// first request.
        /// </summary>
        [NonSerialized]
        private IDataEntityType _dtCache;
        private List<IMember> receivers = new List<IMember>();
        [CollectionProperty]
        public List<IMember> Receivers
        {
            get
            {
                return this.receivers;
            }
            set
            {
                this.receivers = value;
            }
        }

        
        /// <summary>
        /// Looks the type up once from the runtime type, so a subclass gets its own entity type,
        /// then returns the cached result on later calls.
        /// </summary>
        public IDataEntityType GetDataEntityType()
        {
            if (this._dtCache == null)
            {
                this._dtCache = OrmUtils.GetDataEntityType(base.GetType());
            }
            return this._dtCache;
        }

    }
}
