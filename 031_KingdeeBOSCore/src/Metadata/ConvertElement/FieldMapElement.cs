/*
 * Maps one target field to a source field for a conversion policy. It records how the value is
 * converted, an optional formula with its description, and flags for filtering, repeated pushes
 * and which source data to take. Both constructors end in the keyed one, so OnlyTakeApprovedData
 * is true by default, as its DefaultValue states.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    [Serializable]
    [DataEntityType]
    public class FieldMapElement : Element
    {
        /// <summary>
        /// Chains to the keyed constructor with an empty key.
        /// </summary>
        public FieldMapElement()
            : this("")
        {
        }

        public FieldMapElement(string key)
            : base(key)
        {
            OnlyTakeApprovedData = true;
        }

        /// <summary>
        /// 目标单据字段标识
        /// </summary>
        [SimpleProperty]
        public string TargetFieldKey
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike TargetFieldKey, this property has no SimpleProperty attribute; SourceFieldName
        /// below is the same.
        /// </summary>
        public string TargetFieldName
        {
            get;
            set;
        }

        /// <summary>
        /// 源单据字段标识
        /// </summary>
        [SimpleProperty]
        public string SourceFieldKey
        {
            get;
            set;
        }

        public string SourceFieldName
        {
            get;
            set;
        }

        [SimpleProperty]
        public ValueConvertMode ValueConvertMode
        {
            get; set;
        }

        /// <summary>
        /// The formula text is stored as given; its syntax is not checked here.
        /// </summary>
        [SimpleProperty]
        public string Formula
        {
            get;
            set;
        }

        private string _formulaDesc = string.Empty;

        [SimpleProperty]
        public string FormulaDesc
        {
            get
            {
                // A blank or whitespace-only description falls back to the formula. Example: with
                // Formula "A*B" and FormulaDesc never set, the getter returns "A*B"; after
                // FormulaDesc is set to "Price times qty", it returns that text instead.
                if (string.IsNullOrWhiteSpace(_formulaDesc))
                {
                    return this.Formula;
                }
                else
                {
                    return _formulaDesc;
                }
            }
            // The setter stores the value even when it is blank, so clearing the description makes
            // the getter show the formula again.
            set { _formulaDesc = value; }
        }

        /// <summary>
        /// 该字段是否能够进入过滤条件  [剩余量单据体需求处理。]
        /// </summary>
        [SimpleProperty]
        public bool IsFilter
        {
            get;
            set;
        }

        /// <summary>
        /// 再次下推允许通过扩展属性进行更改
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool OnlyAgain
        {
            get;
            set;
        }

        /// <summary>
        /// 再次允许下推通过扩展属性更改的值是否需要在价格公式内生效？[设置1按钮可设置]
        /// </summary>
        [SimpleProperty(ExtendUnDeser = true)]
        [DefaultValue(false)]
        public bool IsExtendUnEdit
        {
            get; set;
        }

        /// <summary>
        /// 当扩展属性无法用于整单取数时，中断写入来源ID等功能。【采购样例单】
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool BreakForNoDistribute
        {
            get; set;
        }

        /// <summary>
        /// 默认只取已审核单据
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool OnlyTakeApprovedData
        {
            get;
            set;
        }

        /// <summary>
        /// 默认取未使用数据
        /// </summary>
        [DefaultValue(false)]
        [SimpleProperty]
        public bool OnlyTakeUsedData
        {
            get;
            set;
        }
    }
}
