using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 尾差分摊字段设置清单
    /// </summary>
    [Serializable]
    public class TailFieldMapElement : Element
    {
        /// <summary>
        /// 源单尾差分摊字段
        /// </summary>
        [SimplePropertyAttribute]
        public string SourceTailFieldKey { get; set; }
        /// <summary>
        /// 源单尾差分摊字段名称
        /// <para>仅用于前端显示</para>
        /// </summary>
        public string SourceTailFieldName { get; set; }
        /// <summary>
        /// 源单分摊因子，作为尾差分摊除数字段
        /// </summary>
        [SimplePropertyAttribute]
        public string SourceFactorFieldKey { get; set; }
        /// <summary>
        /// 源单分摊因子名称，作为尾差分摊除数字段
        /// <para>仅用于前端显示</para>
        /// </summary>
        public string SourceFactorFieldName { get; set; }
        /// <summary>
        /// 目标单尾差分摊字段
        /// </summary>
        [SimplePropertyAttribute]
        public string TargetTailFieldKey { get; set; }
        /// <summary>
        /// 目标单尾差分摊字段名称
        /// <para>仅用于前端显示</para>
        /// </summary>
        public string TargetTailFieldName { get; set; }
        /// <summary>
        /// 目标单分摊因子，作为尾差分摊除数字段
        /// </summary>
        [SimplePropertyAttribute]
        public string TargetFactorFieldKey { get; set; }
        /// <summary>
        /// 目标单分摊因子名称，作为尾差分摊除数字段
        /// <para>仅用于前端显示</para>
        /// </summary>
        public string TargetFactorFieldName { get; set; }
        /// <summary>
        /// 基础业务数量，未计算尾差时，作为被乘数
        /// </summary>
        [SimplePropertyAttribute]
        public string BaseMulFactorFieldKey { get; set; }
        /// <summary>
        /// 基础业务数量名称，未计算尾差时，作为被乘数
        /// <para>仅用于前端显示</para>
        /// </summary>
        public string BaseMulFactorFieldName { get; set; }
        /// <summary>
        /// 数量小于0是否负业务
        /// </summary>
        [SimplePropertyAttribute]
        public bool IsNegativeBusiness { get; set; }
    }
}
