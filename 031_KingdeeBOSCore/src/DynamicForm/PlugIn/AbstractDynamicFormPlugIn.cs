/*
 * Gives form plug-ins a base class in which every event hook except Dispose forwards its event
 * name and argument object to InvokePluginMethod. The two base overloads of InvokePluginMethod do
 * nothing and return null. A plug-in can override the single hook it needs, or override
 * InvokePluginMethod and dispatch on the name string, so the strings passed here are what that
 * second route matches on. SetContext must run before Model is read, because Model goes through
 * View and only SetContext assigns View. The three hooks that return values hand back whatever
 * InvokePluginMethod returns, which by default is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Cvp;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System.Runtime.Remoting.Messaging;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.BusinessFlow;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
    /// <summary>
    /// 客户端插件接口
    /// </summary>
    public abstract class AbstractDynamicFormPlugIn : IDynamicFormModelPlugIn, IDynamicFormViewPlugIn, INotePrintPlugIn, IWebApiOperationPlugIn
    {
        /// <summary>
        /// Only SetContext assigns View, so it is null until that call; the getter is virtual, so a
        /// subclass can supply the view another way.
        /// </summary>
        public virtual IDynamicFormView View { get; private set; }
        /// <summary>
        /// Model is not stored: each read goes through View, so reading it before SetContext, or
        /// after SetContext was given a null view, throws a NullReferenceException.
        /// </summary>
        public virtual IDynamicFormModel Model => View.Model;

        /// <summary>
        /// Holds the context passed to SetContext; like View it stays null until that call and
        /// cannot be set from outside the class.
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// Wires the plug-in to its host by storing the view and the context together; calling it
        /// again replaces both, and neither argument is checked for null.
        /// </summary>
        public void SetContext(Context ctx, IDynamicFormView view)
        {
            View = view;
            Context = ctx;
        }

        /// <summary>
        /// 需要记录插件的基础信息
        /// </summary>
        protected bool IsLogBasicInfo { get; private set; }

        /// <summary>
        /// 设置是否需要记录插件的基础信息
        /// </summary>
        /// <param name="isLogBasicInfo"></param>
        public void SetIsLogBasicInfo(bool isLogBasicInfo)
        {
            // Only stores the flag; nothing in this class reads IsLogBasicInfo, so any effect
            // depends on subclasses that check it.
            IsLogBasicInfo = isLogBasicInfo;
        }
        /// <summary>
        /// 导出数据之前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeExportDataNew(BeforeExportDataNewArgs e)
        {
            // As in every hook here, the event name and the argument object go to
            // InvokePluginMethod and its return value is dropped, so with the base overloads this
            // call has no effect.
            this.InvokePluginMethod("BeforeExportDataNew", e);
        }
        /// <summary>
        /// 添加插件类型为数据提供插件，当新建单据时用它来创建一个新的单据
        /// 只可用于无单据体情况，单据体情况后续使用AfterCreateModelData来实现。
        /// </summary>
        /// <param name="e"></param>
        public virtual void CreateNewData(BizDataEventArgs e)
        {
            // The literal equals the method name, and it is the key a name-based
            // InvokePluginMethod override must match to handle this event.
            this.InvokePluginMethod("CreateNewData", e);
        }

        /// <summary>
        /// 添加插件类型为数据提供插件，创建一个新的单据
        /// 适用于所有情况，包括无单据体的情况，都适用。（CreateNewData已不再适用，但兼容以前老的接口方法）
        /// 持久化的业务对象源于模型DataObject
        /// 使用CreateNewData进行新数据初始化时，需要先将数据绑定到模型中，该事件发生在初始化数据之前
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterCreateNewData(EventArgs e)
        {
            // nameof yields "AfterCreateNewData", so renaming the method also renames the
            // dispatched event; hooks that pass literals keep their old string after a rename.
            this.InvokePluginMethod(nameof(AfterCreateNewData), e);
        }

        /// <summary>
        /// 当发生单据转单时用此事件来实现转换规则的列表枚举
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnChangeConvertRuleEnumList(ChangeConvertRuleEnumListEventArgs e)
        {
            // The return value of InvokePluginMethod is dropped here, so a dispatcher's result can
            // reach the caller only through what the argument object exposes.
            this.InvokePluginMethod("OnChangeConvertRuleEnumList", e);
        }

        /// <summary>
        /// 模型持久化的数据已经准备好了时调用
        /// 持久化的业务对象的值就是模型DataObject的值
        /// CreateNewData和AfterCreateModelData后续会合二为一，这样更方便开发者
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterCreateModelData(EventArgs e)
        {
            // The parameter is declared as plain EventArgs, so a dispatcher can rely only on the
            // name unless it casts the argument to a more specific type.
            this.InvokePluginMethod("AfterCreateModelData", e);
        }

        /// <summary>
        /// 在控件绑定数据之前触发
        /// 表格插件中调用此方法注册表格对象后再进行绑定
        /// 报表表单插件中，因报表物理表不是固定的，动态创建的物理表字段可能并不现实，无法通过Model来获取具体的属性进行字段绑定
        /// 根据这个原因提供BeforeControlDataBinder方法，用于表单报表数据初始化之前，动态创建表结构后立即绑定初始化。
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeControlDataBinder(BeforeControlDataBinder e)
        {
            // The argument type has the same name as this method; the dispatched string is the
            // method name.
            this.InvokePluginMethod("BeforeControlDataBinder", e);
        }

        /// <summary>
        /// 在绑定分录行之前发生
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeEntryRowDataBinder(BeforeEntryRowDataBinderArgs e)
        {
            // Uses nameof, so the string stays "BeforeEntryRowDataBinder" only as long as the
            // method keeps that name.
            this.InvokePluginMethod(nameof(BeforeEntryRowDataBinder), e);
        }

        /// <summary>
        /// 分录批量填充前事件。
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeEntryBatchFill(BeforeBatchFillEventArgs e)
        {
            // Paired with AfterEntryBatchFill below; both pass nameof strings and neither changes
            // the fill in the base class.
            this.InvokePluginMethod(nameof(BeforeEntryBatchFill), e);
        }

        /// <summary>
        /// 分录批量填充成功后事件.
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterEntryBatchFill(AfterBatchFillEventArgs e)
        {
            // Forwarded under "AfterEntryBatchFill" with AfterBatchFillEventArgs as its only
            // payload.
            this.InvokePluginMethod(nameof(AfterEntryBatchFill), e);
        }

        /// <summary>
        /// 新建单据体行记录之前
        /// 当发生单据体复制粘贴或者填充时，该触发事件会被调用，并且可以获取到目标行号和源行记录行号（如果有）
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeCreateNewEntryRow(BeforeCreateNewEntryEventArgs e)
        {
            // Uses nameof, while the after-hook below passes a literal; both strings equal their
            // method names, so a dispatcher sees the usual names either way.
            this.InvokePluginMethod(nameof(BeforeCreateNewEntryRow), e);
        }

        /// <summary>
        /// 新建单据体行记录
        /// 当发生单据体复制粘贴或者填充时，该触发事件会被调用，并且可以获取到目标行号和源行记录行号（如果有）
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            // Takes CreateNewEntryEventArgs rather than a before-type argument; the name string is
            // what separates it from BeforeCreateNewEntryRow.
            this.InvokePluginMethod("AfterCreateNewEntryRow", e);
        }

        /// <summary>
        /// 删除单据体行记录之前
        /// 删除行时会根据不同情况自动处理增行，当不删除最后一行时，模型会自动增加一行
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
        {
            // The base leaves the BeforeDeleteRowEventArgs untouched, so the host reads them back
            // as it built them unless an override changes them.
            this.InvokePluginMethod("BeforeDeleteRow", e);
        }

        /// <summary>
        /// 删除单据体行记录之后
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            // An override that does not call base skips InvokePluginMethod for "AfterDeleteRow",
            // which bypasses any name-based dispatcher for this event.
            this.InvokePluginMethod("AfterDeleteRow", e);
        }

        /// <summary>
        /// 当表格、字段、单据头与单据体的值将要更新时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Overriding this method without calling base means a name-based dispatcher never
            // receives "BeforeUpdateValue".
            this.InvokePluginMethod("BeforeUpdateValue", e);
        }

        /// <summary>
        /// 当表格、字段、单据头、单据体编辑之后值将要发生变更时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void DataChanged(DataChangedEventArgs e)
        {
            // Forwarded under "DataChanged", with DataChangedEventArgs as the only payload.
            this.InvokePluginMethod("DataChanged", e);
        }

        /// <summary>
        /// 单据体复制/粘贴之后触发
        /// 当选中复制行，并且没有点击过工具栏，或左侧列导航快捷按钮也行，或右键菜单（实际上只要不是工具栏或左侧列导航快捷按钮的都算）
        /// 当左侧复制行，然后点击工具栏，或左侧列导航快捷按钮，或右键菜单，这样会复制行前一行的和后一行的行号
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterCopyRow(AfterCopyRowEventArgs e)
        {
            // Forwarded under "AfterCopyRow"; this class has no matching before-copy hook.
            this.InvokePluginMethod("AfterCopyRow", e);
        }

        /// <summary>
        /// 整行删除前，仅对插件引擎删除分录数据时有效，手工代码自行删除分录数据时无效，同时还会负责分录交换
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeDeleteEntry(BeforeDeleteEntryEventArgs e)
        {
            // Paired with AfterDeleteEntry; each sends its own argument type under its method
            // name.
            this.InvokePluginMethod("BeforeDeleteEntry", e);
        }

        /// <summary>
        /// 整行删除前，如果多选删除行，预先会遍历删完需要删除的行的集合啥的，仅对插件引擎删除分录数据有效，手工代码自行删除分录数据时无效，同时还会负责分录交换
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterDeleteEntry(AfterDeleteEntryEventArgs e)
        {
            // Forwarded under "AfterDeleteEntry"; the return value is dropped.
            this.InvokePluginMethod("AfterDeleteEntry", e);
        }

        /// <summary>
        /// 用于让开发者自中构建树插件，用于树控件构建自定义数据源，后续会会和OnSetLayoutInfo事件合并，因此该事件将不推荐使用
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual List<TreeNode> GetTreeViewData(TreeNodeArgs e)
        {
            // The explicit cast turns the default null into a null list, so callers get null
            // rather than an empty list; if a dispatcher returns an object of any other type, the
            // cast throws InvalidCastException.
            return (List<TreeNode>)this.InvokePluginMethod("GetTreeViewData", e);
        }

        /// <summary>
        /// 数据包取数据之前发生,利用此插件可以修改账簿或子账簿上数据包取到的数据,不仅支持简单视图取数方式,对于打包Sql取包方式也支持.
        /// 1.表单左侧数据包绑定列值前AfterBind事件 CancelEventArgs.Cancel返回是否取消数据传递到表单数据包 属性;
        /// 2.JSP页面,F7等一切，各种特殊场景下获取数据包数据 则会调用服务端的BeforeAssingDataPackage;
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // Forwarded under "BeforeSetItemValueByNumber"; anything returned by a dispatcher is
            // dropped.
            this.InvokePluginMethod("BeforeSetItemValueByNumber", e);
        }

        /// <summary>
        /// 查询面板右击查询按钮生成的菜单选中之后引发
        /// </summary>
        /// <param name="e"></param>
        public virtual void GroupSearchMenuPanelAction(GroupSearchMenuPanelEventArgs e)
        {
            // Forwarded under "GroupSearchMenuPanelAction" with GroupSearchMenuPanelEventArgs.
            this.InvokePluginMethod("GroupSearchMenuPanelAction", e);
        }

        /// <summary>
        /// 用于用户控制单据根据PRODUCTID动态过滤表单上的是否显示控件，该插件应用于表单因子表单订阅组件
        /// </summary>
        /// <param name="e"></param>
        public virtual void ProductsPanelAction(ProductsPanelEventArgs e)
        {
            // Forwarded under "ProductsPanelAction" with ProductsPanelEventArgs.
            this.InvokePluginMethod("ProductsPanelAction", e);
        }

        /// <summary>
        /// 在打开之前
        /// </summary>
        /// <param name="e"></param>
        public virtual void PreOpenForm(PreOpenFormEventArgs e)
        {
            // A dispatcher that reads Model for this event needs SetContext to have run already,
            // because Model goes through View.
            this.InvokePluginMethod("PreOpenForm", e);
        }

        /// <summary>
        /// 插件初始化事件，表单加载之前会发生，用于绑定业务数据到Model之前，先初始换业务对象
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnInitialize(InitializeEventArgs e)        
        {
            // The base class does no initialization of its own; it only forwards "OnInitialize"
            // and the InitializeEventArgs.
            this.InvokePluginMethod("OnInitialize", e);
        }

        /// <summary>
        /// 插件服务初始化事件，表单加载之前会发生，用于绑定业务数据到Model之前，先初始换业务服务插件
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnInitializeService(InitializeServiceEventArgs e)
        {
            // Forwarded under "OnInitializeService"; the base adds no service setup.
            this.InvokePluginMethod("OnInitializeService", e);
        }

        /// <summary>
        /// 在OnSetLayoutInfo之前调用，主要用于设置业务模型的规则参数
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // Forwarded under "OnSetBusinessInfo" with SetBusinessInfoArgs.
            this.InvokePluginMethod("OnSetBusinessInfo", e);
        }

        /// <summary>
        /// 用于通过访问View的界面布局，动态构建表单界面结构的场合，
        /// 例如当发生单据转单时，可以根据转换规则返回的转换结果，发送消息给界面时，通过该锁参数传入新的界面的布局编码来实时构建界面，使界面根据转换后的单据类型，实时构建转换后的界面；<br/>
        /// 后续会被弃用
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            // Forwarded under "OnSetLayoutInfo" with SetLayoutInfoArgs; the base does not change
            // the layout.
            this.InvokePluginMethod("OnSetLayoutInfo", e);
        }

        /// <summary>
        /// 用于注册通用的模型对象到数据模型Model中，在此事件中注册的模型对象可以用于将模型参数加载到数据包，绑定到控件上、在Model上添加属性等
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnCreateDataBinder(CreateDataBinderArgs e)
        {
            // Forwarded under "OnCreateDataBinder"; the base registers nothing on the
            // CreateDataBinderArgs.
            this.InvokePluginMethod("OnCreateDataBinder", e);
        }

        /// <summary>
        /// 表单加载事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnLoad(EventArgs e)
        {
            // OnLoad takes plain EventArgs, and the base adds no load logic beyond forwarding the
            // name.
            this.InvokePluginMethod("OnLoad", e);
        }

        /// <summary>
        /// 表单关闭前的时间
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeClosed(BeforeClosedEventArgs e)
        {
            // BeforeClosed and BeforeFlexClosed share BeforeClosedEventArgs, so a dispatcher tells
            // them apart only by the name string.
            this.InvokePluginMethod("BeforeClosed", e);
        }

        /// <summary>
        /// 表单关闭之后
        /// </summary>
        /// <param name="e"></param>
        public virtual void FormClosed(FormClosedEventArgs e)
        {
            // Forwarded under "FormClosed" with FormClosedEventArgs.
            this.InvokePluginMethod("FormClosed", e);
        }
        /// <summary>
        /// 表格控件关闭页面之前
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeFlexClosed(BeforeClosedEventArgs e)
        {
            // Reuses BeforeClosedEventArgs, so a name-based dispatcher must match
            // "BeforeFlexClosed" to keep this separate from BeforeClosed.
            this.InvokePluginMethod("BeforeFlexClosed", e);
        }
        /// <summary>
        /// 表格控件关闭页面前
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            // Forwarded under "AfterShowFlexForm" with AfterShowFlexFormEventArgs.
            this.InvokePluginMethod("AfterShowFlexForm", e);
        }

        public virtual void ShowFlexFormLoad(ShowFlexFormLoadEventArgs e)
        {
            // Forwarded under "ShowFlexFormLoad"; the base does nothing with
            // ShowFlexFormLoadEventArgs.
            this.InvokePluginMethod("ShowFlexFormLoad", e);
        }

        /// <summary>
        /// Dispose is the only hook here that does not call InvokePluginMethod, so a name-based
        /// dispatcher is never told about disposal; cleanup has to be done by overriding this
        /// method.
        /// </summary>
        public virtual void Dispose()
        {

        }

        /// <summary>
        /// 二开特殊使用
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeBindData(EventArgs e)
        {
            // BeforeBindData and AfterBindData both take plain EventArgs; the name string is all
            // that tells them apart in a dispatcher.
            this.InvokePluginMethod("BeforeBindData", e);
        }

        /// <summary>
        /// 在绑定数据之后，此处可以设置界面编辑控件的只读状态，以便于设置查看态显示无编辑框长文本显示效果
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterBindData(EventArgs e)
        {
            // An override of AfterBindData that does not call base skips the "AfterBindData"
            // dispatch entirely.
            this.InvokePluginMethod("AfterBindData", e);
        }

        /// <summary>
        /// 界面更新之后触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterUpdateViewState(EventArgs e)
        {
            // Forwarded under "AfterUpdateViewState" with plain EventArgs.
            this.InvokePluginMethod("AfterUpdateViewState", e);
        }

        /// <summary>
        /// 定时器计时之后触发，用于做进度计算辅助方法
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnTimerElapsed(EventArgs e)
        {
            // Forwarded under "OnTimerElapsed"; plain EventArgs carry no timer data here.
            this.InvokePluginMethod("OnTimerElapsed", e);
        }

        /// <summary>
        /// 在定时器计时之后触发，用于做进度计算辅助方法，用于获取当前进度条的值
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            // Forwarded under "OnQueryProgressValue"; its result is dropped, so a progress value
            // can go back only through what QueryProgressValueEventArgs exposes.
            this.InvokePluginMethod("OnQueryProgressValue", e);
        }

        /// <summary>
        /// 当单据头工具栏按钮被点击时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BarItemClick(BarItemClickEventArgs e)
        {
            // BarItemClick, EntryBarItemClick and ToolBarItemClick all take BarItemClickEventArgs,
            // so only the dispatched name tells them apart.
            this.InvokePluginMethod("BarItemClick", e);
        }

        /// <summary>
        /// 单据体无操作时单击右键触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void ContextMenuItemClick(ContextMenuItemClickEventArgs e)
        {
            // Forwarded under "ContextMenuItemClick" with ContextMenuItemClickEventArgs.
            this.InvokePluginMethod("ContextMenuItemClick", e);
        }

        /// <summary>
        /// 用于捕获当单据体/树形菜单工具栏按钮被点击时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void EntryBarItemClick(BarItemClickEventArgs e)
        {
            // Same argument type as BarItemClick; dispatched as "EntryBarItemClick".
            this.InvokePluginMethod("EntryBarItemClick", e);
        }

        /// <summary>
        /// 用于捕获当表单toolBar（包括频层、子系统）按钮被点击时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void ToolBarItemClick(BarItemClickEventArgs e)
        {
            // Same argument type as BarItemClick; dispatched as "ToolBarItemClick".
            this.InvokePluginMethod("ToolBarItemClick", e);
        }

        /// <summary>
        /// 单据体/树菜单状态栏按钮点击之后发生
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            // The three After-bar-item hooks share AfterBarItemClickEventArgs and differ only in
            // the name string.
            this.InvokePluginMethod("AfterBarItemClick", e);
        }

        /// <summary>
        /// 单据体状态栏按钮点击之后发生
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            // Dispatched as "AfterEntryBarItemClick"; the argument type matches AfterBarItemClick.
            this.InvokePluginMethod("AfterEntryBarItemClick", e);
        }

        /// <summary>
        /// 表单菜单状态栏按钮点击之后发生
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterToolBarItemClick(AfterBarItemClickEventArgs e)
        {
            // Dispatched as "AfterToolBarItemClick"; the argument type matches AfterBarItemClick.
            this.InvokePluginMethod("AfterToolBarItemClick", e);
        }

        /// <summary>
        /// 按钮点击触发
        /// 单据体选项操作时推荐用EntryBarItemClick来实现
        /// </summary>
        /// <param name="e"></param>
        public virtual void ButtonClick(ButtonClickEventArgs e)
        {
            // Forwarded under "ButtonClick"; AfterButtonClick below is the separate after-hook
            // with its own argument type.
            this.InvokePluginMethod("ButtonClick", e);
        }
        /// <summary>
        /// Forwarded under its exact method name "ChangeHTmlTheme", including the capital T, which
        /// a name-based dispatcher has to match.
        /// </summary>
        public virtual void ChangeHTmlTheme(HtmlThemeEventArgs e)
        {
            this.InvokePluginMethod("ChangeHTmlTheme", e);
        }
        /// <summary>
        /// Forwarded under "EntryButtonCellClick" with EntryButtonCellClickEventArgs.
        /// </summary>
        public virtual void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            this.InvokePluginMethod("EntryButtonCellClick", e);
        }



        /// <summary>
        /// 在按钮点击之后触发
        /// 单据体选项操作时推荐用AfterEntryBarItemClick来实现
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            // Forwarded under "AfterButtonClick" with AfterButtonClickEventArgs.
            this.InvokePluginMethod("AfterButtonClick", e);
        }

        /// <summary>
        /// 点击（或选中）树菜单节点时触发，可响应返回false来阻止节点点击时展开下一层树菜单
        /// </summary>
        /// <param name="e"></param>
        public virtual void TreeNodeClick(TreeNodeArgs e)
        {
            // TreeNodeClick, TreeNodeDoubleClick and GetTreeViewData all take TreeNodeArgs, so a
            // dispatcher must key on the name.
            this.InvokePluginMethod("TreeNodeClick", e);
        }

        /// <summary>
        /// 当树节点被双击之后触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void TreeNodeDoubleClick(TreeNodeArgs e)
        {
            // Forwarded under "TreeNodeDoubleClick"; the base leaves the TreeNodeArgs unchanged.
            this.InvokePluginMethod("TreeNodeDoubleClick", e);
        }

        /// <summary>
        /// 树控件数据加载时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void TreeLoadData(TreeLoadDataArgs e)
        {
            // Forwarded under "TreeLoadData" with TreeLoadDataArgs; unlike GetTreeViewData, any
            // returned data is dropped.
            this.InvokePluginMethod("TreeLoadData", e);
        }

        /// <summary>
        /// 当触发BarManager.ItemClick事件时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeDoAction(BeforeDoActionEventArgs e)
        {
            // Forwarded under "BeforeDoAction"; paired with AfterDoAction below.
            this.InvokePluginMethod("BeforeDoAction", e);
        }

        /// <summary>
        /// 对应DevExpress的BarCheckItem选中状态改变后触发，可在此处获取到BarCheckItem选中状态改变后的值
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterDoAction(AfterDoActionEventArgs e)
        {
            // Forwarded under "AfterDoAction" with AfterDoActionEventArgs.
            this.InvokePluginMethod("AfterDoAction", e);
        }

        /// <summary>
        /// 权限检查之前执行此事件
        /// 用来进行对性能要求高的权限检查控制，返回不为空的SQL语句，则会按已经检查过的权限进行控制返回的Sql必须返回如表的主键字段，
        /// 根据返回的字段列表进行权限范围内的控制
        /// </summary>
        /// <param name="e"></param>
        public virtual void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            // The base does nothing with AuthPermissionBeforeF7SelectEventArgs, so no permission
            // filter is added unless an override supplies one.
            this.InvokePluginMethod("AuthPermissionBeforeF7Select", e);

        }

        /// <summary>
        /// 常规F7用于维护在单据lookEdit的ShowButtonClick时发生，可以捕获到点击F7时触发的事件，
        /// 并且在该事件中可以得到控制弹出F7之前可以通过自定义方式获取单据，通过CancelEventArgs.Cancel属性控制是否再次弹出F7
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Forwarded under "BeforeF7Select"; paired with AfterF7Select below.
            this.InvokePluginMethod("BeforeF7Select", e);
        }

        /// <summary>
        /// 常规F7选中之后运行当前事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterF7Select(AfterF7SelectEventArgs e)
        {
            // Forwarded under "AfterF7Select" with AfterF7SelectEventArgs.
            this.InvokePluginMethod("AfterF7Select", e);
        }

        /// <summary>
        /// 单据头选单依赖查询单按选中查询返回获取数据之后运行当前事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterQuickGetData(AfterQuickGetDataEventArgs e)
        {
            // Forwarded under "AfterQuickGetData" with AfterQuickGetDataEventArgs.
            this.InvokePluginMethod("AfterQuickGetData", e);
        }

        /// <summary>
        /// 弃用. 保留在此处，以免影响编译
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterQuickSelect(AfterQuickSelectEventArgs e)
        {
            // Still forwards under "AfterQuickSelect", so a dispatcher that handles that name
            // keeps receiving it.
            this.InvokePluginMethod("AfterQuickSelect", e);
        }

        /// <summary>
        /// 表格相关的选单、F7等选单前触发
        /// 可通过动态构造e.WhereString的方式进行高性能的权限过滤
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            // The base leaves BeforeFlexSelectEventArgs untouched, so no where clause is added
            // unless an override sets one.
            this.InvokePluginMethod("BeforeFlexSelect", e);
        }

        /// <summary>
        /// F7控件(选择基础资料)过滤字段事件一栏,通过此方法可以精确控制带出或显示的F7列字段
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeFilterGridF7Select(BeforeFilterGridF7SelectEventArgs e)
        {
            // Forwarded under "BeforeFilterGridF7Select" with BeforeFilterGridF7SelectEventArgs.
            this.InvokePluginMethod("BeforeFilterGridF7Select", e);
        }

        ///显示（业务）动态表单之后触发
        public virtual void AfterShowCustomerPage(AfterShowCustomerPageEventArgs e)
        {
            // Forwarded under "AfterShowCustomerPage" with AfterShowCustomerPageEventArgs.
            this.InvokePluginMethod("AfterShowCustomerPage", e);
        }

        /// <summary>
        /// 当界面 ShowForm之后触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterShowForm(AfterShowFormEventArgs e)
        {
            // Forwarded under "AfterShowForm" with AfterShowFormEventArgs.
            this.InvokePluginMethod("AfterShowForm", e);
        }
        /// <summary>
        /// 当任意操作发生之前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Paired with AfterDoOperation; the base changes neither argument object.
            this.InvokePluginMethod("BeforeDoOperation", e);
        }
        /// <summary>
        /// 由于区域应用、单据转换、行业应用等场景改变了单据类型并重置了界面布局后触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeOperAfterSelOrg(BeforeOperAfterSelOrgArgs e)
        {
            // Forwarded under "BeforeOperAfterSelOrg" with BeforeOperAfterSelOrgArgs.
            this.InvokePluginMethod("BeforeOperAfterSelOrg", e);
        }

        /// <summary>
        /// 单据操作后触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            // Forwarded under "AfterDoOperation" with AfterDoOperationEventArgs.
            this.InvokePluginMethod("AfterDoOperation", e);
        }

        /// <summary>
        /// 在操作之后，显示消息提示之前触发，可实现根据操作结果显示自定义提示消息
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterConfirmOperation(AfterConfirmOperationEventArgs e)
        {
            // The base does not change AfterConfirmOperationEventArgs, so the host shows its own
            // message unless an override changes it.
            this.InvokePluginMethod("AfterConfirmOperation", e);
        }

        /// <summary>
        /// 在业务导航列表点击之前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void ListViewClick(ListViewClickArgs e)
        {
            // ListViewClick, ListViewAddFavorClick and ListViewClearClick share ListViewClickArgs;
            // only the name string separates them.
            this.InvokePluginMethod("ListViewClick", e);
        }

        /// <summary>
        /// 添加到收藏之前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void ListViewAddFavorClick(ListViewClickArgs e)
        {
            // Dispatched as "ListViewAddFavorClick" with the shared ListViewClickArgs.
            this.InvokePluginMethod("ListViewAddFavorClick", e);
        }

        /// <summary>
        /// 清空收藏前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void ListViewClearClick(ListViewClickArgs e)
        {
            // Dispatched as "ListViewClearClick" with the shared ListViewClickArgs.
            this.InvokePluginMethod("ListViewClearClick", e);
        }

        /// <summary>
        /// 树控件，拖动事件，用于响应鼠标拖动选中的树
        /// </summary>
        /// <param name="e"></param>
        public virtual void TreeDragDrop(TreeDragDropEventArgs e)
        {
            // Forwarded under "TreeDragDrop" with TreeDragDropEventArgs.
            this.InvokePluginMethod("TreeDragDrop", e);
        }

        /// <summary>
        /// 语言被切换之后触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void LanguageChanged(EventArgs e)
        {
            // Forwarded under "LanguageChanged" with plain EventArgs.
            this.InvokePluginMethod("LanguageChanged", e);
        }

        /// <summary>
        /// 实体行被点击之后触发    ，目前不支持单据体
        /// </summary>
        /// <param name="e"></param>
        public virtual void EntityRowClick(EntityRowClickEventArgs e)
        {
            // EntityRowClick, EntityRowDoubleClick, RowExpanding and HeaderCellClick all take
            // EntityRowClickEventArgs, so a dispatcher must tell them apart by name.
            this.InvokePluginMethod("EntityRowClick", e);
        }

        /// <summary>
        /// 字段值获取焦点时触发时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void EntryCellFocued(EntryCellFocuedEventArgs e)
        {
            // Forwarded under the exact spelling "EntryCellFocued", which a name-based dispatcher
            // must match.
            this.InvokePluginMethod("EntryCellFocued", e);
        }

        /// <summary>
        /// 字段值获取焦点时触发时触发，单据头和单据体值，CacheValue：缓存值 
        /// CacheEntryRow：TabPage模式下缓存的数据行
        /// </summary>
        /// <param name="e"></param>
        public virtual void FieldEditorFocued(FieldEditorFocuedEventArgs e)
        {
            // Forwarded under the exact spelling "FieldEditorFocued", which a name-based
            // dispatcher must match.
            this.InvokePluginMethod("FieldEditorFocued", e);
        }

        /// <summary>
        /// 实体行被双击之后触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // Dispatched as "EntityRowDoubleClick" with the shared EntityRowClickEventArgs.
            this.InvokePluginMethod("EntityRowDoubleClick", e);
        }

        /// <summary>
        /// Forwarded under "TabItemSelectedChange" with TabItemSelectedChangeEventArgs.
        /// </summary>
        public virtual void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            this.InvokePluginMethod("TabItemSelectedChange", e);
        }



        /// <summary>
        /// 关闭之前，会调用插件对应的关闭方法
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeCustomEvents(BeforeCustomEventsArgs e)
        {
            // Paired with CustomEvents below; each forwards its own argument type under its method
            // name.
            this.InvokePluginMethod("BeforeCustomEvents", e);
        }

        /// <summary>
        /// 关闭，会调用插件对应的关闭方法
        /// </summary>
        /// <param name="e"></param>
        public virtual void CustomEvents(CustomEventsArgs e)
        {
            // Forwarded under "CustomEvents" with CustomEventsArgs.
            this.InvokePluginMethod("CustomEvents", e);
        }

        /// <summary>
        /// 树控件节点展开
        /// </summary>
        /// <param name="e"></param>
        public virtual void RowExpanding(EntityRowClickEventArgs e)
        {
            // Dispatched as "RowExpanding" with the shared EntityRowClickEventArgs.
            this.InvokePluginMethod("RowExpanding", e);
        }

        /// <summary>
        /// 页面表格点击表格头标签时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void HeaderCellClick(EntityRowClickEventArgs e)
        {
            // Dispatched as "HeaderCellClick" with the shared EntityRowClickEventArgs.
            this.InvokePluginMethod("HeaderCellClick", e);
        }

        public virtual void DataUpdateBeginning()
        {
            // One of only two hooks that use the one-argument InvokePluginMethod overload, so a
            // dispatcher that overrides only the two-argument overload never sees it.
            this.InvokePluginMethod("DataUpdateBeginning");
        }

        public virtual void DataUpdateEnd()
        {
            // Like DataUpdateBeginning, this goes through the parameterless overload, so both
            // overloads must be overridden to catch every event.
            this.InvokePluginMethod("DataUpdateEnd");
        }

        /// <summary>
        /// 导航列表打开某个业务对象会触发（联查单据时会触发）
        /// </summary>
        /// <param name="e"></param>
        public virtual void NaviOperAction(NaviOperActionArgs e)
        {
            // Forwarded under "NaviOperAction" with NaviOperActionArgs.
            this.InvokePluginMethod("NaviOperAction", e);
        }

        /// <summary>
        /// 字段标题文本被点击时触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void FieldLabelClick(FieldLabelClickArgs e)
        {
            // Forwarded under "FieldLabelClick" with FieldLabelClickArgs.
            this.InvokePluginMethod("FieldLabelClick", e);
        }

        /// <summary>
        /// 插件中捕获粘贴事件，如粘贴分录行
        /// </summary>
        /// <param name="e"></param>
        public virtual void FireEntityBlockPasting(EntityBlockPastingEventArgs e)
        {
            // Keeps the "Fire" prefix in the dispatched string, "FireEntityBlockPasting", while
            // its after-hook below has no prefix.
            this.InvokePluginMethod("FireEntityBlockPasting", e);
        }

        public virtual void AfterEntityBlockPasting(AfterEntityBlockPastingEventArgs e)
        {
            // Forwarded under "AfterEntityBlockPasting" with AfterEntityBlockPastingEventArgs.
            this.InvokePluginMethod("AfterEntityBlockPasting", e);
        }

        /// <summary>
        /// 点击F1触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeF1Click(F1ClickArgs e)
        {
            // Forwarded under "BeforeF1Click" with F1ClickArgs.
            this.InvokePluginMethod("BeforeF1Click", e);
        }

        #region 导入操作事件
        /// <summary>
        /// 导入前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeImportData(BeforeImportDataArgs e)
        {
            // Forwarded under "BeforeImportData"; the import hooks in this region each pass their
            // own argument type.
            this.InvokePluginMethod("BeforeImportData", e);
        }

        /// <summary>
        /// 导入保存数据之前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeSaveImportData(BeforeSaveImportDataArgs e)
        {
            // Forwarded under "BeforeSaveImportData" with BeforeSaveImportDataArgs.
            this.InvokePluginMethod("BeforeSaveImportData", e);
        }

        /// <summary>
        /// 导入之后 BeforeShowImportResultMessage 用来获取导入的行数
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeShowImportResultMessage(BeforeShowImportResultMessageArgs e)
        {
            // Forwarded under "BeforeShowImportResultMessage"; the return value is dropped.
            this.InvokePluginMethod("BeforeShowImportResultMessage", e);
        }

        /// <summary>
        /// 重写此方法，定义用户自己的逻辑处理导入提示失败信息。
        /// </summary>
        /// <param name="e"></param>
        public virtual void ImportDataCollectFailInfo(ImportDataBeforeCollectFailInfoArgs e)
        {
            // The dispatched name is "ImportDataCollectFailInfo", which differs from the Before
            // prefix in its argument type's name.
            this.InvokePluginMethod("ImportDataCollectFailInfo", e);
        }
        /// <summary>
        /// 根据Excel表格列绑定表格界面显示列之前调用
        /// </summary>
        /// <param name="e"></param>
        public virtual void ImportDataBeforeBindMatchFields(ImportDataBeforeBindMatchFieldsArgs e)
        {
            // Forwarded under "ImportDataBeforeBindMatchFields" with
            // ImportDataBeforeBindMatchFieldsArgs.
            this.InvokePluginMethod("ImportDataBeforeBindMatchFields", e);
        }
        #endregion

        #region 导出操作事件
        /// <summary>
        /// 导出标题之前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void FireBeforeExportTitle(BeforeExportTitleArg e)
        {
            // Dispatched as "BeforeExportTitle", not under the method's own name, so a name-based
            // override must match that shorter string.
            this.InvokePluginMethod("BeforeExportTitle", e);
        }

        /// <summary>
        /// 导出前触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeExportData(BeforeExportDataArgs e)
        {
            // Forwarded under "BeforeExportData"; BeforeExportDataNew near the top of the class is
            // a separate hook with a different argument type.
            this.InvokePluginMethod("BeforeExportData", e);
        }

        /// <summary>
        /// 仅在 WebApi导出时触发，（弃用）
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            // Forwarded under "BeforeEntityExport" with BeforeEntityExportArgs.
            this.InvokePluginMethod("BeforeEntityExport", e);
        }
        #endregion

        /// <summary>
        /// Forwarded under "FireEntryCheck", keeping the Fire prefix, with FEntryCheckArgs.
        /// </summary>
        public virtual void FireEntryCheck(FEntryCheckArgs e)
        {
            this.InvokePluginMethod("FireEntryCheck", e);
        }

        /// <summary>
        /// 网点菜单点击触发，在此处可获取到菜单项，自行弹出对应的业务
        /// </summary>
        /// <param name="e"></param>
        public virtual void FireMicroBlogClick(FMicroBlogClickArgs e)
        {
            // Forwarded under "FireMicroBlogClick", keeping the Fire prefix.
            this.InvokePluginMethod("FireMicroBlogClick", e);
        }

        /// <summary>
        /// 接收消息通知事件，比如条码枪事件触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void PortDataReceived(KDSerialPortEventArgs e)
        {
            // Forwarded under "PortDataReceived" with KDSerialPortEventArgs.
            this.InvokePluginMethod("PortDataReceived", e);
        }

        /// <summary>
        /// 自定义控件事件回传
        /// </summary>
        /// <param name="e"></param>
        public virtual void MsgInnerControlEvent(MsgInnerControlEventArgs e)
        {
            // Dispatched as "LinkButtonClick", not "MsgInnerControlEvent", so a name-based
            // override must match "LinkButtonClick" to receive this event.
            this.InvokePluginMethod("LinkButtonClick", e);
        }


        /// <summary>
        /// Forwarded under "GetFormTitle"; its result is dropped, so a title can go back only
        /// through the GetFormTitleEventArgs.
        /// </summary>
        public virtual void GetFormTitle(GetFormTitleEventArgs e)
        {
            this.InvokePluginMethod("GetFormTitle", e);
        }

        /// <summary>
        /// 计划任务写表单数据.需要在Model层重载GetDataArrylist类似方法作接口获取
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnEntrySum(EntrySumEventArgs e)
        {
            // Forwarded under "OnEntrySum" with EntrySumEventArgs.
            this.InvokePluginMethod("OnEntrySum", e);
        }

        /// <summary>
        /// OnInitializeSendMailService and OnBeforeSendMailService each forward under their own
        /// method name.
        /// </summary>
        public virtual void OnInitializeSendMailService(InitializeSendMailServiceEventArgs e)
        {
            this.InvokePluginMethod("OnInitializeSendMailService", e);
        }
        /// <summary>
        /// Forwarded under "OnBeforeSendMailService" with BeforeSendMailServiceEventArgs.
        /// </summary>
        public virtual void OnBeforeSendMailService(BeforeSendMailServiceEventArgs e)
        {
            this.InvokePluginMethod("OnBeforeSendMailService", e);
        }

        /// <summary>
        /// 弹性域扩展，用于控制控件状态
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnQueryFlexFieldState(OnQueryFlexFieldStateEventArgs e)
        {
            // Forwarded under "OnQueryFlexFieldState"; the base sets no field state.
            this.InvokePluginMethod("OnQueryFlexFieldState", e);
        }

        /// <summary>
        /// In this class only DataUpdateBeginning and DataUpdateEnd call this overload; the base
        /// returns null and does nothing.
        /// </summary>
        protected virtual object InvokePluginMethod(string name)
        {
            return null;
        }

        /// <summary>
        /// Every other hook in this class calls this overload with its event name and argument; the
        /// base ignores both and returns null, which the three value-returning hooks pass on
        /// unchanged.
        /// </summary>
        protected virtual object InvokePluginMethod(string name, object args)
        {
            return null;
        }

        #region 报表和打印相关
        /// <summary>
        /// 发生在报表方案被手工代码准备好动态列之后
        /// </summary>
        /// <param name="e"></param>        
        public virtual void OnPrepareDevPrintData(PreparePrintDevDataEventArgs e)
        {
            // Forwarded under "OnPrepareDevPrintData" with PreparePrintDevDataEventArgs.
            this.InvokePluginMethod("OnPrepareDevPrintData", e);
        }

        /// <summary>
        /// Forwarded under "OnPrepareNotePrintData" with PreparePrintDataEventArgs.
        /// </summary>
        public virtual void OnPrepareNotePrintData(PreparePrintDataEventArgs e)
        {
            this.InvokePluginMethod("OnPrepareNotePrintData", e);
        }

        /// <summary>
        /// 准备打印数据查询参数，如果数据包方案只使用一次的情况，此方法是不触发的
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnPrepareNotePrintQueryParam(PrepareNotePrintQueryParamEventArgs e)
        {
            // Forwarded under "OnPrepareNotePrintQueryParam" with
            // PrepareNotePrintQueryParamEventArgs.
            this.InvokePluginMethod("OnPrepareNotePrintQueryParam", e);
        }

        /// <summary>
        /// UI显示后,对报表列情况进行处理
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnQueryDynamicColumns(QueryDynamicColumnsEventArgs e)
        {
            // Forwarded under "OnQueryDynamicColumns" with QueryDynamicColumnsEventArgs.
            this.InvokePluginMethod("OnQueryDynamicColumns", e);
        }

        /// <summary>
        /// 打印完成后触发
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnAfterPrint(AfterPrintEventArgs e)
        {
            // Forwarded under "OnAfterPrint" with AfterPrintEventArgs.
            this.InvokePluginMethod("OnAfterPrint", e);
        }

        /// <summary>
        /// Uses as rather than a cast, so both the default null and a result of any other type come
        /// back as null instead of throwing, unlike GetTreeViewData.
        /// </summary>
        public virtual List<EnumItem> GetValidNoteTemplates(ValidNoteTemplatesEventArgs e)
        {
            return this.InvokePluginMethod("GetValidNoteTemplates", e) as List<EnumItem>;
        }
        /// <summary>
        /// 获取所有的格式（即使还未发布的）
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual List<EnumItem> GetValidNoteTemplatesAll(ValidNoteTemplatesEventArgs e)
        {
            // Same as GetValidNoteTemplates but dispatched as "GetValidNoteTemplatesAll"; a result
            // of the wrong type also becomes null.
            return this.InvokePluginMethod("GetValidNoteTemplatesAll", e) as List<EnumItem>;
        }

        /// <summary>
        /// Forwarded under "OnBeforePrintValidate" with BeforePrintValidateEventArgs.
        /// </summary>
        public virtual void OnBeforePrintValidate(BeforePrintValidateEventArgs e)
        {
            this.InvokePluginMethod("OnBeforePrintValidate", e);
        }

        /// <summary>
        /// Paired with OnAfterPrintExport below; each forwards under its own method name.
        /// </summary>
        public virtual void BeforePrintExport(BeforePrintExportEventArgs e)
        {
            this.InvokePluginMethod("BeforePrintExport", e);
        }

        /// <summary>
        /// Forwarded under "OnAfterPrintExport" with AfterPrintExportEventArgs.
        /// </summary>
        public virtual void OnAfterPrintExport(AfterPrintExportEventArgs e)
        {
            this.InvokePluginMethod("OnAfterPrintExport", e);
        }

        /// <summary>
        /// 套打内容虽然准备好了,但是未通过各个方案有效性校验的弹窗提示之前的事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeNotePrintCommand(BeforeNotePrintEventArgs e)
        {
            // Forwarded under "BeforeNotePrintCommand" with BeforeNotePrintEventArgs.
            this.InvokePluginMethod("BeforeNotePrintCommand", e);
        }

        /// <summary>
        /// 打印预览窗体预览前
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnBeforePrintFromPreview(BeforePrintFromPreviewEventArgs e)
        {
            // Forwarded under "OnBeforePrintFromPreview" with BeforePrintFromPreviewEventArgs.
            this.InvokePluginMethod("OnBeforePrintFromPreview", e);
        }
        #endregion

        #region IWebApiOperationPlugIn 成员
        /// <summary>
        /// Both Web API hooks take AfterWebApiOperationArgs, so only the name string tells before
        /// from after.
        /// </summary>
        public virtual void OnAfterWebApiOperation(AfterWebApiOperationArgs e)
        {
            this.InvokePluginMethod("OnAfterWebApiOperation", e);
        }

        /// <summary>
        /// Receives AfterWebApiOperationArgs, the same type as OnAfterWebApiOperation, and
        /// dispatches as "OnBeforeWebApiOperation".
        /// </summary>
        public virtual void OnBeforeWebApiOperation(AfterWebApiOperationArgs e)
        {
            this.InvokePluginMethod("OnBeforeWebApiOperation", e);
        }
        #endregion
        /// <summary>
        /// 在主工作台分析区域分析图表数据更新时使用，用来客户自定义分析报表
        /// </summary>
        /// <param name="e"></param>
        public virtual void UpdateChartData(UpdateChartDataArg e)
        {
            // Forwarded under "UpdateChartData" with UpdateChartDataArg; the base leaves the chart
            // data unchanged.
            this.InvokePluginMethod("UpdateChartData", e);
        }
    }
}
