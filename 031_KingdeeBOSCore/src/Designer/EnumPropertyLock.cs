namespace Kingdee.BOS.Core.Designer
{
    /// <summary>
    /// 属性锁定状态
    /// </summary>
    public enum EnumPropertyLock
    {
        /// <summary>
        /// 锁定
        /// </summary>
        Lock = -1,

        /// <summary>
        /// 未锁定
        /// </summary>
        UnLock = 0,

        /// <summary>
        /// 继承时锁定
        /// </summary>
        LockInInherit = 4
    }
}
