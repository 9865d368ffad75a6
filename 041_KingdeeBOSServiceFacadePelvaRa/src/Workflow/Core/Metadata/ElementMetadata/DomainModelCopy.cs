/*
 * Serializable summary of a domain model, holding integer model-type ids, descriptive class names,
 * and element groups that each hold element types. The constructor creates empty group, sub-model
 * and check-rule lists and a blank name, so lookups work on a fresh instance. GetElementType reads
 * a dictionary that GetDctTypes builds from the flat list GetTypes collects out of ElementGroups.
 * Both are built on first use and then kept, so the groups must be complete before the first
 * lookup. A static helper builds cache keys from these type ids.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Workflow.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 领域模型摘要
    /// </summary>
    [Serializable]
    public sealed class DomainModelCopy
    {
        #region 单据模型类型ID
        /// <summary>
        /// 单据模型. 领域模型类型Id:100
        /// </summary>
        public const int ModelTypeId_Bill = 100;
        /// <summary>
        /// 基础资料领域模型类型Id:400
        /// </summary>
        public const int ModelTypeId_BaseData = 400;
        /// <summary>
        /// 动态表单模型类型Id:500
        /// </summary>
        public const int ModelTypeId_DynamicForm = 500;
        /// <summary>
        /// 高级过滤器
        /// </summary>
        public const int ModelTypeSubId_Filter = 502;
        /// <summary>
        /// Id:300
        /// </summary>
        public const int ModelTypeId_WorkFlow = 300;
        /// <summary>
        /// 系统参数:220
        /// </summary>
        public const int ModelTypeId_SysParam = 220;
        /// <summary>
        /// 通知单模型类型Id:600
        /// </summary>
        public const int ModelTypeId_NotePrint = 600;
        /// <summary>
        /// 关联多流程领域模型类型Id:800
        /// </summary>
        public const int ModelTypeId_RelatedFlex = 800;
        /// <summary>
        /// 业务流程设计模型版本:760
        /// </summary>
        public const int ModelTypeId_BusinessFlowVersion = 760;
        /// <summary>
        /// 业务流程设计模型:770
        /// </summary>
        public const int ModelTypeId_BusinessFlow = 770;
        /// <summary>
        /// 回写反审核方案模型类型Id:780
        /// </summary>
        public const int ModelTypeId_WriteBack = 780;
        /// <summary>
        /// 单据转换规则模型:790
        /// </summary>
        public const int ModelTypeId_ConvertRule = 790;
        /// <summary>
        /// 新式分析报表: 1600
        /// </summary>
        public const int ModelTypeId_WNReport = 1600;
        /// <summary>
        /// 系统报表: 900
        /// </summary>
        public const int ModelTypeId_SysReport = 900;
        #endregion
     
        private List<ElementGroup> _groups = null;
        /// <summary>
        /// Built lazily by GetTypes and GetDctTypes and never reset. Setting ElementGroups or
        /// calling AddGroup afterwards does not refresh them.
        /// </summary>
        private List<ElementType> _elementTypes;
        private Dictionary<int, ElementType> _dctElementTypes;
        private List<object> _metaCheckRules = null;
        /// <summary>
        /// 元数据校验规则
        /// </summary>
        public List<object> MetaCheckRules
        {
            get { return _metaCheckRules; }
            set
            {
                _metaCheckRules = value;
            }
        }

        public List<ElementGroup> ElementGroups
        {
            get { return _groups; }
            set { _groups = value; }
        }
        
        /// <summary>
        /// 元素名称
        /// </summary>
        public LocaleValue Name { get; set; }
        /// <summary>
        /// 元素ID
        /// </summary>
        public int Id
        {
            get;
            set;
        }
        /// <summary>
        ///  图片ImgKey
        /// </summary>
        public string ImgKey
        { get; set; }

        /// <summary>
        ///  领域模型元素子集合
        /// </summary>
        public List<DomainModelSub> DomainModelSubs
        { get; set; }

        /// <summary>
        /// 设计器类名
        /// </summary>
        public string DesignerClass
        { get; set; }

        /// <summary>
        /// 所属领域模型
        /// </summary>
        public string ModelClass
        { get; set; }

        /// <summary>
        /// 视图
        /// </summary>
        public string ViewClass
        { get; set; }
        ///<summary>
        ///控制器
        ///</summary>
        public string Controller
        { get; set; }

        /// <summary>
        /// 领域模型事件代理
        /// </summary>
        public string ModelEventProxy
        { get; set; }

        /// <summary>
        /// 视图事件代理
        /// </summary>
        public string ViewEventProxy
        { get; set; }

        /// <summary>
        /// 元数据服务类
        /// </summary>
        public string MetadataServiceClass
        {
            get;
            set;
        }

        private object _lockObject = new object();

        /// <summary>
        /// 构造函数
        /// </summary>
        public DomainModelCopy()
        {
            this._groups = new List<ElementGroup>();
            this.DomainModelSubs = new List<DomainModelSub>();
            this._metaCheckRules = new List<object>();
            this.Name = new LocaleValue();
        }

        
        /// <summary>
        /// 获取模板类型的缓存key，其它类型为formId
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static string GetModelTypeCacheKey(string formId, int modelTypeId = 0)
        {
            // Only the four flow and rule model types get a prefixed key, which keeps them apart
            // from a plain form with the same id. GetModelTypeCacheKey("F1", 790) gives "790_F1",
            // while the default 0 or 100 returns "F1".
            if (modelTypeId == DomainModelCopy.ModelTypeId_ConvertRule ||
                modelTypeId == DomainModelCopy.ModelTypeId_WriteBack ||
                modelTypeId == DomainModelCopy.ModelTypeId_BusinessFlow ||
                modelTypeId == DomainModelCopy.ModelTypeId_BusinessFlowVersion)
            {
                return modelTypeId + "_" + formId;
            }
            return formId;
        }


        /// <summary>
        /// 增加元素组至领域模型
        /// </summary>
        /// <param name="group">元素组</param>
        public void AddGroup(ElementGroup group)
        {
            // Types in a group added after the first GetTypes or GetElementType call are not found
            // by those methods, because the cached lists are not rebuilt.
            this._groups.Add(group);
        }

        /// <summary>
        /// 获取元素组
        /// </summary>
        /// <param name="groupID">元素组编码</param>
        /// <returns></returns>
        private ElementGroup GetElementGroup(int groupID)
        {
            // Linear scan that returns the first group with a matching Id, or null when none
            // matches.
            ElementGroup group = null;
            foreach (var item in this.ElementGroups)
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
        /// 获取元素类型
        /// </summary>
        /// <param name="elementType">元素类型编码</param>
        /// <returns></returns>
        public ElementType GetElementType(int elementType)
        {
            // A missing id yields null rather than an exception, since TryGetValue is used.
            ElementType type;
            GetDctTypes().TryGetValue(elementType, out type);
            return type;
        }

        public Dictionary<int, ElementType> GetDctTypes()
        {
            // The dictionary is keyed by type Id. Two element types with the same Id anywhere in
            // the groups make Add throw ArgumentException.
            if (_dctElementTypes == null)
            {
                _dctElementTypes = new Dictionary<int, ElementType>();
                foreach (ElementType type in GetTypes())
                {
                    _dctElementTypes.Add(type.Id, type);
                }

            }
            return _dctElementTypes;
        }
        public IEnumerable<ElementType> GetTypes()
        {
            // Flattens the groups in list order, and the cached list itself is what callers
            // receive.
            if (_elementTypes == null)
            {
                _elementTypes = new List<ElementType>();
                foreach (ElementGroup group in this.ElementGroups)
                {
                    _elementTypes.AddRange(group.ElementTypes);
                }
            }
            return _elementTypes;
        }

        /// <summary>
        /// 校验项枚举
        /// </summary>
        public static List<FormValidationType> FormValidationTypes;
        /// <summary>
        /// Reads the static FormValidationTypes shared by all instances. It must be assigned first,
        /// because FirstOrDefault on a null list throws ArgumentNullException, and an unmatched Id
        /// gives the type's default.
        /// </summary>
        public FormValidationType GetFormValidationType(int Id)
        {
            return FormValidationTypes.FirstOrDefault(o => o.Id == Id);
        }

        /// <summary>
        /// Returns the same fixed type-name string for every instance; it is not derived from
        /// DesignerClass.
        /// </summary>
        public string DesignerXmlClass
        {
            get
            {
                return "Kingdee.BOS.DomainModelDesigner.View.DynamicFormXmlDesigner,Kingdee.BOS.DomainModelDesigner";
            }
        }

        #region 局部org语言包处理
        /// <summary>
        /// 存储局部本地化数据
        /// </summary>
        [NonSerialized]
        private Kingdee.BOS.Serialization.DcxmlBinder _fulllocalevaluebinder;
        #endregion
    }
}
