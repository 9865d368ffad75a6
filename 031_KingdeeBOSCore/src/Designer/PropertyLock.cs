namespace Kingdee.BOS.Core.Designer
{
    /// <summary>
    /// 设计器属性的锁定方式（ElementProperty.Lock）
    /// </summary>
    public enum PropertyLock
    {
        /// <summary>不锁定</summary>
        NONE = 0,
        /// <summary>锁定</summary>
        LOCKED = 1,
        /// <summary>随控件绑定锁定：继承来的元素不可编辑</summary>
        LOCKED_CONTROL_BIND = 2
    }
}
