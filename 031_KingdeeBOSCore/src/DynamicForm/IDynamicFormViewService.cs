using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kingdee.BOS.Core.Cvp.Mk;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Objects.BillUserParameter;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// DynamicFrom动态单据UI服务统一接口，此接口标识如何对一个单据界面进行操作
    /// 代码框架在解析请求之后，可以直接调用此接口完成对UI的操作
    /// </summary>
    public interface IDynamicFormViewService : IDisposable
    {
        /// <summary>
        /// 初始化方法，框架传入特定的参数来完成DynamicForm的初始化工作，包括控件的注册，
        /// 服务的注册等等
        /// </summary>
        /// <param name="param">动态单据开发参数，它包含了组件开发需要的所有全局信息</param>
        /// <param name="provider">动态单据服务需要的资源全部从此对象获取，他包含强制和非强制的资源</param>
        void Initialize(DynamicFormOpenParameter param, IResourceServiceProvider provider);

        /// <summary>
        /// 加载回传数据，并将数据更新到单据数据包中，加载完成之后会形成正确的Model对象，
        /// 可以用此对象绘制界面
        /// </summary>
        /// <param name="postDatas">回传的数据包，UI上用户操作之后的所有属性（字段，分录，分录行，控件等）与服务器端
        /// 业务对象属性的对应关系</param>
        void LoadPostBackData(JSONArray postDatas);

        /// <summary>
        /// 获取客户端操作动作
        /// </summary>
        JSONArray GetActions();

        /// <summary>
        /// Identifies whether the caller is a PC or browser client; settable here so the service
        /// can be told the client type after Initialize, while IDynamicFormView exposes it
        /// read-only.
        /// </summary>
        ClientType ClientType
        {
            // Set this before events that depend on the client kind are handled, since the view
            // reads the same value to decide how to render.
            get; set;
        }

        #region Events
        ///  开发者应该实现的抽象方法，重写定时器完成对实体信息的轮询
        void TimerElapsed();

        /// <summary>
        /// 工具条菜单响应方法，点击工具条菜单项的时候会调用此方法
        /// </summary>
        /// <param name="barName">工具条名称</param>
        /// <param name="itemKey">工具条菜单项的键值</param>
        void ToolBarItemClick(string barName, string itemKey);

        /// <summary>
        /// Button控件的点击事件
        /// </summary>
        /// <param name="key">按钮控件的key属性值</param>
        /// <param name="menuKey">菜单key</param>
        void ButtonClick(string key, string menuKey);

        /// <summary>
        /// 更改HTML编辑器主题
        /// </summary>
        /// <param name="key">HTML编辑器Key</param>
        /// <param name="themeType">主题Type</param>
        void ChangeHTmlTheme(string key, string themeType);

        /// <summary>
        /// 分录行按钮的点击事件
        /// </summary>
        /// <param name="entryKey">分录标识</param>
        /// <param name="columnKey">分录列字段的columnKey属性</param>
        /// <param name="row">分录行索引</param>
        void EntryButtonCellClick(string entryKey, string columnKey, int row);

        /// <summary>
        /// 分录行按钮的点击事件
        /// </summary>
        /// <param name="entryKey">分录标识</param>
        /// <param name="columnKey">分录列字段的columnKey属性</param>
        /// <param name="row">分录行索引</param>
        /// <param name="extparam">额外参数</param>
        void EntryButtonCellClickExt(string entryKey, string columnKey, int row, JSONObject extparam);

        /// <summary>
        /// 焦点字段控件F1事件
        /// </summary>
        /// <param name="key">控件的唯一标识</param>
        void F1Click(string key);
        /// <summary>
        /// 流式布局仪表板值变化事件
        /// </summary>
        /// <param name="key">控件的唯一标识</param>
        /// <param name="fluidSetChangedData">控件值改变</param>
        /// <param name="postDatas">回传的数据包</param>
        void FluidDashBoardChanged(string key, JSONArray fluidSetChangedData, JSONArray postDatas);
        /// <summary>
        /// 处理单据再体验证结果
        /// </summary>
        /// <param name="validateResultData">单据再体验证结果</param>
        /// <param name="postDatas">回传的数据包</param>
        void ProcessBillValidateResult(JSONArray validateResultData, JSONArray postDatas);
        /// <summary>
        /// 改变表单输入状态事件
        /// </summary>
        /// <param name="key">控件的唯一标识</param>
        void ChangeFormInputMode(string key);
        /// <summary>
        /// 自动完成输入框F7事件
        /// </summary>
        /// <param name="key">控件的唯一标识</param>
        /// <param name="value">选中值</param>
        /// <param name="row">行数</param>
        void F7ButtonClick(string key, string value, int row);


        /// <summary>
        /// 复合类型F7查询响应
        /// </summary>
        /// <param name="combinedFieldKey">复合的字段Key</param>
        /// <param name="baseKey">存储类型Key</param>
        /// <param name="value">存储的值</param>
        /// <param name="row">行数</param>
        void CombinedF7ButtonClick(string combinedFieldKey, string baseKey, string value, int row);

        /// <summary>
        /// 选择F7
        /// </summary>
        /// <param name="controlkey">查询控件key</param>
        /// <param name="key">查询字段key</param>
        /// <param name="value">选中值</param>
        /// <param name="row">行数</param>
        void FilterGridF7ButtonClick(string controlkey, string key, string value, int row);

        /// <summary>
        /// 用于响应过滤我改变解决方案
        /// </summary>
        /// <param name="key">控件key</param>
        /// <param name="newSchemeId">变化的值</param>
        void FilterSchemeChanged(string key, string newSchemeId);

        /// <summary>
        /// 界面语言变化
        /// </summary>
        void LanguageChanged();

        /// <summary>
        /// 主菜单的菜单项点击事件
        /// </summary>
        /// <param name="barItemKey">菜单项的Key</param>
        void MainBarItemClick(string barItemKey);

        /// <summary>
        /// 右键菜单通用操作
        /// </summary>
        /// <param name="itemKey">右键菜单项Key</param>
        /// <param name="postDatas">回传单据数据</param>
        void ContextMenuClick(string itemKey, JSONArray postDatas);

        /// <summary>
        /// 目前普通分录菜单点击事件
        /// </summary>
        /// <param name="entryKey">分录的Key</param>
        /// <param name="barItemKey">菜单项Key</param>
        void EntryBarItemClick(string entryKey, string barItemKey);

        /// <summary>
        /// 单据树的选择事件，服务器端不建议实现此方法
        /// </summary>
        /// <param name="key">树型结构控件key</param>
        /// <param name="selectNodeId">树型选中的节点ID，在服务器端此一般来说为0</param>
        void TreeNodeClick(string key, string selectNodeId);

        /// <summary>
        /// 树节点双击事件
        /// </summary>
        /// <param name="key">单据树key</param>
        /// <param name="selectNodeId">选中的节点ID</param>
        void TreeNodeDoubleClick(string key, string selectNodeId);
        /// <summary>
        /// ListView 单击事件
        /// </summary>
        /// <param name="key">控件key</param>
        /// <param name="selectItemId">选中的item标识</param>
        void ListViewClick(string key, string selectItemId);
        /// <summary>
        /// ListView 添加到常用模块
        /// </summary>
        /// <param name="key">控件key</param>
        /// <param name="selectItemId">选中的item标识</param>
        void ListViewAddFavorClick(string key, string selectItemId);
        /// <summary>
        /// ListView 清除最近浏览模块的数据
        /// </summary>
        /// <param name="key">控件key</param>
        /// <param name="selectItemId">选中的item标识</param>
        void ListViewClearClick(string key, string selectItemId);
        /// <summary>
        /// 查询客户端进度条当前值
        /// </summary>
        /// <param name="key">控件key</param>
        /// <param name="currentValue">当前值</param>
        void QueryProgressValue(string key, int currentValue);

        /// <summary>
        /// 当关闭时触发
        /// </summary>
        /// <param name="id">Form的id</param>
        /// <param name="isSyncCall">是否同步调用</param>
        void FormClosedCallBack(string id, bool isSyncCall);

        /// <summary>
        /// 当确认时触发
        /// </summary>
        /// <param name="id">动作id</param>
        /// <param name="returnOption">返回值</param>
        void AfterConfirm(string id, int returnOption);

        /// <summary>
        /// 当确认时触发
        /// </summary>
        /// <param name="id">动作id</param>
        /// <param name="result">返回结果</param>
        void AfterActionCallback(string id, object result);

        /// <summary>
        /// 当客户端显示一个新的页面时调用的方法，为当前位置如果不是新页面，则为当前的FormId
        /// </summary>
        /// <param name="senderId">http请求的FormId</param>
        void AfterShowCustomerPage(string senderId);

        /// <summary>
        /// 上传附件回调
        /// </summary>
        /// <param name="id">动作id</param>
        /// <param name="returnOption">返回值</param>
        /// <param name="entryKey">附件分录Key</param>
        /// <param name="uploadFile">上传文件所在路径</param>
        void AfterShowUpload(string id, int returnOption, string entryKey, string uploadFile);

        /// <summary>
        /// 树拖拽方法
        /// </summary>
        /// <param name="sourceKey">拖拽的控件Id</param>
        /// <param name="targetKey">拖拽的目标控件Id</param>
        /// <param name="curParentId">当前节点的父id</param>
        /// <param name="ids">当前节点的目标父级id</param>
        void TreeDragDrop(string sourceKey, string targetKey, string curParentId, string ids);

        /// <summary>
        /// 分录行单击事件
        /// </summary>
        /// <param name="entryKey">分录Key</param>
        /// <param name="row">分录行索引</param>
        void EntityRowClick(string entryKey, int row);

        /// <summary>
        /// 聚焦到分录单元格
        /// </summary>
        /// <param name="entryKey">分录key</param>
        /// <param name="filedKey">当前聚焦的单元格列</param>
        /// <param name="oldRow">上一行索引</param>
        /// <param name="newRow">当前行索引</param>
        /// <param name="oldfiledKey">上一个焦点的单元格列</param>
        void EntryCellFocued(string entryKey, string filedKey, int oldRow, int newRow, string oldfiledKey);

        /// <summary>
        /// 聚焦到字段
        /// </summary>
        /// <param name="newFiledKey">本次聚焦新的控键</param>
        /// <param name="oldfiledKey">本次聚焦前原来的控键</param>
        /// <param name="newRow">本次聚焦新的行</param>
        /// <param name="oldRow">本次聚焦前原来的行</param>
        void FieldEditorFocued(string newFiledKey, string oldfiledKey, int newRow, int oldRow);
        /// <summary>
        /// 分录行双击
        /// </summary>
        /// <param name="entryKey">分录key</param>
        /// <param name="row">分录行索引</param>
        /// <param name="fieldKey">焦点字段</param>
        void EntryRowDoubleClick(string entryKey, int row, string fieldKey = "");

        /// <summary>
        /// 分层切换事件
        /// </summary>
        /// <param name="entryKey">分录的key</param>
        /// <param name="cmd">命令</param>
        void EntrySwitchPage(string entryKey, string cmd);

        /// <summary>
        /// 分录切换到指定页
        /// </summary>
        /// <param name="entryKey">分录的key</param>
        /// <param name="pageIndex">页索引</param>
        void EntryGotoPage(string entryKey, int pageIndex);

        /// <summary>
        /// 设置分录切换时一页的行数
        /// </summary>
        /// <param name="entryKey">分录的key</param>
        /// <param name="pageRows">一页的行数</param>
        void EntrySetPageSize(string entryKey, int pageRows);

        /// <summary>
        /// TabItem切换
        /// </summary>
        /// <param name="key">控件shue</param>
        /// <param name="tabIndex">索引</param>
        /// <param name="tabkey">tabkey</param>
        /// <param name="preTabIndex">选中项的前一项索引</param>
        void TabItemSelectedChange(string key, int tabIndex, string tabkey, int preTabIndex);

        /// <summary>
        /// 分录行展开，对于子头子体单据此方法有效
        /// </summary>
        /// <param name="entryKey">分录标识</param>
        /// <param name="row">分录行索引</param>
        void RowExpanding(string entryKey, int row);

        /// <summary>
        /// 表头字段点击
        /// </summary>
        /// <param name="entryKey">分录key</param>
        /// <param name="key">字段key</param>
        /// <param name="row">分录行</param>
        void HeaderCellClick(string entryKey, string key, int row);

        /// <summary>
        /// 导航操作
        /// </summary>
        /// <param name="actionKey">按钮key</param>
        /// <param name="key">控件key,如果key为"NaviBarAP",表示整个导航条上的按钮，否则表示具体一个节点上的按钮操作</param>
        /// <param name="index">行索引</param>
        /// <param name="selectItemId">选择的item Id</param>
        /// <param name="data">字段更改集合</param> 
        void NaviOperAction(string actionKey, string key, int index, string selectItemId, JSONObject data);

        /// <summary>
        /// 标签更改事件
        /// </summary>
        /// <param name="key">分录控件Key</param>
        /// <param name="row">分录Key</param>
        /// <param name="value">控件值</param>
        void FieldLabelClick(string key, int row, object value);

        /// <summary>
        /// 自定义事件
        /// </summary>
        /// <param name="key">控件Key</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventArgs">事件回发参数</param>
        void CustomEvents(string key, string eventName, string eventArgs);

        /// <summary>
        /// 处理KDMessageConcentrator数据
        /// </summary>
        /// <param name="doArgs"></param>
        void DoKDMessageConcentratorData(string doArgs);

        /// <summary>
        /// 界面打印事件
        /// </summary>
        /// <param name="key">控件标识</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventArgs">参数信息</param>
        void AfterPrintEvents(string key, string eventName, string eventArgs);

        /// <summary>
        /// 调用反射内部事件
        /// </summary>
        /// <param name="key">控件标识</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="para">参数信息</param>
        void MsgInnerControlEvent(string key, string eventName, JSONObject para);

        #endregion

        /// <summary>
        /// 加载数据，由整个转发框架保证调用加载数据的代码，动态单据服务不指出何时调用此方法
        /// </summary>
        void LoadData();

        #region F7查询处理
        /// <summary>
        /// F7单击查询主实体，选单据号查询
        /// </summary>
        /// <param name="key">控件标识</param>
        /// <param name="value">控件值</param>
        /// <param name="row">行</param>
        void FlexTriggerClick(string key, string value, int row);

        /// <summary>
        /// F7查询分录
        /// </summary>
        /// <param name="key">标识控件的唯一标识</param>
        /// <param name="value">控件的值</param>
        /// <param name="row">控件的位于分录的第几行，如果是头控件，则为－1</param>
        [Obsolete("由于提供快捷模糊查询翻页功能，此接口后续不再维护")]
        JSONObject GetLookupList(string key, string value, int row);


        /// <summary>
        /// F7查询多页
        /// </summary>
        /// <param name="key">分录标识</param>
        /// <param name="value">模糊查询字符串</param>
        /// <param name="row">行索引</param>
        /// <param name="start">起始索引</param>
        /// <param name="limit">查询读取条数</param> 
        JSONObject GetLookupList2More(string key, string value, int row, int start, int limit);

        /// <summary>
        /// 支持过滤查询F7查询分录
        /// </summary>
        /// <param name="filterKey">过滤条件控件的唯一标识</param>
        /// <param name="key">标识控件的唯一标识</param>
        /// <param name="value">控件的值</param>
        /// <param name="row">控件的位于分录的第几行，如果是头控件，则为－1</param>
        [Obsolete("由于提供快捷模糊查询翻页功能，此接口后续不再维护")]
        JSONObject GetFilterLookupList(string filterKey, string key, string value, int row);

        /// <summary>
        /// 多类别基础resfilter程序中设置货对象，支持文本高亮不包括备注，多选
        /// </summary>
        /// <param name="filterKey">过滤条件控件的唯一标识</param>
        /// <param name="key">标识控件的唯一标识</param>
        /// <param name="value">控件的值</param>
        /// <param name="row">控件的位于分录的第几行，如果是头控件，则为－1</param>
        /// <param name="start">起始索引</param>
        /// <param name="limit">查询读取条数</param>
        [Obsolete("由于提供多类别基础资料快捷模糊查询功能，此接口后续不再维护")]
        JSONObject GetFilterLookupList2More(string filterKey, string key, string value, int row, int start, int limit);

        /// <summary>
        /// 多类别基础resfilter程序中设置货对象，支持文本高亮不包括备注，多选
        /// </summary>
        /// <param name="filterKey">过滤条件控件的唯一标识</param>
        /// <param name="key">标识控件的唯一标识</param>
        /// <param name="value">控件的值</param>
        /// <param name="row">控件的位于分录的第几行，如果是头控件，则为－1</param>
        /// <param name="start">起始索引</param>
        /// <param name="limit">查询读取条数</param>
        /// <param name="postDatas">分录选取条件值</param>
        JSONObject GetFilterLookupList2MoreV2(string filterKey, string key, string value, int row, int start, int limit, JSONArray postDatas);

        /// <summary>
        /// 获取一页分录数据,默认一页10条，使用SetEntryFastSearchData可以重新设置快查找出的条数
        /// </summary>
        /// <param name="key">分录标识</param>
        /// <param name="start">0开始页索引值</param>
        /// <param name="limit">读取条数</param>
        /// <param name="groupRows">所要展开的分录合计行,格式：parentrow_childrow,父分录按分组列展开合计行为"输入列值_-1"(如材料名称为毛衣)，子分录按分组列展开合计行合计行确定第几个如果有多组，以";"隔开</param>
        JSONObject GetEntryData(string key, int start, int limit, string groupRows);

        /// <summary>
        /// 获取分录数据为水晶/FastReport数据
        /// </summary>
        /// <param name="key">分录标识</param>
        /// <param name="start">起始页索引值</param>
        /// <param name="limit">读取条数</param>
        /// <param name="operation">操作：刷新、下一页等等</param>
        /// <returns>JSONObject数据</returns>
        JSONObject GetEntryPrintData(string key, int start, int limit, string operation);

        /// <summary>
        /// 获取树型结构的节点数据
        /// </summary>
        /// <param name="key">树控件的标识</param>
        /// <param name="parentNodeId">父节点的ID</param>
        List<TreeNode> GetTreeViewData(string key, string parentNodeId);

        /// <summary>
        /// 更新控件的值
        /// </summary>
        /// <param name="key">更新控件的key</param>
        /// <param name="row">行索引</param>
        /// <param name="value">新的控键值</param>
        void UpdateValue(string key, int row, object value);

        /// <summary>
        /// 获取File服务地址(netctr+FileServerUrl)
        /// </summary>
        string GetFileServerUrl();
        #endregion

        #region 将编码/名称/ID对应关系的通用处理方法

        /// <summary>
        /// 将输入值存储到指定的基础资料属性上，解析处理的方式是通过ID去初始化整个属性
        /// 赋值到相应的属性上
        /// </summary>
        /// <param name="key">控件标识，表示一个文本输入框或者F7控件</param>
        /// <param name="id">控键的ID</param>
        /// <param name="row">行索引，指分录上某行的唯一标识，对于头控件则传入-1</param>
        void SetItemValueByID(string key, object id, int row);

        /// <summary>
        /// 从客户端赋值，对于从客户端传过来的值，为了兼容客户端性能达到最优，控件内部的ID应是对应字符串类型的ID
        /// 如果ID是long型数据，那么直接调用SetItemValueByID将存在安全性风险，因为值真正的ID应是"124312ADFAFF"（字符串型）
        /// </summary>
        /// <param name="key">控件标识，表示一个文本输入框或者F7控件</param>
        /// <param name="id">控键的ID</param>
        /// <param name="row">行索引，指分录上某行的唯一标识，对于头控件则传入-1</param>
        void SetItemValueByIDFromClient(string key, object id, int row);

        /// <summary>
        /// 从客户端赋值，表现使用的是文本
        /// 对于从客户端传过来的值，为了兼容客户端性能达到最优，控件内部的ID应是对应字符串类型的ID
        /// 如果ID是long型数据，那么直接调用SetItemValueByID将存在安全性风险，因为值真正的ID应是"124312ADFAFF"（字符串型）
        /// </summary>
        /// <param name="key">控件标识，表示一个文本输入框或者F7控件</param>
        /// <param name="id">控键的ID</param>
        /// <param name="row">行索引，指分录上某行的唯一标识，对于头控件则传入-1</param>
        void SetItemValueByIDFromClientIsText(string key, object id, int row);

        /// <summary>
        /// 将输入值存储到指定的基础资料属性上，解析处理的方式通过编码去查找对应的ID，以解析成新的值，赋值到相应的属性上
        /// </summary>
        /// <param name="key">控件标识，表示一个文本输入框或者F7控件</param>
        /// <param name="number">基础数据属性的编码值</param>
        /// <param name="row">行索引，指分录上某行的唯一标识，对于头控件则传入-1</param>
        void SetItemValueByNumber(string key, string number, int row);

        /// <summary>
        /// 将输入值存储到属性上
        /// </summary>
        /// <param name="key">控件标识，表示一个文本输入框或者F7控件</param>
        /// <param name="fieldValue">值</param>
        /// <param name="row">行索引，指分录上某行的唯一标识，对于头控件则传入-1</param>
        void SetItemValueByField(string key, string fieldValue, int row);

        /// <summary>
        /// 将从客户端粘贴过来的基础资料值一组值整体粘贴过来
        /// </summary>
        /// <param name="key">控件标识，表示一个文本输入框或者F7控件</param>
        /// <param name="strNumbers">基础资料编码值，字段串，分隔符；</param>
        /// <param name="row">行索引，指分录上某行的唯一标识，对于头控件则传入-1</param>
        void BatchSetItemValueByNumber(string key, string strNumbers, int row);
        #endregion

        #region 区块粘贴

        /// <summary>
        /// 处理区域粘贴事件
        /// </summary>
        /// <remarks>
        /// 1、第一行列按TAB分割,对由单引号括起来的作特殊处理
        /// 2、多行用Linefeed分割 
        /// </remarks>
        /// <param name="startKey">起始行实体Key</param>
        /// <param name="startRow">起始行行号</param>
        /// <param name="blockValue">剪切格式的字符串</param>
        void EntityBlockPasting(string startKey, int startRow, string blockValue);

        /// <summary>
        /// 快速粘贴，使用自动分配字段的方式粘贴
        /// </summary>
        /// <param name="startKey">起始行实体Key</param>
        /// <param name="startRow">起始行行号</param>
        /// <param name="blockValue">剪切格式的字符串</param>
        void EntityBlockPastingAutoAssign(string startKey, int startRow, string blockValue);
        #endregion

        /// <summary>
        /// 获取动态定义表单的配置数据
        /// </summary>
        /// <param name="callBackId">数据包</param>
        JSONObject GetCustomFormMetaData(string callBackId, string layoutId, string parentPageId);

        /// <summary>
        /// 保存表单设置的参数
        /// </summary>
        /// <param name="setting">参数</param>
        void SaveFormParameter(string setting);

        /// <summary>
        /// 保存表单设置的参数
        /// </summary>
        /// <param name="setting"></param>
        void SaveFormParaSetting(FormParaSetting setting);
        /// <summary>
        /// 当控件为微博发送信息框时，按钮点击事件，发微博方法应该由业务开发者书写
        /// </summary>
        /// <param name="key">按钮控件的key</param>
        /// <param name="row">行索引</param>
        void MicroBlogButtonClick(string key, int row);

        #region 第三方性能优化事件
        /// <summary>
        /// 显示更多搜索条件panel操作
        /// </summary>
        /// <param name="para">参数</param>
        void GroupSearchMenuPanelAction(JSONObject para);

        /// <summary>
        /// 显示产品菜单panel操作
        /// </summary>
        /// <param name="para">参数</param>
        void ProductsPanelAction(JSONObject para);
        #endregion

        /// <summary>
        /// 处理串口接受数据
        /// </summary>
        /// <param name="key">控件标识Key</param>
        /// <param name="para">串口客户端传递的参数</param>
        void PortDataReceived(string key, JSONObject para);

        /// <summary>
        /// 单据H5界面发起Http请求
        /// </summary>
        /// <param name="key">请求数据发出方的key</param>
        /// <param name="data">需要发起的Http请求字符</param>
        void H5RequestInternetHttp(string key, JSONObject data);
        /// <summary>
        /// 单据打印操作
        /// </summary>
        /// <param name="pExInfo">按单导出信息</param>
        void ExportNotePrint(PrintExportInfo pExInfo);
        /// <summary>
        /// 锁定某表并启动支持的事务写入队列(异步,立即返回开始任务,通过wshandler携带taskid返回开始任务指令: LOCKTABBEGIN_NOTEPRINT)
        /// </summary>
        void ExportNotePrintWithOption(PrintExportInfo pExInfo, ConcurrentDictionary<string, object> option);

        /// <summary>
        /// 下载Excel文件
        /// </summary>
        /// <param name="excelPrintParam"></param>
        /// <returns></returns>
        string GetExcelExportFile(LoginExcelPrintParam excelPrintParam);
        /// <summary>
        /// 去设置流程任务等界面时，需要记录当前界面的PageId，用于流程单据定位，
        /// 设置pageid时需要记录它的context的专属ReqId,在打开新窗口后等取完数据时（重新get一次context到前端后丢失了reqid）重新设置
        /// </summary>
        string ProcessViewPageId { get; set; }

        /// <summary>
        ///  传入的函数会在退出表单时被调用
        /// </summary>
        /// <param name="act"></param>
        void SetViewCloseHandler(Action act);

        /// <summary>
        /// 清除表单中所有的ViewCloseHandler
        /// </summary>
        void ClearViewCloseHandler();

        /// <summary>
        /// 显示CVP字段信息，isMk确认显示密文还是解密后明文。
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="row"></param>
        void ShowCVPFieldData(string fieldKey, int row);
        /// <summary>
        /// 显示CVP所有字段信息，isMk确认显示密文还是解密后明文。
        /// </summary>
        /// <param name="isMk"></param>
        void ShowCVPAllFieldData(bool isMk);
        /// <summary>
        /// 判断指定字段是否需要掩码化
        /// </summary>
        /// <param name="fieldKey">指定字段</param>
        /// <returns>是否掩码化</returns>
        [Obsolete("废弃，改用元数据方式")]
        bool IsNeedMk(string fieldKey, CvpMkShowType showType = CvpMkShowType.IsMkForm);

        /// <summary>
        ///  获取字段掩码方案
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <returns></returns>
        [Obsolete("废弃，改用元数据方式")]
        CvpMkSchemeInfo GetFieldMkScheme(string fieldKey);

        /// <summary>
        /// 加载提示内容
        /// </summary>
        void LoadTipsContent();

        /// <summary>
        /// barItem按钮是否正在处理中
        /// </summary>
        /// <param name="barItemButtonKey"></param>
        /// <returns></returns>
        bool IsBarItemButtonBusy(string barItemButtonKey);
    }
}
