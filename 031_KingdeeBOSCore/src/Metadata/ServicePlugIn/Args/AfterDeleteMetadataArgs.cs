/*
 * Event arguments carrying a business metadata object and a Context.
 */
using System;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    public class AfterDeleteMetadataArgs : EventArgs
    {
        public AbstractBusinessMetadata Metadata { get; set; }

        public Context Context { get; set; }
    }
}
