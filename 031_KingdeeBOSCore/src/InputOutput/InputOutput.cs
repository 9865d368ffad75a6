using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.InputOutput
{
    /// <summary>
    /// 导入前数据服务事件参数
    /// </summary>
    [Serializable]
    public class BeforeImportDataServiceEventArg
    {
        /// <summary>
        /// 临时表内存数据对象集合（如乘8，100行数据，则集合数量为8）
        /// </summary>
        public IList<DynamicObject> TempDataArray { get; set; }
        /// <summary>
        /// 待新增或修改数据包对象集合（如乘8，100行数据，则集合数量为8）
        /// </summary>
        public IList<DynamicObject> DataArray { get; set; }
    }

    /// <summary>
    /// 数据导入校验完成事件参数
    /// </summary>
    [Serializable]
    public class ImportDataFromTempTableEventArg
    {
        /// <summary>
        /// 临时表元数据
        /// </summary>
        public BusinessInfo TempMeta { get; set; }
        /// <summary>
        /// 被导入单据元数据
        /// </summary>
        public BusinessInfo Meta { get; set; }
        /// <summary>
        /// 分包大小
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 是否批量导入
        /// </summary>
        public bool IsBatch { get; set; }
        /// <summary>
        /// 导入校验插件类
        /// </summary>
        public string BeforeImportPlugIn { get; set; }
    }
}
