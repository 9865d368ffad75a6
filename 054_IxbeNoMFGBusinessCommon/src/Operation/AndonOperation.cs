/*
 * Opens the mobile complex-alert form SFC_MobileComplexAlertEdit from a bill operation and passes
 * it an organization id. GetPreviousLoginOrgId looks up the user's row in T_SFC_USERRECENTDATA.
 * When the user has no row yet, it inserts one seeded with zeros. An org id of 0, whether missing
 * or seeded, makes the operation fall back to the current login organization. ExecuteOperation
 * returns false after showing the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
	/// <summary>
	/// 安灯操作管理
	/// </summary>
	public class AndonOperation : AbstractBillOperation
	{
		/// <summary>
		/// Each run gets a fresh instance, so no state carries over between invocations.
		/// </summary>
		public override IFormOperation GetNewInstance()
		{
			return new AndonOperation();
		}

		protected override bool ExecuteOperation()
		{
            // This is never set to true, so the operation reports false even after the form is
            // shown.
            bool isSuccess = false;
            Kingdee.BOS.Mobile.MobileShowParameter mobileParam
            = new Kingdee.BOS.Mobile.MobileShowParameter
            {
                FormId = "SFC_MobileComplexAlertEdit",
                OpenStyle = { ShowType = ShowType.Default },
                ParentPageId = View.PageId
            };
            // An org id of 0 means no recorded organization, so the current login organization is
            // sent instead under the OrgId key.
            var orgId = this.GetPreviousLoginOrgId(this.View.Context, this.View.Context.UserId);
            ((Dictionary<string, object>)mobileParam.CustomComplexParams)["OrgId"] = orgId == 0 ? this.View.Context.CurrentOrganizationInfo.ID : orgId;
            // The result callback is empty, and nothing happens when the alert form returns.
            View.ShowForm(mobileParam, new Action<FormResult>(result =>
            {
            }));
            return isSuccess;
		}
        /// <summary>
        /// 获取上次登录组织
        /// </summary>
        /// <returns></returns>
        private long GetPreviousLoginOrgId(Context ctx, long userId)
        {
            // Stays 0 when the user has no row or when FORGID is blank.
            long result = 0L;
            bool rowExist = false;
            string selectQuery = string.Format(@"SELECT FORGID FROM T_SFC_USERRECENTDATA WHERE FUSERID = @userId");
            List<SqlParam> param = new List<SqlParam> { new SqlParam("@userId", KDDbType.Int64, userId) };
            using (IDataReader reader = DBServiceHelper.ExecuteReader(ctx, selectQuery, param))
            {
                // Only the first matching row is read.
                if (reader.Read())
                {
                    rowExist = true;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(reader["FORGID"]))
                    {
                        result = Convert.ToInt64(reader["FORGID"]);
                    }
                }
            }

            // The new row stores FORGID as 0, so the next call finds the row but still gets 0 and
            // again falls back to the login organization.
            if (!rowExist)
            {
                string insertQuery = $@"INSERT INTO T_SFC_USERRECENTDATA(FUSERID,FWORKSHOPID,FINSKEYINFO,FINSRECORD,FPROKEYINFO,FPRORECORD,FORGID) VALUES(@userId,' ',0,0,0,0,0)";
                List<SqlParam> param1 = new List<SqlParam>();
                param1.Add(new SqlParam("@userId", KDDbType.Int64, userId));
                // ExecuteScalar runs the insert, and its return value is ignored.
                DBServiceHelper.ExecuteScalar<decimal>(ctx, insertQuery, 0, param1.ToArray());
            }
            return result;
        }
    }
}
