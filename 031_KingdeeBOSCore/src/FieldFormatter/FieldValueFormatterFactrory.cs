/*
 * Maps field metadata types to the formatter classes that render their values, and hands out one
 * formatter instance per field type. The constructor fills a type-to-type registry. Create returns
 * a cached instance for the field's exact runtime type if one exists; otherwise it builds the
 * registered formatter by reflection, falls back to BaseFieldValueFormatter for unregistered
 * base-data subclasses and to DefaultFieldValueFormatter for the rest, and caches the result.
 * Resiter adds a mapping at runtime, which only affects types not yet cached.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 字段格式化工场
    /// </summary>
    public class FieldValueFormatterFactrory {
        /// <summary>
        /// 注册对象
        /// </summary>
        protected Dictionary<Type, Type> _mapFieldValueFormatters = null;
        /// <summary>
        /// 缓存对象
        /// </summary>
        protected ConcurrentDictionary<Type, IFieldValueFormatter> _fieldValueFormatters = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FieldValueFormatterFactrory() {
            _mapFieldValueFormatters = new Dictionary<Type, Type>();
            _fieldValueFormatters = new ConcurrentDictionary<Type, IFieldValueFormatter>();
            // Lookup is by exact type, not inheritance: a class derived from, say, DecimalField
            // but not listed here gets DefaultFieldValueFormatter. Only derived base-data types
            // are caught separately in Create, and several date field types share
            // DateFieldValueFormatter.
            _mapFieldValueFormatters.Add(typeof(BillStatusField), typeof(BillStatusFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(BaseDataField), typeof(BaseFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(BasePropertyField), typeof(BasePropertyFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(DecimalField), typeof(DecimalFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(OrgField), typeof(OrgFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(DateTimeField), typeof(DateTimeFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(DateField), typeof(DateFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(CreateDateField), typeof(DateFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(ModifyDateField), typeof(DateFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(TimeField), typeof(TimeFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(IntegerField), typeof(IntegerFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(DiscountField), typeof(DiscountFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(DiscountRateField), typeof(DiscountRateFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(AmountDisplayField), typeof(AmountDisplayFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(AmountField), typeof(AmountFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(PriceField), typeof(PriceFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(QtyField), typeof(QtyFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(UnitField), typeof(UnitFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(MulBaseDataField), typeof(MulBaseDataFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(CheckBoxField), typeof(CheckBoxFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(ComboField), typeof(ComboFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(PrivateComboField), typeof(PrivateComboFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(MulComboField), typeof(MulComboFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(RadioField), typeof(RadioFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(ItemClassTypeField), typeof(ItemClassTypeFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(MulAssistantField), typeof(MulAssistantFieldValueFormatter));
            _mapFieldValueFormatters.Add(typeof(BaseQtyField), typeof(BaseQtyFieldValueFormatter));
        }

        /// <summary>
        /// 创建字段格式化器
        /// </summary>
        /// <remarks>若存在对应字段格式化器，返回该格式化器，否则返回默认的格式化器</remarks>
        public IFieldValueFormatter Create(Field field) {
            // The cache and registry key is the concrete runtime class of the field.
            Type type = field.GetType();
            IFieldValueFormatter ivr = null;
            // A cached formatter is returned as is, so one instance serves every field of that
            // type and later registrations for the type have no effect.
            if (_fieldValueFormatters.TryGetValue(type, out ivr))
                return ivr;
            if (field != null)
            {
                Type ivrType = null;
                if (_mapFieldValueFormatters.TryGetValue(type, out ivrType))
                {
                    // The formatter is instantiated from its own assembly by full name, which
                    // needs a public parameterless constructor.
                    ivr = (IFieldValueFormatter)ivrType.Assembly.CreateInstance(ivrType.FullName);
                }
                else if (field is BaseDataField)
                {
                    // Unregistered subclasses of BaseDataField still get base-data formatting
                    // instead of the default.
                    ivr = new BaseFieldValueFormatter();
                }
            }
            if (ivr == null)
                ivr = new DefaultFieldValueFormatter();

            // TryAdd keeps the first instance if two threads race on the same type; the losing
            // thread returns its own instance for that call only.
            _fieldValueFormatters.TryAdd(type, ivr);
            return ivr;            
        }

        /// <summary>
        /// Registers readerType for the field's runtime type; the field instance is used only for
        /// its type.
        /// </summary>
        public void Resiter(Field field, Type readerType)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }
            if (readerType == null)
            {
                throw new ArgumentNullException("readerType");
            }
            // readerType must implement IFieldValueFormatter, checked by the interface's full
            // name.
            if (readerType.GetInterface(typeof(IFieldValueFormatter).FullName) == null)
            {
                throw new ArgumentException("the readerType not implement the interface Kingdee.BOS.Core.Warn.Reader.IVariableReader");
            }
            Type type = field.GetType();
            // An existing mapping is never replaced, so built-in registrations win; registering
            // must happen before the first Create for that type, since cached formatters bypass
            // the map.
            if (!_mapFieldValueFormatters.ContainsKey(type))
                _mapFieldValueFormatters.Add(type, readerType);
        }
    }
}
