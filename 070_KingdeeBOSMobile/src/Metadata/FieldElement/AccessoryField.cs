/*
 * A serializable Field subtype whose constructors stamp element type 1211 and field type 231 onto
 * the base field, with ElementType re-exposed as an ORM simple property.
 */
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    [global::System.Serializable]
    public class AccessoryField : Kingdee.BOS.Core.Metadata.FieldElement.Field
    {

        public AccessoryField() : this("") { }

        public AccessoryField(string key) : base(key)
        {
            this.ElementType = 1211;
            this.FieldType = 231;
        }
        [Kingdee.BOS.Orm.DataEntity.SimpleProperty]
        [DefaultValue(1211)]
        public override int ElementType { get { return base.ElementType; } set { base.ElementType = value; } }
    }
}
