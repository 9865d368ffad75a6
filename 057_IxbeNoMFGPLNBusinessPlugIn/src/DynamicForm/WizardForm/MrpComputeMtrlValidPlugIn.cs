/*
 * Wizard form plug-in that sets the model field FMtrlUnAuditedValid to true each time the form
 * loads.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
	/// <summary>
	/// 计划运算向导未审核物料检查插件
	/// </summary>
	[Description("计划运算向导未审核物料检查插件")]
	public class MrpComputeMtrlValidPlugIn : AbstractWizardFormPlugIn
	{
		public override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
            // Set after the base load, so this is the value the wizard opens with.
            this.View.Model.SetValue("FMtrlUnAuditedValid", true);
        }
	}
}
