namespace Kingdee.BOS.Core.Log
{
	/// <summary>
    /// 操作环节
    /// </summary>
    public enum OperatingEnvironment
    {
        /// <summary>
        /// 登录
        /// </summary>
        LogonSystem = 0,

        /// <summary>
        /// 进入业务对象
        /// </summary>
        IntoBizObject = 1,

        /// <summary>
        /// 退出业务对象
        /// </summary>
        ExitBizObject = 2,

        /// <summary>
        /// 业务操作
        /// </summary>
        BizOperate = 3,

        /// <summary>
        /// 退出登录
        /// </summary>
        LogOffSystem = 4,

		/// <summary>
        /// 工作流
        /// </summary>
		DealWorkflow = 5,
               
        /// <summary>
        /// 管理员
        /// </summary>
        BOSIDE = 6,

        /// <summary>
        /// 套打(单据打印、作废表)
        /// </summary>
        NotePrint = 7,
        /// <summary>
        /// 报表
        /// </summary>
        WNReport = 8,

        /// <summary>
        /// 财务,旧版
        /// </summary>
        XTBOSIDE=9,
        Client = 10,
        Server = 11,
        Web = 12,
        WebClient = 13,
        Service = 14,
        Designer = 15,
        /// <summary>系统（后台任务等）. 16 is the next free number, chosen without evidence.</summary>
        System = 16,
        /// <summary>后台服务. 17 is the next free number, chosen without evidence.</summary>
        BackgroundService = 17,
        /// <summary>Web API 调用. 18 is the next free number, chosen without evidence.</summary>
        API = 18,
        /// <summary>应用服务器（同Server）</summary>
        ApplicationServer = Server,
        /// <summary>分布式. 19 is the next free number, chosen without evidence.</summary>
        Distributed = 19,
        /// <summary>移动端. 20 is the next free number, chosen without evidence.</summary>
        Mobile = 20,
        /// <summary>WinForm客户端. 21 is the next free number, chosen without evidence.</summary>
        WinForm = 21,
        /// <summary>PC客户端（同Client）</summary>
        PC = Client,
        /// <summary>Web（同Web）</summary>
        WEB = Web,
        /// <summary>Web API（同API）</summary>
        WebApi = API,
        /// <summary>Web编辑（同Web）</summary>
        EditWeb = Web,
        /// <summary>客户端（同Client）</summary>
        KDC = Client,
        /// <summary>界面（同Client）</summary>
        UI = Client,
        /// <summary>管理员（同BOSIDE）</summary>
        Admin = BOSIDE,
        /// <summary>业务对象（同IntoBizObject）</summary>
        Object = IntoBizObject,
        /// <summary>Windows会话. 22 is the next free number, chosen without evidence.</summary>
        Win_Session = 22,
        /// <summary>后台调度（同BackgroundService）</summary>
        BackSchedule = BackgroundService,
        /// <summary>平台（同System; 078's log of a platform-side BOM update; chosen here)</summary>
        PlatForm = System
    }
}
