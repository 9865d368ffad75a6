using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 期末结账检查参数
    /// </summary>
    public class IOSCloseAccountCheckParam : IOSCheckInnerParam
    {
        /// <summary>
        /// 字典记录是否检查
        /// </summary>
        public System.Collections.Generic.Dictionary<int, bool> DictCheckItem { get; set; }

        /// <summary>
        /// 是否将检查数据记录到数据库表
        /// </summary>
        public bool IsWriteDatabase;
    }
}
