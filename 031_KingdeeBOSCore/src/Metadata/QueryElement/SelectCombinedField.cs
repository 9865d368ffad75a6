/*
 * Select field for a combined field, keeping the combined field keys in FieldKeyList.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Serialization;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    [Serializable]
    public class SelectCombinedField : SelectField
    {
        /// <summary>
        /// 用于缓存SelectCombinedField服务端下载到前端的即席字段信息，供保存即席查询方案的时候生成具体的查询方案内容
        /// 该列表中的字段按顺序存储了组合字段中的字段内容
        /// 目前仅供服务端即席查询生成方案内容时使用，其他地方不建议调用该属性
        /// </summary>
        public List<string> FieldKeyList { get; set; }

        /// <summary>
        /// Starting the list empty lets callers append keys without a null check.
        /// </summary>
        public SelectCombinedField()
        { 
            this.FieldKeyList = new List<string>();
        }
    }
}
