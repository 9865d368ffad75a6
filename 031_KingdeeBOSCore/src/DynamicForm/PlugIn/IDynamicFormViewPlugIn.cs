/*
 * Declares the form-layer callbacks a dynamic form plugin must supply, each taking one
 * event-argument object or none. Several callbacks share an argument type, so an implementation
 * tells them apart only by which method was called. No member has a body, so every implementing
 * class must define all of them. Adding a member here breaks each existing implementer until it
 * adds that member too.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
	/// <summary>
	/// 动态窗体插件Form注入接口
	/// </summary>
	/// <remarks>
	/// <para class="a">在Form层注入插件的方法</para>
	/// </remarks>
	public interface IDynamicFormViewPlugIn
	{
		void PreOpenForm(PreOpenFormEventArgs e);
		void OnInitialize(InitializeEventArgs e);
		void OnInitializeService(InitializeServiceEventArgs e);
		void OnSetBusinessInfo(SetBusinessInfoArgs e);
		void OnSetLayoutInfo(SetLayoutInfoArgs e);
		void OnCreateDataBinder(CreateDataBinderArgs e);
		/// <summary>
		/// OnLoad, AfterCreateModelData, BeforeBindData, AfterBindData, AfterUpdateViewState,
		/// OnTimerElapsed and LanguageChanged take bare System.EventArgs, which carries no fields,
		/// so any data they act on must come from the implementing object itself.
		/// </summary>
		void OnLoad(System.EventArgs e);
		void BeforeClosed(BeforeClosedEventArgs e);
		void FormClosed(FormClosedEventArgs e);
        /// <summary>
        /// Receives the same BeforeClosedEventArgs type as BeforeClosed, so one handler body can
        /// serve both.
        /// </summary>
        void BeforeFlexClosed(BeforeClosedEventArgs e);
	    void AfterShowFlexForm(AfterShowFlexFormEventArgs e);
	    void ShowFlexFormLoad(ShowFlexFormLoadEventArgs e);
		/// <summary>
		/// Declared directly rather than inherited from IDisposable, so an implementer cannot be
		/// used in a using statement unless its class also implements IDisposable.
		/// </summary>
		void Dispose();
		void AfterCreateModelData(System.EventArgs e);
		void BeforeBindData(System.EventArgs e);
		void AfterBindData(System.EventArgs e);
		void AfterUpdateViewState(System.EventArgs e);

		void OnTimerElapsed(System.EventArgs e);
		void OnQueryProgressValue(QueryProgressValueEventArgs e);

        /// <summary>
        /// BarItemClick, EntryBarItemClick and ToolBarItemClick all receive BarItemClickEventArgs;
        /// only the method invoked tells the three bars apart.
        /// </summary>
        void BarItemClick(BarItemClickEventArgs e);
        void ContextMenuItemClick(ContextMenuItemClickEventArgs e);
        void EntryBarItemClick(BarItemClickEventArgs e);
        void ToolBarItemClick(BarItemClickEventArgs e);
        /// <summary>
        /// The three After callbacks mirror the three click callbacks above and share
        /// AfterBarItemClickEventArgs in the same way.
        /// </summary>
        void AfterBarItemClick(AfterBarItemClickEventArgs e);
        void AfterEntryBarItemClick(AfterBarItemClickEventArgs e);
        void AfterToolBarItemClick(AfterBarItemClickEventArgs e);
        void ButtonClick(ButtonClickEventArgs e);
        /// <summary>
        /// 变更Html主题事件
        /// </summary>
        /// <param name="e"></param>
        void ChangeHTmlTheme(HtmlThemeEventArgs e);
        void EntryButtonCellClick(EntryButtonCellClickEventArgs e);
        void AfterButtonClick(AfterButtonClickEventArgs e);
		/// <summary>
		/// Both tree callbacks receive TreeNodeArgs, the same type that
		/// IDynamicFormModelPlugIn.GetTreeViewData takes.
		/// </summary>
		void TreeNodeClick(TreeNodeArgs e);
		void TreeNodeDoubleClick(TreeNodeArgs e);
		void TreeLoadData(TreeLoadDataArgs e);
		/// <summary>
		/// All three list-view callbacks share ListViewClickArgs, so a shared handler must rely on
		/// the method called to know which action occurred.
		/// </summary>
		void ListViewClick(ListViewClickArgs e);
		void ListViewAddFavorClick(ListViewClickArgs e);
		void ListViewClearClick(ListViewClickArgs e);
		void BeforeDoAction(BeforeDoActionEventArgs e);
		void AfterDoAction(AfterDoActionEventArgs e);
		void BeforeF7Select(BeforeF7SelectEventArgs e);
		void AfterF7Select(AfterF7SelectEventArgs e);
		void AfterQuickGetData(AfterQuickGetDataEventArgs e);
		void AfterQuickSelect(AfterQuickSelectEventArgs e);
		void BeforeFlexSelect(BeforeFlexSelectEventArgs e);
		/// <summary>
		/// 更改转换规则枚举列表
		/// </summary>
		/// <param name="e"></param>
		void OnChangeConvertRuleEnumList(Kingdee.BOS.Core.List.PlugIn.Args.ChangeConvertRuleEnumListEventArgs e);
		/// <summary>
		/// 可取消确认弹性域的编辑状态
		/// </summary>
		/// <param name="e"></param>
		void OnQueryFlexFieldState(OnQueryFlexFieldStateEventArgs e);
		/// <summary>
		/// 在授权过滤F7之前执行
		/// </summary>
		/// <param name="e"></param>
		void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e);
		/// <summary>
		/// 在F7dialog显示之前、弹在分录上的F7过滤前事件，有别于BeforeF7Select
		/// </summary>
		/// <param name="e"></param>
		void BeforeFilterGridF7Select(BeforeFilterGridF7SelectEventArgs e);

		/// <summary>
		/// 行复制之后触发
		/// </summary>
		/// <param name="e"></param>
		void AfterCopyRow(AfterCopyRowEventArgs e);

        /// <summary>
        /// 执行操作前
        /// </summary>
        /// <param name="e"></param>
        void BeforeDoOperation(BeforeDoOperationEventArgs e);

        /// <summary>
        /// 执行操作前，选择组织之后插件点，可修改传给服务端的选项参数
        /// </summary>
        /// <param name="e"></param>
        void BeforeOperAfterSelOrg(BeforeOperAfterSelOrgArgs e);

		/// <summary>
		/// 执行操作后事件
		/// </summary>
		/// <param name="e"></param>
		void AfterDoOperation(AfterDoOperationEventArgs e);

		/// <summary>
		/// 执行确认操作后事件
		/// </summary>
		/// <param name="e"></param>
		void AfterConfirmOperation(AfterConfirmOperationEventArgs e);

		void TreeDragDrop(TreeDragDropEventArgs e);
		void LanguageChanged(System.EventArgs e);
		void EntityRowClick(EntityRowClickEventArgs e);
		void EntryCellFocued(EntryCellFocuedEventArgs e);
	    /// <summary>
	    /// EntityRowClick, EntityRowDoubleClick, RowExpanding and HeaderCellClick all receive
	    /// EntityRowClickEventArgs.
	    /// </summary>
	    void EntityRowDoubleClick(EntityRowClickEventArgs e);
	    void FieldEditorFocued(FieldEditorFocuedEventArgs e);
	    void TabItemSelectedChange(TabItemSelectedChangeEventArgs e);
        void RowExpanding(EntityRowClickEventArgs e);
        void HeaderCellClick(EntityRowClickEventArgs e);
		/// <summary>
		/// DataUpdateBeginning and DataUpdateEnd take no arguments, so an implementation that pairs
		/// them must keep any state between the two calls in its own fields.
		/// </summary>
		void DataUpdateBeginning();
		void DataUpdateEnd();
		void NaviOperAction(NaviOperActionArgs e);

		void FieldLabelClick(FieldLabelClickArgs e);
		void BeforeCustomEvents(BeforeCustomEventsArgs e);
		void CustomEvents(CustomEventsArgs e);
		void FireEntityBlockPasting(EntityBlockPastingEventArgs e);
		void AfterEntityBlockPasting(AfterEntityBlockPastingEventArgs e);
        void BeforeF1Click(F1ClickArgs e);
        void FireEntryCheck(FEntryCheckArgs e);
        void FireMicroBlogClick(FMicroBlogClickArgs e);
        void GroupSearchMenuPanelAction(GroupSearchMenuPanelEventArgs e);
        void ProductsPanelAction(ProductsPanelEventArgs e);

        /// <summary>
        /// 串口数据接收事件
        /// </summary>
        /// <param name="e"></param>
        void PortDataReceived(Kingdee.BOS.DataEntity.KDSerialPortEventArgs e);

        /// <summary>
        /// 动态表单内的提示框控件触发单据插件的事件
        /// </summary>
        /// <param name="e"></param>
        void MsgInnerControlEvent(MsgInnerControlEventArgs e);

        /// <summary>
        /// 获取表单窗体的标题
        /// </summary>
        /// <param name="e"></param>
        void GetFormTitle(GetFormTitleEventArgs e);

		/// <summary>
		/// 分录求和处理
		/// </summary>
		/// <param name="e"></param>
		void OnEntrySum(EntrySumEventArgs e);

		/// <summary>
		/// 发送邮件服务初始化
		/// </summary>
		/// <param name="e"></param>
		void OnInitializeSendMailService(InitializeSendMailServiceEventArgs e);
		/// <summary>
		/// 发送邮件服务之前触发
		/// </summary>
		/// <param name="e"></param>
		void OnBeforeSendMailService(BeforeSendMailServiceEventArgs e);

	}
}
