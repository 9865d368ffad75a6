/*
 * Wraps a value of any type T for storage in T_BD_ObjectXml. The typed object lives in ObjectInfo,
 * while the mapped ObjectXml column holds its serialized text. The two are kept in step only by
 * explicit calls: SerializeProperties fills ObjectXml from ObjectInfo before a save, and
 * DeserializeProperties rebuilds ObjectInfo from ObjectXml after a load. Id, Key and SecondKey are
 * plain mapped columns with change notification.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// 多类型对象实体任务表
    /// </summary>
    [Serializable, DataEntityType(Alias = "T_BD_ObjectXml")]
    public class MatchObjecTask<T>:ClrDataEntity
    {
        #region 字段与附加属性
        private long _fid;
        private string _key;
        private string _secondKey;
        private string _objectXml;
        /// <summary>
        /// This field has no column mapping and reaches the table only through SerializeProperties.
        /// </summary>
        private T _object;
        #endregion

        #region 属性

        /// <summary>
        /// 分表后用来标识是属于那张表的ID
        /// Key+Separator+FId 组成一个唯一标识。
        /// </summary>
        [SimpleProperty(true, Alias = "FId")]
        public long Id
        {
            get { return _fid; }
            set
            {
                if (value == _fid)
                {
                    return;
                }
                _fid = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Id"));
            }
        }

        /// <summary>
        /// 标识符
        /// </summary>
        [SimpleProperty( Alias = "FKey")]
        public string Key
        {
            get { return _key; }
            set
            {
                // Same rule as the other setters: an equal string returns early, so only a real
                // change in Key raises PropertyChanged.
                if (value == _key)
                {
                    return;
                }
                _key = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Key"));
            }
        }

        /// <summary>
        /// 同一个对象任务存储多个对象时使用
        /// </summary>
        [SimpleProperty(Alias = "FSecondKey")]

        public string SecondKey
        {
            get { return _secondKey; }
            set
            {
                if (value == _secondKey)
                {
                    return;
                }
                _secondKey = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SecondKey"));
            }
        }

        /// <summary>
        /// 类型对象序列化信息
        /// </summary>
        [SimpleProperty( Alias = "FObjectXml")]
        public string ObjectXml
        {
            get { return _objectXml; }
            set
            {
                if (value == _objectXml)
                {
                    return;
                }
                _objectXml = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ObjectXml"));
            }
        }

        
        /// <summary>
        /// 数据对象
        /// </summary>
        public T ObjectInfo
        {
            get { return this._object; }
            // Setting ObjectInfo raises no PropertyChanged and leaves ObjectXml untouched. A
            // change made here is therefore not in the stored text unless SerializeProperties runs
            // afterwards.
            set { this._object = value; }
        }
        #endregion

        #region 函数

        /// <summary>
        /// 反序列化属性
        /// </summary>
        public void DeserializeProperties()
        {
            // Reads the backing field directly. If this is called before ObjectXml has been loaded
            // or refreshed, ObjectInfo is rebuilt from the old text.
            ObjectInfo = SerializatonUtil.DeserializeFromBase64<T>(_objectXml);
        }

        /// <summary>
        /// 序列化属性
        /// </summary>
        public void SerializeProperties()
        {
            // Goes through the ObjectXml setter, so PropertyChanged for ObjectXml fires only when
            // the new serialized text differs from the stored text.
            ObjectXml = SerializatonUtil.SerializeToBase64(_object);
        }
        #endregion
    }
}
