/*
 * Carries what a handler needs to add group-by fields for a conversion: the context, the source
 * business info, the alias and selected-field maps, and the select-field and join-entity lists.
 * The constructor keeps references rather than copies, so a handler that adds to SelectField or
 * JoinEntity changes the caller's own lists.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 获取投影行分组字段前事件参数
    /// </summary>
    public class AddGroupByFieldItemEventArgs : EventArgs
    {
        /// <summary>
        /// No argument is null-checked, and every property remains publicly settable, so a handler
        /// may also swap a whole collection for a new one.
        /// </summary>
        public AddGroupByFieldItemEventArgs(Context context,
            BusinessInfo sourceBusinessInfo,
            Dictionary<string, string> dicTableAlias,
            Dictionary<string, string> dicSelectField,
            List<string> selectField,
            List<string> joinEntity)
        {
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.DicTableAlias = dicTableAlias;
            this.DicSelectField = dicSelectField;
            this.SelectField = selectField;
            this.JoinEntity = joinEntity;
        }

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
    }
}
