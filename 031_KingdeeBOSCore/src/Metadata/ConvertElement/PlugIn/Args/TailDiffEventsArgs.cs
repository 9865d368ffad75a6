/*
 * Event arguments raised before and after tail-difference handling in a conversion between a
 * source and a target business form. Both classes take the same context, form metadata,
 * tail-difference policy, target data entity set, entry map and difference type, and expose them
 * read-only. Only the before-event adds a settable Cancel flag.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    public class AfterTailDiffEventArgs : EventArgs
    {
        /// <summary>
        /// Parameter names differ from the property names: configuration becomes
        /// TailDiffPolicyElement and result becomes TargetExtendedDataEntities.
        /// </summary>
        public AfterTailDiffEventArgs(
            Context ctx,
            BusinessInfo sourceBusinessInfo, 
            BusinessInfo targetBusinessInfo,
            ConvertTailDiffPolicyElement configuration,
            ExtendedDataEntitySet result,
            Dictionary<DynamicObject, IEnumerable<DynamicObject>> tsEntryObjects,
            TailDiffType tailDiffType)
        {
            this.Context = ctx;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.TargetBusinessInfo = targetBusinessInfo;
            this.TargetExtendedDataEntities = result;
            this.TailDiffPolicyElement = configuration;
            this.TSEntryObjects = tsEntryObjects;
            this.TailDiffType = tailDiffType;
        }

        public TailDiffType TailDiffType { get; private set; }

        /// <summary>
        /// Maps each DynamicObject key to a sequence of DynamicObjects, as passed in. The setter is
        /// private, but the dictionary is the caller's instance and stays mutable.
        /// </summary>
        public Dictionary<DynamicObject, IEnumerable<DynamicObject>> TSEntryObjects { get; private set; }
        public ConvertTailDiffPolicyElement TailDiffPolicyElement { get; private set; }
        public Context Context { get; private set; }
        public BusinessInfo SourceBusinessInfo { get; private set; }
        public BusinessInfo TargetBusinessInfo { get;private set; }
        public ExtendedDataEntitySet TargetExtendedDataEntities { get; private set; }
    }

    public class BeforeTailDiffEventArgs : EventArgs
    {
        public BeforeTailDiffEventArgs(
            Context ctx,
            BusinessInfo sourceBusinessInfo, 
            BusinessInfo targetBusinessInfo,
            ConvertTailDiffPolicyElement configuration,
            ExtendedDataEntitySet result,
            Dictionary<DynamicObject, IEnumerable<DynamicObject>> tsEntryObjects,
            TailDiffType tailDiffType)
        {
            this.Context = ctx;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.TargetBusinessInfo = targetBusinessInfo;
            this.TargetExtendedDataEntities = result;
            this.TailDiffPolicyElement = configuration;
            this.TSEntryObjects = tsEntryObjects;
            this.TailDiffType = tailDiffType;
            // Cancel is set to false explicitly, which matches its default, so handlers start from
            // a not-cancelled state.
            this.Cancel = false;
        }

        /// <summary>
        /// This is the only writable property, and the after-event class has no counterpart to it.
        /// </summary>
        public bool Cancel { get; set; }

        public TailDiffType TailDiffType { get; private set; }

        public Dictionary<DynamicObject, IEnumerable<DynamicObject>> TSEntryObjects { get; private set; }
        public ConvertTailDiffPolicyElement TailDiffPolicyElement { get; private set; }
        public Context Context { get; private set; }
        public BusinessInfo SourceBusinessInfo { get; private set; }
        public BusinessInfo TargetBusinessInfo { get; private set; }
        public ExtendedDataEntitySet TargetExtendedDataEntities { get; private set; }
    }
}
