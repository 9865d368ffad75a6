/*
 * When the list toolbar item LButton is clicked, the license is checked and the
 * SYNEVO_SettlementFiltering dynamic form opens. When that form returns data, a message reports
 * how many streets got settlement bills and the list is refreshed.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace SYNEVO.DANGAN.ReportPlugIN
{
    [HotUpdate]
    [Description("表单插件,打开定制结算单日期选择动态表单")]
    public class GeneratingDocuments : AbstractListPlugIn
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (!LicVerify.LicScheduler.LicVerify())
                throw new Exception("lic过期");
            // The bar item key is compared case-sensitively.
            if (e.BarItemKey.Equals("LButton"))
            {
                DynamicFormShowParameter parameters = new DynamicFormShowParameter();
                parameters.FormId = "SYNEVO_SettlementFiltering";
                this.View.ShowForm(parameters, r =>
                {
                    object obj = r.ReturnData;
                    // A form closed without returned data leaves the list unchanged. A returned
                    // count of 0 is not null, so the message still appears.
                    if (obj != null)
                    {
                        this.View.ShowMessage(string.Format("共生成{0}个街道的费用结算单！", obj));
                        this.View.Refresh();
                    }
                });
            }
        }
    }
}
