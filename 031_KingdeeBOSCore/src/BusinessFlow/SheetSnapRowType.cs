/*
 * Defines the row level of a three-level snapshot schema for the ORM. It is a dynamic entity type
 * named SheetSnapRow, mapped by default to table t_BF_Snap_Row, and it registers its properties
 * while it is being constructed. A row holds scalar id and amount fields plus a Rules collection
 * whose items follow SheetSnapRuleType. Each rule in turn holds an SRS collection of
 * SheetSnapSRSType, so building one row type builds the whole tree.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow
{
    [Serializable]
    public partial class SheetSnapRowType : DynamicObjectType
    {
        /// <summary>
        /// Default table alias used by the parameterless constructor; the string constructor maps
        /// the same schema to another table.
        /// </summary>
        private const string DEFAULTTABLENAME = "t_BF_Snap_Row";
        private DynamicProperty _rowIdProperty;
        private DynamicProperty _snapIdProperty;
        private DynamicProperty _billInfoIdProperty;
        private DynamicProperty _sIdProperty;
        private DynamicProperty _tIdProperty;
        private DynamicProperty _amountsProperty;
        private DynamicProperty _rulesProperty;

        public DynamicProperty RowIdProperty
        {
            get
            {
                return this._rowIdProperty;
            }
        }

        public DynamicProperty SnapIdProperty
        {
            get
            {
                return this._snapIdProperty;
            }
        }

        public DynamicProperty BillInfoIdProperty
        {
            get
            {
                return this._billInfoIdProperty;
            }
        }

        public DynamicProperty SIdProperty
        {
            get
            {
                return this._sIdProperty;
            }
        }

        public DynamicProperty TIdProperty
        {
            get
            {
                return this._tIdProperty;
            }
        }

        public DynamicProperty AmountsProperty
        {
            get
            {
                return this._amountsProperty;
            }
        }

        public DynamicProperty RulesProperty
        {
            get
            {
                return this._rulesProperty;
            }
        }

        public SheetSnapRowType()
          : this(DEFAULTTABLENAME)
        { }

        /// <summary>
        /// Maps the type to the given table and registers its properties.
        /// </summary>
        public SheetSnapRowType(string tableName)
            : base("SheetSnapRow", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute { Alias = tableName })
        {
            // Runs after the base constructor has set the type name and table alias, so the
            // properties are registered before construction returns.
            this.CreateProperties();
        }

        private void CreateProperties()
        {
            // FRowId is built with SimplePropertyAttribute(true) and no Alias, unlike the other
            // simple properties, which each name their column.
            this._rowIdProperty = base.RegisterSimpleProperty("FRowId", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) });
            this._billInfoIdProperty = base.RegisterSimpleProperty("FBillInfoId", typeof(int), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FBillInfoId" } });
            // The property names SId and TId differ from their column aliases FSId and FTId,
            // unlike FBillInfoId and FAmounts, whose names match their columns.
            this._sIdProperty = base.RegisterSimpleProperty("SId", typeof(long), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FSId" } });
            this._tIdProperty = base.RegisterSimpleProperty("TId", typeof(long), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FTId" } });
            this._amountsProperty = base.RegisterSimpleProperty("FAmounts", typeof(string), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FAmounts" } });

            // A new SheetSnapRuleType is built for each row type, and its constructor builds its
            // own SheetSnapSRSType, so separately constructed row types do not share child
            // schemas.
            SheetSnapRuleType rowSnapRuleType = new SheetSnapRuleType();
            this._rulesProperty = base.RegisterCollectionProperty("Rules", rowSnapRuleType, null, new object[0]);
        }
    }
}
