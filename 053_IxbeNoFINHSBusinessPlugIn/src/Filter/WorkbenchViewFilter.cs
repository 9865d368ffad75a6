/*
 * Filter plugin that points the common filter model at the HS_WorkbenchViewH5 form. When the
 * caller passes a "default" custom parameter, its accounting system, org and policy are used
 * instead of the base defaults. Year and period setting is overridden with an empty body, so this
 * form never writes year or period values.
 */
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
	[Description("工作台展示表单过滤条件插件")]
	public class WorkbenchViewFilter : AbstractHSFilter
	{
        private DynamicObject dy;
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            (this.Model as ICommonFilterModelService).FormId = "HS_WorkbenchViewH5";
        }

		protected override void SetYearNPeriod(string yearKey, string periodKey)
        {
        }

		protected override void SetDefaultValue()
        {
            // The "default" parameter is expected to be a DynamicObject carrying the three *_Id
            // values.
            object param = this.View.OpenParameter.GetCustomParameter("default");
            if (param != null)
            {
                this.dy = param as DynamicObject;
                base.View.Model.SetValue(FACCTGSYSTEMID, this.dy["AcctgSystemId_Id"]);
                base.View.Model.SetValue(FACCTGORGID, this.dy["ACCTGORGID_Id"]);
                base.View.Model.SetValue(FACCTPOLICYID, this.dy["ACCTPOLICYID_Id"]);
                // The field is cleared right after use, so the object is not held beyond this
                // call.
                this.dy = null;
            }
            else
            {
                // Without the parameter, the base defaults apply unchanged.
                base.SetDefaultValue();
            }
        }
	}
}
