/*
 * Maps each form field type to the reader class that formats its values, and builds a fresh reader
 * for each request. For report data, Create returns the report reader. Otherwise it looks up the
 * exact runtime type of the variable's form field, and it falls back to DefaultVariableReader for
 * unmapped types or for variables without a form field. Resiter adds mappings for further field
 * types, and these take effect on later Create calls.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Reader
{
    public class VariableReaderFactrory
    {
        /// <summary>
        /// Keys are exact field types. Lookup uses GetType(), so a subclass of a mapped field type
        /// is not matched unless it is registered itself.
        /// </summary>
        protected Dictionary<Type, Type> _mapReaders = new Dictionary<Type, Type>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public VariableReaderFactrory()
        {
            this._mapReaders.Add(typeof(BillStatusField), typeof(BillStatusVariableReader));
            this._mapReaders.Add(typeof(BaseDataField), typeof(BaseFieldVariableReader));
            this._mapReaders.Add(typeof(BasePropertyField), typeof(BasePropertyFieldVariableReader));
            this._mapReaders.Add(typeof(DecimalField), typeof(DecimalVariableReader));
            this._mapReaders.Add(typeof(OrgField), typeof(OrgFieldVariableReader));
            this._mapReaders.Add(typeof(DateTimeField), typeof(DateTimeVariableReader));
            this._mapReaders.Add(typeof(DateField), typeof(DateVariableReader));
            this._mapReaders.Add(typeof(TimeField), typeof(TimeVariableReader));
            this._mapReaders.Add(typeof(IntegerField), typeof(IntegerVariableReader));
            this._mapReaders.Add(typeof(DiscountField), typeof(DiscountVariableReader));
            this._mapReaders.Add(typeof(DiscountRateField), typeof(DiscountRateVariableReader));
            this._mapReaders.Add(typeof(AmountDisplayField), typeof(AmountDisplayVariableReader));
            this._mapReaders.Add(typeof(AmountField), typeof(AmountVariableReader));
            this._mapReaders.Add(typeof(PriceField), typeof(PriceVariableReader));
            this._mapReaders.Add(typeof(QtyField), typeof(QtyVariableReader));
        }

        /// <summary>
        /// 创建处理器
        /// </summary>
        /// <param name="wsField"></param>
        /// <param name="isReport"></param>
        /// <returns></returns>
        public IVariableReader Create(WarnVariableField wsField,bool isReport = false)
        {
            // Report mode overrides the field type entirely, and values are then read by select
            // name.
            if (isReport)
            {
                return new ReportTableVariableReader();
            }
            if (wsField.FormField != null)
            {
                Type formFiledType = wsField.FormField.GetType();
                Type readerType = null;
                if (_mapReaders.TryGetValue(formFiledType, out readerType))
                {
                    // Each call creates a new instance through the reader type's assembly, so
                    // reader types need a public parameterless constructor and readers are not
                    // shared between calls.
                    return (IVariableReader)(readerType.Assembly.CreateInstance(readerType.FullName));
                }
            }
            return new DefaultVariableReader();
        }

        /// <summary>
        /// 后续允许注册不同类型的Reader
        /// 类型必须是从基类Field继承
        /// Reader类型必须从IVariableReader继承
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="readerType">处理类型</param>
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
            // The interface is matched by full name, so a type that does not implement
            // IVariableReader is rejected before it can reach the cast in Create.
            if (readerType.GetInterface(typeof(IVariableReader).FullName) == null)
            {
                throw new ArgumentException("the readerType not implement the interface Kingdee.BOS.Core.Warn.Reader.IVariableReader");
            }
            Type type = field.GetType();
            // An existing mapping, including a built-in one, is kept, so registering the same
            // field type again is silently ignored.
            if (!this._mapReaders.ContainsKey(type))
            {
                this._mapReaders.Add(type, readerType);
            }
        }
    }
}
