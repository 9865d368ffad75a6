/*
 * Provides empty base classes for two kinds of warning plug-ins. The message plug-in receives
 * metadata and an optional parent view through SetContext and then gets hook calls for processing,
 * merging, previewing and light-app messages; the service plug-in receives a Context and a warning
 * helper and forwards most of its properties to that helper. Subclasses override only the hooks
 * they need, since every hook does nothing by default.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Warn.Enums;
using Kingdee.BOS.Core.Warn.Message;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.PlugIn
{
    public abstract class AbstractWarnMessagePlugIn : IWarnMessagePlugIn, IWarnLightAppMessagePlugIn
    {
        public BusinessInfo WarnObjectBusinessInfo { get; private set; }

        public BusinessInfo WarnDataSourceBusinessInfo { get; private set; }

        public BusinessInfo WarnSolutionBusinessInfo { get; private set; }

        public bool IsAllowBatch { get; private set; }

        public IDynamicFormView ParentView { get; private set; }

        public bool IsRunForLightApp { get; private set; }

        public Context Context { get; private set; }

        /// <param name="parentView">约定的信息提醒平台界面，如果是这个页面，则一定存在</param>
        public void SetContext(Context ctx, BusinessInfo warnObjectBusinessInfo, BusinessInfo warnDataSourceBusinessInfo, BusinessInfo warnSolutionBusinessInfo, IDynamicFormView parentView)
        {
            // This must run before any hook reads these properties; their setters are private and
            // only assigned here.
            WarnObjectBusinessInfo = warnObjectBusinessInfo;
            WarnDataSourceBusinessInfo = warnDataSourceBusinessInfo;
            WarnSolutionBusinessInfo = warnSolutionBusinessInfo;
            Context = ctx;
            ParentView = parentView;
            // No parent view means the plug-in runs for a light app rather than inside the warning
            // platform page, so IsRunForLightApp follows from the view alone.
            IsRunForLightApp = ParentView == null;
        }

        /// <summary>
        /// Before to do Warn Message
        /// </summary>
        public virtual void BeforeProcessWarnMessage(Args.BeforeProcessWarnMessageEventArgs e) { }

        public virtual void ProcessWarnMessage(Args.ProcessWarnMessageEventArgs e)
        {
        }

        public virtual void ShowMergeMessage(Args.ShowMergeMessageEventArgs e) { }
        /// <summary>
        /// 信息提醒 预览 
        /// </summary>
        public virtual void ShowWarnMessage(Args.ShowWarnMessageEventArgs e) { }

        public virtual bool IsBatch => false;

        public virtual void BeforeProcessLigthAppMessage(Args.BeforeProcessLightAppMessageEventArgs e) { }
        public virtual void OnProcessLigthAppWarnMessage(Args.ProcessLightAppMessageEventArgs e)
        {
        }
        public virtual void AfterProcessLigthAppWarnMessage(Args.AfterProcessLightAppMessageEventArgs e) { }
    }

    public abstract class AbstractWarnServicePlugIn : IWarnServicePlugIn
    {
        /// <summary>
        /// Each of these getters reads WarnHelper at call time, so they throw a
        /// NullReferenceException until SetContext has supplied a helper.
        /// </summary>
        public BusinessInfo WarnObjectBusinessInfo
        {
            get => WarnHelper.WarnObjectBusinessInfo;
        }

        public BusinessInfo WarnDataSourceBusinessInfo => WarnHelper.WarnDataSourceMetadata.BusinessInfo;

        public BusinessInfo WarnSolutionBusinessInfo => WarnHelper.WarnSolutionBusinessInfo;

        public Context Context { get; private set; }

        public Util.IWarnHelper WarnHelper { get; private set; }


        public bool IsDataSourceReport => WarnHelper.IsDataSourceReport;

        /// <summary>
        /// The setter writes through to the helper, so a new list is seen by any other code sharing
        /// that helper instance.
        /// </summary>
        public List<string> WarnDataKeyValueFieldNames
        {
            get => WarnHelper.WarnDataKeyValueFieldNames;
            set
            {
                WarnHelper.WarnDataKeyValueFieldNames = value;
            }
        }

        /// <summary>
        /// Stores the helper that every delegated property reads; calling it again swaps the helper
        /// for all of them at once.
        /// </summary>
        public void SetContext(Context ctx, Util.IWarnHelper warnHelper)
        {
            Context = ctx;
            WarnHelper = warnHelper;
        }

        public virtual void ExcuteWarnParse(Args.ExcuteWarnParseEventArgs e) { }
        public virtual void BeforeParseWarnMessage(Args.BeforeParseWarnMessageEventArgs e) { }
        public virtual void AfterParseWarnMessage(Args.AfterParseWarnMessageEventArgs e) { }
        public virtual void AfterWarnConditionParse(Args.AfterWarnConditionParseArgs e) { }
        public virtual void BeforeSendWarnMessage(Args.BeforeSendWarnMessageEventArgs e) { }
        public virtual void AfterSendWarnMessage(Args.AfterSendWarnMessageEventArgs e) { }

        public virtual void BeforeBuildMessageItem(Args.BeforeBuildMessageItemEventArgs e) { }

        public virtual void AfterBuildMessageItem(Args.AfterBuildMessageItemEventArgs e) { }

    }
}
