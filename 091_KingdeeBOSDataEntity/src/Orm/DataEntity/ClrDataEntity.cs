using System;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>An object that knows the entity (or collection owner) it belongs to.</summary>
    public interface IObjectWithParent
    {
        object Parent { get; set; }
    }

    /// <summary>
    /// Base of the .NET data-entity classes (properties marked [SimpleProperty] ...): gives them a
    /// data-entity state and their data-entity type.
    /// </summary>
    [Serializable]
    public abstract class ClrDataEntity : DataEntityBase
    {
        private BoolDataEntityState _state;

        public override DataEntityState DataEntityState
        {
            get
            {
                if (this._state == null)
                {
                    this._state = new BoolDataEntityState(this.GetDataEntityType().Properties, null, null, false);
                }
                return this._state;
            }
        }

        protected override IDataEntityType GetDataEntityTypeCore()
        {
            return OrmUtils.GetDataEntityType(this.GetType());
        }
    }
}
