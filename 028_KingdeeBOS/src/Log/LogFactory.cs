/*
 * Picks the ILog implementation: a null config or a blank ImplementClass gives a plain Log,
 * otherwise TypesContainer builds the named class; LoadConfig runs only when a config was given.
 */
namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 按日志配置创建日志对象
    /// </summary>
    public static class LogFactory
    {
        /// <summary>
        /// 创建配置的实现类（"类型, 程序集"；为空时为Log）的日志对象，并载入该配置
        /// </summary>
        public static ILog GetLog(ILogConfig cfg)
        {
            ILog log = cfg == null || string.IsNullOrWhiteSpace(cfg.ImplementClass)
                ? new Log()
                : TypesContainer.CreateInstance<ILog>(cfg.ImplementClass);
            if (cfg != null)
            {
                log.LoadConfig(cfg);
            }
            return log;
        }
    }
}
