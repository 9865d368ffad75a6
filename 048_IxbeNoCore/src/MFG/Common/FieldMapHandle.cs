using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.Common
{
    /// <summary>
    /// 字段映射处理器
    /// </summary>
    public class FieldMapHandle
    {
        /// <summary>
        /// 正查映射方法
        /// </summary>
        /// <param name="src">源BOM实体</param>
        /// <param name="dst">目标BOM实体</param>
        public Action<DynamicObject, DynamicObject> MapValue { get; set; }

        /// <summary>
        /// 正查映射方法
        /// </summary>
        /// <param name="src">源BOM实体</param>
        /// <param name="dst">目标BOM实体</param>
        /// <param name="getAttValue">取额外字段值方法(字段名,值)</param>
        public Action<DynamicObject, DynamicObject, Func<string, object>> MapValueByCallBack { get; set; }

        /// <summary>
        /// 倒查映射方法
        /// </summary>
        /// <param name="src">源BOM实体</param>
        /// <param name="dstDr">BOM行设置容器</param>
        public Action<DynamicObject, Dictionary<string, DynamicRowModel>> MapValueByMulTarget { get; set; }

        /// <summary>
        /// These names identify the source and target entities and field keys the mapping applies
        /// to. "FileKey" is kept as spelled.
        /// </summary>
        public string SrcEntity;
        public string DstEntity;
        public string SrcFileKey;
        public string DstFileKey;
    }
}
