using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 补丁包导入、启动、移除时的冲突信息
    /// </summary>
    [Serializable]
    public class ConflictInfo
    {
        /// <summary>
        /// 未导入的包
        /// </summary>
        public List<string> NotImportedPackages { get; set; }

        /// <summary>
        /// 互斥的包
        /// </summary>
        public List<string> ExclusivePackages { get; set; }

        /// <summary>
        /// 未停用的包
        /// </summary>
        public List<string> NotStoppedPackages { get; set; }

        /// <summary>
        /// 移除时仍被使用的包
        /// </summary>
        public List<string> UsingPackagesWhenRemove { get; set; }

        /// <summary>
        /// 需要先导入的包
        /// </summary>
        public List<string> NeedImportedPackages { get; set; }

        /// <summary>
        /// 需要启动的包
        /// </summary>
        public List<string> NeedStartedPackages { get; set; }

        /// <summary>
        /// 重复的业务对象
        /// </summary>
        public List<SimpleBusinessObject> RepeatedBusinessObjects { get; set; }
    }
}
