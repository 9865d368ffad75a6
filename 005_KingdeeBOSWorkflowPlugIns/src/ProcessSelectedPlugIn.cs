/*
 * Dialog for picking one workflow template version from a list that the parent form hands over
 * through its session. On initialization it reads that list using the key passed in "PrcList" and
 * then removes the session entry. After new data is created it fills one "FPrcSelected" row per
 * version, together with its process definition id. OK or a row double-click returns the current
 * row's template and version ids to the parent and closes the dialog; Cancel closes it without
 * data.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ProcessSelectedPlugIn : AbstractDynamicFormPlugIn
    {
        private List<TemplateVer> _prcList;
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The "PrcList" parameter must be present, since ToString is called on it directly.
            // The session entry is cleared and removed after reading, so it can be consumed only
            // once.
            var sessionKey = e.Paramter.GetCustomParameter("PrcList").ToString();
            _prcList = View.ParentFormView.Session[sessionKey] as List<TemplateVer>;
            View.ParentFormView.Session[sessionKey] = null;
            View.ParentFormView.Session.Remove(sessionKey);
        }
        
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "btnOK":
                    SetReturnData();
                    break;
                case "btnCancel":
                    View.Close();
                    break;
            }
        }
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            SetReturnData();
        }
        private void SetReturnData()
        {
            // Reads the current row's reference ids of the FTemplateID and FVer base-data fields.
            // Both must be filled, or ToString fails.
            var entity = View.BusinessInfo.GetEntity("FPrcSelected");
            int rowIndex = View.Model.GetEntryCurrentRowIndex("FPrcSelected");
            var dy1 = View.Model.GetEntityDataObject(entity, rowIndex);
            var versionIdField = View.BusinessInfo.GetField("FVer") as BaseDataField;
            var templateIdField = View.BusinessInfo.GetField("FTemplateID") as BaseDataField;
            var templateId = templateIdField.RefIDDynamicProperty.GetValue(dy1).ToString();
            var versionId = versionIdField.RefIDDynamicProperty.GetValue(dy1).ToString();
            Dictionary<string, string> dyResult = new Dictionary<string, string>();
            dyResult.Add("TemplateID", templateId);
            dyResult.Add("VerID", versionId);
            View.ReturnToParentWindow(dyResult);
            View.Close();
        }
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            SetEntry();
        }
        private void SetEntry()
        {
            // All process definition rows are fetched in one call. Grouping them by version id,
            // ignoring case, lets each template look up its version. When a version has several
            // rows, the first "fprocdefid" is used.
            var versionIds = _prcList.Select(p => p.VersionID).ToList();
            var prcList = WorkflowModelServiceHelper.GetVersions(versionIds, Context);
            var prcDictionary = prcList.GroupBy(p => p["FVERSIONID"].ToString())
                .ToDictionary(p => p.Key, StringComparer.OrdinalIgnoreCase);
            int rowCount = View.Model.GetEntryRowCount("FPrcSelected");
            for (int i = 0; i < _prcList.Count; i++)
            {
                var prc = _prcList[i];
                object prcId = null;
                // Existing rows are reused and rows are appended only past rowCount. For example,
                // 2 existing rows and 3 versions create one new row.
                if (i >= rowCount)
                {
                    View.Model.CreateNewEntryRow("FPrcSelected");
                }
                if (prcDictionary.TryGetValue(prc.VersionID, out var prcValue))
                {
                    prcId = prcValue.Select(p => p["fprocdefid"]).ToArray().FirstOrDefault();
                }
                // FPrc is set to null when the version was not found among the fetched
                // definitions.
                View.Model.SetItemValueByID("FTemplateID", prc.TemplateID, i);
                View.Model.SetValue("FVer", prc.VersionID, i);
                View.Model.SetValue("FPrc", prcId, i);
            }
        }
        
    }

}
