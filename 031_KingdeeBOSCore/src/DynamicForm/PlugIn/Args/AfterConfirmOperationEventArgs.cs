/*
 * Reports the outcome of a confirm interaction: the affected ids, the returned FormResult and
 * InteractionResult, and optionally the form operation behind it.
 */
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata.FormElement;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class AfterConfirmOperationEventArgs : EventArgs
    {
        /// <summary>
        /// With this constructor formOperation stays null.
        /// </summary>
        public AfterConfirmOperationEventArgs(IEnumerable<Object> ids, FormResult formResult, IInteractionResult result)
        {
            // The ids are stored in DataEntities, which has a public setter, unlike the other
            // three properties.
            this.DataEntities = ids;
            this.FormResult = formResult;
            this.InteractionResult = result;
        }

        /// <summary>
        /// The fromOpeation parameter is stored in formOperation.
        /// </summary>
        public AfterConfirmOperationEventArgs(IEnumerable<Object> ids, FormResult formResult, IInteractionResult result, FormOperation fromOpeation)
        {
            this.DataEntities = ids;
            this.FormResult = formResult;
            this.InteractionResult = result;
            this.formOperation = fromOpeation;
        }

        /// <summary>
        /// 单据体主键
        /// </summary>
        public IEnumerable<Object> DataEntities { get; set; }

        /// <summary>
        /// 交互返回的FormResult
        /// </summary>
        public FormResult FormResult { get; private set; }

        /// <summary>
        /// 交互获得的InteractionResult
        /// </summary>
        public IInteractionResult InteractionResult { get; private set; }

        /// <summary>
        /// Set only by the four-argument constructor, and read-only after that.
        /// </summary>
        public FormOperation formOperation { get; private set; }
    }
}
