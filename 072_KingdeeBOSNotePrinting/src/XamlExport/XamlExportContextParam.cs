using Kingdee.BOS.NotePrinting.Framework.PrintImpl;
using Kingdee.BOS.NotePrinting.Resources;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    /// <summary>
    /// State for XAML export of one page: the page number and count, plus two resource caches with
    /// different keys. ResourceCache keys on value hash codes, while ResourceMap keeps the original
    /// keys. It also carries the compatibility flag, target assembly name, static resources and
    /// print cache manager.
    /// </summary>
    internal class XamlExportContextParam
    {
        /// <summary>
        /// 当前打印的页码
        /// </summary>
        internal int PageNumber { get; set; }
        /// <summary>
        /// 打印的总页数
        /// </summary>
        internal int PageCount { get; set; }
        /// <summary>
        /// 资源缓存表，基于值的HashCode进行保存
        /// </summary>
        internal ResourceCache ResourceCache { get; set; }
        /// <summary>
        /// 系统资源缓存，基于系统原来的key进行保存
        /// </summary>
        internal ResourceMap ResourceMap { get; set; }
        /// <summary>
        /// 兼容性标识
        /// </summary>
        internal XamlCompatibility Compatibility { get; set; }
        /// <summary>
        /// 当前加载的程序集
        /// </summary>
        internal string TargetAssemblyName { get; set; }
        /// <summary>
        /// 静态资源，一般包括循环边注的几个标签等
        /// </summary>
        internal StaticResource StaticResource { get; set; }
        /// <summary>
        /// 打印缓存管理器，负责管理打印管理器，详情请参考PrintCacheManager
        /// </summary>
        internal PrintCacheManager PrintCacheManager { get; set; }
    }
}
