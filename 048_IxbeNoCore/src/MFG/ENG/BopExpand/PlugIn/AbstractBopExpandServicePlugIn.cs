/*
 * Base class for BOP expansion service plug-ins. It keeps the context, the expansion bill data
 * object and the expansion option, and provides empty virtual hooks so that a subclass overrides
 * only the events it handles.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.ENG.BopExpand.PlugIn.Args;
using IxbeNo.Core.MFG.ENG.ParamOption;

namespace IxbeNo.Core.MFG.ENG.BopExpand.PlugIn
{
    public class AbstractBopExpandServicePlugIn : IBopExpandServicePlugIn
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }

        public BopExpandOption BopExpandOption { get; private set; }

        public DynamicObject BopExpandBillDataObject { get; private set; }

        /// <summary>
        /// This is the only place the three privately set properties are assigned.
        /// </summary>
        private void SetContext(Context ctx, DynamicObject bopExpandDataObject, BopExpandOption option)
        {
            Context = ctx;
            BopExpandBillDataObject = bopExpandDataObject;
            BopExpandOption = option;
        }

        public virtual void InitializeContext(EventArgs e) { }

        public virtual void AfterBomExpand(AfterBopBomExpandEventArgs e) { }

        public virtual void BeforeCreateExpandResult(BeforeBopCreateResultRowEventArgs e) { }

        public virtual void AfterCreateExpandResult(AfterBopCreateResultRowEventArgs e) { }
    }
}
