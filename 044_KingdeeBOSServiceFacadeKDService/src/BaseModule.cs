namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 管道模块：OnProcess 返回 false 时管道停止，其后的模块（包括执行服务的模块）不再运行
    /// </summary>
    public abstract class BaseModule
    {
        public abstract bool OnProcess(KDServiceContext context);
    }
}
