using System;
using System.ComponentModel;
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
    public abstract class ClrDataEntity : DataEntityBase, INotifyPropertyChanged
    {
        [NonSerialized]
        private BoolDataEntityState _state;
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this._propertyChanged += value; }
            remove { this._propertyChanged -= value; }
        }

        /// <summary>Called by the property setters: marks the property dirty and tells the listeners.</summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            IDataEntityPropertyCollection properties = this.GetDataEntityType().Properties;
            IDataEntityProperty property;
            if (e != null && properties.TryGetValue(e.PropertyName, out property))
            {
                ((BoolDataEntityState)this.DataEntityState).SetDirty(property.Ordinal, true);
            }
            PropertyChangedEventHandler handler = this._propertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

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

    /// <summary>Base of objects that tell their listeners when a property changed.</summary>
    [Serializable]
    public abstract class BindableObject : INotifyPropertyChanged
    {
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this._propertyChanged += value; }
            remove { this._propertyChanged -= value; }
        }

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this._propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
