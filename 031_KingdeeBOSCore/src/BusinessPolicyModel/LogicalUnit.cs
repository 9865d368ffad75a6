/*
 * Base class for policy logical units: each unit does its work in Do(), reports a display name,
 * and uses reflection to find which of its public properties are marked as inputs or outputs. The
 * two property lists are built once per concrete runtime type and kept in static caches that every
 * instance shares. One static lock guards both caches. Each instance also keeps its own reference
 * to the cached list, so later reads skip the lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessPolicyModel
{
    /// <summary>
    /// 表示业务策略中所使用的逻辑单位的基类。
    /// </summary>
    public abstract class LogicalUnit
    {
        private string _name;

        /// <summary>
        /// 构造LogicalUnit对象。
        /// </summary>
        /// <param name="name">单元名称。</param>
        public LogicalUnit(string name)
        {
            _name = name;
        }

        protected LogicalUnit()
        {
        }

        /// <summary>
        /// 设置操作单元执行操作。
        /// </summary>
        public abstract void Do();

        /// <summary>
        /// 逻辑单元名称。
        /// </summary>
        public virtual string Name
        {
            get
            {
                // A null or empty name falls back to the concrete type's short name. For example,
                // a subclass MyUnit built with the parameterless constructor, or with "", reports
                // "MyUnit".
                if (string.IsNullOrEmpty(this._name))
                {
                    return this.GetType().Name;
                }
                return this._name;
            }
        }

        #region 属性批量映射处理

        /// <summary>
        /// These caches are keyed by concrete type, so every instance of one subclass shares a
        /// single list. The dictionaries are not thread-safe and are only touched inside lock
        /// (obj).
        /// </summary>
        private static Dictionary<Type, KeyedCollection<string, PropertyInfo>> _ipCache = new Dictionary<Type, KeyedCollection<string, PropertyInfo>>();
        private static Dictionary<Type, KeyedCollection<string, PropertyInfo>> _opCache = new Dictionary<Type, KeyedCollection<string, PropertyInfo>>();

        private KeyedCollection<string, PropertyInfo> _inputProperties;

        private KeyedCollection<string, PropertyInfo> _outputProperties;

        #endregion
        /// <summary>
        /// 逻辑单元的输入属性集合。
        /// </summary>
        public KeyedCollection<string, PropertyInfo> InputProperties
        {
            get
            {
                if (_inputProperties == null)
                {
                    lock (obj)
                    {
                        // TryGetValue writes its out value straight into the field, leaving it
                        // null on a miss until the list is built below.
                        if (!_ipCache.TryGetValue(GetType(), out _inputProperties))//此处一定要在内部再判断，否则当缓存没有时，会重复做debug内存
                        {
                            _inputProperties = new PropertyInfoCollection();

                            foreach (PropertyInfo p in GetType().GetProperties())
                            {
                                if ((p.CanWrite) && (p.IsDefined(typeof(InputPropertyAttribute), true)))
                                    this._inputProperties.Add(p);
                            }

                            _ipCache.Add(GetType(), _inputProperties);
                        }
                    }
                }
                return _inputProperties;
            }
        }

        /// <summary>
        /// One lock serves both InputProperties and OutputProperties, so their first builds never
        /// overlap, even for different types.
        /// </summary>
        static object obj = new object();
        /// <summary>
        /// 逻辑单元的输出属性集合。
        /// </summary>
        public KeyedCollection<string, PropertyInfo> OutputProperties
        {
            get
            {
                if (_outputProperties == null)
                {
                    lock (obj)
                    {
                        if (!_opCache.TryGetValue(this.GetType(), out _outputProperties))
                        {
                            this._outputProperties = new PropertyInfoCollection();

                            foreach (PropertyInfo p in this.GetType().GetProperties())
                            {
                                // Output properties must be readable, so their values can be read
                                // back.
                                if ((p.CanRead) && (p.IsDefined(typeof(OutputPropertyAttribute), true)))
                                    this._outputProperties.Add(p);
                            }

                            _opCache.Add(this.GetType(), _outputProperties);
                        }
                    }

                }
                return _outputProperties;
            }
        }

        #region PropertyInfoCollection
        /// <summary>
        /// Entries are keyed by property name. Adding a second property whose name is already
        /// present makes KeyedCollection throw ArgumentException.
        /// </summary>
        private sealed class PropertyInfoCollection : System.Collections.ObjectModel.KeyedCollection<string, PropertyInfo>
        {
            protected override string GetKeyForItem(PropertyInfo item)
            {
                return item.Name;
            }
        }
        #endregion
    }
}
