/*
 * Carries the parameters for looking up base data through one base data field of a business info.
 * The info and field are fixed at construction, while paging (StartIndex, Limit), the search text,
 * and the permission and isolation options are set afterwards.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BaseData
{
    /// <summary>
    /// 基础资料的查询对象
    /// </summary>
    [Serializable]
    public class BaseDataQueryObject
    {
        /// <summary>
        /// Info and BaseField have private setters, so this constructor is the only place they are
        /// assigned.
        /// </summary>
        public BaseDataQueryObject(BusinessInfo info, BaseDataField field)
        {
            this.Info = info;
            this.BaseField = field;
        }

        public BusinessInfo Info { get; private set; }

        public BaseDataField BaseField { get; private set; }

        public int StartIndex { get; set; }

        public int Limit { get; set; }

        public string QueryValue { get; set; }

        /// <summary>
        /// 传递查询资料时需要的特殊主业务组织Id列表（以此业务组织的隔离组织作为查询条件）
        /// </summary>
        public List<long> IsolationOrgList { get; set; }

        /// <summary>
        /// 基础资料是否需要数据权限控制
        /// </summary>
        public bool RequiresDataPermission { get; set; }

        /// <summary>
        /// 父表单标识
        /// </summary>
        public string ParentFormId { get; set; }
    }
}
