namespace Kingdee.BOS.Core.Org
{
    /// <summary>
    /// 锁定性（Locked 位值）：AllAllow 表示任何状态下都不锁定
    /// </summary>
    public enum LockedResults
    {
        AllAllow = 0,
        AllLocked = -1
    }

    /// <summary>
    /// 可见性（Visible 位值）：All 表示所有场景都可见
    /// </summary>
    public enum VisibleResults
    {
        None = 0,
        All = -1
    }

    /// <summary>
    /// 字段权限控制方式
    /// </summary>
    public enum FieldPermissionResults
    {
        NoControl = 0,
        Control = 1
    }
}
