/*
 * Launches the MRP calculation wizard PLN_MRPCALCWIZARD for the rows selected in a list. It checks
 * a function permission on the wizard form and requires a list view with at least one selected
 * row. Each row becomes an OriBillInfo holding its form id, header key and entry key. The
 * resulting ShowMRPWizardOption goes into the view session under FormInputParam before the wizard
 * opens with this page as its parent. Every failed check sets isRun to false.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.Operation.Command
{
    /// <summary>
    /// 列表自定义命令行MRP计算
    /// </summary>
    public class MrpCalCommand : AbstractOperationCommand
    {
        /// <summary>
        /// Each run gets a fresh instance.
        /// </summary>
        public override IOperationCommand GetNewInstance()
        {
            return new MrpCalCommand();
        }

        public override bool Execute()
        {
            bool isRun = true;
            MrpCal(ref isRun);
            return isRun;
        }
        private void MrpCal(ref bool isRun)
        {
            var ctx = this.View.Context;
            BusinessObject authObj = new BusinessObject { Id = "PLN_MRPCALCWIZARD" };
            // Without this permission, a message is shown and nothing else runs.
            if (!PermissionServiceHelper.FuncPermissionAuth(ctx, authObj, "6e44119a58cb4a8e86f6c385e14a17ad").Passed)
            {
                View.ShowMessage(ResManager.LoadKDString("没有计划运算向导查询权限！", "015098000013207", SubSystemType.MFG));
                isRun = false;
                return;
            }
            // A bill or other view stops here without a message.
            if (!(this.View is IListView))
            {
                isRun = false;
                return;

            }
            var listView = this.View as IListView;
            if (listView.SelectedRowsInfo.Count == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请至少选择一条数据进行计划运算操作！", "015098000013208", SubSystemType.MFG));
                isRun = false;
                return;
            }

            var isExistEntry = true;//是否需要包含列表过滤界面中的表体
            // The IsExistEntry key matches case-insensitively. Only the first match counts, and
            // only the value "False" in any case turns the entry requirement off; any other value
            // keeps it on.
            var searchEntry = this.ListConfigParms.Where(s => "IsExistEntry".EqualsIgnoreCase(s.Key));
            if (searchEntry != null && searchEntry.Count() > 0)
            {
                string val = searchEntry.FirstOrDefault().Value;
                if ("False".EqualsIgnoreCase(val))
                {
                    isExistEntry = false;
                }
            }
            var mrpParam = new ShowMRPWizardOption();

            //生成需求、运算范围
            mrpParam.BillInfos = new List<OriBillInfo>();
            foreach (ListSelectedRow row in listView.SelectedRowsInfo)
            {
                // With the requirement on, one row not from FTreeEntity aborts the whole run
                // before the wizard opens, and rows already collected are discarded.
                if (isExistEntry && !"FTreeEntity".Equals(row.EntryEntityKey))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("请在列表过滤界面中勾选上明细表体!", "015065000014622", SubSystemType.MFG));
                    isRun = false;
                    return;
                }
                OriBillInfo info = new OriBillInfo();

                // Keys are copied as the strings the list holds, with no parsing.
                info.FormID = row.FormID;
                info.InterID = row.PrimaryKeyValue;
                info.EntryID = row.EntryPrimaryKeyValue;
                mrpParam.BillInfos.Add(info);
            }
            // The scene key is the form id of the list's bill.
            mrpParam.SceneKey = View.BillBusinessInfo.GetForm().Id;
            {
                DynamicFormShowParameter param = new DynamicFormShowParameter();
                param.ParentPageId = View.PageId;
                param.FormId = "PLN_MRPCALCWIZARD";
                // The option is handed to the wizard through the view session, not through show
                // parameters, so it is stored before ShowForm.
                View.Session["FormInputParam"] = mrpParam;
                View.ShowForm(param);
            }
        }
    }
}
