/*
 * A report plugin whose only logic, run as the report form is about to open, calls the base
 * pre-open handling and then checks the "SC" feature against the session's context; it keeps no
 * state.
 */
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.VerificationHelper.Verifiers;

namespace IxbeNo.FIN.SC.Report.PlugIn
{
    /// <summary>
    /// 内部利息统计表插件
    /// </summary>
    [Description("内部利息统计表")]
    public class InterestStatist : AbstractSysReportPlugIn
    {
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // The check comes after the base call, so the base pre-open steps run first; it uses
            // the context carried by e.
            FeatureVerifier.CheckFeature(e.Context, "SC");
        }
    }
}
