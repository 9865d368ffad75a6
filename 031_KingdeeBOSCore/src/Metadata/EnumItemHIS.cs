/*
 * Wraps a DynamicObject as a typed history record of one enumeration item, with typed access to
 * its enum id, value, localized caption, sequence and invalid flag. The static constructor builds
 * one shared DynamicObjectType and its property descriptors. Every instance reads and writes
 * through those shared descriptors against its own DataEntity. EnumObjectHIS uses this same type
 * as the element type of its Items collection, so both classes depend on this schema.
 */
using System;
using System.Data;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata
{
    [Serializable]
    public class EnumItemHIS : DynamicObjectView
    {
        #region Fields

        #region DataEntityType

        /// <summary>
        /// 枚项目
        /// </summary>
        public static readonly DynamicObjectType EnumItemType;

        /// <summary>
        /// 枚Id
        /// </summary>
        public static readonly DynamicProperty EnumIdProperty;

        /// <summary>
        /// 值
        /// </summary>
        public static readonly DynamicProperty ValueProperty;

        /// <summary>
        /// 名称
        /// </summary>
        public static readonly DynamicProperty NameProperty;

        /// <summary>
        /// 序号
        /// </summary>
        public static readonly DynamicProperty SeqProperty;

        /// <summary>
        /// 失效
        /// </summary>
        public static readonly DynamicProperty InvalidProperty;
        
        #endregion

        #endregion

        /// <summary>
        /// Creates an empty entity of EnumItemType and wraps it. The static constructor has already
        /// run by this point, so EnumItemType is set when it is used here.
        /// </summary>
        public EnumItemHIS()
            : this(new DynamicObject(EnumItemType))
        { }

        /// <summary>
        /// Registers the type first and then each property on it. The property fields stay null
        /// until this finishes, and every accessor below reads them.
        /// </summary>
        static EnumItemHIS()
        {
            EnumItemType = new DynamicObjectType("EnumItemHIS", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute()
            {
                Alias = "T_META_FORMENUMITEMHIS"
            });

            EnumIdProperty = EnumItemType.RegisterSimpleProperty("EnumId", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "fenumid"
            });

            ValueProperty = EnumItemType
                .RegisterSimpleProperty("Value", typeof(string), null, false, new SimplePropertyAttribute
                {
                    Alias = "fvalue"
                });

            // Caption is registered through LocaleHelper as a locale property rather than a simple
            // one, which is why its accessor casts to LocaleValue. Note that the C# field is
            // NameProperty while the registered property name is Caption.
            NameProperty = LocaleHelper
                .RegisterLocaleProperty(EnumItemType, "Caption", typeof(string), new SimplePropertyAttribute
                {
                    Alias = "FCaption"
                }, typeof(string));

            SeqProperty = EnumItemType.RegisterSimpleProperty("Seq", typeof(int), null, false, new SimplePropertyAttribute
            {
                Alias = "fseq"
            });
            // The CLR type here is bool, while the column is declared as DbType.StringFixedLength.
            InvalidProperty = EnumItemType.RegisterSimpleProperty("Invalid", typeof(bool), null, false, new SimplePropertyAttribute
            {
                Alias = "FInvalid",
                DbType = DbType.StringFixedLength
            });
        }

        public EnumItemHIS(DynamicObject obj)
            : base(obj)
        { }

        /// <summary>
        /// A null obj is passed straight to the constructor. EnumObjectHIS's conversion substitutes
        /// a fresh entity instead.
        /// </summary>
        public static implicit operator EnumItemHIS(DynamicObject obj)
        {
            return new EnumItemHIS(obj);
        }

        public string EnumId
        {
            get { return (string)EnumIdProperty.GetValue(this.DataEntity); }
            set { EnumIdProperty.SetValue(this.DataEntity, value); }
        }

        public string Value
        {
            get { return (string)ValueProperty.GetValue(this.DataEntity); }
            set { ValueProperty.SetValue(this.DataEntity, value); }
        }

        public LocaleValue Caption
        {
            get { return (LocaleValue)NameProperty.GetValue(this.DataEntity); }
            set { NameProperty.SetValue(this.DataEntity, value); }
        }

        public int Seq
        {
            // The cast unboxes, so the stored value must be a boxed int.
            get { return (int)SeqProperty.GetValue(this.DataEntity); }
            set { SeqProperty.SetValue(this.DataEntity, value); }
        }

        public bool Invalid
        {
            get { return (bool)InvalidProperty.GetValue(this.DataEntity); }
            set { InvalidProperty.SetValue(this.DataEntity, value); }
        }

        public override string ToString()
        {
            // Uses the caption's own text, so Caption must be set before this is called.
            return this.Caption.ToString();
        }
    }
}
