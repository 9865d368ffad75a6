namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 服务基类：每个请求由 ServiceExecutor 以 (KDServiceContext) 构造一个实例
    /// </summary>
    public class KDBaseService
    {
        public KDBaseService(KDServiceContext context)
        {
            this.KDContext = context;
        }

        /// <summary>
        /// 当前请求的服务上下文（会话、请求、服务描述）
        /// </summary>
        public KDServiceContext KDContext { get; private set; }

        /// <summary>
        /// The User-Agent header of the request; null when the request sent none.
        /// </summary>
        public string UserAgent
        {
            get
            {
                if (this.KDContext == null || this.KDContext.WebContext == null || this.KDContext.WebContext.Context == null)
                {
                    return null;
                }
                return this.KDContext.WebContext.Context.Request.UserAgent;
            }
        }
    }
}
