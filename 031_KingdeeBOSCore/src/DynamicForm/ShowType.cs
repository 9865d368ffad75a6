namespace Kingdee.BOS.Core.DynamicForm
{
	/// <summary>
	/// 窗体显示类型
	/// </summary>
	public enum ShowType
	{
		/// <summary>
		/// 默认
		/// </summary>
		Default = 0,
		/// <summary>
		/// 新标签
		/// </summary>
		NewTabPage,
		/// <summary>
		/// 当前标签页
		/// </summary>
		InContainer = 3,
		/// <summary>
		/// 漂浮窗体
		/// </summary>
		Floating,
		/// <summary>
		/// 对话非模式
		/// </summary>
		NonModal,
		/// <summary>
		/// 模式对话框
		/// </summary>
		Modal,
		/// <summary>
		/// 主窗体新标签页，如果已经有指定的已存在标签页会刷新
		/// </summary>
		MainNewTabPage,
		/// <summary>
		/// 当前窗体
		/// </summary>
		InCurrentForm,
		/// <summary>
		/// 浮动隐藏
		/// </summary>
		FloatingAutoHide,
		/// <summary>
		/// 新窗口
		/// </summary>
		NewWindow,
		/// <summary>
		/// 主窗体新标签页，总是创建新选项卡，不选中已存在选项卡
		/// </summary>
		NoSelectMainNewTabPage,
		/// <summary>
		/// 移动端跳转页面
		/// </summary>
		MobTransferPage,
		/// <summary>
		/// 在移动端打开自注册的页面
		/// </summary>
		MobSelfOpenPage,
        /// <summary>
        /// 当前表单对话框
        /// </summary>
        ModalInCurrentForm = 15,
        /// <summary>
        /// 从服务器下载文件（按URL）
        /// </summary>
        UrlDownLoadFromServer,
        /// <summary>
        /// 弹出
        /// </summary>
        Popup,
        /// <summary>
        /// 带遮罩的简单窗口（移动端）
        /// </summary>
        MaskSimpleWindow,
	    FloatingFromTargetOption = 19,
	    FormPopWindow = 20,
	    FullScreen = 21,
	    MainNewTabPageModeless = 22,
	    MobileWindow = 23,
	    PageHead = 24,
	    Toolbox = 25,
	    EmbededFormCurrentForm = 26,
	    EmbededPage = 27,
	    /// <summary>新增页签. 28 is the next free number, chosen without evidence.</summary>
	    AddNewTab = 28,
	    /// <summary>向导. 29 is the next free number, chosen without evidence.</summary>
	    FormWizard = 29,
	    /// <summary>嵌入（同EmbededPage）</summary>
	    Embed = EmbededPage,
	    /// <summary>嵌入（同EmbededPage）</summary>
	    Embbed = EmbededPage,
	    /// <summary>直接打开. 30 is the next free number, chosen without evidence.</summary>
	    Direct = 30,
	    /// <summary>布局窗口. 31 is the next free number, chosen without evidence.</summary>
	    LayoutWindow = 31,
	    /// <summary>当前表单的主窗体新标签页. 32 is the next free number, chosen without evidence.</summary>
	    MainNewTabPageForCurrentForm = 32,
	    /// <summary>移动端表单. 33 is the next free number, chosen without evidence.</summary>
	    MobileForm = 33,
	    /// <summary>移动端顶层标签容器. 34 is the next free number, chosen without evidence.</summary>
	    MobileTabContainerTopParent = 34,
	    /// <summary>右侧滑出. 35 is the next free number, chosen without evidence.</summary>
	    SlideRight = 35,
	    /// <summary>已打开的页面. 36 is the next free number, chosen without evidence.</summary>
	    Existing = 36,
	    /// <summary>单页签. 37 is the next free number, chosen without evidence.</summary>
	    SingleTab = 37,
        /// <summary>非模态独立窗口（同NonModal）</summary>
        NonModalAlone = NonModal,
        /// <summary>表单. 38 is the next free number, chosen without evidence.</summary>
        Form = 38,
        /// <summary>无标题. 39 is the next free number, chosen without evidence.</summary>
        NoTitle = 39,
        /// <summary>分录分隔面板. 40 is the next free number, chosen without evidence.</summary>
        EntrySeparatedPanel = 40,
        /// <summary>移动端弹出. 41 is the next free number, chosen without evidence.</summary>
        MobilePopUp = 41,
        /// <summary>切出. 42 is the next free number, chosen without evidence.</summary>
        SwitchOut = 42,
        /// <summary>切换到页签. 43 is the next free number, chosen without evidence.</summary>
        SwitchToTab = 43,
        /// <summary>透明浮动. 44 is the next free number, chosen without evidence.</summary>
        FloatTransparent = 44
	}
}
