using Kingdee.BOS.Database;

namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    /// <summary>
    /// 配置值集合
    /// </summary>
    public class EConfigurationItem
    {
        /// <summary>
        /// 配置项名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 配置值
        /// </summary>
        public byte[] Value { get; set; }

        /// <summary>
        /// 加密方式：默认为字符加密
        /// </summary>
        public string EncryptType { get; set; }

        /// <summary>
        /// 终端类型
        /// </summary>
        public TerminalType TerminalType { get; set; }
    }

    /// <summary>
    /// Adds a string form beside Value. EConfigurationContainer reads only Value.
    /// </summary>
    public class EConfigurationItemExtend : EConfigurationItem
    {
        public string StrValue { get; set; }
    }
}
