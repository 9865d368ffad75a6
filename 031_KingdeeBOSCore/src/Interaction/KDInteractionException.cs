/*
 * Signals that a business operation needs user interaction. The exception wraps the operate option
 * in a new InteractionContext, marks that option with an interaction flag for the sponsor, and
 * keeps the sponsor for whoever catches it.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Interaction
{
    [Serializable]
    public class KDInteractionException : KDBusinessException
    {
        /// <summary>
        /// Starts from a fresh OperateOption.Create() when the caller has no option of its own.
        /// </summary>
        public KDInteractionException(string sponsor)
            : this(OperateOption.Create(), sponsor)
        {
        }

        public KDInteractionException(OperateOption option, string sponsor)
            : base(string.Empty, string.Empty)
        {
            this.InteractionContext = new InteractionContext();
            this.InteractionContext.Option = option;
            OperateOptionExt.AddInteractionFlag(this.InteractionContext.Option, sponsor);
            this.Sponsor = sponsor;
        }

        public string Sponsor { get; set; }

        public InteractionContext InteractionContext { get; private set; }
    }
}
