/*
 * Lets a mobile user pick one workflow template version from a list handed over by a parent bill
 * view. OnInitialize must run first: it finds the parent bill view and reads the version list from
 * that view's session. AfterBindData then turns each list item into a row of the FPrcSelected
 * entry. It fetches all version records in one batched call and builds each row's display text
 * from a cached enum caption, the process name and the version. Double-clicking a row sends its
 * template and version IDs back to the parent and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [Description("工作流模板选择处理关联插件")]
    public class ProcessSelectedEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// CSS class set on the active page and also used as the selector prefix in the injected
        /// style, so the rules only reach this page.
        /// </summary>
        private const string CST_CssStyleKey = "workflow-ProcessSelectedEdit";

        /// <summary>
        /// Template versions shared through the parent view's session; AfterBindData turns each
        /// element into one entry row, in list order.
        /// </summary>
        protected List<TemplateVer> _prcList;
        
        public override void OnInitialize(InitializeEventArgs e)
        {
			base.OnInitialize(e);
			// The "PrcList" parameter holds the session key under which the list is stored, not
			// the list itself.
			var prclist = e.Paramter.GetCustomParameter("PrcList").ToString();
			IBillView parentView = null;
			// The parent is taken from a mobile bill view wrapper when present; otherwise a page
			// id passed in the parameters is used to look it up.
			if (View.ParentFormView is Kingdee.BOS.Mobile.Bill.IMobileBillView)
				parentView = ((Kingdee.BOS.Mobile.Bill.IMobileBillView)View.ParentFormView).BillView;
            else
            {
                string billViewPageId = Convert.ToString(e.Paramter.GetCustomParameter("_MobileBillViewPageId_"));
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billViewPageId))
                {
                    parentView = View.GetView(billViewPageId) as IBillView;
                } 
                else 
                {
                    // With neither a wrapping bill view nor a page id there is no session to read,
                    // so initialization stops with a localized message.
                    throw new Exception(ResManager.LoadKDString("获取流程信息失败，请联系管理员", "002406030032165", SubSystemType.BOS));
                }
            }
				
            // The `as` cast yields null if the session entry is missing or holds another type.
            _prcList = parentView.Session[prclist] as List<TemplateVer>;
        }

        public override void CreateNewData(BizDataEventArgs e)
        {
            base.CreateNewData(e);
            // The page-scoped style is injected when the form data is created, before rows are
            // bound.
            LoadHtmlTemplate();

		}

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            
			if (StringUtils.EqualsIgnoreCase(e.Key, "FClose"))
			{
                this.View.Close();
            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // The row read is the one just before the reported current index; for a reported index
            // of 3, the entry object at 2 is fetched.
            int i = this.View.Model.GetEntryCurrentRowIndex("FPrcSelected") - 1;
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FPrcSelected");
            DynamicObject selectData = this.View.Model.GetEntityDataObject(entryEntity, i);
            // When no entry object comes back for that index, only a notice is shown and nothing
            // is returned to the parent.
            if (selectData == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("选中模板数据为空，请选择有效数据。", "002406000007690", SubSystemType.BOS, new object[0]), MessageBoxType.Notice);
                return;
            }
            BaseDataField fVer = this.View.BusinessInfo.GetField("FVer") as BaseDataField;
            BaseDataField fTemplateID = this.View.BusinessInfo.GetField("FTemplateID") as BaseDataField;
            // The referenced IDs are read rather than the loaded base data objects, so the parent
            // receives raw keys under "TemplateID" and "VerID".
            string fTemplateIDValue = fTemplateID.RefIDDynamicProperty.GetValue(selectData).ToString();
            string fVerValue = fVer.RefIDDynamicProperty.GetValue(selectData).ToString();
            Dictionary<string, string> reData = new Dictionary<string, string>();
            reData.Add("TemplateID", fTemplateIDValue);
            reData.Add("VerID", fVerValue);
            this.View.ReturnToParentWindow(reData);
            this.View.Close();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // All version records are fetched in one call and grouped case-insensitively by
            // FVERSIONID, so each row can look up its process definition without a query per row.
            List<string> versionlist = _prcList.Select(p => p.VersionID).ToList();
            var versions = WorkflowModelServiceHelper.GetVersions(versionlist, this.Context);
            Dictionary<string, IGrouping<string, DynamicObject>> vers = versions.GroupBy(p => p["FVERSIONID"].ToString()).ToDictionary(p => p.Key, StringComparer.OrdinalIgnoreCase);

            var typedict = GetEnumDict();
            this.View.Model.GetEntryRowCount("FPrcSelected");
            for (int index = 0; index < _prcList.Count; index++)
            {
                var item = _prcList[index];
                object prc = null;
                if (vers.TryGetValue(item.VersionID, out var prcid))
                {
                    // If several records share a version ID, the first one's fprocdefid is used;
                    // an unmatched version leaves FPrc null.
                    prc = prcid.Select(p => p["fprocdefid"]).ToArray().FirstOrDefault();
                }
                this.View.Model.CreateNewEntryRow("FPrcSelected");
                this.View.Model.SetItemValueByID("FTemplateID", item.TemplateID, index);
                // Setting the template by ID loads the referenced object, whose ProcessType is
                // then read back to fill FProcessType.
                var template = this.View.Model.GetValue("FTemplateID", index) as DynamicObject;
                var processtype = Convert.ToString(template["ProcessType"]);
                
                this.View.Model.SetValue("FProcessType", processtype, index);
                this.View.Model.SetValue("FVer", item.VersionID, index);
                this.View.Model.SetValue("FPrc", prc, index);
                
                // Without a caption for the type, the text starts with an empty part, e.g.
                // "-Leave-V1" instead of "Caption-Leave-V1".
                string ptypetxt = string.Empty;
                if (typedict != null && typedict.ContainsKey(processtype))
                {
                    ptypetxt = typedict[processtype];
                }
                var ver = this.View.Model.GetValue("FVer", index) as DynamicObject;
                var prc1 = this.View.Model.GetValue("FPrc", index) as DynamicObject;
                var fprocesstext = string.Format("{0}-{1}-{2}", ptypetxt, Convert.ToString(prc1["FDisplayName"]), Convert.ToString(ver["FVersion"]));
                this.View.Model.SetValue("FProcessText", fprocesstext, index);
            }

            // The entry is refreshed once, after every row has been filled.
            this.View.UpdateView("FPrcSelected");
        }

        private Dictionary<string, string> GetEnumDict()
        {

            // The cache is keyed by the area, the class name and "GetEnumDict", so the lookup is
            // shared across form instances in that area.
            var result = CacheUtil.GetCache(Context.GetAreaCacheKey(), this.GetType().Name, "GetEnumDict") as Dictionary<string, string>;
            if (result == null)
            {
                var sql = @"SELECT DISTINCT TMFE.FID,TMFE.FENUMID,TMFE.FVALUE,TMFEL.FCAPTION FROM T_META_FORMENUMITEM TMFE
                                INNER JOIN T_META_FORMENUMITEM_L TMFEL ON TMFE.FENUMID = TMFEL.FENUMID AND TMFEL.FLOCALEID = @FLOCALEID
                                WHERE TMFE.FID = @FID";
                var parameters = new SqlParam[]
                {
                    new SqlParam("@FLOCALEID", KDDbType.Int64, Context.UserLocale.LCID),
                    new SqlParam("@FID", KDDbType.String,"11899d75-6d05-452a-9b1e-be404a11575e")
                };
                var dt = DBServiceHelper.ExecuteDynamicObject(Context, sql, null, null, CommandType.Text, parameters.ToArray());
                // Maps enum values to captions in the user's locale; LINQ's ToDictionary throws if
                // two rows carry the same FVALUE.
                result = dt.ToDictionary(x => Convert.ToString(x["FVALUE"]), y => Convert.ToString(y["FCAPTION"]));
                // Only a non-empty lookup is cached, so an empty result is queried again on the
                // next call.
                if (result != null && result.Any())
                {
                    CacheUtil.SetCache(Context.GetAreaCacheKey(), this.GetType().Name, "GetEnumDict", result);
                }
            }
            return result;
        }

        public void LoadHtmlTemplate()
        {
            this.View.SetActivePageClassName(CST_CssStyleKey);
            // Braces are doubled for String.Format; the rules give the process text field and its
            // items a minimum height of 30px.
            string cssStyle = String.Format(@"<style type=""text/css"">.{0} div[data-kdid=FPROCESSTEXT]{{min-height:30px;}}  .{0} div[data-kdid=FPROCESSTEXT_ITEM]{{min-height:30px;}}</style>", CST_CssStyleKey);

            View.AddHtmlFragmentText(cssStyle, "");
        }

    }

}
