/*
 * Groups the lower-case string constants used as print options for printer brand and connection
 * type.
 */
namespace Kingdee.BOS.Mobile.Const
{
    /// <summary>
    /// 打印选项常量
    /// </summary>
    public class PrintConfigConst
    {
        /// <summary>
        /// 公司名
        /// </summary>
        public class CompanyName
        {
            /// <summary>
            /// Rego
            /// </summary>
            public const string REGO = "rego";
            /// <summary>
            /// Brand values are lower-case strings, so they are compared exactly as written here.
            /// </summary>
            public const string ZEBRA = "zebra";
        }

        /// <summary>
        /// 连接方式
        /// </summary>
        public class ConnectionType
        {
            /// <summary>
            /// Connection types are lower-case strings.
            /// </summary>
            public const string WIFI = "wifi";
            public const string BLUETOOTH = "bluetooth";
            public const string USB = "usb";
        }
    }
}
