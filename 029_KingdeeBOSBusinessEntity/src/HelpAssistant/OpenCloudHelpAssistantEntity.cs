using System;

namespace Kingdee.BOS.BusinessEntity.HelpAssistant
{
    /// <summary>
    /// 新版帮助红点参数
    /// </summary>
    [Serializable]
    public class NewHelperRedInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public long FID { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        public long Version { get; set; }
        /// <summary>
        /// 生效日期
        /// </summary>
        public DateTime ValidDate { get; set; }
    }

    /// <summary>
    /// 新助手帮助显示参数
    /// </summary>
    [Serializable]
    public class NewHelpShowInfo : NewHelperRedInfo
    {
        /// <summary>
        /// 是否有帮助参数
        /// </summary>
        public bool IsExist { get; set; }
        /// <summary>
        /// 是否显示红点
        /// </summary>
        public bool IsShowRed { get; set; }
    }
}
