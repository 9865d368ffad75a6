/*
 * Event data for checks before metadata is saved; a plug-in can set Cancel and return its results
 * in CheckResultes.
 */
using System;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn.Args
{
    public class BeforeSaveMetadataArgs : EventArgs
    {
        public Context Context { get; set; }

        public bool Cancel { get; set; }

        public PropertyCheckResult CheckResultes { get; set; }

    }
}
