namespace Kingdee.BOS.AssemblyExtend
{
    /// <summary>
    /// 程序集加载处理（由加载定时器按周期调用）
    /// </summary>
    public interface IAssemblLoadHandler
    {
        /// <summary>
        /// 执行一次加载
        /// </summary>
        void DoLoad();
    }
}
