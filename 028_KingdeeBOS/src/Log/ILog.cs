using System;

namespace Kingdee.BOS.Log
{
    /// <summary>
    /// Context-free logger; its settings arrive through LoadConfig, since an interface cannot
    /// require constructor arguments.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// 加载配置
        /// </summary>
        /// <param name="cfg"></param>
        void LoadConfig(ILogConfig cfg);

        /// <summary>
        /// 输出诊断信息
        /// </summary>
        /// <param name="text"></param>
        void Info(string text);

        /// <summary>
        /// 输出错误信息
        /// </summary>
        /// <param name="text"></param>
        void Error(string text);

        /// <summary>
        /// 输出错误信息
        /// </summary>
        /// <param name="error"></param>
        void Error(Exception error);
    }

    /// <summary>
    /// All members are getters, so a config object is fixed once built.
    /// </summary>
    public interface ILogConfig
    {
        /// <summary>
        /// 实现类
        /// </summary>
        string ImplementClass { get; }

        /// <summary>
        /// 日志输出的目标
        /// </summary>
        string Source { get; }

        /// <summary>
        /// 日志等级
        /// </summary>
        LogLevel LogLevel { get; }
    }
}
