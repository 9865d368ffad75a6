/*
 * After a bill is saved, the license is checked, and if the bill view was opened to add a new
 * record, FDatetime is stamped with the current time and that field is redrawn on screen.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;

namespace SYNEVO.DANGAN.ReportPlugIN
{
    [HotUpdate]
    [Description("表单插件，查阅预约")]

    public class CheckAppointments : AbstractBillPlugIn
    {

        public override void AfterSave(Kingdee.BOS.Core.Bill.PlugIn.Args.AfterSaveEventArgs e)
        {
            // A failed license check throws, so nothing below runs for that save.
            if (!LicVerify.LicScheduler.LicVerify())
                throw new Exception("lic过期");
            base.AfterBindData(e);
            // Only the add-new open status sets the stamp, so bills opened to edit or view keep
            // their stored FDatetime.
            if (this.View.OpenParameter.Status.Equals(OperationStatus.ADDNEW))  //判断是否是新增状态
            {
                // The time is written as text in year-month-day hour:minute form, so seconds are
                // dropped.
                this.View.Model.SetValue("FDatetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));    //向模型FDatetime字段赋值当前时间
                this.View.UpdateView("FDatetime");      //更新界面字段
            }
        }
    }
}
