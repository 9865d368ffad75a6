using System;

namespace Kingdee.BOS.BusinessEntity.StaffPost
{
    /// <summary>
    /// 员工的上级
    /// </summary>
    [Serializable]
    public class StaffSuperior
    {
    }
}
