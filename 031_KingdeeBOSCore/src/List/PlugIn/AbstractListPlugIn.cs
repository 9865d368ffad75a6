/*
 * Gives list forms a plug-in base class whose event hooks each forward their argument to
 * InvokePluginMethod under the hook's own name. A subclass that overrides InvokePluginMethod, such
 * as PythonListPlugIn, therefore receives every list event through one entry point. ListView and
 * ListModel expose the inherited View and Model through their list interfaces, and yield null when
 * the host object is absent or is not a list. The hooks keep no state of their own, so the order
 * in which they run is set by whoever raises the events. Overriding a hook without calling base
 * stops the name-based dispatch for that event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Permission.Args;

namespace Kingdee.BOS.Core.List.PlugIn
{
    /// <summary>
    /// 列表界面插件抽象基类
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class AbstractListPlugIn : AbstractDynamicFormPlugIn, IListViewPlugIn, IListModelPlugIn
    {
        /// <summary>
        /// 列表视图
        /// </summary>
        public virtual IListView ListView
        {
            // Callers get null rather than an exception when the view is missing or is another
            // kind of form view, so they must check the result before using it.
            get
            {
                if (this.View != null && this.View is IListView)
                {
                    return (IListView)this.View;
                }

                return null;
            }
        }

        /// <summary>
        /// 列表模型
        /// </summary>
        public virtual IListModel ListModel
        {
            // Follows the same pattern as ListView: the result is null when the model is absent or
            // does not implement IListModel.
            get
            {
                if (this.Model != null && this.Model is IListModel)
                {
                    return (IListModel)this.Model;
                }
                return null;
            }
        }

        #region IListViewPlugIn 成员

        /// <summary> 
        /// 列表数据加载前事件触发的插件方法
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void ListInitialize(ListInitializeEventArgs e)
        {
            // The string passed here is the lookup key for the dispatch. In PythonListPlugIn it
            // must match the name of a function defined in the script exactly; otherwise the call
            // returns null and does nothing.
            this.InvokePluginMethod("ListInitialize", e);
        }

        /// <summary>
        /// 单元格自定义显示事件触发的插件方法
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void CellFormat(CellEventArgs e)
        {
            this.InvokePluginMethod("CellFormat", e);
        }

        /// <summary>
        /// 单元格双击事件触发的插件方法
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void CellDbClick(CellEventArgs e)
        {
            this.InvokePluginMethod("CellDbClick", e);
        }

        /// <summary>
        /// 操作按钮单击前处理事件插件方法
        /// <para>可以进行单据校验，如果主键值不符合要求，则可以通过事件对象取消操作</para>
        /// <para>如果只允许部分行操作按钮，则可以设置事件的Include属性，过滤掉不符合要求的行主键</para>
        /// </summary>
        /// <param name="e">菜单项单击事件参数</param>
        public virtual void BeforeButtonClick(MenuArgs e)
        {
            // The dispatch result is dropped, so a handler that wants to cancel the click or limit
            // the rows must do so by setting values on e.
            this.InvokePluginMethod("BeforeButtonClick", e);
        }

        /// <summary>
        /// 操作按钮单击后处理事件插件方法
        /// </summary>
        /// <param name="e">菜单项单击事件参数</param>
        public virtual void AfterButtonClick(MenuArgs e)
        {
            this.InvokePluginMethod("AfterButtonClick", e);
        }

        /// <summary>
        /// 菜单单击前处理事件插件方法
        /// </summary>
        /// <param name="e">菜单项单击事件参数</param>
        public virtual void BeforeMenuClick(MenuArgs e)
        {
            this.InvokePluginMethod("BeforeMenuClick", e);
        }

        /// <summary>
        /// 菜单单击后处理事件插件方法
        /// </summary>
        /// <param name="e">菜单项单击事件参数</param>
        public virtual void AfterMenuClick(MenuArgs e)
        {
            this.InvokePluginMethod("AfterMenuClick", e);
        }

        /// <summary>
        /// 在列表控件创建列集合之前,附加固定列之前触发的插件方法
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void ListCreateColumns(ListCreateColumnsEventArgs e)
        {
            this.InvokePluginMethod("ListCreateColumns", e);
        }

        /// <summary>
        /// 列表数据行双击事件触发的插件方法
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            this.InvokePluginMethod("ListRowDoubleClick", e);
        }

        /// <summary>
        /// 弹出下推单据操作界面前触发的插件方法
        /// <para>可以修改操作界面的显示风格</para>
        /// <para>可以取消弹出下推界面</para>
        /// <para>可以替换下推的目标单表单插件</para>
        /// <para>特别注意：只有在当前列表操作调用下推生成，引用生成，转换（变更）功能才会触发该插件方法的执行</para>
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            // As in every hook of this class, the result of InvokePluginMethod is discarded. A
            // handler can affect the push-down form only through the members of e, such as Cancel,
            // ReplaceRelations and OptionalTargetOrgIds.
            this.InvokePluginMethod("OnShowConvertOpForm", e);
        }

        /// <summary>
        /// 当切换单据关联转换的目标单据时触发的插件方法
        /// <para>重写可以实现目标单据默认值的设置</para>
        /// <para>比如:返回采购申请单时，可以根据申请单上选中的申请部门计算物料标准价格</para>
        /// <para>比如:返回采购申请单时，可以设置单据头的日期为系统默认的当前日期等等</para>
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void OnGetConvertRule(GetConvertRuleEventArgs e)
        {
            this.InvokePluginMethod("OnGetConvertRule", e);
        }

        /// <summary>
        /// 显示单据跟踪之前触发的插件方法
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            this.InvokePluginMethod("OnShowTrackResult", e);
        }

        /// <summary>
        /// 设置行背景时触发的插件方法
        /// <para>可以通过该事件设置列表整行的背景色；不能通过该事件取消列表整行的背景色设置</para>
        /// </summary>
        /// <param name="args">事件参数</param>
        public virtual void OnFormatRowConditions(ListFormatConditionArgs args)
        {
            this.InvokePluginMethod("OnFormatRowConditions", args);
        }

        /// <summary>
        /// 过滤参数准备事件,将会传递给PreInitializeDataArgs和List.PlugIn.Args.BeforeGetDataForTempTableAccessArgs
        /// </summary>
        /// <param name="e">过滤事件参数</param>
        public virtual void PrepareFilterParameter(Kingdee.BOS.Core.List.PlugIn.Args.FilterArgs e)
        {
            this.InvokePluginMethod("PrepareFilterParameter", e);
        }

        /// <summary>
        /// 在取数服务被执行前被阿米巴服务触发
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void BeforeGetDataForTempTableAccess(BeforeGetDataForTempTableAccessArgs e)
        {

            // Dispatched like the other hooks. This hook does no work before or after the call.
            this.InvokePluginMethod("BeforeGetDataForTempTableAccess", e);
        }

        /// <summary>
        /// 创建SqlBuilderParameter类后并赋值结束后触发
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void AfterCreateSqlBuilderParameter(SqlBuilderParameterArgs e)
        {
            this.InvokePluginMethod("AfterCreateSqlBuilderParameter", e);
        }

        /// <summary>
        /// 查询功能权限时触发的插件方法
        /// <para>开发者可以通过该事件追加权限过滤, 例如：将仅能查看自己录入的单据追加一个条件过滤单据标准字段【创建人】等于当前用户</para>
        /// <para>需要对参数eReadonlyDataRule进行重新赋值</para>
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void PrepareFuncPermissionDataRule(DataRuleArgs e)
        {
            // The summary asks handlers to reassign the data rule. Because the dispatch result is
            // ignored, assigning into e is the only way a handler's rule gets back to the caller.
            this.InvokePluginMethod("PrepareFuncPermissionDataRule", e);
        }

        /// <summary>
        /// 在创建商务视图过滤面板子控件前触发的插件方法
        /// <para>开发者可以在这个时机准备一个自定义控件类实例eCreateControlEventArgs.Control提供给框架</para>
        /// <para>如果eCreateControlEventArgs.Control被赋值，则使用以实现自定义的子控件</para>
        /// <para>如果没有定义此插件方法的实现或eCreateControlEventArgs.Control未被赋值，BOS框架将自动创建这个子控件</para>
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void CreateFilterEditorControl(CreateControlEventArgs e)
        {
            this.InvokePluginMethod("CreateFilterEditorControl", e);
        }

        /// <summary>
        /// 取数后，OnInitializeService -> AfterGetData 执行前触发插件
        /// </summary>
        public virtual void AfterGetData()
        {
            // This is the only hook here with no argument, so it uses the one-parameter
            // InvokePluginMethod overload. In PythonListPlugIn, that overload calls the script
            // function with no arguments.
            this.InvokePluginMethod("AfterGetData");
        }

        /// <summary>
        /// Holds the dispatch name for FormatCellValue instead of a string literal. The field is
        /// static and writable, so assigning it changes the name that is looked up for every
        /// instance at once.
        /// </summary>
        private static string FormatCellValueMethodName = "FormatCellValue";
        /// <summary>
        /// 设置动态列对象值前触发的插件方法
        /// </summary>
        /// <param name="args">事件参数</param>
        public virtual void FormatCellValue(FormatCellValueArgs args)
        {
            // Written without the this. qualifier, but it resolves to the same inherited virtual
            // InvokePluginMethod as the other hooks.
            InvokePluginMethod(FormatCellValueMethodName, args);
        }

        /// <summary>
        /// 复制单据表体或表体分录数据前触发的插件方法
        /// <para>可以对复制过来的数据进行二次加工处理，一般情况下，可以用于格式化数据</para>
        /// </summary>
        /// <param name="e">批量复制数据事件参数</param>
        public virtual void BatchCopyData(BatchCopyDataEventArgs e)
        {
            // BatchCopyData and AfterBatchCopyData take the same argument type and differ only in
            // the dispatch name. A script tells before and after apart solely by which function
            // names it defines.
            this.InvokePluginMethod("BatchCopyData", e);
        }

        /// <summary>
        /// 复制单据表体或表体分录数据后触发的插件方法
        /// <para>可以对复制过来的数据进行二次加工处理，一般情况下，可以用于格式化数据</para>
        /// </summary>
        /// <param name="e">批量复制数据事件参数</param>
        public virtual void AfterBatchCopyData(BatchCopyDataEventArgs e)
        {
            this.InvokePluginMethod("AfterBatchCopyData", e);
        }

        /// <summary>
        /// 列表的扩展列超级链接点击后触发的插件方法
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void EntryHyperlinkButtonClick(HyperlinkButtonClickArgs e)
        {
            this.InvokePluginMethod("EntryHyperlinkButtonClick", e);
        }

        /// <summary>
        /// 在创建列表过滤面板的字段列表后触发的插件方法
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void AfterCreateFilterField(AfterCreateFilterFieldEventArgs e)
        {
            this.InvokePluginMethod("AfterCreateFilterField", e);
        }

        /// <summary>
        /// 下推目标改变时触发（如下推到采购订单，中途注册下推采购入库单（预置））
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void OnTargetBillChanged(TargetBillChangedEventArgs e)
        {
            // Only the event is forwarded here; whatever the handler changes on e is what the
            // caller sees afterward.
            this.InvokePluginMethod("OnTargetBillChanged", e);
        }

        /// <summary>
        /// 在BOS框架创建用户过滤列表网格头前触发的插件方法
        /// <para>可以修改、增加或删除列表网格头的表头节点</para>
        /// <para>可以通过参数e.IsTreeList在多列表树和单列表树下区分列表类型</para>
        /// </summary>
        /// <param name="e">创建列表过滤表头事件参数</param>
        public virtual void CreateListHeader(CreateListHeaderEventArgs e)
        {
            this.InvokePluginMethod("CreateListHeader", e);
        }

        /// <summary>
        /// 替换用户列表后端查询扩展属性阶段实体的表
        /// <para>仅在使用EMB(Enhanced Meta-data Builder)的情况下才需要实现</para>
        /// <para>不使用EMB的升级开发，参考示例：业务流程参数功能</para>
        /// <para>使用EMB的升级开发，参考示例：物料信息扩展业务对象(MATERIALEXPANDENTITY)</para>
        /// </summary>
        /// <param name="e">当前用户列表服务参数</param>
        public virtual void ReplaceEntityTable(ReplaceEntityTableArgs e)
        {
            this.InvokePluginMethod("ReplaceEntityTable", e);
        }

        /// <summary>
        /// 当切换方案前触发
        /// </summary>
        /// <param name="e">事件参数</param>
        /// <remarks>
        /// 按键盘的方向键（向上/向下）时，切换方案前也会触发
        /// </remarks>
        public virtual void BeforeFilterSchemeChanged(BeforeFilterSchemeChangedArgs e)
        {
            // Per the remarks, this also fires when the arrow keys move between schemes. A handler
            // can therefore run several times in quick succession while the user steps through
            // schemes.
            this.InvokePluginMethod("BeforeFilterSchemeChanged", e);
        }
        #endregion

    }
}
