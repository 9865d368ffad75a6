/*
 * Holds the settings of the tail-difference allocation step of a conversion: an enable flag, the
 * mark and record field keys, the allocated field mappings and the base factor mappings. It takes
 * policy position 10 and creates its runtime policy from the type name below through the inherited
 * CreateConvertPolicy. GetBaseFieldMaps rebuilds the factor mappings so that there is exactly one
 * entry per factor type of the private enum, keeping source and target keys already set.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 尾差分摊转换策略
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ConvertTailDiffPolicyElement : ConvertPolicyElement
    {
        /// <summary>
        /// 基础因子类型
        /// </summary>
        private enum BaseFactorType
        {
            /// <summary>
            /// 单价
            /// </summary>
            [Description("单价")]
            UnitPrice = 1,
            /// <summary>
            /// 汇率
            /// </summary>
            [Description("汇率")]
            ExchangeRate = 5,
            /// <summary>
            /// 税率
            /// </summary>
            [Description("税率")]
            TaxRate = 10,
            /// <summary>
            /// 折扣率
            /// </summary>
            [Description("折扣率")]
            DisCountRate = 15,
            /// <summary>
            /// 自定义字段
            /// </summary>
            [Description("自定义字段")]
            CustomFactor = 20
        }
        
        /// <summary>
        /// 初始化一个尾差分摊转换策略
        /// </summary>
        public ConvertTailDiffPolicyElement()
        { 

        }

        /// <summary>
        /// 初始化一个尾差分摊转换策略
        /// </summary>
        public ConvertTailDiffPolicyElement(String key):base(key)
        { 

        }

        /// <summary>
        /// 初始化一个尾差分摊转换策略
        /// </summary>
        public ConvertTailDiffPolicyElement(ConvertRuleElement rule) : base(rule)
        {

        }
        /// <summary>
        /// 启用尾差分摊策略
        /// </summary>
        [SimpleProperty]
        public bool IsEnabled { get; set; }
        /// <summary>
        /// 执行尾差标记
        /// </summary>
        [SimpleProperty]
        public string MarkFieldKey { get; set; }
        /// <summary>
        /// 记录结果集字段
        /// </summary>
        [SimpleProperty]
        public string RecordFieldKey { get; set; }

        /// <summary>
        /// 尾差分摊字段
        /// </summary>
        private System.Collections.ObjectModel.Collection<TailFieldMapElement> _fieldMaps = new System.Collections.ObjectModel.Collection<TailFieldMapElement>();
        /// <summary>
        /// 尾差分摊因子字段
        /// </summary>
        private System.Collections.ObjectModel.Collection<TailBaseFactorFieldMapElement> _basefieldMaps = new System.Collections.ObjectModel.Collection<TailBaseFactorFieldMapElement>();

        /// <summary>
        /// 尾差分摊字段
        /// </summary>
        /// <value>The fieldmaps.</value>
        [CollectionProperty]
        public System.Collections.ObjectModel.Collection<TailFieldMapElement> FieldMaps
        {
            get { return _fieldMaps; }
            set { _fieldMaps = value; }
        }

        /// <summary>
        /// 尾差分摊因子
        /// <para>设置尾差分摊使用的因子字段，根据因子计算摊薄额</para>
        /// </summary>
        /// <value>The base fieldmaps.</value>
        [CollectionProperty]
        public System.Collections.ObjectModel.Collection<TailBaseFactorFieldMapElement> BaseFieldMaps
        {
            get { return _basefieldMaps; }
            set { _basefieldMaps = value; }
        }
        /// <value>The name of the convert policy type.</value>
        public override string ConvertPolicyTypeName
        {
            // Assembly-qualified name resolved by CreateConvertPolicy; that type must accept this
            // element in its constructor.
            get { return "Kingdee.BOS.App.Core.Convertible.ConvertTailDillPolicy,Kingdee.BOS.App.Core"; }
        }
        /// <value>The order no.</value>
        public override int OrderNo
        {
            // Position 10 among conversion policies, against the default 0 of the base class.
            get { return 10; }
        }

        /// <summary>
        /// 获取尾差分摊因子
        /// </summary>
        public Dictionary<string, string> GetBaseFactorTypes()
        {
            // The dictionary EnumHelper builds from BaseFactorType drives GetBaseFieldMaps: one
            // mapping per entry, in the dictionary's order.
            return EnumHelper.GetEnumAllValueDescs<BaseFactorType>();
        }
        /// <summary>
        /// 获取尾差分摊因子字段
        /// </summary>
        public Collection<TailBaseFactorFieldMapElement> GetBaseFieldMaps()
        {
            // The setter accepts null, so a missing collection is replaced with an empty one
            // before the lookups below.
            if (this._basefieldMaps == null)
            {
                this._basefieldMaps = new Collection<TailBaseFactorFieldMapElement>();
            }
            var newBaseFieldMaps = new Collection<TailBaseFactorFieldMapElement>();
            var baseFactorTypes = this.GetBaseFactorTypes();
            foreach (var item in baseFactorTypes)
            {
                var model = new TailBaseFactorFieldMapElement();
                model.TypeKey = item.Key;
                // Existing entries are matched by TypeKey ignoring case; with duplicates the first
                // wins, and entries whose TypeKey matches no factor type are dropped.
                var tempMap = _basefieldMaps.FirstOrDefault(x => StringUtils.EqualsIgnoreCase(x.TypeKey, item.Key));
                if(tempMap != null)
                {
                    model.SourceFieldKey = tempMap.SourceFieldKey;
                    model.TargetFieldKey = tempMap.TargetFieldKey;
                }
                // Factor types without an existing entry still get one, with only TypeKey set.
                newBaseFieldMaps.Add(model);
            }
            // The stored collection is replaced, not edited, so a collection obtained earlier from
            // BaseFieldMaps no longer reflects the policy after this call.
            this._basefieldMaps = newBaseFieldMaps;
            return this._basefieldMaps;
        }
    }
}
