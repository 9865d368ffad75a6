namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 一次服务请求的上下文：web 上下文、请求参数、服务描述和会话，经模块管道交给服务
    /// </summary>
    public class KDServiceContext
    {
        internal KDServiceContext(WebContext webContext, RequestExtractor requestExtractor, ServiceType kdService, KDServiceSession session)
        {
            this.WebContext = webContext;
            this.RequestExtractor = requestExtractor;
            this.KDService = kdService;
            this.Session = session;
        }

        public WebContext WebContext { get; private set; }

        public RequestExtractor RequestExtractor { get; private set; }

        /// <summary>
        /// 注册表中被请求的服务
        /// </summary>
        public ServiceType KDService { get; private set; }

        public KDServiceSession Session { get; private set; }

        /// <summary>
        /// The serialised answer of the service; stays null until the service has run.
        /// </summary>
        internal string Result { get; set; }
    }
}
