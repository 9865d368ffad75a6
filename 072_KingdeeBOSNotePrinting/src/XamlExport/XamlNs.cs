/*
 * Holds the XML namespace URIs the XAML output uses and the prefixes that go with them; Default
 * and x are built from the schema base URL in the current KDConfiguration when the class is first
 * used, while dxpn and system are fixed clr-namespace mappings.
 */
using Kingdee.BOS.KDThread;
using System.Collections.Concurrent;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    public static class XamlNs
    {
        /// <summary>
        /// 示例基本为./base.xaml.xml，这些都是系统基础XAML模式，为什么对外还是http://schemas.microsoft.com/winfx/2006/xaml/presentation？
        /// 因为微软的XAML都跟WPF绑死了，单独用个Portable Class Library(PCL)做XAML Viewer也不好使，所外面不能用这个XML Schema，引用了winform的库会报错，
        /// 这个算是一个外部可扩充的接口策略设置，各使用者基于这个基类产生更丰富的XAML Viewer，参考WPF标准版Namespace配置
        /// </summary>
        public static readonly string Default = KDConfiguration.Current.MicrosoftSchemasUrl + @"winfx/2006/xaml/presentation";
        public static readonly string dxpn = "clr-namespace:DevExpress.Xpf.Printing.Native;assembly=DevExpress.Xpf.Printing.v10.1";
        public static readonly string system = "clr-namespace:System;assembly=mscorlib";
        public static readonly string x = KDConfiguration.Current.MicrosoftSchemasUrl + "winfx/2006/xaml";
    }

    /// <summary>
    /// Each prefix belongs to the XamlNs field of the same name; Default has no prefix here.
    /// </summary>
    public static class XamlNsPrefix
    {
        public static readonly string dxpn = "dxpn";
        public static readonly string system = "system";
        public static readonly string x = "x";
    }
}
