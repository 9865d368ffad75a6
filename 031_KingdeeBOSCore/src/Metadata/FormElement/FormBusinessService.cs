/*
 * Defines a configurable form action: the action id and implementing class, its parameters,
 * precondition, confirmation text, several flags, and which form events trigger it. Parameters
 * arrive as JSON array text, are parsed into a JSONArray and are flattened into the string array
 * that GetParameters returns. The set of triggering events is computed lazily from
 * DefaultRaiseEventType and eight per-event raise modes, then cached, and every setter feeding
 * that calculation clears the cache. A per-instance concurrent dictionary lets running code attach
 * data to the service, and Id is created on first read.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Text;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 业务服务是个可扩展插件
    /// 具体的业务服务实例可参考:Kingdee.BOS.Core.DynamicForm.PlugIn.ControlService.LbelDescriptionService
    /// 目前需求只需ChangeProperty
    /// </summary>
    /// <remarks>
    /// BusinessService格式定义：[ActionId],[Action类名],[参数1|参数2|...|参数N],[前置条件],[前置条件提示],[执行生成的客户端语法],[参与计算的控件适配器组件Key],[配置],[确认信息]
    /// 
    /// 解析参数时分隔符依次取“|”,"*SR*","*TR*","*SS*"
    /// </remarks>
    [Serializable, DataEntityType]
    public class FormBusinessService : ISupportPreCondition
    {
        /// <summary>
        /// Action id for which ToString appends a sub-description of the first parameter.
        /// </summary>
        public const int ACTION_CallBillFunction = 23;

        public static readonly int ACTION_Calculate = 2;//公式
        public static int ACTION_TakeBaseData = 22;
        public static string Seperate_paramExtendData = "@#@";

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormBusinessService()
        {
            // Defaults leave parameters as an empty array and jsonParameters null. Until
            // parameters are set, GetParameters therefore returns an empty array and Parameters an
            // empty string.
            PreCondition = string.Empty;
            ConfirmInfo = new LocaleValue();
            ActionPoint = 0;
            parameters = new string[0];
            ForbitEdit = 0;
            IsEnabled = true;
            IsForbidden = false;
            this.ExtCtrl = string.Empty;
        }

        public FormBusinessService(FormBusinessService baseService):this()
        {
            // A null source keeps the defaults from the parameterless constructor.
            if (baseService == null)
                return;
            // Parameters is copied through its text form and parsed again. The eight raise modes,
            // IsConvertForbidden, PushClassName, ActionPoint, DynamicSeq, RuleId and cached data
            // are not copied, so the new service keeps its defaults for them.
            ActionId = baseService.ActionId;
            ClassName = baseService.ClassName;
            // Reading the source's DefaultRaiseEventType resolves it on the source if it is still
            // unset, and the setter here clears this instance's cached event set.
            DefaultRaiseEventType = baseService.DefaultRaiseEventType;
            ConfirmInfo = baseService.ConfirmInfo;
            Description = baseService.Description;
            // Reading the source's Id generates one there if it has none, so both services end up
            // with the same Id.
            Id = baseService.Id;
            Name = baseService.Name;
            ObjectKey = baseService.ObjectKey;
            Parameters = baseService.Parameters;
            PreCondition = baseService.PreCondition;
            PreConditionDesc = baseService.PreConditionDesc;
            ReverseActionClass = baseService.ReverseActionClass;
            Seq = baseService.Seq;
            SetComponent = baseService.SetComponent;
            Setting = baseService.Setting;
            Syntax = baseService.Syntax;
            Type = baseService.Type;
            ForbitEdit = baseService.ForbitEdit;
            IsEnabled = baseService.IsEnabled;
            IsForbidden = baseService.IsForbidden;
            this.ExcludedRuleIds = baseService.ExcludedRuleIds;
            this.ImportDisabled = baseService.ImportDisabled;
            this.ExtCtrl = baseService.ExtCtrl;
        }
         
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="actionId">Action编号</param>
        /// <param name="className">Action实现类类名</param>
        /// <param name="parameters">参数列表，以|分隔 如：SR|**|3|/|55|3</param>
        /// <param name="preCondition">前置条件</param>
        /// <param name="setting">业务服务的附加设置</param>
        public FormBusinessService(int actionId, string className, string parameters, string preCondition, string setting)
            : this(className, parameters)
        {
            this.className = className;
            this._parameters = parameters;
            ActionId = actionId;
            PreCondition = preCondition;
            Setting = setting;

            SetParameters(parameters);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="className">Action实现类类名</param>
        /// <param name="parameters">参数列表，以|分隔 如：SR|**|3|/|55|3</param>
        public FormBusinessService(string className, string parameters)
            : this()
        {
            // SetParameters parses the text as a JSON array after dropping one leading '!'; e.g.
            // ["SR","3"] makes GetParameters return two strings, SR and 3.
            this.className = className;
            this._parameters = parameters;
            SetParameters(parameters);
        }
        /// <summary>
        /// 是否允许修改主要值（0：正式行可修改，1：正式行不可修改，2：正式行和行编辑状态都不可修改）
        /// </summary>
        [DefaultValue(0), SimpleProperty]
        public int ForbitEdit { get; set; }

        /// <summary>
        /// 该值的具体含义有调用该属性的具体的 
        /// Action 实现规定
        /// </summary>
        [SimpleProperty]
        public int Type { get; set; }
        /// <summary>
        /// 该属性是 SQL 语法格式的字符串
        /// 必须是 SQL 语句返回 bool 值
        /// 语句实体是当前字段属性
        /// 如 : Number IN ('111111' , '2222' ) 
        /// 当 Number于此字段相等的时候该语句返回 true
        /// 语句为 null 或者为 "" 时都返回 true
        /// </summary>
        /// <returns>返回 true 表示该 Action 可执行
        /// 返回 false 表示该 Action 不可执行
        /// ValidatePreCondition 该值为 true 的时候
        /// 该值不再起作用
        /// </returns>
        [DefaultValue(""), SimpleProperty]
        public string PreCondition { get; set; }
        /// <summary>
        /// 未满足前置条件时的提示信息
        /// </summary>
        [SimpleProperty]
        public LocaleValue PreConditionDesc { get; set; }
        /// <summary>
        /// An empty precondition description is reported as not needing to be written.
        /// </summary>
        private bool ShouldSerializePreConditionDesc()
        {
            if (ListUtils.IsEmpty(this.PreConditionDesc))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The default follows the current thread culture's LCID, so it can differ between threads
        /// with different cultures.
        /// </summary>
        private LocaleValue GetDefaultValuePreConditionDesc()
        {
            return new LocaleValue(string.Empty, System.Globalization.CultureInfo.CurrentCulture.LCID);
        }

        /// <summary>
        /// 确认信息是字符串
        /// 如果确认信息不为空
        /// 在该控件点击该Action之后
        /// 返回该信息让用户确认后
        /// 向服务器提交
        /// </summary>
        [SimpleProperty]
        public LocaleValue ConfirmInfo { get; set; }

        private bool ShouldSerializeConfirmInfo()
        {
            if (ListUtils.IsEmpty(this.ConfirmInfo))
            {
                return false;
            }
            return true;
        }

        private LocaleValue GetDefaultValueConfirmInfo()
        {
            return new LocaleValue(string.Empty, System.Globalization.CultureInfo.CurrentCulture.LCID);
        }

        private string className;


        public string ClassName
        {
            get { return this.className; }
            set { this.className = value; }
        }
        public string PushClassName { get; set; }
        public int ActionPoint { get; set; }

        /// <summary>
        /// Parsed parameters, where null means none; each place that sets it calls MakeParameters,
        /// so the string array below always matches it.
        /// </summary>
        JSONArray jsonParameters = null;

        private string[] parameters;

        /// <summary>
        /// 返回行为执行时的具体参数
        /// </summary>
        /// <returns></returns>
        public JSONArray GetJsonParameters()
        {
            return jsonParameters;
        }
        /// <summary>
        /// 返回行为执行时的具体参数
        /// </summary>
        /// <returns></returns>
        public string[] GetParameters()
        {
            return this.parameters;
        }

        /// <summary>
        /// Flattens jsonParameters into strings in element order; with no array the result is an
        /// empty array, not null.
        /// </summary>
        private void MakeParameters()
        {
            if (jsonParameters == null)
            {
                this.parameters = new string[0];
                return;
            }
            var parameters = new String[jsonParameters.Count];
            for (int i = 0; i < jsonParameters.Count; i++)
            {
                parameters[i] = jsonParameters.GetString(i);
            }
            this.parameters = parameters;
        }

        /// <summary>
        /// 设置业务服务参数
        /// </summary>
        /// <param name="parameters">业务服务参数</param>
        public void SetParameters(JSONArray parameters)
        {
            // Unlike the string overload, this leaves _parameters unchanged.
            jsonParameters = parameters;
            MakeParameters();
        }




        /// <summary>
        /// Raw text last passed to the string overload, kept with any leading '!'; the Parameters
        /// getter does not read it.
        /// </summary>
        private string _parameters;


        [JsonIgnore]
        [SimpleProperty]
        public string Parameters
        {
            // Returns the array serialized again, not the stored text, so a leading '!' or the
            // original spacing is not kept; with no parameters it returns an empty string.
            // JsonIgnore keeps this property out of Newtonsoft serialization.
            get
            {
                if (GetJsonParameters() == null)
                    return "";
                else
                    return GetJsonParameters().ToJSONString();
            }
            set
            {
                SetParameters(value);
            }
        }

        /// <summary>
        /// Skips writing Parameters when it renders as empty.
        /// </summary>
        private bool ShouldSerializeParameters()
        {
            if (StringUtils.IsEmpty(this.Parameters))
            {
                return false;
            }
            return true;
        }

        public void SetParameters(string parameters)
        {
            _parameters = parameters;
            // Only one leading '!' is removed; e.g. '![1]' is parsed as '[1]'.
            if (parameters!=null && parameters.StartsWith("!"))
            {
                parameters = parameters.Substring(1);
            }
            // Null, empty or a lone '!' all clear the parameters; anything else goes to the
            // JSONArray constructor as array text.
            if (!StringUtils.IsEmpty(parameters))
            {
                jsonParameters = new JSONArray(parameters);
            }
            else
            {
                jsonParameters = null;
            }
            MakeParameters();
        }

        [SimpleProperty]
        public virtual long ActionId { get; set; }


        /// <summary>
        /// 名称
        /// </summary>
        [SimpleProperty]
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 是否可用
        /// </summary>
        [SimpleProperty,DefaultValue(true)]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 是否禁用
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public bool IsForbidden { get; set; }

        /// <summary>
        /// 是否为考虑兼容加的字段，解决变更后的影响问题
        /// 转单时该操作不要作用
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public bool IsConvertForbidden { get; set; }

        /// <summary>
        /// 编号规则排除表集合， 以,分割
        /// </summary>
        [SimpleProperty]
        public string ExcludedRuleIds { get; set; }

        /// <summary>
        /// 脚本语法（旧版的控件适配对象一般不再使用该属性）
        /// </summary>
        public string Syntax { get; set; }
        public override string ToString()
        {
            // For the CallBillFunction action with at least one parameter, the description is
            // followed by '--' and the sub-description GetSubDesc gives for the first parameter;
            // every other case returns only the description text.
            if (ActionId == (long)FormBusinessService.ACTION_CallBillFunction)
            {
                string[] parameters = GetParameters();
                if (parameters != null && parameters.Length > 0)
                {
                    return ((string)(this.Description)) + "--" + GetSubDesc(parameters[0]);
                }
            }
            return (string)(this.Description);
        }

        private string GetSubDesc(string item)
        {
            return "";
        }
        /// <summary>
        /// 参与计算的控件适配器组件Key
        /// </summary>
        public string SetComponent { get; set; }


        /// <summary>
        /// 逆向算法类
        /// 用于图表类的计算
        /// </summary>
        public string ReverseActionClass { get; set; }


        /// <summary>
        /// 业务服务的附加设置
        /// </summary>
        [SimpleProperty]
        public string Setting { get; set; }

        /// <summary>
        /// 业务对象标识
        /// </summary>
        [SimpleProperty]
        public string ObjectKey { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        [SimpleProperty]
        public int Seq { get; set; }

        public int DynamicSeq { get; set; }

        /// <summary>
        /// Backs RuleId, which only code in this assembly can set.
        /// </summary>
        string  _ruleId;
        /// <summary>
        /// 对应的规则ID
        /// </summary>
        public string RuleId
        {
            get
            {
                return _ruleId;
            }
            internal set
            {
                _ruleId = value;
            }
        }
        /// <summary>
        /// Null means the effective event set has to be recomputed on the next read of
        /// RaiseEventType.
        /// </summary>
        RaiseEventType? _raiseEventTypeCache;

        /// <summary>
        /// 获取当前服务触发的事件类型
        /// </summary>
        public virtual RaiseEventType RaiseEventType
        {
            get
            {
                if (_raiseEventTypeCache.HasValue)
                {
                    return _raiseEventTypeCache.Value;
                }
                // Starts from the default set, then each of the eight modes may add or remove its
                // own event. Example: default ValueChanged|ItemReset|Reset with RaiseItemAdded set
                // to Raise and RaiseReset set to DisableRaise gives
                // ValueChanged|ItemReset|ItemAdded.
                RaiseEventType eventtype = DefaultRaiseEventType;
                eventtype = ApplyRaiseMode(eventtype, RaiseValueChanged, RaiseEventType.ValueChanged);
                eventtype = ApplyRaiseMode(eventtype, RaiseInitialized, RaiseEventType.Initialized);
                eventtype = ApplyRaiseMode(eventtype, RaiseItemAdded, RaiseEventType.ItemAdded);
                eventtype = ApplyRaiseMode(eventtype, RaiseItemReset, RaiseEventType.ItemReset);
                eventtype = ApplyRaiseMode(eventtype, RaiseItemRemoved, RaiseEventType.ItemRemoved);
                eventtype = ApplyRaiseMode(eventtype, RaiseReset, RaiseEventType.Reset);
                eventtype = ApplyRaiseMode(eventtype, RaiseSelectRowChanged, RaiseEventType.SelectRowChanged);
                eventtype = ApplyRaiseMode(eventtype, RaiseSelectRowExtChanged, RaiseEventType.SelectRowExtChanged);
                // The result is kept until DefaultRaiseEventType or a raise mode is set again;
                // changes made any other way are not picked up before then.
                _raiseEventTypeCache = eventtype;
                return _raiseEventTypeCache.Value;
            }
        }

        private RaiseEventType GetDefaultRaiseEventType()
        {
            // Uses the default event set of the default service instance the utility returns for
            // this service; if there is none, it falls back to ValueChanged, ItemReset and Reset.
            var service = FormBusinessServiceUtil.GetDefaultServiceInstance(this);
            RaiseEventType type = RaiseEventType.None;
            if (service != null)
                type = service.DefaultRaiseEventType;
            else
                type = RaiseEventType.ValueChanged | RaiseEventType.ItemReset | RaiseEventType.Reset;
            return type;
        }

        /// <summary>
        /// None means not yet resolved; the getter fills it on first read from
        /// GetDefaultRaiseEventType.
        /// </summary>
        RaiseEventType _defaultRaiseEventType = RaiseEventType.None;
        /// <summary>
        /// 当RaiseEventType的值为RaiseEventType.None时，使用DefaultRaiseEventType的值计算事件类型。
        /// </summary>
        public RaiseEventType DefaultRaiseEventType
        {
            get
            {
                if (_defaultRaiseEventType == RaiseEventType.None)
                {
                    _defaultRaiseEventType = GetDefaultRaiseEventType();
                }
                return _defaultRaiseEventType;
            }
            set
            {
                // Assigning None means use the default, so the default is resolved at once; in
                // every case the cached event set is cleared.
                if (value == RaiseEventType.None)
                    value = GetDefaultRaiseEventType();
                _defaultRaiseEventType = value;
                _raiseEventTypeCache = null;
            }
        }
        /// <summary>
        /// Raise turns the event's flag on, DisableRaise turns it off, and any other mode returns
        /// the value unchanged. Example: ValueChanged|Reset with DisableRaise for Reset gives
        /// ValueChanged.
        /// </summary>
        private RaiseEventType ApplyRaiseMode(RaiseEventType value, ServiceRaiseMode raiseMode, RaiseEventType applyValue)
        {
            switch (raiseMode)
            {
                case ServiceRaiseMode.Raise:
                    value |= applyValue;
                    break;
                case ServiceRaiseMode.DisableRaise:
                    value &= ~applyValue;
                    break;
            }
            return value;
        }

        /// <summary>
        /// Each raise-mode setter below clears _raiseEventTypeCache, so the next read of
        /// RaiseEventType reflects the change.
        /// </summary>
        ServiceRaiseMode _raiseItemAdded;
        /// <summary>
        /// ItemAdded时触发事件设置
        /// </summary>
        [SimpleProperty, DefaultValue(ServiceRaiseMode.Default)]
        public ServiceRaiseMode RaiseItemAdded
        {
            get
            {
                return _raiseItemAdded;
            }
            set
            {
                _raiseItemAdded = value;
                _raiseEventTypeCache = null;
            }
        }
        ServiceRaiseMode _raiseValueChanged;
        /// <summary>
        /// ValueChanged时触发事件设置
        /// </summary>
        [SimpleProperty, DefaultValue(ServiceRaiseMode.Default)]
        public ServiceRaiseMode RaiseValueChanged
        {
            get
            {
                return _raiseValueChanged;
            }
            set
            {
                _raiseValueChanged = value;
                _raiseEventTypeCache = null;
            }
        }

        /// <summary>
        /// 引入时是否禁用，当引入时禁用，该条不会出现在动态服务中，但显示处理服务如取数公式、取基础资料还是可以生效
        /// </summary>
        [SimpleProperty, DefaultValue(false)]
        public bool ImportDisabled { get; set; }

        ServiceRaiseMode _raiseInitialized;
        /// <summary>
        /// Initialized时触发事件设置
        /// </summary>
        [SimpleProperty, DefaultValue(ServiceRaiseMode.Default)]

        public ServiceRaiseMode RaiseInitialized
        {
            get
            {
                return _raiseInitialized;
            }
            set
            {
                _raiseInitialized = value;
                _raiseEventTypeCache = null;
            }
        }

        ServiceRaiseMode _raiseItemReset;
        /// <summary>
        /// ItemReset时触发事件设置
        /// </summary>
        [SimpleProperty, DefaultValue(ServiceRaiseMode.Default)]
        public ServiceRaiseMode RaiseItemReset
        {
            get
            {
                return _raiseItemReset;
            }
            set
            {
                _raiseItemReset = value;
                _raiseEventTypeCache = null;
            }
        }

        ServiceRaiseMode _raiseItemRemoved;
        /// <summary>
        /// RaiseItemRemoved时触发事件设置
        /// </summary>
        [SimpleProperty, DefaultValue(ServiceRaiseMode.Default)]
        public ServiceRaiseMode RaiseItemRemoved
        {
            get
            {
                return _raiseItemRemoved;
            }
            set
            {
                _raiseItemRemoved = value;
                _raiseEventTypeCache = null;
            }
        }

        ServiceRaiseMode _raiseReset;
        /// <summary>
        /// Reset时触发事件设置
        /// </summary>
        [SimpleProperty, DefaultValue(ServiceRaiseMode.Default)]
        public ServiceRaiseMode RaiseReset
        {
            get
            {
                return _raiseReset;
            }
            set
            {
                _raiseReset = value;
                _raiseEventTypeCache = null;
            }
        }


        ServiceRaiseMode _raiseSelectRowChanged;
        /// <summary>
        /// SelectRowChanged时触发事件设置
        /// </summary>
        [SimpleProperty, DefaultValue(ServiceRaiseMode.Default)]
        public ServiceRaiseMode RaiseSelectRowChanged
        {
            get
            {
                return _raiseSelectRowChanged;
            }
            set
            {
                _raiseSelectRowChanged = value;
                _raiseEventTypeCache = null;
            }
        }

        ServiceRaiseMode _raiseSelectRowExtChanged;
        /// <summary>
        /// RaiseSelectRowExtChanged时触发事件设置
        /// </summary>
        [SimpleProperty, DefaultValue(ServiceRaiseMode.Default)]
        public ServiceRaiseMode RaiseSelectRowExtChanged
        {
            get
            {
                return _raiseSelectRowExtChanged;
            }
            set
            {
                _raiseSelectRowExtChanged = value;
                _raiseEventTypeCache = null;
            }
        }
        /// <summary>
        /// action.cacheData = null, action.tryget返回 false
        /// </summary>
        [NonSerialized]
        ConcurrentDictionary<string, object> _cache;

        /// <summary>
        /// 服务将数据缓存在service中
        /// 确保PHMap的服务TryGetCacheData才是取这里的数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="cacheData"></param>
        public void SetCacheData(String key, object cacheData)
        {
            // The dictionary is created on the first write, so reads before any write find
            // nothing.
            if (_cache == null)
                _cache = new ConcurrentDictionary<string, object>();
            // An existing entry under the same key is replaced by the new data.
            _cache.AddOrUpdate(key, cacheData, (a, b) => { return cacheData; });
        }
        public bool TryGetCacheData<T>(String key, out T  cacheData) where T : class
        {
            object v;
            // Returns false when nothing is cached, the key is absent, or the stored value is null
            // or not a T; in each of those cases cacheData is null.
            if (_cache != null && _cache.TryGetValue(key, out v))
            {
                cacheData = v as T;
                return cacheData != null;
            }
            cacheData = null;
            return false;
        }

        string id;
        /// <summary>
        /// 业务服务标识
        /// </summary>
        [SimpleProperty(true)]
        public string Id
        {
            get
            {
                // Generated on first read as a Guid in its hyphenated 36-character form, unlike
                // AbstractElement's 32-character id, and kept for later reads.
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set { id = value; }
        }
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }

        /// <summary>
        /// 扩展属性 MVC架构改造：扩展控制(EMB)，[{CTRLID:"ControlId",TYPE:"ExtConstraint",VALUE:"Value1,Value2"}]
        /// </summary>
        [SimpleProperty(ExtendUnDeser = true)]
        [DefaultValue("")]
        public string ExtCtrl {get;set; }
    }
}
