/*
 * Event data given to plug-ins after metadata is saved: the saved metadata and the call context.
 */
using System;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    public class AfterSaveMetadataArgs : EventArgs
    {
        public AbstractBusinessMetadata Metadata { get; set; }

        public Context Context { get; set; }
    }
}
