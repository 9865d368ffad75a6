/*
 * Edits one department participant for a combination participant list. OnInitialize reads the
 * designer context string and takes the CombinationMemberRow that the parent form left in its
 * session. AfterCreateNewData then copies that row's DepartmentMemeber into the form fields.
 * Picking the department name opens either a department list (constant type) or the process
 * context form (other types), and each writes a key and a name back into the model. On tbOk the
 * fields are rebuilt into a DepartmentMemeber with a readable remark, handed to the parent window,
 * and the form closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    /// <summary>
    /// 部门队列插件
    /// </summary>
    [HotUpdate]
    public class CombinationDepartmentEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Reused as the result container: SetReturnData fills its Member and Remark and passes it
        /// to the parent window.
        /// </summary>
        CombinationMemberRow _returnData = new CombinationMemberRow();
        /// <summary>
        /// Field keys that hold the department id or variable key and its display name; both are
        /// cleared on a type change and filled by either picker.
        /// </summary>
        private string _contextKey = "FDepartmentKey";
        private string _contextName = "FDepartmentName";
        /// <summary>
        /// Designer context string, passed on unchanged under DesignContext when the process
        /// context picker opens.
        /// </summary>
        private string _contextData;
        /// <summary>
        /// Incoming row from the parent session; it stays null when the parent stored none, and
        /// AfterCreateNewData then leaves the defaults.
        /// </summary>
        private CombinationMemberRow _orgiData;

        public override void OnInitialize(InitializeEventArgs e)
        {
            // 获取设计器上下文数据
            _contextData = Convert.ToString(e.Paramter.GetCustomParameter("DesignContext"));

            // 得到从主窗口传入的复合参与人数据
            object member = null;
            // The row is handed over through the parent's session and is cleared and removed right
            // after reading, so only this opening uses it and a later TryGetValue finds nothing.
            this.View.ParentFormView.Session.TryGetValue("SessionKey_CombinationMemberRow", out member);
            if (member != null)
            {
                this.View.ParentFormView.Session["SessionKey_CombinationMemberRow"] = null;
                this.View.ParentFormView.Session.Remove("SessionKey_CombinationMemberRow");

                // A value of another type gives null here, which AfterCreateNewData treats like no
                // data.
                _orgiData = member as CombinationMemberRow;
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            if (_orgiData == null)
            {
                return;
            }

            // Only department members are loaded; any other member type leaves the new data
            // untouched.
            var departmentMember = _orgiData.Member as DepartmentMemeber;
            if (departmentMember != null)
            {
                // The combo stores string codes: Const maps to "1" and Variable to "2"; any other
                // type leaves the combo unchanged.
                if (departmentMember.DepartmentMemeberType == DepartmentMemeberType.Const)
                {
                    this.Model.SetValue("FDepartmentType", "1");
                }
                else if (departmentMember.DepartmentMemeberType == DepartmentMemeberType.Variable)
                {
                    this.Model.SetValue("FDepartmentType", "2");
                }
                this.Model.SetValue(_contextKey, departmentMember.Id);
                this.Model.SetValue(_contextName, departmentMember.Name);
                this.Model.SetValue("FIncludeSubs", departmentMember.InculdeSubs);
                this.Model.SetValue("FGetParent", departmentMember.GetParent);
                // Latitude maps the same way: creator department "1", current participant
                // department "2", previous participant department "3".
                if (departmentMember.DepartmentLatitude == DepartmentLatitude.CreaterDepartment)
                {
                    this.Model.SetValue("FDepartLatitude", "1");
                }
                else if (departmentMember.DepartmentLatitude == DepartmentLatitude.CurrentParticipantDepartment)
                {
                    this.Model.SetValue("FDepartLatitude", "2");
                }
                else if (departmentMember.DepartmentLatitude == DepartmentLatitude.PreviousParticipantDepartment)
                {
                    this.Model.SetValue("FDepartLatitude", "3");
                }
            }
        }

        /// <summary>
        /// Only the department name field gets custom F7 handling; other fields keep the default
        /// lookup.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // 部门名称
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, this._contextName))
            {
                this.DepartmentBeforeF7(e);
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Any bar item other than tbOk closes the form without returning data.
            if (StringUtils.EqualsIgnoreCase("tbOk", e.BarItemKey))
            {
                // 确定
                this.SetReturnData();
            }
            else
            {
                this.View.Close();
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // DepartmentBeforeF7 opens a different picker for each type, so switching
            // FDepartmentType clears the key and name to keep a value picked under the old type
            // from staying.
            if(StringUtils.EqualsIgnoreCase(e.Field.Key,"FDepartmentType"))
            {
                this.Model.SetValue(this._contextKey, null);
                this.Model.SetValue(this._contextName, null);
            }
        }

        #region 部门
        /// <summary>
        /// 部门的F7
        /// </summary>
        /// <param name="e"></param>
        private void DepartmentBeforeF7(BeforeF7SelectEventArgs e)
        {
            // The type is read on the row the F7 fired on; every value other than Const opens the
            // process context picker.
            var enumDepartmentType = (DepartmentMemeberType)Convert.ToInt32(this.Model.GetValue("FDepartmentType", e.Row));
            if (enumDepartmentType == DepartmentMemeberType.Const)
            {
                this.DepartmentConstF7(e);
            }
            else
            {
                // The process context picker receives the designer context under DesignContext;
                // its result is a key/name pair handled by SetReferenceReturnData.
                DynamicFormShowParameter para = new DynamicFormShowParameter();
                para.FormId = "WF_D_ProcessContext";

                para.CustomParams.Add("DesignContext", this._contextData);

                this.View.ShowForm(para, this.SetReferenceReturnData);
            }
        }

        private void DepartmentConstF7(BeforeF7SelectEventArgs e)
        {
            // Single-select lookup on the participant department list, limited by a document
            // status and forbid status filter.
            ListShowParameter para = new ListShowParameter();
            para.MultiSelect = false;
            para.FormId = "WF_D_ParticipantDepartment";
            para.IsLookUp = true;

            para.ListFilterParameter.Filter = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";
            this.View.ShowForm(para, delegate (FormResult result)
            {
                // With no ReturnData nothing changes.
                if (result.ReturnData != null)
                {
                    int i = 0;
                    // 选择值
                    foreach (ListSelectedRow row in result.ReturnData as ListSelectedRowCollection)
                    {
                        // The first selected row fills the row the F7 fired on; each further row
                        // is appended to FDepartment at index = current row count, e.g. with 2
                        // rows the next goes to index 2, the end.
                        if (i == 0)
                        {
                            // 第一条
                            this.View.Model.SetValue(this._contextKey, row.PrimaryKeyValue, e.Row);
                            this.View.Model.SetValue(this._contextName, row.Name, e.Row);
                        }
                        else
                        {
                            // 插入数据
                            int newEntryRow = this.View.Model.GetEntryRowCount("FDepartment");
                            this.View.Model.InsertEntryRow("FDepartment", newEntryRow);
                            this.View.Model.SetValue(this._contextKey, row.PrimaryKeyValue, newEntryRow);
                            this.View.Model.SetValue(this._contextName, row.Name, newEntryRow);
                        }
                        i++;
                    }
                }
            });
        }

        /// <summary>
        /// ReturnData must be a KeyValuePair&lt;string, string&gt;: Key goes to the key field and
        /// Value to the name field; null leaves both unchanged.
        /// </summary>
        private void SetReferenceReturnData(FormResult result)
        {
            if (result.ReturnData == null)
            {
                return;
            }

            var selValue = (KeyValuePair<string, string>)result.ReturnData;
            this.View.Model.SetValue(this._contextKey, selValue.Key);
            this.View.Model.SetValue(this._contextName, selValue.Value);
        }

        /// <summary>
        /// 设置返回参与人数据
        /// </summary>
        private void SetReturnData()
        {
            // The enum fields are rebuilt with Convert.ToInt32 on the combo codes and the two
            // flags with Convert.ToBoolean; an empty value converts to 0 or false.
            DepartmentMemeber departmentMember = new DepartmentMemeber();

            departmentMember.Id = Convert.ToString(this.Model.GetValue(_contextKey));
            departmentMember.Name = Convert.ToString(this.Model.GetValue(_contextName));
            departmentMember.DepartmentMemeberType = (DepartmentMemeberType)Convert.ToInt32(this.Model.GetValue("FDepartmentType"));
            departmentMember.DepartmentLatitude = (DepartmentLatitude)Convert.ToInt32(this.Model.GetValue("FDepartLatitude"));
            departmentMember.InculdeSubs = Convert.ToBoolean(this.Model.GetValue("FIncludeSubs"));
            departmentMember.GetParent = Convert.ToBoolean(this.Model.GetValue("FGetParent"));
            // The remark is built from the same member that is returned, so the two stay in step;
            // the row goes to the parent first and the form closes after.
            _returnData.Member = departmentMember;
            _returnData.Remark = GetRemark(departmentMember);
            this.View.ReturnToParentWindow(_returnData);
            this.View.Close();
        }

        private string GetRemark(DepartmentMemeber member)
        {
            // The template reads type: organization_department_latitude, with a suffix in brackets
            // when either flag is set. With GetParent and InculdeSubs both true the suffix holds
            // both texts joined by a comma; with one flag it holds only that text; with neither
            // the template stays as is.
            var formatStr = "{0}：{1}_{2}";
            string subFormatter = "";
            if (member.GetParent)
            {
                subFormatter += ResManager.LoadKDString("取上级部门", "002406030027412", SubSystemType.WF);
            }

            if (member.InculdeSubs)
            {
                if (!string.IsNullOrWhiteSpace(subFormatter))
                {
                    subFormatter += ",";
                }
                subFormatter += ResManager.LoadKDString("含下级部门", "002406030027413", SubSystemType.WF);
            }

            if (!string.IsNullOrWhiteSpace(subFormatter))
            {
                formatStr = formatStr + "(" + subFormatter + ")";
            }

            // Any type other than Const gets the variable text.
            string modeTypeStr = (member.DepartmentMemeberType == DepartmentMemeberType.Const) ? ResManager.LoadKDString("常量", "002406030017461", SubSystemType.WF) : ResManager.LoadKDString("变量", "002406030017464",SubSystemType.WF);
            var latitude = GetEnumCaption();

            // For a numeric id the organization name is put in front with an underscore, e.g.
            // organization O and department D give "O_D"; when no organization is found only D is
            // used.
            var orgName = GetOrgNameByDeptId(member.Id);
            return string.Format(formatStr,
                modeTypeStr,
                (string.IsNullOrWhiteSpace(orgName)?"":orgName+"_")+member.Name,latitude);
        }

        /// <summary>
        /// Only numeric ids are looked up; a non-numeric id, such as a variable key, returns an
        /// empty string without running a query.
        /// </summary>
        private string GetOrgNameByDeptId(string strDeptId)
        {
            long deptId = 0;
            if (!long.TryParse(strDeptId,out deptId))
            {
                return "";
            }
            // Joins the department to the localized name row of its use organization for the
            // current user's locale; the parameters carry the locale LCID and the parsed
            // department id.
            string sql = @"SELECT T_ORG_ORGANIZATIONS_L.FNAME FROM T_BD_DEPARTMENT 
                            JOIN T_ORG_ORGANIZATIONS_L ON T_BD_DEPARTMENT.FUSEORGID = T_ORG_ORGANIZATIONS_L.FORGID AND T_ORG_ORGANIZATIONS_L.FLOCALEID=@FLOCALEID
                            WHERE FDEPTID=@FDEPTID";
            SqlParam[] parameter = new SqlParam[]{
                new SqlParam("@FLOCALEID", KDDbType.Int32, this.Context.UserLocale.LCID),
                new SqlParam("@FDEPTID", KDDbType.Int64, deptId)
            };
            return DBServiceHelper.ExecuteScalar<string>(this.Context, sql, "", parameter);
        }
        /// <summary>
        /// 通过EnumObject取名称
        /// </summary>
        /// <returns></returns>
        private string GetEnumCaption()
        {
            // Returns the Caption of the combo item whose Value equals the current FDepartLatitude
            // value; First throws when no item matches, so a latitude must be set before OK.
            var enumField = this.View.BillBusinessInfo.GetField("FDepartLatitude") as ComboField;
            var items = enumField.EnumObject["Items"] as DynamicObjectCollection;
            var latitude = this.Model.GetValue("FDepartLatitude");

            var enumItem = items.First(t => t["Value"].Equals(latitude));
            return enumItem["Caption"].ToString();
        }
        #endregion
    }
}
