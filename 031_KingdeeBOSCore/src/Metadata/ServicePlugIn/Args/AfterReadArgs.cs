/*
 * Carries no data; it only marks the AfterRead and OnLoadEmbedRefObject hooks.
 */
using System;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    public class AfterReadArgs : EventArgs
    {
        public AfterReadArgs()
        {
        }
    }
}
