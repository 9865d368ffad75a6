using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>An object that knows its data-entity type.</summary>
    public interface IDataEntityBase
    {
        IDataEntityType GetDataEntityType();
    }

    public static class DataEntityBaseExtension
    {
        /// <summary>A copy of the entity with all it holds (OrmUtils.Clone).</summary>
        public static object Clone(this IDataEntityBase dataEntity, bool onlyDbProperty, bool clearPrimaryKeyValue)
        {
            return OrmUtils.Clone(dataEntity, onlyDbProperty, clearPrimaryKeyValue);
        }
    }

    /// <summary>A value kept per language (LCID).</summary>
    public interface ILocaleValue : IEnumerable<KeyValuePair<int, string>>
    {
        string this[int localeId] { get; set; }
        int Count { get; }
    }

    /// <summary>A data entity with a state (dirty flags, loaded from database) and a parent.</summary>
    [Serializable]
    public abstract class DataEntityBase : IDataEntityBase
    {
        private object _parent;

        /// <summary>The entity (or collection owner) this one belongs to.</summary>
        public object Parent
        {
            get { return this._parent; }
            set { this._parent = value; }
        }

        public abstract DataEntityState DataEntityState { get; }

        public IDataEntityType GetDataEntityType()
        {
            return this.GetDataEntityTypeCore();
        }

        protected abstract IDataEntityType GetDataEntityTypeCore();
    }

    /// <summary>The state of a data entity: whether it came from the database and which properties changed.</summary>
    [Serializable]
    public abstract class DataEntityState
    {
        public virtual bool FromDatabase { get; set; }

        /// <summary>True when any property changed.</summary>
        public abstract bool DataEntityDirty { get; }

        /// <summary>Marks every property changed (true) or unchanged (false).</summary>
        public abstract void SetDirty(bool newValue);

        public IEnumerable<IDataEntityProperty> GetDirtyProperties()
        {
            return this.GetDirtyProperties(false);
        }

        /// <summary>The changed properties; with includehasDefault also those holding a default value.</summary>
        public abstract IEnumerable<IDataEntityProperty> GetDirtyProperties(bool includehasDefault);

        /// <summary>The keys of the rows this entity had when it was loaded (used to find deleted rows).</summary>
        public PkSnapshotSet PkSnapSet { get; set; }

        internal PkSnapshotSet PkSnapshotSet
        {
            get { return this.PkSnapSet; }
            set { this.PkSnapSet = value; }
        }
    }

    /// <summary>Dirty flags kept as one bit per property.</summary>
    [Serializable]
    public class BoolDataEntityState : DataEntityState
    {
        private IDataEntityPropertyCollection _properties;
        private BitArray _dirtyArray;

        public BoolDataEntityState(IDataEntityPropertyCollection properties, BitArray dirtyArray, PkSnapshotSet pkSnapshotSet, bool fromDatabase)
        {
            this._properties = properties;
            this._dirtyArray = dirtyArray;
            this.PkSnapSet = pkSnapshotSet;
            this.FromDatabase = fromDatabase;
        }

        public IDataEntityPropertyCollection Properties
        {
            get { return this._properties; }
        }

        /// <summary>The flags, one per property in property order.</summary>
        public bool[] DirtyArray
        {
            get
            {
                int count = this._properties == null ? 0 : this._properties.Count;
                bool[] result = new bool[count];
                for (int i = 0; i < count && this._dirtyArray != null && i < this._dirtyArray.Length; i++)
                {
                    result[i] = this._dirtyArray[i];
                }
                return result;
            }
        }

        public override bool DataEntityDirty
        {
            get
            {
                if (this._dirtyArray == null)
                {
                    return false;
                }
                foreach (bool b in this._dirtyArray)
                {
                    if (b)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private void Ensure(int count)
        {
            if (this._dirtyArray == null)
            {
                this._dirtyArray = new BitArray(Math.Max(count, 1));
            }
            else if (this._dirtyArray.Length < count)
            {
                this._dirtyArray.Length = count;
            }
        }

        internal void SetDirty(int ordinal, bool value)
        {
            if (ordinal < 0)
            {
                return;
            }
            this.Ensure(Math.Max(ordinal + 1, this._properties == null ? 0 : this._properties.Count));
            this._dirtyArray[ordinal] = value;
        }

        public override void SetDirty(bool newValue)
        {
            this.Ensure(this._properties == null ? 0 : this._properties.Count);
            this._dirtyArray.SetAll(newValue);
        }

        public override IEnumerable<IDataEntityProperty> GetDirtyProperties(bool includehasDefault)
        {
            List<IDataEntityProperty> result = new List<IDataEntityProperty>();
            if (this._properties == null)
            {
                return result;
            }
            for (int i = 0; i < this._properties.Count; i++)
            {
                IDataEntityProperty p = this._properties[i];
                bool dirty = this._dirtyArray != null && i < this._dirtyArray.Length && this._dirtyArray[i];
                if (dirty || (includehasDefault && p.HasDefaultValue))
                {
                    result.Add(p);
                }
            }
            return result;
        }

        /// <summary>Positions of the changed properties.</summary>
        private int[] GetDirtyFlags()
        {
            List<int> result = new List<int>();
            if (this._dirtyArray != null)
            {
                for (int i = 0; i < this._dirtyArray.Length; i++)
                {
                    if (this._dirtyArray[i])
                    {
                        result.Add(i);
                    }
                }
            }
            return result.ToArray();
        }
    }

    /// <summary>The primary keys that the rows of one table had when the entity was loaded.</summary>
    [Serializable]
    public class PkSnapshot
    {
        public string TableName { get; set; }

        public object[] Oids { get; set; }

        /// <summary>Name of the entity (collection property) the rows belong to.</summary>
        public string EntityName { get; set; }
    }

    /// <summary>The snapshots of an entity's loaded keys, one per table.</summary>
    [Serializable]
    public class PkSnapshotSet
    {
        private readonly List<PkSnapshot> _snapshots = new List<PkSnapshot>();

        public PkSnapshotSet()
        {
        }

        public PkSnapshotSet(int capacity)
        {
            this._snapshots.Capacity = capacity;
        }

        public List<PkSnapshot> Snapshots
        {
            get { return this._snapshots; }
        }

        public void Add(PkSnapshot snapshot)
        {
            this._snapshots.Add(snapshot);
        }

        public PkSnapshot this[string tableName]
        {
            get { return this._snapshots.FirstOrDefault(s => string.Equals(s.TableName, tableName, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
