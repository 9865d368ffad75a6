/*
 * Holds the definition of a conversion rule from a source form to a target form: its flags,
 * formula, run conditions and the collection of conversion policies it owns. The file also defines
 * ConvertRulePath, a cloneable pairing of source and target forms with their names and metadata. A
 * rule's parent is its ConvertPathElement, which is read through Path and set through
 * IObjectWithParent. Markers such as SimpleProperty, CollectionProperty and JsonIgnore decide how
 * each property is treated by the data entity layer and by JSON.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 单据转化规则定义
    /// </summary>
    [Serializable, DataEntityType]
    public class ConvertRuleElement : Element, IObjectWithParent
    {
        #region Constructor

        /// <summary>
        /// Every constructor creates the policy collection with this rule as its owner and sets
        /// CheckLinkSet and IsRandom to true, matching their DefaultValue attributes; a constructor
        /// that skipped this would leave Policies null.
        /// </summary>
        public ConvertRuleElement()
        {
            _policies = new DataEntityCollection<ConvertPolicyElement>(this);
            this.CheckLinkSet = true;
            this.IsRandom = true;
        }

        public ConvertRuleElement(string key)
            : base(key)
        {
            _policies = new DataEntityCollection<ConvertPolicyElement>(this);
            CheckLinkSet = true;
            this.IsRandom = true;
        }

        /// <summary>
        /// This is the only constructor that sets the parent path; the other two leave Path null
        /// until IObjectWithParent.Parent is assigned.
        /// </summary>
        public ConvertRuleElement(ConvertPathElement path)
        {
            this._path = path;
            this._policies = new DataEntityCollection<ConvertPolicyElement>(this);
            this.CheckLinkSet = true;
            this.IsRandom = true;
        }

        #endregion

        #region Properties

        [SimpleProperty]
        public string SourceFormId
        {
            get { return _sourceFormId; }
            set { _sourceFormId = value; }
        }

        [SimpleProperty]
        public string TargetFormId
        {
            get { return _targetFormId; }
            set { _targetFormId = value; }
        }

        [SimpleProperty]
        public bool Status
        {
            get { return _status; }
            set { _status = value; }
        }

        [SimpleProperty]
        public bool IsDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        [SimpleProperty]
        public bool Invisible
        {
            get { return _invisible; }
            set { _invisible = value; }
        }

        /// <summary>
        /// 是否支持乱单下推
        /// 禁止乱单的情况下，将禁止更改行与行之间的关系
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public bool IsRandom
        {
            get;
            set;
        }

        /// <summary>
        /// 下推下游单据时，允许下游FK自由设置关联
        /// 1.通过下推方案查询出来的下游单据
        /// 2.通过弹出关联数据界面查询出来的下游单据
        /// </summary>
        [SimpleProperty]
        public bool FreePush
        {
            get; set;
        }

        /// <summary>
        /// 下推时使用基础资料单选控件
        /// FreePush=true时使用
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public bool CheckLinkSet
        {
            get; set;
        }

        [SimpleProperty]
        public string Formula
        {
            get { return _formula; }
            set { _formula = value; }
        }

        [SimpleProperty]
        public string PushRunCondition
        {
            get { return _pushRunCondition; }
            set { _pushRunCondition = value; }
        }

        [SimpleProperty]
        public string PushRunConditionExt
        {
            get { return _pushRunConditionExt; }
            set { _pushRunConditionExt = value; }
        }

        [SimpleProperty]
        [DefaultValue(0)]
        public int ConvertType
        {
            get; set;
        }

        /// <summary>
        /// Get-only: the collection object is fixed at construction, and policies are added to or
        /// removed from it directly.
        /// </summary>
        [CollectionProperty]
        public Collection<ConvertPolicyElement> Policies
        {
            get
            {
                return _policies;
            }
        }

        [JsonIgnore]
        public ConvertPathElement Path
        {
            get
            {
                return _path;
            }
        }

        /// <summary>
        /// Assigning anything other than a ConvertPathElement throws InvalidCastException; null is
        /// accepted and clears the parent.
        /// </summary>
        [JsonIgnore]
        object IObjectWithParent.Parent
        {
            get { return _path; }
            set { _path = (ConvertPathElement)value; }
        }

        /// <summary>
        /// The backing field is NonSerialized and the property is JsonIgnore, so the value is
        /// dropped by both binary and JSON serialization; TargetFormMetadata below is the same.
        /// </summary>
        [Obsolete("属性废弃，不要设置该属性，可能会导致内存不释放。")]
        [JsonIgnore]
        public FormMetadata SourceFormMetadata
        {
            get { return _sourceFormMetadata; }
            set { _sourceFormMetadata = value; }
        }

        [Obsolete("属性废弃，不要设置该属性，可能会导致内存不释放。")]
        [JsonIgnore]
        public FormMetadata TargetFormMetadata
        {
            get { return _targetFormMetadata; }
            set { _targetFormMetadata = value; }
        }

        /// <summary>
        /// Starts true from the field initializer and is left out of both JSON and binary
        /// serialization.
        /// </summary>
        [JsonIgnore]
        public bool IsSameKIV
        {
            get { return _isSameKIV; }
            set { _isSameKIV = value; }
        }


        /// <summary>
        /// 依次按各方案取数是否提示“方案未取到数据”，默认关闭
        /// </summary>
        [DefaultValue(false)]
        public bool EnabledTakeFailTip
        {
            get;
            set;
        }

        /// <summary>
        /// 扩展控制开关
        /// </summary>
        [SimpleProperty(ExtendUnDeser = true)]
        public string ExtCtrl
        {
            get; set;
        }

        #endregion

        #region Fields

        private string _sourceFormId;
        private string _targetFormId;
        private bool _status;
        private bool _isDefault;
        private bool _invisible;
        private string _formula;
        private string _pushRunCondition;
        private string _pushRunConditionExt;

        /// <summary>
        /// 方案集合
        /// </summary>
        private Collection<ConvertPolicyElement> _policies;

        [NonSerialized]
        private FormMetadata _sourceFormMetadata; //上游单据元数据

        [NonSerialized]
        private FormMetadata _targetFormMetadata; //下游单据元数据

        /// <summary>
        /// The parent path field has no NonSerialized marker, so binary serialization includes it,
        /// while the Path and Parent properties are hidden from JSON.
        /// </summary>
        private ConvertPathElement _path;

        [NonSerialized]
        private bool _isSameKIV = true;

        #endregion
    }

    /// <summary>
    /// 单据转化规则路径定义
    /// </summary>
    [Serializable]
    public class ConvertRulePath : ICloneable
    {
        #region Properties

        public string SourceFormId
        {
            get { return _sourceFormId; }
            set { _sourceFormId = value; }
        }

        public string TargetFormId
        {
            get { return _targetFormId; }
            set { _targetFormId = value; }
        }

        public LocaleValue SourceFormName
        {
            get { return _sourceFormName; }
            set { _sourceFormName = value; }
        }

        public LocaleValue TargetFormName
        {
            get { return _targetFormName; }
            set { _targetFormName = value; }
        }

        /// <summary>
        /// 源单据单据信息【同一个单据可能存在多套】
        /// </summary>
        public BusinessInfo SourceBusinessInfo
        {
            get
            {
                // Returns null instead of throwing while the source metadata is unset;
                // TargetBusinessInfo behaves the same for the target.
                if (SourceFormMetadata == null)
                {
                    return null;
                }

                return SourceFormMetadata.BusinessInfo;
            }
        }

        /// <summary>
        /// 目标单据单据信息【同一个单据可能存在多套】
        /// </summary>
        public BusinessInfo TargetBusinessInfo
        {
            get
            {
                if (TargetFormMetadata == null)
                {
                    return null;
                }
                return TargetFormMetadata.BusinessInfo;
            }
        }

        /// <summary>
        /// 源单据元数据
        /// </summary>
        public FormMetadata SourceFormMetadata
        {
            get { return _sourceFormMetadata; }
            set { _sourceFormMetadata = value; }
        }

        /// <summary>
        /// 目标单据元数据
        /// </summary>
        public FormMetadata TargetFormMetadata
        {
            get { return _targetFormMetadata; }
            set { _targetFormMetadata = value; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Copying is delegated to ObjectUtils.CreateCopy, the same helper that ConvertRuleMetaData
        /// uses.
        /// </summary>
        public object Clone()
        {
            return Kingdee.BOS.Util.ObjectUtils.CreateCopy(this);
        }

        #endregion

        #region Fields

        private string _sourceFormId; // 源单据ID
        private string _targetFormId; // 目标单据ID
        private LocaleValue _sourceFormName;
        private LocaleValue _targetFormName;

        /// <summary>
        /// Metadata is kept out of binary serialization. A deserialized path therefore has null
        /// SourceFormMetadata and TargetFormMetadata, and both BusinessInfo properties return null
        /// until the metadata is set again.
        /// </summary>
        [NonSerialized]
        private FormMetadata _sourceFormMetadata; //上游单据元数据

        [NonSerialized]
        private FormMetadata _targetFormMetadata; //下游单据元数据

        #endregion
    }
}
