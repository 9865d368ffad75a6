using System;

namespace Kingdee.BOS.Core.Deploy
{
    ///<summary>
    ///多语标记
    ///</summary>
    [Serializable]
    public class MlMarkData
    {

        /// <summary>
        /// 主键
        /// </summary>
        public string Fid { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// 小类型
        /// </summary>
        public string SubDataType { get; set; }
        /// <summary>
        /// 数据Id
        /// </summary>
        public string DataId { get; set; }
        /// <summary>
        /// 产品
        /// </summary>
        public string AppNum { get; set; }
        /// <summary>
        /// 调用人员
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 调用日期
        /// </summary>
        public string ModifyTime { get; set; }
        /// <summary>
        /// 其他信息
        /// </summary>
        public string CustomInfo { get; set; }

    }
}
