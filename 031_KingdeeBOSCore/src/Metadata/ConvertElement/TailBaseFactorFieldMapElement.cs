/*
 * Maps a source factor field to a target factor field for one head-tail mapping type. TypeKey,
 * TypeName, SourceFieldKey and TargetFieldKey carry SimpleProperty. SourceFieldName and
 * TargetFieldrName are plain properties without that attribute, so only the keys and type are
 * marked for the ORM.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    [Serializable]
    public class TailBaseFactorFieldMapElement : Element
    {
        /// <summary>
        /// 头尾数据映射类型的Key
        /// </summary>
        [SimpleProperty]
        public string TypeKey { get; set; }

        /// <summary>
        /// 头尾数据映射类型的名称
        /// </summary>
		[SimpleProperty]
        public string TypeName { get; set; }

        /// <summary>
        /// 源单属性ID
        /// </summary>
        public string SourceFieldName { get; set; }

        /// <summary>
        /// 源单因子属性key
        /// </summary>
        [SimpleProperty]
        public string SourceFieldKey { get; set; }

        /// <summary>
        /// 目标单属性ID
        /// </summary>
        public string TargetFieldrName { get; set; }

        /// <summary>
        /// 目标单因子属性key
        /// </summary>
        [SimpleProperty]
        public string TargetFieldKey { get; set; }
    }
}
