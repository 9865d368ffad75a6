using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// ES字段元数据类型
    /// </summary>
    [Serializable()]
    public class ESFieldMetaDts
    {
        /// <summary>
        /// 字段标识
        /// </summary>
        [JsonProperty("fieldName")]
        public string FieldName { get; set; }

        /// <summary>
        /// 是否多语言
        /// </summary>
        [JsonProperty("flang")]
        public string Flang { get; set; }

        /// <summary>
        /// 字段ID
        /// </summary>
        [JsonProperty("fid")]
        public string Fid { get; set; }

        /// <summary>
        /// 字段启用状态
        /// </summary>
        [JsonProperty("fstatus")]
        public string FStatus { get; set; }

        /// <summary>
        /// 关联的主表的名称
        /// </summary>

        [JsonProperty("tableName")]
        public string TableName { get; set; }

        /// <summary>
        /// 期间结束号
        /// </summary>

        [JsonProperty("fendTime")]
        public string FEndTime { get; set; }

        /// <summary>
        /// 对应元数据中属性的名称
        /// </summary>
        [JsonProperty("fpropertyName")]
        public string FPropertyName { get; set; }

        /// <summary>
        /// 期间开始号
        /// </summary>
        [JsonProperty("fbeginTime")]
        public string FBeginTime { get; set; }

        /// <summary>
        /// 所属实体
        /// </summary>
        [JsonProperty("entityName")]
        public string EntityName { get; set; }

        /// <summary>
        /// 字段数据类型
        /// </summary>
        [JsonProperty("fdataType")]
        public string FDataType { get; set; }

        /// <summary>
        /// 是否初始化有过日志
        /// </summary>
        [JsonProperty("finitLog")]
        public string FInitLog { get; set; }
    }
}
