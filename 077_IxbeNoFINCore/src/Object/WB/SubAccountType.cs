using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.FIN.Core.Object.WB
{
    /// <summary>
    /// 电银账户对象类型
    /// </summary>
    public enum SubAccountType
    {
        /// <summary>
        /// ＜空＞
        /// </summary>
        NULL,
        /// <summary>
        /// 借记卡
        /// </summary>
        DebitCard,
        /// <summary>
        /// 虚拟账户
        /// </summary>
        VirtualAccount
    }
}
