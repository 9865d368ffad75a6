using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.FileServer.Core.Object
{
    /// <summary>
    /// 文件迁移查询参数
    /// </summary>
    [Serializable]
    public class FileTransferFilterParams
    {
        /// <summary>
        /// 文件从哪种内部类型存储转换到另外一种存储
        /// </summary>
        public string[] StoreTypes { get; set; }

        /// <summary>
        /// 文档类型
        /// </summary>
        public DynamicObjectCollection DynObjTypes { get; set; }

        /// <summary>
        /// 传入查找的开始时间
        /// </summary>
        public DateTime DateStart { get; set; }

        /// <summary>
        /// 传入查找的结束时间
        /// </summary>
        public DateTime DateEnd { get; set; }

        /// <summary>
        /// 获取或设置目标AWS目录（即AWS根目录下哪个虚目录文件复制过去）
        /// </summary> 
        public string TargetAwsDir { get; set; }

        /// <summary>
        /// 获取或设置源AWS目录数组（即AWS根目录下哪些虚目录文件需要复制）
        /// </summary> 
        public string[] SourceAwsDirs { get; set; }
    }
}
