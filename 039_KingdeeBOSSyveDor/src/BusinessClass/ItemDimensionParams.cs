/*
 * Describes one base-data type by id, number and name and links it to a span of item dimension ids
 * bounded by ItemDimensionFrom and ItemDimensionTo; all fields are strings and the class has no
 * behaviour.
 */
using System;

namespace Kingdee.BOS.SyveDor.BusinessClass
{
    [Serializable]
    public class ItemDimensionParams
    {
        /// <summary>
        /// 基础资料类别Id
        /// </summary>
        public string BaseDataTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// 基础资料类别编码
        /// </summary>
        public string BaseDataTypeNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 基础资料名称
        /// </summary>
        public string BaseDataTypeName
        {
            get;
            set;
        }
        /// <summary>
        /// 对应的项目维度Id起
        /// </summary>
        public string ItemDimensionFrom
        {
            // From and To are plain strings, so any ordering or validation of the span is left to
            // whoever reads them.
            get;
            set;
        }

        /// <summary>
        /// 对应的项目维度Id止
        /// </summary>
        public string ItemDimensionTo
        {
            get;
            set;
        }
    }
}
