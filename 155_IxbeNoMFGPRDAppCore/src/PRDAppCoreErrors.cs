// IxbeNo.MFG.PRD.App.Core: the refusals of the PRD application services. A member refuses when its work is an engine
// that stands in no file of the tree (scheduling, matching, backflush computation, bill conversion ...), or when no
// caller in the tree calls it; the message says which, so a caller that reaches it fails with a plain reason.
using System;

namespace IxbeNo.MFG.PRD.App.Core
{
    public static class PRDAppCoreErrors
    {
        /// <summary>
        /// What the serial-number reads lack: they are reached only through 022's MFGServiceImpl, which hands them on for
        /// BD's serial services, and the callers of those (the ones that read the rows) are in no part.
        /// </summary>
        public const string SerialCallersNotInTree = "the columns that the serial-number callers read (reached only through 022's pass-through for BD's serial services, whose callers are in no part)";

        /// <summary>The member's work is an engine that no file of the tree holds.</summary>
        public static NotSupportedException EngineNotInTree(string member, string engine)
        {
            return new NotSupportedException(string.Format("{0}: the {1} engine is not in the tree (IxbeNo.MFG.PRD.App.Core has no source for it).", member, engine));
        }

        /// <summary>No caller in the tree calls the member.</summary>
        public static NotSupportedException NoCaller(string member)
        {
            return new NotSupportedException(string.Format("{0}: no caller in the tree calls this member, so it has no body.", member));
        }

        /// <summary>A called member whose table layout or rule stands in no file of the tree.</summary>
        public static NotSupportedException NotInTree(string member, string what)
        {
            return new NotSupportedException(string.Format("{0}: {1} stands in no file of the tree, so IxbeNo.MFG.PRD.App.Core has no body for it.", member, what));
        }
    }
}
