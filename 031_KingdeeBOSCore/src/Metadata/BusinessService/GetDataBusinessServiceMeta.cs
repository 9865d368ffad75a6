/*
 * Describes a data-fetch business service by a numeric MetaDataType and two KeyValue lists, one
 * for input and one for output field mappings, with no behavior beyond storing them.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [Serializable]
    public class GetDataBusinessServiceMeta : FormBusinessService
    {
        public GetDataBusinessServiceMeta() : base()
        { }

        /// <summary>
        /// Neither constructor assigns anything here, so MetaDataType starts at 0 and both lists at
        /// null.
        /// </summary>
        public GetDataBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        { }

        /// <summary>
        /// 计算类型
        /// </summary>
        [SimpleProperty()]
        public int MetaDataType { get; set; }

        /// <summary>
        /// 入参字段集合
        /// </summary>
        [CollectionProperty()]
        public List<KeyValue> InParamFieldList { get; set; }

        /// <summary>
        /// 出参字段集合
        /// </summary>
        [CollectionProperty()]
        public List<KeyValue> OutParamFieldList { get; set; }

    }
}
