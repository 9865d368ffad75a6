using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// 用户单位
    /// </summary>
    public class UserUnderling
    {
        /// <summary>
        /// 直接下属单位
        /// </summary>
        public List<long> DirectSubOperators { get; set; }

        /// <summary>
        /// 全部下属单位
        /// </summary>
        public List<long> AllSubOperators { get; set; }

        /// <summary>
        /// 直接下属机构
        /// </summary>
        public List<long> DirectSubDepts { get; set; }

        /// <summary>
        /// 全部下属机构
        /// </summary>
        public List<long> AllSubDepts { get; set; }
    }

    /// <summary>
    /// 空对象
    /// </summary>
    public class StringEmptyObject
    {
    }
}
