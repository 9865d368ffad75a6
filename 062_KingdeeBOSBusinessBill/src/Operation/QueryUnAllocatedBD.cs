/*
 * Runs the unallocated-basic-data workflow for the current bill form, provided the login
 * organization is a creation organization of the form's control policy. It opens a report of
 * unallocated data in a new tab. When the report returns "Allocate", it reads the policy's check
 * fields and either opens the allocation progress form directly or first opens a modal check form.
 * From the check form it continues only if the session flag ShowAllocateForm is true. After
 * allocation, AfterAllocate may open a list filtered to the allocated records; otherwise the
 * affected ids are stored and the operation result is shown. Each step runs in a ShowForm
 * callback, and the steps share the _checkFields field.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Linq;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class QueryUnAllocatedBD : AbstractDynamicFormOperationExt
    {
        /// <summary>
        /// Set by GetCheckFields from the first matching policy row. If no row matches, the field
        /// keeps its previous value, which is null on a new instance.
        /// </summary>
        string _checkFields;
        public override IFormOperation GetNewInstance()
        {
            return new QueryUnAllocatedBD();
        }

        protected override IOperationResult ExecuteOperation()
        {
            var fo = this.View.BillBusinessInfo.GetForm();
            var allCreateOrgIds = OrganizationServiceHelper.GetBDPolicyCreateOrg(this.View.Context, fo.Id);
            var curOrgId = this.View.Context.CurrentOrganizationInfo.ID;
            // FirstOrDefault gives 0 for no match. For example, with creation orgs {100, 200} and
            // current org 300, the result is 0 and a warning is shown.
            var inCreateOrgId = allCreateOrgIds.Where(id => id == curOrgId).FirstOrDefault();
            if (inCreateOrgId == 0)
            {
                this.View.ShowWarnningMessage(String.Format(ResManager.LoadKDString("当前登录组织不是“{0}”控制策略的创建组织，请切换当前登录组织！", "002012030026758", SubSystemType.BOS), fo.Name));
                return null;
            }
            // Returns at once with null; the rest of the workflow runs later in form-close
            // callbacks.
            return ShowQueryUnAllocatedBDForm();
        }

        /// <summary>
        /// 打开查询未分配数据页面
        /// </summary>
        /// <returns></returns>
        private IOperationResult ShowQueryUnAllocatedBDForm()
        {
            var result = null as IOperationResult;
            var param = new SysReportShowParameter();
            // A new GUID page id makes each run open a separate report page.
            param.PageId = Guid.NewGuid().ToString();
            param.FormId = "ORG_QueryUnAllocatedBDRpt";
            param.CustomParams.Add("needAllocatingBD", this.View.BillBusinessInfo.GetForm().Id);
            param.CustomParams.Add("isShowProcessBar", "0");
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            this.View.ShowForm(param, (p) =>
            {
                // Only the return value "Allocate" continues the workflow; closing the report any
                // other way does nothing.
                if (p.ReturnData != null && Convert.ToString(p.ReturnData) == "Allocate")
                {
                    // Re-reads the check fields on each Allocate so the decision below uses the
                    // current policy.
                    GetCheckFields();
                    // Null, empty or whitespace check fields skip the check form and go straight
                    // to allocation.
                    if (string.IsNullOrWhiteSpace(_checkFields))
                    {
                        ShowAllocateForm();
                    }
                    else
                    {
                        var showParam = new BillShowParameter();
                        showParam.PKey = "";
                        showParam.FormId = "ORG_CheckBeforeAllocate";
                        showParam.OpenStyle.ShowType = ShowType.Modal;
                        showParam.CustomParams.Add("CheckFields", _checkFields);
                        showParam.Caption = this.View.BillBusinessInfo.GetForm().Name + ResManager.LoadKDString(" - 分配前检查", "002012030033659", SubSystemType.BOS);
                        showParam.CustomParams.Add("Type", "1");
                        showParam.CustomParams.Add("DataType", "1");
                        showParam.CustomParams.Add("SourceFormId", this.View.BillBusinessInfo.GetForm().Id);
                        // The current organization is passed, as a string, as the creation
                        // organization.
                        showParam.CustomParams.Add("CreateOrgId", this.View.Context.CurrentOrganizationInfo.ID.ToString());
                        showParam.CustomParams.Add("OrgFuncs", "");
                        this.View.ShowForm(showParam, (r) =>{
                            // The check form reports its outcome through the view session. A
                            // missing key or false leaves allocation unopened.
                            if (this.View.Session.ContainsKey("ShowAllocateForm") && (bool)(this.View.Session["ShowAllocateForm"]))
                            {
                                ShowAllocateForm();
                            }
                        });
                    }
                }
            });
            return result;
        }

        private void GetCheckFields()
        {
            var sqlscript = new StringBuilder();
            // Only FCheckFields is read from the single top row, so the LEFT JOIN to the
            // target-org entries does not change which value is used.
            sqlscript.AppendLine("SELECT top 1 t1.FCheckFields, t2.FTARGETORGID FROM T_ORG_BDCtrlPolicy t1 ");
            sqlscript.AppendLine("LEFT JOIN T_ORG_BDCTRLTORGENTRY t2 on t1.FPolicyID=t2.FPolicyID");
            sqlscript.AppendLine("JOIN T_META_BASEDATATYPE t3 on t1.FBaseDataTypeID=t3.FBaseDataTypeID");
            // Matches the base data type number to the bill form id and the policy's creation org
            // to the current organization, both as bound parameters.
            sqlscript.AppendLine("WHERE t3.FNUMBER= @FNumber and t1.FCreateOrgID=@FCreateOrgID and t3.FDATATYPE in (1,2) ");
            var sqlParams = new List<SqlParam>
            {
                new SqlParam("@FNumber", KDDbType.String, this.View.BillBusinessInfo.GetForm().Id),
                new SqlParam("@FCreateOrgID", KDDbType.Int64, this.View.Context.CurrentOrganizationInfo.ID)
            };
            using (IDataReader dataReader = DBServiceHelper.ExecuteReader(this.View.Context, sqlscript.ToString(), sqlParams))
            {
                if (dataReader.Read())
                {
                    _checkFields = dataReader["FCheckFields"] as string;
                }
            }
        }

        private Dictionary<long, string> destOrgIds;

        private void ShowAllocateForm()
        {
            var jsonParam = new JSONObject();
            jsonParam.Put("Enu_AllocateType", 3);
            var param = new DynamicFormShowParameter();
            param.FormId = "ORG_AllocateProgress";
            // The progress form gets its parameters from the session key "JSONParam", so the
            // session is set before ShowForm.
            this.View.Session["JSONParam"] = jsonParam;
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            this.View.ShowForm(param, (p) =>
            {
                var result = p.ReturnData as IOperationResult;
                // Runs only when the progress form returns an IOperationResult and AfterAllocate
                // did not open a result list.
                if (result != null && !AfterAllocate(result))
                {
                    // Union removes duplicates by default equality. For example, success ids {1,
                    // 2} with error ids {2, 3} give {1, 2, 3}, which become the inherited
                    // selectedIds before the result is shown.
                    var selectedPks = result.SuccessDataEnity.Select(cur => cur["Id"])
                             .Union(result.ValidationErrors.Select(cur => cur.Id));
                    selectedIds = selectedPks.ToArray();
                    ShowOperationResult(result);
                }
            });
        }

        /// <summary>
        /// 分配成功后，界面行为      
        /// </summary>
        public bool AfterAllocate(IOperationResult result)
        {
            if (result == null)
            {
                return false;
            }
            // 如果没有分配成功的数据，就不自动打开分布结果
            if (ListUtils.IsEmpty(result.SuccessDataEnity))
            {
                return false;
            }
            var value = UserParamterServiceHelper.Load(this.View.Context, "ShowAllocateResult", this.View.Context.UserId, "");
            // Only the exact text "False" turns the list off; empty or any other value lets it
            // open.
            if (!string.IsNullOrWhiteSpace(value) && value == "False")
            {
                return false;
            }
            var successIds = result.SuccessDataEnity.Select(p => p["Id"]);
            // Builds a quoted IN filter on the form's primary-key field. For example, PkFieldName
            // FID with ids 1001 and 1002 gives "FID IN('1001','1002')".
            var filter = string.Format("{0} IN('{1}')", this.View.BillBusinessInfo.GetForm().PkFieldName, string.Join("','", successIds));
            // 检查当前用户是否存在目标组织的查看权限，如果存在则打开单据    
            var permissionOrgs = PermissionServiceHelper.GetPermissionOrg(this.View.Context, new Kingdee.BOS.Core.Permission.BusinessObject { Id = this.View.BillBusinessInfo.GetForm().Id }, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (ListUtils.IsEmpty(permissionOrgs))
            {
                return false;
            }
            // 打开列表页面 
            var listShowParameter = new ListShowParameter();
            listShowParameter.FormId = this.View.BillBusinessInfo.GetForm().Id;
            listShowParameter.ParentPageId = this.View.OpenParameter.ParentPageId;
            listShowParameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.Modal;
            listShowParameter.IsShowFilter = false;
            // The list covers all permitted organizations, joined with commas, so records
            // allocated to any of them can appear.
            listShowParameter.MutilListUseOrgId = string.Join(",", permissionOrgs);
            listShowParameter.ListFilterParameter.Filter = filter;
            this.View.ShowForm(listShowParameter);
            return true;
        }
    }
}
