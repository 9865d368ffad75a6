/*
 * Gives typed access to one enumeration entry held in a DynamicObject. The entry's schema is built
 * once in the static constructor and mapped to table T_META_FORMENUMITEM. Each property reads and
 * writes through one of the static DynamicProperty descriptors, so every EnumItem shares the same
 * type and only the wrapped DataEntity differs. An instance can come from the parameterless
 * constructor, which creates a fresh object of EnumItemType. It can also come from an existing
 * DynamicObject, through the constructor or the implicit conversion.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Data;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 系统枚举值
    /// </summary>
    [Serializable]
    public class EnumItem : DynamicObjectView
    {
        #region Field
        /// <summary>
        /// EnumItemType
        /// </summary>
        public static readonly DynamicObjectType EnumItemType;

        /// <summary>
        /// EnumIdProperty
        /// </summary>
        public static readonly DynamicProperty EnumIdProperty;

        /// <summary>
        /// ValueProperty
        /// </summary>
        public static readonly DynamicProperty ValueProperty;

        /// <summary>
        /// NameProperty
        /// </summary>
        public static readonly DynamicProperty NameProperty;

        /// <summary>
        /// SeqProperty
        /// </summary>
        public static readonly DynamicProperty SeqProperty;

        /// <summary>
        /// InvalidProperty
        /// </summary>
        public static readonly DynamicProperty InvalidProperty;

        /// <summary>
        /// 是否预置值
        /// </summary>
        public static readonly DynamicProperty IsSysPreSetProperty;
        #endregion

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        public EnumItem() : this(new DynamicObject(EnumItemType))
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj"></param>
        public EnumItem(DynamicObject obj) : base(obj) { }
        #endregion

        #region Implicit
        /// <summary>
        /// 隐式类型转化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static implicit operator EnumItem(DynamicObject obj)
        {
            // Wraps the given object in a new view, so a DynamicObject can be passed wherever an
            // EnumItem is expected.
            return new EnumItem(obj);
        }
        #endregion

        #region Property
        /// <summary>
        /// 枚举ID
        /// </summary>
        public string EnumId
        {
            get
            {
                // Plain cast, so the stored value must be a string or null.
                return (string)EnumIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                EnumIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            get
            {
                return (string)ValueProperty.GetValue(this.DataEntity);
            }
            set
            {
                ValueProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 显示名
        /// </summary>
        public LocaleValue Caption
        {
            get
            {
                // The property was registered through LocaleHelper, so its stored value is read
                // back as a LocaleValue holding the caption per language.
                return (LocaleValue)NameProperty.GetValue(this.DataEntity);
            }
            set
            {
                NameProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Seq
        {
            get
            {
                // Convert.ToInt32 accepts any boxed numeric value and turns null into 0, so an
                // unset sequence reads as 0.
                return Convert.ToInt32(SeqProperty.GetValue(this.DataEntity));
            }
            set
            {
                SeqProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 无效
        /// </summary>
        public bool Invalid
        {
            get
            {
                // Unboxed with a plain cast, so the stored value must already be a bool; a null or
                // string value would throw here.
                return (bool)InvalidProperty.GetValue(this.DataEntity);
            }
            set
            {
                InvalidProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// 系统预置
        /// </summary>
        public bool IsSysPreSet
        {
            get
            {
                // Same rule as Invalid: the stored value must already be a bool.
                return (bool)IsSysPreSetProperty.GetValue(this.DataEntity);
            }
            set
            {
                IsSysPreSetProperty.SetValue(this.DataEntity, value);
            }
        }
        #endregion

        #region Method
        public override string ToString()
        {
            // Relies on Caption being set; the result is whatever LocaleValue's own ToString
            // produces.
            return this.Caption.ToString();
        }
        #endregion

        /// <summary>
        /// Runs once before the first use of EnumItem, so EnumItemType and all descriptors exist
        /// before the parameterless constructor reads EnumItemType.
        /// </summary>
        static EnumItem()
        {
            // The type's Alias names the table the entry maps to, and each property Alias below
            // names its column.
            EnumItemType = new DynamicObjectType("EnumItem", null, null, 0, new DataEntityTypeAttribute()
            {
                 Alias = "T_META_FORMENUMITEM"
            });

            EnumIdProperty = EnumItemType.RegisterSimpleProperty("EnumId", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "fenumid"
            });

            ValueProperty = EnumItemType.RegisterSimpleProperty("Value", typeof(string), null, false, new SimplePropertyAttribute()
            {
                Alias = "fvalue"
            });

            // Unlike the other properties, the caption is registered as a locale property so it
            // can hold one text per language; its column alias is FCaption.
            NameProperty = LocaleHelper.RegisterLocaleProperty(EnumItemType, "Caption", typeof(string), new object[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FCaption"
                }
            }, typeof(string));

            SeqProperty = EnumItemType.RegisterSimpleProperty("Seq", typeof(int), null, false, new SimplePropertyAttribute()
            {
                Alias = "fseq"
            });

            // The CLR type is bool while DbType declares a fixed-length string column, so the flag
            // is stored as a string rather than a bit.
            InvalidProperty = EnumItemType.RegisterSimpleProperty("Invalid", typeof(bool), null, false, new SimplePropertyAttribute()
            {
                Alias = "FInvalid",
                DbType = DbType.StringFixedLength
            });

            // Stored the same way as Invalid: a bool property over a fixed-length string column.
            IsSysPreSetProperty = EnumItemType.RegisterSimpleProperty("IsSysPreSet", typeof(bool), null, false, new SimplePropertyAttribute()
            {
                Alias = "FIsSysPreSet",
                DbType = DbType.StringFixedLength
            });
        }
    }
}
