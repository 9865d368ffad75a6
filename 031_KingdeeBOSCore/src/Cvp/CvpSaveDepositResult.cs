using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Cvp
{
    /// <summary>
    /// 附件保存结果参数
    /// </summary>
    [Serializable]
    public class CvpSaveDepositResult
    {
        /// <summary>
        /// 图片/文件存储地址
        /// </summary>
        public string DepositId { get; set; }

        /// <summary>
        /// 图片/文件保存是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 图片/文件保存失败信息
        /// </summary>
        public string ErrorMessage { get; set; }

    }
}
