namespace IxbeNo.FIN.Core.CostConfig.CalServer
{
    /// <summary>
    /// 结转执行器
    /// </summary>
    public interface IExecuteCal
    {
        // 不抛任何异常，异常要自己捕获
        void Execute(CalContext ctx);
    }
}
