/*
 * Adds constructors and two-way implicit conversions between ScheduleInfo and DynamicObject, plus
 * a Properties dictionary that is stored as a Base64-serialized string in FProperties. Reading
 * Properties decodes FProperties once and caches the result, and assigning Properties re-encodes
 * it at once.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object
{
    public partial class ScheduleInfo
    {
        public ScheduleInfo(DynamicObject obj)
            : base(obj)
        {
        }

        public ScheduleInfo(IDynamicFormModel model, DynamicObject dataEntity)
            : base(model, dataEntity)
        {
        }

        /// <summary>
        /// Converting a null DynamicObject gives a null ScheduleInfo rather than a view over
        /// nothing.
        /// </summary>
        public static implicit operator ScheduleInfo(DynamicObject obj)
        {
            return obj != null ? new ScheduleInfo(obj) : null;
        }

        /// <summary>The data object behind the view (050 saves the view with BusinessDataServiceHelper.Save).</summary>
        public static implicit operator DynamicObject(ScheduleInfo view)
        {
            return view != null ? view.DataEntity : null;
        }

        
        IDictionary<string, object> _properties;
        /// <summary>
        /// 批处理额外参数的值（把不同类型的参数序列化后的结果）
        /// </summary>
        public IDictionary<string, object> Properties
        {
            get
            {
                // DeserializeProperties replaces this empty dictionary with the one decoded from
                // FProperties, so later edits to the returned dictionary stay in memory only until
                // SerializeProperties is called.
                if (_properties == null)
                {
                    _properties = new Dictionary<string, object>();
                    DeserializeProperties();
                }

                return _properties;
            }
            set
            {
                _properties = value;
                // Re-encoding here keeps FProperties, the persisted column, in step with the
                // dictionary just assigned.
                SerializeProperties();
            }
        }

        /// <summary>
        /// 填充字典
        /// </summary>
        public void DeserializeProperties()
        {
            _properties = SerializatonUtil.DeserializeFromBase64<Dictionary<string, object>>(this.FProperties);
        }
        /// <summary>
        /// 保存字典
        /// </summary>
        public void SerializeProperties()
        {
            this.FProperties = SerializatonUtil.SerializeToBase64(_properties);
        }
    }
}
