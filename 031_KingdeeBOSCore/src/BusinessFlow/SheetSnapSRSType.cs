/*
 * Defines the leaf level of the snapshot schema. It is an ORM entity type named SheetSnapSRS,
 * mapped by default to t_BF_Snap_RValue and used as the item type of a rule's SRS collection. Each
 * item holds a long FSRsId, a decimal value, a source table name and a long SId. It registers no
 * collection, so the tree ends here.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow
{
    [Serializable]
    public partial class SheetSnapSRSType : DynamicObjectType
    {
        /// <summary>
        /// The table name ends in RValue while the type name is SheetSnapSRS; the base constructor
        /// sets the name and the table alias separately.
        /// </summary>
        private const string DEFAULTTABLENAME = "t_BF_Snap_RValue";
        private DynamicProperty _sRSIdProperty;
        private DynamicProperty _rulePKIdProperty;
        private DynamicProperty _rValueProperty;
        private DynamicProperty _sTableNameProperty;
        private DynamicProperty _fSIdProperty;

        public DynamicProperty SRSIdProperty
        {
            get
            {
                return this._sRSIdProperty;
            }
        }

        public DynamicProperty RulePKIdProperty
        {
            get
            {
                return this._rulePKIdProperty;
            }
        }

        public DynamicProperty RValueProperty
        {
            get
            {
                return this._rValueProperty;
            }
        }

        public DynamicProperty STableNameProperty
        {
            get
            {
                return this._sTableNameProperty;
            }
        }

        public DynamicProperty FSIdProperty
        {
            get
            {
                return this._fSIdProperty;
            }
        }

        public SheetSnapSRSType()
          : this(DEFAULTTABLENAME)
        { }

        /// <summary>
        /// Maps the type to the given table and registers its properties.
        /// </summary>
        public SheetSnapSRSType(string tableName)
            : base("SheetSnapSRS", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute { Alias = tableName })
        {
            this.CreateProperties();
        }

        private void CreateProperties()
        {
            this._sRSIdProperty = base.RegisterSimpleProperty("FSRsId", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) });
            // Decimal keeps values in exact base-10 form, without binary floating-point rounding.
            this._rValueProperty = base.RegisterSimpleProperty("RValue", typeof(decimal), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FRValue" } });
            this._sTableNameProperty = base.RegisterSimpleProperty("FSTableName", typeof(string), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FSTableName" } });
            // Registers the same property name and column pair, SId to FSId, that SheetSnapRowType
            // uses, though here the field and getter carry an F prefix.
            this._fSIdProperty = base.RegisterSimpleProperty("SId", typeof(long), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FSId" } });
        }        
    }
}
