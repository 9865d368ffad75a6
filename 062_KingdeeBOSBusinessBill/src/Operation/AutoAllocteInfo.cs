/*
 * Opens the automatic allocation scheme form for the current base data type. ExecuteOperation
 * first stores a form id in baseDataTypeId. IsHadBaseDataPolicy then uses that id to check for
 * control-policy rows created by the current organization. With no such row the operation shows a
 * warning and stops. Otherwise it looks up a scheme created by the current user for that type and
 * opens it for editing, or opens a new scheme for adding if none is found. Both paths end by
 * returning the base operation's result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Validation;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 跳转到自动分配方案
    /// </summary>
    [Description("跳转到自动分配方案")]
    public class AutoAllocteInfo : AbstractDynamicFormOperationExt
    {
        //基础资料TYPEID
        private string baseDataTypeId = "";
        /// <summary>
        /// Returns true only when at least one row in T_ORG_BDCtrlPolicy matches both the current
        /// organization id and baseDataTypeId. It reads baseDataTypeId as a field, so
        /// ExecuteOperation must set that field before the call.
        /// </summary>
        private bool IsHadBaseDataPolicy()
        {
            string sql = "select COUNT(1) as count from T_ORG_BDCtrlPolicy where FCREATEORGID=@FCreateOrgId and FBASEDATATYPEID=@FBaseDataTypeId";
            List<SqlParam> parameter = new List<SqlParam>();
            parameter.Add(new SqlParam("@FCreateOrgId", KDDbType.Int64, this.View.Context.CurrentOrganizationInfo.ID));
            parameter.Add(new SqlParam("@FBaseDataTypeId", KDDbType.AnsiString, baseDataTypeId));
            using (IDataReader dr = DBServiceHelper.ExecuteReader(this.View.Context, sql, parameter))
            {
                if (dr.Read())
                {
                    // COUNT(1) yields a single row, so one Read is enough; the value is converted
                    // through its string form. For example, a count of 2 returns true, while 0
                    // falls through to false.
                    int count = Convert.ToInt32(dr["count"].ToString());
                    if (count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            //获取formId
            if (this.View.BillBusinessInfo != null)
            {
                // When bill business info is present, its form id is used as the base data type;
                // otherwise the view's own form id is used.
                baseDataTypeId = this.View.BillBusinessInfo.GetForm().Id;
            }
            else
            {
                baseDataTypeId = this.View.BusinessInfo.GetForm().Id;
            }
            if (!IsHadBaseDataPolicy())
            {
                string msg = ResManager.LoadKDString("没有当前组织【{0}】为创建组织的基础资料控制策略，请通知系统管理员！", "002012030030538", SubSystemType.BASE);
                msg = string.Format(msg, this.View.Context.CurrentOrganizationInfo.Name);
                this.View.ShowWarnningMessage(msg, "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                // The warning is advisory only: no scheme form opens, and the base result is still
                // returned.
                return base.ExecuteOperation();
            }
            //跳转到自动分配方案。
            BillShowParameter param = new BillShowParameter();
            param.FormId = "ORG_AutoAllocInfo";
            // The form starts in add mode and is switched to EDIT below only if an existing scheme
            // is found.
            param.Status = OperationStatus.ADDNEW;
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // If the user created several schemes for this type, only the first row read is used.
            string sql = "select FID from T_ORG_AUTOALLOCSCHEME where FOBJECTTYPEID=@FBase and FCREATERID=@FCreaterId";
            List<SqlParam> parameter = new List<SqlParam>();
            parameter.Add(new SqlParam("@FBase", KDDbType.AnsiString, baseDataTypeId));
            parameter.Add(new SqlParam("@FCreaterId", KDDbType.Int64, this.View.Context.UserId));
            using (IDataReader reader = DBServiceHelper.ExecuteReader(this.View.Context, sql, parameter))
            {
                if (reader.Read())
                {
                    // Setting the found FID as the primary key, together with the EDIT status,
                    // opens that existing scheme.
                    param.PKey = reader["FID"].ToString();
                    param.Status = OperationStatus.EDIT;
                }
                reader.Close();
            }
            this.View.ShowForm(param);
            return base.ExecuteOperation();

        }
        public override IFormOperation GetNewInstance()
        {
            return new AutoAllocteInfo();
        }
    }
}
