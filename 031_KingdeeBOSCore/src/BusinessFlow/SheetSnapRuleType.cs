/*
 * Defines the middle level of the snapshot schema, an ORM entity type named SheetSnapRule that is
 * mapped by default to t_BF_Snap_Rule. Its properties are registered in the constructor. A rule
 * holds a long FRulePKId, an int rule info id, two operation strings and a value info string, plus
 * an SRS collection whose items follow SheetSnapSRSType. SheetSnapRowType uses this type as the
 * item type of its Rules collection, so each rule sits under a row and owns its own SRS items.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow
{
    [Serializable]
    public partial class SheetSnapRuleType : DynamicObjectType
    {
        /// <summary>
        /// Default table alias; SheetSnapRowType builds this type through the parameterless
        /// constructor, so rules nested in a row use this table unless another constructor is
        /// chosen.
        /// </summary>
        private const string DEFAULTTABLENAME = "t_BF_Snap_Rule";
        private DynamicProperty _rulePKIdProperty;
        private DynamicProperty _rowIdProperty;
        private DynamicProperty _ruleInfoIdProperty;
        private DynamicProperty _curOperProperty;
        private DynamicProperty _hisOperProperty;
        private DynamicProperty _rValueInfosProperty;
        private DynamicProperty _sRSProperty;

        public DynamicProperty RulePKIdProperty
        {
            get
            {
                return this._rulePKIdProperty;
            }
        }

        public DynamicProperty FRowIdProperty
        {
            get
            {
                return this._rowIdProperty;
            }
        }

        public DynamicProperty FRuleInfoIdProperty
        {
            get
            {
                return this._ruleInfoIdProperty;
            }
        }

        public DynamicProperty CurOperProperty
        {
            get
            {
                return this._curOperProperty;
            }
        }

        public DynamicProperty HisOperProperty
        {
            get
            {
                return this._hisOperProperty;
            }
        }

        public DynamicProperty RValueInfosProperty
        {
            get
            {
                return this._rValueInfosProperty;
            }
        }

        public DynamicProperty SRSProperty
        {
            get
            {
                return this._sRSProperty;
            }
        }

        public SheetSnapRuleType()
          : this(DEFAULTTABLENAME)
        { }

        /// <summary>
        /// Maps the type to the given table and registers its properties.
        /// </summary>
        public SheetSnapRuleType(string tableName)
            : base("SheetSnapRule", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute { Alias = tableName })
        {
            this.CreateProperties();
        }

        private void CreateProperties()
        {
            // FRulePKId gets SimplePropertyAttribute(true) and no Alias, while every other simple
            // property here names its column through Alias.
            this._rulePKIdProperty = base.RegisterSimpleProperty("FRulePKId", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) });
            this._ruleInfoIdProperty = base.RegisterSimpleProperty("FRuleInfoId", typeof(int), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FRuleInfoId" } });
            // CurOper and HisOper drop the F prefix that their columns FCurOper and FHisOper keep,
            // so the property name and the column name differ.
            this._curOperProperty = base.RegisterSimpleProperty("CurOper", typeof(string), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FCurOper" } });
            this._hisOperProperty = base.RegisterSimpleProperty("HisOper", typeof(string), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FHisOper" } });
            // FRuleInfoId and FRValueInfos keep names equal to their columns. FRValueInfos is a
            // single string, while the individual values are stored as decimals in the SRS items.
            this._rValueInfosProperty = base.RegisterSimpleProperty("FRValueInfos", typeof(string), null, false, new object[] { new SimplePropertyAttribute() { Alias = "FRValueInfos" } });
       
            // Each rule type builds its own SheetSnapSRSType, so the SRS item schema is created
            // along with the rule schema.
            SheetSnapSRSType ruleSnapSRSType = new SheetSnapSRSType();
            this._sRSProperty = base.RegisterCollectionProperty("SRS", ruleSnapSRSType, null, new object[0]);
        }
    }
}
