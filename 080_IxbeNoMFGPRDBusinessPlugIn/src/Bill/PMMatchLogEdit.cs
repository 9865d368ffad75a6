/*
 * Fills two panels of the production-management matching log bill with embedded lists after data
 * binding: PRD_PMMatchDetailLog rows with the same FID as the bill's Id, ordered by FSEQ, and
 * PRD_PMMatchPreInvDetail rows with the same FBillNo. Both lists are single-select with the quick
 * filter hidden.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using System;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    [Description("生管齐套分析日志插件")]
    public class PMMatchLogEdit : AbstractBillPlugIn
    {
        //页签标识ID
        private string pageId = Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString();
        /// <summary>
        /// Runs after every data bind, so both lists are opened again whenever the bill reloads.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            ShowPMPPBomList();
            ShowPreDetailList();
        }

        /// <summary>
        /// 显示PMPPBom的明细列表
        /// </summary>
        private void ShowPMPPBomList() {
            ListShowParameter showParameter = new ListShowParameter();
            showParameter.FormId = "PRD_PMMatchDetailLog";
            showParameter.OpenStyle.ShowType = ShowType.EmbededPage;
            showParameter.OpenStyle.TagetKey = "FPPBomEntryPanel";
            // The page id comes from a field set once per plugin instance, so every call uses the
            // same id, whereas ShowPreDetailList makes a fresh one each time.
            showParameter.PageId = pageId;
            showParameter.MultiSelect = false;
            // Single quotes are doubled so the value stays inside the SQL string literal, e.g.
            // O'Neil becomes O''Neil.
            showParameter.ListFilterParameter.Filter = $"FID='{Convert.ToString(this.Model.DataObject["Id"]).Replace("'", "''")}'";
            showParameter.ListFilterParameter.OrderBy = "FSEQ ASC";
            showParameter.IsShowQuickFilter = false;
            this.View.ShowForm(showParameter);
        }

        private void ShowPreDetailList() {
            ListShowParameter showParameter = new ListShowParameter();
            showParameter.FormId = "PRD_PMMatchPreInvDetail";
            showParameter.OpenStyle.ShowType = ShowType.EmbededPage;
            showParameter.OpenStyle.TagetKey = "FPreDetailPanel";
            showParameter.PageId = Guid.NewGuid().ToString() ;
            showParameter.MultiSelect = false;
            showParameter.ListFilterParameter.Filter = $"FBillNo='{Convert.ToString(this.Model.DataObject["BillNo"]).Replace("'", "''")}'";            
            showParameter.IsShowQuickFilter = false;
            this.View.ShowForm(showParameter);
        }


    }
}
