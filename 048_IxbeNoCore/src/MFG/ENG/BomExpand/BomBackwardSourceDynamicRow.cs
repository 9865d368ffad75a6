/*
 * Defines the dynamic entity type for BOM expand source rows and wraps its DynamicObject instances
 * with typed long accessors for the auxiliary property id and the material id. The type and its
 * properties live in static fields shared by every wrapper, CreateInstance builds new objects of
 * that type, and the implicit conversion lets a raw DynamicObject stand in for a wrapper.
 */
namespace IxbeNo.Core.MFG.ENG.BomExpand
{
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Util;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using System;

    public class BomBackwardSourceDynamicRow : IdView
    {
        /// <summary>
        /// One type shared by all rows, built on IdView.IdViewType, whose alias ties it to the
        /// T_ENG_BomExpandSource table.
        /// </summary>
        protected static DynamicObjectType DynamicObjectType = new DynamicObjectType("BomExpandSource", IdView.IdViewType, null, 0, new object[] { new DataEntityTypeAttribute { Alias="T_ENG_BomExpandSource" } });
        /// <summary>
        /// Static initializers run in textual order, so the type exists before these registrations,
        /// and each alias names the column.
        /// </summary>
        public static readonly DynamicProperty AuxPropIdProperty = DynamicObjectType.RegisterSimpleProperty("AuxPropId", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias="FAUXPROPID" } });
        public static readonly DynamicProperty MaterialId_IdProperty = DynamicObjectType.RegisterSimpleProperty("MaterialId_Id", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias="FMATERIALID" } });

        /// <summary>
        /// Registers only when the name is absent, so a repeated name returns the existing property
        /// and ignores the new type, default and attributes.
        /// </summary>
        public static DynamicProperty RegisterSimpleProperty(string name, Type propertyType, object defaultValue = null, bool isReadonly = false, params object[] attributes)
        {
            DynamicProperty property;
            DynamicObjectType.Properties.TryGetValue(name, out property);
            if (property == null)
            {
                property = DynamicObjectType.RegisterSimpleProperty(name, propertyType, defaultValue, isReadonly, attributes);
            }
            return property;
        }

        public static DynamicObject CreateInstance()
        {
            return (DynamicObjectType.CreateInstance() as DynamicObject);
        }

        public BomBackwardSourceDynamicRow(DynamicObject obj) : base(obj)
        {
        }

        public BomBackwardSourceDynamicRow(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
        {
        }

        public static implicit operator BomBackwardSourceDynamicRow(DynamicObject obj)
        {
            // A null object converts to null, not to a wrapper around null.
            if (obj != null)
            {
                return new BomBackwardSourceDynamicRow(obj);
            }
            return null;
        }

        public long AuxPropId
        {
            get
            {
                // The stored value is unboxed straight to long, so it must hold a boxed long.
                return (long) AuxPropIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(AuxPropIdProperty, "FAuxPropId", base.DataEntity, value);
            }
        }

        public long MaterialId_Id
        {
            get
            {
                return (long) MaterialId_IdProperty.GetValue(base.DataEntity);
            }
            set
            {
                base.SetValue(MaterialId_IdProperty, "FMaterialId", base.DataEntity, value);
            }
        }
    }

}
