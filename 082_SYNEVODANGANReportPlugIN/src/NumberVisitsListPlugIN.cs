/*
 * On each list initialization, checks the license and throws when the check fails, then refreshes
 * each matching archive's consultation count FCYCount from the access table.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Util;
using SYNEVO.LicVerify;
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Principal;

namespace SYNEVO.DANGAN.ReportPlugIN
{
    [HotUpdate]
    [Description("列表插件更新，档案查阅次数")]
    public class NumberVisitsListPlugIN:AbstractListPlugIn
    {

        public override void OnInitialize(InitializeEventArgs e)
        {
            if (!LicScheduler.LicVerify()) throw new Exception("lic过期");
            LoadDate();
        }


        private void LoadDate()
        {
            // The subquery counts every access row for the card, whatever its state; the A and Y
            // filters only choose which archives are updated, so any archive without such a row
            // keeps its old count.
            string strSql = @"/*dialect*/update T_SYNEVO_FilesManage set FCYCount=(select COUNT(*) from T_DA_ArchiveAccess where FDAIDCARD=t1.FDAIDCARD) from T_DA_ArchiveAccess t1,T_SYNEVO_FilesManage t2 where t1.FDAIDCARD = t2.FIDCARD and t1.FFORBIDSTATUS = 'A' and t1.FHANDLESTATES = 'Y'";
            DBUtils.Execute(this.Context, strSql);
        }

    }
}
