using System;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.DataEntity;
using System.Collections.Concurrent;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Cvp.Mk;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// DynamicFrom动态单据界面统一操作的接口,应用框架使用此接口对DynamicFrom表示的界面进行操作；
    /// 客户端接口会实现此接口，这样服务器和客户端就都使用同一形态的代码完成对界面的操作
    /// </summary>
    public interface IDynamicFormView : IView
    {
        /// <summary>
        /// 标识客户端类型，PC or Browser单据
        /// </summary>
        ClientType ClientType { get; }
        /// <summary>
        /// 获取或者设置自定义用户单据参数的键
        /// </summary>
        string UserParameterKey
        {
            // Read-only here; the key is supplied by the view implementation and selects which
            // stored user parameter set the form uses.
            get;
        }

        /// <summary>
        /// 获取菜单元数据，包含单据编码，类型等全部的单据数据
        /// </summary>
        BusinessInfo BusinessInfo { get; }

        /// <summary>
        /// 获取业务对象的元数据
        /// </summary>
        BusinessInfo BillBusinessInfo { get; }

        /// <summary>
        /// Form的布局信息，包含布局编号，版本等信息
        /// </summary>
        LayoutInfo LayoutInfo { get; }

        /// <summary>
        /// Model对象，有用户动态单据模型对象一起工作控制界面，完成重绘工作
        /// </summary>
        IDynamicFormModel Model { get; }

        /// <summary>
        /// 业务规则容器，构成一个单据的所有总业务规则，可以通过此对象完成虚拟字段，
        /// 字段显示隐藏控制，字段只读控制等工作
        /// </summary>
        BOSRuleContainer RuleContainer { get; }

        /// <summary>
        /// Window打开单据传入的参数
        /// </summary>
        DynamicFormOpenParameter OpenParameter { get; }

        /// <summary>
        /// 上下文对象，包含客户端会话信息
        /// 道一定程度上有点像Database结构，对一个客户端会话而言，可以认为它是个静态的量
        /// 任何时候下都可以使用此对象
        /// </summary>
        Context Context { get; }

        /// <summary>
        /// 父级表单服务
        /// 当前表单的父级服务，关联关系场景需要传入
        /// </summary>
        IDynamicFormView ParentFormView { get; set; }

        /// <summary>
        /// 表单前端标识，服务器端为服务器移产生的GUID字符串，客户端为0
        /// </summary>
        string PageId { get; }

        /// <summary>
        /// 表单追踪标识，服务器端为服务器移产生的GUID字符串，客户端可传入值，传入的话，服务器端可写入单据查看记录
        /// </summary>
        string TraceId { get; set; }

        /// <summary>
        /// 是否在显示数据时对所有的TMP数据都进行密文显示
        /// </summary>
        bool ShowAllCvpMkData { get; set; }

        /// <summary>
        /// 获取服务对象
        /// </summary>
        T GetService<T>();

        /// <summary>
        /// 获取指定表单前端标识的视图对象
        /// </summary>
        /// <param name="pageId"></param>
        /// <returns></returns>
        IDynamicFormView GetView(string pageId);

        /// <summary>
        /// 单据的全局变量，一个会话构造的而一次性变量，单据UI的全局变量集合，UI事件触发中设置此值，
        /// 则可以在其他时候从全局环境变量的属性中去读取动态构造的属性
        /// </summary>
        Dictionary<string, object> Session { get; set; }

        /// <summary>
        /// 并发使用场景下的单据的全局变量，一个会话构造的而一次性变量，单据UI的全局变量集合，UI事件触发中设置此值，
        /// 则可以在其他时候从全局环境变量的属性中去读取动态构造的属性
        /// </summary>
        ConcurrentDictionary<string, object> ConcurrentSession { get; set; }

        /// <summary>
        /// 获取窗体功能中的一个功能, 通过枚举获取操作功能
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <param name="operation">出参, 功能对应的实例</param>
        bool TryGetFormOperation(FormOperationEnum operationType, out IFormOperation operation);

        /// <summary>
        /// Looks up an operation by its operation number string; unlike TryGetFormOperation there
        /// is no success flag, so callers must handle whatever the implementation returns when the
        /// number is unknown.
        /// </summary>
        IFormOperation GetFormOperation(string operationNumber);

        /// <summary>
        /// Looks up a standard operation by enum value; use TryGetFormOperation when the operation
        /// may be absent from the form.
        /// </summary>
        IFormOperation GetFormOperation(FormOperationEnum operationType);

        /// <summary>
        /// 激发一个操作，会直接运行操作插件的Operation()方法
        /// </summary>
        /// <param name="operationNumber">操作标识，操作的建名</param>
        bool InvokeFormOperation(string operationNumber);

        /// <summary>
        /// 激发一个操作，会直接运行操作插件的Operation()方法，操作插件可以是Framework默认的一些操作插件，或者由用户开发的一些操作插件
        /// </summary>
        /// <param name="op">操作插件对象</param>
        bool InvokeFormOperation(IFormOperation op);

        /// <summary>
        /// 激发一个置标准动作操作
        /// </summary>
        /// <param name="operation">操作枚举</param>
        bool InvokeFormOperation(FormOperationEnum operation);

        /// <summary>
        /// 激发是工作流操作
        /// </summary>
        /// <param name="param"></param>
        /// <param name="callbackwf"></param>
        /// <returns></returns>
        bool InvokeFormOperation4Wf(InvokeFormOperation4WfParam param, CallBackWfAfterOperation callbackwf);

        /// <summary>
        /// 设置单据Tilte，当前标签页的Title，或者当前浏览器窗口的Title
        /// </summary>
        /// <param name="titleValue">新的Title</param>
        void SetFormTitle(LocaleValue titleValue);

        /// <summary>
        /// 获取单据Tilte，当前标签页的Title，或者当前浏览器窗口的Title
        /// </summary>
        LocaleValue GetFormTitle();


        /// <summary>
        /// 设置单据单据内Title，当前标签页的Title内的Title，
        /// </summary>
        /// <param name="innerTitleValue">新的Title</param>
        void SetInnerTitle(LocaleValue innerTitleValue);

        /// <summary>
        /// 当前单据表格打印调用
        /// </summary>
        void Print();

        /// <summary>
        /// 指定表单Id,布局Id及主键数组打印表格,报表
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="layoutId">布局ID</param>
        /// <param name="pks">主键数组</param>
        void Print(string formId, string layoutId, string[] pks);

        /// <summary>
        /// 单据UI锁定操作
        /// </summary>
        void LockBill();

        /// <summary>
        /// 字段UI锁定
        /// </summary>
        /// <param name="key">字段对应的UI唯一标识，在字段定义中定义</param>
        /// <param name="bEnabled">true:锁定，false:解锁</param>
        void LockField(string key, bool bEnabled);

        /// <summary>
        /// 获取样式管理器操作单据界面样式
        /// </summary>
        new IStyleManager StyleManager { get; }

        /// <summary>
        /// 刷新界面数据
        /// </summary>
        void Refresh();

        /// <summary>
        /// 使用条件刷新单据列表数据
        /// </summary>
        void RefreshByFilter();

        /// <summary>
        /// 设置分录当前行
        /// </summary>
        /// <param name="entityKey">分录key</param>
        /// <param name="row">分录行</param>
        void SetEntityFocusRow(string entityKey, int row);

        /// <summary>
        /// 设置回传给调用方的数据
        /// </summary>
        void SetClientReturnData(object retValue);
        /// <summary>
        /// 设置回传弹窗的结果值
        /// </summary>
        void SetClientDialogResult(MessageBoxResult messageBoxResult);

        /// <summary>
        /// 关闭自身Form
        /// </summary>
        void Close();

        /// <summary>
        /// 关闭Flex区域单据
        /// </summary>
        void FlexClose();

        /// <summary>
        /// 授权试用限制
        /// </summary>
        /// <param name="strSubSystemId">子系统id col:DEMO_SubSystemID</param>
        /// <param name="strFormId">单据id,col:DEMO_FormId,可选值</param>
        /// <param name="getRecordsFunc">用于获取单据上限条数的方法,自行实现获取该单据保存的单据总数, 框架会自动校验是否超出条数</param>
        void DemoLicControl(string strSubSystemId, string strFormId, Func<Context, string, long> getRecordsFunc = null);

        /// <summary>
        /// 获取单据中的一个二级菜单
        /// </summary>
        /// <param name="key">二级菜单的Key</param>
        MenuControl GetMenu(string key);

        /// <summary>
        /// 获取单据的主菜单
        /// </summary>
        MenuControl GetMainMenu();

        /// <summary>
        /// 获取单据的主菜单下的一个工具条菜单项
        /// </summary>
        /// <param name="barItemName">工具条的菜单的名称</param>
        BarItemControl GetMainBarItem(string barItemName);

        /// <summary>
        /// 获取工具条菜单项
        /// </summary>
        /// <param name="parentKey">父键值，如果父项为工具条，为空或者不填，如果父项为菜单，则为菜单的Key</param>
        /// <param name="barItemName">工具条菜单项的名称</param>
        BarItemControl GetBarItem(string parentKey, string barItemName);

        /// <summary>
        /// 获取工具条菜单项
        /// </summary>
        /// <typeparam name="T">继承于</typeparam>
        /// <param name="parentKey">父键值，如果父项为工具条，为空或者不填，如果父项为菜单，则为菜单的Key</param>
        /// <param name="barItemName">工作条菜单项的名称</param>
        T GetBarItem<T>(string parentKey, string barItemName) where T : BarItemControl;

        /// <summary>
        /// 获取分录的状态操作类
        /// </summary>
        /// <param name="key">分录唯一标示</param>
        IEntryState GetEntryState(string entryKey);

        /// <summary>
        /// 获取控件对象
        /// </summary>
        /// <param name="key">控件唯一标识</param>
        Control GetControl(string key);

        /// <summary>
        /// 获取控件对象
        /// </summary>
        /// <typeparam name="T">控件类型</typeparam>
        /// <param name="key">控件的唯一标识</param>
        T GetControl<T>(string key) where T : Control;

        /// <summary>
        /// 根据key,row获取控件FieldEditor对象
        /// </summary>
        /// <param name="key">控件唯一标识，如果为分录控件，传入分录Key，否则，传入控件的唯一标识</param>
        /// <param name="row">行索引，如果不是分录控件，此参数无效</param>
        FieldEditor GetFieldEditor(string key, int row);

        /// <summary>
        /// 根据key，row获取控件FieldEditor对象
        /// </summary>
        /// <typeparam name="T">控件类型</typeparam>
        /// <param name="key">控件唯一标识，如果为分录控件，传入分录Key，否则，传入控件的唯一标识</param>
        /// <param name="row">行所引，如果不是分录控件，传入-1,0</param>
        T GetFieldEditor<T>(string key, int row) where T : FieldEditor;

        /// <summary>
        /// 根据key,row获取控件FieldEditor对象
        /// </summary>
        /// <param name="fieldAppearance">控件外观</param>
        /// <param name="row">行所引</param>
        FieldEditor GetFieldEditor(FieldAppearance fieldAppearance, int row);

        /// <summary>
        /// 获取控件查询配置参数
        /// </summary>
        /// <param name="fieldAppearance">控件外观</param>
        JSONObject GetLookupConfig(FieldAppearance fieldAppearance);
        #region 服务器端单据更新操作

        /// <summary>
        /// 更新控件显示,或者是字段显示
        /// </summary>
        /// <param name="fieldKey">控件key,对于字段而言为此字段所属父级表单的字段key或者FieldAppearance.BindDataSource属性的值</param>
        /// <param name="row">控件行,行控件需要</param>
        void UpdateView(string fieldKey, int row);

        /// <summary>
        /// 根据控件唯一标识刷新单据上的控件，或者分录的状态
        /// 对于非行分录（即非动态行分录，对静态行分录（多Sheet页签）后面2个参数无效）
        /// 注意：如果框架提供了分录快捷模糊查询，且快捷模糊查询数据源放在某属性时，如果修改了该属性下的值，不建议单独调用UpdateView去刷新该分录，应使用类似BindDataSource.Set()的方法将值设置到字段上
        /// </summary>
        /// <param name="key">控件唯一标识</param>
        void UpdateView(string key);

        /// <summary>
        /// 重绘数据界面，当前行，如果涉及不同容器数据联动，请使用UpdateView(string key) 
        /// 即实现对某个控件的重绘
        /// 注意：如果框架提供了分录快捷模糊查询，且快捷模糊查询数据源放在某属性时，如果修改了该属性下的值，不建议单独调用UpdateView去刷新该分录，应使用类似BindDataSource.Set()的方法将值设置到字段上
        /// </summary>
        void UpdateView();

        /// <summary>
        /// 根据控件唯一标识刷新单据上的控件，或者分录的状态
        /// 对于非行分录（即非动态行分录，对静态行分录（多Sheet页签）后面2个参数无效）
        /// 注意：如果框架提供了分录快捷模糊查询，且快捷模糊查询数据源放在某属性时，如果修改了该属性下的值，不建议单独调用UpdateView去刷新该分录，应使用类似BindDataSource.Set()的方法将值设置到字段上
        /// </summary>
        /// <param name="key">控件唯一标识</param>
        /// <param name="row">分录行，如果刷新分录，需要指定此参数，否则，赋为-1，或者0都行，非行分录就没有此参数的意义了</param>
        /// <param name="showMkData">刷新时是否强制显示密文</param>
        void UpdateView(string key, int row, bool showMkData);

        /// <summary>
        /// 将单据上的控件reset到原始状态
        /// </summary>
        /// <param name="keys">控件Key集合</param>
        void ResetState(List<string> keys);


        /// <summary>
        /// 将单据上的控件状态刷新
        /// </summary>
        void UpdateViewState();
        #endregion

        #region 消息，表单弹出等操作
        /// <summary>
        ///  显示提示信息到状态栏
        /// </summary>
        /// <param name="sInfo">消息内容</param>
        void ShowStatusBarInfo(string sInfo);

        /// <summary>
        /// 显示消息框，默认为一个OK按钮
        /// </summary>
        /// <param name="msg">消息正文</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowMessage(string msg, MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 触发页面的自定义事件（插件的 CustomEvents 收到 key、事件名与参数）
        /// </summary>
        void CustomEvents(string key, string eventName, string eventArgs);

        /// <summary>
        /// 显示消息框，默认为一个OK按钮
        /// </summary>
        /// <param name="qLinkButtionMsgInfo">消息正文集合</param>
        /// <param name="msg">消息正文</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 显示消息框，消息框按钮可选
        /// </summary>
        /// <param name="msg">消息正文</param>
        /// <param name="options">消息框按钮</param>
        /// <param name="action">消息框点击按钮回调</param>
        /// <param name="title">消息框标题</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowMessage(string msg, MessageBoxOptions options, Action<MessageBoxResult> action, string title = "", MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 显示消息框，消息框按钮可选
        /// </summary>
        /// <param name="qLinkButtionMsgInfo">消息正文集合</param>
        /// <param name="msg">消息正文</param>
        /// <param name="options">消息框按钮</param>
        /// <param name="action">消息框点击按钮回调</param>
        /// <param name="title">消息框标题</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, MessageBoxOptions options, Action<MessageBoxResult> action, string title = "", MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 显示消息框，消息框按钮可选
        /// </summary>
        /// <param name="msg">消息正文</param>
        /// <param name="options">消息框按钮</param>
        /// <param name="title">消息框标题</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowMessage(string msg, MessageBoxOptions options, string title = "", MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 显示消息框，消息框按钮可选
        /// </summary>
        /// <param name="qLinkButtionMsgInfo">消息正文集合</param>
        /// <param name="msg">消息正文</param>
        /// <param name="options">消息框按钮</param>
        /// <param name="title">消息框标题</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, MessageBoxOptions options, string title = "", MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 显示错误消息框
        /// </summary>
        /// <param name="msg">消息提示内容</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowErrMessage(string msg, string title = "", MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 显示错误消息框
        /// </summary>
        /// <param name="qLinkButtionMsgInfo">消息提示集合</param>
        /// <param name="msg">消息提示内容</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowErrMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, string title = "", MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 显示错误消息框
        /// </summary>
        /// <param name="msg">消息提示内容</param>
        /// <param name="action">消息框点击按钮回调</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowErrMessage(string msg, Action<MessageBoxResult> action, string title = "", MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 显示警告消息框
        /// </summary>
        /// <param name="msg">消息提示内容</param>
        /// <param name="options">消息框按钮</param>
        /// <param name="action">消息框点击按钮回调</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowWarnningMessage(string msg, string title = "", MessageBoxOptions options = MessageBoxOptions.OK, Action<MessageBoxResult> action = null, MessageBoxType msgType = MessageBoxType.Advise);

        /// <summary>
        /// 显示警告消息框
        /// </summary>
        /// <param name="qLinkButtionMsgInfo">消息提示集合</param>
        /// <param name="msg">消息提示内容</param>
        /// <param name="options">消息框按钮</param>
        /// <param name="action">消息框点击按钮回调</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowWarnningMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, string title = "", MessageBoxOptions options = MessageBoxOptions.OK, Action<MessageBoxResult> action = null, MessageBoxType msgType = MessageBoxType.Advise);


        /// <summary>
        /// 消息框，消息框按钮可选
        /// </summary>
        /// <param name="msg">消息正文</param>
        /// <param name="title">标题</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowNotificationMessage(string msg, string title = "", MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 消息框，消息框按钮可选
        /// </summary>
        /// <param name="qLinkButtionMsgInfo">消息正文集合</param>
        /// <param name="msg">消息正文</param>
        /// <param name="title">标题</param>
        /// <param name="msgType">消息提示类型</param>
        void ShowNotificationMessage(Queue<MsgInnerInfo> qLinkButtionMsgInfo, string msg, string title = "", MessageBoxType msgType = MessageBoxType.Notice);

        /// <summary>
        /// 在客户端弹出一个新窗口
        /// </summary>
        /// <param name="url">新窗口加载URL</param>
        /// <param name="popupMode">弹出模式，对话框([frame]，低级浏览器使用iframe实现，高级浏览器使用showModalDialog实现)，新窗口(window)</param>
        /// <param name="name">窗口名称</param>
        /// <param name="title">窗口标题</param>
        /// <param name="w">窗口宽度</param>
        /// <param name="h">窗口高度</param>
        void PopupWindow(string url, string popupMode, string name, string title, int w, int h);

        /// <summary>
        /// 在客户端弹出一个模态窗口
        /// </summary>
        /// <param name="param">显示Form参数</param>
        void ShowForm(DynamicFormShowParameter param);

        /// <summary>
        /// 在客户端弹出一个模态窗口
        /// </summary>
        /// <param name="param">显示Form参数</param>
        /// <param name="action">回调委托</param>
        void ShowForm(DynamicFormShowParameter param, Action<FormResult> action);

        /// <summary>
        /// 自动批量保存和审核、反审核、删除结果提示框
        /// </summary>
        /// <param name="operateResults">操作结果集合</param>
        /// <param name="formId">单据Id</param>
        void ShowOperateResult(OperateResultCollection operateResults, string formId = "BOS_BatchTips");

        /// <summary>
        /// 自动批量保存和审核、反审核、删除结果提示框
        /// </summary>
        /// <param name="operateResults">操作结果集合</param>
        /// <param name="action">消息框点击按钮回调</param>
        /// <param name="formId">单据Id</param>
        void ShowOperateResult(OperateResultCollection operateResults, Action<FormResult> action, string formId = "BOS_BatchTips");

        /// <summary>
        /// 显示大文本
        /// </summary>
        /// <param name="displayer">大文本Model</param>
        /// <param name="action">消息框点击按钮回调</param>
        /// <param name="formId">单据Id</param>
        void ShowK3Displayer(K3DisplayerModel displayer, Action<FormResult> action = null, string formId = "BOS_K3Displayer");

        /// <summary>
        /// 显示大文本
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="message">消息</param>
        /// <param name="action">回调委托</param>
        /// <param name="formTitle">表单标题</param>
        /// <param name="formId">表单编号</param>
        void ShowK3Displayer(string title, System.Collections.IEnumerable message, Action<FormResult> action = null, string formTitle = "", string formId = "BOS_K3Displayer");

        /// <summary>
        /// 上传附件
        /// </summary>
        /// <param name="entryKey">附件分录Key</param>
        /// <param name="fileType">限制的文件类型例：".jpg,.txt"</param>
        /// <param name="tplUrl">上传的模板Url</param>
        /// <param name="action">上传完成进行回调</param>
        void ShowUpload(string entryKey, string fileType, string tplUrl, Action<MessageBoxResult, string, string> action);

        /// <summary>
        /// 根据类型获取临时文件路径
        /// </summary>
        /// <param name="path">文件类型</param>
        string GetTmpfilePath(string path);

        #endregion

        /// <summary>
        /// 返回给父窗体数据
        /// </summary>
        /// <param name="param">返回参数</param>
        void ReturnToParentWindow(object param);

        /// <summary>
        /// 用于多表单间返回时除检查数据相等性以外的其他动作
        /// </summary>
        /// <param name="formResult">返回结果集</param>
        void ReturnToParentWindow(FormResult formResult);

        /// <summary>
        /// 发送一个DynmicFormAction对象到客户端
        /// </summary>
        /// <param name="view">实现了IDynamicFormView的客户端和服务器端的页面对象</param>
        void SendDynamicFormAction(IDynamicFormView view);

        /// <summary>
        /// 让前端异步调用一次控件update服务
        /// </summary>
        /// <param name="key">控件唯一标识,否则前端传-1</param>
        /// <param name="row">控件行索引</param>
        void InvokeFieldUpdateService(string key, int row);

        /// <summary>
        /// 异步发送一个DynmicFormAction对象到客户端
        /// </summary>
        /// <param name="view"></param>
        void SendAynDynamicFormAction(IDynamicFormView view);

        /// <summary>
        /// 需要给某些在线用户发送一条待办
        /// </summary>
        /// <param name="data">json数据</param>
        /// <param name="users"></param>
        void BroadcastToOnlineUser(JObject data, List<long> users);

        /// <summary>
        /// 添加一个客户端动作
        /// </summary>
        /// <param name="actionName">动作名称</param>
        /// <param name="param">动作参数</param>
        void AddAction(string actionName, object param);
        /// <summary>
        /// 添加一个客户端动作(含回调函数)
        /// </summary>
        /// <param name="actionName">动作名称</param>
        /// <param name="param">动作参数</param>
        /// <param name="callback">回调函数</param>
        void AddAction(string actionName, object param, Action<object> callback);

        /// <summary>
        /// 对于使用了Flex布局的单据，需要在前端UI加载之前注册
        /// 加载前端样式和表单布局
        /// </summary>
        /// <param name="plugIn">插件对象</param>
        void RegisterPlugIn(PlugIn.AbstractDynamicFormPlugIn plugIn);

        /// <summary>
        /// 对于使用了Flex布局的单据，需要在前端UI加载之前注册
        /// 移除前端样式和表单布局
        /// </summary>
        /// <param name="plugIn">插件对象</param>
        void RemovePlugIn(PlugIn.AbstractDynamicFormPlugIn plugIn);

        /// <summary>
        /// 获取当前以此为父级的子PageId列表
        /// </summary>
        List<string> GetChildenPageIds();

        /// <summary>
        /// 追加以此为父的子PageId
        /// </summary>
        void AddChilden(string pageId);

        /// <summary>
        /// 加载单据水印配置
        /// </summary>
        /// <returns></returns>
        DynamicObjectCollection LoadWaterMarkSetting();

        /// <summary>
        /// 对单据进行水印化
        /// </summary>
        /// <param name="inputData"></param>
        /// <returns></returns>
        object GetMkValue(object inputData, string fieldKey, CvpMkShowType cvpMtShowType = CvpMkShowType.IsMkForm);


        /// <summary>
        /// 新增前端任务监视
        /// </summary>
        /// <param name="watcher"></param>
        void AddLongTaskWatcher(LongTaskWatcher watcher);

        /// <summary>
        /// 释放任务监视
        /// </summary>
        /// <param name="watcherId"></param>
        void ReleaseLongTaskWatcher(string watcherId);

        /// <summary>
        /// 更新任务监视状态
        /// </summary>
        /// <param name="watcherId"></param>
        /// <param name="updateObj">JSONObject格式，目前支持的字段有：progress|当前进度、status|任务状态、msg|任务信息</param>
        void UpdateLongTaskWatcher(string watcherId, JSONObject updateObj);
    }
}
