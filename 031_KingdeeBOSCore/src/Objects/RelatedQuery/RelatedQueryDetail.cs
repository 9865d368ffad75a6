/*
 * Describes one related-query link between a source form and a target form: the query type, the
 * linked-bill setting, the field pairs matched between source and target, optional source and
 * target entry ids, and an attached list-scheme snapshot. The detail round-trips through
 * Newtonsoft JSON; EntryName is marked JsonIgnore, so it comes back null after
 * ConvertFromJsonString. RelatedQueryField gives the target-side expression for each matched pair,
 * and RelatedQuerySchemeEntity copies its four scheme strings to and from ListFilterSchemeEntity.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.RelatedQuery
{
    [Serializable]
    public class RelatedQueryDetail
    {
        /// <summary>
        /// 源表单id
        /// </summary>
        public string SrcFormId;

        /// <summary>
        /// 目标表单id
        /// </summary>
        public string TgtFormId;

        /// <summary>
        /// 关联查询类型
        /// </summary>
        public QueryType QueryType;

        /// <summary>
        /// 联查单据
        /// </summary>
        public QueryBill QueryBill;

        /// <summary>
        /// 字段匹配集合
        /// </summary>
        public List<RelatedQueryField> FieldItems;

        /// <summary>
        /// 关联查询附加条件 -- 列表过滤方案实体
        /// </summary>
        public RelatedQuerySchemeEntity ListSchemeEntity;


        /// <summary>
        /// 源分录id
        /// </summary>
        public string SrcEntryId;

        /// <summary>
        /// 目标分录id
        /// </summary>
        public string TgtEntryId;

        
        /// <summary>
        /// EntryName
        /// </summary>
        [JsonIgnore]
        public LocaleValue EntryName;
        
        /// <summary>
        /// Writes every public field except EntryName; under Newtonsoft's default settings, null
        /// members are written as JSON nulls.
        /// </summary>
        public string Convert2JsonString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public static RelatedQueryDetail ConvertFromJsonString(string jsonString)
        {
            // Null, empty or whitespace-only input returns null without calling the JSON reader.
            if (jsonString == null || jsonString.Trim().Length <= 0)
            {
                return null;
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<RelatedQueryDetail>(jsonString);
        }
    }

    [Serializable]
    public class RelatedQueryField
    {
        /// <summary>
        /// 源字段
        /// </summary>
        public string SrcFieldKey;

        public string SrcFieldValExp;

        public string SrcFieldUniqueID;

        /// <summary>
        /// 目标字段
        /// </summary>
        public string TgtFieldKey;

        /// <summary>
        /// 目标字段表达式
        /// </summary>
        public string TgtFieldValExp;

        /// <summary>
        /// 目标字段唯一ID
        /// </summary>
        public string TgtFieldUniqueID;

        /// <summary>
        /// 比较方式
        /// </summary>
        [Obsolete("作废")]
        public string MatchType;
        
        /// <summary>
        /// 无结果时查询全部
        /// </summary>
        public bool QueryNone;

        /// <summary>
        /// 取目标的字段表达式(为空时返回目标字段标识)
        /// </summary>
        /// <returns></returns>
        public string GetTgtFieldPara()
        {
            // A non-blank expression takes precedence over the key; for example, an empty
            // TgtFieldValExp with TgtFieldKey "FMaterialId" returns "FMaterialId".
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(TgtFieldValExp))
            {
                return TgtFieldValExp;
            }
            return TgtFieldKey;
        }
    }

    [Serializable]
    public class RelatedQuerySchemeEntity
    {
        public string FormId;
        public string SelectEntitySetting;//显示列，索引列，显示值
        public string SortSetting;
        public string ColumnSetting;//显示列，不同参数之间使用';'分割

        /// <summary>
        /// Copies member by member into a new instance; all four members are strings, so the copy
        /// shares no mutable state with the source.
        /// </summary>
        public RelatedQuerySchemeEntity Clone()
        {
            RelatedQuerySchemeEntity newSchemeEntity = new RelatedQuerySchemeEntity();
            newSchemeEntity.FormId = this.FormId;
            newSchemeEntity.SelectEntitySetting = this.SelectEntitySetting;
            newSchemeEntity.SortSetting = this.SortSetting;
            newSchemeEntity.ColumnSetting = this.ColumnSetting;

            return newSchemeEntity;
        }

        public static RelatedQuerySchemeEntity ConvertByListSchemeEntity(ListFilterSchemeEntity schemeEntity)
        {
            // A null scheme maps to null, so callers can pass a missing list scheme straight
            // through.
            if (schemeEntity == null)
            {
                return null;
            }
            // Only FormID, SelectEntitySetting, SortSetting and ColumnSetting are copied across.
            RelatedQuerySchemeEntity retSchemeEntity = new RelatedQuerySchemeEntity();
            retSchemeEntity.FormId = schemeEntity.FormID;
            retSchemeEntity.SelectEntitySetting = schemeEntity.SelectEntitySetting;
            retSchemeEntity.SortSetting = schemeEntity.SortSetting;
            retSchemeEntity.ColumnSetting = schemeEntity.ColumnSetting;
            return retSchemeEntity;
        }

        /// <summary>
        /// Reverse of ConvertByListSchemeEntity over the same four members, creating a new
        /// ListFilterSchemeEntity on each call.
        /// </summary>
        public ListFilterSchemeEntity CreteListSchemeEntiy()
        {
            ListFilterSchemeEntity schemeEntity=new ListFilterSchemeEntity();
            schemeEntity.FormID = this.FormId;
            schemeEntity.SelectEntitySetting = this.SelectEntitySetting;
            schemeEntity.SortSetting = this.SortSetting;
            schemeEntity.ColumnSetting = this.ColumnSetting;
            return schemeEntity;
        }
    }
}
