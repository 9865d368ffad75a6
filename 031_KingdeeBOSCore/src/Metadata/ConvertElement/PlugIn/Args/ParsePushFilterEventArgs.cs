/*
 * Carries the state for building the filter of a push conversion: the context, source business
 * info, alias and selected-field maps, the select-field, join-entity and join-base-data lists, and
 * the filter SQL text. Unlike ParseFilterEventArgs, every member here, context included, has a
 * public setter.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 转换下游政策过滤条件事件参数
    /// </summary>
    public class ParsePushFilterEventArgs : EventArgs
    {
        /// <summary>
        /// The three lists and two maps are stored by reference. A handler that adds to JoinEntity
        /// or JoinBaseData, or that sets FilterPolicySQL, therefore changes what the raising code
        /// reads back from this object afterwards. No argument is checked for null.
        /// </summary>
        public ParsePushFilterEventArgs(Context context, BusinessInfo sourceBusinessInfo, Dictionary<string, string> dicTableAlias, Dictionary<string, string> dicSelectField, List<string> selectField, List<string> joinEntity, List<string> joinBaseData, string filterPolicySQL)
        {
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.DicTableAlias = dicTableAlias;
            this.DicSelectField = dicSelectField;
            this.SelectField = selectField;
            this.JoinEntity = joinEntity;
            this.JoinBaseData = joinBaseData;
            this.FilterPolicySQL = filterPolicySQL;
        }

        /// <summary>
        /// Context
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 来源业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; set; }

        /// <summary>
        /// 数据对象实体标识颜色集合
        /// 用于判断是否主表字段(当多个字段颜色对象一样时,说明都为主表字段)
        /// </summary>
        public Dictionary<string, string> DicTableAlias { get; set; }

        /// <summary>
        /// 已选择的字段,用于判断是否取价格简称
        /// </summary>
        public Dictionary<string, string> DicSelectField { get; set; }

        /// <summary>
        /// select的字段集合
        /// </summary>
        public List<string> SelectField { get; set; }

        /// <summary>
        /// join的实体集合
        /// </summary>
        public List<string> JoinEntity { get; set; }

        /// <summary>
        /// join的基础资料集合
        /// </summary>
        public List<string> JoinBaseData { get; set; }

        /// <summary>
        /// 查询条件
        /// </summary>
        public string FilterPolicySQL { get; set; }
    }
}
