using System;

namespace Kingdee.BOS.Core.Cvp
{
    /// <summary>
    /// 附件数据存储参数
    /// </summary>
    [Serializable]
    public class CvpDepositArgs
    {
        /// <summary>
        /// 数据，可以传fileId或者fileServiceName+filePath
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// 存储文件名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 开发者自定义保存类型
        /// </summary>
        public Enu_CvpType CvpType { get; set; }
    }
}
