/*
 * Defines a base data-definition element with a key, an id created on first read, a per-property
 * rule check, and a named subtype Element. The key has two modes. Between BeginInit and EndInit it
 * is stored as given. Otherwise a real change raises KeyChanged before the new key is stored, and
 * EndInit records the final key as OriginKey. Check walks the property definitions it is given,
 * runs each rule on the element's current value and passes reported rows through
 * SetCheckResultSource, which Element extends to stamp a readable element name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.PropertyCheck;

namespace Kingdee.BOS.Core.Metadata
{
    #region 元素
    /// <summary>
    /// 表示一个具有唯一键属性的可序列化的数据定义对象
    /// 该对象可添加元数据检测
    /// </summary>
    [Serializable, DataEntityType, JsonWithInstClassName]
    public class AbstractElement : System.ComponentModel.ISupportInitialize, IInheritProperty, IKingdeeProperty, ICloneable
    {
        /// <summary>
        /// True only between BeginInit and EndInit; while it is set, the Key setter stores any
        /// value as is and raises no KeyChanged.
        /// </summary>
        private bool _isInitialize = false;
        private string key;
        /// <summary>
        /// Static, so one switch governs every element: when it is true, each read of Id first
        /// overwrites the id with the current key.
        /// </summary>
        public static bool _bUpdateIdToKey = false;
 
        /// <summary>
        /// 为了解决有key和id赋值在数据中间影响数据查找重复问题
        /// </summary>
        [NonSerialized]
        private EventHandler<KeyChangedArgs> keyChangedHandler;

        /// <summary>
        /// Backing value for Id; it stays empty until first set or read, and the getter fills it
        /// then.
        /// </summary>
        protected string id;

        /// <summary>
        /// Custom accessors keep the handler list in keyChangedHandler, which is marked
        /// NonSerialized, so subscribers are left out when the element's fields are serialized.
        /// </summary>
        public event EventHandler<KeyChangedArgs> KeyChanged
        {
            add
            {
                EventHandler<KeyChangedArgs> handler = keyChangedHandler;
                EventHandler<KeyChangedArgs> temp;
                // Lock-free update: the new delegate is built from the value just read and swapped
                // in only if the field still holds that value; if another thread changed it in
                // between, CompareExchange returns something else and the loop retries with it.
                do
                {
                    temp = handler;
                    EventHandler<KeyChangedArgs> chaged = (EventHandler<KeyChangedArgs>)Delegate.Combine(temp, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref keyChangedHandler, chaged, temp);
                }
                while ((object)handler != (object)temp);
            }
            remove
            {
                EventHandler<KeyChangedArgs> handler = keyChangedHandler;
                EventHandler<KeyChangedArgs> temp;
                // Same compare-and-swap retry as add; removing a handler that was never added
                // leaves the list as it was.
                do
                {
                    temp = handler;
                    EventHandler<KeyChangedArgs> chaged = (EventHandler<KeyChangedArgs>)Delegate.Remove(temp, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref keyChangedHandler, chaged, temp);
                }
                while ((object)handler != (object)temp);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractElement()
        {
        } 

        /// <summary>
        /// Sets the key and OriginKey directly, bypassing the Key setter, so no KeyChanged is
        /// raised.
        /// </summary>
        public AbstractElement(string key) : this()
        {
            this.key = key;
            OriginKey = key; 
        }
        /// <summary>
        /// 用于设计器标识元素继承属性，其可根据此来进行是否能编辑即该元素的继承属性能编辑
        /// 但不是继承的子元素必须要有此属性，如基类里面的基类才要 
        /// </summary>
        public bool IsInheritElement
        {
            get; set;
        }
        /// <summary>
        /// 用于表识该元素是否为标准元素
        /// </summary>
        public bool IsKingdeeElement
        {
            get;
            set;
        }
        /// <summary>
        /// 该对象标识
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // With the static switch on, the key replaces any stored id. Otherwise an empty id
                // becomes a new Guid in 32-character form without hyphens and is kept, so later
                // reads return the same value.
                if (_bUpdateIdToKey)
                    id = key;
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString().Replace("-", "") : id;
                return id;
            }
            set
            {
                id = value;
            }
        }
        /// <summary>
        /// 该对象唯一字符串标识
        /// </summary>
        [SimpleProperty]
        public virtual string Key
        {
            get
            {
                return key;
            }
            set
            {
                // OriginKey takes the first non-empty key ever assigned and is not overwritten
                // here afterwards; EndInit is the other place that sets it.
                if (StringUtils.IsEmpty(OriginKey) && !StringUtils.IsEmpty(value))
                { 
                    OriginKey = value;
                }
                if (!_isInitialize)
                {
                    // Outside initialization the key changes only when both the old and the new
                    // key are non-null and differ ignoring case. So a null value is ignored and a
                    // case-only change such as abc to ABC is dropped. An element whose key is
                    // still null gets none this way; its first key comes from the key constructor
                    // or from a set between BeginInit and EndInit.
                    if (key != null && value != null && !key.Equals(value, StringComparison.OrdinalIgnoreCase))
                    {
                        // Handlers run before the field changes and receive the new key, then the
                        // old one, so the element still shows the old key while they run.
                        if (keyChangedHandler != null)
                            keyChangedHandler(this, new KeyChangedArgs(value, key));
                        key = value;
                    }
                }
                else
                    key = value;
            }
        }

        /// <summary>
        /// 帮助上下文标识符
        /// </summary>
        [SimpleProperty]
        public string HelpContextId
        {
            get;
            set;
        }

        #region 继承
        /// <summary>
        /// Only code in this class's assembly can set it.
        /// </summary>
        public string OriginKey
        {
            get;
            internal set;
        }
        #endregion
        /// <summary>
        /// 该对象的元素类型编号 
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public virtual int ElementType { get; set; }

        /// <summary>
        /// 业务服务类型编号参考 ：MDeveloperBasicSet.DeveloperType字段值的含义
        /// </summary>
        public virtual int BusinessServiceType
        {
            // The base returns 0; subclasses may override it.
            get { return 0; }
        }

        /// <summary>
        /// 根据元数据规则检测属性的正确性
        /// </summary>
        /// <param name="info"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public virtual PropertyCheckResult Check(AbstractBusinessMetadata metadata,int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Rows from all properties and rules go into one result; an empty property list gives
            // an empty result.
            PropertyCheckResult result = new PropertyCheckResult();
            foreach (ElementProperty el in propertys)
            {
                if (el.CheckRuleList != null && el.CheckRuleList.Count > 0)
                {
                    foreach (var pChecker in el.CheckRuleList)
                    {
                        // The value is read again for each rule of the property, so every rule
                        // sees the element's current value.
                        object value = PropertyUtil.GetPropertyValue(this, el.PropertyName);
                        if (el.IsLocalizable)
                        {
                            // For localizable properties a missing value skips the rule. Otherwise
                            // the text for the current locale is used, falling back to locale
                            // 2052, and then trimmed. Example: locale 1033 has no entry and 2052
                            // holds ' Sales ', so the rule checks 'Sales'.
                            if (value == null) continue;
                            string text;
                            if (!((LocaleValue)value).TryGetValue(currentLocaleId, out text))
                                text = ((LocaleValue)value)[2052];
                            value = text == null ? null : text.Trim();
                        }
                        // A null row means the rule passed.
                        PropertyCheckResultRow resultRow = pChecker.Check(metadata, this, el, value, isv);
                        if (resultRow != null)
                        {
                            // Length-limit failures are reported only when the current locale is
                            // 2052; for any other locale they are dropped and the loop goes on.
                            if (pChecker is CheckLenMax && currentLocaleId != 2052)//资源类型的插件元数据要能把多语言的字符特换屏蔽掉
                            { }
                            else
                            {
                                // The row is stamped with its source before it is added; the call
                                // is virtual, so Element can add its own fields.
                                SetCheckResultSource(metadata, el.PropertyName, el.Name.ToString(), ref resultRow);
                                result.Add(resultRow);
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 设置返回的检测结果中相应的来源属性
        /// </summary>
        /// <param name="element">当前被检测的元素</param>
        /// <param name="resultrow">具体属性检测发生错误时返回的信息</param>
        protected virtual void SetCheckResultSource(AbstractBusinessMetadata metadata, string propName, string propCaption, ref PropertyCheckResultRow resultrow)
        {
            // Object id and name come from the metadata only when it is given; the element key and
            // the property key and caption are always set.
            if (metadata != null)
            {
                resultrow.ObjectId = metadata.Id;
                resultrow.ObjectName = metadata.Name.ToString();
            }
            resultrow.ElementKey = Key;
            resultrow.PropertyKey = propName;
            resultrow.PropertyName = propCaption;
        }
        /// <summary>
        /// 尝试获取属性定义，如果属性定义的名字为空或列表中没有该元数据，返回false
        /// </summary>
        /// <param name="propertys"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected bool TryGetPropertyDefine(List<ElementProperty> propertys, string propertyName, out ElementProperty propDefine)
        {
            // propDefine is null whenever this returns false.
            propDefine = null;
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                return false;
            }

            // Takes the first definition whose PropertyName equals the name ignoring case; later
            // duplicates are never returned.
            propDefine = propertys.FirstOrDefault((ElementProperty t) => { return propertyName.EqualsIgnoreCase(t.PropertyName); });
            if (propDefine == null)
            {
                return false;
            }

            return true;
        }
        public virtual void BeginInit()
        {
            _isInitialize = true;
        }
        public virtual void EndInit()
        {
            // Overwrites whatever OriginKey the setter recorded during initialization with the
            // final key, then goes back to normal key handling.
            OriginKey = key;
            _isInitialize = false;
        }
        public virtual object Clone()
        {
            // Shallow copy: reference fields such as the name object and the KeyChanged handlers
            // are shared with the original, and the copy keeps the same id and key.
            return this.MemberwiseClone();
        }
    }


    /// <summary>
    /// 表示一个具有唯一键属性和名称属性的可序列化的数据定义类型
    /// 该对象可被检查
    /// </summary> 
    [Serializable]
    public class Element : AbstractElement
    {
        #region 自定义属性

        /// <summary>
        /// 构造函数
        /// </summary>
        public Element()
            : base()
        {
            // Starts with an empty name object, so Name is non-null until someone assigns null.
            _name = new LocaleValue(); 
        }

        public Element(string key)
            : base(key)
        {
            _name = new LocaleValue();
        }
        #endregion

        #region ISupportCheck 成员


        private LocaleValue _name;
        /// <summary>
        /// 该对象名称
        /// </summary>
        [SimpleProperty]
        public LocaleValue Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        /// <summary>
        /// ShouldSerialize pattern: when ListUtils reports the name as empty, it is reported as not
        /// needing to be written.
        /// </summary>
        private bool ShouldSerializeName()
        {
            if (ListUtils.IsEmpty(this.Name))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Default used with the ShouldSerialize pair: a new empty name object.
        /// </summary>
        private LocaleValue GetDefaultValueName()
        {
            return new LocaleValue();
        }
 
        /// <summary>
        /// 转换为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
             
            // Key and name joined by an underscore; e.g. key F1 with a name that renders as Qty
            // gives F1_Qty.
            return string.Format("{0}_{1}", this.Key, this.Name);
        }

        /// <summary>
        /// 根据元数据规则检测属性的正确性
        /// </summary>
        /// <param name="info"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata,int currentLocaleId,
            List<ElementProperty> propertys, ISV isv)
        {
            return base.Check(metadata,currentLocaleId, propertys,isv);
        }

        /// <summary>
        /// 设置返回的检测结果中相应的来源属性
        /// </summary>
        /// <param name="metadata">当前被检测的业务元数据，如插件元数据、控件元数据等</param>
        /// <param name="resultrow">具体属性检测发生错误时返回的信息</param>
        protected override void SetCheckResultSource(AbstractBusinessMetadata metadata, string propName, string propCaption, ref PropertyCheckResultRow resultrow)
        {
            base.SetCheckResultSource(metadata, propName, propCaption, ref resultrow);
            // Adds a readable element name and falls back to the key when the name text is empty
            // or whitespace; e.g. a blank name with key F1 gives ElementName F1.
            var name = Name.ToString();
            resultrow.ElementName = string.IsNullOrWhiteSpace(name) ? Key : name;
        }

        /// <summary>
        /// 设计器进行某个属性修改时的客户端校验
        /// </summary>
        /// <param name="args"></param>
        public virtual PropertyCheckResult PropertyChangingCheck(AbstractBusinessMetadata info, Kingdee.BOS.Core.Designer.PropertyChangingEventArgs e)
        {
            // The base accepts every designer property change by returning an empty result;
            // subclasses can override it to report problems.
            PropertyCheckResult result = new PropertyCheckResult();
            return result;
        }
        #endregion


        /// <summary>
        /// ThreadStatic gives each thread its own copy. The initializer runs only once, with the
        /// type's static setup, so only that thread starts with true and other threads start with
        /// false.
        /// </summary>
        [ThreadStatic]
        public static bool IsDesigner = true; 
    }
    #endregion
}
