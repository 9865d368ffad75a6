using Kingdee.BOS;
using IxbeNo.FIN.Core.Attributes;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.CostConfig
{
    /// <summary>
    /// 自定义字段配置
    /// </summary>
    public class CostRollupFieldConfig
    {
        /// <summary>
        /// 自定义字段
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// 自定义字段名称
        /// </summary>
        public LocaleValue FieldName_CN { get; set; }
        /// <summary>
        /// 字段类型
        /// </summary>
        public string FieldType { get; set; }
        /// <summary>
        /// 字段大小
        /// </summary>
        public long SreLenght { get; set; }

        /// <summary>
        /// 字段配置信息
        /// </summary>
        [OrmFiled(SpecialField = true)]
        public DynamicObject FieldConfigs{ get; set; }
    }
}
