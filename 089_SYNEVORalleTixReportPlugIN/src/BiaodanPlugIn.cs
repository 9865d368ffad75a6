/*
 * Handles a toolbar button on a bill form that, after the user confirms, clears the FOPENID of the
 * student whose key is the form's current record, then reports success and reloads the view.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SYNEVO.RalleTix.ReportPlugIN
{
    [HotUpdate]
    [Description("表单插件")]   
    public class BiaodanPlugIn : AbstractBillPlugIn
    {
       
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (e.BarItemKey.Equals("SYNEVO_Relieve"))
            {
                // The update runs inside the dialog callback, so nothing changes unless the user
                // presses OK; Cancel just closes the dialog.
                this.View.ShowMessage("是否确认解绑微信？", Kingdee.BOS.Core.DynamicForm.MessageBoxOptions.OKCancel, (result) =>
                {

                    if (result == Kingdee.BOS.Core.DynamicForm.MessageBoxResult.OK)
                    {
                        string PK = this.View.Model.GetPKValue().ToString();
                        string sqls= "update T_PX_StudentsInfo set FOPENID='' where FSTUDENTID=@FSTUDENTID";
                        List<SqlParam> paras = new List<SqlParam> { new SqlParam("@FSTUDENTID", KDDbType.Int64, PK) };
                        int bt = Kingdee.BOS.ServiceHelper.DBServiceHelper.Execute(this.Context, sqls, paras);
                        // Execute returns the affected row count, so zero rows (no matching
                        // student) gives no message and no refresh.
                        if (bt>0)
                        {
                            this.View.ShowMessage("解绑成功！");
                            this.View.Refresh();                       
                        }                      
                    }
                });
            }
        }
    }
}
