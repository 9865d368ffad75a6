using System;

namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 一条用户行为数据（由信息收集器收集，再交给云分析服务保存）
    /// </summary>
    [Serializable]
    public class UserBehavior
    {
    }
}
