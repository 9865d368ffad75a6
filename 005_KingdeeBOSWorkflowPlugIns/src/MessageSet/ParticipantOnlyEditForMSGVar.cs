/*
 * Uses the base receiver designer unchanged; only, after the base PreOpenForm runs, its members
 * are read from and saved to the parent session key "Var_Members".
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.MessageSet
{
    [Description("参与人变量接收人设计器插件")]
    public class ParticipantOnlyEditForMSGVar : ParticipantOnlyEditForMSG
    {
        /// <summary>
        /// 打开前
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            this.MembersSessionName = "Var_Members";
        }
    }
}
