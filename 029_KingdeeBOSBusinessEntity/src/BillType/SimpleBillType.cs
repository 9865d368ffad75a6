/*
 * Defines a small standalone dynamic type, "SimpleBillType", with an Id, a Number, a nullable
 * IsDefault flag and a BillTypePara object. A view class reads and writes those four values
 * through the registered property objects. Create makes an empty instance of that type, and any
 * other DynamicObject can also be wrapped through the constructor or the implicit cast.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.BusinessEntity.BillType
{
    [Serializable]
    public class SimpleBillType : DynamicObjectView
    {
        #region New SimpleBillType
        /// <summary>
        /// Nothing is assigned here, so callers set Id and the other values afterwards.
        /// </summary>
        public static SimpleBillType Create()
        {
            SimpleBillType result = new SimpleBillType(new DynamicObject(BillTypeType));
            return result;
        }

        #endregion
        #region PropertyDefine
        /// <summary>
        /// Static initializers run in textual order, so this type must stay ahead of the property
        /// fields that register on it.
        /// </summary>
        public static readonly DynamicObjectType BillTypeType = new DynamicObjectType("SimpleBillType",
                                                                        null,
                                                                        null,
                                                                        DataEntityTypeFlag.None);
        public static DynamicProperty IdProperty =
                                        BillTypeType.RegisterSimpleProperty("Id", typeof(string),
                                                                          null,
                                                                          false);
        public static DynamicProperty NumberProperty =
                                  BillTypeType.RegisterSimpleProperty("Number", typeof(string),
                                                                    null,
                                                                    false);
        /// <summary>
        /// Registered as bool?, so the flag has three states: true, false, or null when never set.
        /// </summary>
        public static DynamicProperty IsDefaultProperty =
                                        BillTypeType.RegisterSimpleProperty("IsDefault", typeof(bool?),
                                                                          null,
                                                                          false);
        /// <summary>
        /// Registered through RegisterSimpleProperty with type DynamicObject, so the whole nested
        /// object is held as one property value.
        /// </summary>
        public static DynamicProperty BillTypeParaProperty =
                                        BillTypeType.RegisterSimpleProperty("BillTypePara", typeof(DynamicObject),
                                                                          null,
                                                                          false);

        #endregion
        public static implicit operator SimpleBillType(DynamicObject obj)
        {
            return new SimpleBillType(obj);
        }

        public SimpleBillType(DynamicObject obj)
            : base(obj)
        {

        }
        public string Id
        {
            // Reads the value once to test for null and again to return it; a missing value
            // returns null. Number, IsDefault and BillTypePara follow the same pattern.
            get
            {
                if (IdProperty.GetValue(this.DataEntity) != null)
                {
                    return (string)IdProperty.GetValue(this.DataEntity);
                }
                return null;
            }
            set
            {
                IdProperty.SetValue(this.DataEntity, value);
            }
        }
        public string Number
        {
            get
            {
                if (NumberProperty.GetValue(this.DataEntity) != null)
                {
                    return (string)NumberProperty.GetValue(this.DataEntity);
                }
                return null;
            }
            set
            {
                NumberProperty.SetValue(this.DataEntity, value);
            }
        }
        public bool? IsDefault
        {
            get
            {
                if (IsDefaultProperty.GetValue(this.DataEntity) != null)
                {
                    return (bool?)IsDefaultProperty.GetValue(this.DataEntity);
                }
                return null;
            }
            // Assigning null stores null, which the getter reports back as null rather than false.
            set
            {
                IsDefaultProperty.SetValue(this.DataEntity, value);
            }
        }
        public DynamicObject BillTypePara
        {
            get
            {
                if (BillTypeParaProperty.GetValue(this.DataEntity) != null)
                {
                    return (DynamicObject)BillTypeParaProperty.GetValue(this.DataEntity);
                }
                return null;
            }
            set
            {
                BillTypeParaProperty.SetValue(this.DataEntity, value);
            }
        }
    }
}
