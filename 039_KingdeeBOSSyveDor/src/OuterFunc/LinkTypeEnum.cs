namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// 函数参数属性的关联方式（FunctionElementAdpter 建参数属性时传入）
    /// </summary>
    public enum LinkTypeEnum
    {
        Normal = 0
    }
}
