/*
 * Passes one message view event to a list of view plug-ins. Each plug-in receives the same
 * arguments and the form view given at construction.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.MessageCenter.Plugin.Arg;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter.Plugin
{
    public class MessageViewPlugInProxy
    {
        private List<AbstractMessageViewPlugIn> _plugIns;

        private IDynamicFormView _view;

        public MessageViewPlugInProxy(List<AbstractMessageViewPlugIn> plugIns, IDynamicFormView view)
        {
            this._plugIns = plugIns;
            this._view = view;
        }

        public void FireCustomMessageView(MessageViewEventArgs messageViewEventArgs)
        {
            // Plug-ins run in list order and share one args object, so later ones see changes made
            // by earlier ones.
            foreach (AbstractMessageViewPlugIn plugIn in this._plugIns)
            {
                plugIn.CustomMessageView(messageViewEventArgs, this._view);
            }
        }
    }
}
