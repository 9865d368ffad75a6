/*
 * Describes a metadata domain model: fixed model-type ids, groups of element types, designer and
 * runtime class names, check rules and form validation types. The same file also defines the group
 * type, a per-element property wrapper and a property configuration record. Element types live
 * inside ElementGroup instances. DomainModel flattens them, on the first lookup, into a cached
 * list and an id-keyed dictionary, so groups and types need to be complete before GetTypes,
 * GetDctTypes or GetElementType is first called. ElementProperty forwards almost every read to a
 * shared StaticElementProperty and keeps only Seq and DefaultValue on itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{    
    /// <summary>
    /// 功能：领域模型
    /// 说明：领域模型为元数据主体内容，包含了各个元素
    /// </summary>
    [Serializable]
    public class DomainModel
    {
        /// <summary>
        /// Model-type ids. GetModelTypeCacheKey prefixes the cache key only for
        /// ModelTypeId_BusinessFlowVersion, ModelTypeId_BusinessFlow, ModelTypeId_WriteBack and
        /// ModelTypeId_ConvertRule.
        /// </summary>
        public const int ModelTypeId_Bill = 100;                // 单据元数据          
        public const int ModelTypeId_BaseData = 400;            // 基础资料元数据          
        public const int ModelTypeId_DynamicForm = 500;         // 动态表单元数据
        public const int ModelTypeSubId_Filter=502;               //汇总和 多维分析 过滤条件
        public const int ModelTypeId_WorkFlow = 300;            // 工作流元数据            
        public const int ModelTypeId_IBPM = 360;                // 业务编排
        public const int ModelTypeId_SysParam = 220;            // 系统参数
        public const int ModelTypeId_NotePrint = 600;           // 单证打印       
        public const int ModelTypeId_RelatedFlex = 800;      // 关联关系     
        public const int ModelTypeId_BusinessFlowVersion = 760; //流程版本
        public const int ModelTypeId_BusinessFlow    = 770;     //业务流程
        public const int ModelTypeId_WriteBack       = 780;     //回写规则
        public const int ModelTypeId_ConvertRule = 790;     //转换规则
        public const int ModelTypeId_WNReport = 1600;           // 网络版报表
        public const int ModelTypeId_SysReport = 900;           // 系统报表

        private List<ElementGroup> _groups;
        /// <summary>
        /// Flattened list of every group's types, built once by GetTypes and never rebuilt
        /// afterwards.
        /// </summary>
        private List<ElementType> _elementTypes;
        /// <summary>
        /// Dictionary of types keyed by Id, built once from GetTypes by GetDctTypes.
        /// </summary>
        private Dictionary<int, ElementType> _dctElementTypes;
        private List<Kingdee.BOS.Core.Metadata.MetaCheck.IMetaCheckRule> _metaCheckRules;

        /// <summary>
        /// Starts as an empty list from the constructor. The setter replaces the list without any
        /// checks.
        /// </summary>
        public List<Kingdee.BOS.Core.Metadata.MetaCheck.IMetaCheckRule> MetaCheckRules
        {
            get { return this._metaCheckRules; }
            set { this._metaCheckRules = value; }
        }

        /// <summary>
        /// Static fallback list, read by GetFormValidationType only when FormValidationTypeList is
        /// null.
        /// </summary>
        [Obsolete("属性已废弃，禁止使用")]
        public static List<FormValidationType> FormValidationTypes;
        public List<FormValidationType> FormValidationTypeList { get; set; }

        /// <summary>
        /// 获取或设置领域模型拥有的各种元素组
        /// </summary>
        public List<ElementGroup> ElementGroups
        {
            get { return _groups; }
            set { _groups = value; }
        }

        /// <summary>
        /// 获取或设置领域模型的名称
        /// </summary>
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 获取或设置领域模型的ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 获取或设置领域模型的图片
        /// </summary>
        public string ImgKey { get; set; }

        /// <summary>
        /// 领域模型子类型，必要时可用到
        /// </summary>
        public List<DomainModelSub> DomainModelSubs { get; set; }

        /// <summary>
        /// Excluded from binary serialization. After deserialization it is null, and
        /// GetFullLocaleValueDcxmlBinder creates it again on the next call.
        /// </summary>
        [NonSerialized]
        private Kingdee.BOS.Serialization.DcxmlBinder _fulllocalevaluebinder;

        /// <summary>
        /// 元数据设计器类
        /// </summary>
        public string DesignerClass { get; set; }

        /// <summary>
        /// 元数据设计器白话器类
        /// </summary>
        public string DesignerXmlClass
        {
            get
            {
                // Returns the same fixed type name for every instance; no setter exists.
                return "Kingdee.BOS.DomainModelDesigner.View.DynamicFormXmlDesigner,Kingdee.BOS.DomainModelDesigner";
            }
        }

        public string ModelClass { get; set; }
        public string ViewClass { get; set; }
        public string Controller { get; set; }
        public string ModelEventProxy { get; set; }
        public string ViewEventProxy { get; set; }
        public string MetadataServiceClass { get; set; }

        /// <summary>
        /// Guards the one-time creation of _fulllocalevaluebinder.
        /// </summary>
        private object _lockObject = new object();

        /// <summary>
        /// 构造方法
        /// </summary>
        public DomainModel()
        {
            // Groups, sub-types, check rules and Name start out empty. The two type caches stay
            // null until the first lookup.
            this._groups = new List<ElementGroup>();
            this.DomainModelSubs = new List<DomainModelSub>();
            this._metaCheckRules = new List<Kingdee.BOS.Core.Metadata.MetaCheck.IMetaCheckRule>();
            Name = new LocaleValue();

        }

        /// <summary>
        /// 获取元数据缓存Key
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="modelTypeId"></param>
        /// <returns></returns>
        public static string GetModelTypeCacheKey(string formId, int modelTypeId = 0)
        {
            // For example, a formId "F1" with 790 gives "790_F1", while with 100 or the default 0
            // the key is just "F1".
            if (modelTypeId == ModelTypeId_ConvertRule ||
                modelTypeId == ModelTypeId_WriteBack ||
                modelTypeId == ModelTypeId_BusinessFlow ||
                modelTypeId == ModelTypeId_BusinessFlowVersion)
            {
                return modelTypeId + "_" + formId;
            }
            return formId;
        }

        public DcxmlBinder GetFullLocaleValueDcxmlBinder()
        {
            // The field is checked once outside the lock for the fast path and again inside it. A
            // thread that waited on the lock then reuses the binder the first thread created
            // instead of creating another.
            if (_fulllocalevaluebinder == null)
            {
                lock(_lockObject)
                {
                    if (_fulllocalevaluebinder == null)
                    {
                        _fulllocalevaluebinder = new DomainModleDcxmlBinder(this);
                    }
                }
                
            }
            return _fulllocalevaluebinder;
        }

        /// <summary>
        /// 增加分组
        /// </summary>
        /// <param name="group"></param>
        public void AddGroup(ElementGroup group)
        {
            // Group Ids are not checked for duplicates. GetElementGroup returns the first group
            // with a matching Id.
            this._groups.Add(group);
        }

        /// <summary>
        /// 根据ID获取元素组
        /// </summary>
        /// <param name="groupID">组ID</param>
        /// <returns>元素组</returns>
        private ElementGroup GetElementGroup(int groupID)
        {
            ElementGroup group = null;
            // Linear scan that returns the first group whose Id matches, or null if none does.
            foreach (ElementGroup item in this.ElementGroups)
            {
                if (item.Id == groupID)
                {
                    group = item;
                    break;
                }
            }
            return group;
        }

        /// <summary>
        /// 增加一种元素类型
        /// </summary>
        /// <param name="elementType"></param>
        public void AddElementType(ElementType elementType)
        {
            // A type whose GroupID matches no group is dropped without error. Adding a type does
            // not reset the cached type list or dictionary.
            ElementGroup group = this.GetElementGroup(elementType.GroupID);
            if (group != null)
            {
                group.AddElementType(elementType);
            }
        }

        public ElementType GetElementType(int elementType)
        {
            ElementType type;
            // TryGetValue leaves type null for an unknown id, so the method returns null rather
            // than throwing.
            this.GetDctTypes().TryGetValue(elementType, out type);
            return type;
        }

        public Dictionary<int, ElementType> GetDctTypes()
        {
            if (_dctElementTypes == null)
            {
                Dictionary<int, ElementType> dct = new Dictionary<int, ElementType>();

                // Dictionary.Add throws ArgumentException if two types in any of the groups share
                // an Id.
                foreach (var item in GetTypes())
                {
                    dct.Add(item.Id, item);
                }

                _dctElementTypes = dct;
            }
            return _dctElementTypes;
        }


        /// <summary>
        /// 获取元素类型集合
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ElementType> GetTypes()
        {
            if (_elementTypes == null)
            {
                List<ElementType> types = new List<ElementType>();

                // Types follow group order first and then each group's own order. A null
                // ElementGroups list would throw here.
                foreach (var group in ElementGroups)
                {
                    types.AddRange(group.ElementTypes);
                }

                _elementTypes = types;
            }
            return _elementTypes;
        }

        public FormValidationType GetFormValidationType(int Id)
        {
            // The instance list takes priority. The static list is read only when the instance
            // list is null, so an instance list that lacks the id returns null without falling
            // back.
            if (FormValidationTypeList != null)
            {
                return FormValidationTypeList.FirstOrDefault(o => o.Id == Id);
            }
            else if (FormValidationTypes != null)
            {
                return FormValidationTypes.FirstOrDefault(o => o.Id == Id);
            }
            else
            {
                return null;
            }
        }
    }


    /// <summary>
    /// 功能：元素组
    /// 说明：元素分成各种组，方便在编辑界面待以分类
    /// </summary>
    [Serializable]
    public class ElementGroup
    {
        private List<ElementType> elementTypes;

        /// <summary>
        /// Both constructors create an empty type list, so ElementTypes is never null after
        /// construction.
        /// </summary>
        public ElementGroup()
        {
            this.elementTypes = new List<ElementType>();
        }

        public ElementGroup(int id, string name)
        {
            this.Id = id;
            this.Name = name;
            this.elementTypes = new List<ElementType>();
        }

        /// <summary>
        /// 获取或设置组ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 获取或设置组名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取组包含的所有元素类型
        /// </summary>
        public List<ElementType> ElementTypes
        {
            get { return elementTypes; }
        }

        /// <summary>
        /// icon
        /// </summary>
        public string ImgKey { get; set; }

        /// <summary>
        /// Internal so that types are added through DomainModel.AddElementType, which picks the
        /// group by GroupID.
        /// </summary>
        internal void AddElementType(ElementType elementType)
        {
            this.elementTypes.Add(elementType);
        }

        /// <summary>
        /// 获取字符串形式表达
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns Name as is, which is null if it was never set.
            return this.Name;
        }
    }

    /// <summary>
    /// 动态元素属性
    /// </summary>
    [Serializable]
    public class ElementProperty
    {
        /// <summary>
        /// APPEARENCE (1) and BUSINESS (2) are separate bits, and ALL (3) is their bitwise OR.
        /// </summary>
        public const int ALL = 3;
        public const int BUSINESS = 2;  // 业务属性
        public const int APPEARENCE = 1;    // 外观属性

        /// <summary>
        /// 属性标志（接着APPEARENCE、BUSINESS的下一位）
        /// </summary>
        public static class ElementPropFlag
        {
            /// <summary>
            /// The next free bit after APPEARENCE and BUSINESS, so it can be combined with them by
            /// OR.
            /// </summary>
            public const int Applicability = 4;  // 适用性属性
        }

        /// <summary>
        /// Shared static definition. Every forwarded getter below dereferences it, so it must be
        /// non-null before any of them is read.
        /// </summary>
        private StaticElementProperty _staticProperty;


        public StaticElementProperty StaticProperty
        {
            set { _staticProperty = value; }
            get { return _staticProperty; }
        }

        /// <summary>
        /// Only the static definition is taken here. Seq and DefaultValue are stored on this
        /// instance and start as 0 and null.
        /// </summary>
        public ElementProperty(StaticElementProperty staticProperty)
        {
            _staticProperty = staticProperty;
        }
        /// <summary>
        /// 获取属性值是否需要本地化
        /// </summary>
        public bool IsLocalizable
        {
            get
            {
                return _staticProperty.IsLocalizable;
            }
        }


        /// <summary>
        /// 获取属性值绑定的属性标志
        /// </summary>
        public int BindingFlags
        {
            get
            {
                // A bit set built from APPEARENCE, BUSINESS and ElementPropFlag values, read from
                // the static definition.
                return _staticProperty.BindingFlags;

            }
        }


        /// <summary>
        /// 获取属性ID
        /// </summary>
        public string Id
        {
            get { return _staticProperty.Id; }
        }

        /// <summary>
        /// 获取属性名称
        /// </summary>
        public LocaleValue Name
        {
            get { return _staticProperty.Name; }
        }

        public int ImportantLevel
        {
            get { return _staticProperty.ImportantLevel; }
        }
        /// <summary>
        /// 属性描述
        /// </summary>
        public LocaleValue Description
        {
            get { return _staticProperty.Description; }
        }

        /// <summary>
        /// 获取属性的绑定属性名
        /// </summary>
        public string PropertyName
        {
            get { return _staticProperty.PropertyName; }
        }

        /// <summary>
        /// 显示排序
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// 属性值类型
        /// </summary>
        public int ValueType { get { return _staticProperty.ValueType; } }

        /// <summary>
        /// 浏览时可见
        /// </summary>
        public int Visible { get { return _staticProperty.Visible; } }

        /// <summary>
        /// 浏览时锁定
        /// </summary>
        public int Lock { get { return _staticProperty.Lock; } }
        /// <summary>
        /// 属性操作器类全名
        /// </summary>
        public string PropClass { get { return _staticProperty.PropClass; } }

        /// <summary>
        /// 属性数据加载后的操作器类全名
        /// </summary>
        public string AfterClass { get { return _staticProperty.AfterClass; } }

        /// <summary>
        /// 扩展属性标志
        /// </summary>
        public int ExtProperty { get { return _staticProperty.ExtProperty; } }

        /// <summary>
        /// Returns the static definition's list itself, so changes to it are seen by every property
        /// that shares that definition.
        /// </summary>
        public List<Kingdee.BOS.Core.Metadata.PropertyCheck.AbstractPropCheckRule> CheckRuleList
        {
            get { return _staticProperty.CheckRuleList; }
        }

        public string CheckRule
        {
            get { return this._staticProperty.CheckRule; }
        }

        /// <summary>
        /// 获取字符串形式表达
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Uses Description, not Name. It fails if Description is null.
            return this.Description.ToString();
        }

        /// <summary>
        /// 获取是否是运行时添加的属性（需要设计器兼容带有此属性的属性）
        /// </summary>
        public bool IsNewAdded
        {
            get { return this._staticProperty.IsNewAdded; }
        }
    }

    /// <summary>
    /// 属性配置
    /// </summary>
    [Serializable]
    public class ElementPropertySpec
    {
        /// <summary>
        /// 模型类型ID
        /// </summary>
        public int ModeTypeId { get; set; }
        /// <summary>
        /// 元素类型ID
        /// </summary>
        public int ElementTypeId { get; set; }
        /// <summary>
        /// 属性ID
        /// </summary>
        public string PropertyId { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public int Seq { get; set; }
        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="modeTypeId"></param>
        /// <param name="elementTypeId"></param>
        /// <param name="propertyId"></param>
        /// <param name="seq"></param>
        /// <param name="defaultValue"></param>
        public ElementPropertySpec(int modeTypeId, int elementTypeId, string propertyId, int seq, string defaultValue)
        {
            // Values are stored as given, without validation.
            this.ModeTypeId = modeTypeId;
            this.ElementTypeId = elementTypeId;
            this.PropertyId = propertyId;
            this.Seq = seq;
            this.DefaultValue = defaultValue;
        }
    }
}
