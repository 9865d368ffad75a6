using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 字段元数据类型
    /// </summary>
    [Serializable()]
    public class FieldMetaDts
    {
        /// <summary>
        /// 字段标识符
        /// </summary>
        public string FieldKey { get; set; }

        /// <summary>
        /// 字段显示名
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 是否含语言字段
        /// </summary>
        public bool FIslang { get; set; }

        /// <summary>
        /// 字段ID
        /// </summary>
        public string Fid { get; set; }

        /// <summary>
        /// 字段启用状态
        /// </summary>
        public string FStatus { get; set; }

        /// <summary>
        /// 字段存储表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 期间结束号
        /// </summary>
        public string FEndTime { get; set; }

        /// <summary>
        /// 在元数据中的属性名
        /// </summary>
        public string FPropertyName { get; set; }

        /// <summary>
        /// 期间开始号
        /// </summary>
        public string FBeginTime { get; set; }

        /// <summary>
        /// 存储实体名称
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// 字段数据类型
        /// </summary>
        public string FDataType { get; set; }

        /// <summary>
        /// 是否是基础资料类型字段
        /// </summary>
        public bool IsBaseDataField { get; set; }

        /// <summary>
        /// 如果是引用实体字段，则NameField存储引用实体的名称字段名
        /// </summary>
        public string NameField { get; set; }

        /// <summary>
        /// 编码字段
        /// </summary>
        public string NumberField { get; set; }
    }
}
