/*
 * Binds the share-center system parameter form once its data is bound, and only when it is hosted
 * in a parent form. It rewrites the parent's FOrgId combo to a single item with value "0", whose
 * caption and tooltip depend on whether the user is an Administrator. It fills this form's
 * multi-select bill-type combo from a metadata query and selects every type when nothing is chosen
 * yet. Then it pushes the parent's changes. Separately, the FImageClass field uses a chooser form
 * in place of the default F7 lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享中心，系统参数，表单插件")]
    [HotUpdate]
    public class SysParameterEdit : AbstractDynamicFormPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            // Without a parent form nothing is bound, including the bill-type combo.
            if(View.ParentFormView!=null)
            {
                IDynamicFormView parentView = View.ParentFormView;
                ComboFieldEditor orgCombo = parentView.GetControl<ComboFieldEditor>("FOrgId");
                List<EnumItem> cmbItem = new List<EnumItem>();
                // The org combo gets exactly one item, value "0", and is then set to it.
                EnumItem workflowOrg = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                cmbItem.Add(workflowOrg);
                workflowOrg.Value = "0";
                // Only the first user type decides. A non-Administrator sees a prompt as the item
                // caption and the tooltip, and the parent's org-choose button is hidden.
                if(Model.UserTypes[0] != Kingdee.BOS.Core.Permission.UserType.Administrator)
                {
                    string promp = ResManager.LoadKDString("请以Administrator用户设置本系统参数", "002406000004077", SubSystemType.WF);
                    workflowOrg.Caption = new LocaleValue(promp, base.Context.UserLocale.LCID);
                    orgCombo.SetToolTip(promp);
                    parentView.GetControl<Button>("FbtnOrgChoose").Visible = false;
                }
                else
                {
                    workflowOrg.Caption = new LocaleValue(ResManager.LoadKDString("【数据中心】", "002014030005656", SubSystemType.WF), base.Context.UserLocale.LCID);
                }
                orgCombo.SetComboItems(cmbItem);
                parentView.Model.SetValue("FOrgId", "0");
                Dictionary<string, string> BillTypePairs = GetBillType(View.Context);
                var BillType = View.Model.GetValue("FBillTypeMulCombo");
                // When the query returns no types, the bill-type combo keeps its existing items
                // and value.
                if (BillTypePairs != null && BillTypePairs.Count() > 0)
                {
                    BindBillTypeCombox(BillTypePairs);
                    // Only an empty or blank value is defaulted, so a saved selection is kept.
                    // With types A and B the value becomes "A,B".
                    if (BillType == null || string.IsNullOrWhiteSpace(BillType.ToString()))
                    {
                        string values = string.Join(",", BillTypePairs.Keys);
                        View.Model.SetValue("FBillTypeMulCombo", values);
                        View.UpdateView("FBillTypeMulCombo");
                    }
                }
                // This sends the changes queued on the parent view's controls, so the org combo
                // edits reach it.
                View.SendAynDynamicFormAction(parentView);
            }
        }
        #region 绑定单据类型下拉
        /// <summary>
        /// Each type id becomes both the item's EnumId and Value, with the type name as caption in
        /// the user's locale.
        /// </summary>
        private void BindBillTypeCombox(Dictionary<string, string> lstBillInfos)
        {
            List<EnumItem> cmbItem = new List<EnumItem>();
            if (lstBillInfos != null && lstBillInfos.Count() > 0)
            {
                foreach (string key in lstBillInfos.Keys)
                {
                    EnumItem item = new EnumItem();
                    item.EnumId = key;
                    item.Value = key;
                    item.Caption = new LocaleValue(Convert.ToString(lstBillInfos[key]), Context.UserLocale.LCID);
                    cmbItem.Add(item);
                }
            }
            ComboFieldEditor cmBillInfo = View.GetControl<ComboFieldEditor>("FBillTypeMulCombo");
            cmBillInfo.SetComboItems(cmbItem);
        }
        /// <summary>
        /// 获取单据类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetBillType(Context ctx)
        {
            Dictionary<string, string> dicBillTypes = new Dictionary<string, string>();
            // Lists object types of model type 100 that belong to the listed subsystems. The LEFT
            // JOIN keeps types that have no name in the user's locale; for them Convert.ToString
            // gives an empty caption.
            string sql = @" SELECT A.FID, D.FNAME 
                           FROM T_META_OBJECTTYPE A 
                           LEFT JOIN T_META_OBJECTTYPE_L D ON A.FID=D.FID AND D.FLOCALEID=@FLOCALEID 
                           WHERE A.FMODELTYPEID=100 
                           AND A.FSUBSYSID IN (SELECT FID FROM T_META_SUBSYSTEM WHERE FNUMBER IN ('ERX','FA','PUR','STK','HS','SAL','PRD','AR','AP','CN','CB','SC','REM','SFC','SUB','IV')) ";
            // The locale parameter picks the name row matching the current user's language.
            List<SqlParam> paras = new List<SqlParam>(){
            new SqlParam("@FLOCALEID", KDDbType.Int32, ctx.UserLocale.LCID)
        };
            // The reader is disposed once all rows are read.
            using (System.Data.IDataReader reader = DBServiceHelper.ExecuteReader(ctx, sql, paras))
            {
                while (reader.Read())
                {
                    // Add throws if the same FID comes back twice.
                    dicBillTypes.Add(Convert.ToString(reader["FID"]), Convert.ToString(reader["FNAME"]));
                }
            }
            return dicBillTypes;
        }
        #endregion
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            if(StringUtils.EqualsIgnoreCase(e.FieldKey, "FImageClass"))
            {
                DynamicFormShowParameter pamarater = new DynamicFormShowParameter();
                // Cancelling stops the standard F7 lookup, so only the chooser form opens.
                e.Cancel = true;
                pamarater.FormId = "ASC_SysParameter_ChooseImageCenter";
                pamarater.OpenStyle.ShowType = ShowType.InContainer;
                View.ShowForm(pamarater, result =>
                {
                    string standardFolderId = result.ReturnData as string;
                    // Closing the chooser without a non-blank string result leaves FImageClass
                    // unchanged.
                    if (!string.IsNullOrWhiteSpace(standardFolderId))
                    {
                        Model.SetValue("FImageClass", standardFolderId);
                    }
                });
            }
        }
    }
}
