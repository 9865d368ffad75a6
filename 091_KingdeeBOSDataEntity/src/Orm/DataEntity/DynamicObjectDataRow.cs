using System;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS
{
    /// <summary>A row of data read by column name.</summary>
    public interface IDataRow
    {
        object this[string fieldName] { get; }

        bool ColumnContains(string fieldName);
    }
}

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>A DynamicObject seen as a data row: its properties are the columns.</summary>
    public class DynamicObjectDataRow : IDataRow
    {
        /// <summary>The type of the row (of its object once one is set).</summary>
        protected DynamicObjectType dt;
        private DynamicObject _dynamicObject;

        public DynamicObjectDataRow(DynamicObject dynamicObject)
        {
            this.DynamicObject = dynamicObject;
        }

        public DynamicObjectDataRow(DynamicObjectType dt)
        {
            this.dt = dt;
        }

        /// <summary>The object the row reads (may be replaced to move the row on).</summary>
        public DynamicObject DynamicObject
        {
            get { return this._dynamicObject; }
            set
            {
                this._dynamicObject = value;
                if (value != null)
                {
                    this.dt = value.DynamicObjectType;
                }
            }
        }

        public DynamicObjectType DynamicObjectType
        {
            get { return this.dt; }
        }

        /// <summary>The value of the column; null when the row has no object.</summary>
        public virtual object this[string fieldName]
        {
            get { return this._dynamicObject == null ? null : this._dynamicObject[fieldName]; }
        }

        public virtual bool ColumnContains(string fieldName)
        {
            return this.dt != null && this.dt.Properties.ContainsKey(fieldName);
        }
    }
}
