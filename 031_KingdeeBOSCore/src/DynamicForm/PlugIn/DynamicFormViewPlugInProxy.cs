/*
 * Sends each form-view event to every plug-in in the inherited PlugIns list, calling the matching
 * hook on each one in list order and handing all of them the same argument. Nearly every method is
 * the same loop: take the element at index i, view it as IDynamicFormViewPlugIn, INotePrintPlugIn
 * or IWebApiOperationPlugIn, and invoke one hook. Two before-operation dispatches stop early once
 * the argument's Cancel flag is set, and two template dispatches fold plug-in return values into
 * one list. The proxy keeps no state of its own: the plug-in list and its order come from
 * AbstractPlugInProxy, and the order in which events fire is set by whoever calls these methods.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.PlugInProxy;
using EventArgs = System.EventArgs;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List.PlugIn.Args;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
    /// <summary>
    /// Typed over AbstractDynamicFormPlugIn, so PlugIns elements convert to IDynamicFormViewPlugIn
    /// and IWebApiOperationPlugIn without a cast, as the plain assignments below require, while
    /// INotePrintPlugIn is reached with as. A plug-in that throws from a hook ends that loop, so
    /// plug-ins after it in the list do not receive that event.
    /// </summary>
    public class DynamicFormViewPlugInProxy : AbstractPlugInProxy<AbstractDynamicFormPlugIn>
    {
        /// <summary>
        /// Count is read again before every pass, so a plug-in appended to the list during dispatch
        /// is called in the same pass; this holds for every index loop in the class. With plug-ins
        /// A, B and C the calls run A, then B, then C with the same e, so a change B makes to e is
        /// visible to C.
        /// </summary>
        public void FireOnInitialize(InitializeEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnInitialize(e);
            }
        }

        /// <summary>
        /// The only dispatch that uses foreach and walks PlugIns through its enumerator instead of
        /// by index. If PlugIns is a List&lt;T&gt;, adding or removing a plug-in from inside
        /// OnChangeConvertRuleEnumList makes the next step throw InvalidOperationException.
        /// </summary>
        public void FireChangeConvertRuleEnumList(ChangeConvertRuleEnumListEventArgs e)
        {
            foreach (IDynamicFormViewPlugIn plugin in this.PlugIns)
            {
                plugin.OnChangeConvertRuleEnumList(e);
            }
        }

        /// <summary>
        /// Passes the service-initialisation argument to OnInitializeService on each plug-in in
        /// turn; later plug-ins see whatever earlier ones put into e.
        /// </summary>
        public void FireOnInitializeService(InitializeServiceEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnInitializeService(e);
            }
        }

        /// <summary>
        /// Each plug-in handles the same business-info argument after the ones before it, so when
        /// several plug-ins change the same part of e, the last one in the list decides its final
        /// value.
        /// </summary>
        public void FireOnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnSetBusinessInfo(e);
            }
        }

        /// <summary>
        /// Same last-writer-wins order as FireOnSetBusinessInfo, applied to the layout-info
        /// argument.
        /// </summary>
        public void FireOnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnSetLayoutInfo(e);
            }
        }

        /// <summary>
        /// Hands the data-binder creation argument to every plug-in in order; as with the setup
        /// events above, a later plug-in can replace what an earlier one set in e.
        /// </summary>
        public void FireOnCreateDataBinder(CreateDataBinderArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnCreateDataBinder(e);
            }
        }

        /// <summary>
        /// Writes System.EventArgs out in full while the methods below use the EventArgs alias; the
        /// using alias at the top maps EventArgs to System.EventArgs, so both name the same type.
        /// </summary>
        public void FireAfterCreateModelData(System.EventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterCreateModelData(e);
            }
        }

        /// <summary>
        /// Nothing in this class links this call to FireBeforeBindData; the before-then-after
        /// sequence depends on the caller.
        /// </summary>
        public void FireAfterBindData(EventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterBindData(e);
            }
        }

        public void FireAfterUpdateViewState(EventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterUpdateViewState(e);
            }
        }

        /// <summary>
        /// Counterpart of FireAfterBindData. It is dispatched on its own, with no early exit, so
        /// every plug-in is called whatever an earlier one did to e.
        /// </summary>
        public void FireBeforeBindData(EventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeBindData(e);
            }
        }

        /// <summary>
        /// Dispatches a timer tick with a plain EventArgs, so plug-ins get no data beyond the fact
        /// that the timer fired.
        /// </summary>
        public void FireOnTimerElapsed(EventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnTimerElapsed(e);
            }
        }

        /// <summary>
        /// Every plug-in is asked in turn with the same e, so a progress value written by one
        /// plug-in can be overwritten by a later one.
        /// </summary>
        public void FireOnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnQueryProgressValue(e);
            }
        }

        /// <summary>
        /// Lets each plug-in load data into the tree through the shared TreeLoadDataArgs, in list
        /// order.
        /// </summary>
        public void FireTreeLoadData(TreeLoadDataArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.TreeLoadData(e);
            }
        }

        /// <summary>
        /// Shares BarItemClickEventArgs with FireToolBarItemClick and FireEntryBarItemClick but
        /// calls a different hook, so a plug-in tells the three click sources apart by which method
        /// is called, not by the argument type.
        /// </summary>
        public void FireBarItemClick(BarItemClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BarItemClick(e);
            }
        }

        public void FireContextMenuItemClick(ContextMenuItemClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.ContextMenuItemClick(e);
            }
        }

        /// <summary>
        /// Uses AfterBarItemClickEventArgs, the same type that FireAfterEntryBarItemClick and
        /// FireAfterToolBarItemClick pass to their own hooks.
        /// </summary>
        public void FireAfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterBarItemClick(e);
            }
        }

        public void FireButtonClick(ButtonClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.ButtonClick(e);
            }
        }

        /// <summary>
        /// The plug-in hook is spelled ChangeHTmlTheme, and a rename on the plug-in side must keep
        /// this call in step.
        /// </summary>
        public void FireChangeHtmlTheme(HtmlThemeEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.ChangeHTmlTheme(e);
            }
        }

        public void FireEntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.EntryButtonCellClick(e);
            }
        }

        public void FireAfterButtonClick(AfterButtonClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterButtonClick(e);
            }
        }

        /// <summary>
        /// Click and double-click on tree nodes both carry TreeNodeArgs; only the hook called
        /// differs from FireTreeNodeDoubleClick.
        /// </summary>
        public void FireTreeNodeClick(TreeNodeArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.TreeNodeClick(e);
            }
        }

        public void FireTreeNodeDoubleClick(TreeNodeArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.TreeNodeDoubleClick(e);
            }
        }

        /// <summary>
        /// There is no Cancel check here, unlike FireBeforeDoOperation, so all plug-ins are called
        /// regardless of what an earlier one wrote into e.
        /// </summary>
        public void FireBeforeDoAction(BeforeDoActionEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeDoAction(e);
            }
        }

        public void FireAfterDoAction(AfterDoActionEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterDoAction(e);
            }
        }

        /// <summary>
        /// Runs before the selection dialog for an F7 field. Each plug-in adjusts the same e in
        /// turn, and FireAfterF7Select is the separate hook for the result.
        /// </summary>
        public void FireBeforeF7Select(BeforeF7SelectEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeF7Select(e);
            }
        }

        public void FireAfterF7Select(AfterF7SelectEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterF7Select(e);
            }
        }

        public void FireAfterQuickGetData(AfterQuickGetDataEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterQuickGetData(e);
            }
        }

        public void FireAfterQuickSelect(AfterQuickSelectEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterQuickSelect(e);
            }
        }

        public void FireBeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeFlexSelect(e);
            }
        }

        /// <summary>
        /// Asks every plug-in in turn for the state of a flex field through the same e; the last
        /// plug-in to change e has the final say.
        /// </summary>
        public void FireOnQueryFlexFieldState(OnQueryFlexFieldStateEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnQueryFlexFieldState(e);
            }
        }

        /// <summary>
        /// Permission-related pre-selection hook, kept apart from FireBeforeF7Select and dispatched
        /// to every plug-in without any early exit.
        /// </summary>
        public void FireAuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AuthPermissionBeforeF7Select(e);
            }
        }

        public void FireBeforeFilterGridF7Select(BeforeFilterGridF7SelectEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeFilterGridF7Select(e);
            }
        }

        public void FireAfterShowCustomerPage(AfterShowCustomerPageEventArgs e)
        {
        }

        public void FireAfterCopyRow(AfterCopyRowEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterCopyRow(e);
            }
        }

        /// <summary>
        /// Virtual, so a derived proxy can replace this dispatch. Cancel is tested after each
        /// plug-in returns: with A, B and C, if B sets e.Cancel then C is skipped. If e.Cancel is
        /// already true on entry, A still runs before the first check.
        /// </summary>
        public virtual void FireBeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeDoOperation(e);
                if (e.Cancel) return;
            }
        }

        /// <summary>
        /// Same early exit as FireBeforeDoOperation but not virtual: the first plug-in that leaves
        /// e.Cancel true stops the loop, and the remaining plug-ins never see the event.
        /// </summary>
        public void FireBeforeOperAfterSelOrg(BeforeOperAfterSelOrgArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeOperAfterSelOrg(e);
                if (e.Cancel) return;
            }
        }

        /// <summary>
        /// Virtual like FireBeforeDoOperation but with no Cancel check, so every plug-in is
        /// notified after the operation.
        /// </summary>
        public virtual void FireAfterDoOperation(AfterDoOperationEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterDoOperation(e);
            }
        }

        /// <summary>
        /// Passes the confirmation result to every plug-in in list order with no early exit.
        /// </summary>
        public void FireAfterConfirmOperation(AfterConfirmOperationEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterConfirmOperation(e);
            }
        }

        /// <summary>
        /// Takes no argument and builds the EventArgs inside the loop.
        /// </summary>
        public void FireOnLoad()
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                // A new EventArgs is created for each plug-in, so plug-ins do not share one
                // argument instance for the load event.
                plugin.OnLoad(new EventArgs());
            }
        }

        /// <summary>
        /// Every plug-in is called with the same BeforeClosedEventArgs, so a value one plug-in sets
        /// in e is visible to the next.
        /// </summary>
        public void FireBeforeClosed(BeforeClosedEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeClosed(e);
            }
        }

        /// <summary>
        /// Called on every plug-in in order once the form has closed; the argument type differs
        /// from the before-close event.
        /// </summary>
        public void FireFormClosed(FormClosedEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.FormClosed(e);
            }
        }

        /// <summary>
        /// Reuses BeforeClosedEventArgs, the argument type of FireBeforeClosed, but calls the
        /// flex-form hook BeforeFlexClosed.
        /// </summary>
        public void FireBeforeFlexClosed(BeforeClosedEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeFlexClosed(e);
            }
        }

        public void FireAfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterShowFlexForm(e);
            }
        }

        /// <summary>
        /// Passes the flex-form load argument to each plug-in; FireAfterShowFlexForm is the
        /// separate hook for after the form is shown.
        /// </summary>
        public void FireShowFlexFormLoad(ShowFlexFormLoadEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.ShowFlexFormLoad(e);
            }
        }

        /// <summary>
        /// Calls Dispose on each plug-in in list order and takes no argument; the plug-ins stay in
        /// PlugIns afterwards, since this loop removes nothing.
        /// </summary>
        public void FireOnDispose()
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.Dispose();
            }
        }

        /// <summary>
        /// The three list-view dispatches share ListViewClickArgs and differ only in the hook
        /// called.
        /// </summary>
        public void FireListViewClick(ListViewClickArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.ListViewClick(e);
            }
        }

        /// <summary>
        /// Unlike the methods around it, this one and ListViewClearClick carry no Fire prefix, but
        /// they dispatch to all plug-ins the same way.
        /// </summary>
        public void ListViewAddFavorClick(ListViewClickArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.ListViewAddFavorClick(e);
            }
        }

        public void ListViewClearClick(ListViewClickArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.ListViewClearClick(e);
            }
        }

        /// <summary>
        /// Sends the drag-and-drop argument to every plug-in in order through the same e.
        /// </summary>
        public void FireTreeDragDrop(TreeDragDropEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.TreeDragDrop(e);
            }
        }

        /// <summary>
        /// Notifies all plug-ins with a plain EventArgs; any new language has to be read from
        /// elsewhere, since the argument carries no data.
        /// </summary>
        public void FireLanguageChanged(EventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.LanguageChanged(e);
            }
        }

        /// <summary>
        /// EntityRowClickEventArgs is shared by this method, FireEntityRowDoubleClick,
        /// FireEntryHeaderCellClick and FireEntryRowExpanding; only the hook called tells them
        /// apart.
        /// </summary>
        public void FireEntityRowClick(EntityRowClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.EntityRowClick(e);
            }
        }

        /// <summary>
        /// Method and hook both use the spelling Focued, which must match the plug-in interface
        /// exactly.
        /// </summary>
        public void FireEntryCellFocued(EntryCellFocuedEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.EntryCellFocued(e);
            }
        }

        public void FireFieldEditorFocued(FieldEditorFocuedEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.FieldEditorFocued(e);
            }
        }

        public void FireEntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.EntityRowDoubleClick(e);
            }
        }

        public void FireToolBarItemClick(BarItemClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.ToolBarItemClick(e);
            }
        }

        public void FireEntryBarItemClick(BarItemClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.EntryBarItemClick(e);
            }
        }

        /// <summary>
        /// Both after-click dispatches for entry and tool bars name their argument afterArg but
        /// otherwise follow the common loop.
        /// </summary>
        public void FireAfterEntryBarItemClick(AfterBarItemClickEventArgs afterArg)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterEntryBarItemClick(afterArg);
            }
        }

        public void FireAfterToolBarItemClick(AfterBarItemClickEventArgs afterArg)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterToolBarItemClick(afterArg);
            }
        }

        /// <summary>
        /// Passes the tab-change argument to every plug-in in turn.
        /// </summary>
        public void FireTabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.TabItemSelectedChange(e);
            }
        }

        /// <summary>
        /// Takes no argument. It is meant to pair with FireDataUpdateEnd, but this class does not
        /// enforce that pairing; the caller decides when each is fired.
        /// </summary>
        public void FireDataUpdateBeginning()
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.DataUpdateBeginning();
            }
        }

        /// <summary>
        /// Closing counterpart of FireDataUpdateBeginning, also without an argument.
        /// </summary>
        public void FireDataUpdateEnd()
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.DataUpdateEnd();
            }
        }

        /// <summary>
        /// Dispatches to the plug-in hook HeaderCellClick, which has no Entry prefix, with the
        /// shared row-click argument.
        /// </summary>
        public void FireEntryHeaderCellClick(EntityRowClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.HeaderCellClick(e);
            }
        }

        /// <summary>
        /// Dispatches to the plug-in hook RowExpanding with the shared row-click argument.
        /// </summary>
        public void FireEntryRowExpanding(EntityRowClickEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.RowExpanding(e);
            }
        }

        public void FireFieldLabelClick(FieldLabelClickArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.FieldLabelClick(e);
            }
        }

        /// <summary>
        /// Forwards a navigation action argument to every plug-in in list order.
        /// </summary>
        public void FireNaviOperAction(NaviOperActionArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.NaviOperAction(e);
            }
        }

        /// <summary>
        /// 平板控件加载事件
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeCustomEvents(BeforeCustomEventsArgs e)
        {
            // Every plug-in receives the argument before the custom event itself, which is
            // dispatched separately by FireCustomEvents.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeCustomEvents(e);
            }
        }

        /// <summary>
        /// 平板控件事件
        /// </summary>
        /// <param name="e"></param>
        public void FireCustomEvents(CustomEventsArgs e)
        {
            // Dispatches the custom event with the same loop and no early exit.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.CustomEvents(e);
            }
        }

        /// <summary>
        /// The hook on the plug-in side is itself named FireEntityBlockPasting, so this proxy
        /// method and the plug-in method share a name.
        /// </summary>
        public void FireEntityBlockPasting(EntityBlockPastingEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.FireEntityBlockPasting(e);
            }
        }

        /// <summary>
        /// Counterpart for after a block paste, dispatched to every plug-in in order.
        /// </summary>
        public void FireAfterEntityBlockPasting(AfterEntityBlockPastingEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.AfterEntityBlockPasting(e);
            }
        }

        public void FireBeforeF1Click(F1ClickArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.BeforeF1Click(e);
            }
        }
 
        /// <summary>
        /// Like FireEntityBlockPasting, this calls a plug-in method that has the same name as the
        /// proxy method.
        /// </summary>
        public void FireEntryCheck(FEntryCheckArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.FireEntryCheck(e);
            }
        }
 
        public void FireMicroBlogClick(FMicroBlogClickArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.FireMicroBlogClick(e);
            }
        }

        public void FireGroupSearchMenuPanelAction(GroupSearchMenuPanelEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.GroupSearchMenuPanelAction(e);
            }
        }

        public void FireProductsPanelAction(ProductsPanelEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.ProductsPanelAction(e);
            }
        }

        /// <summary>
        /// The element is converted with as IDynamicFormViewPlugIn, where the other dispatches of
        /// this interface use a plain assignment; the hook called is the same kind.
        /// </summary>
        public void FirePortDataReceived(KDSerialPortEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i] as IDynamicFormViewPlugIn;
                plugin.PortDataReceived(e);
            }
        }

        #region 打印

        /// <summary>
        /// The print dispatches reach each plug-in through INotePrintPlugIn using as, since that
        /// interface is not the one every element converts to implicitly.
        /// </summary>
        public void FirePrepareDevPrintData(PreparePrintDevDataEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                plugin.OnPrepareDevPrintData(e);
            }
        }



        /// <summary>
        /// Passes the note-print data argument to each plug-in in turn, so later plug-ins see
        /// changes earlier ones made to e.
        /// </summary>
        public void FirePrepareNotePrintData(PreparePrintDataEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                plugin.OnPrepareNotePrintData(e);
            }
        }
        

        /// <summary>
        /// Lets every plug-in adjust the print query parameters in e before they are used, with the
        /// last plug-in to change a setting deciding it.
        /// </summary>
        public void FirePrepareNotePrintQueryParam(PrepareNotePrintQueryParamEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                plugin.OnPrepareNotePrintQueryParam(e);
            }
        }



        /// <summary>
        /// The full namespace picks the QueryDynamicColumnsEventArgs in
        /// Kingdee.BOS.Core.DynamicForm.PlugIn.Args for this parameter.
        /// </summary>
        public void FireQueryDynamicColumns(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.QueryDynamicColumnsEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                plugin.OnQueryDynamicColumns(e);
            }
        }

        public void FireAfterPrint(AfterPrintEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                plugin.OnAfterPrint(e);
            }
        }

        /// <summary>
        /// There is no early exit: every print plug-in gets the validation argument regardless of
        /// what an earlier one wrote into e.
        /// </summary>
        public void FireBeforePrintValidate(BeforePrintValidateEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                plugin.OnBeforePrintValidate(e);
            }
        }

        
        /// <summary>
        /// The hook called is BeforePrintExport, without the On prefix used by most other print
        /// hooks.
        /// </summary>
        public void FireBeforePrintExport(BeforePrintExportEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                plugin.BeforePrintExport(e);
            }
        }
        
        public void FireAfterPrintExport(AfterPrintExportEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                plugin.OnAfterPrintExport(e);
            }
        }

        public void FireBeforeNotePrintCommand(BeforeNotePrintEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                plugin.BeforeNotePrintCommand(e);
            }
        }

        /// <summary>
        /// Dispatches the print-from-preview argument to each plug-in through INotePrintPlugIn.
        /// </summary>
        public void FireBeforePrintFromPreview(BeforePrintFromPreviewEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                plugin.OnBeforePrintFromPreview(e);
            }
        }

        /// <summary>
        /// Sits among the print dispatches but goes through IDynamicFormViewPlugIn like the general
        /// events.
        /// </summary>
        public void FireMsgInnerControlEvent(MsgInnerControlEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.MsgInnerControlEvent(e);
            }
        }
        #endregion

        #region 动态表单本身页头更改事件
        /// <summary>
        /// Each plug-in may change the form title through the same e, so the last plug-in in the
        /// list to set it decides the result.
        /// </summary>
        public void FireGetFormTitle(GetFormTitleEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.GetFormTitle(e);
            }
        }
        #endregion

        #region 接口的二期功能
        /// <summary>
        /// 触发操作后事件
        /// </summary>
        /// <param name="e"></param>
        public void FireAfterWebApiOperation(AfterWebApiOperationArgs e)
        {
            // Assigns each element straight to IWebApiOperationPlugIn without a cast, which
            // compiles only because the element type converts to that interface.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IWebApiOperationPlugIn plugin = this.PlugIns[i];
                plugin.OnAfterWebApiOperation(e);
            }
        }
        /// <summary>
        /// 触发操作前事件
        /// </summary>
        /// <param name="e"></param>
        public void FireBeforeWebApiOperation(AfterWebApiOperationArgs e)
        {
            // Takes AfterWebApiOperationArgs, the same argument type as FireAfterWebApiOperation,
            // and passes it to OnBeforeWebApiOperation.
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IWebApiOperationPlugIn plugin = this.PlugIns[i];
                plugin.OnBeforeWebApiOperation(e);
            }
        }
        #endregion

        #region 单据转换枚举事件
        /// <summary>
        /// Folds the template lists returned by the plug-ins into a single result instead of only
        /// notifying them.
        /// </summary>
        public List<EnumItem> FireGetValidNoteTemplates(ValidNoteTemplatesEventArgs e)
        {
          // Starting from e.Items means that with no plug-ins, or when every plug-in returns null,
          // the caller gets e.Items back.
          List<EnumItem> blank = e.Items;
            List<EnumItem> modifyItems = null;
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                modifyItems = plugin.GetValidNoteTemplates(e);
                // The last non-null return wins: if A returns [T1], B returns null and C returns
                // [T2], the result is [T2] and A's list is dropped. e.Items is not updated here,
                // so each plug-in is passed the e it started with, not the list chosen so far.
                if (modifyItems != null) blank = modifyItems;
            }
            return blank;
        }
        /// <summary>
        /// 取全部的有效模板
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public List<EnumItem> FireGetValidNoteTemplatesAll(ValidNoteTemplatesEventArgs e)
        {
            // Same folding as FireGetValidNoteTemplates, but calls GetValidNoteTemplatesAll and
            // falls back to e.Items when no plug-in returns a list.
            List<EnumItem> blank = e.Items;
            List<EnumItem> modifyItems = null;
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                INotePrintPlugIn plugin = this.PlugIns[i] as INotePrintPlugIn;
                modifyItems = plugin.GetValidNoteTemplatesAll(e);
                if (modifyItems != null) blank = modifyItems;
            }
            return blank;
        }
        #endregion
        /// <summary>
        /// Sends the entry-sum argument to every plug-in in order, so a total one plug-in writes
        /// into e can be replaced by a later one.
        /// </summary>
        public void FireOnEntrySum(EntrySumEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnEntrySum(e);
            }
        }
        #region 发邮件
        /// <summary>
        /// Lets each plug-in set up the mail-sending service through the shared argument, in list
        /// order.
        /// </summary>
        public void FireOnInitializeSendMailService(InitializeSendMailServiceEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnInitializeSendMailService(e);
            }
        }

        /// <summary>
        /// Called on every plug-in before mail is sent, with no early exit, so all of them see the
        /// same e.
        /// </summary>
        public void FireOnBeforeSendMailService(BeforeSendMailServiceEventArgs e)
        {
            for (int i = 0; i < this.PlugIns.Count; i++)
            {
                IDynamicFormViewPlugIn plugin = this.PlugIns[i];
                plugin.OnBeforeSendMailService(e);
            }
        }
        #endregion
    }
}
