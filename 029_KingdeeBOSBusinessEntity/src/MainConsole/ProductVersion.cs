using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.BusinessEntity.MainConsole
{
    /// <summary>
    /// 产品版本
    /// </summary>
    public class ProductVersion
    {
        /// <summary>
        /// 产品安装时间
        /// </summary>
        public DateTime InstallTime { get; set; }

        /// <summary>
        /// 产品版本名称
        /// </summary>
        public string VersionName { get; set; }
    }
}
