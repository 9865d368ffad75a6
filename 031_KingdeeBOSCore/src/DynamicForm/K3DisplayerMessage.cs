/*
 * Wraps an optional DynamicObject together with an ExtendedDataEntity that stores message values
 * by name, plus a MessageType that starts as Normal. SetValue writes into the extended entity and
 * coerces values for boolean properties of the wrapped object. GetValue reads back only names that
 * are properties of the wrapped object and converts them to the requested type. Without a wrapped
 * object, values written by name cannot be read back through GetValue<T>(string).
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.Core.DynamicForm
{
    [Serializable]
	public class K3DisplayerMessage
    {
        private ExtendedDataEntity _extendProperty;
		public DynamicObject DataEntity
        {
            get;
            private set;
        }

        public K3DisplayerMessage( )
         {
             // No entity is wrapped here, so DataEntity stays null and GetValue<T>(string) returns
             // default.
             _extendProperty = default(ExtendedDataEntity);
             MessageType = MessageType.Normal;
         }

        public K3DisplayerMessage( DynamicObject dataEntity )
        {
            // The extended entity wraps the same object, with both integer arguments set to zero.
            _extendProperty = new ExtendedDataEntity(dataEntity,0,0);
            MessageType = MessageType.Normal;
            DataEntity = dataEntity;
        }

        public MessageType MessageType
        {
            get;
            set;
        }

        #region SetValue
        /// <summary>
        /// 设置值
		/// 如果Key对应的属性在DataEntity中存在，则按属性处理后写入扩展属性
		/// 如果不存在，就直接写入扩展属性
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetValue(string key, object value)
        {
            DynamicProperty property;
            // Names that are properties of the wrapped object go through the typed overload; other
            // names are stored under the raw key.
            if(DataEntity!=null&&DataEntity.DynamicObjectType.Properties.TryGetValue(key,out property))
            {
                SetValue(property,value);
            }
            else
            {
                _extendProperty[key] = value;
            }
        }
        public void SetValue(DynamicProperty property, object value)
        {
            // Nothing is stored when the property or the wrapped object is null.
            if (property != null && DataEntity != null)
            {
                // Boolean properties accept "true" or "false" in any case, or an integer, so "1"
                // becomes true and "0" becomes false. Text that is neither is stored unchanged.
                if (property.PropertyType == typeof(bool))
                {
                    bool boolValue=false;
                    if (bool.TryParse(Convert.ToString(value), out boolValue))
                    {
                        value = boolValue;
                    }
                    else
                    {
                        int intValue=0;
                        if (int.TryParse(Convert.ToString(value), out intValue))
                        {
                            value = (intValue != 0);
                        }
                    }
                }
                _extendProperty[property.Name] = value;
            }

        }

        #endregion

        #region GetValue
        public T GetValue<T>(DynamicProperty property)
        {
            try
            {
                // Reads by property name from the extended entity. Any failure of the lookup or of
                // Convert.ChangeType, for example "abc" to int, gives default(T).
                return (T)Convert.ChangeType(_extendProperty[property.Name], typeof(T));
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// 获取值
        /// 属性在DataEntity中存在时，从扩展属性中取值，否则返回默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public virtual T GetValue<T>(string propertyName)
        {
            DynamicProperty property;
            if (DataEntity != null && DataEntity.DynamicObjectType.Properties.TryGetValue(propertyName,out property))
            {
                return GetValue<T>(property);
            }
            // Unknown names and a missing wrapped object both give default(T).
            return default(T);
        }
        #endregion
    }
}
