/*
 * Configures a base-data field preset to look up form BD_FLEXITEMGROUP. The constructor sets
 * element type 60520 and builds the lookup object with its table T_BD_FLEXITEMGROUP, key column
 * fid, and number and name columns. It then registers FNumber and FName as referenced properties,
 * with name used for display and number for searching.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class FlexGroupField : BaseDataField
    {
        public FlexGroupField() : this("")
        {
        }

        public FlexGroupField(string key) : base(key)
        {
            this.ElementType = 60520;
            this.LookUpType = LookUpObject.LookUpType_Base;
            // RefProperties is replaced with a new empty collection before the two references
            // below are added, so whatever the base constructor put there is discarded.
            this.RefProperties = new BaseDataFieldRefPropertyCollection{};
            // This id must stay equal to the lookup object's Id below and to the DefaultValue
            // attribute on LookUpObjectID.
            this.LookUpObjectID = "F0B25606-6027-4004-8D97-835BAEDD5FBB";
            LookUpObject baseDataFieldLookUpObject = new LookUpObject()
            {
                FormId = "BD_FLEXITEMGROUP",
                Id = "F0B25606-6027-4004-8D97-835BAEDD5FBB",
                Name = Resource.ResManager.LoadKDString("维度组", "002022030011809", Resource.SubSystemType.BOS),
                NumberFieldName = "FNumber",
                NameFieldName = "FName",
                PkFieldName = "fid",
                TableName = "T_BD_FLEXITEMGROUP"
            };
            this.LookUpObject = baseDataFieldLookUpObject;
            // The name column is displayed and the number column is searched. Both are also
            // registered as referenced properties just below, so their values are available on the
            // field.
            this.SrcDisplayFieldName = "FName";
            this.SrcFindFieldName = "FNumber";
            this.RefProperties.Add(new BaseDataFieldRefProperty("FNumber", "FNumber"));
            this.RefProperties.Add(new BaseDataFieldRefProperty("FName", "FName"));
        }

        [SimpleProperty]
        [System.ComponentModel.DefaultValue("F0B25606-6027-4004-8D97-835BAEDD5FBB")]
        public override string LookUpObjectID
        {
            // An auto-property overriding the base, so the value lives in this class's own backing
            // field rather than in the base implementation.
            get;
            set;
        }

        [SimpleProperty]
        [System.ComponentModel.DefaultValue(60520)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// Adds no behavior and returns the base type unchanged.
        /// </summary>
        public override Type GetPropertyType()
        {
            return base.GetPropertyType();
        }
    }
}
