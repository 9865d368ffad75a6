/*
 * Edits one report-line participant for a combination participant list. As in the department
 * editor, OnInitialize takes the CombinationMemberRow the parent stored in its session, and
 * AfterCreateNewData loads its ReportLineMemeber into the reference, report type and latitude
 * fields. The reference name F7 opens the process context form, and the key/name pair it returns
 * fills the reference fields. On tbOk the fields become a ReportLineMemeber with a name and a
 * remark, the row goes back to the parent and the form closes; without a report type the form
 * stays open.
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
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    /// <summary>
    /// 报表队列插件
    /// </summary>
    public class CombinationReportLineEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Result container, filled and returned once when OK passes the checks.
        /// </summary>
        CombinationMemberRow _returnData = new CombinationMemberRow();
        private string _contextKey = "FReferenceKey";
        private string _contextName = "FReference";
        private string _contextData;
        /// <summary>
        /// Null when the parent session held no row or held a value of another type.
        /// </summary>
        private CombinationMemberRow _memberData;

        public override void OnInitialize(InitializeEventArgs e)
        {
            // 获取设计器上下文数据
            _contextData = Convert.ToString(e.Paramter.GetCustomParameter("DesignContext"));

            // 得到从主窗口传入的复合参与人数据
            object member = null;
            // Reading and then removing the session entry means only this opening uses the
            // handed-over row.
            this.View.ParentFormView.Session.TryGetValue("SessionKey_CombinationMemberRow", out member);
            if (member != null)
            {
                this.View.ParentFormView.Session["SessionKey_CombinationMemberRow"] = null;
                this.View.ParentFormView.Session.Remove("SessionKey_CombinationMemberRow");

                _memberData = member as CombinationMemberRow;
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            if (_memberData == null)
            {
                return;
            }

            // Only report-line members are loaded; other member types leave the defaults.
            var reportLineMember = _memberData.Member as ReportLineMemeber;
            if (reportLineMember != null)
            {
                this.Model.SetValue(_contextKey, reportLineMember.Id);
                this.Model.SetValue(_contextName, reportLineMember.ReferenceName);

                this.Model.SetValue("FAssistantReportType", reportLineMember.ReportTypeId);
                // Latitude is stored as the enum's integer value, the same number SetReturnData
                // casts back.
                this.Model.SetValue("FLatitude", (int)reportLineMember.ReferenceLatitude);
            }
        }

        /// <summary>
        /// Only the reference name field opens the process context picker, and the designer context
        /// string is passed on under DesignContext.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // 参与人名称
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, this._contextName))
            {
                DynamicFormShowParameter para = new DynamicFormShowParameter();
                para.FormId = "WF_D_ProcessContext";

                para.CustomParams.Add("DesignContext", this._contextData);

                this.View.ShowForm(para, this.SetReferenceReturnData);
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // tbOk returns data; every other bar item closes the form without returning.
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

        /// <summary>
        /// ReturnData must be a KeyValuePair&lt;string, string&gt;; Key fills the reference key and
        /// Value the reference name; null leaves both unchanged.
        /// </summary>
        private void SetReferenceReturnData(FormResult result)
        {
            if (result.ReturnData == null)
            {
                return;
            }

            var selValue = (KeyValuePair<string, string>)result.ReturnData;
            this.View.Model.SetValue(_contextKey, selValue.Key);
            this.View.Model.SetValue(_contextName, selValue.Value);
        }

        /// <summary>
        /// 设置返回参与人数据
        /// </summary>
        private void SetReturnData()
        {
            // Id and name are copied before the report-type check, but nothing is returned until
            // that check passes.
            ReportLineMemeber reportLineMember = new ReportLineMemeber();

            reportLineMember.Id = Convert.ToString(this.Model.GetValue(_contextKey));
            reportLineMember.ReferenceName = Convert.ToString(this.Model.GetValue(_contextName));

            DynamicObject fAssistantReportType = this.Model.GetValue("FAssistantReportType") as DynamicObject;
            // The lookup field holds null when no report type is picked, so the user is told to pick one.
            if (fAssistantReportType == null)
            {
                this.View.ShowMessage("Please select a report type.");
                return;
            }
            reportLineMember.ReportTypeId = Convert.ToString(fAssistantReportType["Id"]);

            // The stored integer is cast back to ReferenceLatitude.
            reportLineMember.ReferenceLatitude = (ReferenceLatitude)Convert.ToInt32(this.Model.GetValue("FLatitude"));

            _returnData.Member = reportLineMember;
            _returnData.Remark = GetRemark(reportLineMember);
            this.View.ReturnToParentWindow(_returnData);
            this.View.Close();
        }

        private string GetRemark(ReportLineMemeber member)
        {
            // GetRemark is called only after the report-type check, so the report type object read
            // here is not null.
            var formatStr = ResManager.LoadKDString("{0}：{1}的{2}","002406030017467",SubSystemType.WF);
            //通过属性获取名称
            var assistantField = this.View.BusinessInfo.GetField("FAssistantReportType") as AssistantField;
            DynamicObject fAssistantReportType = this.Model.GetValue("FAssistantReportType") as DynamicObject;
            // The display name is read through the assistant field's name property, not a fixed
            // property key.
            var reportType = Convert.ToString(fAssistantReportType[assistantField.NameProperty.PropertyName]);
            string latitude = GetEnumCaption();
            // The member's Name is overwritten with the three parts in brackets, e.g.
            // "[T]-[R]-[L]", and the remark uses the same three values in the localized template.
            member.Name = string.Format("[{0}]-[{1}]-[{2}]",reportType , member.ReferenceName,latitude);
            return string.Format(formatStr,
                reportType,
                member.ReferenceName, latitude);
        }

        private string GetEnumCaption()
        {
            // Returns the Caption of the combo item whose Value equals the current FLatitude;
            // First throws when none matches.
            var enumField = this.View.BillBusinessInfo.GetField("FLatitude") as ComboField;
            var items = enumField.EnumObject["Items"] as DynamicObjectCollection;
            var latitude = this.Model.GetValue("FLatitude");

            var enumItem = items.First(t => t["Value"].Equals(latitude));
            return enumItem["Caption"].ToString();
        }
    }
}
