/*
 * Warn parser contract with a fixed context and schedule, a replaceable plug-in proxy, and one
 * entry method, ExcuteWarnParse.
 */
namespace Kingdee.BOS.Core.Warn.Parser
{
    /// <summary>
    /// 预警解析器接口
    /// </summary>
    public interface IWarnParser
    {
        Context Context { get; }
        WarnSchedule WarnSchedule { get; }
        /// <summary>
        /// This is the only member with a setter, so the proxy can be swapped after construction.
        /// </summary>
        PlugIn.WarnServicePlugInProxy PlugInProxy { get; set; }
        /// <summary>
        /// 执行主函数
        /// </summary>
        void ExcuteWarnParse();
    }
}
