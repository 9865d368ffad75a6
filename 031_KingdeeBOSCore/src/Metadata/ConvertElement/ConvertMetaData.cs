/*
 * Obsolete conversion-rule metadata whose identity comes from the single ConvertFlowElement it
 * wraps. Id reads and writes Flow.Id. The getters of ModelTypeId, SubSystemId and Name read
 * Flow.ElementType, Flow.SubSystemID and Flow.Name, while their setters write to the base class.
 * Flow starts as a new element, but its setter accepts any value, and every one of these getters
 * dereferences it.
 */
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 转换规则显示结构。
    /// </summary>
    [Serializable]
    [Kingdee.BOS.Orm.DataEntity.DataEntityType]
    [Obsolete("此类作废")]
    public class ConvertMetaData : AbstractBusinessMetadata, ICloneable, ISupportInitialize
    {
        private bool _isIniting = false;
        private Metadata.ConvertElement.ConvertFlowElement _flow = new ConvertFlowElement();

        public ConvertMetaData()
        {
        }

        /// <summary>
        /// 转换规则流。
        /// </summary>
        [Kingdee.BOS.Orm.DataEntity.ComplexProperty]
        public Metadata.ConvertElement.ConvertFlowElement Flow
        {
            get
            {
                return _flow;
            }
            set
            {
                _flow = value;
            }
        }

        /// <summary>
        /// 用于对转换规则对象进行初始化。
        /// 主要用于在删除活增加转换规则时，可以进行批加载。
        /// </summary>
        public void BeginInit()
        {
            // BeginInit and EndInit, the ISupportInitialize pair, only set and clear _isIniting.
            _isIniting = true;
        }

        /// <summary>
        /// 在进行完转换规则相关操作后，调用该方法，以结束初始化操作。
        /// </summary>
        public void EndInit()
        {
            _isIniting = false;
        }

        /// <summary>
        /// 用于克隆单据转换规则的完整副本。
        /// </summary>
        /// <returns>该对象的深度克隆副本。</returns>
        public object Clone() => ObjectUtils.CreateCopy(this);

        /// <summary>
        /// 用于克隆单据转换规则的完整副本。
        /// </summary>
        /// <returns>该对象的深度克隆副本。</returns>
        public object CloneAll()
        {
            // Unlike Clone, which copies the whole object, this builds a fresh instance and copies
            // only Flow, so base-class state set on this object is not carried over. Id,
            // SubSystemId and Name still match, because they read from Flow.
            ConvertMetaData convertMetaData = new ConvertMetaData();
            ConvertFlowElement convertFlowElement = ObjectUtils.CreateCopy(Flow) as ConvertFlowElement;
            convertMetaData.Flow = convertFlowElement;
            return convertMetaData;
        }

        public override string Id
        {
            get
            {
                return Flow.Id;
            }
            set
            {
                Flow.Id = value;
            }
        }

        public override int ModelTypeId
        {
            get
            {
                return Flow.ElementType;
            }
            set
            {
                // This writes to the base, while the getter reads Flow.ElementType, so a value set
                // here is not what this property returns.
                base.ModelTypeId = value;
            }
        }

        public override int ModelTypeSubId
        {
            get
            {
                return base.ModelTypeSubId;
            }
            set
            {
                base.ModelTypeSubId = value;
            }
        }

        public override string SubSystemId
        {
            get
            {
                return Flow.SubSystemID;
            }
            set
            {
                base.SubSystemId = value;
            }
        }

        public override LocaleValue Name
        {
            get
            {
                return Flow.Name;
            }
            set
            {
                base.Name = value;
            }
        }
    }
}
