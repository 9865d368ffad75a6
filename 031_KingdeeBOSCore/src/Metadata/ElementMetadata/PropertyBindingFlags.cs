namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 元素属性的绑定对象（ElementProperty.BindingFlags 的取值，按位组合）
    /// </summary>
    public static class PropertyBindingFlags
    {
        /// <summary>绑定到业务元素</summary>
        public const int Business = 1;
        /// <summary>绑定到外观</summary>
        public const int Appearance = 2;
        /// <summary>同时绑定到业务元素与外观</summary>
        public const int Both = Business | Appearance;
    }
}
