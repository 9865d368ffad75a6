/*
 * Adapts workflow elements to the kernel's interfaces. ActionEventWrap implements IActionEvent for
 * one ActionEvent. Each of its three execution calls builds a fresh ActionEventContext from the
 * kernel's MapStateContext and forwards to the matching public entry point, so no context is
 * shared between calls. ElementWrap only declares an abstract Variables collection.
 */
using System.Collections.ObjectModel;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Kernel.Enum;

namespace Kingdee.BOS.Workflow.Elements.Wrappers
{
    public abstract class ElementWrap
    {
        public abstract Collection<Variable> Variables { get; protected set; }
    }

    public class ActionEventWrap : IActionEvent
    {
        private ActionEvent _actionEvent;

        public ActionEventWrap(ActionEvent ae)
        {
            _actionEvent = ae;
        }

        public int ActionEventId
        {
            get { return _actionEvent.ActionEventId; }
        }

        public void Execute(MapStateContext ctx)
        {
            var context = new ActionEventContext();
            context.InitializeContext(ctx);
            _actionEvent.ExecuteActionEvent(context);
        }

        public void ExecuteAfterIdled(MapStateContext ctx)
        {
            var context = new ActionEventContext();
            context.InitializeContext(ctx);
            _actionEvent.ExecuteActionEventAfterWakeup(context);
        }

        public void PreExecute(MapStateContext ctx)
        {
            var context = new ActionEventContext();
            context.InitializeContext(ctx);
            _actionEvent.PreExecuteActionEvent(context);
        }

        /// <summary>
        /// Returns false for actions that do not implement IActionMessage; otherwise the action
        /// decides the type check itself.
        /// </summary>
        public bool IsMessageType(MapStateContext ctx, ActionMessageType type)
        {
            bool r = false;
            if (_actionEvent is IActionMessage)
            {
                IActionMessage aem = _actionEvent as IActionMessage;
                if (aem != null)
                {
                    r = aem.IsMessageType(ctx, type);
                }
            }
            return r;
        }
    }
}
