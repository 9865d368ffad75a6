/*
 * Keeps an ordered list of plug-ins of type T for one context and form view, with methods that
 * insert, append and remove entries. Initialize reads two logging parameters once per proxy. When
 * plug-in log tracing is on and the proxy is a bill view or bill model proxy, it places a log
 * plug-in at both ends of the list. PlugIns returns the live list, not a copy, so callers change
 * the proxy's own list.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.LogPlatform;
using Kingdee.BOS.Core.PlugInProxy;
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.PlugInProxy
{
    public abstract class AbstractPlugInProxy<T> : IPlugInProxy<T>, IPlugInProxy
        where T : class
    {
        public List<T> PlugIns
        {
            get
            {
                return this.plugIns;
            }
        }

        public Context Ctx { get; set; }

        public IDynamicFormView View { get; set; }

        /// <summary>
        /// Ctx and View are stored before the null check, so a call with a null argument still
        /// replaces them and leaves tracing off.
        /// </summary>
        public virtual void Initialize(Context ctx, IDynamicFormView view)
        {
            this.Ctx = ctx;
            this.View = view;
            // Reset on every call. On a repeat call initializeFlag is already set and the
            // parameters are not read again, so this stays false and the method returns at the
            // tracing check below.
            this.PlugInLogTraceEnabled = false;
            if (ctx == null || view == null)
            {
                return;
            }
            if (!this.initializeFlag)
            {
                this.InitializeParameters(view);
                this.initializeFlag = true;
            }
            if (!this.PlugInLogTraceEnabled)
            {
                return;
            }
            // Any log plug-ins already in the list are dropped first, wherever they sit.
            this.plugIns.RemoveAll((T o) => o is ILogPlugIn);
            // Only bill view and bill model proxies get the log plug-in; any other proxy keeps its
            // list without one.
            if (!(this is BillViewPlugInProxy) && !(this is BillModelPlugInProxy))
            {
                return;
            }
            // The log plug-in is created through TypesContainer from its assembly-qualified type
            // name.
            AbstractDynamicFormPlugIn innerPlugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>("Kingdee.BOS.Business.PlugIn.LogPlatform.LogBillPlugIn,Kingdee.BOS.Business.PlugIn");
            innerPlugIn.SetContext(ctx, view);
            innerPlugIn.SetIsLogBasicInfo(this.IsLogBasicInfo);
            // The same instance goes in first and last: [A, B] becomes [L, A, B], then [L, A, B,
            // L]. If the instance is not a T, the as-cast gives null and RegisterPlugIn skips it.
            this.RegisterPlugIn((object)innerPlugIn as T, 0);
            this.RegisterPlugIn((object)innerPlugIn as T, -1);
        }

        /// <summary>
        /// Ctx must already be set, because both parameter reads use it; Initialize assigns Ctx
        /// before calling this.
        /// </summary>
        protected void InitializeParameters(IDynamicFormView view)
        {
            IResourceServiceProvider serviceProvider = view.BillBusinessInfo.GetForm().GetForgaldeRoProvider(false);
            ISysParamterService sysParamterService = (ISysParamterService)serviceProvider.GetService(typeof(ISysParamterService));
            this.PlugInLogTraceEnabled = sysParamterService.GetPlugInLogEnabled(this.Ctx);
            this.IsLogBasicInfo = sysParamterService.GetIsLogBasicInfo(this.Ctx);
        }

        public bool PlugInLogTraceEnabled { get; set; }

        public bool IsLogBasicInfo { get; set; }

        /// <summary>
        /// A negative index, or one at or past the end, appends the items. Any other index inserts
        /// them in order from that position: [A, B, C] with [X, Y] at 1 gives [A, X, Y, B, C]. A
        /// null or empty list changes nothing.
        /// </summary>
        public virtual void RegisterPlugIns(List<T> list, int index = -1)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }
            if (index <= -1 || index >= this.plugIns.Count)
            {
                this.plugIns.AddRange(list);
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                this.plugIns.Insert(index + i, list[i]);
            }
        }

        /// <summary>
        /// Uses the same index rule as RegisterPlugIns; a null plug-in is ignored.
        /// </summary>
        public virtual void RegisterPlugIn(T plugIn, int index = -1)
        {
            T t = plugIn;
            if (t == null)
            {
                return;
            }
            if (index <= -1 || index >= this.plugIns.Count)
            {
                this.plugIns.Add(t);
                return;
            }
            this.plugIns.Insert(index, t);
        }

        /// <summary>
        /// List.Remove drops only the first match, so a plug-in registered twice, like the log
        /// plug-in, keeps its later entry.
        /// </summary>
        public virtual void RemovePlugIn(T plugIn)
        {
            this.plugIns.Remove(plugIn);
        }

        /// <summary>
        /// Set after the first parameter read and never cleared; stays false while Initialize is
        /// given a null context or view.
        /// </summary>
        protected bool initializeFlag;

        protected List<T> plugIns = new List<T>();

        private const string LogBillPlugInType = "Kingdee.BOS.Business.PlugIn.LogPlatform.LogBillPlugIn,Kingdee.BOS.Business.PlugIn";
    }
}
