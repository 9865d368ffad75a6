// IxbeNo.HR.ORG.App.Core (part 163): the HR organisation service that 071's MobileLoginSvrHelper loads by name on each
// mobile login ("IxbeNo.HR.ORG.App.Core.MobileService.GetUserStaffInfo"), with only that member.
using System;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;

namespace IxbeNo.HR.ORG.App.Core
{
    public class MobileService
    {
        /// <summary>
        /// The signed-in user's first linked staff as "staff id;department id;use organisation id" (the order is chosen
        /// here), read as 022's CommonService.GetUserLinkInfo reads the link: user (FTYPE '1') to employee by
        /// FLINKOBJECT, employee to staff, the staff not forbidden and audited. Empty when the user has no such staff.
        /// </summary>
        public static string GetUserStaffInfo(Context ctx)
        {
            string sql = @"SELECT T.FSTAFFID,T.FDEPTID,T.FUSEORGID FROM T_SEC_USER R
            INNER JOIN T_HR_EMPINFO C ON R.FLINKOBJECT=C.FPERSONID AND R.FTYPE='1' INNER JOIN T_BD_STAFF T ON C.FID=T.FEMPINFOID AND T.FFORBIDSTATUS='A' AND T.FDOCUMENTSTATUS='C'
            WHERE R.FUSERID = @USERID ORDER BY T.FSTAFFID";
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, new SqlParam("@USERID", KDDbType.Int64, ctx.UserId)))
            {
                if (!reader.Read())
                {
                    return string.Empty;
                }
                return string.Join(";", Convert.ToString(reader[0]), Convert.ToString(reader[1]), Convert.ToString(reader[2]));
            }
        }
    }
}
